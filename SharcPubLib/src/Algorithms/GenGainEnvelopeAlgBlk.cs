/*
 * Implements the block-processing form of a gain envelope stage and describes its memory and code
 * to the build tools. The memory properties report a fixed state size, a parameter size that grows
 * with the number of gain points, and a scratch size that grows with block size and repetition
 * count. ReceiveData rebuilds four packages at fixed parameter addresses (point count, start gain,
 * point positions, gain values) and sends them to the chip only on the first repetition.
 * ReceiveSingleChime later rewrites either the gains or the positions, chosen by a command prefix.
 * Code emits text lines for every float input pin, in one of two layouts chosen by whether
 * RepCount is 1.
 */
using System;
using Analog.BaseLib.Algorithm;
using System.Collections;
using Analog.BaseLib.Pin;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    [Serializable]
    [AlgFriendlyName("Gain Envelope (Block)")]
    public class GenGainEnvelopeAlgBlk : GenGainEnvelopeAlg, IBlockAlg
    {
        /// <summary>
        /// Constant four words, independent of block size, repetition count and number of gain
        /// points.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Matches the layout written by ReceiveData: count at 0, start gain at 1, then N-1
        /// positions and N-1 gain values. For example, N=5 gives 2 + 4*2 = 10 words, with positions
        /// at 2..5 and gains at 6..9.
        /// </summary>
        public override long SizeParamMem
        {
            get
            {
                return 2 + (NumberOfGainPoints - 1) * 2;
            }
        }

        public override long SizeScratchMemPM
        {
            get
            {
                // One block of samples plus the 2*RepCount+1 word buffer declared by Code when
                // RepCount is not 1. For example, BlockSize 64 and RepCount 4 gives 64 + 8 + 1 =
                // 73.
                return BlockSize + RepCount*2 + 1;
            }
        }

        public GenGainEnvelopeAlgBlk()
        {

        }

        /// <summary>
        /// Deserialization constructor; all stored state is restored by the base class.
        /// </summary>
        public GenGainEnvelopeAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Holds the point-count package built by the latest ReceiveData call; no other method
        /// assigns or reads it.
        /// </summary>
        FixInt32Package pack;
        /// <summary>
        /// Always reports success and allocates nothing, so ReturnResources has nothing to release.
        /// </summary>
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        /// <summary>
        /// Expects rarr[0] to hold the position array, rarr[1] the gain array and rarr[2] the start
        /// gain as a Double. Every call rebuilds the packages, but they reach the chip only when
        /// repcount is 0, so later repetitions just refresh the fields.
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                pack = new FixInt32Package(this, Dsp, Text + "_NumberOfGainPoints", 32, 0, -1, "NumberOfGainPoints");
                // Stores N-1, the number of copied points, rather than N itself; N=5 sends 4.
                pack.DoubleValue = (NumberOfGainPoints - 1);
                pack.mode = 1;
                pack.address = 0;
                if (repcount == 0)
                {
                    Dsp.Write(pack);
                }

                Startgain = new FloatPackage(this, Dsp, Text + "_Startgain", -1, "Startgain");
                Startgain.DoubleValue = (Double)rarr[2];
                Startgain.mode = 1;
                Startgain.address = 1;
                if (repcount == 0)
                {
                    Dsp.Write(Startgain);
                }

                // Only the first N-1 entries are copied and extra entries are ignored. A shorter
                // source array, a non-Double[] entry, or N below 1 throws here.
                Double[] gv = new Double[NumberOfGainPoints - 1];
                Array.Copy((rarr[0] as Double[]), gv, NumberOfGainPoints - 1);
                gainpacksamples = new FixInt32ArrayPackage(this, Dsp, Text + "_gainpacksamples", 32, 0, NumberOfGainPoints - 1);
                gainpacksamples.FriendlyName = "Gain point position";
                gainpacksamples.DoubleValues = gv;
                gainpacksamples.mode = 1;
                // Positions start at address 2, directly after the count and the start gain.
                gainpacksamples.address = 2;
                if (repcount == 0)
                {
                    Dsp.Write(gainpacksamples);
                }

                Double[] pgain = new Double[NumberOfGainPoints - 1];
                Array.Copy((rarr[1] as Double[]), pgain, NumberOfGainPoints - 1);
                packgain = new FloatArrayPackage(this, Dsp, Text + "_packgain", NumberOfGainPoints - 1);
                packgain.FriendlyName = "Array of gain values";
                packgain.DoubleValues = pgain;
                packgain.mode = 1;
                // Gains follow the N-1 positions, at address N+1; N=5 places them at 6, which
                // agrees with SizeParamMem.
                packgain.address = (uint)(NumberOfGainPoints - 1 + 2);
                if (repcount == 0)
                {
                    Dsp.Write(packgain);
                }
            }
            catch
            {
                // Any failure in the block, including a write failure, surfaces as this exception,
                // and the original exception is not kept.
                throw new ArgumentOutOfRangeException("", " values out of range : ReceiveData");
            }
        }


        /// <summary>
        /// Uses a different argument layout from ReceiveData: arr[0] holds gains, arr[1] the start
        /// gain and arr[2] positions. Writes happen immediately regardless of repetition, and
        /// exceptions are not wrapped. The two prefixes differ, so at most one branch runs, and an
        /// unknown command does nothing.
        /// </summary>
        public override void ReceiveSingleChime(ArrayList arr, string command)
        {  
            // Rewrites the start gain at address 1 and the gains at address N+1, the same
            // addresses ReceiveData uses, so the values on the chip are overwritten.
            if (command.StartsWith("SetPackGainEnv"))
                {
                    Startgain = new FloatPackage(this, Dsp, Text + "_Startgain", -1, "Startgain");
                    Startgain.DoubleValue = (Double)arr[1];
                    Startgain.mode = 1;
                    Startgain.address = 1;
                    Dsp.Write(Startgain);
                    Double[] pgain = new Double[NumberOfGainPoints - 1];
                    Array.Copy((arr[0] as Double[]), pgain, NumberOfGainPoints - 1);
                    packgain = new FloatArrayPackage(this, Dsp, Text + "_packgain", NumberOfGainPoints - 1);
                    packgain.FriendlyName = "Array of gain values";
                    packgain.DoubleValues = pgain;
                    packgain.mode = 1;
                    packgain.address = (uint)(NumberOfGainPoints - 1 + 2);
                    Dsp.Write(packgain);
                }

            // Rewrites only the positions at address 2 and leaves the start gain and the gains
            // unchanged.
            if (command.StartsWith("SetPackGainSamples"))
                {
                    Double[] gv = new Double[NumberOfGainPoints - 1];
                    Array.Copy((arr[2] as Double[]), gv, NumberOfGainPoints - 1);
                    gainpacksamples = new FixInt32ArrayPackage(this, Dsp, Text + "_gainpacksamples", 32, 0, NumberOfGainPoints - 1);
                    gainpacksamples.FriendlyName = "Gain point position";
                    gainpacksamples.DoubleValues = gv;
                    gainpacksamples.mode = 1;
                    gainpacksamples.address = 2;
                    Dsp.Write(gainpacksamples);
                }
        }


        /// <summary>
        /// Builds a fresh list on every read. Only BlockSize, RepCount and Text are inserted by
        /// this code; tokens such as NumberOfGainPoints and the PM_/DM_/TM_ prefixes pass through
        /// as literal text.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList Script = new ArrayList();
                // The whole block of lines is emitted once per matching pin, so two float inputs
                // produce the declarations twice.
                for (int k = 0; k < PinCount; k++)
                {
                    // A pin that is not a BasePin becomes null here and throws on the Direction
                    // check.
                    BasePin pin = (Pins[k] as BasePin);
                    if (pin.Direction == BasePin.PinDirection.Input && pin.Data == BasePin.PinData.Float)
                    {
                        Script.Add("@DECLARE_GLOBAL_SBSRAM;\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_gainvalues[NumberOfGainPoints - 1];\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_packgain[2 + (NumberOfGainPoints - 1)] =\n");
                        Script.Add("{\n    f,\n    NumberOfGainPoints - 1,\n    0.0,\n    @INCLUDE<PackGain.dat>\n};\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_gainvalue;\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_gainsample;\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_numpoints = NumberOfGainPoints -1;\n");
                        Script.Add("var PM_SEG PM_NAMEgainenv_gainpacksamples[2+(NumberOfGainPoints - 1)];\n");
                        // A RepCount of 1 uses a single state block and writes 1 as the repeat
                        // value in the gainenv record. Any other value takes the buffered layout,
                        // which writes RepCount there instead.
                        if (this.RepCount == 1)
                        {
                            Script.Add("{\n");
                            Script.Add("\tindex;\n");
                            Script.Add("\tcount;\n");
                            Script.Add("\tpackindex;\n");
                            Script.Add("\tgamp;\n");
                            Script.Add("};\n");
                            // BlockSize is concatenated as a number, so a block size of 64 yields
                            // "remote 64 <Text>_gainenv_smem smem".
                            Script.Add("remote " + BlockSize + " " + Text + "_gainenv_smem smem\n");
                            Script.Add("{\n\tindex;\n\tcount;\n\tpackindex;\n\tgamp;\n\tnextgainpoint;\n};\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainvar;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpacksamples[2+(NumberOfGainPoints - 1)];\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpointdif1 = 1;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_Startgain;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpoint = 0;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpackindex;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_currentgainpoint = 0;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_currentgainpointclipped = 0;\n");
                            Script.Add("var PM_SEG PM_NAMEgainenv_gainsampleid[NumberOfGainPoints-1];\n");
                            Script.Add("#define gpack              DM_NAMEgainenv_gainsamples\n");
                            Script.Add("#define numb               gpack+0\n#define gamp               gpack+1\n#define currentgainpoint   gpack+2\n");
                            Script.Add("\n");
                            Script.Add("#define pGainvalue             (PM_NAMEgainenv_gainvalue-PM_NAMEgainenv_packgain)\n");
                            Script.Add("\n");
                            Script.Add("#define pGainsample            (PM_NAMEgainenv_gainsample-PM_NAMEgainenv_packgain)\n");
                            Script.Add("#define pjump                  2*RepCount\n");
                            Script.Add("remote TM_NAMEgainenv_samplescount[1] gainsamplescount\n{\n\tsmem.\n\tindex = gainsamplescount.fix32;\n};\n");
                            Script.Add(Text + "_gainenv\tSET_NAMEgainenv_gainenv 0\n{\n0x0C;\n1;\nPM_NAMEgainenv_gainenv;\n};\n");
                            Script.Add("#undef gpack\n");
                            Script.Add("#undef pGainvalue\n");
                            Script.Add("#undef pGainsample\n");
                            Script.Add("#undef pjump\n");
                            // gpackrep is defined only in the other branch, so it is not undefined
                            // here.
                            Script.Add("#undef numb\n");
                        }
                        else
                        {
                            // Declares a buffer of 2*RepCount+1 words, the same term counted in
                            // SizeScratchMemPM. For example, RepCount 3 emits "@ALIGN 7;" here,
                            // "@ALIGN -6;" after the buffer, and "@ALIGN -7;" near the end.
                            Script.Add("@ALIGN " + (RepCount * 2 + 1) + ";\n");
                            Script.Add("var DM_SEG1 TM_NAMEgainenv_gainsamples[2*RepCount+1];\n");
                            Script.Add("@ALIGN " + (-(RepCount * 2)) + ";\n");
                            Script.Add("remote " + BlockSize + " " + Text + "_gainenv_gainsamplescount gainsamplescount\n");
                            Script.Add("{\n\tindex;\n\tcount;\n\tpackindex;\n\tgamp;\n\tnextgainpoint;\n};\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainvar;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpacksamples[2+(NumberOfGainPoints - 1)];\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpointdif1 = 1;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_Startgain;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpoint = 0;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_gainpackindex;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_currentgainpoint = 0;\n");
                            Script.Add("var PM_SEG DM_NAMEgainenv_currentgainpointclipped = 0;\n");
                            Script.Add("var PM_SEG PM_NAMEgainenv_gainsampleid[NumberOfGainPoints-1];\n");
                            Script.Add("#define gpack              DM_NAMEgainenv_gainsamples\n");
                            Script.Add("#define gpackrep           DM_NAMEgainenv_gainsamples-RepCount*2\n");
                            Script.Add("\n");
                            Script.Add("#define pGainvalue             (PM_NAMEgainenv_gainvalue-PM_NAMEgainenv_packgain)\n");
                            Script.Add("\n");
                            Script.Add("#define pGainsample            (PM_NAMEgainenv_gainsample-PM_NAMEgainenv_packgain)\n");
                            Script.Add("#define pjump                  2*RepCount\n");
                            Script.Add(Text + "_gainenv\tSET_NAMEgainenv_gainenv 0\n{\n0x0C;\nRepCount;\nPM_NAMEgainenv_gainenv;\n};\n");
                            // The block size is negated, so 64 produces "remote -64 ...".
                            Script.Add("\nremote " + (-BlockSize) + " TM_NAMEgainenv_gainenv[1] gainenv\n");
                            Script.Add("remote " + RepCount + " " + Text + "_gainenv_samplescount samplescount\n");
                            Script.Add("{\n");
                            Script.Add("\to;\n");
                            Script.Add("\tvaluech;\n\tsamplech;\n");
                            Script.Add("\tpackindex;\n");
                            Script.Add("\to;\n");
                            Script.Add("};\n");
                            Script.Add("var PM_SEG PM_NAMEgainenv_clearvalue1[RepCount];\n");
                            // Integer division truncates an odd block size; 65 gives 32.
                            Script.Add("remote " + (BlockSize / 2) + " " + Text + "_gainenv_smem smem\n");
                            Script.Add("var PM_SEG PM_NAMEgainenv_clearvalue2[RepCount] = { cldm[RepCount] };\n");
                            Script.Add("var DM_SEG1 TM_NAMEgainenv_clear[RepCount];\n");
                            Script.Add("remote TM_NAMEgainenv_clear[RepCount] clr\n{\n cldm;\n};\n");
                            Script.Add(Text + "_gainenv_clear\tSET_NAMEgainenv_clear 0\n");
                            Script.Add(Text + "_gainenv_pack\tSET_NAMEgainenv_pack 0\n{\n0x0C;\nPM_NAMEgainenv_gainenv;\n&PM_NAMEgainenv_clearvalue2;\n};\n");
                            // gpackrep is not undefined here, so its definition stays in effect
                            // after this block.
                            Script.Add("#undef gpack\n");
                            Script.Add("#undef pGainvalue\n");
                            Script.Add("#undef pGainsample\n");
                            Script.Add("#undef pjump\n");
                            Script.Add("@ALIGN " + (-(2 * RepCount + 1)) + ";\n");
                            Script.Add("#undef numb\n");
                        }
                        // A blank line separates the output produced for each pin.
                        Script.Add("\n");
                    }
                }
                // Returns an empty list when no pin is a float input.
                return Script;
            }
        }


    }
}
