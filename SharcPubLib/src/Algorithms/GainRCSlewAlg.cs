/*
 * Applies an adjustable gain with a software RC-style slew. Each update writes two parameters in a
 * single call: a fixed step factor at address 0 and the requested gain at address 1. The truncated
 * gain is cached in Mute, and CalculateTF multiplies the input response by it exactly as the
 * no-slew block does. When DesignMode is 0, the Code property emits a seven-line assembly sequence
 * per output pin that uses the step-factor parameter and a state word addressed through m5/i5.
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
    [TreeToolBoxAtt("Adjustable Gain.Single/Multiple Control.Clickless SW Slew")]
    [AlgFriendlyName("Gain (Clickless RC Slew)")]
    [PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
    [PinsAttribute(1, 1)]
    public class GainRCSlewAlg : BaseSharcAlgorithm, RALDARENCtrls.IGain, ISharcDSP, ISharc46xDSP
    {
        // Despite its name, this holds the truncated gain from the last ReceiveData, and
        // CalculateTF scales the displayed response by it.
        double Mute = 0;
        FloatPackage[] packarr;
        ComplexArr data;
        ComplexArr result;
        ComplexArr state;
        public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 1; } }
        public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        // Two parameter words hold the step factor and the gain, matching the addresses 0 and 1
        // set in ReceiveData; one 32-bit state word is also reserved.
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 2; } }
        public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        // This is a fixed exponent and is not user-adjustable; the factor actually sent is 2
        // raised to its negative.
        int RCMuteStepFactor { [MethodImpl(MethodImplOptions.NoInlining)] get { return 12; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GainRCSlewAlg() : base() { this.InitializeComponent(); }
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public GainRCSlewAlg(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { this.InitializeComponent(); }
        // Both packages are rebuilt on every call, so no package from an earlier update is reused;
        // the rep argument does not affect them.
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
            // Unlike the no-slew block, updates are ignored entirely outside design mode 1.
            if (DspSystem.DesignMode == 1)
            {
                try
                {
                    InitializePack(repcount);
                    // With the factor 12 this gives 2^-12 = 1/4096 ≈ 0.000244, the same value on
                    // every update.
                    double m = Math.Pow(2, -RCMuteStepFactor);
                    packarr[0].DoubleValue = m;
                    packarr[0].mode = 1;
                    // parameterName is set to the same string already passed to the constructor.
                    packarr[0].parameterName = this.Text + "_RCmutefactor";
                    packarr[0].address = 0;
                    packarr[1].DoubleValue = (double)dataarr[0];
                    packarr[1].mode = 1;
                    packarr[1].parameterName = this.Text + "_Gain";
                    packarr[1].address = 1;
                    // Only the gain feeds the displayed response; the step factor affects only the
                    // processor code, not the curve.
                    Mute = packarr[1].TruncatedValue;
                    // Both packages go out in one Write call, so the factor and the gain are
                    // updated together.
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
				if (((Pin.BasePin)Pins[0]).TFarr != null)
				{
					data = new ComplexArr(((Pin.BasePin)Pins[0]).TFarr.WArr);
					data += (((Pin.BasePin)Pins[0]).TFarr);
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr, 0);
					// The response ignores the slew and shows only the steady-state gain Mute
					// applied to the input response.
					result += state * Mute;
					((Pin.BasePin)Pins[1]).TFarr = (data * result);
					((Pin.BasePin)Pins[1]).SendToOpposedPin();
				}
			}
			}
        
		#region generated code
		public override System.Collections.ArrayList Code
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
            	// Code is produced only in DesignMode 0; every other mode gets null.
            	if (DspSystem.DesignMode != 0)
            		return null;
				System.Collections.ArrayList code = new System.Collections.ArrayList();

				for (int i = 0; i < this.PinCount; ++i)
				{
					if(((Pin.BasePin)this.Pins[i]).Direction != Pin.BasePin.PinDirection.Output) continue;

					// The first emitted line builds the parameter name from the block Text, matching
					// the "_RCmutefactor" parameter written by ReceiveData.
					code.Add("    R0 = DM(" + this.Text + "_RCmutefactor);");
					code.Add("    R0 = DM(m5,i5);");
					code.Add("    MX1 = R0;");
					code.Add("    m5 = m7;");
					code.Add("    MR0 = MR0 * MX1 (SSF),  MX0 = R0;");
					code.Add("    MR0 = MR0 * MY0 (SSF),  1-MR0;");
					code.Add("    DM(m7,i7) = MR0;");
				}

				return code;
			}
		}
		#endregion
    }
}
