/*
 * The algorithm side of the Biquad cell: the interface its panel handlers call (IBiquad) and the
 * block algorithm that implements it on a SHARC IC. Each repetition owns six parameter words: the
 * enable flag, then the five coefficients in the order of the cell's table, b2, b1, b0, a2, a1
 * (the default table 0, 0, 1, 0, 0 passes the signal through; a1 and a2 are taken as the IC adds
 * them, that is already negated). ReceiveData_userbuf1 writes the coefficients and
 * ReceiveData_uservar1 the enable flag, both from the cell's list [enable, count, coefficients].
 * The code copies the input block to the output and runs each enabled repetition's section over
 * it in place, keeping two state words per repetition.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using SharcPubLib;

namespace SharcExtCtrls
{
	/// <summary>
	/// What the Biquad cell hands its algorithm: the list [enable, count, count coefficients] and
	/// the repetition the panel belongs to.
	/// </summary>
	public interface IBiquad
	{
		/// <summary>The coefficient table changed.</summary>
		void ReceiveData_userbuf1(ArrayList arr, int repcount);
		/// <summary>The Enable box changed.</summary>
		void ReceiveData_uservar1(ArrayList arr, int repcount);
	}

	/// <summary>
	/// One biquad section for each repetition, applied to a block of data.
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt("SHARC Audio Toolbox"), AlgFriendlyName("Biquad for a block of data")]
	[PinsAttribute(1, 1), PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
	public class BiquadAlg : BaseSharcAlgorithm, IBiquad, IBlockAlg, ISharcDSP, ISharc46xDSP
	{
		/// <summary>Parameter words of one repetition: enable, b2, b1, b0, a2, a1.</summary>
		const int ParamWords = 6;

		public BiquadAlg()
		{
		}

		public BiquadAlg(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override long SizeState32Mem { get { return RepCount * 2; } }
		public override long SizeState48Mem { get { return 0; } }
		public override long SizeParamMem { get { return RepCount * ParamWords; } }
		public override long SizeCirc32Mem { get { return 0; } }
		public override long SizeCirc48Mem { get { return 0; } }

		public override bool ReserveResources(int b)
		{
			return true;
		}

		/// <summary>Writes the coefficients of the list (after enable and count) to the repetition's words 1 to 5.</summary>
		public void ReceiveData_userbuf1(ArrayList arr, int repcount)
		{
			double[] coeffs = new double[Convert.ToInt32(arr[1])];
			for (int i = 0; i < coeffs.Length; i++)
				coeffs[i] = Convert.ToDouble(arr[2 + i]);
			FloatArrayPackage pack = new FloatArrayPackage(this, Dsp, Text + "_coeffs_" + (repcount + 1), coeffs.Length);
			pack.FriendlyName = "Coefficients";
			pack.mode = 1;
			pack.address = (uint)(ParamWords * repcount + 1);
			pack.DoubleValues = coeffs;
			Dsp.Write(pack);
		}

		/// <summary>Writes the enable flag (1 or 0) to the repetition's first word.</summary>
		public void ReceiveData_uservar1(ArrayList arr, int repcount)
		{
			FixInt32Package pack = new FixInt32Package(this, Dsp, Text + "_enable_" + (repcount + 1), 32, 0, repcount, "Enable");
			pack.mode = Analog.BaseLib.Parse.ParseValue.numModes.INT_MODE;
			pack.address = (uint)(ParamWords * repcount);
			pack.DoubleValue = Convert.ToDouble(arr[0]);
			Dsp.Write(pack);
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
				string input = ((BasePin)Pins[0]).Name, output = ((BasePin)Pins[1]).Name;
				code.Add("/* " + Text + ": biquad for a block; per section y = b0*x + s1, s1 = b1*x + a1*y + s2, s2 = b2*x + a2*y */");
				code.Add("I1 = " + input + "; I2 = " + output + ";");
				code.Add("LCNTR = BLOCK_SIZE, DO " + Text + "_copy UNTIL LCE;");
				code.Add("   F0 = DM(I1, M6);");
				code.Add(Text + "_copy: DM(I2, M6) = F0;");
				for (int r = 0; r < RepCount; r++)
				{
					string sfx = "_" + (r + 1);
					code.Add("I4 = " + Text + "_param + " + ParamWords * r + ";");
					code.Add("R0 = DM(I4, M6);              /* enable */");
					code.Add("R0 = PASS R0;");
					code.Add("IF EQ JUMP " + Text + "_skip" + sfx + ";");
					code.Add("F8 = DM(I4, M6); F9 = DM(I4, M6); F10 = DM(I4, M6);   /* b2 b1 b0 */");
					code.Add("F11 = DM(I4, M6); F12 = DM(I4, M6);                 /* a2 a1 */");
					code.Add("I5 = " + Text + "_state + " + 2 * r + ";");
					code.Add("F2 = DM(0, I5); F3 = DM(1, I5);                     /* s1 s2 */");
					code.Add("I2 = " + output + ";");
					code.Add("LCNTR = BLOCK_SIZE, DO " + Text + "_loop" + sfx + " UNTIL LCE;");
					code.Add("   F0 = DM(0, I2);");
					code.Add("   F4 = F10 * F0; F1 = F4 + F2;");
					code.Add("   F4 = F9 * F0; F5 = F12 * F1; F2 = F4 + F5; F2 = F2 + F3;");
					code.Add("   F4 = F8 * F0; F5 = F11 * F1; F3 = F4 + F5;");
					code.Add(Text + "_loop" + sfx + ": DM(I2, M6) = F1;");
					code.Add("DM(0, I5) = F2; DM(1, I5) = F3;");
					code.Add(Text + "_skip" + sfx + ":");
				}
				return code;
			}
		}
	}
}
