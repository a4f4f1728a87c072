/*
 * Turns equalizer settings from the user interface into cascaded biquad coefficients for a
 * two-channel block filter and writes them into DSP parameter memory. ReceiveData is called once
 * per repetition; it reads that repetition's control checkbox and sign-inversion states, computes
 * a shared gain across all repetitions, and writes normalized coefficients. The per-repetition
 * tstruct records the raw coefficients for CalculateTF. The Code property emits the data-section
 * declarations whose sizes follow RepCount and BlockSize.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

using Analog.Data;
using WeldeLin;
using RALDARENCtrls;


namespace SharcPubLib
{
	[Serializable]
	[AlgFriendlyName("2 Channel Single Precision Floating Point Type 2(Block)")]
	[TreeToolBoxAtt("Second Order.Single Precision.2 Ch.Type 2")]
	public class GenSecOrderFilt2ChT2Blk:GenSecOrderFilt2Ch,IBlockAlg
	{
		private double gain;
		/// <summary>
		/// Holds the b0 of each repetition, indexed by repcount, so one shared gain can be built as
		/// their product.
		/// </summary>
		private double[] gainsfilt;
		public GenSecOrderFilt2ChT2Blk():base()
		{
			gainsfilt=new double[17];
			gendataarr=new ArrayList();
		}

		public GenSecOrderFilt2ChT2Blk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
			//
			// Required by the serialization engine
			//
			gainsfilt=new double[17];
			gendataarr=new ArrayList();
		}

		public override long SizeState32Mem
		{
			get
			{
				// Reserves four 32-bit state words for each repetition.
				return RepCount*4;
			}
		}
		public override long SizeSIMDCirc32Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			get
			{
				// Four coefficient words per repetition plus one shared gain word after them. For
				// example, RepCount=2 gives 9 words, with the gain at address 8.
				return 4*RepCount+1;
			}
		}

		public override void ReceiveData(ArrayList rarr,int repcount)
		{
			AlgDataStructure tstruct=(AlgDataStructure)gendataarr[repcount];
			FilterCoefficients coef=EQAlg.GetCoef(rarr,FS);
			bool UIContrState=false;
			bool SignInvState=true;
			int currentAlgIdx=this._algCellIdx;
			int pos=0;
			try
			{
				// Resets packarr for this repetition before its five entries are filled below.
				InitializePack(repcount);
				// calculates current algorithm absolute rep position (pos)
				if(currentAlgIdx>0)
				{
					// Sums the repeat lengths of the earlier algorithms in the cell. For example,
					// lengths 3 and 2 before index 2 give pos=5, so repcount 1 reads UI repetition
					// 6.
					for(int j=0;j<currentAlgIdx;j++)
					{
						pos+=_cell.UIs.RepeatLength(j);
					}
				}
				// read this algorithm's UI control states at the absolute rep position, so it takes into consideration the previous algorithms
				if(_cell.UIs.GetUIRep(pos+repcount)["Invert"] is UIData)
				{
					UIContrState=(bool)(_cell.UIs.GetUIRep(pos+repcount)["Invert"]as UIData).Data;
				}
				if(_cell.UIs.GetUIRep(pos+repcount)["SignInv"] is UIData)
				{
					SignInvState=(bool)(_cell.UIs.GetUIRep(pos+repcount)["SignInv"]as UIData).Data;
				}
				gain=1.0;
				// Inversion needs both checkboxes set, because SignInv defaults to true but
				// Invert defaults to false.
				if(UIContrState==true)
				{
					if(SignInvState==true)
					{
						coef.B0=-coef.B0;
						coef.B1=-coef.B1;
						coef.B2=-coef.B2;
					}
					
				}
				
				gainsfilt[repcount]=coef.B0;
				// The gain is the product of every stored b0, so each call rewrites the shared
				// gain word.
				for(int i=0;i<(int)RepCount;i++)
				{
					gain*=gainsfilt[i];
				}
				packarr[0].DoubleValue=gain;
				packarr[0].mode=1;
				packarr[0].parameterName=this.Text+"(gain)"+Convert.ToString(repcount+1);
				// The gain sits past all coefficient blocks, at the single extra word counted in
				// SizeParamMem.
				packarr[0].address=(uint)(4*RepCount);
				tstruct.b0=coef.B0;
				
				// Divides by b0 because b0 has been factored into the shared gain.
				packarr[1].DoubleValue=(coef.B1/coef.B0);
				packarr[1].mode=1;
				packarr[1].parameterName=this.Text+"(b1)"+Convert.ToString(repcount+1);
				// Each repetition's block is stored in reverse order: a2 at 4r, a1 at 4r+1, b2 at
				// 4r+2, b1 at 4r+3.
				packarr[1].address=(uint)(4*repcount+3);
				tstruct.b1=coef.B1;
				
				packarr[2].DoubleValue=coef.B2/(coef.B0);
				packarr[2].mode=1;
				packarr[2].parameterName=this.Text+"(b2)"+Convert.ToString(repcount+1);
				packarr[2].address=(uint)(4*repcount+2);
				tstruct.b2=coef.B2;
				
				// The feedback terms are written negated for the DSP, while tstruct keeps the
				// unnegated values.
				packarr[3].DoubleValue=(-coef.A1);
				packarr[3].mode=1;
				packarr[3].parameterName=this.Text+"(a1)"+Convert.ToString(repcount+1);
				packarr[3].address=(uint)(4*repcount+1);
				tstruct.a1=coef.A1;
				
				packarr[4].DoubleValue=(-coef.A2);
				packarr[4].mode=1;
				packarr[4].parameterName=this.Text+"(a2)"+Convert.ToString(repcount+1);
				packarr[4].address=(uint)(4*repcount);
				tstruct.a2=coef.A2;
				
				Dsp.Write(packarr);
			}
			catch
			{
				// On any failure the recorded coefficients are zeroed and an
				// ArgumentOutOfRangeException is raised, so CalculateTF is skipped.
				tstruct.a1=0;
				tstruct.a2=0;
				tstruct.b0=0;
				tstruct.b1=0;
				tstruct.b2=0;
				throw new ArgumentOutOfRangeException("", "error loading param");
			}
			// Runs only after a successful write, using the tstruct values recorded above.
			CalculateTF();
		}

		#region Code
		public override ArrayList Code
		{
			get
			{
				ArrayList arr=new ArrayList();
				arr.Add(".SECTION/DM seg_dmda;");
				arr.Add("RK_L09_DMDM:");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add(".VAR/CIRC DelayDA[" + (BlockSize- 1) +"]; //spare delay buffer for channel A");
				arr.Add(".VAR/CIRC DelayDB[" + (BlockSize- 1) +"]; //spare delay buffer for channel B");
				// Allots two state values per repetition.
				arr.Add(".VAR AllPassstate[" + RepCount*2 +"];");
								
				// The nested filter value declarations are emitted only when there is more than
				// one repetition.
				if(RepCount!=1)
				{
					arr.Add(".VAR NestedFiltersVals_" + (RepCount-1)+ "_"+Text + "[5]; // nested filters variable values");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add(".VAR NestedFiltersVals_" + (BlockSize-1) +"_"+Text+ "[5]; // nested filters variable values");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add(Text + "");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add("");
					arr.Add(Text + "");
				}
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add(".VAR NestedFiltersVals_" + (BlockSize-1) +"_"+Text+ "");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add(Text + "");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("");
				arr.Add("" + (RepCount*2+1) + "];");
				arr.Add("");
				arr.Add("");
				arr.Add(".ENDSEG;");
			
				return arr;
			}
		}
		#endregion		
	}


}
