/*
 * Produces the assembly listing for the block form of the six-input selector and keeps no state
 * beyond what Mux6ChSwitch holds. Every read of Code builds a new list of fixed lines. Only three
 * parts vary: the instance Text, a count taken from BlockSize, and a closing line that is repeated
 * for ISharc46xDSP targets. Repeated reads therefore give equal listings while those inputs stay
 * the same.
 */
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// 6:1 Multiplexer (block)
	/// </summary>
	[Serializable]
	[AlgFriendlyName("6 Channel Mux (Block)")]
	public class Mux6ChSwitchBlk : Mux6ChSwitch, IBlockAlg
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux6ChSwitchBlk() : base() { }

        /// <summary>
        /// Deserialization constructor; no fields are declared here, so all restored state belongs
        /// to the base class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux6ChSwitchBlk(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Assembly code for this algorithm
        /// </summary>
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arrayList = new ArrayList();
                arrayList.Add("#define SLEW");
                arrayList.Add("#define NOSLEW");
                arrayList.Add("#define USEPARAMS");
                arrayList.Add("#define NOINIT");
                arrayList.Add(".section/dm seg_dmda;");
                arrayList.Add("." + base.Text + "_scale:4;");
                arrayList.Add(".var padscale;");
                arrayList.Add(".var .dat_mux_6ch;");
                arrayList.Add(".var next;");
                arrayList.Add(".section/pm pm_code;");
                arrayList.Add("dis m_mode1;");
                arrayList.Add(".var .dat_mux_6ch;");
                arrayList.Add("#define USEMUTE");
                ArrayList code = arrayList;
                // BlockSize / 4 truncates, so a BlockSize of 32 yields 8 and the line reads
                // ".SDFASTSAFE .var 8_data[" followed by Text and "];".
                int num = BlockSize / 4;
                code.Add(".SDFASTSAFE .var " + num + "_data[" + base.Text + "];");
                arrayList.Add("l4 = 0;");
                arrayList.Add("l5 = 0;");
                arrayList.Add("l4 = 0;");
                arrayList.Add(base.Text + "_mute:");
                arrayList.Add(base.Text + "_code:");
                arrayList.Add("rts;");
                arrayList.Add("null=pm(0x3FFF);");
                // Dsp is the target processor; when it implements ISharc46xDSP the closing line is
                // emitted twice instead of once.
                if (base.Dsp is ISharc46xDSP)
                {
                    arrayList.Add("null=pm(0x3FFF);");
                }
                return arrayList;
            }
        }
    }
}
