/*
 * Reads a whole block of samples back from the processor instead of a single value. It reuses
 * ReadBackSharc's memory sizes, resource handling, ReceiveData and ReadCallBack, and replaces only
 * the emitted assembly.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using FixIntLib;

namespace SharcPubLib
{
	[Serializable(),AlgFriendlyName("Read Back Data (Block)")]
	public class ReadBackSharcBlk : ReadBackSharc, IBlockAlg
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReadBackSharcBlk()	{}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReadBackSharcBlk(SerializationInfo info, StreamingContext context) : base(info,context)	{}

		#region IBlockAlg Members
		public override ArrayList Code 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList array = null;
				
				array = new ArrayList();

				// Each input pin emits the same fixed sequence; no line depends on the pin's name,
				// only on BlockSize and the block's Text.
				for(int n=0; n<PinCount; n++)
				{ 
					if ( ((BasePin)Pins[n]).Direction == BasePin.PinDirection.Input )
					{
						//	Add to the array the symbol to name this pin
						array.Add(SharcPubLibLoc.GetString(4012));					
						array.Add(SharcPubLibLoc.GetString(4092));
						array.Add(SharcPubLibLoc.GetString(4188));
						array.Add(SharcPubLibLoc.GetString(191810));
						array.Add(SharcPubLibLoc.GetString(191902));
						array.Add(SharcPubLibLoc.GetString(4280));
						array.Add(SharcPubLibLoc.GetString(4342));
						array.Add(SharcPubLibLoc.GetString(4422));

						array.Add(SharcPubLibLoc.GetString(4518));
						// Half the block size goes into this line by integer division, so a
						// BlockSize of 64 gives 32 and an odd 65 also gives 32.
						array.Add(SharcPubLibLoc.GetString(4700) + (BlockSize/2).ToString() + SharcPubLibLoc.GetString(2882) + Text + SharcPubLibLoc.GetString(14588));
						array.Add(SharcPubLibLoc.GetString(191986));
						array.Add(Text + SharcPubLibLoc.GetString(192076));
						array.Add(SharcPubLibLoc.GetString(5206));
						array.Add(SharcPubLibLoc.GetString(5268));

						// Processors implementing ISharc46xDSP get the last line a second time, so
						// the sequence is one line longer on them.
						if (Dsp is ISharc46xDSP)
							array.Add(SharcPubLibLoc.GetString(5268));
					}	
				}	

				return array;
			}
		}
		#endregion
	}
}
