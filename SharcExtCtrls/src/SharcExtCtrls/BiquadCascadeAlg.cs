/*
 * The algorithm side of the BiquadCascade cell: the interface its panel handlers call
 * (IBiquadCascade) and the block algorithm that implements it on a SHARC IC. Each repetition owns
 * 42 parameter words: the enable flag, the number of stages in use (2 to 8), then the cell's table
 * of 8 stages x 5 coefficients, each stage b2, b1, b0, a2, a1 as in the Biquad cell. From the
 * cell's list [enable, stages, table length, table values], ReceiveData_userbuf1 writes the table,
 * ReceiveData_uservar1 the enable flag and ReceiveData_uservar2 the stage count. The code copies
 * the input block to the output and, when enabled, runs the first "stages" sections over it in
 * place, keeping two state words per stage.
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
	/// What the BiquadCascade cell hands its algorithm: the list [enable, stages, table length,
	/// table values] and the repetition the panel belongs to.
	/// </summary>
	public interface IBiquadCascade
	{
		/// <summary>The coefficient table changed.</summary>
		void ReceiveData_userbuf1(ArrayList arr, int repcount);
		/// <summary>The Enable box changed.</summary>
		void ReceiveData_uservar1(ArrayList arr, int repcount);
		/// <summary>The stage count changed.</summary>
		void ReceiveData_uservar2(ArrayList arr, int repcount);
	}

	/// <summary>
	/// Up to eight cascaded biquad sections for each repetition, applied to a block of data.
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt("SHARC Audio Toolbox"), AlgFriendlyName("Cascaded biquad filter for a block of data")]
	[PinsAttribute(1, 1), PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
	public class BiquadCascadeAlg : BaseSharcAlgorithm, IBiquadCascade, IBlockAlg, ISharcDSP, ISharc46xDSP
	{
		/// <summary>Stages the table holds.</summary>
		const int MaxStages = 8;
		/// <summary>Parameter words of one repetition: enable, stages, 8 x (b2, b1, b0, a2, a1).</summary>
		const int ParamWords = 2 + 5 * MaxStages;

		public BiquadCascadeAlg()
		{
		}

		public BiquadCascadeAlg(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override long SizeState32Mem { get { return RepCount * 2 * MaxStages; } }
		public override long SizeState48Mem { get { return 0; } }
		public override long SizeParamMem { get { return RepCount * ParamWords; } }
		public override long SizeCirc32Mem { get { return 0; } }
		public override long SizeCirc48Mem { get { return 0; } }

		public override bool ReserveResources(int b)
		{
			return true;
		}

		/// <summary>Writes the table (after enable, stages and length) to the repetition's words 2 to 41.</summary>
		public void ReceiveData_userbuf1(ArrayList arr, int repcount)
		{
			double[] coeffs = new double[Convert.ToInt32(arr[2])];
			for (int i = 0; i < coeffs.Length; i++)
				coeffs[i] = Convert.ToDouble(arr[3 + i]);
			FloatArrayPackage pack = new FloatArrayPackage(this, Dsp, Text + "_coeffs_" + (repcount + 1), coeffs.Length);
			pack.FriendlyName = "Coefficients";
			pack.mode = 1;
			pack.address = (uint)(ParamWords * repcount + 2);
			pack.DoubleValues = coeffs;
			Dsp.Write(pack);
		}

		/// <summary>Writes the enable flag (1 or 0) to the repetition's first word.</summary>
		public void ReceiveData_uservar1(ArrayList arr, int repcount)
		{
			WriteInt(Text + "_enable_" + (repcount + 1), "Enable", ParamWords * repcount, Convert.ToDouble(arr[0]));
		}

		/// <summary>Writes the stage count to the repetition's second word.</summary>
		public void ReceiveData_uservar2(ArrayList arr, int repcount)
		{
			WriteInt(Text + "_stages_" + (repcount + 1), "Stages", ParamWords * repcount + 1, Convert.ToDouble(arr[1]));
		}

		private void WriteInt(string name, string friendlyName, int address, double value)
		{
			FixInt32Package pack = new FixInt32Package(this, Dsp, name, 32, 0, -1, friendlyName);
			pack.mode = Analog.BaseLib.Parse.ParseValue.numModes.INT_MODE;
			pack.address = (uint)address;
			pack.DoubleValue = value;
			Dsp.Write(pack);
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
				string input = ((BasePin)Pins[0]).Name, output = ((BasePin)Pins[1]).Name;
				code.Add("/* " + Text + ": cascaded biquads for a block; per stage y = b0*x + s1, s1 = b1*x + a1*y + s2, s2 = b2*x + a2*y */");
				code.Add("I1 = " + input + "; I2 = " + output + ";");
				code.Add("LCNTR = BLOCK_SIZE, DO " + Text + "_copy UNTIL LCE;");
				code.Add("   F0 = DM(I1, M6);");
				code.Add(Text + "_copy: DM(I2, M6) = F0;");
				for (int r = 0; r < RepCount; r++)
				{
					string sfx = "_" + (r + 1);
					code.Add("I4 = " + Text + "_param + " + ParamWords * r + ";");
					code.Add("R0 = DM(I4, M6);              /* enable */");
					code.Add("R1 = DM(I4, M6);              /* stages */");
					code.Add("R0 = PASS R0;");
					code.Add("IF EQ JUMP " + Text + "_skip" + sfx + ";");
					code.Add("I5 = " + Text + "_state + " + 2 * MaxStages * r + ";");
					code.Add("LCNTR = R1, DO " + Text + "_stage" + sfx + " UNTIL LCE;");
					code.Add("   F8 = DM(I4, M6); F9 = DM(I4, M6); F10 = DM(I4, M6);   /* b2 b1 b0 */");
					code.Add("   F11 = DM(I4, M6); F12 = DM(I4, M6);                 /* a2 a1 */");
					code.Add("   F2 = DM(0, I5); F3 = DM(1, I5);                     /* s1 s2 */");
					code.Add("   I2 = " + output + ";");
					code.Add("   LCNTR = BLOCK_SIZE, DO " + Text + "_loop" + sfx + " UNTIL LCE;");
					code.Add("      F0 = DM(0, I2);");
					code.Add("      F4 = F10 * F0; F1 = F4 + F2;");
					code.Add("      F4 = F9 * F0; F5 = F12 * F1; F2 = F4 + F5; F2 = F2 + F3;");
					code.Add("      F4 = F8 * F0; F5 = F11 * F1; F3 = F4 + F5;");
					code.Add(Text + "_loop" + sfx + ": DM(I2, M6) = F1;");
					code.Add("   DM(I5, M6) = F2;");
					code.Add(Text + "_stage" + sfx + ": DM(I5, M6) = F3;");
					code.Add(Text + "_skip" + sfx + ":");
				}
				return code;
			}
		}
	}
}
