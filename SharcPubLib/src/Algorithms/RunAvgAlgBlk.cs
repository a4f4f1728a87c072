/*
 * Averages an input signal over blocks on the target processor by sizing its memory, downloading
 * parameters and emitting assembly text. ReserveResources sets the current length to the cell's
 * MaxN, and GetAvailableResources depends on that value. ReceiveData takes the averaging length
 * from the first list element. It writes the length, the limit and the reciprocal coefficient to
 * parameter slots 0 to 2, matching the three words from SizeParamMem. Code returns the instruction
 * lines, with loop counts taken from RepCount and BlockSize.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using SharcPubLib;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;

using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Block running average.
	/// </summary>
	[Serializable(),
	AlgFriendlyName("Running Average (Block)"),
	TreeToolBoxAtt("Arithmetic Operations.Running Average"),
	PinNameAtt(new String[] { "Input Signal" }, new String[] { "Running Average" }),
	PinsAttribute(1, 1)]
    public class RunAvgAlgBlk: BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IRunningAvg, IBlockAlg
	{
		// Starts at 1 and holds MaxN once ReserveResources has run.
		protected int _currentN;
		// Averaging length last received; the coefficient sent to the processor is its reciprocal.
		protected int N;

		protected int MaxN
		{
			get
			{
				// Read from the cell on every access, so it follows whatever limit the cell
				// reports at that moment.
				return (this.Cell as IMaxN).GetMaxNValue();
			}
		}

		public RunAvgAlgBlk() : base()
		{
			this.N = 1;
			this._currentN = 1;
		}

        public RunAvgAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.N = 1;
            _currentN = 1;
        }


		// Subtracts the reserved length from 1500, e.g. MaxN 100 leaves 1400.
		public int GetAvailableResources()
		{
			return 1500 - this._currentN;
		}
		public void ReturnResources(int i)
		{
		}

		// Ignores its argument and always succeeds.
		public override bool ReserveResources(int i)
		{
			this._currentN = this.MaxN;
			return true;
		}

		// Packages are written only when repcount is 0; for other values they are built but
		// nothing is sent.
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			if (true)
			{
				try
				{
					this.N = (int)rarr[0];

					Analog.BaseLib.IC.FixInt32Package fval=new Analog.BaseLib.IC.FixInt32Package(this, this.Dsp, this.Text+"_int",32,0,-1,this.Text);
					fval.DoubleValue=this.N;		
					fval.mode=1;
					fval.address=0;
					if(repcount==0)
						Dsp.Write(fval);

					fval=new Analog.BaseLib.IC.FixInt32Package(this, this.Dsp, this.Text+"_MAXN",32,0,-1,this.Text);
					fval.DoubleValue=this.MaxN;		
					fval.mode=1;
					fval.address=1;
					if(repcount==0)
						Dsp.Write(fval);

					// The small offset keeps a length of 0 from dividing by zero; N of 4 gives
					// about 0.25.
					float ffval=(float)(1/(this.N+1e-8));
					Analog.BaseLib.IC.FloatPackage	flval=new FloatPackage(this, this.Dsp,this.Text+"_meanCoef",-1,this.Text);
					flval.DoubleValue=ffval;
					flval.mode=1;
					flval.address=2;
					if(repcount==0)
						Dsp.Write(flval);
				}
				catch
				{
					// Any failure in the block, including a first element that is not an int,
					// surfaces as this single exception.
					throw new ArgumentOutOfRangeException("", "The running average has not been properly initialized " +
						"(arising presumably because one of 0'th,1'st, or 2'nd PM locations might have been corrupted).");
				}
			}
		}

		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeState32Mem
		{
			get
			{
				// Each repetition gets MaxN plus three words, e.g. RepCount 2 and MaxN 10 give 26.
				return this.RepCount*(this.MaxN+3);
			}
		}
		public override long SizeParamMem
		{
			get
			{
				// One word each for N, MaxN and the coefficient.
				return 3;
			}
		}

		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		public override ArrayList Code
		{
			get
			{
				ArrayList rar;

				rar=new ArrayList();
				rar.Add(".var x48_calc_buf0[2];");
				rar.Add(".SEGMENT/pm seg_pmco;");
				rar.Add(".segment/dm seg_dmda protected;");
				rar.Add("seg_code;");
				rar.Add("ENA M7_M15;");
				rar.Add("m0=-1;");
				rar.Add("i6=_r1_in;");
				// Outer loop runs once per repetition and ends at the label named from Text.
				rar.Add("lcntr="+this.RepCount.ToString()+",do "+this.Text+"_j until lce;");
				rar.Add("f0=dm(i6,m6);");
				rar.Add("f8=dm(i4,m0);");
				rar.Add("f4=f0-f8;");
				rar.Add("f12=f4+f12, f0=dm(i6,m6);");
				rar.Add("f8=dm(i4,m0);");
				rar.Add("f4=f0-f8,f0=f0+f8;");
				rar.Add("dm(i4,m0)=f0;");
				rar.Add("f12=f12*f14;");
				rar.Add("dm(i6,m6)=f0;");
				rar.Add("f8=0x0;");
				rar.Add("f12=0x0;");
				rar.Add("f14=1-f12;");
				rar.Add("f4=0x0;");
				rar.Add("rts;");

				rar.Add("init_x48_calc_buf1(cntr);");
				rar.Add("nop;");
				rar.Add("f8=f8*f12, f12=f14;");
				// Inner loop runs BlockSize minus one times, e.g. BlockSize 64 gives 63.
				rar.Add("lcntr="+(this.BlockSize-1).ToString()+",do "+this.Text+"_k until lce;");
				rar.Add("modify(i4,m0);");
				rar.Add("m0=ax0;");
				rar.Add("nop;");
				rar.Add(this.Text+"_j:nop;");
				rar.Add("ar=ay0-ax0;");
				rar.Add("NONE=pass ax0;");
				rar.Add("ax0=ay0;");
				rar.Add("ar=ax0;");
				rar.Add("m6=3;");
				rar.Add("l6=3;");
				rar.Add("ar=ax0+m0;");
				rar.Add("r15=dm(i4,m0);");
				rar.Add(this.Text+"_k:nop;");
				// Steps back twice RepCount, e.g. RepCount 3 emits m1=-6.
				rar.Add("m1="+(-2L*this.RepCount).ToString()+";");
				rar.Add("modify(i4,m1);");
				rar.Add("dm(i4,m0)=f4;");
				rar.Add("rts (db);");

				return rar;
			}
		}
	}
}
