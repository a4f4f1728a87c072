/*
 * Implements a sample counter whose five parameters live in consecutive DSP parameter words at
 * addresses 0 to 4: trigger, step size, counter, initial value and maximum value. ReceiveData
 * writes all five from the dialog results, and the public setters rewrite single words later while
 * the design runs. Each write builds a FixInt32Package with the block's Text-prefixed symbol name,
 * sets it to mode 1 and an address, then passes it to Dsp.Write. Code emits only extern
 * declarations for the symbols the counter's assembler uses.
 */
using System;

using System.Collections;
using System.ComponentModel.Design;
using System.Runtime.Serialization;

using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
namespace SharcPubLib
{
    /// <summary>
    /// This class creates a counter
    /// </summary>
    [Serializable()]
    [TreeToolBoxAtt("Counters")]
    [AlgFriendlyName("Sample Counter")]
    [PinNameAtt(new string[] { }, new string[] { "Count Output" })]
    [PinsAttribute(0, 1)]
    public class CounterAlg:BaseSharcAlgorithm,ICounter,ISharcDSP,ISharc46xDSP,IInput
    {
        // Holds the five packages from the last ReceiveData call, indexed by the same numbers as
        // their parameter addresses.
        private FixInt32Package[] pack = null;
        // Scratch package that each single-parameter setter replaces before it writes.
        private FixInt32Package indpack = null;
        #region Memory Overhead
        public override long SizeState32Mem
        {
            get
            {
                // Two 32-bit state words are reserved.
                return 2;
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
                // Five parameter words match the addresses 0 to 4 written by ReceiveData.
                return 5;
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
        public CounterAlg():base()
        {

        }

        public CounterAlg(SerializationInfo info,StreamingContext context):base(info,context)
        {

        }
        #endregion


        #region IStdAlg Members
        // Expects rarr[0] to be the step size as a double, rarr[1] the run flag as a bool, rarr[2]
        // the initial value and rarr[3] the maximum value as doubles.
        public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
        {
            // Any failure inside the block, such as a missing element, a wrong boxed type or a
            // failed write, is rethrown as one ArgumentOutOfRangeException, so the original
            // exception is lost.
            try
            {
                pack = new FixInt32Package[5];
                pack[0] = new FixInt32Package(this, base.Dsp, base.Text + "_TRIG", 32, 0, -1, "Logic Status");
                // The bool run flag becomes 1 for true and 0 for false in the trigger word at
                // address 0.
                if (!(bool)rarr[1])
                {
                    pack[0].DoubleValue = 0;
                }
                else
                {
                    pack[0].DoubleValue = 1;
                }
                pack[0].mode = 1;
                pack[0].address = 0;
                base.Dsp.Write(pack[0]);

                pack[1] = new FixInt32Package(this, base.Dsp, base.Text + "_FS", 32, 0, -1, "Step Size");
                pack[1].DoubleValue = (double)rarr[0];
                pack[1].mode = 1;
                pack[1].address = 1;
                base.Dsp.Write(pack[1]);

                pack[2] = new FixInt32Package(this, base.Dsp, base.Text + "_counter", 32, 0, -1, "Counter");
                // The counter word always starts at 1, whatever the dialog holds; Reset writes the
                // same value.
                pack[2].DoubleValue = 1;
                pack[2].mode = 1;
                pack[2].address = 2;
                base.Dsp.Write(pack[2]);

                pack[3] = new FixInt32Package(this, base.Dsp, base.Text + "_scale", 32, 0, -1, "Initial Val");
                pack[3].DoubleValue = (double)rarr[2];
                pack[3].mode = 1;
                pack[3].address = 3;
                base.Dsp.Write(pack[3]);

                pack[4] = new FixInt32Package(this, base.Dsp, base.Text + "_maxval", 32, 0, -1, "Max Val");
                pack[4].DoubleValue = (double)rarr[3];
                pack[4].mode = 1;
                pack[4].address = 4;
                base.Dsp.Write(pack[4]);
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Could not resolve parameters");
            }
        }

        // Emits only .extern lines in the seg_dmda section, so the symbols must be defined
        // elsewhere for the assembler to link.
        public override ArrayList Code
        {
            get
            {
                ArrayList tmp;
                tmp = new ArrayList();
                tmp.Add(".section/dm seg_dmda;");
                tmp.Add(".extern _IP_SelPort;");
                tmp.Add(".extern _IP_SelPort_offset;");
                tmp.Add(".extern _Logic;");
                tmp.Add(".extern _indexing_flag;");
                tmp.Add(".extern _FS;");
                tmp.Add(".extern _counter;");
                tmp.Add(".extern _maxval;");
                tmp.Add(".extern _OP_1;");
                tmp.Add(".extern _OP_1_offset;");
                tmp.Add(".extern _TRIG;");
                tmp.Add(".extern _scale;");
                tmp.Add(".extern _initialval;");

                return tmp;
            }
        }
        #endregion

        /// <summary>
        /// The method to set the initial sampling rate of the counter
        /// </summary>
        /// <param name="samplingrate"></param>
        public void SetInitialSamplingRate(int samplingrate)
        {
            // Stores the rate as a double in the inherited FS property; nothing is written to the
            // DSP here.
            this.FS = (double)samplingrate;
        }

        /// <summary>
        /// To pause or resume the counter
        /// </summary>
        /// <param name="val"></param>
        public void PauseOrRestart(bool val)
        {
            indpack = new FixInt32Package(this, base.Dsp, base.Text + "_TRIG", 32, 0, -1, "Logic Status");
            // True writes 1 and false writes 0 to the trigger word at address 0, the same encoding
            // ReceiveData uses.
            if (val)
            {
                indpack.DoubleValue = 1; 
            }
            else
            {
                indpack.DoubleValue = 0;
            }
            indpack.mode = 1;
            indpack.address = 0;
            base.Dsp.Write(indpack);
        }


        // Restarts counting by writing 1 to the counter word at address 2.
        public void Reset()
        {
            indpack = new FixInt32Package(this, base.Dsp, base.Text + "_counter", 32, 0, -1, "Counter");
            indpack.DoubleValue = 1;
            indpack.mode = 1;
            indpack.address = 2;
            base.Dsp.Write(indpack);
        }
        

        // Writes the new initial value to address 3, then calls Reset so counting restarts from
        // the counter's start value rather than continuing.
        public void SetInitialVal(double initialval)
        {
            indpack = new FixInt32Package(this, base.Dsp, base.Text + "_initialval", 32, 0, -1, "Initial Val");         
            indpack.DoubleValue = initialval; 
            indpack.mode = 1;
            indpack.address = 3;
            base.Dsp.Write(indpack);
            this.Reset();
        }

        // Writes only address 4; the counter is not reset, so the count already reached stays
        // where it is.
        public void SetMaxVal(double maxval)
        {
            indpack = new FixInt32Package(this, base.Dsp, base.Text + "_maxval", 32, 0, -1, "Max Val");
            indpack.DoubleValue = maxval; 
            indpack.mode = 1;
            indpack.address = 4;
            base.Dsp.Write(indpack);
        }

        // Writes only address 1, the same word ReceiveData fills from rarr[0].
        public void SetStepSize(double size)
        {
            indpack = new FixInt32Package(this, base.Dsp, base.Text + "_FS", 32, 0, -1, "Step Size");         
            indpack.DoubleValue = size; 
            indpack.mode = 1;
            indpack.address = 1;
            base.Dsp.Write(indpack);
        }
    }
}
