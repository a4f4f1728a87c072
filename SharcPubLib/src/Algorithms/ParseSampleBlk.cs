/*
 * Lets the host set a value for each repetition of this block. Each repetition owns one parameter
 * word, so SizeParamMem grows with RepCount. ReceiveData writes the first value in rarr, minus
 * one, into the word at that repetition's address. MakePin forces every pin to carry 32-bit fixed
 * coefficient data. Code emits assembly that embeds RepCount, an eighth of BlockSize and the
 * negated pin count.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

using FixIntLib;

namespace SharcPubLib
{
	[Serializable(), AlgFriendlyName("Control Parse (Block)"), PinNameAtt(new string[]{"Input"},new string[]{"Output"}), Pins(1,1), TreeToolBoxAtt("DSP Functions")]
	public class ParseSampleBlk : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IBlockAlg, IBlockSampleSelect
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ParseSampleBlk() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ParseSampleBlk(SerializationInfo info, StreamingContext context) : base(info,context)	{}

		#region Overrides
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 0;}
		}

		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		// One parameter word per repetition; a RepCount of 4 reserves four words, addressed 0 to 3
		// by the repcount passed to ReceiveData.
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return this.RepCount;}
		}

		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 0;}
		}

		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}
		#endregion

		#region Overrides
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources (int i)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The requested data kind is ignored; every pin is created as FIX32COEFF, whatever the
			// caller passes.
			return base.MakePin (dir, signal, BasePin.PinData.FIX32COEFF);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				// Unlike the read-back blocks, this path does not check Dsp.AllowCommunication;
				// the value comes from the first element of rarr and must be a boxed int.
				int n = (int)rarr[0];

				FixInt32Package FixBlock = new FixInt32Package(this, Dsp, Text, 32, 0, repcount, SharcPubLibLoc.GetString(192198));
				FixBlock.mode			= 1;
				// The repetition number picks both the address and the parameter name suffix, so
				// repcount 2 writes to address 2, under Text plus the localized suffix plus "2".
				FixBlock.address		= (uint)repcount;
				FixBlock.parameterName	= this.Text + SharcPubLibLoc.GetString(192198) + repcount.ToString();
				// Stored as the value minus one, so an rarr[0] of 5 writes 4.
				FixBlock.DoubleValue	= (double)(n-1);

				Dsp.Write(FixBlock);

			}
			catch 
			{
				// Any failure, including a missing or non-int rarr entry or a failed write, is
				// rethrown as this localized ArgumentOutOfRangeException.
				throw new ArgumentOutOfRangeException(SharcPubLibLoc.GetString(100310), SharcPubLibLoc.GetString(13394));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBlockSize()
		{
			return BlockSize;
		}
		#endregion

		#region Code property
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList array = null;
				
				array = new ArrayList();

				for(int n=0; n<PinCount; n++)
				{ 
					if ( ((BasePin)Pins[n]).Direction == BasePin.PinDirection.Input )
					{
						//	Add to the array the symbol to name this pin
						array.Add(SharcPubLibLoc.GetString(4280));					
						array.Add(SharcPubLibLoc.GetString(4012));
						array.Add(SharcPubLibLoc.GetString(5280));
						array.Add(SharcPubLibLoc.GetString(4188));
						// RepCount goes into this line, the same count used for the parameter
						// words reserved by SizeParamMem.
						array.Add(SharcPubLibLoc.GetString(4700) + this.RepCount.ToString() + SharcPubLibLoc.GetString(2882) + Text + SharcPubLibLoc.GetString(5580));
						array.Add(SharcPubLibLoc.GetString(13722));
						array.Add(SharcPubLibLoc.GetString(192214));
						array.Add(SharcPubLibLoc.GetString(192264));
						array.Add(SharcPubLibLoc.GetString(192358));
						array.Add(SharcPubLibLoc.GetString(192452));
						array.Add(SharcPubLibLoc.GetString(4342));
						array.Add(SharcPubLibLoc.GetString(5280));

						array.Add(SharcPubLibLoc.GetString(4518));
						// An eighth of BlockSize by integer division, so 64 gives 8 and 60 gives
						// 7.
						array.Add(SharcPubLibLoc.GetString(4700) + (BlockSize/8).ToString() + SharcPubLibLoc.GetString(2882) + Text + SharcPubLibLoc.GetString(14588));
						array.Add(SharcPubLibLoc.GetString(192476));
						array.Add(SharcPubLibLoc.GetString(192476));
						array.Add(SharcPubLibLoc.GetString(192476));
						array.Add(Text + SharcPubLibLoc.GetString(192076));
						array.Add(Text + SharcPubLibLoc.GetString(192566));
						array.Add(SharcPubLibLoc.GetString(5206));
						// The pin count enters negated, so a block with two pins writes -2.
						array.Add(SharcPubLibLoc.GetString(6344) + (-1*PinCount).ToString() + SharcPubLibLoc.GetString(6224));

						if (Dsp is ISharc46xDSP)
							array.Add(SharcPubLibLoc.GetString(5268));
					}	
				}	

				return array;
			}
		}

		#endregion
	}// ParseSampleBlk
}// SharcPubLib
