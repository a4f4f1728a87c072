/*
 * Sends two parameter words to the chip: a fixed decay at address 0 and the mute setting at
 * address 1. It also reserves one 32-bit state word for the routine that Code calls,
 * RALDAREN_SINGLE_SAMPLE_RC_MUTE. ReceiveData fills both packages, writes them in one call, and
 * then recomputes the frequency response passed to the next block.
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
	/// Mute with RC type software slew.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Mute (RC type SW Slew)")]
	[PinsAttribute(1,1)]
	[PinNameAtt(new String[] {"Input"}, new String[] {"Output"} )]
	[TreeToolBoxAtt("Mute.Clickless SW Slew")]	
	
	public class MuteRCSlewAlg :  BaseSharcAlgorithm , IMute, ISharcDSP, ISharc46xDSP
	{
		double Mute;
		FloatPackage[] packarr;
		ComplexArr data;
		ComplexArr result;
		ComplexArr state;
		// Reserves one word of 32-bit state memory for the chip routine.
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

		// Two parameter words, matching the packages written at addresses 0 and 1.
		public override long SizeParamMem
		{
			get
			{
				return 2;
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

		// Exponent of the decay sent to the chip: 10 gives 2^-10 = 1/1024 = 0.0009765625.
		int RCMuteStepFactor { get { return 10; } }

		public MuteRCSlewAlg() : base()
		{
		}

		public MuteRCSlewAlg(SerializationInfo info, StreamingContext context): base (info, context)
		{
		}

		private void InitializePack(int rep)
		{
			// A fresh two-element array is made on every update. Index 0 (the step factor) goes to
			// address 0 and index 1 (the mute setting) to address 1.
			packarr = new FloatPackage[2];
			packarr[0] = new FloatPackage(this,Dsp, Text+"_MuteStepfactor", -1, "_MuteStepfactor");
			packarr[1] = new FloatPackage(this,Dsp, Text+"_Mute", -1, "_Mute");
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{			
			double previousMute = Mute;
			try
			{
				InitializePack(repcount);
				double decay = Math.Pow(2, -RCMuteStepFactor);
				//Decay is the parameter that is pushed into the DSP					
				packarr[0].DoubleValue = decay;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text+"_MuteStepfactor"; 
				packarr[0].address = 0;

				//Select mutestate
				Mute = (double)dataarr[0];
				packarr[1].DoubleValue = Mute;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text+"_Mute";
				packarr[1].address = 1;

				// Both packages are written together, only after both are filled. If an earlier
				// step throws, for example because dataarr is empty or its first item is not a
				// double, nothing is written; any exception restores Mute and reaches the caller.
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
			for(int i=0; i<this.RepCount; i++)
			{
				if(Pins[2*i].TFarr!=null)
				{
					data = new ComplexArr(Pins[2*i].TFarr.WArr);
					data = data + Pins[2*i].TFarr;
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr, 0);
					// Only the mute setting enters the response; the decay plays no part here.
					result = result + state * Mute;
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
							a.Add("          CALL RALDAREN_SINGLE_SAMPLE_RC_MUTE(COUNT);");					
							a.Add("          RESET;");					
							a.Add("   .endseg;");
						}
					}
				}
				else
				{
					// Repeated inputs share one CALL and RESET on the first label. Later labels
					// add append result mr0, and a single .endseg ends the list.
					for(int i=0; i<PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							a.Add(" ."+(Pins[i] as BasePin).Name+";");
							if(SingleAssignment)
							{
								a.Add("          CALL RALDAREN_SINGLE_SAMPLE_RC_MUTE(COUNT);");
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
		#endregion

}
}
