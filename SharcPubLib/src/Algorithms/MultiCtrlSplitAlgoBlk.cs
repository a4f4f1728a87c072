/*
 * Block-processing form of the multiple control splitter, differing from its base only in the Code
 * list it emits. Lines join this instance's RepCount, a loop count from BlockSize and its Text
 * between fixed entries. The list closes with an offset of minus RepCount minus one and, only for
 * processors implementing ISharc46xDSP, one extra entry.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    /// <summary>	Multiple control splitter (standard - block processing). </summary>
    [Serializable]
    [AlgFriendlyName("Multiple Ctrl Splitter (Standard - Block)")]
    public class MultiCtrlSplitAlgoBlk : MultiCtrlSplitAlgo , IBlockAlg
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
                strs.Add("$GStr_320");
                long repCount = RepCount;
                strs.Add("$FStr_106" + repCount.ToString() + "$GStr_8" + base.Text + "$GStr_43");
                strs.Add("$GStr_300");
                strs.Add("$GStr_33");
                strs.Add("$GStr_15");
                strs.Add("$GStr_29");
                strs.Add("$GStr_383");
                strs.Add("$GStr_384");
                // Integer division, then minus one: 128 gives 31, 10 gives 1, and sizes under 4
                // give -1.
                int loopCount = ((BlockSize / 4) - 1);
                strs.Add("$FStr_106" + loopCount.ToString() + "$GStr_8" + base.Text + "$GStr_1");
                strs.Add("$GStr_28");
                strs.Add("$GStr_385");
                strs.Add("$GStr_383");
                strs.Add((base.Text + "$GStr_386"));
                strs.Add("$GStr_28");
                strs.Add("$GStr_385");
                strs.Add("$GStr_388");
                strs.Add((base.Text + "$GStr_53"));
                strs.Add("$GStr_182");
                // The offset follows RepCount, not PinCount, so a RepCount of 3 emits -4.
                strs.Add("$FStr_107" + (0 - repCount - 1).ToString() + "$GStr_124");
                // Only processors implementing ISharc46xDSP get this last entry.
                if ((object)(base.Dsp as ISharc46xDSP) != null)
                {
                    strs.Add("$GStr_327");
                }
                return strs;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiCtrlSplitAlgoBlk()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiCtrlSplitAlgoBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
