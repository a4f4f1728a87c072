/*
 * Defines a state-machine block with a control input, an input signal and one output. Its memory
 * needs grow with RepCount: two parameter words and one scratch word per repetition, with no state
 * or circular memory. For each repetition, ReceiveData writes two float parameters into
 * consecutive parameter words. The Code property builds the assembly text piece by piece from the
 * input pin names. ReceiveData expects a list whose first two items are boxed doubles.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using SharcPubLib;
using RALDARENCtrls;
using System.Windows.Forms;

namespace SharcPubLib
{
    #region Moore StateMachine Algorithm

    [Serializable]    
    [PinsAttribute(2, 1)]
    [PinNameAtt(new String[] { "Control Input", "Input Signal" }, new String[] { "Output Signal" })]
    [AlgFriendlyName("State machine with Control")]
    [TreeToolBoxAtt("State Machine")]
    public class StateMachineAlgo : BaseSharcAlgorithm, IStateM, ISharcDSP, ISharc46xDSP
    {
        // Holds the two packages built by the most recent ReceiveData call; every call replaces
        // the array.
        FloatPackage[] packarr;

        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        // Two words per repetition, which matches the addresses repcount * 2 and repcount * 2 + 1
        // used in ReceiveData; for example, RepCount 3 gives 6 words at addresses 0 to 5.
        public override long SizeParamMem
        {
            get { return 2 * RepCount; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        // One scratch word per repetition.
        public override long SizeScratchMem
        {
            get { return RepCount; }
        }

        // Always reports success without reserving anything, so ReturnResources has nothing to
        // give back.
        public override Boolean ReserveResources(Int32 b)
        {
            return true;
        }

        public override void ReturnResources()
        {
            
        }

        public StateMachineAlgo()
        {
            // Initialize input and output pins. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            this.InitializePin();
        }

        public StateMachineAlgo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restore inputand outputpin. The base class BaseSharcAlgorithm
            // supplies the otherwise abstract class method InitializePin().
            // This is needed in case base InitializePin() has special rules.
            this.InitializePin();
        }

        // Only the first pin created (PinCount still 0) has its data kind forced to Standard,
        // unless a subclass has already made it Variable; every later pin keeps the kind requested.
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 0 && data != BasePin.PinData.Variable)
            {
                data = BasePin.PinData.Standard;
            }
            return base.MakePin(dir, signal, data);
        }

        public override long InputPinCount
        {
            get
            {
                // With RepCount 0 the base class count applies; any other repetition count reports
                // a single input pin.
                if (this.RepCount == 0)
                {
                    return base.InputPinCount;
                }
                else
                {
                    return 1;
                }
            }
        }

        public override void ReceiveData(System.Collections.ArrayList dataarr, Int32 repcount)
        {
            // Casting an item that is not a boxed double, or a missing item, throws inside this
            // block. The empty catch swallows it, so nothing reaches the DSP and the caller sees
            // no error.
            try
            {
                packarr = new FloatPackage[2];
                // The block Text, a suffix and repcount are joined into the name, so each
                // repetition gets its own names; repcount 2 writes to addresses 4 and 5.
                packarr[0] = new FloatPackage(this, this.Dsp, this.Text + "threshsilence" + repcount.ToString(), repcount, "state machine.stateLevels");
                packarr[0].DoubleValue = (double)dataarr[0];
                packarr[0].mode = 1;
                packarr[0].address = (uint)(repcount * 2);

                packarr[1] = new FloatPackage(this, this.Dsp, this.Text + "incount" + repcount.ToString(), repcount, "state machine.increment");
                packarr[1].DoubleValue = (double)dataarr[1];
                packarr[1].mode = 1;
                packarr[1].address = (uint)(repcount * 2 + 1);

                // Both parameters go to the DSP in one Write call, and only after both packages
                // are fully set.
                this.Dsp.Write(packarr);
            }
            catch
            { }
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList strarr = new ArrayList();
                double lastcount;
                Boolean isfirst = true;
                int index;

                // For example, RepCount 4 gives 3, which is emitted as text just before the
                // block's Text.
                lastcount = (double)this.RepCount - 1;

                // The first input pin opens "r0 = j0(name);". Each later input pin adds a "+
                // j0(name);" term followed by a jump to finishjump when r0 is zero. This branch
                // returns at once, so the shared tail below is never emitted for RepCount up to 3.
                if (this.RepCount <= 3)
                {
                    // assume state machine's called as j[0] and all pins (states and input) are generated
                    for (index = 0; index < base.PinCount; index++)
                    {
                        if (((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input))
                        {
                            if (isfirst)
                            {
                                strarr.Add("\nr0 = j0( " + (Pins[index] as BasePin).Name + ");\n");
                                isfirst = false;
                            }
                            else
                            {
                                strarr.Add(" + j0( " + (Pins[index] as BasePin).Name + ");\n");
                                strarr.Add("\nif (r0 == 0) { goto ");
                                strarr.Add("finishjump");
                                strarr.Add("; } \n");
                                strarr.Add("");
                                strarr.Add("");
                                strarr.Add("");
                            }
                        }
                    }
                    return strarr;
                }
                else
                {
                    // Numbers the f registers from 0 for every input after the first; for example,
                    // three input pins produce f0 and f1.
                    int incount = 0;

                    // first input pin is control and last STATELEVELS-1 pins are
                    // the number statelevels
                    for (index = 0; index < base.PinCount; index++)
                    {
                        if (((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input))
                        {

                            if (isfirst)
                            {
                                strarr.Add("\nr0 = j0( " + (Pins[index] as BasePin).Name + ");\n");
                                isfirst = false;
                            }
                            else
                            {
                                // these are the inputs we compare states with
                                strarr.Add(" + j0( " + (Pins[index] as BasePin).Name + ");\n");
                                strarr.Add("\nf" + incount++ + " = r0 - (r13) ");
                            }

                        }
                    }

                    // Closes the last f-register expression opened in the loop.
                    strarr.Add(";\n");
                }
                // This tail is emitted only when RepCount is greater than 3.
                strarr.Add("\nj6 = m3 ;\n");
                strarr.Add("\nm7 = 0;\n");
                strarr.Add("" + lastcount.ToString() + "" + this.Text + "");

                strarr.Add("\nr0 = r0 - r0;\n");
                strarr.Add("\nr0 = r0 + m6;\n");
                strarr.Add("\nif (r0 != 0) JUMP (pc, " + "1" + ");\n");

                strarr.Add("\nj6 = m3 ;\n");
                strarr.Add(this.Text + "");
                strarr.Add("\nm7 = m3 ;\n");
                strarr.Add("");
                strarr.Add("");
                strarr.Add("");
                strarr.Add("");
                // Emits the negated RepCount as text; for example, RepCount 5 produces "f0 =  r0 +
                // -5 * 0.015336;".
                strarr.Add("\nf0 =  r0 + " + (-1 * this.RepCount).ToString() + " * 0.015336;\n");
                return strarr;
            }
        }

    }
    #endregion
}
