/*
 * Provides the block-processing form of the single control splitter with slew and overrides only
 * the emitted Code list. Twelve fixed entries come first. Then come lines that join RepCount, half
 * of BlockSize and this instance's Text, followed by a closing offset derived from RepCount rather
 * than from the pin count. The ISharc46xDSP entry, when present, comes before one last fixed
 * entry, so that fixed entry always ends the list.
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
    [ AlgFriendlyName("Single Control Splitter Slew (Block)")]
    public class SingleSplitSWSlewAlgBlk : SingleSplitSWSlewAlg , IBlockAlg
    {
        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                System.Collections.ArrayList strs = new System.Collections.ArrayList();
                strs.Add("$GStr_360");
                strs.Add("$GStr_37");
                strs.Add("$GStr_7");
                strs.Add("$GStr_9");
                strs.Add("$GStr_13");
                strs.Add("$GStr_16");
                strs.Add("$GStr_18");
                strs.Add("$GStr_22");
                strs.Add("$GStr_361");
                strs.Add("$GStr_362");
                strs.Add("$GStr_363");
                strs.Add("$GStr_376");
                strs.Add("$GStr_24");
                strs.Add("$GStr_31");
                strs.Add("$GStr_15");
                strs.Add("$GStr_32");
                strs.Add("$GStr_320");
                long repCount = RepCount;
                strs.Add("$FStr_106" + repCount.ToString() + "$GStr_8" + base.Text + "$GStr_43");
                strs.Add("$GStr_26");
                strs.Add("$GStr_33");
                strs.Add("$GStr_15");
                strs.Add("$GStr_29");
                // Integer halving: a BlockSize of 64 gives 32, and an odd size such as 7 gives 3.
                int halfBlock = (BlockSize / 2);
                strs.Add("$FStr_106" + halfBlock.ToString() + "$GStr_8" + base.Text + "$GStr_1");
                strs.Add("$GStr_49");
                strs.Add("$GStr_51");
                strs.Add((base.Text + "$GStr_378"));
                strs.Add((base.Text + "$GStr_53"));
                strs.Add("$GStr_182");
                // Offset is minus RepCount minus one, so a RepCount of 2 emits -3; it reuses the
                // value read above instead of PinCount.
                strs.Add("$FStr_107" + (0 - repCount - 1).ToString() + "$GStr_124");
                if ((object)(base.Dsp as ISharc46xDSP) != null)
                {
                    strs.Add("$GStr_327");
                }
                // Added after the optional processor-specific entry, so it is the last line on
                // every processor.
                strs.Add("$GStr_67");
                return strs;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleSplitSWSlewAlgBlk()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleSplitSWSlewAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
