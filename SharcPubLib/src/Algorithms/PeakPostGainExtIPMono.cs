/*
 * Implements a mono peak compressor module whose second input carries the detector level, exposing
 * two inputs and one output to the design tool. ReceiveData converts the incoming parameter list
 * into packages written into one parameter block: five gain coefficients at address 0, alpha at 5,
 * L at 6, latchctrl at 7 and the 34-entry table from 8, which is the 42 words SizeParamMem
 * reports. The coefficients are only sent after SetParamFlags has requested them, while the table
 * and timing values are rewritten on every call. Code emits the processor assembly, adding the
 * detector routine for each control input.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

using SharcPubLib;

namespace SharcPubLib
{
	[Serializable(), TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Mono.Ext Detector Input"),
	AlgFriendlyName("Peak Mono Ext Input (Post Gain)"),
	PinNameAtt(new string[] { "Input", "Peak Control Input" }, new string[] { "Output" }),
	PinsAttribute(2, 1)]
	public class PeakPostGainExtIPMono : BaseSharcAlgorithm, RALDARENCtrls.IPeakingComp
	{
		// Set by SetParamFlags and cleared once the coefficient package is written, so a later
		// ReceiveData resends only the table and timing values.
		private bool PackAllParams;
		private double[] logcoeffs;
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		public PeakPostGainExtIPMono()
		{
			// Both constructors must fill this array because the serialization constructor does
			// not chain to the default one, and the parameter size and every package address
			// depend on its Length.
			logcoeffs = new double[5] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		public PeakPostGainExtIPMono(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[5] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}
		#region ISharcDSP Members

		/// <summary>
		/// SHARC COMPATIBLE.
		/// </summary>
		public override long SizeState32Mem { get { return 2; } }

		/// <summary>
		/// SHARC COMPATIBLE.
		/// </summary>
		public override long SizeState48Mem { get { return 0; } }

		/// <summary>
		/// SHARC COMPATIBLE.
		/// </summary>
		public override long SizeParamMem { get { return (uint) (logcoeffs.Length + TableSize + 3); } }

		/// <summary>
		/// SHARC COMPATIBLE.
		/// </summary>
		public override long SizeCirc32Mem { get { return 0; } }

		/// <summary>
		/// SHARC COMPATIBLE.
		/// </summary>
		public override long SizeCirc48Mem { get { return 0; } }

		#endregion

		#region ISharc46xDSP Members

		// 33 table entries taken from rarr[0..32] plus one trailing zero.
		private uint TableSize{ get{ return 34; } }

		/// <summary>
		/// Memory for state packages. SHARC COMPATIBLE.
		/// </summary>
		/// <returns>Success of operation.</returns>
		public override bool ReserveResources(int b) { return true; }

		/// <summary>
		/// Return resources. SHARC COMPATIBLE.
		/// </summary>
		public override void ReturnResources() { }

		/// <summary>
		/// Make pins to appear on dsp image. SHARC COMPATIBLE.
		/// </summary>
		/// <returns></returns>
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// A pin made while PinCount is 1 is forced to carry control data, and Code emits the
			// detector routine only for control inputs.
			if (this.PinCount == 1) data = BasePin.PinData.Control;
			return base.MakePin(dir, signal, data);
		}

		/// <summary>
		/// Set parameter values only. SHARC COMPATIBLE.
		/// </summary>
		public override void SetParamFlags() { PackAllParams = true; }

		/// <summary>
		/// Set local parameter values here and create DSP packages. SHARC COMPATIBLE.
		/// </summary>
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// Any failure, such as rarr holding fewer than 36 items or an item that is not a boxed
			// double, is rethrown as ArgumentOutOfRangeException.
			try 
			{
				// params initilization/transfer
				if (PackAllParams)
				{
					// Coefficients go at the start of the parameter block, ahead of the three
					// timing words.
					logpack = new FloatArrayPackage(this, Dsp, Text+".logcoeffs", logcoeffs.Length);
					logpack.FriendlyName = "gain coeffs";
					logpack.mode = 1;
					logpack.address = 0;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);

					PackAllParams = false;
				}

				// tables & params
				double[] tabarr = new double[TableSize];
				// Unboxing with (double) needs each item to be boxed as a double, so a boxed int
				// throws and reaches the catch.
				for (int i = 0; i < TableSize-1; i++) tabarr[i] = (double)rarr[i];
				tabarr[TableSize-1] = 0;		// zero for linear interpolation at end of table
				tabpack = new FloatArrayPackage(this, Dsp, Text+".tabarr", (int)TableSize);
				tabpack.FriendlyName = "table (dB to multiply coeff)";
				tabpack.mode = 1;
				// With five coefficients this is address 8, just past alpha (5), L (6) and
				// latchctrl (7).
				tabpack.address = (uint) (logcoeffs.Length + 3);
				tabpack.DoubleValues = tabarr;
				Dsp.Write(tabpack);

				packarr = new FloatPackage[2];

				// Converts dB to a linear factor, for example rarr[33] = -6 gives 10^(-0.3) ≈
				// 0.501.
				double latchctrl = Math.Pow(10, (double)rarr[33]/20);
				packarr[0] = new FloatPackage(this, Dsp, Text+".latchctrl", -1, "gain");
				packarr[0].mode = 1;
				packarr[0].address = (uint) (logcoeffs.Length + 2);
				packarr[0].DoubleValue = latchctrl;

				// The 1e-6 keeps the division finite when FS is zero. With FS = 48000 and rarr[35]
				// = 48, alpha ≈ 0.001.
				double alpha = (double) rarr[35]/(FS+1e-6);
				packarr[1] = new FloatPackage(this, Dsp, Text+".alpha", -1, ".alpha");
				packarr[1].mode = 1;
				packarr[1].address = (uint) logcoeffs.Length;
				packarr[1].DoubleValue = alpha;

				Dsp.Write(packarr);

				// Converts milliseconds to samples and truncates toward zero, so FS = 48000 and
				// rarr[34] = 10 gives L = 480.
				int L = (int) (FS*(double) rarr[34]/1000);
				pack = new FixInt32Package(this, Dsp, Text+".L", 32, 0, -1, ".L");
				pack.mode = 1;
				pack.address = (uint) (logcoeffs.Length + 1);
				pack.DoubleValue = L;
				Dsp.Write(pack);
			}
			catch { throw new ArgumentOutOfRangeException("", "Cannot find params to make tabarr or downsample ratio has changed since declaration of algorithm"); }
		}

		/// <summary>
		/// This contains the dsp-code to be inserted into the image.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
				// Output pins add no lines. Audio inputs add only an external declaration.
				for(int i = 0; i < this.PinCount; i++)
				{
					// === Creating ports for inputs ===
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Audio)
					{
						code.Add(".EXTERN " + (Pins[i] as BasePin).Name + ";");
					}

					// The control input gets its external declaration plus the variables, the
					// logcoeffs and tabarr declarations and the routines that read them.
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Control)
					{
						code.Add(".EXTERN " + (Pins[i] as BasePin).Name + ";");

						code.Add(".VAR/DM/RAM/NW " + Text + "_level2log;");
						code.Add(".VAR/DM/RAM/NW " + Text + "_lin;");
						code.Add(".VAR/DM/RAM/NW " + Text + "_log;");
						code.Add(".VAR/DM/RAM/NW " + Text + "_x;");
						code.Add(".VAR/DM/RAM/NW " + Text + "_y;");
						code.Add(".VAR/DM/RAM/NW " + Text + "_latchctrl;");
						// The declared length follows logcoeffs.Length, so it matches the
						// coefficient package written at address 0.
						code.Add(".VAR/PM " + Text + "_logcoeffs[" + logcoeffs.Length + "]; // " + Text + ".logcoeffs");
						code.Add(".section/pm seg_pmco;");
						// The entry label is prefixed with the module's Text, so each instance
						// gets its own label.
						code.Add(Text + "_out:");
						code.Add("	call " + Text + "_p_universal_dBlinear;");
						code.Add("	rn=r4+" + Text + "_latchctrl;");
						code.Add(".SECTION/PM/RAM seg_main;");
						code.Add(Text + "_p_universal_dBlinear:");
						code.Add("	ax1=180;");
						code.Add("	af=fix rn by ax1;");
						code.Add("	modify(i4, -1);");
						code.Add("	r0=r4;");
						code.Add("	ay1=dm(i4,m3);				// tabarr[i]");
						code.Add("	ay0=dm(i4,m3);				// tabarr[i+1]");
						code.Add("	af=pass r0, r12=fix mr0;");
						code.Add("	mr1=r12*ax1(ss);");
						code.Add("	mf=40;");
						code.Add("	r12=abs r12;");
						code.Add("	modify(i0, l0);");
						code.Add("	dm(i0, m0)=r12;");
						code.Add("	r4=dm(i0,m3);");
						code.Add("	b9=r12;");
						code.Add("	rts;");
						code.Add(Text + "_GAIN_IN:");
						code.Add("	b3=r3;");
						code.Add("	m6=1;");
						// Sized with TableSize so the declaration matches the 34-word table
						// package.
						code.Add(".VAR/PM/RAM " + Text + "_tabarr[" + TableSize + "];");
						code.Add("	f6=0, f1=pass b3;");
						code.Add("	af=abs a3;");
						code.Add("	ar=af, f0=pass a3;");
						code.Add("	f1=abs f0;");
						code.Add("	jump " + Text + "_finish;");
						code.Add(Text + "_finish:");
						code.Add("	nop;");
					}
				}

				return code;
			}
		}

		#endregion
	}
}
