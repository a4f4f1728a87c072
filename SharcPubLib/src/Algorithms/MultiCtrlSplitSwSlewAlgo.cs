/*
 * Gives each of RepCount outputs its own gain, as the standard multi-control splitter does: one
 * gain record per reserved repetition, one parameter word per gain at address repcount, and
 * CalculateTF scaling the input response onto pins 1 to RepCount. In addition, it claims one
 * 32-bit state word per output and emits the declarations that slew processing needs. Code picks a
 * fixed declaration set for a two-way split, with an extra parameter extern on DSPs that implement
 * ISharc46xDSP. Other counts get state buffers and arrays sized from RepCount.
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

#region serialization region
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary; 
#endregion
namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("Multiple Ctrl Splitter Slew")]
	[TreeToolBoxAtt("Splitters.Multiple Control.Clickless SW Slew")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new string[1]{"Input"},new string[2]{"Output","Output"})]

	public class MultiCtrlSplitSwSlewAlgo: BaseSharcAlgorithm,IMultipleCtrlSplitter, ISharcDSP, ISharc46xDSP
	{
		private	class	AlgDataStructure
		{
			public double gain;
		}
		private	ArrayList	gendataarr;
		private	 FloatPackage	pack;
		public override long SizeState32Mem
		{
			get 
			{
				// One 32-bit state word per output, alongside the one parameter word per output
				// below.
				return RepCount;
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


		public MultiCtrlSplitSwSlewAlgo():
			base()
		{
			gendataarr		=	new ArrayList();
		}

		public MultiCtrlSplitSwSlewAlgo	
			(SerializationInfo info, StreamingContext context):
			base(info,context)
		{
			gendataarr		=	new ArrayList();
		}
		// Called once per repetition; the record count must keep pace with RepCount, or
		// CalculateTF and ReceiveData index past the end of the list.
		public override bool ReserveResources(int b)
		{
			AlgDataStructure dta	=	new AlgDataStructure();
			gendataarr.Add(dta);
			return true;
		}

		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// The cast and store run outside the try block, so a bad repcount or value type
			// reaches the caller, while failures in the DSP write are swallowed.
			AlgDataStructure dta	=	(AlgDataStructure)gendataarr[repcount];
			dta.gain =	(double)dataarr[0];
			try
			{ 
				pack = new	FloatPackage(this,Dsp,Text+Constants.sParam+
					repcount.ToString(),repcount,Constants.sParam);
						
				pack.DoubleValue = dta.gain;
				pack.mode = 1;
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
				// Every output is recomputed after any single gain change, because they all derive
				// from the input's transfer array.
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

				// A two-way split gets the full slew declaration set per input, then the shared
				// slew state, parameter and circular externals once.
				if (RepCount==2)
				{
					for (int j = 0; j <  PinCount; j ++)
						if (Pins[j].Direction == BasePin.PinDirection.Input)
						{
							code.Add(
								Constants.sBufferDeclFL + Pins[j].Name + Constants.sSemicolon);
							code.Add(
								Constants.sBufferDecl + Pins[j].Name + Constants.sSemicolon);
							code.Add(
								Constants.sSlewDecl);
							code.Add(
								Constants.sExternParam);
							code.Add(
								Constants.sExternalDecl);
							code.Add(
								Constants.sExternSlew);
							code.Add(
								Constants.sExternCore2);
							code.Add(
								Constants.sExternGen);
							code.Add(
								Constants.sExternState);
						}
					code.Add(
						Constants.sExternStateSlew);
					code.Add(
						Constants.sExternParamSlew);
					code.Add(
						Constants.sExternCircSlew);
					code.Add(
						Constants.sExternParam);

					// A second parameter extern is added only when the attached DSP also
					// implements ISharc46xDSP.
					if (this.Dsp is ISharc46xDSP)
						code.Add(
							Constants.sExternParam);

					return code;

				

				}

				for (int j = 0; j <  PinCount; j ++)
					if (Pins[j].Direction == BasePin.PinDirection.Input)
					{
						code.Add(
							Constants.sBufferDeclFL + Pins[j].Name + Constants.sSemicolon);
						code.Add(
							Constants.sExternalDecl);
						// In the general case the per-input state buffer and the generated array
						// are sized RepCount-1, while the later state buffer uses RepCount; e.g.
						// RepCount 4 gives sizes 3, 3 and 4.
						code.Add(
							Constants.sStateBufferDecl +(RepCount-1)+ Constants.sStateBufferEnd);
						code.Add(
							Constants.sExtern);
						code.Add(
							Constants.sExternCore2);
						code.Add(
							Constants.sExternGen);
						code.Add(
							Constants.sExternStateDecl);
					}
				code.Add(
					Constants.sGenArrayDecl+(RepCount-1) + Constants.sBitRevDecl+this.Text+Constants.sGenArrayDeclEnd);
				code.Add(
					Constants.sExternalDeclSlew);
				code.Add(
					Constants.sExternCoreSlew);
				code.Add(
					Constants.sExternGen);
				// This slew array and the declarations after it are emitted once per block rather
				// than once per input pin.
				code.Add(this.Text+Constants.sArrayDeclSlew);
				code.Add(Constants.sStateBufferDecl+RepCount+Constants.sStateBufferEnd);
				code.Add(Constants.sExternParamDecl);
				code.Add(Constants.sExternCircDecl);

				return code;

			}//get

		}//Code

	}//class



}//namespace
