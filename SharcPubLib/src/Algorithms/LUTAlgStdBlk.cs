/*
 * Block-processing form of the standard lookup table. It keeps the two-step write: a size word
 * after SetParamFlags, then the values while the size matches. Unlike the standard block, the size
 * word holds the full TableSize and uses its own package name. Code emits a separate declaration
 * list with pin variables numbered by position, a circular buffer sized from BlockSize, and a
 * label named after the block.
 */
using System.Windows.Forms;
using System.Collections;
using System;
using Analog.BaseLib;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	#region Look Up Tables ----------------------------------------------------
    /// <summary>
    /// LUTAlgStdBlk using optimum
    /// looped block of code.
    /// </summary>
    [Serializable()]
    [
    AlgFriendlyName("LUT (Standard - Block)" )
    ]
    public class LUTAlgStdBlk : LUTAlgStd, IBlockAlg
    {
        /// <summary> Package holding the table size. </summary>
        private FixInt32Package pack;

        /// <summary> Package holding the table values. </summary>
        private FloatArrayPackage packarr;

        /// <summary>
        /// Returns the calculated size of the Param memory (fract16).
        /// </summary>
        public override long SizeParamMem { get { return TableSize + 1; } }

		/// <summary> Constructor. </summary>
        public LUTAlgStdBlk()
			{
			}

        /// <summary> Constructor to serialize. </summary>
        public LUTAlgStdBlk(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Replaces LUTAlgStd.ReceiveData with the same flow: the size word goes first when the
        /// flag is set, then the values while tabSize matches, and any failure becomes
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (PackAllParams)
                {
                    pack = new FixInt32Package(this, Dsp, Text + ".LUTAlgStdBlk_size", 32, 0, -1, ".LUTAlgStdBlk_size");
                    // The full entry count is written here rather than count minus one, so an
                    // 8-entry table sends 8.
                    pack.DoubleValue = (double)TableSize;
                    pack.mode = 1;
                    pack.address = 0;
                    Dsp.Write(pack);

                    // Recording the size and clearing the flag means later calls send only values
                    // until SetParamFlags runs again.
                    tabSize = TableSize;
                    PackAllParams = false;
                }

                // If the block size is wrong, wrong data are combined
                // with wrong parameters and can set wrong values.
                if (tabSize == TableSize)
                {
                    // The values occupy addresses 1 to TableSize, matching SizeParamMem of
                    // TableSize + 1.
                    packarr = new FloatArrayPackage(this, Dsp, Text + ".lut_array", TableSize);
                    packarr.FriendlyName = ".lut_array";
                    packarr.mode = 1;
                    packarr.address = 1;
                    // Only the first TableSize items of rarr are used, and fewer items than that
                    // throw into the catch.
                    packarr.DoubleValues = (double[])rarr.GetRange(0, TableSize).ToArray(typeof(double));

                    Dsp.Write(packarr);    // write
                }
                else
                {   // we don't update the table sice (size mismatch):
                    // The table is left unchanged on the processor until the size is sent again.
                    Cell.DisableCommunication();          // we need change of data to restart the cell
                }
            }
            catch   // throw exception caused by converting the input data to double
            {
                throw new ArgumentOutOfRangeException("", "Input is not a number of table value, please adjust the input or disable this block.");
            }
        } // End of: ReceiveData

		/// <summary> Generates and returns assembler code. 
        /// All comments are embeded to the generated strings.</summary>
        /// <returns>Lines of code.</returns>
		public override ArrayList Code
		{
			get {
                // Every pin, input or output, adds one circular declaration carrying its position
                // between two empty lines. Pins 0 and 1 give ".VAR/CIRC 0;" and ".VAR/CIRC 1;".
                ArrayList lines = new ArrayList();

                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
                    {
                        lines.Add("");
                        lines.Add(".VAR/CIRC " + i + ";");
                        lines.Add("");
                    }
                    if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Output)
                    {
                        lines.Add("");
                        lines.Add(".VAR/CIRC " + i + ";");
                        lines.Add("");
                    } 
                }
                lines.Add("");
                lines.Add("");

                lines.Add("");
                lines.Add("");
                // One extra empty line is added only when the Dsp implements ISharc46xDSP.
                if (Dsp is ISharc46xDSP)
                    lines.Add("");
                // The buffer line that follows divides BlockSize by 8 with integer division, so 64
                // gives 8 and 60 gives 7.
                lines.Add("");

                // Code for circular buffer(s) - must be defined first
                lines.Add(".VAR/CIRC " + this.Text + "_cbuffer[" + (this.BlockSize / 8).ToString() + "];");
                lines.Add("");
                lines.Add("");
                lines.Add("");
                // The label is the block's Text followed by "_f0:", so each block instance gets
                // its own label.
                lines.Add(Text + "_f0:\t\t\t\t\t\t\t\t\t\t// Maintains output value(s) ");
                lines.Add("CURRENT_CS = R15;");
                lines.Add("");

                /* Finishing touch */
                lines.Add("     .ENDMOD;");
				// The list always ends with .ENDMOD, whatever the pin count.
				return lines;
			}
		}
	}
	#endregion ----------------------------------------------------------------
}
