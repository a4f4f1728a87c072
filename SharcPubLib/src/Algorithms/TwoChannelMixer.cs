/*
 * Mixes two inputs into one output with a gain per input, the base of TwoChannelMixerBlk. Each
 * repeat owns two parameter words: ReceiveData writes the two gains to addresses repcount * 2 and
 * repcount * 2 + 1, and CalculateTF puts the gain-weighted sum of the two inputs' responses on the
 * output pin. Written after ThreeChannelMixer (Mixer.cs), with two channels.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;

namespace SharcPubLib {
    [Serializable]
    [PinsAttribute(2,1)]
    [PinNameAtt(new string[2] {"Input 1", "Input 2"}, new string[1] {"Mixed Output"})]
    [TreeToolBoxAtt("Mixers.Cross Mixer.2 Ch")]
    [AlgFriendlyName("2 Channel Mixer")]
    public class TwoChannelMixer : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP {
        // The two gains of the last ReceiveData, in pin order; CalculateTF weights the inputs with them.
        double[] gains = {1.0, 1.0};

        public override long SizeState32Mem {get {return 0l;}}
        public override long SizeState48Mem {get {return 0l;}}
        // Two parameter words per repeat.
        public override long SizeParamMem {get {return RepCount * 2;}}
        public override long SizeCirc32Mem {get {return 0l;}}
        public override long SizeCirc48Mem {get {return 0l;}}

        public TwoChannelMixer () { }
        public TwoChannelMixer (System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info,context) {}

        // Expects dataarr to hold two doubles, one gain per input in pin order.
        public override void ReceiveData (ArrayList dataarr, int repcount) {
            for (int i = 0; i < 2; i++) {
                FloatPackage pack = new FloatPackage (this, Dsp, Text + "_param_real_" + i.ToString () + repcount.ToString (),
                    repcount, "_param_real_" + i.ToString ());
                pack.DoubleValue = gains[i] = Convert.ToDouble (dataarr[i]);
                pack.mode = 1;
                pack.address = (uint)(i + repcount * 2);
                Dsp.Write(pack);
            }
            CalculateTF ();
        }

        // The output's response is gain 1 times input 1's plus gain 2 times input 2's.
        public override void CalculateTF () {
            ComplexArr sum = null;
            int k = 0;
            BasePin output = null;
            foreach (BasePin pin in Pins) {
                if (pin.Direction != BasePin.PinDirection.Input) {
                    output = pin;
                    continue;
                }
                if (pin.TFarr != null && k < 2) {
                    sum = sum == null ? gains[k] * pin.TFarr : sum + gains[k] * pin.TFarr;
                }
                k++;
            }
            if (sum != null && output != null) {
                output.TFarr = sum;
                output.SendToOpposedPin ();
            }
        }

        public override ArrayList Code {
            get {
                ArrayList code = new ArrayList ();
                foreach (BasePin pin in Pins)
                    if (pin.Direction == BasePin.PinDirection.Input)
                        code.Add (".VAR " + pin.Name + "; ");
                code.Add (".VAR _param_real_0; ");
                code.Add (".VAR _param_real_1; ");
                return code;
            }
        }
    }
}
