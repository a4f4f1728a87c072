/*
 * Turns a block's settings into chip memory writes and assembly declarations for a stereo peak
 * limiter whose two detector inputs are parameter pins. The size properties tell the host how much
 * memory to reserve. Code emits declarations for the pins and parameters. ReceiveData writes the
 * log coefficient set once after SetParamFlags, then on every call the control table, attack value
 * and release count. PackAllParams is the only state kept between these calls.
 */
using System;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	[Serializable,PinNameAtt(new string[4]{"Ch1 Input","Ch2 Input","Ch1 Peak Control Input","Ch2 Peak Control Input"},new string[2]{"Ch1 Output","Ch2 Output"}),TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.Ext Detector Input"),AlgFriendlyName("Peak Stereo Ext Input (No Post Gain)"),PinsAttribute(4,2)]
	public class PeakNoGainExtIPStereo : BaseSharcAlgorithm, RALDARENCtrls.IPeakingCompNG, ISharcDSP, ISharc46xDSP
	{
		// Number of control-curve entries written to the chip; the last entry is always forced to
		// zero in ReceiveData.
		private uint TableSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 34u;
			}
		}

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

		// Parameter words: 5 log coefficients + 34 table entries + 2 timing values = 41.
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (long)(logcoeffs.Length + TableSize + 2);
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

		// Set by SetParamFlags and cleared after the log coefficients are written, so they are
		// sent once per flag rather than on every update.
		private bool PackAllParams;

		// Fixed coefficient set written as-is by ReceiveData; its length also sets the offsets of
		// the attack, release and table writes.
		private double[] logcoeffs;

		private FloatPackage packarr;

		private FixInt32Package pack;

		private FloatArrayPackage tabpack;

		private FloatArrayPackage logpack;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPStereo()
		{
			logcoeffs = new double[5]
			{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};

		}

		// Deserialization runs this constructor instead of the default one, so the coefficient
		// array has to be rebuilt here as well.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPStereo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			logcoeffs = new double[5]
			{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};

		}

		// Needs no resources beyond the fixed sizes above, so reservation always succeeds for any
		// block size.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int blockSize)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// Forces the pins created when PinCount is 2 or 3 to parameter data, while the other
			// pins keep the requested data kind.
			if (base.PinCount == 2 || base.PinCount == 3)
			{
				data = BasePin.PinData.Param;
			}

			return base.MakePin(dir, signal, data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		// Expects rarr to hold boxed doubles, with indices 0 to 32 for the curve, 39 for release
		// and 40 for attack.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
		{

			try
			{
				if (PackAllParams)
				{
					logpack = new FloatArrayPackage(this, base.Dsp, base.Text + "_logcoeff", logcoeffs.Length);
					logpack.FriendlyName = "Coefficients of the Logarithm Approx function";
					logpack.mode = 1;
					logpack.address = 0u;
					logpack.DoubleValues = logcoeffs;
					base.Dsp.Write(logpack);
					PackAllParams = false;
				}
				double[] array = new double[TableSize];
				int num;
				// Copies only the first 33 values; entry 33 is set to zero below.
				for (num = 0; num < TableSize - 1;
					num++)
				{
					array[num] = (double)rarr[num];
				}

				array[TableSize - 1u] = 0.0;
				tabpack = new FloatArrayPackage(this, base.Dsp, base.Text + "_log_tab", (int)TableSize);
				tabpack.FriendlyName = "N Coefficients of the Compression Control function";
				tabpack.mode = 1;
				// The table starts at parameter offset 7, after the five coefficients and the two
				// timing slots.
				tabpack.address = (uint)(logcoeffs.Length + 2);
				tabpack.DoubleValues = array;
				base.Dsp.Write(tabpack);
				// Attack is the setting divided by the sample rate; the 1E-06 keeps the divisor
				// non-zero when FS is 0. For example, 1 at 48000 Hz gives about 2.083e-5.
				double attack = (double)rarr[40] / (base.FS + 1E-06);
				packarr = new FloatPackage(this, base.Dsp, base.Text + "_Tatt", -1, "_Tatt");
				packarr.mode = 1;
				packarr.address = (uint)logcoeffs.Length;
				packarr.DoubleValue = attack;
				base.Dsp.Write(packarr);
				// Release converts milliseconds to a whole sample count, truncated by the int
				// cast: 100 ms at 48000 Hz gives 4800.
				double releaseSamples = (int)(base.FS * (double)rarr[39] / 1000.0);
				// Sent as a 32-bit fixed integer package, unlike the floating attack value.
				pack = new FixInt32Package(this, base.Dsp, base.Text + "_Trel", 32, 0, -1, "_Trel");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 1);
				pack.DoubleValue = releaseSamples;
				base.Dsp.Write(pack);
			}
			catch
			{
				// Any failure becomes an ArgumentOutOfRangeException with a fixed message, for
				// example a short rarr or an item that is not a boxed double.
				throw new ArgumentOutOfRangeException("", "Error while writing data to IC");
			}
		}

		public override System.Collections.ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				System.Collections.ArrayList arrayList;
				int num;
				arrayList = new System.Collections.ArrayList();
				num = 0;
				// A while loop so the body can advance num itself: a parameter input consumes its
				// own pin and the next one.
				while (num < base.PinCount)
				{
					if ((base.Pins[num] as BasePin).Direction == BasePin.PinDirection.Input && (base.Pins[num] as BasePin).Data == BasePin.PinData.Param)
					{
						// The post-increment makes the int32 line below name the following pin.
						arrayList.Add("pm float64 " + (base.Pins[num++] as BasePin).Name + " ;// input variable ");
						arrayList.Add("pm int32 " + (base.Pins[num] as BasePin).Name + " ;// input variable ");
						arrayList.Add(".segment/pm     param_seg;");
						arrayList.Add(".var float64 bitrevstart;");
						arrayList.Add(".var simple64 fftstart;");
						arrayList.Add(".var float64 Pellham;");
						arrayList.Add(".var float64 Pellham_opp;");
						arrayList.Add(".var float64 log_coeff[400];");
						arrayList.Add(".var float64 p0;");
						arrayList.Add(".var float64 p0_piped;");
						arrayList.Add(".var float64 log_tab[" + TableSize + "]= " + base.Text + "_log_tab, ");
						arrayList.Add(".init log_coeff: ");
						arrayList.Add(base.Text + "_logcoeff, ");
						arrayList.Add(".var float64 p0_gain;");
						arrayList.Add(".var float64 p0_expin;");
						arrayList.Add(".var float64 p0_exppipe0=0.0;");
						arrayList.Add(".var float64 p0_exppipe1=0.0;");
						arrayList.Add(".var float64 p0_exppipe2=0.0;");
						arrayList.Add(".var float64 p0_exppipe3=0.0;");
						arrayList.Add(".var float64 p0_exppiped3=0.0;");
						arrayList.Add(".var float64 p0_to;");
						arrayList.Add(".var float64 p0_exp;");
						arrayList.Add(".var float64 p0_exppipe;");
						arrayList.Add(".var float64 p1;");
						arrayList.Add(".var float64 p1_piped;");
						arrayList.Add(".var float64 p1_gain;");
						arrayList.Add(".var float64 p1_expin;");
						arrayList.Add(".var float64 p1_exppipe0=0.0;");
						arrayList.Add(".var float64 p1_exppipe1=0.0;");
						arrayList.Add(".var float64 p1_exppipe2=0.0;");
						arrayList.Add(".var float64 bitrevstart;");
						arrayList.Add(".var float64 p1_exppipe3=0.0;");
						arrayList.Add(".var float64 p1_exppiped3=0.0;");
						arrayList.Add(".var float64 p1_to;");
						arrayList.Add(".var float64 p1_exp;");
						arrayList.Add(".var float64 p1_exppipe;");
						// Extra declarations are added only when the target DSP implements
						// ISharc46xDSP.
						if (base.Dsp is ISharc46xDSP)
						{
							arrayList.Add(".var float64 bitrevstart;");
						}

						arrayList.Add(".var float64 i1;");
						arrayList.Add(".var i6bit i6=26;");
						arrayList.Add(".var float64 i5;");
						arrayList.Add(".var int32 att_int;");
						arrayList.Add(".var float64 p1_exppipe;");
						arrayList.Add(".var float64 att_reg;");
						arrayList.Add(".var float64 gain_temp=1.0;");
						arrayList.Add(".segment/pm     param_seg;");
						arrayList.Add(".var float64 bitrevstart;");
						if (base.Dsp is ISharc46xDSP)
						{
							arrayList.Add(".var float64 bitrevstart;");
						}

						arrayList.Add(".var float64 t1;");
						arrayList.Add(".var i1bit i1=26;");
						arrayList.Add(".var i9bit i9=18;");
						arrayList.Add(".var i3bit i3=0;");
						arrayList.Add(".var float64 p1_exp;");
						arrayList.Add(".var float64 Exp_tab[" + TableSize + "] = ");
						arrayList.Add(".endseg;");
					}

					num++;
				}

				// Second pass over the pins for circular-buffer inputs; like the first pass, it
				// consumes each match together with the next pin.
				for (num = 0; num < base.PinCount; num++)
				{
					if ((base.Pins[num] as BasePin).Direction == BasePin.PinDirection.Input && (base.Pins[num] as BasePin).Data == BasePin.PinData.Circular)
					{
						arrayList.Add("pm float64 " + (base.Pins[num++] as BasePin).Name + " ;// input variable ");
						arrayList.Add("Buf0 cb " + (base.Pins[num] as BasePin).Name + " ;// input variable ");
						arrayList.Add(".segment/pm     cbp;");
						arrayList.Add("cbp: .var peakcomp_circbuf[1];");
						arrayList.Add("cbl 1 float64 dagEndian cbp;// output variable");
						arrayList.Add(".endseg;");
					}
				}

				// Empty when no pin is an input with Param or Circular data.
				return arrayList;
			}
		}
	}
}
