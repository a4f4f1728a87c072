/*
 * Sends one mute setting to the chip at parameter address 0 and reserves one 32-bit state word for
 * the routine RALDAREN_SINGLE_SAMPLE_MUTE_SW_SLEW, which Code calls. ReceiveData builds a new
 * package, writes it, and then recomputes the output response from the input's. CalculateTF reads
 * the Mute field, so it gives the new result only after ReceiveData has stored the setting.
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
	/// Mute with constant dB software slew.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Mute (Constant dB SW Slew)")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new String[] {"Input"}, new String[] {"Output"} )]
	[TreeToolBoxAtt("Mute.Clickless SW Slew.Constant dB")]
	public class MuteConstdBSlewAlg :  BaseSharcAlgorithm , IMute, ISharcDSP, ISharc46xDSP
	{
		// Shared by ReceiveData and CalculateTF; it holds 0 until data first arrives.
		double Mute;
		FloatPackage packarr;
		ComplexArr data;
		ComplexArr result;
		ComplexArr state;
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

		public MuteConstdBSlewAlg() : base()
		{
		}

		public MuteConstdBSlewAlg(SerializationInfo info, StreamingContext context): base (info, context)
		{
		}

		// Replaces the package on every update, so no package settings carry over between calls.
		private void InitializePack(int rep)
		{
			packarr = new FloatPackage(this, Dsp, Text+"_Mute", -1, "_Mute");
		}

		// Reads only dataarr[0], as a boxed double. If the cast or the write throws, Mute is
		// restored to its value after the last successful update and the exception reaches the
		// caller.
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{			
			double previousMute = Mute;
			try
			{
				InitializePack(repcount);
				Mute = (double)dataarr[0];
				packarr.DoubleValue = Mute;
				packarr.mode = 1;
				packarr.parameterName = Text+"_Mute"; 
				packarr.address = 0;

				Dsp.Write(packarr);
				this.CalculateTF();

			}
			catch
			{
				Mute = previousMute;
				throw;
			}
		}

		public override void CalculateTF()
		{
			// One pass per repetition: input at Pins[2*i], output at Pins[2*i+1]. Inputs without a
			// response are skipped.
			for(int i=0; i<this.RepCount; i++)
			{
				if(Pins[2*i].TFarr!=null)
				{
					data = new ComplexArr(Pins[2*i].TFarr.WArr);
					data = data + Pins[2*i].TFarr;
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr, 0);
					result = result + state * Mute;
					// Output is (frequency array plus input response) times (frequency array plus
					// the 0-built array times Mute), which is then sent to the connected pin.
					Pins[2*i+1].TFarr = data * result;
					Pins[2*i+1].SendToOpposedPin();
				}
			}
		}
		#region Code methods
		
		#endregion


		public override ArrayList Code
		{
			get
			{
				ArrayList a = new ArrayList();
				bool SingleAssignment=true;
				// With a single repetition, each input pin gets a label, CALL, RESET and .endseg.
				// With repeats, two inputs give label, CALL, RESET, label, append result mr0,
				// .endseg.
				if(RepCount==1) //No repeat of pins
				{
					for(int i=0; i<PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							a.Add(" ."+(Pins[i] as BasePin).Name+";");
							a.Add("          CALL RALDAREN_SINGLE_SAMPLE_MUTE_SW_SLEW (COUNT);");					
							a.Add("          RESET;");					
							a.Add("   .endseg;");
						}
					}
				}
				else
				{
					for(int i=0; i<PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							a.Add(" ."+(Pins[i] as BasePin).Name+";");
							if(SingleAssignment)
							{
								a.Add("          CALL RALDAREN_SINGLE_SAMPLE_MUTE_SW_SLEW (COUNT);");
								a.Add("          RESET;");												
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
	}
}
