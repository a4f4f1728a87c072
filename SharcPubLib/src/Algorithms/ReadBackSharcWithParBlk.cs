/*
 * Reads back a block of samples whose length is set at run time through a parameter. ReceiveData
 * first writes the requested count minus one into the first of two parameter words, then asks the
 * processor for the second word. The reply arrives in ReadCallBack and goes to _cell. GetBlockSize
 * exposes the block size to callers using the block and read-back interfaces. Code emits the same
 * sequence as ReadBackSharcBlk, with three extra lines after the third.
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
	[	Serializable(), 
		PinNameAtt(new string[]{"Input"},new string[]{"Output"}),
		TreeToolBoxAtt("DSP Functions"), 
		AlgFriendlyName("Generic Read Back (Block)"), 
		Pins(1,1)
	]
	public class ReadBackSharcWithParBlk : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IBlockAlg, IReadBackWithParam
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReadBackSharcWithParBlk() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReadBackSharcWithParBlk(SerializationInfo info, StreamingContext context) : base(info,context)	{}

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

		// Two parameter words: address 0 receives the length written in ReceiveData, and address 1
		// is the word read back.
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 2;}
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
		public override void ReadCallBack(PackageReturn packs)
		{	
			_cell.RenderData(this, packs);
		}// ReadCallBack

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				if (Dsp.AllowCommunication)
				{
					// The length comes from the fifth element of rarr and must be a boxed int; a
					// shorter list or a value of another type throws, and the catch below turns
					// that into ArgumentOutOfRangeException.
					int n = (int)rarr[4];

					FixInt32Package FixBlock = new FixInt32Package(this, Dsp, Text, 32, 0, -1, SharcPubLibLoc.GetString(192198));
					FixBlock.mode			= 1;
					FixBlock.address		= 0;
					FixBlock.parameterName	= this.Text + SharcPubLibLoc.GetString(192198);
					// The value stored is one less than the requested count, so n of 64 writes 63
					// and n of 1 writes 0.
					FixBlock.DoubleValue	= (double)(n-1);

					// The length write is issued before the read request, so it reaches the
					// processor ahead of the read.
					Dsp.Write(FixBlock);

					Package package = new Package(this,null,SharcPubLibLoc.GetString(100850));
					package.FriendlyName	= SharcPubLibLoc.GetString(100880);
					package.address			= 1;
					package.mode			= 3;
					package.data			= 1;
					package.parameterName	= this.Text;
					package.values			= new byte[4];

					Dsp.Read(package);
				}
			}
			catch 
			{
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
						array.Add(SharcPubLibLoc.GetString(4012));					
						array.Add(SharcPubLibLoc.GetString(4092));
						array.Add(SharcPubLibLoc.GetString(4188));
						array.Add(SharcPubLibLoc.GetString(13722));
						array.Add(SharcPubLibLoc.GetString(192214));
						array.Add(SharcPubLibLoc.GetString(192264));
						array.Add(SharcPubLibLoc.GetString(191902));
						array.Add(SharcPubLibLoc.GetString(4280));
						array.Add(SharcPubLibLoc.GetString(4342));
						array.Add(SharcPubLibLoc.GetString(4422));

						array.Add(SharcPubLibLoc.GetString(4518));
						// BlockSize/2 truncates, so 64 gives 32 and 65 also gives 32.
						array.Add(SharcPubLibLoc.GetString(4700) + (BlockSize/2).ToString() + SharcPubLibLoc.GetString(2882) + Text + SharcPubLibLoc.GetString(14588));
						array.Add(SharcPubLibLoc.GetString(191986));
						array.Add(Text + SharcPubLibLoc.GetString(192076));
						array.Add(SharcPubLibLoc.GetString(5206));
						array.Add(SharcPubLibLoc.GetString(5268));

						// ISharc46xDSP targets receive one extra copy of the final line.
						if (Dsp is ISharc46xDSP)
							array.Add(SharcPubLibLoc.GetString(5268));
					}	
				}	

				return array;
			}
		}

		#endregion
	}// ReadBackSharcWithParBlk
}// SharcPubLib
