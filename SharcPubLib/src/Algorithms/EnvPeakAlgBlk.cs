/*
 * A peak envelope follower that works on whole blocks, with separate attack and release settings.
 * ReceiveData converts both host values using the sample rate FS and writes them to two parameter
 * words: attack as an integer sample count at address 0, and release as a floating-point
 * multiplier at address 1. Code then emits the listing using BlockSize and the block's Text.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

using RALDARENCtrls;
using FixIntLib;
namespace SharcPubLib
{
	[Serializable()]
	[TreeToolBoxAtt("Envelope.Peak")]
	[Pins(1,1)]
	[PinNameAtt(new string[]{"Input"},new string[]{"Output"})]
	[AlgFriendlyName("Peak Envelope")]
	public class EnvPeakAlgBlk : BaseSharcAlgorithm,IEnvelopePeakAlg,ISharcDSP,ISharc46xDSP,IBlockAlg
	{
		// Both fields are replaced on every ReceiveData call and keep the last packages written to
		// the Dsp.
		FloatPackage[] packarr;
		FixInt32Package pack;
		public override long SizeState32Mem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return(2);
			}
		}
		public override long SizeState48Mem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return(0);
			}
		}
		public override long SizeParamMem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Two parameter words: attack at address 0 and release at address 1.
				return(2);
			}
		}
		public override long SizeCirc32Mem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return(0);
			}
		}
		public override long SizeCirc48Mem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return(0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnvPeakAlgBlk() : base()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnvPeakAlgBlk(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr,int repcount)
		{
			if(AlgUtility.DObf(0x026C))
			{
				return;
			}
			else
				try
				{
					packarr = new FloatPackage[1];

					// rarr[0], in milliseconds, becomes a truncated sample count; 5 ms at 48000 Hz
					// gives 240.
					double attackms = (int) (base.FS*(double)rarr[0] / 1000);
					pack = new FixInt32Package(this,base.Dsp,base.Text+AlgUtility._(0x133BC),32,0,-1,AlgUtility._(0x133C8));
					pack.mode = 1;
					pack.address = 0;
					pack.DoubleValue = attackms;	
					// Attack is written before release is computed, so if the release step throws,
					// the attack value is already on the processor.
					base.Dsp.Write(pack);

					// Release is 10 raised to minus rarr[1]*2/(10*FS). With rarr[1]=60 and
					// FS=48000 the exponent is about 0.00025 and the result about 0.99942, a value
					// just below 1. The 1e-6 keeps the divisor nonzero when FS is 0.
					double release = 1/Math.Pow(10.0,(double)rarr[1] * 2 / (10 * ((base.FS) + 1e-6)));
					packarr[0] = new FloatPackage(this,base.Dsp,base.Text+AlgUtility._(0x133A0),-1,AlgUtility._(0x133AE));
					packarr[0].mode = 1;
					packarr[0].address = 1;
					packarr[0].DoubleValue = release;	
					base.Dsp.Write(packarr);
				}
				catch
				{
					// Any failure in either conversion or write surfaces as
					// ArgumentOutOfRangeException, and the original exception is lost.
					throw new ArgumentOutOfRangeException("",AlgUtility._(0x133D4));
				}

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// Only the pin created when PinCount is 1 is forced to carry VALUE data.
			if(PinCount==1 )
			{
				data = BasePin.PinData.VALUE;
			}
			return(base.MakePin (dir, signal, data));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int a)
		{

			return(true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList retval;
				// A true result from AlgUtility.DObf makes Code return null.
				if(AlgUtility.DObf(0x0270))
				{
					return null;
				}
				else
					retval = new ArrayList();
					retval.Add(AlgUtility._(0x10F6));
					retval.Add(AlgUtility._(0x1146));
					retval.Add(AlgUtility._(0x11A6));
					retval.Add(AlgUtility._(0x0FAC));
					retval.Add(AlgUtility._(0x0FFC));
					retval.Add(AlgUtility._(0x105C));
					retval.Add(AlgUtility._(0x14084));
					retval.Add(AlgUtility._(0x13C7C));
					retval.Add(AlgUtility._(0x1412C));
					retval.Add(AlgUtility._(0x125C)+(this.BlockSize).ToString()+ AlgUtility._(0x0B42)+base.Text + AlgUtility._(0x13D0C));
				retval.Add(AlgUtility._(0x13F6E));
				retval.Add(AlgUtility._(0x13DB6));
				retval.Add(AlgUtility._(0x13E18));
				retval.Add(AlgUtility._(0x14068));
				retval.Add(AlgUtility._(0x13E42));
				retval.Add(AlgUtility._(0x13E60));
				retval.Add(AlgUtility._(0x13E80));
				retval.Add(base.Text + AlgUtility._(0x13EA2));
				retval.Add(AlgUtility._(0x324E));
				retval.Add(AlgUtility._(0x73E8));
				return(retval);
			}
		}
	}
}
