/*
 * Downloads a lookup table into the processor and emits the code that reads it. The table length
 * comes from the cell's element count and also sizes the parameter memory. SetParamFlags arms a
 * one-shot capture of that length. ReceiveData then writes only while the current length still
 * matches the captured one, and otherwise turns the cell's communication off. Code emits one fixed
 * instruction group per input pin.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

namespace SharcPubLib
{
    [Serializable()]
    [PinsAttribute(1, 1)]
    [TreeToolBoxAtt("Look Up Tables.Standard"), AlgFriendlyName("LUT (Standard)")]
    [PinNameAtt(new string[] { "Table Index" }, new string[] { "Table Output" })]
    public class LUTAlgStd : BaseSharcAlgorithm, ILookupTable, ISharcDSP, ISharc46xDSP
    {
        // Set by SetParamFlags and cleared by the next ReceiveData, which captures the length at
        // that moment.
        protected bool PackAllParams = false;
        // Table length captured when PackAllParams was set; starts at 0, so without that call any
        // nonzero table is treated as changed.
        protected int tabSize;

        FloatArrayPackage packarr;


        public LUTAlgStd() { }
        public LUTAlgStd(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region IAlgorithm Members

        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        // One parameter word per table element, e.g. 256 elements reserve 256 words.
        public override long SizeParamMem
        {
            get { return TableSize; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        // Read from the cell, which must be a TableLookupElements or the cast throws.
        protected int TableSize
        {
            get
            {
                return ((TableLookupElements)Cell).NumberOfElementsInTable;
            }
        }
        #endregion

        #region ILookupTable Members

        // The first two pins created are forced to SIMD data.
        public override Analog.BaseLib.Pin.BasePin MakePin(BasePin.PinDirection dir,
      BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (PinCount == 0 || PinCount == 1)
                data = BasePin.PinData.Simd;
            return base.MakePin(dir, signal, data);
        }
        #endregion


        #region Overrides of ILookupTable

        public override void SetParamFlags()
        {
            //set a member var flag here
            PackAllParams = true;
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (PackAllParams)
                {
                    tabSize = TableSize;
                    PackAllParams = false;
                }

                // A mismatch means the table was resized after capture, so data is not written.
                if (tabSize == TableSize)
                {
                    packarr = new FloatArrayPackage(this, Dsp, this.Text + ".SineWave", TableSize);
                    packarr.FriendlyName = ".SineWave";
                    packarr.mode = 1;
                    // Both shifted terms are zero, so the address evaluates to 0.
                    packarr.address =  ((0&0x3FFF) | (0<<19));
                    // Takes exactly the first TableSize list items; a shorter list or non-double
                    // items throw, and the catch below reports it.
                    packarr.DoubleValues = (double[])(rarr.GetRange(0, TableSize).ToArray((typeof(Double))));
                    Dsp.Write(packarr);
                }
                else
                {
                    Cell.DisableCommunication();
                }
            }
            catch
            {
                // Any failure in the block, including the cast of Cell, is reported as this single
                // out-of-range exception.
                throw new System.ArgumentOutOfRangeException("", "Invalid Table Size try Delete and re-drag LUT Blocks");
            }
        }

        #endregion

        #region IAlgorithm Members


        public override ArrayList Code
        {
            get
            {
                ArrayList stuff;
                stuff = new ArrayList();

                // Emits six lines per input pin; with the declared single input that is one group,
                // and TableSize is written into the modify step.
                for (int i = 0; i < PinCount; i++)
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        stuff.Add(((@"if(r8!=0)compute" + (Pins[i] as BasePin).Name + @";")));
                        stuff.Add("jump done;");
                        stuff.Add("");
                        stuff.Add(@"dm(i5,m6) = f1;");
                        stuff.Add(@"modify(i5," + TableSize + ");");
                        stuff.Add(@"done:nop;");
                    }
                return stuff;
            }
        }
            #endregion
    }
}
