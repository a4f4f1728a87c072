/*
 * Declares the current block-processing RMS limiter and produces its assembly text for the design
 * tool. MakePin forces the Sample data type on pins made while PinCount is 2 or 3, the size
 * properties give fixed state and parameter memory, and Code assembles the listing line by line.
 * BlockSize fills in loop counts and negative modifier values, and Text prefixes each loop-end
 * label so that several instances can coexist. Two type checks on Dsp add an extra nop for
 * ISharc46xDSP processors.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// The RMSLimit class implements a maximum RMS level limit with
	/// block processing.
	/// </summary>
	[Serializable]
	[Analog.BaseLib.Algorithm.AlgFriendlyName("RMS Limiter (Block)")]
	public class RMSLimiterAlgBlk : RMSLimiter, Analog.BaseLib.Algorithm.IBlockAlg
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSLimiterAlgBlk()
		{}

		/// <summary>
		/// Serialization constructor with no work of its own, because the class adds no fields and
		/// RMSLimiter restores all stored values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSLimiterAlgBlk( System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context )
			: base( info, context )
		{}
		#endregion
		#region Methods

		/// <summary>
		/// This method is used to create new pins on an algorithm instance.
		/// </summary>
		/// <param name="dir">The pin direction to be created.</param>
		/// <param name="signal">The pin signal to be created.</param>
		/// <param name="data">The pin data to be created.</param>
		/// <returns>The new pin.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Analog.BaseLib.Pin.BasePin MakePin( Analog.BaseLib.Pin.BasePin.PinDirection dir,
			Analog.BaseLib.Pin.BasePin.PinSignal signal,
			Analog.BaseLib.Pin.BasePin.PinData data)
		{
			// Only pins made while PinCount equals 2 or 3 are forced to Sample data; all other
			// requests keep the caller's type.
			if ((PinCount == 2) || (PinCount == 3))
			{
				data = Analog.BaseLib.Pin.BasePin.PinData.Sample;
			}
          
			return base.MakePin(dir, signal, data);
		}
		#endregion
		#region Code Generation Code
		#region Memory and Register allocations
		/// <summary>
		/// The instance needs two 32-bit state words and no 48-bit state.
		/// </summary>
		public override long SizeState32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return 2; }
		}

		public override long SizeState48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		/// <summary>
		/// Three parameter words are reserved, and neither circular buffer is used.
		/// </summary>
		public override long SizeParamMem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return 3; }
		}

		public override long SizeCirc32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		public override long SizeCirc48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}
		#endregion

		#region Code
		/// <summary>
		/// See <see cref="BaseAlg.Code"/>.
		/// </summary>
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The lines are appended in program order, so the position of every Add is
				// significant.
				ArrayList code = new ArrayList();

				code.Add( ".section/dm seg_acod;" );
				code.Add( ".endseg;" );
				code.Add( ".section/pm seg_pmco;" );
				code.Add( ".ALIGN 2;" );
				code.Add( "dis int;" );
				code.Add( "call save_regs_init_io_blk_dt;" );
				code.Add( "call read_indata_blk;" );
				code.Add( "call rmslim_create_input_obuff_blk;" );
				code.Add( "call restore_regs_io_blk;" );
				code.Add( "call write_outdata_blk;" );
				code.Add( "JUMP (pc,-1)a (db); ena int;" );
				code.Add( "RTS;" );
				code.Add( "save_regs_init_io_blk_dt:" );
				code.Add( "CM0=0xff;" );
				code.Add( "CM1=0xff;" );
				code.Add( "read_indata_blk:" );
				code.Add( "CM0 = 0xff;" );
				// The count is BlockSize, the same as the write loop uses; the
				// Text prefix keeps the label unique across instances.
				code.Add( "CNTR = " + BlockSize.ToString() + ", DO " + Text + "_read_ib_blk UNTIL CE;" );
				code.Add( "mr1 = RND40(DM(I0, M4)) (SSF);" );
				code.Add( "dm(I2, M4) = mr1;" );
				code.Add( Text + "_read_ib_blk:	nop;" );
				code.Add( "RTS (DB);" );
				code.Add( "CM0 = 0;" );
				code.Add( "CM1 = 0;" );
				// Both modifiers are negative: BlockSize 64 yields M6 = -64 and M14 = -65.
				code.Add( "M6 = " + ( -BlockSize ).ToString() + ";" );
				code.Add( "M14 = " + ( -( BlockSize + 1 ) ).ToString() + ";" );
				code.Add( "write_outdata_blk:" );
				// In this listing, I4 is loaded here without a following L4 assignment.
				code.Add( "I4 = ^ob;" );
				// The write loop runs the full BlockSize, and its end label is made unique with
				// the same Text prefix.
				code.Add( "CNTR = " + BlockSize.ToString() + ", DO " + Text + "_write_ob_blk UNTIL CE;" );
				code.Add( "my0=dm(I4, M6);" );
				code.Add( "mr0 = RND40(my0) (SSF);" );
				code.Add( "dm(I2, M4) = mr0;" );
				code.Add( Text + "_write_ob_blk:nop;" );
				code.Add( "restore_regs_io_blk:" );
				code.Add( "M6 = " + ( -BlockSize ).ToString() + ";" );

				code.Add( "mr3 = dm(I7,M5);" );
				code.Add( "RTS (db);" );
				code.Add( "mr3 = dm(I7,M6);" );
				code.Add( "nop;" );
				// The additional nop is present only when Dsp is an ISharc46xDSP.
				if( Dsp is ISharc46xDSP ) // 46x SHARC
				{
					code.Add( "nop;" );
				}
				code.Add( ".section/pm seg_acod;" );
				code.Add( "rmslim_create_input_obuff_blk:" );
				code.Add( "I3 = ^temp_inp;" );
				code.Add( "L0 = 0;" );
				// The count is BlockSize / 2 in integer arithmetic: 64 gives 32, and 65 also gives
				// 32.
				code.Add( "CNTR = " + ( BlockSize / 2 ).ToString() + ", DO " + Text + "_rmslim_powself UNTIL CE;" );
				code.Add( "I2 = _rmslim_temp_InBlk;" );
				code.Add( "L2 = 0;" );
				code.Add( "mr0 = DM(I4, M4), my0 = DM(I3, M4);" );
				code.Add( "mr0 = mr0 * my0 (RND), my0 = DM(I3, M4);" );
				code.Add( "DM(I2, M4) = mr0;" );
				code.Add( "mr0 = DM(I4, M4);" );
				code.Add( "mr0 = mr0 + my0, my0 = DM(I6, M6);" );
				code.Add( "mr0 = ASHIFT mr0 BY -1;" );
				code.Add( "mr0 = mr0 * my0 (RND), my0 = DM(I3, M4);" );
				code.Add( "DM(I2, M4) = mr0;" );
				code.Add( "mr0 = DM(I4, M4);" );
				code.Add( "mr0 = mr0 + my0, my0 = DM(I6, M6);" );
				code.Add( "mr0 = ASHIFT mr0 BY -1;" );
				code.Add( "mr = 0;" );
				code.Add( "I6 = _rmslim_temp_InBlk;" );
				code.Add( "mr0 = DM(I6, M6);" );
				code.Add( "mr1 = my0 - mr0, my0 = DM( I5, M5 );" );
				code.Add( "mr1 = mr1 *MF(RND), my0 = DM( I5, M5 );" );
				code.Add( "mr0 = mr0 + my0, DM( I5, M5 ) = mr0;" );
				code.Add( Text + "_rmslim_powself: NOP;" );
				code.Add( "RTS;" );
				code.Add( ".ENDSEG;" );
				// For ISharc46xDSP targets, a final nop also follows the .ENDSEG directive.
				if( Dsp is ISharc46xDSP ) // 46x SHARC
				{
					code.Add( "nop;" );
				}

				// A fresh list is returned on every get, so callers can edit it without affecting
				// later reads.
				return code;
			}
		}
		#endregion
		#endregion
	}
}
