/*
 * Converts user settings for an RMS compressor with an external control input into processor
 * parameter writes and generated C source. ReceiveData takes a list of values and converts attack,
 * release and hold using the sample rate FS. It writes them, together with a fixed set of log
 * coefficients and a 34-entry gain table, into one parameter block whose addresses follow a C
 * structure, and the size properties must agree with that layout. SetParamFlags must be called
 * before ReceiveData for the coefficients to be written. The Code property emits C declarations
 * for each input pin according to its data type.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// Part
	///	***********
	///	Description
	///	***********
	/// RMS with external detector, no post gain
	/// </summary>
	/// 
	[Serializable]
	[PinsAttribute(2, 1)]	// 2 inputs, 1 output
	// TreeToolboxPath
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.N-Channel.Ext Detector Input")]
	// Friendly Name
	[AlgFriendlyName("RMS N-Channel Ext Input (No Post Gain)")]
	// Pin Names
	[PinNameAtt(new string[] { "RMS Control Input", "Input" }, new string[] { "Output" })]

	public class RMSNoGainExtIP : BaseSharcAlgorithm, INChannelCompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared once the log coefficients have been written, so they
		// are sent once per request.
		protected bool PackAllParams = false;
		protected double[] logcoeffs;
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		// Number of gain-table entries; ReceiveData reads this many values from the list starting
		// at index 0.
		protected uint TableSize
		{
			get { return 34; }
		}

		public override long SizeState32Mem
		{
			get { return 3; }
		}

		public override long SizeState48Mem
		{
			get { return 0; }
		}

		// Matches the packing layout: attack at 0, the five log coefficients at 1 to 5, release at
		// 6, hold at 7 and the table at 8 to 41, giving 5 + 34 + 3 = 42 words.
		public override long SizeParamMem
		{
			get { return logcoeffs.Length + TableSize + 3; }
		}

		public override long SizeCirc32Mem
		{
			get { return 0; }
		}

		public override long SizeCirc48Mem
		{
			get { return 0; }
		}

		public RMSNoGainExtIP() : base()
		{
			// Both constructors fill this array because the deserializing constructor does not run
			// the default one; its length also sets the addresses used in ReceiveData.
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		public RMSNoGainExtIP(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// Nothing is reserved, so this always succeeds and ReturnResources has nothing to release.
		public override bool ReserveResources(int b)
		{
		  return true;
		}

		public override void ReturnResources()
		{
		}

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
		  // The first pin created is forced to float data whatever was requested; later pins keep
		  // the requested type.
		  if (this.PinCount == 0)
		    data = BasePin.PinData.float_data;
		  return base.MakePin(dir, signal, data);
		}

		public override long InputPinCount
		{
			get
			{
				// With a repetition count above zero, only one input is reported.
				if (RepCount == 0) return base.InputPinCount;
				return 1;
			}
		}

		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			#region ds package packing
			try
			{
				if (PackAllParams) // MUST be the first package packed
				{
					logpack = new FloatArrayPackage(this, Dsp, Text + "Coefficients", logcoeffs.Length);
					logpack.FriendlyName = "Log2 Coeff";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);
					PackAllParams = false;
				}

				// In state attack and release taken care.
				packarr = new FloatPackage[2];

				// Example: with rarr[34] = -10 and FS = 48000, the exponent is about -2.08e-5, the
				// power is about 0.999952 and attack is about 4.8e-5. The tiny term added to FS
				// keeps the divisor nonzero, and Math.Abs keeps the result positive when the value
				// is positive.
				double attack = 1 - Math.Pow(10, (double)rarr[34] / (10.0 * (FS + 1e-06)));
				attack = Math.Abs(attack);
				packarr[0] = new FloatPackage(this, Dsp, Text + "Attack", -1, "Attack");
				packarr[0].mode = 1;
				packarr[0].address = 0; //Packing should follow the C structure from address 0.
				packarr[0].DoubleValue = attack;

				// Release is the value at index 36 divided by the sample rate, so 2 at 48000 gives
				// about 4.17e-5.
				double release = (double)rarr[36] / (FS + 1e-06);
				packarr[1] = new FloatPackage(this, Dsp, Text + "Release", -1, "Release");
				packarr[1].mode = 1;
				packarr[1].address = (uint)logcoeffs.Length + 1; //Packing should follow the C structure.
				packarr[1].DoubleValue = release;

				// Packages are built on every call but are only written to the processor when
				// repcount is zero.
				if (repcount == 0)
					Dsp.Write(packarr);

				// Hold in samples is FS times the value at index 35 over 1000, truncated toward
				// zero, so 10 at 48000 gives 480.
				int hold = (int)(FS * (double)rarr[35] / 1000.0);
				pack = new FixInt32Package(this, Dsp, Text + "Hold", 32, 0, -1, "Hold");
				pack.mode = 1;
				pack.address = (uint)logcoeffs.Length + 2; //Packing should follow the C structure.
				pack.DoubleValue = hold;
				if (repcount == 0)
					Dsp.Write(pack);

				tabpack = new FloatArrayPackage(this, Dsp, Text + "Gain Table", (int)TableSize);
				tabpack.FriendlyName = "Gain Table";
				tabpack.mode = 1;
				tabpack.address = (uint)logcoeffs.Length + 3;
				// Copies the 34 entries at indices 0 to 33; a list with fewer than 34 entries, or
				// entries that are not doubles, throws and ends in the catch below.
				tabpack.DoubleValues = (double[])rarr.GetRange(0, (int)TableSize).ToArray(typeof(double));
				if (repcount == 0)
					Dsp.Write(tabpack);
			}
			catch
			{
				// Any failure while building or writing packages is reported as this single
				// exception type with a fixed message.
				throw new ArgumentOutOfRangeException("", "Package writing error!");
			}
			#endregion
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList code;
				
				code = new ArrayList();
				// Walks every pin; only input pins produce output, with a float input giving a
				// full declaration and metadata block and an int input giving a single
				// declaration.
				for (int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input &&
						(Pins[i] as BasePin).Data == BasePin.PinData.float_data)
					{
						code.Add("static float " + (Pins[i] as BasePin).Name + " PM_NO_INIT;");
						code.Add("#ifdef VISUAL_STUDIO_BUILD");
						code.Add("#include <stdlib.h>");
						code.Add("#include <stdio.h>");
						code.Add("#include <stdfix.h>");
						code.Add("#include \"VisualStubs.h\"");
						code.Add("#include \"float_math.h\"");
						code.Add("#else");
						code.Add("#include <math.h>");
						code.Add("#endif");
						// The detector template size comes from the length of the coefficient
						// array, so it matches the parameter layout.
						code.Add("ACDetector<okaddr_ms_recursive_envelope_t, " + logcoeffs.Length.ToString() + "> PM_NO_INIT Z" + Text + ";");
						code.Add("#include \"acb.h\"");
						code.Add(Text + "_f_log_input PM_NO_INIT;");
						code.Add("int attack_ms PM_NO_INIT;");
						code.Add("int release_ms PM_NO_INIT;");
						code.Add("static unsigned __ctrl_wrd PM_NO_INIT;	// One bit only");
						code.Add("static float cntrl_fs PM_NO_INIT;");
						code.Add("ACMAlgDataS1<sInfo_RMS_NGES> PM_NO_INIT s_RMS_NGES;");
						code.Add("");
						code.Add("pALGMETA_BEGIN(RMSNoGainExtIP)");
						code.Add("            .add_param(metaparam(S)PM_INT, attack_ms)");
						code.Add("            .add_param(metaparam(S)PM_INT, release_ms)");
						code.Add("            .add_param(metaparam(S)PM_UNSIGNED, __ctrl_wrd)");
						code.Add("   INTRAM    PM_UNSPECIFIED()");
						code.Add("            .add_intram(metaparam(S)PM_UNSPECIFIED, cntrl_fs)");
						code.Add("            .add_intram(SIZE_F(s_RMS_NGES), s_RMS_NGES)");
						code.Add("   EVENTS    PM_UNSPECIFIED()");
						code.Add("            .add_event(RMSNoGainExtIP_init_alg)");
						code.Add("            .add_event(EVT_FS, RMSNoGainExtIP_set_fs)");
						code.Add("            .add_event(EVT_PROCESS_DATA, RMSNoGainExtIP_Process)");
						code.Add("pALGMETA_END()");
						code.Add("");
						code.Add("void RMSNoGainExtIP_init_alg(ALG_INSTANCE_T  *cpALGInstance) ");
						code.Add("{ ");
						// The table length in the generated source comes from TableSize, so it
						// matches the written gain table.
						code.Add("float gain_table[" + TableSize.ToString() + "] PM_NO_INIT;");
						code.Add("  s_RMS_NGES.cpAlgData = &(cpALGInstance->sInfo_RMS_NGES);  ");
						code.Add("} ");
						code.Add("#undef PM_DATA");
						code.Add("#undef PM_PARAM");
					}
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input &&
						(Pins[i] as BasePin).Data == BasePin.PinData.int_data)
					{
						code.Add("static int " + (Pins[i] as BasePin).Name + " PM_NO_INIT;");
						code.Add("#pragma default_attribute (I:CCODE)");
						code.Add("");
					}
				}

				return code;
			}
		}
	}

	/// <summary>Marks N-channel RMS compressors without gain (RMSNoGainExtIP and RMSNoGainBlk).</summary>
	public interface INChannelCompressorAlgNoGain
	{
	}
}
