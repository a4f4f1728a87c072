/*
 * Generates SHARC assembly that writes the RMS level of each float input pin's frame,
 * building on the RMS Output algorithm's base. The Code getter walks the pins in order and emits
 * one block of code for each matching pin. Loop labels join the block's Text, a tag and the pin
 * index, so they differ per pin and, as long as each block's Text differs, per instance. Loop
 * counts are taken from BlockSize and the length of logcoeffs each time Code is read, so both must
 * be set before code is generated.
 */
namespace SharcPubLib
{
	using System;
	using System.Collections;	
	using System.Windows.Forms;
	using System.Runtime.Serialization;
	using Analog.BaseLib.Pin;
	using Analog.BaseLib.Algorithm;
	using Analog.BaseLib.IC;
	
	[Serializable()]
	[AlgFriendlyName(@"RMS Output (Block)")]
	public class RMSOutAlgBlk : RMSOutputAlg, IBlockAlg
	{
		/// <summary>
		/// One 32-bit state word is reserved per repetition, so a RepCount of 4 reserves 4 words.
		/// </summary>
		public override long SizeState32Mem
		{
			get 
			{
				return this.RepCount;
			}
		}
		public RMSOutAlgBlk(): base()
		{
		}

		public RMSOutAlgBlk(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		public override ArrayList Code
		{
			get
			{

				ArrayList code = new ArrayList();
				for(int index = 0; index < PinCount; index++)
				{					
					// A pin gets code only if it is an input and carries float data.
					// Any other pin emits nothing.
					if(((BasePin)Pins[index]).Direction 
						== BasePin.PinDirection.Input && ((BasePin)Pins[index]).Data 
						== BasePin.PinData.Float)
					{
						code.Add(@"//SQRT");
						// The pin's own buffer address goes to i0 and the next pin's (_s of index
						// + 1) to i1, both stepped by m0 = 1.
						code.Add(@"r0 = dm(_s" + index + @");");
						code.Add(@"i0 = r0;");
						code.Add(@"m0 = 1;");
						code.Add(@"r0 = dm(_s" + (index + 1) + @"); i1 = r0;");
						code.Add(@"r15 = 0;");
                        code.Add(@"f15 = dm(repcount);");
						code.Add(@"r2 = 1;");
						code.Add(@"r0 = fdivq r2 by r1;"); //quotient stored in r0
						code.Add(@"f1 = dm(i0,m0);");
						// With a BlockSize of 64 this emits lcntr = 63.
						code.Add(@"lcntr = " + (this.BlockSize - 1) + @", do " + this.Text + @"MAG" + index + @" until lce;");
						code.Add(@"f0 = r0; f1 = f1 * f0;");//x * quotient
						code.Add(@"f3 = f1; f0 = r15;");
						code.Add(this.Text + @"MAG" + index + @":  f15 = f3 + f0;");//accumulate
						code.Add(@"dm(_s0) = f15;");
						code.Add(@"r7 = dm(_s0);");
						code.Add(@"call f_sqrt;");
						code.Add(@"r1 = " + (-this.BlockSize) + @";");
						code.Add(@"dm(_s0) = r9;");
						code.Add(@"nop;");
						// Parts implementing ISharc46xDSP get one extra nop here.
						if(this.Dsp is ISharc46xDSP)
						{
							code.Add(@"nop;");
						}
						code.Add(@"r12 = dm(_s0);");
						code.Add(@"r8 = 1;");	
						code.Add(@"r6 = dm(_s0);");
						// This is integer division, so a BlockSize of 7 gives 3 passes.
						code.Add(@"lcntr = " + (this.BlockSize / 2) + @", do " + this.Text + @"SHR" + index + @" until lce;");
						code.Add(@"r7 = dm(i1,m0);");
						code.Add(@"call _lshb;");
						code.Add(@"r12 = r9;");
						code.Add(@"r9 = dm(i1,m0);");
						code.Add(@"r7 = r9;");
						code.Add(@"r6 = r9;");
						code.Add(@"lcntr=" + logcoeffs.Length + @", do " + this.Text + @"LOG" + index + @" until lce;");
						code.Add(@"r9 = ashift r7 by 1;");
						code.Add(this.Text + @"LOG" + index + @": r12 = r12 + r9;");
						code.Add(@"r7 = r12;");
						code.Add(@"r6 = r12;");
                        code.Add(@"r7 = " + (-(logcoeffs.Length + 1)) + @";"); //Undo RMS scaling
						code.Add(@"r12 = ashift r12 by r7;");
						code.Add(this.Text + @"SHR" + index + @": dm(i0,m0) = r12;");
						code.Add(@"dm(_s0) = r12;");
						code.Add(@"call _var_shift;");
					}
				}
                // This line is emitted once after all pins, even when no pin matched. With four
                // log coefficients it writes r7 = 5, the opposite of the per-pin shift of -5.
                code.Add(@"r7 = " + (logcoeffs.Length + 1) + @";");
                return code;
			}
		}
	}
}
