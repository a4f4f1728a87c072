/*
 * Generates assembly for a block-wise channel minimum and claims no processor memory. The Code
 * property builds a new ArrayList of lines on every read. Most lines are fixed fragments from
 * StringTable. The rest splice in RepCount, BlockSize, PinCount and the block's Text label. Since
 * every memory size is zero and reservation always succeeds, the resource and data hooks have
 * nothing to do.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Collections;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using SharcPubLib;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    /// <summary>
    /// The attributes name two input pins and one output pin, and place the block in the toolbox
    /// under the given menu path.
    /// </summary>
    [
        Serializable(),
    PinNameAtt(new string[]{"Signal", "Signal"}, new string[]{"Min of channels"}),
    TreeToolBoxAtt("Logic.Min-Max.Min"),
    AlgFriendlyName("Channel Minimum (Block)"),
    PinsAttribute(1, 1)
     ]
    public class MinChBlk : BaseSharcAlgorithm, IMin, ISharcDSP, ISharc46xDSP, IBlockAlg
    {

        // All five memory-size properties return zero, so no state, parameter or circular memory
        // of either width is requested.
        public override long SizeState48Mem
        {
            get { return 0L; }
        }

        public override long SizeParamMem
        {
            get { return 0L; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0L; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0L; }
        }

        public override long SizeState32Mem
        {
            get { return 0L; }
        }

        // Constructor.

        public MinChBlk()
        {
        }

        // The serialization constructor only forwards to the base class, since this class adds no
        // fields of its own to restore.
        public MinChBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        // Returns true whatever b is, because nothing is allocated; ReturnResources likewise has
        // nothing to release.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        // Incoming data and repcount are discarded, because the block keeps no parameters to
        // update.
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
        }

        public override ArrayList Code
        {
            get
            {
                var lines = default(ArrayList);
                string[] loopParts;
                long loopCount;
                if (StringTable.Check(1068))
                {
                }
                else
                {
                    lines = new ArrayList();
                    lines.Add(StringTable.Get(4280));
                    lines.Add(StringTable.Get(4342));
                    lines.Add(StringTable.Get(5280));
                    lines.Add(StringTable.Get(4518));
                    lines.Add(StringTable.Get(5404));
                    lines.Add(StringTable.Get(5280));
                    lines.Add(StringTable.Get(5486));
                    ArrayList target = lines;
                    loopParts = new string[5];
                    loopParts[0] = StringTable.Get(4700);
                    string[] parts = loopParts;
                    int index = 1;
                    // The first loop count is one less than RepCount, so a RepCount of 4 emits
                    // "3", joined with the Text label into a single line.
                    loopCount = RepCount - 1L;
                    parts[index] = loopCount.ToString();
                    loopParts[2] = StringTable.Get(2882);
                    loopParts[3] = base.Text;
                    loopParts[4] = StringTable.Get(5580);
                    target.Add(string.Concat(loopParts));
                    lines.Add(StringTable.Get(4012));
                    lines.Add(StringTable.Get(5280));
                    lines.Add(StringTable.Get(4188));
                    lines.Add(StringTable.Get(5636));
                    lines.Add(StringTable.Get(5726));
                }

                ArrayList list = lines;
                string[] blockParts = new string[5];
                blockParts[0] = StringTable.Get(4700);
                // Integer division makes this half of BlockSize minus one: 64 gives "31", and 65
                // also gives "31".
                blockParts[1] = (BlockSize / 2 - 1).ToString();
                blockParts[2] = StringTable.Get(2882);
                blockParts[3] = base.Text;
                blockParts[4] = StringTable.Get(4720);
                list.Add(string.Concat(blockParts));
                lines.Add(StringTable.Get(154240));
                lines.Add(StringTable.Get(5726));
                lines.Add(base.Text + StringTable.Get(5934));
                lines.Add(StringTable.Get(154364));
                lines.Add(StringTable.Get(6080));
                // The block size is negated before it is placed between the fragments, so 64
                // becomes "-64".
                lines.Add(StringTable.Get(6170) + (-1 * BlockSize).ToString() + StringTable.Get(6224));
                lines.Add(base.Text + StringTable.Get(6232));
                lines.Add(StringTable.Get(5206));
                // The pin count is negated the same way, so three pins give "-3".
                lines.Add(StringTable.Get(6344) + (-1 * base.PinCount).ToString() + StringTable.Get(6224));
                // Only a DSP implementing ISharc46xDSP gets this extra final line; for other DSPs
                // the list ends with the previous line.
                if (base.Dsp is ISharc46xDSP)
                {
                    lines.Add(StringTable.Get(5268));
                }

                return lines;
            }
        }
    }
}
