/*
 * Defines a mono RMS level-detector block that reports its processor memory needs, writes its
 * parameters into parameter memory, and emits assembly text lines for each input pin. After
 * SetParamFlags, the next ReceiveData writes the log coefficients once, and every ReceiveData call
 * rewrites the lookup table, attack, release and hold values. Parameter memory holds the attack at
 * word 0, the log coefficients at words 1 to 5, the release at 6, the hold at 7 and the table at 8
 * to 41.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Analog;
using Analog.BaseLib.Pin;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for RMSNoGainMono.
	/// </summary>
	[Serializable]
	[Pins(1,1),PinNameAtt(new string[] { "Input" }, new string[] {"Output"}),AlgFriendlyName("RMS Mono (No Post Gain)")]
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.No Ext Detector Input")]
	public class RMSNoGainMono: BaseSharcAlgorithm, RALDARENCtrls.ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared once ReceiveData has written the log coefficients, so
		// they go out only once per request.
		private bool PackAllParams;

		private double [] logcoeffs = new double[] { 0.86858896,
			1.0857362,
			1.4476482666666666,
			2.1714724,
			4.3429448 };

		uint TableSize {get{return 34;}}

		private FloatPackage [] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;


		public RMSNoGainMono()
		{
		}

		public RMSNoGainMono(SerializationInfo info, StreamingContext context)
			: base(info,context) { }

		#region Memory requirements
		public override long SizeState32Mem {get{return 0 + 3;}}
		public override long SizeState48Mem {get{return 0 + 0;}}
		// 5 coefficients plus 34 table entries plus attack, release and hold gives 42 words,
		// matching the addresses used in ReceiveData.
		public override long SizeParamMem {get{return logcoeffs.Length + TableSize + 3;}}
		public override long SizeCirc32Mem {get{return 0 + 0;}}
		public override long SizeCirc48Mem {get{return 0 + 0;}}
		#endregion

		#region Resource methods
	
		public override bool ReserveResources(int b)
		{
			return true;
		}

		public override void ReturnResources() { }

		#endregion

		public override void SetParamFlags()
		{
			this.PackAllParams = true;
		}

		// Reads rarr entries 1 to 34 for the table, 40 for attack, 41 for hold and 42 for release;
		// each cast needs a boxed double there.
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try 
			{
				if(PackAllParams == true) 
				{
					logpack = new FloatArrayPackage(this, Dsp, Text + ":logcoeffs", logcoeffs.Length);
					logpack.FriendlyName = "Log Coefficients";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);
					PackAllParams = false;
				}


				// Rewritten on every call, unlike the log coefficients.
				tabpack = new FloatArrayPackage(this, Dsp, Text + ":ROMTable", (int)TableSize);
				tabpack.FriendlyName = "RMS ROM Lookup Table";
				tabpack.mode = 1;
				// Starts at word 8, just past the coefficients at 1 to 5 and the release and hold
				// words at 6 and 7.
				tabpack.address = (uint)logcoeffs.Length + 3;
				tabpack.DoubleValues = (double [])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double));
				Dsp.Write(tabpack);

				packarr = new FloatPackage[2];
	
				// Adding 0.000001 to FS keeps the divisor nonzero when FS is 0.
				double attack = 1.00 - Math.Pow(10.0,((double)rarr[40]/(10.0*(FS+0.000001))));
				attack	= Math.Abs(attack);
				packarr[0] = new FloatPackage(this, Dsp, Text + ":ALPHA",-1,"Attack Coefficient");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = attack;

				// Stored at word 6, right after the last log coefficient.
				double release = (((double)rarr[42]/(FS + 0.000001)));
				packarr[1] = new FloatPackage(this, Dsp, Text + ":RELEASE",-1,"Release Coefficient");
				packarr[1].mode = 1;
				packarr[1].address = (uint)logcoeffs.Length + 1;
				packarr[1].DoubleValue = release;

				Dsp.Write(packarr);

				// Converts milliseconds to whole samples: with FS 48000 and rarr[41] of 10, hold
				// is 480.
				double hold = (int)((FS * (double)(rarr[41]))/1000.0);
				pack = new FixInt32Package(this, Dsp, Text + ":HoldOff", 32,0,-1,"HoldOff Samples");
				pack.mode = 1;
				pack.address = (uint)logcoeffs.Length + 2;
				pack.DoubleValue = hold;

				Dsp.Write(pack);
			} 
			catch
			{
				// Every failure becomes this exception, including a short rarr or an entry that is
				// not a double.
				throw new ArgumentOutOfRangeException("","Attack or release time is too small");
			}
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList al = new ArrayList();

				// Only input pins emit lines, so the text repeats once per input pin.
				for(int n=0;n<PinCount;n++)
				{
					if((Pins[n] as BasePin).Direction != BasePin.PinDirection.Input)
						continue;

					al.Add(".var " + (Pins[n] as BasePin).Name + ";");
					al.Add(" ");
					al.Add("//");
					al.Add("Audio");
					al.Add(" ");
					al.Add("Block");
					al.Add(" ");
					al.Add("for");
					al.Add(" ");
					al.Add("channel");

					al.Add(".var _logcoeffs[" + logcoeffs.Length + "] = RMS"+this.Text+"_logcoeffs;");
					al.Add(".section/dm seg_dmda;");
					al.Add(this.Text + "_ROMtable:");
					
					al.Add(".section/pm seg_pmem_tables;");
					al.Add(".section/pm seg_pmco;");
		
					al.Add("read_srd_var_f:");
					al.Add("DM(second_index) = i4;");
					al.Add("DM(second_s_addr) = s4;");
					al.Add("AX0 = DM(first_index);");
					al.Add("AY1 = -1;");
					al.Add("SI = addr;");
					al.Add("CALL _FLOAT;");

					al.Add("_retint:");
					al.Add("i4 = DM(second_index);");
					al.Add("s4 = DM(second_s_addr);");
					al.Add("RTS;");

					al.Add(".var coeffs_exp;");
					al.Add(".section/pm seg_pmco;");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					// The table size is emitted as a bare line among the blank ones.
					al.Add("" + TableSize.ToString() + "");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
					al.Add("");
				}

				return al;
			}
		}

	}
}
