/*
 * Applies a single adjustable gain with no slewing. A gain value arriving through ReceiveData is
 * packed as a float parameter, written to the processor, and its truncated form is kept in Scale.
 * CalculateTF then uses Scale to rebuild the frequency response shown on the output pin. When
 * DesignMode is 0, the Code property emits four lines of processor assembly per output pin, each
 * reading the gain parameter named after that pin.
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
	[PinNameAtt(new string []{"Input"}, new string[]{"Output"})]
    [TreeToolBoxAtt("Adjustable Gain.Single/Multiple Control.No Slew (Standard)")]
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Gain (Standard No Slew)")]
    public class StdGainAlg : BaseSharcAlgorithm, RALDARENCtrls.IGain, ISharcDSP, ISharc46xDSP
    {
        // Set from the package's TruncatedValue rather than the raw requested value, so the
        // response CalculateTF draws uses the same value that was packed; it starts at unity
        // before any update arrives.
        double Scale = 1;
        FloatPackage pack;
        ComplexArr data;
        ComplexArr result;
        ComplexArr state;
        public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; }}
        public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; }}
        // Only one parameter word is reserved, for the gain; no state or circular memory is
        // requested.
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 1; }}
        public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; }}
        public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; }}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StdGainAlg() : base() { this.InitializeComponent(); }
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public StdGainAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) 
        { this.InitializeComponent(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            try
            {
                // A new package is built on every update, named from the block's Text plus
                // "_Gain", the name the emitted code reads the gain from.
                pack = new FloatPackage(this, this.Dsp, this.Text + "_Gain", -1, "_Gain");
                pack.DoubleValue = (double)dataarr[0];
                pack.mode = 1;
                pack.address = 0;
                // Scale changes only after the package has accepted the value, so a failed cast on
                // dataarr[0] leaves the previous Scale in place.
                Scale = pack.TruncatedValue;
                this.Dsp.Write(pack);
                // The response is recomputed only after the write; any exception, such as an empty
                // dataarr, is passed on to the caller.
                this.CalculateTF();
            }
            catch
            {
                throw;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // The response is only recomputed in design mode 1, and nothing is propagated while
            // the input pin has no response yet.
            if (DspSystem.DesignMode == 1)
            {
                if (((Pin.BasePin)Pins[0]).TFarr != null)
                {
                    data = new ComplexArr(((Pin.BasePin)Pins[0]).TFarr.WArr);
                    data += (((Pin.BasePin)Pins[0]).TFarr);
                    result = new ComplexArr(data.WArr);
                    state = new ComplexArr(data.WArr, 0);
                    // The output response is the input response multiplied by an array built from
                    // Scale over the same WArr grid, and the result is then pushed to the
                    // connected pin.
                    result += state * Scale;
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
					// Input pins are skipped, so this one-input, one-output block yields exactly
					// one four-line block.
					if(((Pin.BasePin)this.Pins[i]).Direction != Pin.BasePin.PinDirection.Output) continue;

					code.Add("    R0 = DM(" + this.Text + "_Gain);");
					code.Add("    MR0 = R0;");
					code.Add("    MR0 = MR0 * MX1 (SSF);");
					code.Add("    DM(m7,i7) = MR0;");
				}

				return code;
			}
        }
        #endregion
	}
}
