/*
 * Converts an incoming parameter list into writes to the processor's parameter memory for one RMS
 * lookup-table block. Both constructors fill the same five log coefficients, which fix the memory
 * size and layout. SetParamFlags arms a one-time write of those coefficients, and each later
 * ReceiveData call writes the table, two coefficients and a delay. Parameter words are laid out
 * as: word 0 holds C, words 1 to 5 the log coefficients, word 6 N, word 7 the delay, and words 8
 * to 40 the table.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;

using System.Runtime.CompilerServices;
    
namespace SharcPubLib
{
    [Serializable()]
    [AlgFriendlyName("RMS LUT")]
    [PinNameAtt(new string[] {"Input Signal"},new string[] {"Table Output"})]
    [PinsAttribute(1,1)]
    [TreeToolBoxAtt("Look Up Tables")]
   	public class RMSLUTAlg : BaseSharcAlgorithm, IRMSTable, ISharcDSP, ISharc46xDSP
	{
		private bool PackAllParams = false;

		private double[] logcoeffs;

		private Analog.BaseLib.IC.FloatPackage[] packarr;

		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		private int TableSize
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				return 33;
			}
		}

		public override long SizeState32Mem
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				return 3;
			}
		}

		public override long SizeState48Mem
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				// 5 log coefficients plus 33 table entries plus the C, N and delay words gives 41
				// words, matching the layout's last address of 40.
				return logcoeffs.Length + TableSize + 3;
			}
		}

		public override long SizeCirc32Mem
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
			}
		}
		

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public RMSLUTAlg()
			: base()
		{
			// Filled in both constructors because SizeParamMem and the package addresses read its
			// length; for example, index 0 is 4.3429448/5 = 0.86858896.
			logcoeffs = new double[5];
			logcoeffs[0] = 4.3429448/5;
			logcoeffs[1] = 4.3429448/4;
			logcoeffs[2] = 4.3429448/3;
			logcoeffs[3] = 4.3429448/2;
			logcoeffs[4] = 4.3429448;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public RMSLUTAlg(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			logcoeffs = new double[5];
			logcoeffs[0] = 4.3429448/5;
			logcoeffs[1] = 4.3429448/4;
			logcoeffs[2] = 4.3429448/3;
			logcoeffs[3] = 4.3429448/2;
			logcoeffs[4] = 4.3429448;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// A pin made while one pin already exists is forced to fixed-point data.
			if (base.PinCount == 1)
				data = BasePin.PinData.FixedType;
			return base.MakePin(dir, signal, data);
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
		{
			return true;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
		{
			this.PackAllParams = true;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
		{
			
			try
			{
				// Log coefficients are written only once after SetParamFlags, then the flag is
				// cleared; the table and remaining values are rewritten on every call.
				if(this.PackAllParams == true)
				{
					this.logpack = new FloatArrayPackage(this,Dsp,this.Text+"_RMSLUTAlglog1",logcoeffs.Length);
					logpack.FriendlyName = "z_rmslutalglog1";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues = this.logcoeffs;
					Dsp.Write(logpack);
					PackAllParams = false;
				}

				this.tabpack = new FloatArrayPackage(this,Dsp,this.Text+"_RMSLUTAlgtab1",TableSize);
				tabpack.FriendlyName = "z_rmslutalgtab1";
				tabpack.mode = 1;
				tabpack.address = (uint)(logcoeffs.Length+3);
				// Table entries come from list positions 1 to 33, and each element must be a boxed
				// double or the conversion throws.
				tabpack.DoubleValues = (double[])((rarr.GetRange(1,TableSize)).ToArray(typeof(double)));
				Dsp.Write(tabpack);								

				this.packarr = new FloatPackage[2];
				// With rarr[41] = -4800 and FS = 48000, the exponent is -0.01, 10^-0.01 ≈ 0.9772,
				// so a ≈ 0.0228; the tiny addend keeps the divisor nonzero when FS is 0.
				double a = (1 - Math.Pow(10,(((double)rarr[41])/(10*(FS + 0.000001)))));	
				a = Math.Abs(a);
				packarr[0] = new FloatPackage(this,Dsp,this.Text+"_RMSLUTAlgparam1",-1,"C");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = a;

				double an = ((double)rarr[43])/(FS + 0.000001);
				packarr[1] = new FloatPackage(this,Dsp,this.Text+"_RMSLUTAlgparam2",-1,"N");	
				packarr[1].mode = 1;
				packarr[1].address = (uint)(logcoeffs.Length+1);
				packarr[1].DoubleValue = an;

				Dsp.Write(packarr);

				// Milliseconds to whole samples, truncated: 10 ms at FS = 48000 gives 480.
				int q = (int)(FS*(double)rarr[42]/1000.00);
				pack = new FixInt32Package(this,Dsp,this.Text+"_RMSLUTAlgrdel",32,0,-1,"NsDelay");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length+2);
				pack.DoubleValue = (double)q;
				Dsp.Write(pack);


			}
			catch
			{
				// Any failure, such as a short list or a value that is not a double, is reported
				// as this single exception.
				throw (new ArgumentOutOfRangeException("",
					"Cannot determine parameter values for RMS LUT Sharc Algorithm "));
			}
		}

	}

}
