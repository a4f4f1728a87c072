/*
 * Declares a timer block with two inputs and one output that needs one 32-bit state word and no
 * other memory. Its ReceiveData is empty, so it sends nothing to the device. Its only product is
 * the assembler text that Code builds by walking the input pins.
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
    [Pins(2, 1)]
    [AlgFriendlyName("Timer")]
    [TreeToolBoxAtt("Stop Watches")]
    [PinNameAtt(new string[] { "Start/Reset", "Count Value" }, new string[] { "Timer Flag" })]
    public class TimerAlgo : BaseSharcAlgorithm , ITimeExt, ISharcDSP, ISharc46xDSP
    {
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

        public TimerAlgo()
        {
        }
        public TimerAlgo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region BaseAlg methods
        // Left empty, so values sent from the tool for this block are ignored and nothing is
        // written to the device.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {

        }

        #endregion
        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();
                
                // Marks the first input pin, which emits .VAR Input plus the block's Text and an
                // Input-prefixed copy of its pin name. Each later input emits its own .VAR and the whole closing
                // block, so a block with three inputs would repeat the tail twice.
                bool found = true;

                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
                    {
                        if (found)
                        {
                            code.Add(".VAR Input" + Text + ";");
                        code.Add(".VAR Input" + ((BasePin)Pins[i]).Name + ";");
                        found = false;
                        }
                        else
                        {
                            code.Add(".VAR " + ((BasePin)Pins[i]).Name + ";");
                            code.Add(".GLOBAL _Timer;");

                            code.Add(".ENDSEG;");

                            code.Add(".SEGMENT/PM seg_pmco;");

                            // These names carry the block's Text, so two timer blocks in one
                            // design declare distinct symbols.
                            code.Add(".VAR " + Text + "_TimerPin;");
                            code.Add(".VAR " + Text + "_OutputPin;");
                            code.Add(".ENDSEG;");
                        }
                    }
                }

                return code;
            }
        }


    }

}
