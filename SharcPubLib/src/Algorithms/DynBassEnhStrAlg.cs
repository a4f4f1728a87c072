/*
 * Runs a two-input, two-output bass-enhancement block on the DSP. Initialize creates the parameter
 * packages once. ReceiveData takes four user values and calls two senders. SendBoostInfo writes
 * the start gain and boost, then a low-pass filter derived from the frequency. SendCompressorInfo
 * writes an attack constant and a set point. Each value goes to a fixed slot of the block's
 * nine-word parameter memory. The Code property separately builds the DSP program text, one line
 * per entry. That program declares its variables, runs a setup routine once, then loops once per
 * sample.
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
using WeldeLin;

namespace SharcPubLib
{
	[Serializable]
	[AlgFriendlyName("Dynamic Bass Enhancement Stereo")]
	[PinsAttribute(2,2)]
	[PinNameAtt(new string[]{"Ch1 Input","Ch2 Input"}, new string[]{"Ch1 Output","Ch2 Output"})]
	[TreeToolBoxAtt("Dynamic Bass.Stereo")]
	public class DynBassEnhStrAlg : BaseSharcAlgorithm, IEnhance,RALDARENCtrls.IEnhanceShared, ISharcDSP, ISharc46xDSP
	{
		// Five low-pass coefficient packages, sent together in one write. They are created in
		// Initialize, so every Send method needs Initialize to have run first.
		private FloatPackage[]		packarr;
		// Start gain, written at parameter address 0.
		private FloatPackage		pack1;
		// Attack constant "a", written at address 6.
		private FloatPackage		pack2;
		// Set point, written at address 7.
		private	FloatPackage		pack3;
		// Boost factor, written at address 8.
		private	FloatPackage		pack4;

		[MethodImpl(MethodImplOptions.NoInlining)] public DynBassEnhStrAlg() 
		{
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)] public DynBassEnhStrAlg(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}

		public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get  { return  16;}}	
		public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}}
		// Nine parameter words: gain at 0, B0 to A2 at 1 to 5, a at 6, SetPoint at 7, boost at 8.
		// These match the addresses set in the Send methods.
		public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  9;}}
		public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}}
		public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)] get { return  0;}} 

		[MethodImpl(MethodImplOptions.NoInlining)] public override void Initialize(BaseCell cell, string sDspName, int iAlgCellIdx)
		{
			base.Initialize(cell, sDspName, iAlgCellIdx);

			// Each package is built once here and reused by every later send; only its value,
			// address and friendly name change per call. Memory-map mode makes each write land at
			// a fixed address.
			packarr = new FloatPackage[5];
			packarr[0] = new FloatPackage(this, Dsp, Text + ".lpfV0");
			packarr[1] = new FloatPackage(this, Dsp, Text + ".lpfV1");
			packarr[2] = new FloatPackage(this, Dsp, Text + ".lpfV2");
			packarr[3] = new FloatPackage(this, Dsp, Text + ".lpfV3");
			packarr[4] = new FloatPackage(this, Dsp, Text + ".lpfV4");


			packarr[0].mode = 1;
			packarr[1].mode = 1;
			packarr[2].mode = 1;
			packarr[3].mode = 1;
			packarr[4].mode = 1;

			pack1 = new FloatPackage(this,Dsp,Text + ".gain");
			pack1.mode = 1;

			pack2 = new FloatPackage(this,Dsp,Text + ".a");
			pack2.mode = 1;


			pack3 = new FloatPackage(this,Dsp,Text + ".SetPoint");
			pack3.mode = 1;

			pack4 = new FloatPackage(this,Dsp,Text + ".boost");
			pack4.mode = 1;



		}
		
		// Expects arr[0] = time constant in milliseconds, arr[1] = threshold, arr[2] = frequency
		// and arr[3] = boost, all boxed doubles. The casts run before either sender's try block,
		// so a wrong element type throws out of here. repcount is not used.
		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReceiveData(ArrayList arr, int repcount)
		{
			
			SendBoostInfo((double)arr[2], (double)arr[3]);
			SendCompressorInfo((double)arr[0],(double)arr[1]);
			
			
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void SendBoostInfo(double frequency, double boost)
		{
			if (this.Locked)
				return;

			try
			{
				// Start gain is sqrt(2 - 2cos(w)) with w = 6.283185308·frequency/FS. For example,
				// frequency = FS/4 gives cos ≈ 0, so gains ≈ 1.414; a frequency of 0 gives a gain
				// of 0.
				double gains=2-2*Math.Cos(6.283185308*frequency/this.FS);
				gains = Math.Sqrt(gains);
				
				pack1.DoubleValue = gains;
				pack1.address=0;
				pack1.FriendlyName="Start Gain";
				Dsp.Write(pack1);
				// Boost in dB becomes a linear factor of 1 or less: boost 6 gives 10^-0.3 ≈ 0.501,
				// and boost 0 gives 1.
				pack4.DoubleValue = Math.Pow(10, -boost/20);
				pack4.address=8;
				pack4.FriendlyName="boost";
				Dsp.Write(pack4);
				// The low-pass cutoff is twice the boost frequency, so a frequency of 60 gives a
				// cutoff of 120.
				SendLowPassFrequency(frequency*2);
			}
			catch{ throw; }
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void SendLowPassFrequency(double freq)
		{
			if (this.Locked)
				return;

			// Q is fixed at 0.707 with 0 gain. This call sits outside the try, so its exceptions
			// reach the caller.
			FilterCoefficients fc = FilterMath.GeneralLowPass(freq,0.707, 0.0, this.FS);
			try
			{
				packarr[0].DoubleValue = fc.B0;
				packarr[1].DoubleValue = fc.B1;
				packarr[2].DoubleValue = fc.B2;
				// The feedback coefficients are stored with their sign flipped; the generated
				// program combines the A terms by addition.
				packarr[3].DoubleValue = -1*fc.A1;
				packarr[4].DoubleValue = -1*fc.A2;

				packarr[0].FriendlyName="B0";
				packarr[1].FriendlyName="B1";
				packarr[2].FriendlyName="B2";
				packarr[3].FriendlyName="A1";
				packarr[4].FriendlyName="A2";

				packarr[0].address=1;
				packarr[1].address=2;
				packarr[2].address=3;
				packarr[3].address=4;
				packarr[4].address=5;
				
				// All five coefficients go out in one array write, to addresses 1 through 5.
				Dsp.Write(packarr);
			}
			catch{ throw; }
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void SendCompressorInfo(double timeconstant, double threshold)
		{
			if (this.Locked)
				return;

			//attack rate constant
			try
			{
				// alpha = 1 - 2.7^(-1/(FS·t)), with t in seconds. At FS 48000 and 1 ms the
				// exponent is about -0.0208, so alpha ≈ 0.0205. Longer time constants push alpha
				// toward 0; a time constant of 0 makes the exponent negative infinity and alpha
				// exactly 1.
				double alpha = 1 - Math.Pow(2.7,-1/((this.FS)*(timeconstant*0.001)));
				pack2.DoubleValue = alpha;
				pack2.address=6;
				pack2.FriendlyName="a";
				Dsp.Write(pack2);
				//set point
				pack3.DoubleValue = Math.Pow(10,-threshold/80);
				// threshold 20 gives 10^-0.25 ≈ 0.562, and threshold 0 gives 1.
				pack3.address=7;
				pack3.FriendlyName="SetPoint";
				Dsp.Write(pack3);
			}
			catch{ throw; }
		}
		// Emits declarations, a call to start_func, and the per-sample loop at start. start_func
		// sets mode1, seeds G1, L1 and U1, runs one pass of the same loop body and jumps to start.
		// The loop body appears twice, so an edit to one copy needs the same edit to the other.
		public override System.Collections.ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList arr;
				arr = new ArrayList();

				bool b = true;
				
				// The first input pin is declared with input and each later input with input_b;
				// output pins produce nothing here.
				for(int i = 0; i < this.PinCount; i++)
				{
					if( (Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						if(b)
						{
							arr.Add("input " + 
								(base.Pins[i] as BasePin).Name + ";");
							b = false;
						}
						else
						{
							arr.Add("input_b " + 
								(base.Pins[i] as BasePin).Name + ";");	
						}
					}
				}
				arr.Add("x_filt, x_low, x_c, tmp[2];");
				arr.Add("B0, B1, B2, A1, A2;");
				arr.Add("VReg;");
				arr.Add("gain, a, SetPoint;");
				arr.Add("UP1,UP2,UP3,GP1,GP2,GP3,U1[2], G1[2], L1[2];");
				
				arr.Add("call start_func;\n");
				arr.Add("start:");
				for(int i = 0; i < this.PinCount; i++)
				{
					if( (Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						arr.Add("readport " + (base.Pins[i] as BasePin).Name 
							+ " with wait8;");
					}
				}
				// Adds the previous pass's x_low into the input, then squares it and keeps the low
				// word MR0 in tmp[0] as the level for the envelope section.
				arr.Add("x_filt = x_filt + x_low;");
				arr.Add("MR=0;MX0=0;MY0=0;MX1=0;MY1=0;tmp[0]=0;tmp[1]=0;");
				arr.Add("MX0 = x_filt;MY0 = MX0; MR = MR + MX0*MY0 (ss);");
				arr.Add("tmp[0]=MR0;MR = 0;");
				arr.Add("L1[0]=VReg;");
				arr.Add("MR=0; MX0=0;MY0=0; MX1=0; MY1=0;");
				arr.Add("MX1=tmp[0];");
				arr.Add("MX0=tmp[0]; MY0=L1[0];");
				arr.Add("MR=SetPoint*MX0*MY0(ss); U1[0]=MR1;");
				arr.Add("MR=0;");
				arr.Add("G1[0]= gain;");
				// On ISharc46xDSP targets the clip width is set to 44 for the conversions below
				// and set back to 48 once VReg is updated; other targets get neither line.
				if (this.Dsp is ISharc46xDSP)
				{
					arr.Add("__fix48float32nonoise_CLIPSETTINGS.actualBits.width=44;");
				}
				arr.Add("MX0=0;MY0=0; MX1=0; MY1=0;");
				arr.Add("MFy=0;");
				arr.Add("Map_SharcFlt(tmp[0], &MFy);");
				arr.Add("MX0=U1[0];MY0=UP1;MR=MX0*MY0(ss);UP3=MR1;");
				arr.Add("MX0=L1[0];MY0=GP1;MR=MX0*MY0(ss);GP3=MR1;");
                arr.Add("MR=0;");
                arr.Add("UP2=UP3+MFy;");
                arr.Add("Map_fix2flt(UP2, &UP1);");
				arr.Add("GP2=GP3+MX1;"); 
				arr.Add("Map_fix2flt(GP2, &GP1);");
				arr.Add("G1[1] = GP1;");
				arr.Add("VReg=G1[1];");
				if (this.Dsp is ISharc46xDSP)
				{
					arr.Add("__fix48float32nonoise_CLIPSETTINGS.actualBits.width=48;");
				}
				// x_c still holds the previous pass's filter output here, because x_c is
				// recomputed further down.
				arr.Add("MX0=x_c;MY0=G1[0];MR=MX0*MY0(ss);x_low=MR1;");
				arr.Add("MR=0;");
				// Moves the current values into the one-step-old slots before the next pass.
				arr.Add("L1[1]=L1[0];");
				arr.Add("U1[1]=U1[0];");
				arr.Add("UP1=UP2;");
				arr.Add("GP1=GP2;");
				arr.Add("G1[0]=G1[1];");
				
				// A2·x_filt goes to tmp[0] and A1 times the carried tmp[1] goes to tmp[1]. Their
				// sum is added to B0·x_filt through MY1 to give x_c, and tmp[0] is then carried in
				// tmp[1] to the next pass.
				arr.Add("MX0 = x_filt;MY0=A2;");
				arr.Add("MR=MX0*MY0(ss);tmp[0]=MR1;MR=0;");
				arr.Add("MX0=tmp[1];MY0=A1;");
				arr.Add("MR=MX0*MY0(ss);tmp[1]=MR1;MR=0;");
				arr.Add("MR = tmp[0] + tmp[1];tmp[1]=MR1;");
				arr.Add("MR=0;");
				arr.Add("MX0 = x_filt;MY0 = B0;");
				arr.Add("MR = MX0*MY0(ss);");
				arr.Add("MY1 = tmp[1];MR = MR1 + MY1;");
				arr.Add("x_c= MR1;");
				arr.Add("MR=0;");
				arr.Add("tmp[1]=tmp[0];");

				arr.Add("MX0=x_c;MY0=boost;MR=MX0*MY0(ss);MX0=MR1;");
				arr.Add("MR=0;");
				// outp0 and outp1 are written in this order on every pass.
				arr.Add("writeport outp0 MX0 with wait8;");
				arr.Add("writeport outp1 x_c with wait8;");
				
				arr.Add("jump start;\n");
				arr.Add("start_func:");

				arr.Add("x_filt, x_low, x_c, tmp[0], tmp[1];");

				arr.Add("UP1,UP2,UP3,GP1,GP2,GP3,L1[2], G1[2], U1[2];");
				arr.Add("B0, B1, B2, A1, A2;");
				arr.Add("gain, a, SetPoint;");
				arr.Add("VReg;");
				// setLPF and setCPF are both called as subroutines.
				arr.Add("call setLPF;");
				arr.Add("call setCPF;");

				if (this.Dsp is ISharc46xDSP)  // 3x Clip Needed b/c of fix conversions in envelope section
				{
					arr.Add("Set(mode1, CLIP);");
					arr.Add("Clear(mode1, BR41H);");
					arr.Add("mode1 = mode1 or FLAG0O;");
					arr.Add("mode1 = mode1 xor FLAG1O;");
					arr.Add("mode1 = mode1 xor FLAG2O;");
				}
				else
				{
					arr.Add("Set(mode1, CLIP);");
					arr.Add("Clear(mode1, CLIP32H);");
					arr.Add("Clear(mode1, BR1H);");
					arr.Add("MODE1 = MODE1 OR BR1H;");
					arr.Add("MODE1= MODE1 XOR ISCMD;");
				}
				arr.Add("G1[0]=0.0001;L1[0]=0;U1[0]=0;");
				arr.Add("G1[1]=0.0001;L1[1]=0;U1[1]=0;");

				for(int i = 0; i < this.PinCount; i++)
				{
					if( (Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						arr.Add("readport " + (base.Pins[i] as BasePin).Name 
							+ " with wait8;");
					}
				}
				arr.Add("x_filt = x_filt + x_low;");

				arr.Add("MR=0;MX0=0;MY0=0;MX1=0;MY1=0;tmp[0]=0;tmp[1]=0;");
				arr.Add("MX0 = x_filt;MY0 = MX0; MR = MR + MX0*MY0(ss);");
				arr.Add("tmp[0]=MR0;MR = 0;");
				arr.Add("L1[0]=VReg;");
				arr.Add("MR=0; MX0=0;MY0=0; MX1=0; MY1=0;");
				arr.Add("MX1=tmp[0];");
				arr.Add("MX0=tmp[0]; MY0=L1[0];");
				arr.Add("MR=SetPoint*MX0*MY0(ss); U1[0]=MR1;");
				arr.Add("MR=0;");
				arr.Add("G1[0]= gain;");
                if (this.Dsp is ISharc46xDSP)
                {
                    arr.Add("__fix48float32nonoise_CLIPSETTINGS.actualBits.width=44;");
                }
				arr.Add("MX0=0;MY0=0; MX1=0; MY1=0;");
				arr.Add("MFy=0;");
				arr.Add("Map_SharcFlt(tmp[0], &MFy);");
				arr.Add ("MX0=U1[0];MY0=UP1;MR=MX0*MY0(ss);UP3=MR1;");
				arr.Add ("MX0=L1[0];MY0=GP1;MR=MX0*MY0(ss);GP3=MR1;");
                arr.Add("MR=0;");
                arr.Add("UP2=UP3+MFy;");
                arr.Add("Map_fix2flt(UP2, &UP1);");
				arr.Add("GP2=GP3+MX1;");
				arr.Add("Map_fix2flt(GP2, &GP1);");
				arr.Add("G1[1] = GP1;");
				arr.Add("VReg=G1[1];");
                if (this.Dsp is ISharc46xDSP)
                {
                    arr.Add("__fix48float32nonoise_CLIPSETTINGS.actualBits.width=48;");
                }
				arr.Add("MX0=x_c;MY0=G1[0];MR=MX0*MY0(ss);x_low=MR1;");
				arr.Add("MR=0;");

				arr.Add("L1[1]=L1[0];");
				arr.Add("U1[1]=U1[0];");
				arr.Add("UP1=UP2;");
				arr.Add("GP1=GP2;");
				arr.Add("G1[0]=G1[1];");
				
				arr.Add("MX0 = x_filt;MY0=A2;");
				arr.Add("MR=MX0*MY0(ss);tmp[0]=MR1;MR=0;");
				arr.Add("MX0=tmp[1];MY0=A1;");
				arr.Add("MR=MX0*MY0(ss);tmp[1]=MR1;MR=0;");
				arr.Add("MR = tmp[0] + tmp[1];tmp[1]=MR1;");
				arr.Add("MR=0;");
				arr.Add("MX0 = x_filt;MY0 = B0;");
				arr.Add("MR = MX0*MY0(ss);");
				arr.Add("MY1 = tmp[1];MR = MR1 + MY1;");
				arr.Add("x_c= MR1;");
				arr.Add("MR=0;");
				arr.Add("tmp[1]=tmp[0];");
				arr.Add("MX0=x_c;MY0=boost;MR=MX0*MY0(ss);MX0=MR1;");
				arr.Add("writeport outp0 MX0 with wait8;");
				arr.Add("writeport outp1 x_c with wait8;");
				
				arr.Add("jump start;");
				return arr;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public override bool ReserveResources(int a)
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReturnResources()
		{

		}
	}
}
