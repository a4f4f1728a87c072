/*
 * Declares a stopwatch with Start, Stop and Reset inputs and one output. It reserves no memory and
 * sends nothing to the device. MakePin changes the data type of one pin while the pins are being
 * created. Code walks the pins to build the assembler declarations and names a global after the
 * pin that follows the second input.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [Serializable()]
    [PinNameAtt(new string[] { "Start", "Stop", "Reset" }, new string[] { "Counter" })]
    [AlgFriendlyName("Stop Watch Ext Reset")]
    [Pins(3, 1)]

    [TreeToolBoxAtt("Stop Watches")]


    public class StopWatchExtResetAlg : BaseSharcAlgorithm , IStopWatch, ISharcDSP, ISharc46xDSP
    {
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
                return 0;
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

        public StopWatchExtResetAlg()
        {
        }
        public StopWatchExtResetAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

       
        // Only a call made while exactly two pins exist has its requested data type replaced by
        // Int; all other calls pass the requested type to the base unchanged.
        public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
        {
            if(PinCount==2)
            data = Analog.BaseLib.Pin.BasePin.PinData.Int;

            return base.MakePin(dir, signal, data);

        }

        #region BaseAlg methods
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
        
        }

        #endregion
        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();


                // True until the first input pin is seen, which gets an Input-prefixed variable;
                // the next input triggers the declarations and the closing block.
                bool found = true;

                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
                    {
                        if (found)
                        {
                        code.Add(".VAR Input" + ((BasePin)Pins[i]).Name + ";");
                        found = false;
                        }
                        else
                        {
                            // The post-increment moves i to the following pin, whose name then
                            // forms the global, and the loop's own increment steps past that pin.
                            // Take inputs at indexes 0 to 2 named Start, Stop and Reset, with the
                            // output at 3. The lines are .VAR InputStart;, .VAR Stop;, .GLOBAL
                            // _Reset; and the tail, and index 3 is skipped as an output.
                            code.Add(".VAR " + ((BasePin)Pins[i++]).Name + ";");
                            code.Add(".GLOBAL _" + ((BasePin)Pins[i]).Name + ";");
                            code.Add(".GLOBAL _StopWatch;");

                            code.Add(".ENDSEG;");

                            code.Add(".SEGMENT/PM seg_pmco;");

                            code.Add(".VAR " + Text + "_StopPin=StopWatchIntResetCnt;");
                            code.Add(".VAR " + Text + "_StartPin=StopWatchIntReset;");
                            code.Add(".VAR " + Text + "_ResetPin=StopWatchIntResetExt;");
                            code.Add(".VAR " + Text + "_OutputPin=StopWatch;");
                            code.Add(".ENDSEG;");
                        }
                    }
                }

                return code;
            }
        }

        


    }

}
