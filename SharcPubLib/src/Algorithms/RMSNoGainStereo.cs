/*
 * Describes a two-channel level-detection block to the design tool and pushes its settings into
 * the processor's parameter memory. The memory-size properties report a fixed 42-word parameter
 * block, and ReceiveData fills that block in place: word 0 holds the smoothing coefficient, words
 * 1–5 the constant log coefficients, word 6 the attack, word 7 the detection time and words 8–41
 * the table. SetParamFlags must run before ReceiveData for the constant log coefficients to be
 * written; every other word is rewritten on each call.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using EventHandler = System.EventHandler;
using EventArgs = System.EventArgs;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>2-channel RMS Sensing (No Post Gain)</summary>
	[Serializable(), 
	TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.No Ext Detector Input"),
	Pins(2, 2),
	PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input"}, new string[] {"Ch1 Output", "Ch2 Output"}),
	AlgFriendlyName("RMS Stereo (No Post Gain)") ]
	public class RMSNoGainStereo : SharcPubLib.BaseSharcAlgorithm, RALDARENCtrls.ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		#region Declarations  /////////////////////////////////////////////////

		// Set by SetParamFlags and cleared after the first write, so the constant coefficients go
		// out once per request rather than on every update.
		bool PackAllParams;
		// Its length fixes the offsets of the attack, detection-time and table words, so resizing
		// it shifts the whole parameter layout.
		double[] logcoeffs;

		FloatPackage[] packarr;
		FixInt32Package pack;

		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;
		// Count of table entries taken from the received data, starting at index 1.
		uint TableSize
		{
			get
			{
				return 34;
			}  
		}

		#endregion

		#region Ctor's, SizeMem's, ReceiveData /////////////////////////

		/// <summary>Constructor</summary>
		public RMSNoGainStereo() : base()
		{
			// Both constructors assign the same values, because a block built by deserialization
			// also needs them before any write.
			logcoeffs = new double[] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		/// <summary>Deserialization constructor</summary>
		public RMSNoGainStereo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		/// <summary>algorithm state size in 32-bit memory (in words)</summary>
		public override long SizeState32Mem
		{
			get
			{
				return 6;
			}
		}

		/// <summary>algorithm size in 48-bit memory (in words)</summary>
		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}

		///<summary>algorithm size in parameter memory (in words), including the
		///lookup tables</summary>
		public override long SizeParamMem
		{
			get
			{
				// With five coefficients this is 5 + 34 + 3 = 42 words, matching the last table
				// word at 8 + 33 = 41.
				return logcoeffs.Length + TableSize + 3;
			}
		}

		/// <summary>algorithm circular buffer size in external 32-bit memory (in words)</summary>
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>algorithm circular buffer size in external 48-bit memory (in words)</summary>
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>reserve local memory resources</summary>
		/// <param name="b">boolean drives debugger symbols true==set false==erase </param>
		/// <returns>boolean if success reserved memory block</returns>
		public override bool ReserveResources(int b)
		{
			return true;
		}

		/// <summary>return local memory resources</summary>
		public override void ReturnResources()
		{
		}
		
		///<summary>Causes parameters that don't generally change to be written 
		///at initialization.</summary>
		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		/// <summary>Write the received parameters to the DSP.</summary>
		/// <param name="rarr">Received data.</param>
		/// <param name="repcount">Report counter incremented.</param>
		public override void ReceiveData(ArrayList rarr, int repcount)
		{

			try
			{
				// Only the log coefficients sit behind this flag; the table and the three scalars
				// below are written on every call.
				if (PackAllParams)
				{
					logpack = new FloatArrayPackage(this, Dsp, Text + "_log", logcoeffs.Length);
					logpack.FriendlyName = "Sigmastudio dB to Linear lookup table";
					logpack.mode = 1;
					logpack.address = (uint)1;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);

					PackAllParams = false;
				}

				// Packages are added to the list by name.address, there is an issue
				// using the same address for different parameters. So, reassign each
				// parameter address to the next address.  The default resource manager
				// might be a bit smarter.  We could also just write each address (if 
				// that seems a bit overkill
				tabpack = new FloatArrayPackage(this, Dsp, Text + "_rms", (int)TableSize);
				tabpack.FriendlyName = "RMS Table";
				tabpack.mode = 1;
				// Starts after the coefficients and the three scalar words: 5 + 3 = 8.
				tabpack.address = (uint)logcoeffs.Length+3;
				// Copies received items 1 through 34; each must be a boxed double or the array
				// conversion throws.
				tabpack.DoubleValues = (double[])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double));
				Dsp.Write(tabpack);

				packarr = new FloatPackage[2];

				// FS is nudged slightly so that a zero sample rate does not divide by zero. For
				// example, with an item 40 value of -20 at FS = 48000, the result is 1 -
				// 10^(-20/480000) ≈ 0.0000959.
				double tc = 1 - Math.Pow(10, ((double)(rarr[40]) / (10 * (base.FS + 0.000001))));
				// Makes the coefficient non-negative whatever the sign of the entered rate.
				tc = Math.Abs(tc);
				packarr[0] = new FloatPackage(this, Dsp, Text + "_coeff", -1, "dB/s");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = tc;

				// Turns the per-second attack value into a per-sample step, e.g. 480 / 48000 ≈
				// 0.01.
				double atk = ((double)(rarr[42]) / (base.FS + 0.000001));
				packarr[1] = new FloatPackage(this, Dsp, Text + "_atk", -1, "dB");
				packarr[1].mode = 1;
				// Lands at word 6, just past the five log coefficients at words 1–5.
				packarr[1].address = (uint)(logcoeffs.Length+1);
				packarr[1].DoubleValue = atk;

				Dsp.Write(packarr);

				// Converts milliseconds to whole samples, truncating: 10 ms at 48000 Hz gives 480.
				double dtcf = (int)(base.FS * (double)rarr[41] / 1000d);

				pack = new FixInt32Package(this, Dsp, Text + "_dtc", 32, 0, -1, "Samples");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length+2);
				pack.DoubleValue = dtcf;
				Dsp.Write(pack);

			}
			catch
			{
				// Every failure above, including a bad cast of a received item, surfaces as this
				// one exception with the original cause discarded.
				throw new ArgumentOutOfRangeException("", "File Write error on single instance RMS.");
			}
		
		}

		#endregion
	}
}
