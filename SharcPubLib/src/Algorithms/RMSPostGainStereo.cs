/*
 * Stereo RMS compressor block that lays out 43 words of parameter memory and writes them to the
 * DSP whenever new settings arrive. SetParamFlags arms a one-time write of the five log
 * coefficients on the next ReceiveData call. Every ReceiveData call rewrites the compression table
 * and the release, output-gain, attack and averaging-time settings. Those values come from fixed
 * positions in the incoming list.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	[PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input"}, 
			new string[] {"Ch1 Output", "Ch2 Output"})]
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Stereo.No Ext Detector Input")] 
	[AlgFriendlyName("RMS Stereo (Post Gain)")]
	[PinsAttribute(2,2)]
	[Serializable]
	public class RMSPostGainStereo: BaseSharcAlgorithm, ICompressorAlg, ISharcDSP, ISharc46xDSP
	{
		// Number of table entries, read from rarr elements 1 to 34 and placed after the
		// coefficients and the four scalar settings.
		private uint TableSize
		{get{return 34;}}

		/// <summary>
		/// Read or modify the size of the State memory (overidden here)
		/// </summary>
		public override long SizeState32Mem
		{
			get{return 6;}
		}

		/// <summary>
		/// Read or modify the size of the State memory (overidden here)
		/// </summary>
		public override long SizeState48Mem
		{
			get{return 0;}
		}


		/// <summary>
		/// Read or modify the size of the Parameter memory (overidden here)
		/// </summary>
		public override long SizeParamMem
		{
			// 5 coefficients + 34 table entries + 4 scalars = 43 words: release at 0, coefficients
			// at 1–5, attack at 6, averaging time at 7, output gain at 8, table at 9–42.
			get{return logcoeffs.Length + TableSize + 4;}
		}

		/// <summary>
		/// Read or modify the size of the Circular data memory (overidden here)
		/// </summary>
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}

		/// <summary>
		/// Read or modify the size of the Circular data memory (overidden here)
		/// </summary>
		public override long SizeCirc48Mem
		{
			get{return 0;}
		}  

		// While true, the next ReceiveData also writes the log coefficients, then clears this flag
		// so they are sent only once per SetParamFlags call.
		bool PackAllParams;
		/// <summary>
		/// Constructor
		/// </summary>
		public RMSPostGainStereo()
		{
			// The serialization constructor sets the same five values; SizeParamMem and every
			// address in ReceiveData depend on this length.
			logcoeffs = new double[5] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		/// <summary>
		/// Constructor to enable serialization
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public RMSPostGainStereo(SerializationInfo info, StreamingContext context)
			:base(info,context)
		{
			logcoeffs = new double[5] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}


		/// <summary>
		/// Here the Processor resources are reserved if required.
		/// </summary>
		/// <returns>Return false if reservation does not occur</returns>
		public override bool ReserveResources(int b)
		{
			return true;
		}

		public override void ReturnResources()
		{
		}

		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		double[] logcoeffs;
		FloatPackage[] packarr;
		FixInt32Package pack;

		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;
		
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
				// Any failure, such as an element of rarr that is not a boxed double, is replaced
				// by an ArgumentOutOfRangeException.
				try{
					if (PackAllParams)
					{
						logpack = new FloatArrayPackage(this, base.Dsp, Text+".data2", logcoeffs.Length);
						logpack.FriendlyName = "Main Coefficients";
						logpack.mode = 1;
						logpack.address = 1;
						logpack.DoubleValues = logcoeffs;
					
						Dsp.Write(logpack);
						PackAllParams = false;
					}

						tabpack = new FloatArrayPackage(this, base.Dsp, Text+".dbval", (int)TableSize);
						tabpack.FriendlyName = "Dynamic Range Compression Table";
						tabpack.mode = 1;
						tabpack.address = (uint)(logcoeffs.Length+4);
						// Copies rarr elements 1 through 34; element 0 is never read here.
						tabpack.DoubleValues = (double[])rarr.GetRange(1,(int)TableSize).ToArray(typeof(double));
						Dsp.Write(tabpack);
					
					packarr = new FloatPackage[3];


					// Turns rarr[40] into a per-sample factor, e.g. 20 at FS 48000 gives
					// 10^(20/480000) ≈ 1.0000959, so a ≈ 0.0000959; the tiny offset avoids
					// dividing by zero when FS is 0.
					double a = 1.0 - Math.Pow(10.0, (double)rarr[40] / (10 * (FS+0.000001)));
					a = Math.Abs(a);
					packarr[0] = new FloatPackage(this,base.Dsp, Text+".release", -1,"Release Time (dB/Sec)");
					packarr[0].mode = 1;
					packarr[0].address = 0;
					packarr[0].DoubleValue = a;

					// Converts dB to linear amplitude: 6 dB gives about 1.995.
					double b= Math.Pow(10.0, (double)rarr[41] / 20);
					packarr[1] = new FloatPackage(this,Dsp, Text+".const", -1,"Output Control");
					packarr[1].mode = 1;
					packarr[1].address = (uint)(logcoeffs.Length+3);
					packarr[1].DoubleValue = b;

					double c = (double)rarr[43] / (FS+0.000001);
					packarr[2] = new FloatPackage(this,Dsp, Text+".att", -1,".att");
					packarr[2].mode = 1;
					packarr[2].address = (uint)(logcoeffs.Length+1);
					packarr[2].DoubleValue = c;
	
					Dsp.Write(packarr);	

					// Converts milliseconds to a whole sample count: 10 ms at 48000 Hz gives 480,
					// and the int cast drops any fraction.
					double d = (int)((double)FS * (double)rarr[42] / 1000.0);
					pack = new FixInt32Package(this,Dsp, Text+".avgtime", 32, 0, -1,"Averager Avg Time");
					pack.mode = 1;
					pack.address = (uint)(logcoeffs.Length+2);
					pack.DoubleValue = d;
					Dsp.Write(pack);		
				}
				catch{throw new ArgumentOutOfRangeException("","Error writing to DSP.");}

			}
		}
}
