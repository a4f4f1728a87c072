/*
 * Builds the DSP assembly text for the block form of a mono multiplexer whose input is chosen by
 * index, with software slew. The class holds no fields of its own. Each read of Code uses
 * RepCount, BlockSize, Text and Dsp as they are at that moment, so changing any of them changes
 * the next generated listing.
 */
using System;

using System.Collections;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{

    [Serializable()]

    [AlgFriendlyName("Index Selectable Mux Mono (SW Slew Block)")]

    public class MuxMonoIndexSelSlewAlgoBlk : MuxMonoIndexSelSlewAlgo, IBlockAlg
    {



        /// <summary>
        /// A fixed count that does not grow with RepCount or BlockSize.
        /// </summary>
        public override long SizeState32Mem
        {

            get
            {

                return (4);

            }

        }



        public override long SizeScratchMem
        {

            get
            {

                return (0);

            }

        }



        public MuxMonoIndexSelSlewAlgoBlk()

        {

        }





        /// <summary>
        /// Only forwards to the base constructor, because this class has no state of its own to
        /// restore.
        /// </summary>
        public MuxMonoIndexSelSlewAlgoBlk(System.Runtime.Serialization.SerializationInfo info,

            System.Runtime.Serialization.StreamingContext context)

            : base(info, context)

        {

        }



        /// <summary>
        /// Builds a fresh list on each read. The lines are emitted in list order.
        /// </summary>
        public override System.Collections.ArrayList Code

        {

            get
            {

                ArrayList ret = new ArrayList();
                ret.Add(@".VAR	PrevMuxInput1;");
                ret.Add(@"");
                ret.Add(@".VAR	PrevMuxInput2;");
                ret.Add(@"");
                ret.Add(@"");
                ret.Add(@".VAR	mux_output;");
                // The constant is one less than RepCount, for example 3 when RepCount is 4 and 0
                // when RepCount is 1.
                ret.Add(@".CONST	admixer_voice_1_num_mux_input = " + (this.RepCount - 1).ToString() + ";");
                ret.Add(@".VAR           input_admixer_voice_1;");
                ret.Add(@".VAR	admixer_voice_1_1reg;");
                ret.Add(@".VAR           input_admixer_voice_2;");
                ret.Add(@".VAR	admixer_voice_2_1reg;");
                ret.Add(@"				i0=	arrayinput_1;");
                ret.Add(@"				i6= arrayinput_2;");
                ret.Add(@"				i1=	arrayoutput_1;");
                ret.Add(@"				m1=1;");
                ret.Add(@"				l7= l0;");
                ret.Add(@"				f0=0;");
                ret.Add(@"				f1=0;");
                ret.Add(@"				f4=0;");
                ret.Add(@"						f8 = dm(PrevMuxInput1);");
                ret.Add(@"						f0 = dm(input_1);");
                ret.Add(@"						dm(PrevMuxInput1) = f0;");
                ret.Add(@"						f0 = dm(input_2);");
                ret.Add(@"						dm(PrevMuxInput2) = f0;");
                ret.Add(@"						f1 = dm(input_1_1reg);");
                ret.Add(@"						f4 = dm(input_2_1reg); ");
                ret.Add(@"						f0=f1;");
                ret.Add(@"						f1=f4;");
                ret.Add(@"						f1 = f8-f1;");
                ret.Add(@"						f4= f12-f4;");
                ret.Add(@"");
                ret.Add(@"						r13 = dm(admixer_voice_1_num_mux_input);");
                ret.Add(@"				l1= l0;");
                ret.Add(@"");
                ret.Add(@"				cntr = l0;");
                ret.Add(@"						comp(f1,f0);");
                ret.Add(@"						r13 = dm(admixer_voice_1_mux_input_select);");
                ret.Add(@"						f1= dm(currentgainfactor_1);");
                ret.Add(@"						f0 = ABS f1;");
                ret.Add(@"						f1 = PASS f0;");
                ret.Add(@"						r15= f1;");
                ret.Add(@"						dm(currentgainfactor_1) = r15;");
                ret.Add(@"						r15=r15+r15;");
                ret.Add(@"						dm(currentgainfactor_2) = r15;");
                // The count uses integer division, so BlockSize 32 gives 15 and BlockSize 33 also
                // gives 15. Text makes the loop label unique per instance.
                ret.Add(@"				l0= " + (this.BlockSize / 2 - 1).ToString() + @";				do " + Text + @"_mux_even loop (until ce);");
                ret.Add(@"						r15= f1;");
                ret.Add(@"" + Text + @"_mux_even:		dm(currentgainfactor_1) = r15;");
                ret.Add(@"				mr2 = r14;");
                // The label name is Text followed by "_prolog", so two instances with the same
                // Text would emit the same label.
                ret.Add(@"" + Text + "_prolog:");
                ret.Add(@"							rts;");
                ret.Add(@"							call (pc,5);");
                ret.Add(@"							jump     (pc, 1)(db);");
                // For an ISharc46xDSP target, an extra rts goes after the jump line, near the end
                // of the listing. In the stereo switch it is placed earlier instead.
                if ((Dsp is ISharc46xDSP))
                {
                    ret.Add(@"							rts;");
                }
                ret.Add(@"");

                return (ret);

            }

        }



    }

}
