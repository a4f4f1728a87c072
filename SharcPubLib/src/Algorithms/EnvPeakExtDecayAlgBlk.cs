/*
 * A peak envelope follower that works on whole blocks, with a second input that supplies the decay
 * from outside. ReceiveData turns the host's attack time into a sample count and writes it to the
 * single parameter word. MakePin makes both input pins carry values, and Code emits the assembly
 * listing built from BlockSize and the block's Text. No resources are reserved beyond the memory
 * sizes declared here.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using RALDARENCtrls;
using FixIntLib;
namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("Peak Envelope with external decay")]
	[TreeToolBoxAtt("Envelope.Peak")]
	[Pins(2,1)]
	[PinNameAtt(new string[]{"Input","Control Input"},new string[]{"Output"})]
	public class EnvPeakExtDecayAlgBlk : BaseSharcAlgorithm,IEnvelopePeakAlgExtDecay,ISharcDSP,ISharc46xDSP,IBlockAlg
	{
		// Uses two words of 32-bit state; the only parameter word holds the attack, and no 48-bit
		// or circular memory is used.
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
				return(1);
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
		public EnvPeakExtDecayAlgBlk() : base()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnvPeakExtDecayAlgBlk(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList arr,int repcount)
		{
			// If AlgUtility.DObf returns true, nothing is written to the processor.
			if(AlgUtility.DObf(0x0264))
			{
				return;
			}
			else
				try
				{
					FixInt32Package[] packarr=new FixInt32Package[1];
					// arr[0] must be a boxed double in milliseconds; it becomes a whole number of
					// samples, FS*ms/1000 truncated, so 10 ms at 48000 Hz gives 480.
					double attackms = (int) (base.FS*(double)arr[0] / 1000);
					packarr[0] = new FixInt32Package(this,null,base.Text+AlgUtility._(0x133BC),28,0);
					packarr[0].mode=1;
					// Address 0 is the one word counted by SizeParamMem.
					packarr[0].address = 0;
					packarr[0].protocol=0;
					packarr[0].DoubleValue = attackms;
					base.Dsp.Write(packarr);
				}
				catch
				{
					// Any failure, such as a non-double entry, a missing element or an error from
					// the Dsp write, is reported as ArgumentOutOfRangeException, and the original
					// exception is dropped.
					throw new ArgumentOutOfRangeException("",AlgUtility._(0x133D4));
				}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// When PinCount is 1 or 2 at call time, the requested data kind is overridden with
			// VALUE, whatever the caller passed.
			if(PinCount==1 || PinCount==2)
			{
				data = BasePin.PinData.VALUE;
			}
			return(base.MakePin (dir, signal, data));
		}
		// Always succeeds, and ReturnResources does nothing, so this block holds nothing outside
		// its declared memory.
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
				if(AlgUtility.DObf(0x0268))
				{
					return null;
				}
				else
					retval = new ArrayList();
					retval.Add(AlgUtility._(0x10F6));
					retval.Add(AlgUtility._(0x1994));
					retval.Add(AlgUtility._(0x11A6));
					retval.Add(AlgUtility._(0x0FAC));
					retval.Add(AlgUtility._(0x0FFC));
					retval.Add(AlgUtility._(0x105C));
					retval.Add(AlgUtility._(0x151C));
					retval.Add(AlgUtility._(0x1146));
					retval.Add(AlgUtility._(0x156E));
					retval.Add(AlgUtility._(0x13F1A));
					retval.Add(AlgUtility._(0x13C7C));
					retval.Add(AlgUtility._(0x13CB6));


				// The loop count here is the full BlockSize, paired with this block's Text.
				retval.Add(AlgUtility._(0x125C)+ (this.BlockSize).ToString()+ AlgUtility._(0x0B42)+base.Text + AlgUtility._(0x13D0C));
				retval.Add(AlgUtility._(0x13F6E));
				retval.Add(AlgUtility._(0x13FE2));
				retval.Add(AlgUtility._(0x13DB6));
				retval.Add(AlgUtility._(0x1403E));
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
