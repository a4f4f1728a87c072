/*
 * Turns a settings list into parameter-memory writes for a stereo level detector that has two
 * audio channels and one control input. The host calls SetParamFlags first, so the next
 * ReceiveData also writes the fixed log coefficients; later calls rewrite only the lookup table,
 * the attack and release coefficients and the attack sample count. All writes share one parameter
 * block, whose addresses are worked out from logcoeffs.Length.
 */
#pragma warning disable 1591 // Ignore xml documentation related warnings
using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// RMS Detector Stereo.
	/// </summary>

	[Serializable()]
	[Analog.BaseLib.Algorithm.AlgFriendlyName("RMS Stereo Ext Input (No Post Gain)")]
	[Analog.BaseLib.Algorithm.TreeToolBoxAtt(@"RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.Ext Detector Input")]
	[Analog.BaseLib.Algorithm.PinNameAtt(
	new string[] { "Ch1 Input", "Ch2 Input", "RMS Control Input" }, // input sig
	new string[] { "Ch1 Output", "Ch2 Output" } // output sig
	)]
	[Analog.BaseLib.Algorithm.Pins(3, 2)]

	public class RMSNoGainExtIPStereo : BaseSharcAlgorithm, ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		// Table length; its entries sit after the coefficients and the three scalar values.
		uint TableSize { get { return (34); }} 

		private double[] logcoeffs;
		private bool PackAllParams = false;
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		public override long SizeState32Mem
		{
			get { return (3); }
		}


		public override long SizeState48Mem
		{
			get { return (0); }
		}

		// Layout: 0 attack, 1–5 log coefficients, 6 release, 7 attack count, 8–41 table, giving 5
		// + 34 + 3 = 42 words.
		public override long SizeParamMem
		{
			get { return (logcoeffs.Length + TableSize + 3); }
		}

		public override long SizeCirc32Mem
		{
			get { return (0); }
		}

		public override long SizeCirc48Mem
		{
			get { return (0); }
		}

		public RMSNoGainExtIPStereo ()
		{
			logcoeffs = new double []{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};
		}

		public RMSNoGainExtIPStereo (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
			// Must match the default constructor, because every parameter address depends on this
			// array's length.
			logcoeffs = new double[]{
				0.86858896,
				1.0857362,
				1.4476482666666666,
				2.1714724,
				4.3429448
			};
		}

		public override bool ReserveResources (int b)
		{
			return true;
		}

		public override void ReturnResources ()
		{
		}

		public override BasePin MakePin (BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// When PinCount is 2, the requested data format is replaced by PinData40; in all other
			// cases it passes through unchanged.
			if (PinCount == 2)
			{
				data = BasePin.PinData.PinData40;
			}

			return base.MakePin (dir, signal, data);
		}

		public override void SetParamFlags ()
		{
			PackAllParams = true;
		}

		public override void ReceiveData (ArrayList rarr, int repcount)
		{
			// Static params
			try
			{
				// The coefficients are written only once after each SetParamFlags call, then the
				// flag is cleared.
				if (PackAllParams == true)
				{
					logpack = new FloatArrayPackage (this, Dsp, Text + "_Coeffs", logcoeffs.Length);
					logpack.FriendlyName = "LogCoeffs";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;

					Dsp.Write (logpack);

					PackAllParams = false;
				}
			
				tabpack = new FloatArrayPackage (this, Dsp, Text + "_log2lin", (int)TableSize);
				tabpack.FriendlyName = "Log2Lin";
				tabpack.mode = 1;
				tabpack.address = (uint)(logcoeffs.Length + 3);
				// Takes rarr items 1 to 34, which must be Doubles or the cast fails.
				tabpack.DoubleValues = ((double[])rarr.GetRange(1, (int)TableSize).ToArray (typeof(Double)));
				Dsp.Write (tabpack);

				packarr = new FloatPackage[2];
				// The added 0.000001 stops a divide by zero when FS is 0; Abs keeps the
				// coefficient positive.
				double attackTime = (1 - Math.Pow (10, ((double)rarr[40] / (10 * (FS + 0.000001)))));
				attackTime = Math.Abs (attackTime);

				packarr[0] = new FloatPackage (this, Dsp, Text + "_attack", -1, "Attack Coeff");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = attackTime;

				double releaseTime = (double)rarr[42] / (FS + 0.000001);

				packarr[1] = new FloatPackage (this, Dsp, Text + "_release", -1, "_release");
				packarr[1].mode = 1;
				packarr[1].address = (uint)(logcoeffs.Length + 1);
				packarr[1].DoubleValue = releaseTime;

				Dsp.Write (packarr);

				// Converts rarr[41] to whole samples, for example FS 48000 and 10 give 480.
				double attackTimeVar = (int)(FS * (double)rarr[41] / 1000.0);

				pack = new FixInt32Package (this, Dsp, Text + "_attackvar", 32, 0, -1, "_attackvar");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 2);
				pack.DoubleValue = attackTimeVar;

				Dsp.Write (pack);
			}
			catch
			{
				// Any failure here, such as a short list or wrong item type, is reported as this
				// single exception.
				throw new ArgumentOutOfRangeException ("", "Error in RMS Detector parameters.");
			}
		}
	}
}
