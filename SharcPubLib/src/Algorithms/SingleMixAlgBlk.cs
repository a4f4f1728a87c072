/*
 * Supplies the block-processing assembly for a single-gain mixer; all other behaviour comes from
 * SingleMixAlg. Code returns a fixed list of lines with RepCount, BlockSize, PinCount and the
 * block's Text substituted in, plus one extra line for processors implementing ISharc46xDSP.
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


namespace SharcPubLib
{
    [Serializable(), AlgFriendlyName("Single Mixer (Block)")]
    public class SingleMixAlgBlk : SingleMixAlg, IBlockAlg
    {
        /// <summary>
        /// Both constructors just call the matching SingleMixAlg constructor; nothing else is
        /// initialised here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleMixAlgBlk()
            : base()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleMixAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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
                code.Add(" .extern _amp_gain;");
                code.Add(" call save_int_regs;");
                code.Add(" imask=0x4000;                                                     ");
                // Where the merger variant sets a 1/RepCount counter, this list instead loads F13
                // from _ampout.
                code.Add(" F13 = PM(_ampout);                                    ");

                // RepCount is the offset and Text forms the register name, so RepCount 2 with Text
                // X gives " F22 = DM(2, IX1);".
                CodeString = " F22 = DM(" + this.RepCount + ", I" + this.Text + "1);";
                code.Add(CodeString);
                code.Add(" F12 = DM(_framecount);            ");
                code.Add(" call save_int_regs;");
                code.Add(" F14 = DM(dm_i2_b);                   ");
                code.Add(" F10 = DM(i3_vbuff);                     ");
                code.Add(" F5 = DM(m2_b);                             ");
                code.Add(" F15 = PM(_MixerInfo);                                  ");
                code.Add(" DM(_framecount) = F15;            ");

                code.Add(" DM(dm_i2_b) = F0;                   ");
                // BlockSize / 2 - 1 sets the second offset, so BlockSize 128 emits 63.
                CodeString = " F22 = DM(" + (this.BlockSize / 2 - 1) + ", I" + this.Text + ",M2);";
                code.Add(CodeString);
                code.Add(" F15 = PM(_MixerInfo);                                  ");
                code.Add(" DM(i3_vbuff) = F2;                   ");
                // Text prefixes the _DataPresTil symbol and the loop2 label, so blocks that share
                // a Text emit identical names.
                code.Add(this.Text + "_DataPresTil = DM(_vbuffData);");
                code.Add(" DM(m2_b) = F4;                               ");
                code.Add(" CE = 54185;");
                // Both counters are emitted negated: BlockSize 128 gives CNTR = -128, and PinCount
                // 2 gives CNTR=-2.
                code.Add(this.Text + "loop2: CNTR = " + (-1 * this.BlockSize) + ";");
                code.Add(" m_one = 1;");
                code.Add("ENAR, ENASR, CNTR=" + (-1 * this.PinCount) + ";");
                // MR0 = 0 is added only when Dsp implements ISharc46xDSP.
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
