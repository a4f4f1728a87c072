/*
 * Stereo peak limiter module that lays out a parameter block in DSP memory, fills it from the
 * designer's values, and emits the matching DSP code. The block holds a fixed log-coefficient
 * array, three scalar words and a gain table. SetParamFlags must run before ReceiveData so that
 * the log array is sent once. ReceiveData then writes the table, the threshold, a per-sample rate
 * value and a hold count on every call. The Code getter builds assembly that reads those same
 * offsets, using logcoeffs.Length, TableSize and Text, so the two methods must keep one layout.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable]
	[AlgFriendlyName("Peak Stereo Ext Input (Post Gain)")]
	[TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Stereo.Ext Detector Input")]
	[PinsAttribute(4, 2)]
	[PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input", "Ch1 Peak Control Input", "Ch2 Peak Control Input" }, new string[] { "Ch1 Output", "Ch2 Output" })]
	public class PeakPostGainExtIPStereo : BaseSharcAlgorithm, IPeakingComp, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared once the log coefficients have been written, so they
		// are not resent on later ReceiveData calls.
		private bool PackAllParams;
		private double[] logcoeffs;
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack, logpack;
		// 33 entries come from the caller and the last is forced to zero.
		private uint TableSize = 34;

		public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 4; } }
		public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
		// With 5 log coefficients this is 5 + 34 + 3 = 42 words: the log array, three scalar
		// words, and the gain table.
		public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return logcoeffs.Length + TableSize + 3; } }
		public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
		public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }

		public PeakPostGainExtIPStereo()
		{
			eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// The deserialization path does not restore logcoeffs, so it sets the same array;
		// SizeParamMem, ReceiveData and Code all read its Length and would fail on null.
		public PeakPostGainExtIPStereo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		public override bool ReserveResources(int b)
		{
			// Nothing is held, so the return is always true and ReturnResources has nothing to
			// release.
			return true;
		}

		public override void ReturnResources()
		{
		}

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// When PinCount is 2 or 3, the pin being made is the third or fourth one declared, the
			// two peak control inputs, and it is forced to Pick data. Code relies on this to tell
			// the detector pair from the audio pair.
			if (PinCount == 2 || PinCount == 3)
				data = BasePin.PinData.Pick;
			return base.MakePin(dir, signal, data);
		}

		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		// rarr must hold at least 36 doubles: 0–32 fill the table, 33 is the threshold in dB, 34
		// is the hold time in ms, and 35 is divided by the sample rate. Nothing is written if the
		// check below is true.
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(1612))
				return;
			try
			{
				if (PackAllParams)
				{
					logpack = new FloatArrayPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2038), logcoeffs.Length);
					logpack.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2048);
					logpack.mode = 1;
					logpack.address = 0;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);
					PackAllParams = false;
				}
				// Only TableSize - 1 = 33 values are copied; the final slot is zeroed rather than
				// read, so rarr[33] is free for the threshold.
				double[] tabarr = new double[TableSize];
				int i;
				for (i = 0; i < TableSize - 1; i++)
				{
					tabarr[i] = (double)rarr[i];
				}
				tabarr[TableSize - 1] = 0;
				tabpack = new FloatArrayPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(93910), (int)TableSize);
				tabpack.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(93920);
				tabpack.mode = 1;
				// The table starts after the log array and the three scalar words: 5 + 3 = offset
				// 8.
				tabpack.address = (uint)(logcoeffs.Length + 3);
				tabpack.DoubleValues = tabarr;
				Dsp.Write(tabpack);
				packarr = new FloatPackage[2];
				packarr[0] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(186768), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(720));
				packarr[0].mode = 1;
				packarr[0].address = (uint)(logcoeffs.Length + 2);
				// dB to linear amplitude: -6 dB gives 10^(-0.3), about 0.501.
				packarr[0].DoubleValue = System.Math.Pow(10.0, (double)rarr[33] / 20.0);
				packarr[1] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78752), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78752));
				packarr[1].mode = 1;
				packarr[1].address = (uint)logcoeffs.Length;
				// The tiny addend stops a division by exactly zero when FS is 0. With FS = 48000
				// and rarr[35] = 48, the value is about 0.001 per sample.
				packarr[1].DoubleValue = (double)rarr[35] / (FS + 0.000001);
				Dsp.Write(packarr);
				pack = new FixInt32Package(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78780), 32, 0, -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78780));
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 1);
				// Milliseconds to whole samples, truncated: 10 ms at FS = 48000 gives 480.
				pack.DoubleValue = (int)(FS * (double)rarr[34] / 1000.0);
				Dsp.Write(pack);
			}
			catch
			{
				// Any failure in the block is rethrown as ArgumentOutOfRangeException, including a
				// short rarr, a non-double element or a failed Dsp.Write. The original exception
				// is lost.
				throw new ArgumentOutOfRangeException(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78776), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78804));
			}
		}

		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(1616))
					throw new NullReferenceException();
				ArrayList lines = new ArrayList();
				// The i++ inside the body consumes the next pin as well, so each pair of Pick
				// inputs produces one block, named after both pins.
				for (int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Pick)
					{
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39864) + (Pins[i++] as BasePin).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(186700) + (Pins[i] as BasePin).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21432));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(186428));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184262));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2584));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2614));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184344));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184456));
						// The offset written here is built from logcoeffs.Length and must match
						// the addresses set in ReceiveData.
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2862) + logcoeffs.Length + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2882) + Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2896));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94602));
						lines.Add(Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184586));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(3124));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(3194));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94834));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94856));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184706));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94898));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94930));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96792));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96900));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97082));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96430));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96524));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79712));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79740));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95456));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79768));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97102));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97200));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97304));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(186932));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(72692));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(23058));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(7018));
						// SHARC 46x targets get one extra line at this point and again below.
						// Removing it changes the code emitted only for that family.
						if ((object)Dsp is ISharc46xDSP)
							lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97398));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97484));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97570));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(72692));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(7018));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97616));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97702));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21432));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
						if ((object)Dsp is ISharc46xDSP)
							lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97788));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97902));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(97924));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96100));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(187030));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(23058));
						// The table length is written into the code from TableSize, so changing
						// TableSize alters both the written data and the code that reads it.
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35282) + TableSize.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(6224));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(186730));
					}
				}
				// A second pass over Value-data inputs, which are the audio pins that MakePin did
				// not switch to Pick. As above, j++ pairs each pin with the next one.
				for (int j = 0; j < PinCount; j++)
				{
					if ((Pins[j] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[j] as BasePin).Data == BasePin.PinData.Value)
					{
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39894) + (Pins[j++] as BasePin).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(0) + (Pins[j] as BasePin).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96122));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(187052));
						lines.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24754));
					}
				}
				return lines;
			}
		}
	}
}
