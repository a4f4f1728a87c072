/*
 * Takes a one-word mute setting from the editor, writes it to parameter address 0 on the chip, and
 * then calls CalculateTF. CalculateTF builds the output frequency response from the input pin's
 * response and that setting, and sends it on to the next block. Code emits assembler that calls
 * SINGLE_SAMPLE_MUTE, with one call shared by all repeated inputs.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Northwoods.Go;
using System.Collections;


namespace SharcPubLib
{
	/// <summary>
	/// Mute without slew.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Mute (No Slew)")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new String[] {"Input"}, new String[] {"Output"} )]
	[TreeToolBoxAtt("Mute.No Slew (Standard)")]	
	public class MuteAlg :  BaseSharcAlgorithm , IMute, ISharcDSP, ISharc46xDSP
	{
		// Last received setting; CalculateTF reads it, so it is 0 until ReceiveData succeeds.
		double Mute;
		FloatPackage packarr;
		ComplexArr data;
		ComplexArr result;
		ComplexArr state;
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

		public MuteAlg() : base()
		{
		}

		public MuteAlg(SerializationInfo info, StreamingContext context): base (info, context)
		{
		}

		// Only dataarr[0] is read, and it must be a boxed double. If anything here throws, the
		// empty catch ends the update silently, and the chip value and output response keep their
		// older values.
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			try
			{
				Mute = (double)dataarr[0];
				packarr = new FloatPackage(this,Dsp, Text+"_Mute",-1, "Mute");
				packarr.DoubleValue = Mute;
				packarr.mode = 1;
				packarr.address = 0;
				Dsp.Write(packarr);
				this.CalculateTF();

			}
			catch
			{
			}
		}

		public override void CalculateTF()
		{
			// Pins alternate input and output, so pair i reads Pins[2*i] and writes Pins[2*i+1].
			// Inputs with no response yet are skipped.
			for(int i=0; i<this.RepCount; i++)
			{
				if(Pins[2*i].TFarr!=null)
				{
					data = new ComplexArr(Pins[2*i].TFarr.WArr);
					data = data + Pins[2*i].TFarr;
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr,0);
					result = result + state * Mute;
					// Output is (new array over the input's frequencies plus the input response)
					// times (another such array plus the array built with 0, scaled by Mute).
					Pins[2*i+1].TFarr = data * result;
					Pins[2*i+1].SendToOpposedPin();
				}
			}
		}
		




		#region Code methods


		public override ArrayList Code
		{
			get
			{
				ArrayList a = new ArrayList();
				bool SingleAssignment=true;
				if(RepCount==1) //No repeat of pins
				{
					for(int i=0; i<PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{								
							a.Add(" ."+(Pins[i] as BasePin).Name+";");
							a.Add("	   CALL SINGLE_SAMPLE_MUTE(COUNT);");					
							a.Add("   RESET;");					
							a.Add("   .endseg;");
						}
					}
				}
				else
				{
					// With repeats only the first input label gets CALL and RESET; later labels
					// get append result mr0, and one .endseg closes them all. For example, three
					// inputs give label, CALL, RESET, label, append, label, append, .endseg.
					for(int i=0; i<PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							a.Add(" ."+(Pins[i] as BasePin).Name+";");
							if(SingleAssignment)
							{
								a.Add("	   CALL SINGLE_SAMPLE_MUTE(COUNT);");
								a.Add("   RESET;");												
								SingleAssignment=false;
							}
							else
							{
								a.Add("          append result mr0;");
							}
						}
					}
					a.Add("   .endseg;"); 
				}
				return a;
			}
		}
		#endregion

	}
}
