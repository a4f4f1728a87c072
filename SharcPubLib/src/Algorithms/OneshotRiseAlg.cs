/*
 * Defines a rising-edge one-shot block with one input and one flag output. Its memory needs are
 * two 32-bit state words and one parameter word. ReceiveData writes one fixed-point parameter to
 * address 0. Code emits a comparison of each input pin with s1 that leaves 1 or 0 in f0. Failures
 * while writing the parameter are rethrown as ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using SharcPubLib;
using RALDARENCtrls;

namespace SharcPubLib
{
#region One Shot Rising Efge Algorithm

    [Serializable]
    [PinsAttribute(1, 1)]
    [PinNameAtt(new String[] { "Rising Edge Input" }, new String[] { "One Shot Flag Output" })]
    [AlgFriendlyName("Oneshot - Rise Edge")]
    [TreeToolBoxAtt("Logic.Toggle")]  
    public class OneshotRiseAlg : BaseSharcAlgorithm, IOneShotR, ISharcDSP, ISharc46xDSP
    {        
        // Recreated by InitializePack every time ReceiveData runs.
        FixInt32Package packarr;

        public override long SizeState32Mem
        {
            get { return 2; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            get { return 1; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        public OneshotRiseAlg()
        {
            // Initialize input and output pins. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            this.InitializePin();
        }

        public OneshotRiseAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restore inputand outputpin. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            // This is needed in case base InitializePin() has special rules.
            this.InitializePin();
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {

            // The pin created when one pin already exists is forced to Standard data; the first
            // pin keeps the kind requested.
            if (this.PinCount == 1)
            {
                data = BasePin.PinData.Standard;
            }
            return base.MakePin(dir, signal, data);
        }

        void InitializePack(int rep)
        {
            // The package name uses only Text, so every call yields the same name and the same
            // package settings.
            this.packarr = new FixInt32Package(this, this.Dsp, this.Text + "onshotstate", 32, 0, -1, "toggle.oneshot falling");
        }

        public override void ReceiveData(System.Collections.ArrayList rarr, Int32 repcount)
        {
            // rarr[0] must be a boxed double. Whatever goes wrong here, the caller receives an
            // ArgumentOutOfRangeException carrying "Code Generation Error" instead of the original
            // exception.
            try
            {

                InitializePack(repcount);
                packarr.DoubleValue = (double)rarr[0];
                packarr.mode = 1;
                // Always address 0, the only word that SizeParamMem reserves.
                packarr.address = 0;

                Dsp.Write(packarr);
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Code Generation Error");
            }
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList strarr = new ArrayList();
                int index;

                // With the one input that PinsAttribute declares, a single block is emitted: r0
                // takes the pin value, and f0 is set to 1 if r0 is less than s1, else to 0.
                for (index = 0; index < base.PinCount; index++)
                {
                    if ((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        strarr.Add("\nr0 = "+ (base.Pins[index] as BasePin).Name + ";\n");
                        strarr.Add("\nif (r0 < s1) {");
                        strarr.Add("\nf0 = 1;}\n");
                        strarr.Add("\nelse {f0 = 0;}\n");
                        strarr.Add("");
                        strarr.Add("");
                        strarr.Add("");

                    }
                }
                return strarr;
            }
        }
    }
    #endregion
}
