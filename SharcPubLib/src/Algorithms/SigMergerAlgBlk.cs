/*
 * Emits the block-processing assembly for a merger and takes everything else from SigMergerAlg.
 * Only Code is overridden. It builds a fixed sequence of lines, fills in RepCount, BlockSize,
 * PinCount and the block's Text, and adds one more line when the target processor implements
 * ISharc46xDSP.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;

using SharcPubLib;
using RALDARENCtrls;


namespace SharcPubLib
{
    [Serializable(), AlgFriendlyName("Merger (Block)")]
    public class SigMergerAlgBlk : SigMergerAlg, IBlockAlg
    {
        /// <summary>
        /// Both constructors only forward to SigMergerAlg; this class adds no state of its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SigMergerAlgBlk()
            : base()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SigMergerAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }

        #region Code
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList code;
                string CodeString;

                code = new ArrayList();
                code.Add(" .CODE; ");
                code.Add(" .extern dm_splitter_temp4;");
                code.Add(" call save_int_regs;");
                code.Add(" imask=0x4000;                                                     ");

                // CNTR receives 1/RepCount as written by double.ToString. For example, RepCount 4
                // gives " CNTR=0.25;".
                code.Add(" CNTR=" + (1.0 / this.RepCount) + ";");
                code.Add(" F6 = 0.0;								        ");

                // The block's Text becomes part of the index register name, so a block named M1
                // reads through IM11.
                CodeString = " F22 = DM(" + this.RepCount + ", I" + this.Text + "1);";
                code.Add(CodeString);
                code.Add(" F12 = DM(_framecount);            ");
                code.Add(" call save_int_regs;");
                code.Add(" F14 = DM(dm_i2_b);                   ");
                code.Add(" F10 = DM(i3_vbuff);                     ");
                code.Add(" F5 = DM(m2_b);                             ");
                code.Add(" F15 = PM(_MergerInfo);                                  ");

                code.Add(" DM(_framecount) = F15;            ");
                code.Add(" DM(dm_i2_b) = F0;                   ");
                // The offset is half the block size minus one. BlockSize 64 with Text M1 yields "
                // F22 = DM(31, IM1,M2);".
                CodeString = " F22 = DM(" + (this.BlockSize / 2 - 1) + ", I" + this.Text + ",M2);";
                code.Add(CodeString);
                code.Add(" F15 = PM(_MergerInfo);                                  ");
                code.Add(" DM(i3_vbuff) = F2;                   ");
                code.Add(this.Text + "_DataPresTil = DM(_vbuffData);");
                code.Add(" DM(m2_b) = F4;                               ");
                code.Add(" CE = 54185;");
                // Text also prefixes this loop label and the _DataPresTil name, so two blocks with
                // the same Text emit the same label. Both counters are negated: BlockSize 64 gives
                // CNTR = -64, and PinCount 3 gives CNTR=-3.
                code.Add(this.Text + "loop2: CNTR = " + (-1 * this.BlockSize) + ";");
                code.Add(" m_one = 1;");
                code.Add("ENAR, ENASR, CNTR=" + (-1 * this.PinCount) + ";");
                // The MR0 clear is appended only for processors implementing ISharc46xDSP;
                // otherwise the list ends at the CNTR line.
                if (this.Dsp is ISharc46xDSP)
                {
                    code.Add(" MR0 = 0;                                                          ");
                }

                return code;
            }


        }
        #endregion
    }
}
