/*
 * Defines a pulse counter block with three input pins and one output pin. It reserves no DSP
 * memory and ignores its dialog results. Every pin it creates is forced to fixed-point integer
 * data. Its only output is the list of extern declarations from Code, built by walking the pins
 * and naming symbols after the input pins.
 */
using System;

using System.Collections;
using System.ComponentModel.Design;
using System.Runtime.Serialization;

using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    /// <summary>
    /// A class defining a digital pulse count algorithm
    /// </summary>
    [Serializable()]
    [TreeToolBoxAtt("Counters")]
    [AlgFriendlyName("Pulse Counter")]
    [PinNameAtt(new string[] { "Start/Stop","Reset","Pulse Input" }, new string[] { "Count Result" })]
    [PinsAttribute(3, 1)]
    public class PulseCountExtResetAlg : BaseSharcAlgorithm, RALDARENCtrls.IPulseCount, ISharcDSP, ISharc46xDSP
    {
        #region Memory Overhead
        public override long SizeState32Mem
        {
            get
            {
                // All five memory sizes are zero, so no state, parameter or circular memory is
                // allocated for this block.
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
        #endregion

        #region Constructors
        public PulseCountExtResetAlg()
            : base()
        {
        }

        public PulseCountExtResetAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        #endregion

        #region IInput Members
        /// <summary>
        /// Make a pin
        /// </summary>
        /// <param name="dir">The direction of the pin</param>
        /// <param name="signal">The signal type of the pin</param>
        /// <param name="data">The type of the data</param>
        /// <returns></returns>
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The requested data type is discarded, so every pin of this block, input or output,
            // is built as FixInt.
            data = BasePin.PinData.FixInt;
            return base.MakePin(dir, signal, data);
        }
        #endregion

        #region IStdAlg Members
        /// <summary>
        /// Code to receive data from the GUI
        /// </summary>
        /// <param name="rarr">An arraylist containing the outputs of the dialog</param>
        /// <param name="repcount">The rep count of the algorithm as determined by the user, 
        /// this value is already set in the superclass similarly for blocksizes</param>
        public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
        {

            //nothing 

        }

        /// <summary>
        /// Property that returns the adsp code to implement the algorithm
        /// This code should return a list of strings
        /// </summary>
        public override ArrayList Code
        {
            // A new list is built on each read, and its contents depend on the current order and
            // directions of the pins.
            get
            {
                ArrayList tmp;
                bool firstInput;
                int i;
                tmp = new ArrayList();
                // firstInput is true until the first input pin is seen, so only that pin produces
                // the _port_SelPort declaration.
                firstInput = true;
                for (i = 0; i < this.PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        if (firstInput)
                        {
                            tmp.Add(".extern _" + (this.Pins[i] as BasePin).Name + "_port_SelPort;");
                            firstInput = false;
                        }
                        else
                        {
                            // The index is advanced inside the loop body here, so this line names
                            // the current pin and the PortPin line names the next one. If the
                            // three inputs sit at indexes 0 to 2, pin 0 gives SelPort, pin 1 gives
                            // the offset, pin 2 gives PortPin, and the loop then continues at
                            // index 3.
                            tmp.Add(".extern _" + (this.Pins[i++] as BasePin).Name + "_port_SelPort_offset;");
                            tmp.Add(".extern _" + (this.Pins[i] as BasePin).Name + "_PortPin;");
                            // These fixed pulse_ names do not depend on any pin, so they are
                            // emitted again each time this branch runs.
                            tmp.Add(".extern _PortPin_offset;");
                            tmp.Add(".extern _pulse_IP_SelPort;");
                            tmp.Add(".extern _pulse_IP_SelPort_offset;");
                            tmp.Add(".extern _pulse_Logic;");
                            tmp.Add(".extern _pulse_indexing_flag;");
                            tmp.Add(".extern _pulse_FS;");
                            tmp.Add(".extern _pulse_counter;");
                            tmp.Add(".extern _pulse_maxval;");
                        }
                    }
                }
                return tmp;
            }
        }
        #endregion
    }
}
