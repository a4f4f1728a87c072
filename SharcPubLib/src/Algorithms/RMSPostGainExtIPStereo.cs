/*
 * Exposes a stereo RMS level block to the design tool: it declares its memory needs, writes its
 * parameters to the DSP, and emits the block's assembly text. ReceiveData turns the values in rarr
 * into packages at fixed offsets in a 43-word parameter block. The five log coefficients are
 * written only on the first call after SetParamFlags. The table, release, range, slew and window
 * values are rewritten on every call. Code then refers to the same ".logcoeffs" and ".tab"
 * symbols, so the names built in both places must match.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using SharcPubLib;

namespace SharcPubLib
{
    /// <summary>
    /// Three inputs and two outputs. MakePin marks the third input as Ext_Aud, and Code then treats
    /// it as the detector input.
    /// </summary>
    [Serializable]
	[AlgFriendlyName("RMS Stereo Ext Input (Post Gain)")]
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Stereo.Ext Detector Input")]
	[PinsAttribute(3, 2)]
    [PinNameAtt(new string[3] { "Ch1 Input", "Ch2 Input", "RMS Control Input" }, new string[2] { "Ch1 Output", "Ch2 Output" })]
    /// <summary>
    /// RMS Algorithm
    /// </summary>
    public class RMSPostGainExtIPStereo : BaseSharcAlgorithm, ICompressorAlg, ISharcDSP, ISharc46xDSP
    {
		// Set by SetParamFlags and cleared by the next ReceiveData, so the constant log
		// coefficients are written once per request rather than on every update.
		private bool PackAllParams;
		// Five constants at parameter addresses 1 to 5. Their count fixes the addresses of slew,
		// window, range and table, the size of SizeParamMem, and the m2 value in Code.
		private double[] logcoeffs;
		
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack, logpack;
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RMSPostGainExtIPStereo() : base()
		{
			logcoeffs=new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RMSPostGainExtIPStereo(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context) : base(info,context)
		{
			// The deserialization constructor does not run the default one, so the array is filled
			// here too. Otherwise SizeParamMem, ReceiveData and Code would throw on a null array.
			logcoeffs=new double[] {.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}
		
		// The table occupies parameter addresses 9 to 42, and its length is also emitted as l2 in
		// Code.
		private uint TableSize {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 34; }
		}
		
		public override long SizeState32Mem { 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 3; }
		}
		
		public override long SizeState48Mem {
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0; }
		}
		
		// 5 + 34 + 4 = 43 words. The four single values are release at 0, slew at 6, window at 7
		// and range at 8.
		public override long SizeParamMem {
			
			//log coeffs, table, release, slew, RMS window and range
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return logcoeffs.Length + TableSize + 4; }
		}
		
		public override long SizeCirc32Mem {
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0; }
		}
		
		public override long SizeCirc48Mem {
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0; }
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
		{
			// Always reports success and reserves nothing, so ReturnResources has nothing to
			// release.
			return true;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The pin made while two already exist gets Ext_Aud data in place of the requested
			// type.
			if(this.PinCount==2) data=BasePin.PinData.Ext_Aud;
			return base.MakePin(dir, signal, data);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
		{
			PackAllParams=true;
		}

		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
		{
			
			try
			{
				
			
			if(PackAllParams)
			{
				
				logpack=new FloatArrayPackage(this,this.Dsp,this.Text+".logcoeffs",logcoeffs.Length);
				logpack.FriendlyName="log coeffs";
				logpack.mode=1;
				logpack.address=1;
				logpack.DoubleValues=logcoeffs;
			
				this.Dsp.Write(logpack);
				
				PackAllParams=false;
			}
			
			// Takes rarr elements 1 to 34 and writes them at address 9, just after range. If rarr
			// is too short, or an element is not a double, an exception is raised and the catch
			// below replaces it.
			tabpack=new FloatArrayPackage(this,this.Dsp,this.Text+".tab",(int) this.TableSize);
				tabpack.FriendlyName="table";
				tabpack.mode=1;
				tabpack.address=(uint) logcoeffs.Length + 4;
				tabpack.DoubleValues=(double[]) rarr.GetRange(1,(int) TableSize).ToArray(typeof(double));
			
				this.Dsp.Write(tabpack);
				

				packarr=new FloatPackage[3];
				
				//release time	
				double Release=1-Math.Pow(10,((double) rarr[40])/(10*(FS+0.000001)));
				Release=Math.Abs(Release);
				packarr[0]=new FloatPackage(this,this.Dsp,this.Text+".RTIME",-1,"Release time");
				packarr[0].mode=1;
				packarr[0].address=0;
				packarr[0].DoubleValue=Release;
				
				//range
				double Range=Math.Pow(10,((double) rarr[41])/(20));
				packarr[1]=new FloatPackage(this,this.Dsp,this.Text+".RANGE",-1,"Range");
				packarr[1].mode=1;
				packarr[1].address= (uint) logcoeffs.Length + 3;
				packarr[1].DoubleValue=Range;
				
				//slew value
				double Slew=((double) rarr[43])/(FS+0.000001);
				packarr[2]=new FloatPackage(this,this.Dsp,this.Text+".SLW",-1,"Slew");
				packarr[2].mode=1;
				packarr[2].address= (uint) logcoeffs.Length + 1;
				packarr[2].DoubleValue=Slew;
				
				this.Dsp.Write(packarr);
				
				
				// With FS = 48000 and rarr[42] = 10, this gives 480. The cast truncates any
				// fraction toward zero.
				int TBL=(int) (FS*((double) rarr[42])/1000);
				
				
				pack=new FixInt32Package(this,this.Dsp,this.Text+".FT",32,0,-1,"RMS window");
				pack.mode=1;
				pack.address=(uint) logcoeffs.Length + 2;
				pack.DoubleValue=TBL;
				
				this.Dsp.Write(pack);
				
				
			}
			catch
			{
				// Every exception raised above is replaced by this one, so the original cause is
				// not carried to the caller.
				throw(new System.ArgumentOutOfRangeException("","Error writing to DSP."));
			}
		}
		public override ArrayList Code 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arr=new ArrayList();
				// Only the Ext_Aud input gets the long routine. The nop runs after each jump are
				// part of the emitted text and are counted by the layout.
				for(int i=0;i<this.PinCount;i++) 
				if(((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input) && ((Pins[i] as BasePin).Data==BasePin.PinData.Ext_Aud) )
				{
					arr.Add("@migrate_source_from_" + (this.Pins[i] as BasePin).Name + ";");
					arr.Add("(@pm, @noswap)");
					arr.Add("jump @in_even;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					// These symbols are the same ".logcoeffs" and ".tab" names that ReceiveData
					// writes, so renaming either side must be matched on the other.
					arr.Add("m2=" + logcoeffs.Length + ";@i2=" + this.Text + ".logcoeffs;");
					arr.Add("pm(@m1_RMSPostGain_mem_b0,@slw) = dm(@i1,@m1);");
					arr.Add("@b2=" + this.Text + ".tab;");
					arr.Add("pm(@m1_RMSPostGain_mem_m1,@ds) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m2,@euler) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m3,@sc) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m4,@nov) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m9,@ratio1) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m10,@sem) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m11,@aem) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m12,@k1) = dm(@i1,@m1);");
					arr.Add("pm(@m1_FT,@temp) = dm(@i1,@m1);");
					arr.Add("pm(@m2_RMSPostGain_mem_m0,@logcf) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_b1,@snv) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_b3,@RMSoffset) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_b4,@mixpara) = dm(@i1,@m1);");
					arr.Add("pm(@m1_RMSPostGain_mem_m6,@ti) = dm(@i1,@m1);");
					arr.Add("jump @inexit;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("l2=" + TableSize.ToString() + ";");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
					arr.Add("nop;");
				}
				// Each plain audio input is stored through i1/m1 after the detector routine, in
				// pin order.
				for(int i=0;i<this.PinCount;i++) 
				if(((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input) && ((Pins[i] as BasePin).Data==BasePin.PinData.Audio))
				{
					arr.Add("dm(@i1, @m1) = " + (this.Pins[i] as BasePin).Name + ";");
					arr.Add("nop;");
					arr.Add("nop;");
				}
				
				return arr;
			}
		}
    }
}
