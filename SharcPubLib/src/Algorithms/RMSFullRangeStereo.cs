/*
 * Converts values from a control into parameter memory for a stereo RMS detector, and builds its
 * assembly declarations. ReceiveData takes the control's ArrayList. It writes the log coefficient
 * table once after SetParamFlags, then on every call rewrites the 40-entry gain table and three
 * timing constants at fixed addresses. Parameter memory holds the release alpha at address 0, the
 * log coefficients at 1..5, the RMS alpha at 6, Kaw at 7 and the gain table at 8..47, which
 * matches SizeParamMem's 48 words. Code walks the pins, pairs each input pin with the pin after
 * it, and emits variable and layout lines, with extra entries when Dsp is an ISharc46xDSP.
 */
using System.Collections;
using System.Windows.Forms;
using System;
using SharcPubLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// RMSFullRangeStereo
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt("RMS.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Stereo.No Ext Detector Input")]
	[PinsAttribute (2, 2)]
	[PinNameAtt(new string []{"Ch1 Input", "Ch 2 Input"}, new string []{"Ch1 Output", "Ch2 Output"})]
	[AlgFriendlyName ("RMS Stereo - Full Range")]
	public class RMSFullRangeStereo : BaseSharcAlgorithm, ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared once the log table is written, so the log coefficients
		// go out once per SetParamFlags call rather than on every ReceiveData.
		bool PackAllParams;

		// Gain table length; the control supplies 39 entries and ReceiveData forces the last slot
		// to zero.
		uint TableSize{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 40;}
		}

		public override long SizeState32Mem
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 6;}
		}
		public override long SizeState48Mem
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		// The count of these coefficients fixes the address of every parameter stored after them
		// and enters SizeParamMem.
		double [] logcoeffs;

		// 3 scalars + 40 table entries + 5 coefficients = 48 words, one more than the highest
		// address written (8+39=47).
		public override long SizeParamMem
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 3+TableSize+logcoeffs.Length;}//total size
		}
		public override long SizeCirc32Mem
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		public override long SizeCirc48Mem
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RMSFullRangeStereo() : base()
		{
			//no init
			logcoeffs =new double [] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		// Deserialization does not run the default constructor, so logcoeffs is rebuilt here;
		// without it SizeParamMem and ReceiveData would meet a null array.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RMSFullRangeStereo(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base (info, context)
		{
			//no init
			logcoeffs =new double [] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources (int priority)
		{
			return true;//no more resources needed
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
			//don't have any resources to give back!
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{
			// in params
			PackAllParams=true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				if (PackAllParams)
				{
					//log tables
					logpack=new FloatArrayPackage(this,Dsp,Text+".logpack", logcoeffs.Length);
					logpack.FriendlyName="Log Coeffs";
					logpack.mode=1;
					logpack.address=(uint)1;
					logpack.DoubleValues=logcoeffs;
					Dsp.Write(logpack);
					//fin alloc
					PackAllParams=false;
				}
				//get the table
				double []tempd=new double[TableSize];
				int i;
				// rarr[0] is skipped: entries 1..39 become table slots 0..38.
				for (i=0;i<(TableSize-1);i++)
				{
					tempd[i]=(double)rarr[i+1];
				}
				tempd[TableSize-1]=0;
				
				tabpack=new FloatArrayPackage(this,Dsp,Text+".gainmux", (int)TableSize);
				tabpack.FriendlyName="Gain and Taper";
				tabpack.mode=1;
				// The table follows the release alpha, the five coefficients, the RMS alpha and
				// Kaw, so it starts at 5+3 = address 8.
				tabpack.address=(uint)(logcoeffs.Length+3);
				tabpack.DoubleValues=tempd;
				Dsp.Write(tabpack);

				packarr=new FloatPackage[2];
				//alpha rel
				double alphaL1_=1-System.Math.Pow(10, (double)rarr[40]/(FS*10));
				alphaL1_=System.Math.Abs(alphaL1_);
				packarr[0]=new FloatPackage(this,Dsp,Text+".a1R", -1, Definitions.TAU);
				packarr[0].mode=1;
				packarr[0].address=0;
				packarr[0].DoubleValue=alphaL1_;

				//alpha rms
				double alphaRms=(double)rarr[42]/(FS);
				packarr[1]=new FloatPackage(this,Dsp,Text+".a1RMS", -1, Definitions.TimeConstant);
				packarr[1].mode=1;
				packarr[1].address=(uint)logcoeffs.Length+1;
				packarr[1].DoubleValue=alphaRms;
				Dsp.Write(packarr);

				//aw
				int Kaw=(int)(FS*(double)rarr[41]/(double)1000);
				pack=new FixInt32Package(this,Dsp,Text+".Kaw",32, 0, -1, Definitions.TIME);
				pack.mode=1;
				pack.address=(uint)logcoeffs.Length+2;
				pack.DoubleValue=Kaw;
				Dsp.Write(pack);
			}
			catch
			{
				// Any failed cast, short array or null entry ends up here and the original
				// exception is dropped. If the failure comes after the log table was written,
				// PackAllParams is already false, so a later call does not resend that table.
				throw new System.ArgumentOutOfRangeException("","Bad values from Limiter Gain and Tables Control");
			}
		}

		FloatPackage [] packarr;

		FixInt32Package pack;
		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;

		public override ArrayList Code
		{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arr=new ArrayList();
      
				for (int i=0;i<PinCount;i++)
				{
					// Only input pins start a channel. The i++ below takes the pin right after an
					// input as its output, so the loop never visits that pin, and pins must run
					// input then output.
					if ((Pins[i] as BasePin).Direction!=BasePin.PinDirection.Input)
					{
						continue;
					}
					arr.Add(".VAR Input[1]="+(Pins[i++] as BasePin).Name+";");
					arr.Add(".VAR Output[1]="+(Pins[i] as BasePin).Name+";");
					arr.Add(".VAR/DM LayoutRMS[8]={0,0,0,");
					// ISharc46xDSP targets get an extra zero word in the layout here and at each
					// later check of the same kind.
					if (Dsp is ISharc46xDSP)
					    {arr.Add("0,");}
					    arr.Add("0,");//pstatemem
					    arr.Add("&InStateRMS,");//pstate
					    arr.Add("0, ");// in buffer
					    arr.Add("&Input," );//pinputpointer
					    arr.Add("&Output," );//poutputpointer
					    arr.Add("1,");//blocksize
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    // Joins the coefficient count and the block's Text with no separator.
					    arr.Add(""+logcoeffs.Length+""+Text+"");
					    arr.Add("");
					    arr.Add(Text+"");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					if (Dsp is ISharc46xDSP)
					    {arr.Add("0,");}
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add(".VAR/DM LayoutRMS[8]={0,0,0,");
					    arr.Add("0,");
					if (Dsp is ISharc46xDSP)
					    {arr.Add("0,");}
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					    arr.Add("");
					if (Dsp is ISharc46xDSP)
					    {arr.Add("0,");}
					    // The last line emitted for each channel carries the gain table length,
					    // 40.
					    arr.Add(""+TableSize+"");
				}

			return arr;
			}
		}
	}
}
