/*
 * Builds a block-processing variant of the linear frequency chime. On each read, `Code` produces a
 * fresh list of DSP assembly text lines. Each input pin gets one block of lines. The block embeds
 * the instance's `Text` as a symbol prefix, `NumberOfPoints` to size its tables and a divisor, and
 * `BlockSize` as a literal. It adds one extra pipeline `nop` when `Dsp` is an `ISharc46xDSP`. Both
 * constructors run the base constructor, then `InitializeBlkData`, then start `freqIn` as an empty
 * list.
 */
#region Using directives

using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

#endregion

namespace SharcPubLib
{
	/// <summary>
	/// The attributes give the block one input pin ("Enable/Disable Chime") and two outputs ("Chime
	/// Output", "Chime End Flag"), and place it under the chime linear modulated-frequency branch
	/// of the toolbox tree.
	/// </summary>
	[
	// Decorations
	PinsAttribute(1, 2),
	Serializable,
	TreeToolBoxAtt("Chime.Modulated Frequency.Linear"),
	AlgFriendlyName("Freq Chime (Linear - Block)"),
	PinNameAtt(new string[] {"Enable/Disable Chime"}, new string[] {"Chime Output", "Chime End Flag"}),
	]
	public class ChimeConstGainBlk : ChimeConstGain, IBlockAlg
	{
	#region Overrided properties
		// The reported state size is a fixed 13 words whatever `NumberOfPoints` or `BlockSize`
		// are, while the table sizes in the generated `.var` lines grow with `NumberOfPoints`.
		public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 13; } }
	#endregion

	#region Constructors
		// The base constructor runs first, so `InitializeBlkData` and the new empty `freqIn` list
		// are applied on top of whatever the base sets up.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChimeConstGainBlk():base()
		{
            InitializeBlkData();
            freqIn = new ArrayList();
		}

		// The base constructor restores the serialized state first; `InitializeBlkData` then runs
		// and `freqIn` is replaced with an empty list, so `freqIn` always starts empty after
		// deserialization.
		[MethodImpl(MethodImplOptions.NoInlining)]		
		public ChimeConstGainBlk(SerializationInfo info, StreamingContext context):base( info, context)
		{
            InitializeBlkData();
            freqIn = new ArrayList();
        }
	#endregion

	#region Protected MayVariable Methods
        // The list is rebuilt on every get, so it always reflects the current `Text`,
        // `NumberOfPoints`, `BlockSize` and `Dsp`; output pins contribute nothing and a block with
        // no input pins yields an empty list.
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList code = new ArrayList();

                // With one input pin declared by the attributes, this loop emits exactly one copy
                // of the block; each further input pin would append another full copy.
                for (int i=0; i < PinCount; i++) {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) {
                        // These lines are emitted as assembly comments, so they travel with the
                        // generated source and document the register roles used below.
                        code.Add(@"//     r7-> phase");
                        code.Add(@"//     r4 = b,       r3=m/2,  r10=xc,  r0=step");
                        code.Add(@"//     m6,m14,m15 used in interpolation calc");
                        code.Add(@"//     i9  ->  generated sine wave");
                        code.Add(@"//     i13 -> are used to calculate the result");
                        code.Add(@"//     i12 -> results");
                        code.Add(@"//     r1 = result = b +m/2 *xc");
                        code.Add(@"\n//     Interpolation = b+m/2 *xc;, this one starts when new freq settles in");
                        code.Add(@"// if i too high, then do falling edge. result = -b+m*(x+totalgap)");
                        code.Add(@"//  We are looking for i2 so we divide by 2 to get it. We ADD b/2.");
                        code.Add(@"//  div by length is div by 2^27");
                        code.Add(@"//  Part of the rising edge interpolation                  ");
                        code.Add(@"ar  =  max(ax0,ay0);   if ar==ay0 delayed jump elex (db) ;");
                        code.Add(@"                    nop;");
                        // `NumberOfPoints - 1` is evaluated here and written as a literal, leaving
                        // the division to the assembler; for example, `NumberOfPoints` 13 emits
                        // `ay0=(0x6000000/12);`. `NumberOfPoints` must be greater than 1 for the
                        // divisor to be non-zero.
                        code.Add(@"ay0=(0x6000000/" + (NumberOfPoints - 1) + @");");
                        code.Add(@"jump pulse (db);  //We know bottom of curve, just pass once through. ");
                        code.Add(@"//  This is the interpolation point which is graphed as xc. Belongs to a number between");
                        code.Add(@"//  0 to 24, 0 to 12 is for rising edge, and 12 to 24 is for falling edge");
                        code.Add(@"ar  = ax0-ay0;   if lt jump elex (db) ;          // if ar<0 goto elex ");
                        code.Add(@"");
                        code.Add(@"jump rising_elex(DB); ");
                        // `Text` is pasted directly into symbol names, so it must be a valid
                        // assembler identifier; for example, `Text` "Chime1" emits `ax0  =
                        // dm(Chime1_phase);`.
                        code.Add(@"ax0  = dm(" + Text + @"_phase);");
                        code.Add(@".ENDSEG;");
                        code.Add(@"//  These delta M, they are growing after a change in a frequency");
                        // Each instance gets its own program-memory segment named from `Text`, so
                        // two chimes with different names do not share a segment label.
                        code.Add(@".SECTION /pm seg_" + Text + @";	 pulse:");
                        // `BlockSize` is written as a number; for example, `BlockSize` 64 with
                        // `Text` "Chime1" emits `ax0  = 64-Chime1_phase;`.
                        code.Add(@"ax0  = " + BlockSize + @"-" + Text + @"_phase;");
                        code.Add(@"ar=-ar;");
                        code.Add(@"if lt ar=-ar;");
                        code.Add(@"                            dm(i9,m15) =ar;");
                        code.Add(@"  // DIV inputfreq by 134,217,728");
                        code.Add(@"                   ");
                        code.Add(@"");
                        code.Add(@"dm(i9,m15)    = sr1, m7=sr0;");
                        // `_m0` holds `NumberOfPoints - 1` entries; for example, 13 points give 12
                        // entries.
                        code.Add(@".var  _m0[" + (NumberOfPoints - 1) + @"];");
                        code.Add(@"//  DIV by 2^48 is performed here");
                        code.Add(@"                         dm(i9,m15)    = b15;                           ");
                        code.Add(@"jump ok;");
                        code.Add(@"try19:");
                        code.Add(@"rising_elex:");
                        code.Add(@"jump ok2 (DB);");
                        code.Add(@"sr  =  ashift ar by 26 (hi);");
                        code.Add(@"mr  =  sr0 * ax0 (ss), sr  =  ashift ar by 26 (lo);");
                        code.Add(@"ok2:");
                        code.Add(@"nop;                                      ");
                        code.Add(@"try23:                                         mrf=mrf-imask, ar = lshift b15 by -11;");
                        code.Add(@"    sr  =  ashift mr by -15 (hi);                             ");
                        code.Add(@"try22:                    ar=max(ar, ax1);");
                        code.Add(@"                          ar  =  ar + sr;");
                        code.Add(@"                          dm(i12,m14)  = ar;");
                        code.Add(@"rising_pulse:");
                        code.Add(@"falling_pulse:");
                        code.Add(@"   nop;");
                        // Only `ISharc46xDSP` targets get this second `nop`; every other DSP type
                        // gets a single `nop` before `jump OK`.
                        if (Dsp is ISharc46xDSP) {
                            code.Add(@"   nop;");
                        }
                        code.Add(@"jump OK;");
                        // `_m_tab` is twice the size of `_m0`; for example, 13 points give 2 × 12
                        // = 24 entries.
                        code.Add(@".var  _m_tab[" + (2 * (NumberOfPoints - 1)) + @"];");
                        code.Add(@"jump rising_falling_edge(DB); ");
                        code.Add(@"ar  =  max(ax0,ay0);   if ar==ay0 delayed jump falling_edge (db) ;");
                        code.Add(@"jump rising_pulse (db);  //We know bottom of curve, just pass once through. ");
                        code.Add(@"ar  = ax0-ay0;   if lt jump falling_edge (db) ;          // if ar<0 goto falling_ede ");
                        // `_b_tab` holds 2 + 5 × (`NumberOfPoints` − 1) entries; for example, 13
                        // points give 2 + 60 = 62.
                        code.Add(@".var  _b_tab[" + (2 + 5 * (NumberOfPoints - 1)) + @"];");
                        code.Add(@"sr  =  ashift ar by 27 (hi);");
                        code.Add(@"mr  =  sr0 * ax0 (ss), sr  =  ashift ar by 27 (lo);");
                        code.Add(@"//  -25 is needed for correction, I was looking for LSB Xor[0-8] or something");
                        code.Add(@"//     i13,i12 -> results");
                        code.Add(@"//  We are looking for i2, to get it, divide by 2. We ADD b/2.");
                        code.Add(@"/*####################################################### M Table ################################## */");
                        code.Add(@"	// set pXTM16 pointer to start of waveform table in program memory");
                        code.Add(@"	modify (i10, -1);");
                        code.Add(@" };");
                        code.Add(@"(");
                        code.Add(@");");
                        code.Add(@" }; .ENDSEG;");
                        code.Add(@"                                       ");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        // The phase is read again into `ax1` under the same `Text`-prefixed symbol
                        // that the pulse code uses.
                        code.Add(@"ax1  = dm(" + Text + @"_phase); ");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        // The first-time flag, phase, state pointer and active flag are set in
                        // this order as the instance's startup values.
                        code.Add(Text + @"_iamFirstTime = 1;");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(Text + @"_phase = 0x0;");
                        // `i10` is pointed at the instance's own state block, whose size is the 13
                        // words reported by `SizeState32Mem`.
                        code.Add(@"	i10 = " + Text + @"_state;");
                        code.Add(Text + @"_activeFlag = 0;");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        // The `%` form of the `Text`-prefixed `_m0` symbol, offset by 2, is loaded
                        // into `i8`.
                        code.Add(@"                    i8=%" + Text + @"_m0+2;");
                        code.Add(Text + @"_endSineWave = 0x0;");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        // `xc` starts at `BlockSize` minus the `Text`-prefixed `_0` symbol; for
                        // example, `BlockSize` 64 emits `Chime1_xc       = 64-Chime1_0;`.
                        code.Add(Text + @"_xc       = " + BlockSize + @"-" + Text + @"_0;");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        code.Add(@"");
                        // These lines bind the frequency input and the end-of-chime flag to the
                        // `try1` and `try4` labels.
                        code.Add(Text + @"_freqIn   = try1;         /*input freq*/");
                        code.Add(Text + @"_endSineWave  = try4;     /*end of chime flag*/");
                        // `_s_tab` uses the same size formula as `_b_tab`, so the two tables
                        // always have equal length.
                        code.Add(@".var  _s_tab[" + (2 + 5 * (NumberOfPoints - 1)) + @"];");
                    }
                }
                // A new list is returned on every get, so a caller that edits it does not change
                // later results.
                return code;
            }
        }
	#endregion
	}
}
