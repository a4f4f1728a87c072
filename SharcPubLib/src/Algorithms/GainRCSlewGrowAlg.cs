/*
 * Applies the same RC-slewed gain as the clickless block, but for several repetitions controlled
 * by one shared slider, and is marked Obsolete. One pair of parameters, a step factor and a gain,
 * is written per update, and the single cached Mute value scales the response of every
 * input/output pin pair. Pins are treated as interleaved pairs, with input 2i feeding output 2i+1.
 * When DesignMode is 0, Code emits the full slew sequence once and pads each further output pin
 * with nop, then ends with a single store.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Pin = Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;

using RALDARENCtrls;

namespace SharcPubLib
{
    [Serializable]
    [TreeToolBoxAtt("Adjustable Gain.Shared Slider.Clickless SW Slew")]
    [AlgFriendlyName("Gain (Clickless RC Slew) Grow")]
    [PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
    [PinsAttribute(1, 1)]
    [Obsolete]
    public class GainRCSlewGrowAlg : BaseSharcAlgorithm, RALDARENCtrls.IGrowGain, ISharcDSP, ISharc46xDSP
    {
        // This one truncated gain is shared by all repetitions; none of them has a gain of its
        // own.
        double Mute = 0;
        FloatPackage[] packarr;
        ComplexArr data;
        ComplexArr result;
        ComplexArr state;
        // Memory sizes are fixed and do not grow with RepCount: one state word and two parameter
        // words for every repetition count.
        public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 1; } }
        public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 2; } }
        public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        // Gives a factor of 2^-12 = 1/4096 in ReceiveData.
        int RCMuteStepFactor { [MethodImpl(MethodImplOptions.NoInlining)] get { return 12; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GainRCSlewGrowAlg() : base() { this.InitializeComponent(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GainRCSlewGrowAlg(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { this.InitializeComponent(); }
        // Always builds exactly two packages whatever rep is, because all repetitions share one
        // factor and one gain.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializePack(int rep)
        {
            packarr = new FloatPackage[2];
            packarr[0] = new FloatPackage(this, this.Dsp, this.Text + "_RCmutefactor", -1, "_RCmutefactor");
            packarr[1] = new FloatPackage(this, this.Dsp, this.Text + "_Gain", -1, "_Gain");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            // Updates outside design mode 1 are dropped; inside it, exceptions such as a
            // non-double dataarr[0] are swallowed by the empty catch.
            if (DspSystem.DesignMode == 1)
            {
                try
                {
                    InitializePack(repcount);
                    double m = Math.Pow(2, -RCMuteStepFactor);
                    packarr[0].DoubleValue = m;
                    packarr[0].mode = 1;
                    packarr[0].parameterName = this.Text + "_RCmutefactor";
                    packarr[0].address = 0;
                    packarr[1].DoubleValue = (double)dataarr[0];
                    packarr[1].mode = 1;
                    packarr[1].parameterName = this.Text + "_Gain";
                    packarr[1].address = 1;
                    // Every output's displayed response uses this value after the write.
                    Mute = packarr[1].TruncatedValue;
                    this.Dsp.Write(packarr);
                    this.CalculateTF();
                }
                catch { }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
			if (DspSystem.DesignMode == 1)
			{
				// This assumes pins are laid out as input/output pairs, e.g. with RepCount 2,
				// Pins[0]→Pins[1] and Pins[2]→Pins[3]; pairs whose input has no response are
				// skipped.
				for (int i = 0; i < this.RepCount; ++i)
				{
					if (((Pin.BasePin)Pins[2 * i]).TFarr != null)
					{
						data = new ComplexArr(((Pin.BasePin)Pins[2 * i]).TFarr.WArr);
						data += (((Pin.BasePin)Pins[2 * i]).TFarr);
						result = new ComplexArr(data.WArr);
						state = new ComplexArr(data.WArr, 0);
						// The same Mute is applied to every pair, so all outputs show an identical
						// gain curve applied to their own inputs.
						result += state * Mute;
						((Pin.BasePin)Pins[2 * i + 1]).TFarr = (data * result);
						((Pin.BasePin)Pins[2 * i + 1]).SendToOpposedPin();
					}
				}
			}
			}

#region generated code
		public override System.Collections.ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
            {
            	if(DspSystem.DesignMode != 0)
            		return null;

				System.Collections.ArrayList code = new System.Collections.ArrayList();
				// This flag marks that the full sequence is still to be emitted; it is cleared
				// after the first output pin, so only one copy is generated.
				bool rDMAdded = true;

				// A single repetition gives the same seven lines per output pin as the clickless
				// block.
				if(RepCount == 1)//Not growing
				{
					for(int i = 0; i < this.PinCount; ++i)
					{
						if(((Pin.BasePin)this.Pins[i]).Direction != Pin.BasePin.PinDirection.Output) continue;

						code.Add("    R0 = DM(" + this.Text + "_RCmutefactor);");
						code.Add("    R0 = DM(m5,i5);");
						code.Add("    MX1 = R0;");
						code.Add("    m5 = m7;");
						code.Add("    MR0 = MR0 * MX1 (SSF),  MX0 = R0;");
						code.Add("    MR0 = MR0 * MY0 (SSF),  1-MR0;");
						code.Add("    DM(m7,i7) = MR0;");
					}
				}
				else
				{
					for(int i = 0; i < this.PinCount; ++i)
					{
						if(((Pin.BasePin)this.Pins[i]).Direction != Pin.BasePin.PinDirection.Output) continue;

						code.Add("    R0 = DM(" + this.Text + "_RCmutefactor);");
						// Each output pin still gets its own factor-load line, but only the first
						// one is followed by the slew arithmetic.
						if(rDMAdded == true)
						{
							code.Add("    R0 = DM(m5,i5);");
							code.Add("    MX1 = R0;");
							code.Add("    m5 = m7;");
							code.Add("    MR0 = MR0 * MX1 (SSF),  MX0 = R0;");
							code.Add("    MR0 = MR0 * MY0 (SSF),  1-MR0;");
							rDMAdded = false;
						}
						else
							code.Add("    nop;");
					}
					// The store is emitted once after the loop instead of once per pin, so every
					// repetition ends with this single write of MR0.
					code.Add("    DM(m7,i7) = MR0;");
				}

				return code;
			}
		}
#endregion
    }
}
