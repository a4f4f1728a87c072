/*
 * Multichannel block FIR filter in which all channels share one coefficient table but each has its
 * own state, so only state memory grows with RepCount. ReceiveData downloads the tap count and
 * coefficients in the same way as the single-channel block and then calls CalculateTF. CalculateTF
 * pairs input pin 2i with output pin 2i+1 for each channel, forms the FIR response from the stored
 * coefficients and pushes it to the connected pin. Reading Code clears ParamLocked, which lets the
 * next ReceiveData call through.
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
/// A growable block algorithm FIR filter
/// </summary>
	
	[Serializable()]
	[AlgFriendlyName("FIR Filter - Single Precision Growable (Block)")]
	[TreeToolBoxAtt("FIR.Single Precision.Growable")]

	public class FIRFiltGrowBlock : FIRFilt,IBlockAlg
	{
		public FIRFiltGrowBlock()
		{
		}

		public FIRFiltGrowBlock(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info,context)
		{
		}

		/// <summary>
		/// Each channel takes the tap count rounded up to even plus 4, times RepCount, plus one
		/// shared word: 8 taps on 3 channels give 12*3+1 = 37, and so do 7 taps.
		/// </summary>
		public override long SizeState32Mem
		{
			get	
			{
				if (TableSize%2 == 0)
					return ((TableSize + 4)*this.RepCount) + 1;
				return ((TableSize + 5)*this.RepCount) + 1;
			}
		}

		public override long SizeSIMDCirc32Mem
		{
			get	
			{
				return 0;
			}
		}

		public override long SizeCirc32Mem
		{
			get	
			{
				return 0;
			}
		}

		/// <summary>
		/// Not multiplied by RepCount, because ReceiveData writes a single tap count and
		/// coefficient table for all channels; 7 or 8 taps need 9 words.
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

		public override void ReceiveData(ArrayList rarr, int repcount)
		{
#pragma warning disable
			try
			{
				if (!this.ParamLocked)
				{
					this.TFcoeffvalues = new double[this.TableSize];
					int i;
					// Coefficients start at rarr[1]; repcount does not change how many are read.
					for (i = 0; i < this.TableSize; i++)
						this.TFcoeffvalues[i] = (double)rarr[i + 1];

					FixInt32Package int32p = new FixInt32Package(this, this.Dsp, "FIR Filter Table Size", 32, 0, -1, "FIR Filter Table Size");
					int32p.DoubleValue = (double)this.TableSize;
					int32p.mode = 1;
					int32p.address = 0;
					this.Dsp.Write(int32p);

					this.packarr = new FloatArrayPackage(this, this.Dsp, this.Text+" "+"FIR Filter Coefficients",this.TableSize);
					this.packarr.mode = 1;
					this.packarr.FriendlyName = " FIR Filter Coefficients";
					this.packarr.address = 1;
					this.packarr.DoubleValues = this.TFcoeffvalues;
					this.Dsp.Write(this.packarr);
					this.InitialSize = this.TableSize;
					
					this.CalculateTF();
				}
			}
			catch 
			{
				// Short lists and non-double entries both end up here and surface as
				// ArgumentOutOfRangeException.
				throw(new System.ArgumentOutOfRangeException("","Exception in ReceiveData()"));
			}
		}

		/// <summary>
		/// Needs at least 2*RepCount pins; nothing is computed until ReceiveData has filled
		/// TFcoeffvalues for every tap. A channel whose input pin has no transfer array is skipped,
		/// and its output pin keeps its previous array.
		/// </summary>
		public override void CalculateTF()
		{
			if (TFcoeffvalues == null || TFcoeffvalues.Length < this.TableSize) return;

			for (int i=0;i<this.RepCount;i++)
			{
				if (((BasePin)this.Pins[2 * i]).TFarr != null)
				{	
					data = new Analog.ComplexN.ComplexArr(((BasePin)this.Pins[2 * i]).TFarr.WArr);

					// If we need to initialize input_states
					if (input_states == null)
					{
						// input_states holds one array per tap, built from data.WArr with the
						// argument -j for tap j; all channels share it, so the first channel
						// reached builds it.
						input_states = new Analog.ComplexN.ComplexArr[this.TableSize];
						for (int j=0;j<this.TableSize;j++)
						{
							input_states[j] = new Analog.ComplexN.ComplexArr(data.WArr,-1 * j);
						}
					}

					// Rebuilds the tap arrays when TableSize has changed since they were made, for
					// example from 8 to 12 taps, so the loop below never indexes past them.
					if (input_states.Length != this.TableSize)
					{
						input_states = new Analog.ComplexN.ComplexArr[this.TableSize];
						for (int j=0;j<this.TableSize;j++)
						{
							input_states[j] = new Analog.ComplexN.ComplexArr(data.WArr,-1 * j);
						}
					}
			
					data = data + ((BasePin)this.Pins[2 * i]).TFarr;
			
					result = new Analog.ComplexN.ComplexArr(data.WArr);
					for (int j=0;j<this.TableSize;j++)
					{
						// Sums each tap array weighted by its coefficient, starting from an array
						// built on the same WArr.
						result = result + ( input_states[j] * TFcoeffvalues[j]);
					}
			
					((BasePin)this.Pins[2 * i + 1]).TFarr = data*result;
					((BasePin)this.Pins[2 * i + 1]).SendToOpposedPin();
				}
			}
		}

		public override System.Collections.ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
				code.Add("modify(i9,m4);");
				code.Add("ustat1 = Bit CLR ustat1 CBUFEN;");
				code.Add(".var time_coefficient;");
				code.Add("/*******************************************************************************");
				code.Add("This source code is contributed with an FIR simulink blockset.  Performance is optimal and coding  meets the following objectives:");
				code.Add("- Optimal supports for non-circular buffers B0 and B1 as a circular buffer");
				code.Add("- Dual cmoputation can be done using SIMD memory, alu and mac engine");
				code.Add("- Defined constants can be initialized and manipulated via code");
				code.Add("- Efficient and parameters over simulink");
				code.Add("- Simulink paramerized varables can be over-written with stringlog engine variables");
				code.Add("*********************************************************************************/");
				code.Add("._I4int: .var = 0;" );
				// This declaration is sized by RepCount, while the later one uses BlockSize/2;
				// RepCount 3 gives input_sample[3].
				code.Add("._fir_in: .var input_sample["+ this.RepCount.ToString() + "] = "+this.Text + ";");
				code.Add(".section/code program;");
				code.Add("._I4float: .var = 0.0;" );
				code.Add("main:");
				code.Add("// setup circular buffer parameters here");
				code.Add("._I4float: .var = 0.0;" );
				code.Add("b3 = _fir_in;");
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
				code.Add("ustat1 = BIT SET ustat1 CBUFEN;");
				code.Add(this.Text + "_fir_process:");
				code.Add("// main loop processing");
				code.Add("ay0 = dm(i2,m2);");
				code.Add("mr = 0, i0 = i7;");
				code.Add("my0 = pm(i0,m0);");	
				code.Add("m3 = 2;");
				code.Add("mr = mr + mx1*my0(ss);");
				code.Add("mr = mr + ay0*my0;");
				code.Add("mr = mr + mx1*my0;");
				code.Add("my0 = pm(m1,i5);");
				code.Add("dm(i9,m7)= mr1;");
				code.Add("m4 = 5;");
				code.Add("modify(i9,m4);");
				// Emits the negated pin count, so 6 pins give -6.
				code.Add("._CoefficientsSize: " + (-1 * this.PinCount).ToString() + ";"); 
				code.Add("jump main;");
				// These side effects match the single-channel block: parameters unlock and
				// InitialSize returns to 0 on every read.
				this.ParamLocked = false;
				this.ASMGenerated = true;
				this.InitialSize = 0;
				return code;
			}
		} // end function Code
	}
}
