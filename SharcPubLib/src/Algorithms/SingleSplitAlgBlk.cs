/*
 * Gives the single splitter a block-processing variant whose only change is the Code list of
 * emitted lines. The list places this instance's RepCount, a loop count derived from BlockSize,
 * and its Text between fixed entries. It then adds a negated pin count and, on a processor
 * implementing ISharc46xDSP, one final entry.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [Serializable]
    [AlgFriendlyName("Single Splitter (Block)")]
    public class SingleSplitAlgBlk : SingleSplitAlg , IBlockAlg
    {
        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                System.Collections.ArrayList strs = new System.Collections.ArrayList();
                strs.Add("$GStr_24");
                strs.Add("$GStr_31");
                strs.Add("$GStr_15");
                strs.Add("$GStr_32");
                strs.Add("$GStr_319");
                strs.Add("$GStr_300");
                // RepCount is read once, and its decimal text is joined to this block's Text
                // between fixed entries.
                long repCount = RepCount;
                strs.Add("$FStr_106" + repCount.ToString() + "$GStr_8" + base.Text + "$GStr_177");
                strs.Add("$GStr_33");
                strs.Add("$GStr_15");
                strs.Add("$GStr_29");
                strs.Add("$GStr_28");
                strs.Add("$GStr_302");
                // Integer division, then minus one: a BlockSize of 64 gives 15, 6 gives 0, and any
                // size below 4 gives -1.
                int loopCount = ((BlockSize / 4) - 1);
                strs.Add("$FStr_106" + loopCount.ToString() + "$GStr_8" + base.Text + "$GStr_347");
                strs.Add("$GStr_28");
                strs.Add("$GStr_117");
                strs.Add("$GStr_28");
                strs.Add((base.Text + "$GStr_119"));
                strs.Add("$GStr_28");
                strs.Add("$GStr_117");
                strs.Add("$GStr_125");
                strs.Add((base.Text + "$GStr_39"));
                strs.Add("$GStr_182");
                // Negated pin count, so 4 pins emit -4.
                long pinOffset = (0 - base.PinCount);
                strs.Add("$FStr_107" + pinOffset.ToString() + "$GStr_124");
                // Present only for processors implementing ISharc46xDSP; otherwise the pin-offset
                // line is last.
                if ((object)(base.Dsp as ISharc46xDSP) != null)
                {
                    strs.Add("$GStr_327");
                }
                return strs;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleSplitAlgBlk()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleSplitAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
