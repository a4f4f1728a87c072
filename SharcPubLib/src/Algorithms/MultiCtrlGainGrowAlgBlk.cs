/*
 * Emits the assembly text for the block form of the multi-control gain. It has no parameter writes
 * of its own, and its Code list depends only on the instance name, repeat count, block size and
 * DSP type.
 */
using Analog.BaseLib.Algorithm;
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for MultiCtrlGainGrowAlgBlk.
	/// </summary>
	[Serializable()]
	[AlgFriendlyName("Multi Ctrl Gain (Clickless RC Slew) Grow (Block)")]
	public class MultiCtrlGainGrowAlgBlk : MultiCtrlGainGrowAlg, IBlockAlg
	{
		/// <summary>
		/// Constuctor
		/// </summary>
		public MultiCtrlGainGrowAlgBlk()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public MultiCtrlGainGrowAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) 
		{ 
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
				// The outer loop runs RepCount times under the instance name.
				arr.Add("do<repcountlp, 1, " + RepCount.ToString() + ", " + Text + ">;");
				arr.Add("float<24,0,R> = clr;");
				arr.Add("fract<7.17> = add (mr1 lshift 11, 2.38418579102e-007) clear (0);");
				arr.Add("fract<7.16> = add (mr0 lshift 11, 4.76837158204e-007) clear (0);");
				arr.Add("float<24,7> = mr0 * mr1 (ss);");
				arr.Add("float<16,15> = clr;");
				arr.Add("float<24,7> = mr0 * fr0 (ss);");
				arr.Add("float<16,15> = fr0;");
				arr.Add("fract<7.16> = add (fr0 lshift 11, 4.76837158204e-007) clear (0);");

				//Sign extension
				arr.Add("float<24,7,R> = 0xffffff && float<24,7,R>;");

				arr.Add(".PASSADDR fl_2_fx_32_t, 0;");
				arr.Add("float<26,7,R> = mr0;");
				arr.Add("float<26,7,R> = mr1 * mr0 (ss);");
				arr.Add("#ifdef SHARC46x");
				arr.Add(".SECTION/DM sm_algorithms;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = clr;");
				arr.Add(".PASSADDR fl_2_fx_23_t, 0;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = fr0;");
				// Inner loop count is BlockSize halved with integer division, e.g. 128 gives 64.
				arr.Add("do<repcountlp, 1, " + (BlockSize / 2).ToString() + ", " + Text + "_pack>;");
				arr.Add("float<36,7,R> = mr1;");
				arr.Add("float<36,7,R> = mr2;");
				arr.Add(Text + " = mr1;");
				arr.Add("#endif");
				arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				// The same rounding line is always emitted just above; for an ISharc46xDSP it
				// appears twice.
				if(Dsp is ISharc46xDSP) arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				arr.Add(Text + " = mr0;");
				// The offset scales with twice the repeat count rather than the pin count, e.g.
				// RepCount 3 gives -6.
				arr.Add("float<26,-1,R> = mr1 * dm(I6, " + (-2 * RepCount).ToString() + ") (ss);");
				return arr; 
			}
		}
	}
}
