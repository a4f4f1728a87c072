/*
 * Lets the design tool treat a start/stop pair as one block. It reports the block's memory needs,
 * and it turns a Start or Stop choice into a single number written to the running device. It also
 * builds the block's assembler declarations from its input pins. The only state kept between calls
 * is the last package sent. Code reads the pin list, so the pins must exist before it is called.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{  
    [Serializable()]
    [PinNameAtt(new string[] { "Start", "Stop" }, new string[] { "Counter" })]
    [AlgFriendlyName("Stop Watch (Reset)")]
    [Pins(2, 1)]

    [TreeToolBoxAtt("Stop Watches")]
    public class StopWatchIntResetAlg : BaseSharcAlgorithm , IStopWatchReset, ISharcDSP, ISharc46xDSP
    {
        // Replaced by a new package on every ReceiveData call, so it holds only the most recently
        // sent value.
        private FloatPackage pack;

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

        // One parameter word is reserved, and ReceiveData writes its single value at address 0.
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

        public StopWatchIntResetAlg()
        {
        }
        public StopWatchIntResetAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #region BaseAlg methods

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
        try
            {
               pack = new FloatPackage(this, Dsp, Text + "StopWatchExtResetIntCnt", -1, "StopWatch");
              
                // Only the exact string "Stop" sends 0; any other element, including null, sends
                // 1. An empty list or a non-string element throws, and the catch below rethrows it
                // as ArgumentOutOfRangeException.
                if ((string)rarr[0] == "Stop")
                    pack.DoubleValue = 0;
                else
                    pack.DoubleValue = 1;

                pack.mode = 1;
                pack.address = 0;
                Dsp.Write(pack);
            }

          catch
            {
                throw new System.ArgumentOutOfRangeException("", "Fal");
            }

        }
        #endregion

        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();

               
                // True until the first input pin is seen, which gets an Input-prefixed name. Every
                // later input adds its own variable followed by the whole closing block. With
                // inputs named Start and Stop, the code emits .VAR InputStart; then .VAR Stop; and
                // the tail once.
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
                            code.Add(".VAR " + ((BasePin)Pins[i]).Name + ";");
                            code.Add(".GLOBAL _StopWatch;");

                            code.Add(".ENDSEG;");

                            code.Add(".SEGMENT/PM seg_pmco;");

                            code.Add(".VAR " + Text + "_InputPin=StopWatchExtResetIntCnt;");
                            code.Add(".VAR " + Text + "_OutputPin=StopWatch;");
                            code.Add(";");
                            code.Add(".ENDSEG;");
                        }
                    }
                }

                return code;
            }
        }

    }

}
