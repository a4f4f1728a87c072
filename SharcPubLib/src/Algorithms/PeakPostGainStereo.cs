/*
 * Turns the designer's settings into parameter blocks written to the target processor for a stereo
 * peak compressor. SetParamFlags arms a one-time write of the fixed log coefficients, and each
 * ReceiveData call then writes the gain table, threshold gain, decay and hold. The size properties
 * report the memory needed, and the parameter size must cover the highest address written.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;
using FixIntLib;
using SharcPubLib;

namespace SharcPubLib
{
	[Serializable, AlgFriendlyName("Peak Stereo (Post Gain)"), PinNameAtt(new string[]
	{
		"Ch1 Input",
		"Ch2 Input"
	}, new string[]
	{
		"Ch1 Output",
		"Ch2 Output"
	}), TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Stereo.No Ext Detector Input"), Pins(2, 2)]
	public class PeakPostGainStereo : BaseSharcAlgorithm, IPeakingComp, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared after the log coefficients are written, so later calls
		// send only the values that change.
		private bool PackAllParams;

		private double[] logcoeffs;

		private FloatPackage[] packarr;

		private FixInt32Package pack;

		private FloatArrayPackage tabpack;

		private FloatArrayPackage logpack;

		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 4L;
			}
		}

		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		// The five log coefficients, the 34 table entries and three scalars give 42 words.
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (long)(this.logcoeffs.Length + (int)this.TableSize + 3);
			}
		}

		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		private uint TableSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 34u;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakPostGainStereo()
		{
			this.logcoeffs = new double[]
			{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};
		}

		// The deserialization constructor does not run the default one, so the coefficient array
		// is built here as well.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakPostGainStereo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.logcoeffs = new double[]
			{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{
			this.PackAllParams = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				if (this.PackAllParams)
				{
					this.logpack = new FloatArrayPackage(this, base.Dsp, base.Text + "logcoeffs", this.logcoeffs.Length);
					this.logpack.FriendlyName = "Log coeffs";
					this.logpack.mode = 1;
					this.logpack.address = 0u;
					this.logpack.DoubleValues = this.logcoeffs;
					base.Dsp.Write(this.logpack);
					this.PackAllParams = false;
				}
				// Only entries 0 to 32 come from rarr, and the last of the 34 entries is always
				// zero.
				double[] array = new double[(long)((ulong)this.TableSize)];
				int num;
				for (num = 0; num < (long)((ulong)(this.TableSize - 1u)); num++)
				{
					array[num] = (double)rarr[num];
				}
				array[(int)(this.TableSize - 1u)] = 0.0;
				this.tabpack = new FloatArrayPackage(this, base.Dsp, base.Text + "LogTable", (int)this.TableSize);
				this.tabpack.FriendlyName = "Log Table";
				this.tabpack.mode = 1;
				// The table starts at address 8, after the decay (5), hold (6) and threshold (7)
				// words.
				this.tabpack.address = (uint)(this.logcoeffs.Length + 3);
				this.tabpack.DoubleValues = array;
				base.Dsp.Write(this.tabpack);
				this.packarr = new FloatPackage[2];
				// Converts the threshold from dB to a linear gain, so -20 dB in rarr[33] becomes
				// 0.1.
				double threshold = Math.Pow(10.0, (double)rarr[33] / 20.0);
				this.packarr[0] = new FloatPackage(this, base.Dsp, base.Text + "extDectAMP", -1, "AMP");
				this.packarr[0].mode = 1;
				this.packarr[0].address = (uint)(this.logcoeffs.Length + 2);
				this.packarr[0].DoubleValue = threshold;
				// The decay setting is divided by the sample rate to give a per-sample value, and
				// the small offset keeps a zero rate from dividing by zero.
				double decay = (double)rarr[35] / (base.FS + 1E-06);
				this.packarr[1] = new FloatPackage(this, base.Dsp, base.Text + "Decay", -1, "Decay");
				this.packarr[1].mode = 1;
				this.packarr[1].address = (uint)this.logcoeffs.Length;
				this.packarr[1].DoubleValue = decay;
				base.Dsp.Write(this.packarr);
				// Converts the hold time from milliseconds to whole samples, so 10 ms at 48000 Hz
				// gives 480. The fraction is cut off, not rounded.
				double holdSamples = (double)((int)((double)rarr[34] * base.FS / 1000.0));
				this.pack = new FixInt32Package(this, base.Dsp, base.Text + "tableSize", 32, 0, -1, "tableSize");
				this.pack.mode = 1;
				this.pack.address = (uint)(this.logcoeffs.Length + 1);
				this.pack.DoubleValue = holdSamples;
				base.Dsp.Write(this.pack);
			}
			catch
			{
				throw new ArgumentOutOfRangeException("", "The data being sent to the DSP cannot be interpretted as numbers.");
			}
		}
	}
}
