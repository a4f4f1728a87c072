/*
 * Models a one-input, one-output peak block that writes its parameters into processor memory and
 * emits assembly text for it. ReceiveData reads a list of control values: it writes the fixed log
 * coefficients once after SetParamFlags, then builds the level table, the attack constant and the
 * detector window from list entries. The parameter memory layout is five coefficients at offset 0,
 * the attack constant at 5, the window at 6 and the 40-entry table at 7. Code returns assembly
 * lines, one group per audio input pin, closed by a buffer sized to SizeParamMem.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using SharcPubLib;
using RALDARENCtrls.Compressor.Peak_NoPost;

namespace SharcPubLib {
	[Serializable]
	[AlgFriendlyName("Peak Mono (No Post Gain - Blk)")]
	[TreeToolBoxAtt("Peak.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Mono.No Ext Detector Input")]
	[PinsAttribute(1, 1)]
	[PinNameAtt(new String[] { "Input" }, new String[] { "Output" })]
	public class PeakNoGainMonoBlk : BaseSharcAlgorithm, RALDARENCtrls.Compressor.Peak_NoPost.IPeakingCompNGFullRange, ISharcDSP,ISharc46xDSP, IBlockAlg {
		private bool PackAllParams;
		// The array length sets every other parameter offset: the attack constant sits at
		// Length+0, the window at Length+1 and the table at Length+2.
		private double[] logcoeffs = {0.868588960, 1.085736200, 1.4476482666666666, 2.171472400, 4.342944800};

		private uint TableSize { get { return 40;}}

		// Two 32-bit state words are reserved per repetition.
		public override long SizeState32Mem { get { return RepCount * 2; } }

		public override long SizeState48Mem { get { return 0; } }

		// 5 coefficients + 40 table entries + 2 scalars = 47 words, matching the offsets used in
		// ReceiveData.
		public override long SizeParamMem { get { return logcoeffs.Length + TableSize + 2; } }

		public override long SizeCirc32Mem { get { return 0; } }

		public override long SizeCirc48Mem { get { return 0; } }

		public PeakNoGainMonoBlk() {
		}

		public PeakNoGainMonoBlk(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public override bool ReserveResources(int b) {
			return true;
		}

		public override void ReturnResources() {
		}

		public override void SetParamFlags() {
			// Arms a one-shot coefficient write on the next ReceiveData call.
			PackAllParams = true;
		}

		public override void ReceiveData(ArrayList rarr, int repcount) {
			try {
				if (PackAllParams) {
					logpack = new FloatArrayPackage(this, Dsp, Text + "_logcoeff", logcoeffs.Length);
					logpack.FriendlyName = "LOG_COEFF";
					logpack.mode = 1;
					logpack.address = 0;

					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);

					// Cleared so that later calls skip rewriting the constant coefficients.
					PackAllParams = false;
				}

				double[] vtab = new double[TableSize];
				int i;
				// rarr[0] is skipped, so entries 1 to 39 fill slots 0 to 38. Index 47 is read
				// below, so rarr needs at least 48 entries.
				for (i = 0; i < TableSize - 1; i++) {
					vtab[i] = (double)rarr[i + 1];
				}
				vtab[TableSize - 1] = 0;

				tabpack = new FloatArrayPackage(this, Dsp, Text + "_valueTable", (int)TableSize);
				tabpack.FriendlyName = "VALUE_TABLE";
				tabpack.mode = 1;
				tabpack.address = (uint)logcoeffs.Length + 2;
				tabpack.DoubleValues = vtab;
				// The table, attack and window packages are rebuilt on every call but written only
				// when repcount is 0.
				if (repcount == 0)
					Dsp.Write(tabpack);

				double attacktc_ms = (double)rarr[47];
				// The tiny offset keeps the divisor nonzero when FS is 0. Example: 10 / (48000 +
				// 0.000001) gives about 0.000208.
				double attacktc = attacktc_ms / (FS + 0.000001);

				packarr = new FloatPackage(this, Dsp, Text + "_attackRelTC", -1, "_attackRelTC");
				packarr.mode = 1;
				packarr.address = (uint)logcoeffs.Length + 0;
				packarr.DoubleValue = attacktc;
				if (repcount == 0)
					Dsp.Write(packarr);

				// The product is truncated to a whole sample count. Example: 2 with FS 48000 gives
				// 2 * 48000 / 1000 = 96.
				double detectorwin_us = (int)((double)rarr[46]*FS/1000.0d);
				pack = new FixInt32Package(this, Dsp, Text + "_detWinWrite", 32, 0, -1, "_detWinWrite");
				pack.mode = 1;
				pack.address = (uint)logcoeffs.Length + 1;
				pack.DoubleValue = detectorwin_us;
				if (repcount == 0)
					Dsp.Write(pack);
			} catch {
				// Any failure, such as a short list or a non-double entry, is rethrown as this
				// exception, and the original exception is not kept.
				throw new ArgumentOutOfRangeException("", "Unable to pack the algorithm");
			}
		}

		private FloatArrayPackage tabpack, logpack;
		private FixInt32Package pack;
		private FloatPackage packarr;
		
		public override ArrayList Code {
			get {
				ArrayList alcode = new ArrayList();
				// One code group is emitted per audio input pin. With a single declared input, i
				// is 0.
				for (int i=0; i< PinCount; i++) {
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.AUDIO) {

						alcode.Add("");
						alcode.Add("// Algorithm " + i + ": reserve input buffer(s)");
						alcode.Add("l12=0;");
						alcode.Add("m12 = 1;");
						alcode.Add("// Algorithm " + (i + 1) + ": reserve input buffer(s)");
						alcode.Add("m8 = 1;");
						alcode.Add("l8=0;");
						alcode.Add(".BLOCK/PM seg_pmco;");
						
						// 46x processors get an additional segment directive.
						if(Dsp is ISharc46xDSP)
							alcode.Add(".BLOCK/PM seg_pmco;");

						alcode.Add(@"my0 = PEAK_HISTORY;");
						alcode.Add(@"my1 = PEAK_HISTORY_DENOM;");
						alcode.Add(@"l0=0;");
						alcode.Add(@"    push ustat3;");
						alcode.Add(@"    dis ar_sat;");

						alcode.Add(@"i0 = " + BlockSize/2 + "; i8 = " + Text + "_OutputP" + i + ";");

						alcode.Add(@"    my0 = dm(i0,1);");
						alcode.Add(@"    my1 = dm(i0,1);");
						alcode.Add(@"    mx0 = my0-my1;");
						alcode.Add(@"    my1 = mx0;");
						alcode.Add(@"    ustat3 = ena ar_sat;");
						alcode.Add(@"    mx0 = my0;");
						alcode.Add(@"    pop ustat3;");

						alcode.Add(@"m0 = " + logcoeffs.Length + "; i8 = " + Text + "_preAllocateMem" + i + " + 1;");
						alcode.Add(@"    rts;");
						alcode.Add(Text + "_preAllocateMem" + i + ":");

						alcode.Add(@"    mr1 = sr0 or sr1 (lo);");
						alcode.Add(@"    sr = lshift mr1 by 16 (hi);");
						alcode.Add(@"    dm(i0,m3) = sr0;");
						alcode.Add(@"    dm(i0,m3) = sr1;");
						alcode.Add(@"    SP4_FIXEDPT_TABLE_LOOKUP;");
						alcode.Add(@"    i0 = dm(i14, m14);");

						// Sizes derive from the coefficient count: 5 + 1 = 6, so this line gives
						// -6 and the next gives 6.
						alcode.Add(@".DM_BUFFER BUFF_SIZE = " + (-1 * (logcoeffs.Length + 1)) + @", D0, D1;");
						alcode.Add(Text + "_OutputP" + i + "_end:");
						alcode.Add(@"    purify my0;");
						alcode.Add(@".DM_BUFFER BUFF_SIZE = " + (logcoeffs.Length + 1) + @", D0, D1;");
						alcode.Add(@".DM_BUFFER BUFF_DET_SIZE = " + (-1 * BlockSize) + @", D0, D1;");
						alcode.Add(@".DM_BUFFER BUFF_MOD_SIZE = " + (-1 * BlockSize) + @", D0, D1;");

						alcode.Add(@"    imask = 0x8;");
						alcode.Add(@"    idle;");
						alcode.Add(@"    imask = 0x0;");

						alcode.Add(@"i0 = " + BlockSize + "; i8 = " + Text + "_BlockIn" + i + ";");

						alcode.Add(@"    l0 = 0;");
						alcode.Add(@"    l1 = 0;");
						alcode.Add(@"    l2 = 0;");
						alcode.Add(@"    l3 = 0;");
						alcode.Add(@"    l4 = 0;");
						alcode.Add(@"    l5 = 0;");
						alcode.Add(@"    m2 = dm(1);");
						alcode.Add(@"    m3 = 0x3;");
						alcode.Add(@"    modify(i0, 2);");
						alcode.Add(@"    modify(i4, 1);");
						alcode.Add(@"    modify(i5, -1);");
						alcode.Add(@"    i3 = m10;");
						alcode.Add(@"    i0 = m10;");
						alcode.Add(@"    i5 = m10;");
						alcode.Add(@"    dm(i3, 0) = i5;");
						alcode.Add(@"    pop imask;");

						alcode.Add(Text + "_BlockIn" + i + "_done:");
						alcode.Add(@"    push imask;");
						alcode.Add(@"    m2 = 0;");
						alcode.Add(@".DM_BUFFER BUFF_d_SIZE = " + TableSize + @", D0, D1;");
						// A negative size equal to SizeParamMem, which is -47 here.
						alcode.Add(@".DM_BUFFER BUFF_d_SIZE = " + (-SizeParamMem) + @", D0, D1;");
					}
				}

				// Always emitted, even when no audio input pin produced a group.
				alcode.Add(@".DM_BUFFER BUFF_d_SIZE = " + SizeParamMem + @", D0, D1;");
				return alcode;
			}
		}

	}
}
