/*
 * Block-processing form of the index-protected lookup table. It inherits LUTAlg's table writing
 * unchanged: a size word of TableSize - 1 after SetParamFlags, then the values from address 1.
 * Only the assembler declarations are replaced, with pin variables numbered by position, a
 * circular buffer sized from BlockSize, and a label named after the block.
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
    /// LUTAlgBlk using optimum looped
    /// block of code.
    /// </summary>
    [Serializable()]
    [
    AlgFriendlyName("LUT (Index Limit Protection - Block)" )
    ]
    public class LUTAlgBlk : LUTAlg, IBlockAlg
    {
		/// <summary> Constructor. </summary>
        public LUTAlgBlk()
			{
			}

        /// <summary> Constructor to serialize. </summary>
        public LUTAlgBlk(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary> Generates and returns assembler code. 
        /// All comments are embeded to the generated strings.</summary>
        /// <returns>Lines of code.</returns>        
		public override ArrayList Code
		{
			get {
                // Every pin, input or output, adds one circular declaration with its position
                // index, wrapped in empty lines.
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
                // Three empty lines here, where LUTAlgStdBlk adds two, so the lists differ by one
                // line.
                lines.Add("");
                lines.Add("");
                lines.Add("");

                lines.Add("");
                lines.Add("");
                lines.Add("");
                // Processors implementing ISharc46xDSP get one more empty line.
                if (Dsp is ISharc46xDSP)
                    lines.Add("");
                // The next line sizes the buffer as BlockSize / 8 with integer division, so a
                // BlockSize of 32 gives 4.
                lines.Add("");

                // Code for circular buffer(s) - must be defined first
                lines.Add(".VAR/CIRC " + this.Text + "_cbuffer[" + (this.BlockSize / 8).ToString() + "];");
                lines.Add("");
                lines.Add("");
                lines.Add("");
                lines.Add(Text + "_f0:\t\t\t\t\t\t\t\t\t\t// Maintains output value(s) ");
                lines.Add("CURRENT_CS = R15;");
                lines.Add("");

                /* Finishing touch */
                lines.Add("     .ENDMOD;");
				// The list always ends with .ENDMOD.
				return lines;
			}
        }
	}
	#endregion ----------------------------------------------------------------
}
