/*
 * Runs a one-input envelope follower on the DSP. ReceiveData turns three user values into alpha,
 * beta and a hold count, and writes them to parameter addresses 0, 1 and 2 through packages built
 * fresh on each call. Nothing is written while the block is Locked. The Code property emits the
 * per-sample program. It rectifies the input, blends it with the previous envelope and runs a hold
 * counter. It then writes the envelope to outp0.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using SharcPubLib;


namespace SharcPubLib
{
	[Serializable]
	[PinsAttribute(1,1)]
	[PinNameAtt(new string[]{"Input"}, new string[]{"Output"})]
	[AlgFriendlyName("RMS Envelope")]
	[TreeToolBoxAtt("Envelope")]
	public class RMSEnvelope : BaseSharcAlgorithm, IEnvelopeAlg, ISharcDSP, ISharc46xDSP
	{
		// Rebuilt on every ReceiveData call rather than once in Initialize.
		private FloatPackage[] packarr;
		private FixInt32Package pack;

        [MethodImpl(MethodImplOptions.NoInlining)] public RMSEnvelope()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public RMSEnvelope(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}


		public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  2;}}	
		public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}}
		// Three parameter words: alpha at 0, beta at 1, holdtime at 2.
		public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  3;}}
		public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}}
		public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}} 



		[MethodImpl(MethodImplOptions.NoInlining)] public override bool ReserveResources(int b)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReturnResources()
		{
		}

		// Reads rarr[0] for alpha, rarr[1] as a hold time in milliseconds and rarr[2] for beta;
		// each must be a boxed double. Any failure inside, including a bad cast or a failed write,
		// is rethrown as ArgumentOutOfRangeException. In that case alpha and beta may already be
		// written when the holdtime step fails.
		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReceiveData(ArrayList rarr, int repcount)
		{
			if (this.Locked)
				return;

			try
			{

				packarr = new FloatPackage[2];

				// The small addend keeps the divisor nonzero when FS is 0. At FS 48000, rarr[0] =
				// 100 gives 10^(100/480000) ≈ 1.00048, so a ≈ -0.00048, and Abs makes it 0.00048.
				double a = 1-(Math.Pow(10,(double)rarr[0]/(10*(this.FS+0.000001))));
				a = Math.Abs(a);
				packarr[0] = new FloatPackage(this, Dsp, Text + ".alpha",-1,"a");
				packarr[0].mode = 1;
				packarr[0].address=0;
				packarr[0].DoubleValue=a;


				// Beta doubles the exponent and inverts the result: at FS 48000, rarr[2] = 100
				// gives 1/10^(200/480000) ≈ 0.99904. Larger values give a smaller beta, and 0
				// gives exactly 1.
				double b = 1/(Math.Pow(10,(double)rarr[2]*2/(10*(this.FS+0.000001))));
				packarr[1] = new FloatPackage(this, Dsp, Text + ".beta",-1,"-70");
				packarr[1].mode = 1;
				packarr[1].address=1;
				packarr[1].DoubleValue=b;

				Dsp.Write(packarr);


				// The hold time in milliseconds becomes a whole sample count, truncated toward
				// zero: 10 ms at 48000 gives 480.
				double holdtime = (int)((this.FS)*(double)rarr[1]/1000);
				pack = new FixInt32Package(this, Dsp, Text + ".holdtime",32,0,-1,"-10");
				pack.mode = 1;
				pack.address=2;
				pack.DoubleValue=holdtime;
				Dsp.Write(pack);
			}
			catch
			{
				System.ArgumentOutOfRangeException error = new System.ArgumentOutOfRangeException("","Incorrect data type in alg");
				throw error;
			}
		}

		#region Code Generation
		public override System.Collections.ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList arr;
				arr = new ArrayList();

				// Only input pins produce declarations and readport lines.
				for(int i = 0; i < this.PinCount; i++)
				{
					if( (Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						arr.Add("input " + (Pins[i] as BasePin).Name + ";");
					}
				}

				arr.Add("x, x_abs, alphaTerm, random, envelope_new, envelope_old, newpeakterm;");

				arr.Add("setpoint, holdtime, cnt, alpha, beta;");

				arr.Add("start:");

				for(int i = 0; i < this.PinCount; i++)
				{
					
					if( (Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						arr.Add("readport " + (Pins[i] as BasePin).Name 
							+ " with wait8;");
					}
				}

				// The rectified input is scaled by alpha and added to the previous envelope, which
				// is first converted to float; the sum becomes alphaTerm.
				arr.Add("x_abs = ABS x;");
				arr.Add("alphaTerm=0;");
				arr.Add("MFx=x_abs;");


				arr.Add("Map_fix2flt(envelope_old, &MFy);");


				arr.Add("MX0=alpha;MY0=MFx;");
				
				arr.Add("MR = MFy + MX0*MY0(ss);MFr = MR1;");
				arr.Add("Map_SharcFlt(MFr, &alphaTerm);");
				arr.Add("MX0=0;MY0=0;MR=0;MFr=0;MFy=0;MFx=0;");

				arr.Add("peakterm=0;");

				arr.Add("newpeakterm=envelope_old;");
				arr.Add("cntr = cnt;");
				// The new envelope is the larger of peakterm and alphaTerm. MR then holds old
				// minus new, and that value picks the branch below.
				arr.Add("envelope_new = larger(peakterm, alphaTerm);");	

				arr.Add("MX0=envelope_new;");

				arr.Add("MX1=envelope_old;");

				arr.Add("MR=MX1-MX0(ss);");

				arr.Add("reg_dump;");


				// If the old envelope is at least the new one, control jumps to setcount, which
				// reloads cnt with holdtime. Otherwise a hardware loop of holdtime iterations
				// decrements cntr, after which cnt is cleared.
				arr.Add("if sge Mr1 jump setcount;");

				arr.Add("newpeakterm=0;");
				
				arr.Add("lcntr = holdtime, do holdtimer until LCE;");
			
				arr.Add("cntr = cntr - 1;");
	
				arr.Add("holdtimer:");
				arr.Add("if gt Mr1 jump setcount;");
				arr.Add("cnt = 0;");  
				
				arr.Add("jump end_setup;");

				arr.Add("setcount:");

				arr.Add("cnt = holdtime;");
				
				arr.Add("peakterm= envelope_old * beta;");
				arr.Add("newpeakterm=peakterm;");
				arr.Add("end_setup:");
				arr.Add("reg_dump;");

				arr.Add("peakterm = newpeakterm;");

				arr.Add("MX0=envelope_new;");
				arr.Add("reg_dump;");
				arr.Add("writeport outp0 MX0 with wait8;");

				arr.Add("MX0=0;");
				arr.Add("MR=0;");   
				arr.Add("MFr=0;");
				arr.Add("MFx=0;");
				arr.Add("MFy=0;");

				// Saves the envelope for the next sample. The lines after it load several state
				// variables into MX0, MY0, MFx, MFy, MR1 and MR0 before the final reg_dump.
				arr.Add("envelope_old=envelope_new;");

				arr.Add("MD0 = RND32(envelope_new);");
				arr.Add("MX0.L = DM(MD0);");
				arr.Add("MD0 = MD0 +1;");
				arr.Add("MX0.H = DM(MD0);");
				
				arr.Add("MD0 = RND32(x);");
				arr.Add("MY0.L = DM(MD0);");
				arr.Add("MD0 = MD0 +1;");
				arr.Add("MY0.H = DM(MD0);");

				arr.Add("MD0 = RND32(alphaTerm);");
				arr.Add("MFx.L = DM(MD0);");
				arr.Add("MD0 = MD0 +1;");
				arr.Add("MFx.H = DM(MD0);");

				arr.Add("MD0 = RND32(peakterm);");
				arr.Add("MFy.L = DM(MD0);");
				arr.Add("MD0 = MD0 +1;");
				arr.Add("MFy.H = DM(MD0);");

				arr.Add("MD0 = RND32(newpeakterm);");
				arr.Add("MR1 = DM(MD0);");

				arr.Add("MD0 = RND32(envelope_old);");
				arr.Add("MR0 = DM(MD0);");


				arr.Add("reg_dump;");
				
				return arr;
			}
		}
		#endregion
	}
}
