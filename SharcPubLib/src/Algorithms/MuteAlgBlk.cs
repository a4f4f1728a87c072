/*
 * Emits the assembly text for the block mute without slew. No parameters are written, so the
 * output list depends only on the instance name, repeat count, block size and DSP type.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for MuteAlgBlk.
	/// </summary>
	[Serializable()]
	[AlgFriendlyName("Mute (No Slew - Block)")]
	public class MuteAlgBlk : MuteAlg, IBlockAlg
	{
		/// <summary>
		/// Constuctor
		/// </summary>
		public MuteAlgBlk()
		{
		}
		/// <summary>
		/// Consructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public MuteAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) 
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
				arr.Add("#ifdef SHARC46x");
				arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				// Present only for an ISharc46xDSP, repeating the unconditional line above.
				if(Dsp is ISharc46xDSP) arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				arr.Add("float<24,7>:dummyx_proc;");
				arr.Add("do<repcountlp, 1, " + RepCount.ToString() + ", " + Text + ">;");
				arr.Add(".SECTION/DM sm_algorithms;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = clr;");
				arr.Add(".PASSADDR fl_2_fx_23_t, 0;");
				arr.Add("float<24,7> = clr;");
				arr.Add("float<24,7,R> = fr0;");
				// The inner count is a quarter of the block size with integer division, e.g. 64
				// gives 16 and 70 gives 17.
				arr.Add("do<repcountlp, 1, " + (BlockSize / 4).ToString() + ", " + Text + "_pack>;"); 
				//Sign extension
				arr.Add("float<24,7,R> = 0xffffff && clr;");
				arr.Add("muteblklp:float<24,7,R> = PASS clr;");
				arr.Add("output = input;");
				arr.Add(Text + " = clr;");
				arr.Add(Text + ".add32 = mr1;");
				arr.Add("#endif");
				// The offset is the negated pin count, e.g. -1 for a single pin.
				arr.Add("float<26,-1,R> = mr1 * dm(I6, " + (-1 * PinCount).ToString() + ") (ss);");
				if(Dsp is ISharc46xDSP) arr.Add("float<26,-1,R> = rnd32 float<26,-1,R>:mr0H;");
				return arr; 
			}
		}
	}
}
