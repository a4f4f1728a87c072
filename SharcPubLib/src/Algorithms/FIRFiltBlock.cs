/*
 * Single-channel block FIR filter that reports its memory needs, downloads the tap count and
 * coefficients to the processor and builds an assembly listing. ReceiveData copies the
 * coefficients, writes the tap count to parameter address 0 and the coefficients from address 1,
 * then reruns the inherited transfer-function simulation. Reading Code clears ParamLocked, which
 * lets the next ReceiveData call through; while ParamLocked is set, incoming data is ignored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
namespace SharcPubLib
{
/// <summary>
/// A block algorithm FIR filter
/// </summary>
	
	[Serializable()]
	[AlgFriendlyName("FIR Filter - Single Precision (Block)")]
	[TreeToolBoxAtt("FIR.Single Precision.1 Ch")]

	public class FIRFiltBlock : FIRFilt,IBlockAlg
	{
		public FIRFiltBlock()
		{
		}

		public FIRFiltBlock(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info,context)
		{
		}
		#region Overrides
		#region public override long SizeState32Mem
		/// <summary>
		/// State words are the tap count rounded up to even, plus 5, so 7 taps and 8 taps both give
		/// 13.
		/// </summary>
		public override long SizeState32Mem
		{
			get	
			{
				if (TableSize%2 == 0)
					return TableSize + 5;
				return TableSize + 6;
			}
		}
		#endregion
		#region public override long SizeSIMDCirc32Mem
		public override long SizeSIMDCirc32Mem
		{
			get	
			{
				return 0;
			}
		}
		#endregion
		#region public override long SizeCirc32Mem
		public override long SizeCirc32Mem
		{
			get	
			{
				return 0;
			}
		}
		#endregion 
		#region public override long SizeParamMem
		/// <summary>
		/// One tap-count word plus the coefficients, with an odd tap count padded by one word: 7 or
		/// 8 taps both need 9 words.
		/// </summary>
		public override long SizeParamMem
		{
			get
			{
				if (TableSize%2 == 0)
					return TableSize+1;
				return TableSize+2;
			}
		}
		#endregion
		#region public override void ReceiveData(ArrayList rarr, int repcount)
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
#pragma warning disable
			try
			{
				// When locked, coefficients, processor memory and the simulation are all left as
				// they were.
				if (!this.ParamLocked)
				{
					this.TFcoeffvalues = new double[this.TableSize];
					int i;
					// Entry 0 of rarr is skipped and coefficient i comes from rarr[i + 1], so rarr
					// needs at least TableSize + 1 entries, each a boxed double.
					for (i = 0; i < this.TableSize; i++)
						this.TFcoeffvalues[i] = (double)rarr[i + 1];

					FixInt32Package int32p = new FixInt32Package(this, this.Dsp, "FIR Filter Table Size", 32, 0, -1, "FIR Filter Table Size");
					int32p.DoubleValue = (double)this.TableSize;
					int32p.mode = 1;
					int32p.address = 0;
					// The tap count goes to parameter address 0 so that the coefficient block
					// written at address 1 follows it, matching the layout counted by
					// SizeParamMem.
					this.Dsp.Write(int32p);

					this.packarr = new FloatArrayPackage(this, this.Dsp, this.Text+" "+"FIR Filter Coefficients",this.TableSize);
					this.packarr.mode = 1;
					this.packarr.FriendlyName = " FIR Filter Coefficients";
					this.packarr.address = 1;
					this.packarr.DoubleValues = this.TFcoeffvalues;
					this.Dsp.Write(this.packarr);
					// Records the downloaded table size; the Code getter sets it back to 0.
					this.InitialSize = this.TableSize;
					
					// The simulation runs only after TFcoeffvalues holds the new coefficients.
					this.CalculateTF();
				}
			}
			catch 
			{
				// Any failure, such as a short list or a non-double entry, is rethrown as
				// ArgumentOutOfRangeException without the original exception.
				throw(new System.ArgumentOutOfRangeException("","Exception in ReceiveData()"));
			}
		}
		#endregion
		public override System.Collections.ArrayList Code
	{
		get
		{
			ArrayList code = new ArrayList();
			code.Add(".section/code program;");
			code.Add("jump main;");
			code.Add("main:");
			code.Add("// setup circular buffer parameters here");
			code.Add("ustat1 = BIT SET ustat1 CBUFEN;");
			code.Add("b3 = _fir_in;");
			code.Add("m3 = 2;");
			code.Add("/*******************************************************************************");
			code.Add("This source code is contributed with an FIR simulink blockset.  Performance is optimal and coding  meets the following objectives:");
			code.Add("- Optimal supports for non-circular buffers B0 and B1 as a circular buffer");
			code.Add("- Dual cmoputation can be done using SIMD memory, alu and mac engine");
			code.Add("- Defined constants can be initialized and manipulated via code");
			code.Add("- Efficient and parameters over simulink");
			code.Add("- Simulink paramerized varables can be over-written with stringlog engine variables");
			code.Add("*********************************************************************************/");
			code.Add("dm(input_pointer) = i5;");
			code.Add("// load FIR coefficients into circular buffer");
			code.Add("m1 = i5;");
			code.Add("l1 = 0;");
			code.Add("pm(i1,m1) = px;");
			code.Add("i5 = dm(input_pointer);");
			code.Add("ustat1 = BIT CLR ustat1 CBUFEN;");
			code.Add("dm(i6,m6) = ax0;");
			code.Add("// load time varying coefficient");
			code.Add("pm(i1,m1) = px, px = pm(i4,m4) ( ss );");
			code.Add("m4 = -3;");
			// The array length uses integer division, so a BlockSize of 64 declares 32 entries and
			// 5 declares 2; Text also prefixes the labels below.
			code.Add("._fir_in: .var input_sample["+ (this.BlockSize/2).ToString() + "] = "+this.Text + ";");
			code.Add("modify(i4,m4);");
			code.Add("i9 = dm(out_pointer);");
			code.Add("ustat1 = BIT SET ustat1 CBUFEN; ");
			code.Add("cntr = l3;");
			code.Add("jump "+this.Text + "_fir_main;");
			code.Add("l2 = l4;");
			code.Add(this.Text + "_fir_main:" );
			code.Add("mx1 = pm(m1,i5);");
			code.Add(this.Text + "_process:");
			code.Add("// main loop processing");
			code.Add("ay0 = dm(i2,m2);");
			code.Add("mr = 0, i0 = i7;");
			code.Add("my0 = pm(i0,m0);");	
			code.Add("ustat1 = BIT CLR ustat1 CBUFEN;");
			code.Add("mr = mr + mx1*my0(ss);");
			code.Add("mr = mr + ay0*my0;");
			code.Add("mr = mr + mx1*my0;");
			code.Add("my0 = pm(m1,i5);");
			code.Add("dm(i9,m7)= mr1;");
			code.Add("m4 = 5;");
			// Reading the listing has side effects: it unlocks parameters, marks the assembly as
			// generated and resets InitialSize, and every read repeats them.
			this.ParamLocked = false;
			this.ASMGenerated = true;
			this.InitialSize = 0;
			return code;
		}
	}
		#endregion
	}
}
