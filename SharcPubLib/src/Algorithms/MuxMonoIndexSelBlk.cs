/*
 * Builds the DSP assembly text for the block form of a mono multiplexer chosen by index, with no
 * slew. It keeps no state of its own, so only RepCount, BlockSize, Text and Dsp at the time Code
 * is read shape the listing.
 */
using System;

using System.Collections;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;



namespace SharcPubLib
{

    [Serializable()]

    [AlgFriendlyName("Index Selectable Mux Mono (Block)")]

    public class MuxMonoIndexSelBlk : MuxMonoIndexSel, IBlockAlg
    {



        public MuxMonoIndexSelBlk()



        {

        }



        public MuxMonoIndexSelBlk(System.Runtime.Serialization.SerializationInfo info,

            System.Runtime.Serialization.StreamingContext context)

            : base(info, context)

        {

        }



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
                // The constant is RepCount minus one, so four inputs give 3.
                ret.Add(@".CONST	admixer_voice_1_num_mux_input = " + (this.RepCount - 1).ToString() + ";");
                ret.Add(@".VAR           input_admixer_voice_1;");
                ret.Add(@".VAR	admixer_voice_1_1reg;");
                ret.Add(@".VAR           input_admixer_voice_2;");
                ret.Add(@"");
                ret.Add(@"									call Raldaren11000MagDebug;");
                ret.Add(@"				l1= l0;");
                ret.Add(@"");
                ret.Add(@"				cntr = l0;");
                // The loop count is a quarter of the block size, rounded down by integer division:
                // 64 gives 16, and any BlockSize under 4 gives 0.
                ret.Add(@"				l0= " + (this.BlockSize / 4).ToString() + @";				do " + Text + @"_mux_even loop (until ce);");
                ret.Add(@"" + Text + @"_mux_even:					nop;");
                ret.Add(@"							rts;");
                ret.Add(@"					");
                // Here Text alone is the label, unlike the "_mux_even" and "_prolog" labels
                // elsewhere.
                ret.Add(@"" + Text + @":								mr0= threadReg;");
                ret.Add(@"							call (pc,5);");
                ret.Add(@"							jump     (pc, 1)(db);");
                // An extra rts is appended at the end only for ISharc46xDSP targets.
                if ((Dsp is ISharc46xDSP))
                {
                    ret.Add(@"							rts;");
                }

                return (ret);

            }

        }



    }

}
