/*
 * Builds, as text, the SHARC assembly lines for the block-processing form of the inherited RMS
 * full-range external-input algorithm. Only the Code property is overridden, and both constructors
 * just forward to the base class. Address offsets in the emitted lines come from BlockSize, the
 * length of logcoeffs and TableSize. Labels are built from base.Text. When the target DSP
 * implements ISharc46xDSP, an extra nop is added in two places.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;


namespace SharcPubLib{
	[Serializable()]
	[AlgFriendlyName("RMS Mono Ext Input - Full Range (Block)")]
	public class RMSFullRangeExtIPMonoBlk : RMSFullRangeExtIPMono, IBlockAlg {
		public RMSFullRangeExtIPMonoBlk():base(){
		}

		/// <summary>
		/// Serialization constructor; all field restoration is left to the base class.
		/// </summary>
		public RMSFullRangeExtIPMonoBlk(SerializationInfo info, StreamingContext context) : base(info, context){
		}

		/// <summary>
		/// Each read builds a new ArrayList, so callers never share a list. Lines are added in the
		/// exact order they must appear in the assembly output.
		/// </summary>
		public override ArrayList Code{
			get{
				ArrayList ahStr = new ArrayList();
				ahStr.Add("/* RMS Full Range external input */"); 
				ahStr.Add("R2 = R2 * F5 (RND);");
				ahStr.Add("call log2_table;");
				ahStr.Add("R1 = PM (I6postoff);");
				ahStr.Add("R0 = R0 - R1;");
				ahStr.Add("R2 = R0 + 1;");
				ahStr.Add("R0 = R2 + R2;");
				ahStr.Add("R0 = ASHIFT R0 BY -1;");
				ahStr.Add("R0 = B1 + R0;");
				ahStr.Add("R1 = R13 - R0;");
				// Reads at the last sample of the block; for example, BlockSize 64 emits "R1 = DM
				// (I7 + 63, <Text>);".
				ahStr.Add("R1 = DM (I7 + "+(this.BlockSize-1).ToString()+", "+base.Text+");");
				ahStr.Add("IF LT R1 = PASS 0;");
				ahStr.Add("IF GT R1 = PASS R1 - R1;");
				// Label names differ between instances only through base.Text, so each instance
				// needs its own Text to keep its labels distinct.
				ahStr.Add(base.Text+"_LBELADC1:");
				ahStr.Add("I7 = R1;");
				ahStr.Add("/* Now R0 is the index value, and R2 is offset */");
				ahStr.Add("I7 = I7 + B0;");
				// The negated block size is written after a plus sign; for example, BlockSize 64
				// emits "r0 = fext I5 + -64;".
				ahStr.Add("r0 = fext I5 + " + (-1 * this.BlockSize).ToString() + ";");
				ahStr.Add("R0 = DM (I7, 0);");
				ahStr.Add("nop;");
				// ISharc46xDSP targets get a second nop after the DM read.
				if(base.Dsp is ISharc46xDSP){
					ahStr.Add("nop;");
				}
				ahStr.Add("R1 = R1 - R0;");
				ahStr.Add("R1 = ABS R1;");
				ahStr.Add("R1 = ASHIFT R1 BY 1;");
				ahStr.Add("R0 = R13 - R0;");
				ahStr.Add("IF LT R0 = PASS R0 - R0;");
				// Integer division rounds down, so BlockSize 63 gives offset 31.
				ahStr.Add("R1 = DM (I7 + "+(this.BlockSize/2).ToString()+", "+base.Text+", 0);");
				ahStr.Add("dm(0x3fff) = R2;");
				ahStr.Add("scan32.l r2 = dm(0x3fff);");
				ahStr.Add("r2 = r2 - 9;");
				ahStr.Add("R10 = -22;");
				ahStr.Add("R12 = R10 + R2;");
				ahStr.Add("F0 = FLOAT R1 by R12;");
				ahStr.Add("pm(I5 + "+logcoeffs.Length.ToString()+", "+base.Text+") = F2;");
				ahStr.Add("R1 = TRUNC F0 by R12;");
				ahStr.Add(base.Text+"_EBELADC1:");
				ahStr.Add("F0 = FLOAT R0 by R12;");
				ahStr.Add("R0 = TRUNC F0 by R12;");
				ahStr.Add("// RND32");
				ahStr.Add("R1=RND R1;");
				ahStr.Add("R0=RND R0;");
				ahStr.Add("// MAX/MIN");
				ahStr.Add("I5 = I5 + " + (-1 * (logcoeffs.Length + 1)).ToString() + ";");
				ahStr.Add(base.Text+"_R:");
				ahStr.Add("F0 = R1;");
				ahStr.Add("I5 = I5 + " + (logcoeffs.Length + 1).ToString() + ";");
				ahStr.Add("r0 = fext I5 + " + (-1 * this.BlockSize).ToString() + ";");
				ahStr.Add("F7 = F0;");
				ahStr.Add("F0 = 0x7FFFFFFF;");
				ahStr.Add("R1 = SIGNBITS F0;");
				ahStr.Add("R1 = DM (I7 + "+this.BlockSize.ToString()+", "+base.Text+");");
				ahStr.Add("R12 = F0 SCL R1 (FIX);");
				ahStr.Add("R1 = F7 SCL R1 (FIX);");
				ahStr.Add("F0 = R1-R12;");
				ahStr.Add("R2 = MIN(F0,0), R15 = PASS R12;");
				ahStr.Add("R1 = R1-R2;");
				ahStr.Add("R15 = MAX(F0,0), R3 = PASS R12;");
				ahStr.Add("R3 = R1-R15;");
				ahStr.Add("R1 = PASS R3;");
				ahStr.Add("/* R0 = fL, R1 = deltaF */");
				ahStr.Add("/* now need to convert into cent and then round it */");
				ahStr.Add("R2 = R1 * R5 (RND);");
				ahStr.Add("lr0 = r0;");
				ahStr.Add("lr1 = r1 (rnd);");
				ahStr.Add("/* convert back to float */");
				ahStr.Add(base.Text+"_C:");
				ahStr.Add("r3 = 16;");
				ahStr.Add("r1 = -r1;");
				// TableSize is pasted in unchanged as the immediate operand.
				ahStr.Add("r0=pass r12+" + this.TableSize.ToString() + ";");
				ahStr.Add("r0 = fext I5 + " + (-1 * this.BlockSize).ToString() + ";");
				ahStr.Add("/*Float output*/");
				ahStr.Add("R0 = DM (I7, 0);");
				ahStr.Add("R1 = PM (I6postoff);");
				ahStr.Add("f0 = float r1 by r0;");
				ahStr.Add("R2 = R0 + 1;");
				ahStr.Add("/* RMS Full Range external input */");
				ahStr.Add("R2 = R2 * F5 (RND);");
				ahStr.Add("call log2_table;");
				ahStr.Add("r12 = radix;");
				ahStr.Add("r1 = ashift r1 by r12;");
				// For BlockSize 64 the offset is 31; for BlockSize 1 it becomes -1.
				ahStr.Add("R1 = DM (I7 + "+(this.BlockSize/2 - 1).ToString()+", "+base.Text+");");
				ahStr.Add("imask = 0x2;");
				ahStr.Add("r1 = ashift r1 by r12;");
				ahStr.Add(base.Text+":");
				ahStr.Add("/* level conversion from dB to float, need to improve approximation as it may go wrong at some places  */");
				ahStr.Add("call level_calib;");
				ahStr.Add("F0 = R1;");
				ahStr.Add("nop;");
				// The same extra nop for ISharc46xDSP targets closes the sequence.
				if(base.Dsp is ISharc46xDSP){
					ahStr.Add("nop;");
				}
				return ahStr;
			}
		}
		
	}
}
