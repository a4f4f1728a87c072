/*
 * Supplies the block version of the dB-controlled external volume control in two parts.
 * ReceiveData writes a ten-entry coefficient table to parameter address 0. It then writes a gain
 * multiplier, computed from the first incoming value, to the address just after the table. Code
 * builds the block loop's assembly lines as text from the instance name, repeat count, block size
 * and pin count. Both writes share one parameter space, so the multiplier's address follows from
 * the table length.
 */
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for ExtVolCtrlAlgdBCtrlBlk
	/// </summary>
	[Serializable()]
	[AlgFriendlyName("Ext Vol Control dB Control (Block)")]
	[TreeToolBoxAtt("Adjustable Gain.Ext Control.Clickless SW Slew (dB Control Input)")]
	public class ExtVolCtrlAlgdBCtrlBlk : ExtVolCtrlAlg, IBlockAlg
	{
		/// <summary>
		/// Holds the reciprocals 1/1 to 1/10; both constructors rebuild it, so it never comes from
		/// serialized data.
		/// </summary>
		private double[] expcoeffs;
		private FloatArrayPackage exppack;
		private FloatPackage pack;
		/// <summary>
		/// Eleven words: ten table entries at addresses 0 to 9, plus the multiplier at address 10.
		/// </summary>
		public override long SizeParamMem { 
			get { return 11; } }
		public override long SizeState32Mem { 
			get { return 1; } }
		/// <summary>
		/// Constructor
		/// </summary>
		public ExtVolCtrlAlgdBCtrlBlk()
		{
			expcoeffs = new double[] {1.0, 1.0 / 2, 1.0 / 3, 1.0 / 4, 1.0 / 5, 1.0 / 6, 1.0 / 7, 1.0 / 8, 1.0 / 9, 1.0 / 10} ;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public ExtVolCtrlAlgdBCtrlBlk(SerializationInfo info, StreamingContext context) : base(info, context) { 
			// Rebuilding the table here as well means a deserialized instance has all ten
			// coefficients when ReceiveData runs.
			expcoeffs = new double[] {1.0, 1.0 / 2, 1.0 / 3, 1.0 / 4, 1.0 / 5, 1.0 / 6, 1.0 / 7, 1.0 / 8, 1.0 / 9, 1.0 / 10} ;
		}
		/// <summary>
		/// Receive Data
		/// </summary>
		/// <param name="dataarr"></param>
		/// <param name="repcount"></param>
		public override void ReceiveData(ArrayList dataarr, int repcount) { 
			// An empty list or a first element that is not a boxed double throws after the table
			// is already written; the exception goes on to the caller, and the multiplier keeps its earlier value.
			try
			{
				// The table is sent again on every call, before the multiplier.
				exppack = new FloatArrayPackage(this, Dsp, Text + "_exppack", expcoeffs.Length);
				exppack.FriendlyName = "exppack";
				exppack.mode = 1;
				exppack.address = 0;
				exppack.DoubleValues = expcoeffs;
				Dsp.Write(exppack);

				//The first variable of dataarr is Vol_dB
				double volumeDb = (double)dataarr[0];

				// For example, volumeDb 1 gives 0.5, 0 gives 1 and -2 gives 4.
				double gainMultiplier = Math.Pow(2.0, -volumeDb);

				//Send the VolMult parameter to the DSP
				pack = new Analog.BaseLib.IC.FloatPackage(this, Dsp, Text + "_pack", -1, "_pack");
				pack.DoubleValue = gainMultiplier;
				pack.mode = 1;
				// Address 10, the word just after table entries 0 to 9.
				pack.address = (uint)expcoeffs.Length;
				Dsp.Write(pack);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Code
		/// </summary>
		public override ArrayList Code
		{
			get 
			{ 
				ArrayList arr; 

				arr = new ArrayList();
				arr.Add(".SECTION/DM sm_algorithms;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = clr;");
				arr.Add("float<24,7>:input = 0.0;");
				arr.Add("float<24,7>:output;");
				arr.Add("output = add(input, 0.0);");
				arr.Add("float<17,1,R>:exppack;");
				// The index is the last table position, 9.
				arr.Add("float<17,1,R> = exppack[" + (expcoeffs.Length - 1).ToString() + ", " + Text + "];");
				arr.Add("float<26,7,R> = cntr;");
				arr.Add(Text + " = mr2;");
				arr.Add("float<10.0,1.0> = 8.0;");
				arr.Add("fract<7.16> = add (mr0 lshift 11, 4.76837158204e-007) clear (0);");
				arr.Add("float<24,7> = mr0 * mr1 (ss);");
				arr.Add(".PASSADDR flt_to_fix_trunc, 0;");
				arr.Add("float<24,7> = mr0 * fr0 (ss);");
				arr.Add(" .PASSADDR flt_to_fix32_1, 0;");
				arr.Add("fract<7.16> = add (fr0 lshift 11, 4.76837158204e-007) clear (0);");
				arr.Add("float<24,7,R> = 0xffffff && float<24,7,R>;");
				arr.Add(".PASSADDR fl_2_fx_32_t, 0;");
				arr.Add("float<26,7,R> = mr0;");
				arr.Add("float<26,7,R> = mr1 * mr0 (ss);");
				arr.Add("#ifdef SHARC46x");
				// Added only for a DSP implementing ISharc46xDSP, while the surrounding #ifdef
				// text is always emitted, so the list length depends on the DSP type.
				if(Dsp is ISharc46xDSP) arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				arr.Add("do<repcountlp, 1, " + RepCount.ToString() + ", " + Text + ">;");
				arr.Add("float<24,7,R> = PASS clr;");
				arr.Add(".SECTION/DM sm_algorithms;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = clr;");
				arr.Add(".PASSADDR fl_2_fx_23_t, 0;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = fr0;");
				// Integer halving: BlockSize 64 gives 32, and 65 also gives 32.
				arr.Add("do<repcountlp, 1, " + (BlockSize / 2).ToString() + ", " + Text + "_pack>;");
				arr.Add("float<36,7,R> = mr1;");
				arr.Add("float<36,7,R> = mr2;");
				arr.Add(Text + " = mr1;");
				arr.Add(Text + ".add32 = mr1;");
				arr.Add("#endif");
				// The offset is the negated pin count, for example -2 for two pins.
				arr.Add("float<26,-1,R> = mr1 * dm(I6, " + (-1 * PinCount).ToString() + ") (ss);");
				if(Dsp is ISharc46xDSP) arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				arr.Add(".ENDSEG;");
				return arr; 
			}
		}
	}
}
