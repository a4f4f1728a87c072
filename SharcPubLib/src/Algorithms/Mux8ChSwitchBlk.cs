/*
 * Emits the assembly listing for the block form of the eight-input selector and adds no state of
 * its own. Both constructors only chain to Mux8ChSwitch, and each read of Code builds a new list.
 * That list is fixed text except for three things: the instance Text, which names the labels and
 * the data array; a count taken from BlockSize; and one extra closing line on ISharc46xDSP
 * targets.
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
	/// 8:1 Multiplexer (block)
	/// </summary>
	[Serializable]
	[AlgFriendlyName("8 Channel Mux (Block)")]
	public class Mux8ChSwitchBlk : Mux8ChSwitch, IBlockAlg
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux8ChSwitchBlk() : base() { }

        /// <summary>
        /// Deserialization constructor; this class declares no fields, so everything restored comes
        /// from the base constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux8ChSwitchBlk(SerializationInfo info, StreamingContext context) : base(info, context) { }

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
                arrayList.Add(".var .dat_mux_8ch;");
                arrayList.Add(".var next;");
                arrayList.Add(".section/pm pm_code;");
                arrayList.Add("dis m_mode1;");
                arrayList.Add(".var .dat_mux_8ch;");
                arrayList.Add("#define USEMUTE");
                ArrayList code = arrayList;
                // Integer division, so BlockSize 64 gives 16 and BlockSize 10 gives 2; with Text
                // "M1" the line becomes ".SDFASTSAFE .var 16_data[M1];".
                int num = BlockSize / 4;
                code.Add(".SDFASTSAFE .var " + num + "_data[" + base.Text + "];");
                arrayList.Add("l4 = 0;");
                arrayList.Add("l5 = 0;");
                arrayList.Add("l4 = 0;");
                arrayList.Add(base.Text + "_mute:");
                arrayList.Add(base.Text + "_code:");
                arrayList.Add("rts;");
                arrayList.Add("null=pm(0x3FFF);");
                // The closing line is written once for every target and a second time only when
                // Dsp implements ISharc46xDSP.
                if (base.Dsp is ISharc46xDSP)
                {
                    arrayList.Add("null=pm(0x3FFF);");
                }
                return arrayList;
            }
        }
    }
}
