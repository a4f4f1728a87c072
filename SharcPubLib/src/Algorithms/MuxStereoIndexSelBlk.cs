/*
 * Builds, as a list of text lines, the assembly routine for a block-mode stereo multiplexer that
 * selects among inputs by an index. The Code getter holds all the logic: it emits fixed
 * instructions in order and splices in the inherited RepCount, BlockSize, Text and PinCount
 * values, unrolling one group of instructions once per repetition.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [Serializable]
    [AlgFriendlyName("Index Selectable Mux Stereo (Block)")]
    public class MuxStereoIndexSelBlk : MuxStereoIndexSel, IBlockAlg
    {
        public MuxStereoIndexSelBlk()
        {
        }
        /// <summary>
        /// Passes deserialization data to the base class so that inherited settings are restored.
        /// </summary>
        public MuxStereoIndexSelBlk(SerializationInfo info, StreamingContext context) :
                 base(info, context)
        {
        }

        public override ArrayList Code
        {
            get
            {
                // Each string becomes one line of the generated program, in the order added.
                ArrayList b = new ArrayList();
                b.Add("pm\\system.h");
                b.Add("section constdata;");
                b.Add("section program;");
                b.Add("");
                b.Add("nop;");
                b.Add("global _MuxStereoIndexSelBlk;");
                b.Add("_MuxStereoIndexSelBlk:");
                b.Add("dm(i7,m7)=i0;");
                b.Add("dm(i7,m7)=i1;");
                b.Add("dm(i7,m7)=r1;");
                // The count emitted is one less than RepCount; for example, RepCount 4 gives
                // "lcntr=3, do ENDLP until lce;".
                b.Add("lcntr=" + (RepCount - 1L).ToString() + ", do ENDLP until lce;");
                b.Add("mf=dm(i1,m2);");
                b.Add("mr=mf;");
                b.Add("r2=dm(i1,m2);"); /* source address */
                b.Add("r1=r1-1;");
                // Emits RepCount copies of this four-line group, so a RepCount of zero or less
                // emits none.
                for (int i = 0; i < RepCount; i++)
                {
                    b.Add("if gt jump ENDLP;");
                    b.Add("r2=dm(i1,m2);");  /* discard unselected address */
                    b.Add("f0=dm(i0,m0), f1=pm(i1,m1), f2=f0+f1;");  /* add data, pointer incrementors too */
                    b.Add("pm16(i1,m3)=f2;");  /* sum data to circular buffer */
                }
                b.Add("ENDLP:");
                b.Add("");
                b.Add("nop;");
                b.Add("i8=dm(I7,m15);");
                b.Add("m8=dm(I7,m15);");
                // Integer division: BlockSize 64 and BlockSize 65 both give i0=32.
                b.Add("i0=" + (BlockSize / 2).ToString() + "; /* Data block size */ r1=dm(_" + Text + "_Index);");
                b.Add("r1=r1+1;");
                b.Add("lcntr=i0,do " + Text + "_Data until lce;");  /* loop through all pin data */
                b.Add("r2=dm(i1,m2);");
                b.Add(Text + "_Data: nop;");
                b.Add("r1=dm(i7,m7);");
                b.Add("i1=dm(i7,m7);");
                b.Add("i0=dm(i7,m7);");
                b.Add("rts;");
                // The pin count is emitted negated, so PinCount 3 gives "modify(i7,-3);".
                b.Add("modify(i7," + (-1 * PinCount).ToString() + ");");
                return b;
            }
        }
    }
}
