/*
 * Routes one input to every output pin through a single shared gain. ReceiveData takes the new
 * gain from the first element of the data list and writes it as a float to parameter word 0 on the
 * DSP. It then calls CalculateTF, which scales the input pin's transfer array and pushes the
 * result to each output's connected pin. The scale field links these two methods and starts at 1,
 * so outputs pass the input through unchanged until a gain arrives.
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

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary; 

namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("Single Control Splitter Slew")]
	[TreeToolBoxAtt("Splitters.Single Control.Clickless SW Slew")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new string[1]{"Input"},new string[2]{"Output","Output"})]

	public class SingleSplitSWSlewAlg: BaseSharcAlgorithm,ISingleCtrlSplitter, ISharcDSP, ISharc46xDSP
	{
		private double scale;
		private FloatPackage pack;
		private ComplexArr data;

		// The memory footprint is fixed at one 32-bit state word and one parameter word, whatever
		// the number of outputs.
		public override long SizeState32Mem
		{
			get 
			{
				return 1;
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
				return 1;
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


		public SingleSplitSWSlewAlg():
			base()
		{
			scale=1;
		}

		public SingleSplitSWSlewAlg	
			(SerializationInfo info, StreamingContext context):
			base(info,context)
		{
			scale=1;
		}
		// Nothing is allocated per repetition, so reserving always succeeds and returning has
		// nothing to undo.
		public override bool ReserveResources(int b)
		{
			return true;
		}

		public override void ReturnResources()
		{
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			try
			{
				// Only the first element is read, and it must be a boxed double; otherwise the
				// cast throws with scale unchanged, the DSP write is skipped and the exception is
				// passed on to the caller after the response is recalculated.
				scale = (double)dataarr[0];
				pack = new	
					FloatPackage(this,Dsp,Text+Constants.sParam,-1,
					Constants.sParam);
						
				pack.DoubleValue = scale;
				pack.mode = 1;
				// The one gain always lives at parameter address 0, so repcount plays no part
				// here.
				pack.address =0;

				Dsp.Write(pack);

				CalculateTF();

			}	
			catch
			{
				CalculateTF();
				throw;
			}
		}


		public override void CalculateTF()
		{
			if (Pins[0].TFarr!= null)
			{
				data=Pins[0].TFarr;
				
				// The loop starts at 1 because pin 0 is the input; every later pin gets the same
				// scaled copy, e.g. scale 0.5 halves each output's response.
				for(int i=1;i<PinCount;i++)
				{
					Pins[i].TFarr = scale*data;
					Pins[i].SendToOpposedPin();

				}//for
								
			}//if

		}//calctf

		

		public override ArrayList Code
		{
			get
			{
				ArrayList code;
				int j;
				code = new ArrayList();	
				
				for (j = 0; j < PinCount; j++)
				{
					if (Pins[j].Direction == BasePin.PinDirection.Input)
					{
						code.Add(
							Constants.sBufferDeclFL + Pins[j].Name + Constants.sSemicolon);
						code.Add(
							Constants.sExternalDecl);
						code.Add(
							Constants.sExtern);
						code.Add(
							Constants.sExternCore2);
						code.Add(
							Constants.sExternGen);
						code.Add(
							Constants.sExternState);
						code.Add(
							Constants.sExternCirc);
					}

					if (Pins[j].Direction == BasePin.PinDirection.Output)
					{
						code.Add(
							Constants.sOutputDecl); 
						
					}
				}

				return code;

			}//get

		}//Code

	}//class

}//namespace
