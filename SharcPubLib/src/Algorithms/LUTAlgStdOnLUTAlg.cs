/*
 * Standard lookup-table block, built on the index-protected one. It repeats that block's write
 * scheme with its own package fields: a size word of TableSize - 1 at address 0, sent only on the
 * first call after SetParamFlags, then the values from address 1 while the size still matches. Its
 * package names carry the block's Text. Code takes a variable name from SetupLocalVariables and
 * declares pins and the table only when the block is not the cell master.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    #region Look Up Tables ----------------------------------------------------
    /// <summary>
    /// LUtStd
    ///  Algorithm class which holds a look-up table. It does not output
    ///  anything but only takes some index as input a produces the value
    ///  from the table for this index as output.
    /// 
    ///  This is standard version of the LUT. It's fast, but index can overflow!
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("LUT (Standard)"), TreeToolBoxAtt("Look Up Tables.Standard")]
    public class LUTAlgStd : LUTAlg
    {
        /// <summary> Package holding the table size. </summary>
        private FixInt32Package pack;

        /// <summary> Package holding the table values. </summary>
        private FloatArrayPackage packarr;

        /// <summary>
        /// Cyclic memory doesn't need to be 32-bit aligned.
        /// </summary>
        public override long SizeCirc32Mem { get { return 0; } }

        /// <summary>
        /// Cyclic memory doesn't need to be 48-bit aligned.
        /// </summary>
        public override long SizeCirc48Mem { get { return 0; } }

        /// <summary> Constructor. </summary>
        public LUTAlgStd()
        {
        }

        /// <summary> Constructor to serialize. </summary>
        public LUTAlgStd(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary> Sets the flags, once all parameters had been sent to the Dsp. Because
        /// the table is managed by client and will not change, only index is received
        /// by client and it's sent to the Dsp. Because of this, only index is combined
        /// in packages, the table is packed before (there is no need to send it
        /// every iteration of the client). </summary>
        public override void SetParamFlags()
        {
            // Same flag as in LUTAlg. It is read and cleared by ReceiveData below, so calling this
            // twice before a receive still sends the size only once.
            PackAllParams = true;
        }

        /// <summary> Receives data from cell. Only index is received and packed to the package. 
        /// Because the table size is known stright from the client program and
        /// because it doesn't change, it's not packed every time. Instead,
        /// it must be packed before, using this function after flags are set. </summary>
        /// <param name="rarr"> Data package(s).</param>
        /// <param name="repcount"> Repetition count. Used for array to call the 
        /// function for every package in the array. This algorithm can not output
        /// galvalues, but for combined algorithms repcount can be called simultaneously
        /// from different parts of the algorithm - even non-setup parts of it.</param>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Any failure from the casts, GetRange or the writes is turned into the
            // ArgumentOutOfRangeException in the catch below.
            try
            {
                if (PackAllParams)
                {
                    // The last argument is Text + ".lut_size" here, where LUTAlg passes
                    // ".lut_size" alone.
                    pack = new FixInt32Package(this, Dsp, Text + ".lut_size", 32, 0, -1, Text + ".lut_size");
                    // The size word is one less than the entry count: 16 entries send 15.
                    pack.DoubleValue = (double)(TableSize - 1);
                    pack.mode = Package.Mode.block;
                    pack.address = 0;
                    Dsp.Write(pack);

                    // This is shared with the base class through the protected field, so the size
                    // check below compares against the last size this block wrote.
                    tabSize = TableSize;
                    PackAllParams = false;
                }

                // If the block size is wrong, wrong data are combined
                // with wrong parameters and can set wrong values.
                if (tabSize == TableSize)
                {
                    // The value package is sized to the cell's current TableSize and placed at
                    // address 1, after the size word.
                    packarr = new FloatArrayPackage(this, Dsp, Text + ".lut_array", TableSize);
                    packarr.FriendlyName = Text + ".lut_array";
                    packarr.mode = Package.Mode.block;
                    packarr.address = 1;
                    // GetRange takes exactly TableSize items. A shorter rarr throws here and
                    // reaches the catch.
                    packarr.DoubleValues = (double[])rarr.GetRange(0, TableSize).ToArray(typeof(double));

                    Dsp.Write(packarr);    // write
                }
                else
                {   // we don't update the table sice (size mismatch):
                    // This stays the outcome for every call until SetParamFlags is called again
                    // and the new size is sent.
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
            get
            {
                string s0;

                // SetupLocalVariables supplies s0, which is declared as a variable below. When it
                // returns false, the errorCode list is returned instead of any generated lines.
                if (SetupLocalVariables(out s0))
                {
                    ArrayList a;

                    /* Code for slave/output */
                    if (IsCellMaster == false)
                    {
                        // Only a block that is not the cell master declares pin variables and the
                        // table. Input pins become circular variables, output pins plain ones, and
                        // the array gets TableSize entries.
                        a = new ArrayList();

                        // Define reference variables:
                        for (int i = 0; i < PinCount; ++i)
                        {
                            if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.In)
                            {
                                a.Add(".VAR/CIRC " + ((BasePin)Pins[i]).Name + ";");
                            }
                            if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Out)
                            {
                                a.Add(".VAR " + ((BasePin)Pins[i]).Name + ";");
                            }
                        }
                        // Allocate local variables
                        // Arrays:
                        a.Add(".VAR/CIRC lut_array[" + TableSize.ToString() + "];");
                    }
                    else
                        a = new ArrayList();

                    // Master and non-master both end with the s0 variable, lut_size and .ENDMOD. A
                    // master block therefore returns just these three lines.
                    a.Add(".VAR " + s0 + ";");
                    a.Add(".VAR lut_size;\t\t\t\t\t\t\t\t\t// Size of the table - 1");
                        
                    /* Finishing touch */
                    a.Add("     .ENDMOD;");
                    return a;
                } else	// Error occurred
                    return errorCode;
            }
        }
    }
    #endregion ----------------------------------------------------------------
}
