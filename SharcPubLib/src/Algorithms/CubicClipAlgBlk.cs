/*
 * Builds the assembler text for a soft-clip block as a list of directive strings. The list is
 * rebuilt on every read of Code from the block's repeat count, block size, display text and target
 * DSP. It declares a program-memory section, a data-memory section of counter, pointer and offset
 * variables, and a circular data buffer. Targets that implement ISharc46xDSP get extra 512-word
 * alignment directives at the start and end.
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
    /// This class is a soft clip algorithm 
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("Soft - Clip (Block)")]
    public class CubicClipAlgBlk:CubicClipAlg,IBlockAlg
    {
        #region Constructors

        public CubicClipAlgBlk():base()
        {
        }

        public CubicClipAlgBlk(SerializationInfo info, StreamingContext context):base(info,context)
        {
        }
        #endregion

        /// <summary>
        /// Returns a fresh list on each read, so the output always reflects the current RepCount,
        /// BlockSize, Text and Dsp values; callers receive one directive per element in emission
        /// order.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList tmp;
                tmp = new ArrayList();
                tmp.Add(".section/pm seg_pmco;");
                tmp.Add(".align 512;");
                // The extra alignment is added only when the DSP implements ISharc46xDSP; other
                // targets get the single .align 512 above.
                if (base.Dsp as ISharc46xDSP != null)
                {
                    tmp.Add(".align 512;");                        
                }
                tmp.Add(".global _SH_CubicClipAlgblk;");
                tmp.Add(".global _G;");
                tmp.Add(".var _G;");
                tmp.Add(".global _FS;");
                tmp.Add(".var _FS;");
                // The delay array gets one element per repetition and is tagged with the block's
                // Text, so RepCount 4 and Text "Clip1" give ".var _delay[4] _Clip1;".
                tmp.Add(".var _delay[" + RepCount.ToString() + "] _" + base.Text + ";");

                tmp.Add(".section/dm seg_dm_sprt;");
                tmp.Add(".align 2;");
                tmp.Add(".global _counter;");
                tmp.Add(".var _counter;");
                tmp.Add(".align 2;");
                tmp.Add(".global _delay;");
                tmp.Add(".var _delay;");

                tmp.Add(".global _IP;");
                tmp.Add(".var _IP;");
                tmp.Add(".global _IP_offset;");
                tmp.Add(".var _IP_offset;");
                tmp.Add(".global _OP;");
                tmp.Add(".var _OP;");
                tmp.Add(".global _OP_offset;");
                tmp.Add(".var _OP_offset;");
                // Half-block buffer sized BlockSize / 2 - 1 with integer division, so a BlockSize
                // of 64 gives 31 and a BlockSize of 65 also gives 31.
                tmp.Add(".var _delay[" + (this.BlockSize / 2 - 1).ToString() + "] _" + base.Text + "_half;");

                tmp.Add(".global _IP;");
                tmp.Add(".var _IP_copy;");
                tmp.Add(".global _IP_offset;");
                tmp.Add(".var _IP_offset;");
                tmp.Add(".global _OP;");
                tmp.Add(".var _OP;");
                tmp.Add(".global _OP_offset;");
                // The start and end labels are prefixed with the block's Text, so each block
                // instance gets its own pair of labels.
                tmp.Add(base.Text + "_A:");
                tmp.Add(base.Text + "_A_end:");
                tmp.Add(".section/dm seg_dmda;");
                tmp.Add(".var/circ _A[" + (2 * (RepCount)).ToString()+"];");              
                if (base.Dsp as ISharc46xDSP != null)
                {
                    tmp.Add(".align 512;");
                }
                return tmp;
            }
        }
    
    }
}
