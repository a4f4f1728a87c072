/*
 * Holds a lookup table for a processing block and keeps it in step with the processor. The block's
 * parameter memory is one size word plus one word per table entry. After SetParamFlags, the next
 * ReceiveData writes the size word at address 0 and records the size in tabSize. It then writes
 * the table values from address 1 on. Later calls write only the values, and only while the cell's
 * table size still equals tabSize. Code builds the assembler variable declarations for each input
 * pin.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    #region Look Up Tables ----------------------------------------------------
    /// <summary>
    /// LUTAlg
    ///  Algorithm class which holds a look-up table. It does not output
    ///  anything but only takes some index as input a produces the value
    ///  from the table for this index as ouput.
    /// 
    ///  This version protects from indicies out-of-bounds. If there's a chance
    ///  that the index goes over the limit, this one is a safer choice.
    /// </summary>
    [Serializable()]
    [PinNameAtt(new string[] { "Table Index" }, new string[] { "Table Output" }), 
        AlgFriendlyName("LUT (Index Limit Protection)"), 
        PinsAttribute(1, 1), 
        TreeToolBoxAtt("Look Up Tables.Index Limit Protection")]
    public class LUTAlg : BaseSharcAlgorithm, ILookupTable, ISharcDSP, ISharc46xDSP
    {
        /// <summary> Flag needs to be set after changing table size, so that that the table 
        /// size is also updated on DSP. </summary>
        protected bool PackAllParams;

        /// <summary> Number of elements in the table as per latest Dsp write. </summary>
        protected int tabSize;

        /// <summary> Package holding the table size. </summary>
        private FixInt32Package pack;

        /// <summary> Package holding the table values. </summary>
        private FloatArrayPackage packarr;

        /// <summary>
        /// Returns the calculated size of the State memory (fract16).
        /// </summary>
        public override long SizeState32Mem { get { return 0; }  }

        /// <summary>
        /// Returns the calculated size of the State memory (fract16).
        /// </summary>
        public override long SizeState48Mem { get { return 0; }  }

        /// <summary>
        /// Returns the calculated size of the Param memory (fract16).
        /// </summary>
        public override long SizeParamMem { get { return TableSize + 1; } }

        /// <summary>
        /// Cyclic memory doesn't need to be 32-bit aligned.
        /// </summary>
        public override long SizeCirc32Mem { get { return 0; } }

        /// <summary>
        /// Cyclic memory doesn't need to be 48-bit aligned.
        /// </summary>
        public override long SizeCirc48Mem { get { return 0; } }

        /// <summary> Constructor. </summary>
        public LUTAlg()
        {
        }

        /// <summary> Constructor to serialize. </summary>
        public LUTAlg(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary> Returns the size of the LUT. </summary>
        protected int TableSize { get { return ((TableLookupElements)Cell).NumberOfElementsInTable; } }

        /// <summary>
        /// Factory for making output and input pins.
        /// If no pins are present in the algorithm, input pin for array is made.
        /// </summary>
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // An input pin created while fewer than two exist gets array data whatever was asked.
            // With one input and one output declared, only the index pin carries an array.
            if((PinCount == 0 || PinCount == 1) && dir == BasePin.PinDirection.Input)
                data = BasePin.PinData.Array;
            return base.MakePin(dir, signal, data);
        }

        /// <summary> Sets the flag so that the table size is written to the Dsp
        /// together with the next table data. </summary>
        public override void SetParamFlags()
        {
            // Nothing is written here; the flag is consumed by the next ReceiveData call, which
            // resends the size word before the values.
            PackAllParams = true;
        }

        /// <summary> Receives the table data from the cell. The table size is written
        /// to the Dsp when the flag is set, then the table values are written
        /// as a package. </summary>
        /// <param name="rarr"> Input values received. </param>
        /// <param name="repcount"> Repetition count. Index of the package in array. </param>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Any failure inside is replaced by the ArgumentOutOfRangeException below, and the
            // original exception is dropped. This covers an entry of rarr that is not a double,
            // and rarr holding fewer than TableSize items, which makes GetRange throw.
            try
            {
                if (PackAllParams)
                {
                    pack =  new FixInt32Package(this, Dsp, Text + ".lut_size", 32, 0, -1, ".lut_size");
                    // The size word holds TableSize - 1, so an 8-entry table writes 7. This
                    // matches the lut_size declaration in Code.
                    pack.DoubleValue = (double)(TableSize - 1);
                    pack.mode = 1;
                    pack.address = 0;
                    Dsp.Write(pack);

                    // tabSize now records the size the processor was given. Value writes below go
                    // ahead only while the cell's size still equals it.
                    tabSize = TableSize;
                    PackAllParams = false;
                }

                // If the block size is wrong, wrong data are combined
                // with wrong parameters and can set wrong values.
                if (tabSize == TableSize)
                {
                    // Values go to addresses 1 to TableSize, right after the size word at address
                    // 0, which is why SizeParamMem is TableSize + 1. Only the first TableSize
                    // items of rarr are taken and any extra items are ignored.
                    packarr = new FloatArrayPackage(this, Dsp, Text + ".lut_array", TableSize);
                    packarr.FriendlyName = ".lut_array";
                    packarr.mode = 1;
                    packarr.address = 1;
                    packarr.DoubleValues = (double[])rarr.GetRange(0, TableSize).ToArray(typeof(double));

                    Dsp.Write(packarr);    // write
                }
                else
                {   // we don't update the table sice (size mismatch):
                    // Nothing is written in this case. If the cell's size changes, say from 8 to
                    // 16, without SetParamFlags being called, every call lands here until the flag
                    // is set and the next call resends the size.
                    Cell.DisableCommunication();          // we need change of data to restart the cell
                }
            }
            catch   // throw exception caused by converting the input data to double
            {
                // The parameter name argument is left empty, so only the message identifies the
                // problem to the user.
                throw new ArgumentOutOfRangeException("", "Input is not a number of table value, please adjust the input or disable this block.");
            }
        } // End of: ReceiveData

        /// <summary> Generates and returns assembler code. 
        /// All comments are embeded to the generated strings. </summary>
        public override ArrayList Code
        {
            get
            {
                // The result is an empty list when the block has no input pins.
                ArrayList lines = new ArrayList();

                // Every input pin adds its own set of lines. That set is a circular variable named
                // after the pin, lut_size, four empty lines, the circular table array and temp.
                for (int i = 0; i < PinCount; ++i)
                {
                    if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input )
                    {
                        // Define reference variables
                        lines.Add(".VAR/CIRC " + ((BasePin)Pins[i]).Name + ";");

                        // Allocate local variables
                        lines.Add(".VAR lut_size;");		// Size of the table - 1
                        lines.Add("");
                        lines.Add("");
                        lines.Add("");
                        lines.Add("");
                        // The array length is the current TableSize, so an 8-entry table gives
                        // ".VAR/CIRC lut_array[8];".
                        lines.Add(".VAR/CIRC lut_array[" + TableSize.ToString() + "];");
                        lines.Add(".VAR temp;");
                    }
                }
                return lines;
            }
        }
    }
    #endregion ----------------------------------------------------------------
}
