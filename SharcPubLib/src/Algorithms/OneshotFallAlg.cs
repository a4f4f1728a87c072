/*
 * Defines a falling-edge one-shot block with one input and one flag output. It reserves two 32-bit
 * state words and one parameter word. ReceiveData writes a single fixed-point parameter at address
 * 0. Code emits, for each input pin, a comparison against s1 that sets f0 to 1 or 0. Any failure
 * in ReceiveData reaches the caller as an ArgumentOutOfRangeException.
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
#region One Shot Falling Efge Algorithm

    [Serializable]
    [PinsAttribute(1, 1)]
    [PinNameAtt(new String[] { "Falling Edge Input" }, new String[] { "One Shot Flag Output" })]
    [AlgFriendlyName("Oneshot - Fall Edge")]
    [TreeToolBoxAtt("Logic.Toggle")]   
    public class OneshotFallAlg : BaseSharcAlgorithm, IOneShotF, ISharcDSP, ISharc46xDSP
    {        
        // A single package, rebuilt on every ReceiveData call.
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

        public OneshotFallAlg()
        {
            // Initialize input and output pins. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            this.InitializePin();
        }

        public OneshotFallAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restore inputand outputpin. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            // This is needed in case base InitializePin() has special rules.
            this.InitializePin();
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {

            // Here the second pin created (PinCount 1) is forced to Standard data; the first keeps
            // the kind requested.
            if (this.PinCount == 1)
            {
                data = BasePin.PinData.Standard;
            }
            return base.MakePin(dir, signal, data);
        }

        void InitializePack(int rep)
        {
           // The name comes from Text alone, so repeated calls build packages with the same name.
           this.packarr = new FixInt32Package(this, this.Dsp, this.Text + "onshotstate", 32, 0, -1, "toggle.oneshot falling");
        }

        public override void ReceiveData(System.Collections.ArrayList rarr, Int32 repcount)
        {
            // rarr must hold a boxed double at index 0. Any failure, including a bad cast or an
            // empty list, is replaced by an ArgumentOutOfRangeException with the message "Code
            // Generation Error", and the original exception is dropped.
            try
            {
                
                InitializePack(repcount);
                packarr.DoubleValue = (double)rarr[0];
                packarr.mode = 1;
                // The address is always 0 whatever repcount is, which matches the single word in
                // SizeParamMem.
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

                // PinsAttribute declares one input, so this normally emits one block: the pin is
                // loaded into r0, and f0 becomes 1 when r0 is below s1, otherwise 0.
                for (index = 0; index < base.PinCount; index++)
                {
                    if ((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        strarr.Add("\nr0 = "+(base.Pins[index] as BasePin).Name+";\n");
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
