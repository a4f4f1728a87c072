/*
 * Supplies the block-processing form of the RMS envelope. It reports its state-memory size and
 * builds the processor assembly listing, while pins, parameters and data writes are inherited from
 * RMSEnvelope. Code should be read only after BlockSize and Text are set, because both are spliced
 * into the emitted lines.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

using FixIntLib;
namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("RMS Envelope -(Block)")]
	public class RMSEnvelopeAlgBlk : RMSEnvelope, IBlockAlg
	{
		/// <summary>
		/// Needs three words of 32-bit state memory; every other memory size is inherited.
		/// </summary>
		public override long SizeState32Mem 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return(3);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSEnvelopeAlgBlk() : base()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSEnvelopeAlgBlk(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList retval;
				// When AlgUtility.DObf returns true, no listing is built and callers get null
				// instead of a list.
				if(AlgUtility.DObf(0x0260))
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
					retval.Add(AlgUtility._(0xBFB2));
					retval.Add(AlgUtility._(0x13850));
					retval.Add(AlgUtility._(0x13914));
					retval.Add(AlgUtility._(0x13990));
					// The loop count is BlockSize minus one, so a 64-sample block yields 63; the
					// block's Text is embedded so the line belongs to this instance.
					retval.Add(AlgUtility._(0x125C)+(this.BlockSize-1).ToString()+AlgUtility._(0x0B42)+base.Text+AlgUtility._(0x13A26));
					retval.Add(AlgUtility._(0x13A58));
					retval.Add(AlgUtility._(0x258E));
					retval.Add(base.Text+AlgUtility._(0x13AEE));
					retval.Add(AlgUtility._(0x26A2));
					retval.Add(AlgUtility._(0x26C2));

				retval.Add(AlgUtility._(0x271C));
				// Two negative offsets are derived from BlockSize: for a 64-sample block they are
				// -64 and, on the next line, -65.
				retval.Add(AlgUtility._(0x181A)+(-this.BlockSize).ToString()+AlgUtility._(0x1850));
				retval.Add(AlgUtility._(0x13BA0)+(-(this.BlockSize+1)).ToString()+AlgUtility._(0x1850));
				retval.Add(AlgUtility._(0x13BD6));
				retval.Add(AlgUtility._(0x13C7C));
				retval.Add(AlgUtility._(0x13CB6));
				// This loop count is the full BlockSize, unlike the earlier one that used
				// BlockSize minus one.
				retval.Add(AlgUtility._(0x125C)+BlockSize+AlgUtility._(0x0B42)+base.Text+AlgUtility._(0x13D0C));
				retval.Add(AlgUtility._(0x13D40));
				retval.Add(AlgUtility._(0x13DB6));
				retval.Add(AlgUtility._(0x13E18));
				retval.Add(AlgUtility._(0x13E42));
				retval.Add(AlgUtility._(0x13E60));
				retval.Add(AlgUtility._(0x13E80));
				retval.Add(base.Text+AlgUtility._(0x13EA2));
				retval.Add(AlgUtility._(0x324E));
				retval.Add(AlgUtility._(0x73E8));

				return(retval);
			}
		}
	}
}
