/*
 * Reports the memory a block-based stereo RMS level stage needs and builds its C source as a list
 * of text lines. Each size property returns a fixed count, or one derived from the inherited
 * logcoeffs and TableSize. The Code getter appends lines in a fixed order, splicing in BlockSize,
 * TableSize, logcoeffs.Length and the instance's Text prefix. When Dsp implements ISharc46xDSP, it
 * adds extra lines at two points.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Adds block sizing and code generation on top of the inherited RMSFullRangeExtIPStereo and
	/// marks the class as an IBlockAlg.
	/// </summary>
	[AlgFriendlyName("RMS Stereo Ext Input - Full Range (Block)")]
	[ Serializable()]
	public class RMSFullRangeExtIPStereoBlk : SharcPubLib.RMSFullRangeExtIPStereo, IBlockAlg
	{
		public RMSFullRangeExtIPStereoBlk()
		{
		}

		/// <summary>
		/// Passes the serialized data straight to the base constructor, so all restored state is
		/// whatever the base reads.
		/// </summary>
		public RMSFullRangeExtIPStereoBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override Int64 SizeState32Mem 
		{
			get
			{	//	Size of state32[] used for local variables
				return 3;
			}
		}
		public override Int64 SizeState48Mem 
		{
			get
			{	//	Size of state48[] used for local variables
				return 0;
			}
		}
		/// <summary>
		/// Holds the log coefficient table, the lookup table and three more words; for example, 16
		/// coefficients and a TableSize of 32 give 51.
		/// </summary>
		public override Int64 SizeParamMem 
		{
			get 
			{
				return logcoeffs.Length + TableSize + 3;
			}
		}
		public override Int64 SizeCirc32Mem 
		{
			get
			{	//	Only librarys typically need buffers.
				return 0;
			}
		}
		public override Int64 SizeCirc48Mem 
		{
			get
			{	//	Only librarys typically need buffers.
				return 0;
			}
		}
		
		public override ArrayList Code 
		{
			get
			{
				// A new list is built on every read, so callers can change the result without
				// affecting later calls.
				ArrayList	alCode = new ArrayList();
				alCode.Add("// Average power calculation");
				alCode.Add("power=0;");
				alCode.Add("power0=0;");
				alCode.Add("power1=0;");
				alCode.Add("power2=0;");
				alCode.Add("power3=0;");
				alCode.Add("power4=0;");
				alCode.Add("hp0=0;");
				alCode.Add("hp1=0;");
				alCode.Add("hp2=0;");
				// The bound is BlockSize - 1 with <=, so the emitted loop covers BlockSize
				// samples; BlockSize 64 emits "i <= 63".
				alCode.Add("for (i = 0; i <= " + (BlockSize - 1).ToString() + "; i++) power0 = power0 + " + this.Text + "Hp[i]*Hp[i];");
				alCode.Add("power1 = power1 + Hp[i]*Hp[i+1];");
				alCode.Add("power2 = power2 + Hp[i]*Hp[i+2];");
				alCode.Add(this.Text + "Hp[i] = (float)hpinput.filter(Ip[i], (uint *)&hp0); // High pass input");
				alCode.Add("power3 = power3 + Hp[i]*Hp[i+3];");
				alCode.Add("power4 = power4 + Hp[i]*Hp[i+4];");
				alCode.Add("}");
				// The divisor is negated before it is formatted, so BlockSize 64 is written as
				// "(float)-64".
				alCode.Add("power = 1.0/((float)" + (-1*this.BlockSize).ToString() + ")*(power0 + power1 + power2 + power3 + power4);");
				alCode.Add("power = clipmin(power, 0); // Clip at zero (normally done by LPF anyways)");
				alCode.Add("");//blankline

				#region SHARC/SHARC46x DSP Specific Code
				// The first of two places where the emitted code depends on the processor variant.
				if (Dsp is ISharc46xDSP)
				{
					alCode.Add("");//blankline
				}
				#endregion

				alCode.Add("power = Pwr_LPF1.filter(power, (uint *)&RMS_power3); // Low Pass Filter #1");
				alCode.Add("power = Pwr_LPF2.filter(power, (uint *)&RMS_power4); // Low Pass Filter #2");
				alCode.Add("");//blankline
				alCode.Add("");//blankline
				alCode.Add("// Normalized log amplitude table calculation");
				// Integer division truncates, so BlockSize 64 emits 31 and BlockSize 63 emits 30.
				alCode.Add("for (i = 0; i <= " + (this.BlockSize / 2 - 1).ToString() + "; i++) " + this.Text + "LrOp[i] = LrIp[i]/gain; ");
				alCode.Add("{");
				alCode.Add("{");
				alCode.Add("}");
				alCode.Add("norm_log2 = ((power - x_low)*y_high + (x_high - power)*y_low) / (x_high - x_low);");
				alCode.Add("}");
				alCode.Add("else");
				// Appending ".0" turns the coefficient count into a float literal; 16 coefficients
				// emit "pow(2.0, 16.0)".
				alCode.Add("if (power >= 1.0/pow(2.0, " + logcoeffs.Length.ToString() 
					+ ".0)) norm_log2 = " + this.Text + "log_coeffs[1]; // clip at lowest representable power");
				alCode.Add("{");
				alCode.Add(this.Text + "log_coeffs[i];");
				alCode.Add("}");
				alCode.Add("");//blankline
				alCode.Add("// Convert back to amplitude gain, g = 2^(norm_rms_log2/2)");
				alCode.Add("gain = pow(2.0, (norm_log2 / 2.0)); // Fractional gain, not dB");
				alCode.Add("");//blankline
				alCode.Add("// Attack/decay filter (not noise gated). Time constant uses DMA interval");
				alCode.Add("y_low = log_coeffs[" + (-1*(logcoeffs.Length + 1)).ToString() + "];");
				alCode.Add(this.Text + "DynRng_gainLPF.filter(gain, (uint *)&RMS_gain);");
				alCode.Add("gain = clipmax(gain, 1.0); // Clip gain to 1.0");
				alCode.Add("y_low = log_coeffs[" + (logcoeffs.Length + 1).ToString() + "];");
				alCode.Add("power = 1.0/((float)" + (-1*this.BlockSize).ToString() + ")*(power0 + power1 + power2 + power3 + power4);");
				alCode.Add("");//blankline
				alCode.Add("// Add additional gain");
				alCode.Add("");//blankline
				// Here the bound is BlockSize - 1 with <=, so BlockSize 64 emits a loop over 64
				// indices.
				alCode.Add("for (i = 0; i <= " + (this.BlockSize - 1).ToString() + "; i++) " + this.Text + "CtrOp[i] = CtrIp[i]*cntr_muting[cntr_index + i] /gain; "
					+ "// Automatic center channel muting");
				alCode.Add("");//blankline
				alCode.Add("// Center channel muting");
				alCode.Add("switch (_invalidate[cntr_index])"); 
				alCode.Add("{");
				alCode.Add("case 0:");
				alCode.Add("cntr_index = 0; // Set both muting arrays to no muting");
				alCode.Add("break;");
				alCode.Add("");//blankline
				alCode.Add("case 1:");
				alCode.Add("cntr_index = 1; // Set both muting arrays to full muting");
				alCode.Add("break;");
				alCode.Add("");//blankline
				alCode.Add("case 2: // Set both to none");
				alCode.Add("cntr_index = 0; // Set both muting arrays to no muting");
				alCode.Add(this.Text + "_invalidate[cntr_index] = 0;");
				alCode.Add("break;");
				alCode.Add("}");
				// TableSize is written ahead of the "-1" text, so the C compiler does the
				// subtraction; 32 emits "i = 32-1".
				alCode.Add("for (i = " + TableSize.ToString() + "-1; i >= 0; i--)");
				alCode.Add("power = 1.0/((float)" + (-1*this.BlockSize).ToString() + ")*(power0 + power1 + power2 + power3 + power4);");
				alCode.Add("");//blankline
				alCode.Add("power = clipmin(power, 0); // Clip at zero (normally done by LPF anyways)");
				// Converts the dB Gain parameter to a linear factor; a Gain of 6 multiplies by
				// about 1.995.
				alCode.Add("gain = gain*pow(10.0, " + this.Text + "Gain/20.0);");
				alCode.Add("// Average power calculation");
				alCode.Add("// Apply compensation for slow roll-off at very low frequency due to finite LPF time constants");
				alCode.Add("power0=0;");
				alCode.Add("power1=0;");
				alCode.Add("");//blankline
				alCode.Add("power3=0;");
				alCode.Add("// Paste this algorithm's data and apply windowing buffer");
				alCode.Add("{");
				// Half the block minus one; BlockSize 64 emits "i <= 31".
				alCode.Add("for (i = 0; i <= " + (this.BlockSize / 2 - 1).ToString() + "; i++) " + this.Text + "RrOp[i] = RrIp[i]/gain; ");
				alCode.Add("}");
				alCode.Add("{");
				alCode.Add(this.Text + "CtrOut_buffer[i] = CtrOp[i]; ");
				alCode.Add("// Update buffer");
				alCode.Add("");//blankline
				// The negated block size is concatenated after "i+", so BlockSize 64 emits
				// "win_constants[i+-64]".
				alCode.Add(this.Text + "CtrOp[i] = CtrOp[i]*win_constants[i+" + (-1*this.BlockSize).ToString() + "] + CtrOut_buffer[i]*win_constants[i];");
				alCode.Add("gain = clipmax(gain, 1.0); // Clip gain to 1.0");
				alCode.Add("}");
				// Second variant-dependent point; the list is complete after it and is returned as
				// is.
				if (Dsp is ISharc46xDSP)
				{
					alCode.Add("");//blankline
				}
				return alCode;
			}
		}
	}
}
