/*
 * Turns stereo dynamic bass boost settings into DSP parameters and code declarations. Initialize
 * creates named float packages for the biquad coefficients, the sharpness value, the smoothing
 * coefficient, the log coefficient array and the 33-entry gain table. ReceiveData then fills these
 * packages and writes them to the DSP. Parameter memory holds the sharpness value at 0, the filter
 * coefficients at 1–5, the smoothing alpha at 6, the log coefficients at 7–11 and the gain table
 * at 12–44, which is 45 words in all. The Code property emits declarations that bind DSP symbols
 * to the same package names.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Analog.BaseLib.IC;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;


namespace SharcPubLib
{
	#region class DynBassBstStrAlg
	[Serializable,Pins(2,2),AlgFriendlyName("Dynamic Bass Boost Stereo"),TreeToolBoxAtt("Dynamic Bass.Stereo"),PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input"}, new string[] {"Ch1 Output", "Ch2 Output"})]
	public class DynBassBstStrAlg : BaseSharcAlgorithm, RALDARENCtrls.IBassB, ISharcDSP , ISharc46xDSP
	{
		// Five fixed values written as a block at parameter address 7; the array's length also
		// sets the table's address and SizeParamMem.
		private double[] logcoeffs;

		// Holds the five biquad coefficients in address order 1–5, so they can be written in one
		// Dsp.Write call.
		FloatPackage[] packarr;
		FloatPackage pack1;
		FloatPackage pack2;
		FloatArrayPackage pack;
		FloatArrayPackage logpack;

		#region memory sizes
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 16;
			}
		}

		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The total is 5 log coefficients, 33 table entries and 7 single words at
				// addresses 0–6, giving 45, which matches the highest address written (44) plus
				// one.
				return logcoeffs.Length + TableSize + 7L;
			}
		}

		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		// Matches the 33 points the compressor loop computes, one every 3 dB from -96 to 0.
		private uint TableSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 33;
			}
		}
		#endregion

		#region constructor copy constructor 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DynBassBstStrAlg()
		{
			logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
			
		}
		#endregion

		#region serialization
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DynBassBstStrAlg(SerializationInfo info,StreamingContext context):base(info,context)
		{
			// The base deserialization constructor does not set this field. Without this line,
			// SizeParamMem and ReceiveData would dereference null after loading.
			logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
		}
		#endregion

		#region Allocation and Initialization Routines
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Initialize(BaseCell cell, string sDspName, int iAlgCellIdx)
		{
			base.Initialize (cell, sDspName, iAlgCellIdx);
			packarr = new FloatPackage[5];
			packarr[0] = new FloatPackage(this,this.Dsp,this.Text+"_iir_fwd_b_0");
			packarr[1] = new FloatPackage(this,this.Dsp,this.Text+"_iir_fwd_b_1");
			packarr[2] = new FloatPackage(this,this.Dsp,this.Text+"_iir_fwd_b_2");
			packarr[3] = new FloatPackage(this,this.Dsp,this.Text+"_iir_fwd_a_1");
			packarr[4] = new FloatPackage(this,this.Dsp,this.Text+"_iir_fwd_a_2");
			packarr[0].mode = 1;
			packarr[1].mode = 1;
			packarr[2].mode = 1;
			packarr[3].mode = 1;
			packarr[4].mode = 1;

			pack1 = new FloatPackage(this,this.Dsp,this.Text+"_bassfreq");
			pack1.mode = 1;
			pack2 = new FloatPackage(this,this.Dsp,this.Text+"_T");
			pack2.mode = 1;

			pack = new FloatArrayPackage(this,null,this.Text+"_table",33);
			pack.mode = 1;
			logpack = new FloatArrayPackage(this,this.Dsp,this.Text+"_log2pi",this.logcoeffs.Length);
			logpack.mode = 1;
			// These buffers are reused on every SendCompressorTable call, so Initialize must run
			// before ReceiveData.
			this.gain_db = new double[33];
			this.table_linear = new double[33];
			
		}
		#endregion

		#region Download Routines
		double[] gain_db;
		double[] table_linear;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList arr, int repcount)
		{
			// Placed right after the seven single-word parameters at 0–6.
			logpack.address = 7;
			this.logpack.DoubleValues = this.logcoeffs;
			this.logpack.FriendlyName = "logcoefficients";
			this.Dsp.Write(logpack);

			
				// The argument list is indexed by position: 0 is the low-pass cut-off, 6 is the
				// gain, 3 is the threshold, 4 is the ratio, 1 is the minimum dB, 5 is the bass
				// frequency and 2 is the time constant in ms.
				SendLowPassFrequency((double)arr[0]);
				
				SendCompressorTable((double)arr[6],(double)arr[3],(double)arr[4],(double)arr[1]);
				SendBassFrequency((double)arr[5]);
				SendOtherCompressorInfo((double)arr[2]);
			

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendBassFrequency(double frequency)
		{
			// The value is sqrt(2 − 2cos(2πf/FS)), which equals 2·sin(πf/FS). For example, f =
			// FS/4 gives cos = 0, so K = √2 ≈ 1.414.
			double K = 2.0 - 2.0*Math.Cos(6.283185308*frequency/FS);
			K = Math.Sqrt(K);
			this.pack1.DoubleValue = K;
			this.pack1.FriendlyName = "bass sharpness frequency parameter";
			this.pack1.address = 0;
			this.Dsp.Write(this.pack1);
		
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendLowPassFrequency(double freq)
		{

			
				WeldeLin.FilterCoefficients fc = WeldeLin.FilterMath.GeneralLowPass(freq,0.707,0,FS);
				this.packarr[0].DoubleValue = fc.B0;
				this.packarr[1].DoubleValue = fc.B1;
				this.packarr[2].DoubleValue = fc.B2;
				// The feedback coefficients are stored with their sign flipped, so the DSP side
				// adds rather than subtracts those terms.
				this.packarr[3].DoubleValue = -1.0*fc.A1;
				this.packarr[4].DoubleValue = -1.0*fc.A2;
				
				this.packarr[0].FriendlyName = "bass b0 value";
				this.packarr[1].FriendlyName = "bass b1 value";
				this.packarr[2].FriendlyName = "bass b2 value";
				this.packarr[3].FriendlyName = "bass a1 value";
				this.packarr[4].FriendlyName = "bass a2 value";
				
				this.packarr[0].address = 1;
				this.packarr[1].address = 2;
				this.packarr[2].address = 3;
				this.packarr[3].address = 4;
				this.packarr[4].address = 5;


				this.Dsp.Write(packarr);
			

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendCompressorTable(double dBgain, double threshold, double ratio, double min_db)
		{
			// Sets the ceiling for the table as 1/A = 10^(−min_db/20). For example, min_db = −12
			// caps linear gain at about 3.98.
			double A = Math.Pow(10,min_db/20.0);

				for(int i = 0;i<33;i++)
				{
					// The input level runs from −96 (i = 0) to 0 (i = 32) in 3 dB steps.
					double x =(double)(3*i-96);
					gain_db[i] = -dBgain;
					if(x>threshold)
					{
						// For example, with dBgain 6, threshold −30 and ratio 0.5, the point x = 0
						// gives −6 + (−0.5)(30) = −21 dB. Points below −30 stay at −6 dB.
						gain_db[i] = -dBgain+(ratio-1)*(x-threshold);
					}
					// Large ratios can drive the dB gain up without bound, so it is clamped to +20
					// dB before conversion.
					if(gain_db[i]>20)
					{
						gain_db[i] = 20;
					}
					table_linear[i] = Math.Pow(10,gain_db[i]/20.0);
					if(table_linear[i]>(1/A))
					{
						table_linear[i] = 1/A;
					}
				}
				pack.DoubleValues = table_linear;
				pack.FriendlyName = "compressor valutes";
				// This resolves to address 12, the first word after the log coefficients.
				pack.address = (uint)(7+logcoeffs.Length);
				this.Dsp.Write(pack);
		
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendOtherCompressorInfo(double timeconstant)
		{
				// Converts milliseconds to a one-pole decay factor. With FS = 48000 and 1 ms,
				// e^(−1/48) ≈ 0.979, so alpha ≈ 0.021. A time constant of 0 gives e^(−∞) = 0, so
				// alpha = 1.
				timeconstant = Math.Pow(Math.E,-1.0/(FS*(timeconstant*0.001)));

				this.pack2.DoubleValue = 1-timeconstant;
				this.pack2.FriendlyName = "alpha time constant";
				this.pack2.address = 6;
				this.Dsp.Write(pack2);
			
		}

		#endregion

		#region resource routines

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int a)
		{
			// The block claims no extra resources, so reservation always succeeds.
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}


		#endregion
        
		#region Code gen routines
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList al = new ArrayList();

				bool first;

				first = true;
                
				// The first input pin opens the "signal" line, and each later input pin is
				// appended with a leading comma.
				for(int i = 0; i<this.PinCount; i++)
				{
					if((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						if(first)
						{
							al.Add("signal "+((this.Pins[i] as BasePin).Name));
							first = false;
						}
						else
						{
							al.Add(", "+((this.Pins[i] as BasePin).Name));
						}
					}
				}
                
				al.Add(";");

                
				al.Add("{");

				al.Add("float;");
				// The 46x DSP variant gets an extra "word;" line here and again after the table
				// declaration.
				if(this.Dsp is ISharc46xDSP)
				{
					al.Add("word;");
				}

				al.Add("/* Used for Intermediate Data*/");
				al.Add("/* BASS BOOST STUFF */");
				al.Add("coef B0, B1, B2, A1, A2, log2pi;");

				al.Add("filter iirb;");
				al.Add("compand compr;");

				al.Add("assign(envelope_tc,"+this.Text+"_T);");
				al.Add("assign(envelope_pc,"+this.Text+"_bassfreq);");
				al.Add("assign(envelope_table,"+this.Text+"_table);");

				al.Add("assign(iirb_forward_B0, "+this.Text+"_iir_fwd_b_0);");
				al.Add("assign(iirb_forward_B1, "+this.Text+"_iir_fwd_b_1);");
				al.Add("assign(iirb_forward_B2, "+this.Text+"_iir_fwd_b_2);");
				al.Add("assign(iirb_forward_A1, "+this.Text+"_iir_fwd_a_1);");
				al.Add("assign(iirb_forward_A2, "+this.Text+"_iir_fwd_a_2);");
				al.Add("assign(iirb_log2pi, "+this.Text+"_log2pi);");

				// The array size comes from logcoeffs.Length, so the declaration stays in step
				// with the log package downloaded at address 7.
				al.Add("variable float A["+this.logcoeffs.Length.ToString()+"] = "+this.Text+"_log2pi;");

				al.Add("struct bass "+this.Text+"_bass{");

				al.Add("float freq;");
				al.Add("};");

				// Declared with TableSize, which must equal the 33 entries SendCompressorTable
				// writes.
				al.Add("variable float table["+this.TableSize.ToString()+"];");
				if(this.Dsp is ISharc46xDSP)
				{
					al.Add("word;");
				}
				
				return al;
			}
		}
		#endregion



	}
	#endregion
}
