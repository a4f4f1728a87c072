/*
 * Splits one input into RepCount outputs, each with its own gain. Each ReserveResources call
 * appends a gain record to gendataarr and each ReturnResources removes the last one, so the list
 * length tracks RepCount and record k belongs to output pin k+1. ReceiveData stores a gain in
 * record repcount, writes it to parameter word repcount on the DSP, then has CalculateTF rescale
 * every output from the input's transfer array. Code emits a compact declaration set when RepCount
 * is 2 and generic array declarations otherwise.
 */
using System;
using System.Collections;

using Analog.ComplexN;
using System.Windows.Forms; 
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

#region serialization
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary; 
#endregion
namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("Multiple Ctrl Splitter (Standard)")]
	[TreeToolBoxAtt("Splitters.Multiple Control.No Slew (Standard)")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new string[1]{"Input"},new string[2]{"Output","Output"})]

	public class MultiCtrlSplitAlgo: BaseSharcAlgorithm,IMultipleCtrlSplitter, ISharcDSP, ISharc46xDSP
	{
		// A per-output gain record; a new one starts with gain 0, so its output carries a zero
		// response until a gain is received.
		private	class	AlgDataStructure
		{
			public double gain;
		}
		private	ArrayList	gendataarr;
		private	FloatPackage	pack;
	
		public override long SizeState32Mem
		{
			get 
			{
				return 0;
			}
		}

		public override long SizeState48Mem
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
				// One parameter word per output, matching the addresses written in ReceiveData.
				return RepCount;
			}

		}
	
		public override long SizeCirc32Mem
		{
			get 
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			get 
			{
				return 0;
			}
		
		}


		public MultiCtrlSplitAlgo():
			base()
		{
			gendataarr		=	new ArrayList();
		}

		public MultiCtrlSplitAlgo	
			(SerializationInfo info, StreamingContext context):
			base(info,context)
		{
			gendataarr		=	new ArrayList();
		}
		
		public override bool ReserveResources(int b)
		{
			AlgDataStructure dta	=	new AlgDataStructure();
			gendataarr.Add(dta);
			return true;
		}

		public override void ReturnResources()
		{
			// Removes the most recently reserved record; on an empty list the index is -1 and
			// RemoveAt throws.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// The lookup and store happen before the try block, so an out-of-range repcount or a
			// non-double value throws to the caller instead of being swallowed.
			AlgDataStructure dta	=	(AlgDataStructure)gendataarr[repcount];
			dta.gain =	(double)dataarr[0];
			try
			{ 
				pack = new	FloatPackage(this,Dsp,Text+Constants.sParam+
					repcount.ToString(),repcount,Constants.sParam);
						
				pack.DoubleValue = dta.gain;
				pack.mode = 1;
				// Gain k goes to parameter address k, e.g. repcount 2 writes the third parameter
				// word.
				pack.address =(uint)repcount;
				Dsp.Write(pack);
				CalculateTF();
			}	
			catch
			{
			}
		}
		public override void CalculateTF()
		{
			if (Pins[0].TFarr!= null)
			{
				// Output pins are offset by one because pin 0 is the input; with RepCount 3,
				// records 0 to 2 drive pins 1 to 3.
				for (int l=0;l<RepCount;l++)
				{
					AlgDataStructure dta	=	(AlgDataStructure)gendataarr[l];
					Pins[l+1].TFarr = dta.gain * 
					Pins[0].TFarr;
					Pins[l+1].SendToOpposedPin();
				}//for
								
			}//if

		}//calctf

	

		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();	

				// A two-way split returns early with the standard declaration block, and the state
				// declaration is added once after the input loop.
				if (RepCount==2)
				{
					for (int j = 0; j <  PinCount; j ++)
						if (Pins[j].Direction == BasePin.PinDirection.Input)
						{
							code.Add(
								Constants.sBufferDeclFLStd + Pins[j].Name + Constants.sSemicolon);
							code.Add(
								Constants.sExternalDeclStd);
							code.Add(
								Constants.sExternStd);
							code.Add(
								Constants.sExternGenStd);
						}

					code.Add(
						Constants.sExternStateStd);

					return code;

				}//if

				for (int j = 0; j <  PinCount; j ++)
					if (Pins[j].Direction == BasePin.PinDirection.Input)
					{
						code.Add(
							Constants.sBufferDeclFLStd + Pins[j].Name + Constants.sSemicolon);
					}
				// For other counts the generated array is sized by RepCount and named after this
				// block's Text.
				code.Add(
					Constants.sGenArrayDecl+RepCount +Constants.sBitRevDecl+this.Text+Constants.sGenArrayDeclEnd);
				code.Add(@".section/dm dm_bank2;"); 
				code.Add(@"gaddr_state : DM(I5, M5);");
				code.Add(this.Text+Constants.sArrayDecl);

				return code;

			}//get

		}//Code

	}//class



}//namespace
