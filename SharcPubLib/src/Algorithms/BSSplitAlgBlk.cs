/*
 * Defines a bitstream splitter block that asks for no state, parameter or circular memory and
 * takes its output block size from the block feeding its first pin. Its Code property builds the
 * list of lines emitted for the processor. The list holds fixed entries, a repeat count and a
 * block count joined to this block's Text, and a pin-count offset. One extra entry is added only
 * when the Dsp implements ISharc46xDSP. Reserving resources always succeeds and received data is
 * ignored, so the class holds no values of its own between calls.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [Serializable]
    [ PinNameAtt(new string[1] { "Input" }, new string[2] { "Output", "Output" })]
    [ AlgFriendlyName("Bitstream Splitter")]
    [ PinsAttribute(1, 1)]
    [ TreeToolBoxAtt("Splitters.Bitstream")]
    public class BSSplitAlgBlk : BaseSharcAlgorithm, RALDARENCtrls.ISingleSplitter, ISharcDSP, ISharc46xDSP, IBlockAlg, IBSOutput
    {
        // Requires pin 0 to be a BasePin linked to an algorithm implementing IBSOutput; otherwise
        // an as-cast yields null and reading SizeOutBlock throws.
        public long SizeOutBlock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((base.Pins[0] as BasePin).LinkedAlg as IBSOutput).SizeOutBlock;
            }
        }

        // This and the four memory sizes below are all zero, so the layout reserves no storage of
        // any kind for this block.
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)0;
            }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)0;
            }
        }

        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)0;
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)0;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)0;
            }
        }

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
                // RepCount is read once, and its decimal text is placed between fixed entries next
                // to this block's Text.
                long repCount = RepCount;
                strs.Add("$FStr_106" + repCount.ToString() + "$GStr_8" + base.Text + "$GStr_177");
                strs.Add("$GStr_33");
                strs.Add("$GStr_15");
                strs.Add("$GStr_29");
                // Rounds the output block size up to whole groups of 16 before it goes into the
                // loop line: 40 gives (40 + 15) / 16 = 3, 48 gives 63 / 16 = 3, and 0 gives 0.
                long blockCount = ((SizeOutBlock + 15) / 16);
                strs.Add("$FStr_106" + blockCount.ToString() + "$GStr_8" + base.Text + "$GStr_347");
                strs.Add("$GStr_28");
                strs.Add("$GStr_338");
                strs.Add("$GStr_28");
                strs.Add((base.Text + "$GStr_344"));
                strs.Add((base.Text + "$GStr_39"));
                strs.Add("$GStr_182");
                // Negated pin count, so a block with 3 pins emits -3.
                long pinOffset = (0 - base.PinCount);
                strs.Add("$FStr_107" + pinOffset.ToString() + "$GStr_124");
                // The extra entry is added only when the Dsp implements ISharc46xDSP; for other
                // processors the list ends at the pin-offset line.
                if ((object)(base.Dsp as ISharc46xDSP) != null)
                {
                    strs.Add("$GStr_327");
                }
                return strs;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BSSplitAlgBlk()
        {
        }

        // Deserialization constructor; restoring state is left to the base class, since this type
        // adds no fields.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BSSplitAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        // Always reports success without holding anything, which is why ReturnResources has
        // nothing to release.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        // Ignores the requested signal and data kinds, so every pin is made as Analog Float and
        // only the direction passes through.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            return base.MakePin(dir, BasePin.PinSignal.Analog, BasePin.PinData.Float);
        }

        // Incoming data is discarded.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
        {
        }
    }
}
