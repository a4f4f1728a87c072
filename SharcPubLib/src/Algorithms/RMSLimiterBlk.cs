/*
 * Describes a block-processing RMS limiter to the design tool and generates its assembly listing.
 * MakePin overrides the requested data type for certain pins, the size properties report fixed
 * memory needs, and the Code getter builds the listing as a list of text lines in one pass. The
 * getter splices BlockSize into loop counts and modifier values, and splices the instance Text
 * into loop-end labels so that labels stay distinct per instance. The processor type is checked
 * twice, so ISharc46xDSP targets get an extra nop in two places.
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
	[Obsolete]
	[Analog.BaseLib.Algorithm.AlgFriendlyName("RMS Limiter (Block)")]
	public class RMSLimiterBlk : RMSLimiter, Analog.BaseLib.Algorithm.IBlockAlg
	{
		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSLimiterBlk()
		{}

		/// <summary>
		/// Deserialization constructor that passes everything to RMSLimiter, since this class
		/// declares no fields of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSLimiterBlk( System.Runtime.Serialization.SerializationInfo info,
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
			// When PinCount is 2 or 3, the caller's data type is replaced by Sample; at any other
			// count the requested type passes through unchanged.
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
		/// Two 32-bit state words are reserved for each instance, and 48-bit state and both
		/// circular buffers need none.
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
		/// Three parameter words are reserved for each instance.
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
				// Each entry is one assembly line, and list order is listing order, so reordering
				// the Add calls changes the generated program.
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
				// The read loop counts BlockSize, so a block size of 64 gives a count of 64;
				// prefixing the end label with Text keeps it unique when several limiters share a
				// listing.
				code.Add( "CNTR = " + BlockSize.ToString() + ", DO " + Text + "_read_ib_blk UNTIL CE;" );
				code.Add( "mr1 = RND40(DM(I0, M4)) (SSF);" );
				code.Add( "dm(I2, M4) = mr1;" );
				code.Add( Text + "_read_ib_blk:	nop;" );
				code.Add( "RTS (DB);" );
				code.Add( "CM0 = 0;" );
				code.Add( "CM1 = 0;" );
				// Modifiers are the negated block sizes: with BlockSize 64, M6 becomes -64 and M14
				// becomes -65.
				code.Add( "M6 = " + ( -BlockSize ).ToString() + ";" );
				code.Add( "M14 = " + ( -( BlockSize + 1 ) ).ToString() + ";" );
				code.Add( "write_outdata_blk:" );
				code.Add( "I4=^ob;" );
				code.Add( "L4 = 0;" );
				// Like the read loop, the write loop counts the full BlockSize, for example 64.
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
				// The extra nop is emitted only when Dsp implements ISharc46xDSP; other targets
				// get the listing without it.
				if( Dsp is ISharc46xDSP ) // 46x SHARC
				{
					code.Add( "nop;" );
				}
				code.Add( ".section/pm seg_acod;" );
				code.Add( "rmslim_create_input_obuff_blk:" );
				code.Add( "I3 = ^temp_inp;" );
				code.Add( "L0 = 0;" );
				// Integer division halves the count, so 64 gives 32 iterations, and an odd size
				// such as 65 also gives 32 because the remainder is dropped.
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
				// The second processor check appends one more nop after the closing .ENDSEG, again
				// only for ISharc46xDSP.
				if( Dsp is ISharc46xDSP ) // 46x SHARC
				{
					code.Add( "nop;" );
				}

				// Each read of Code builds and returns a new list, so one caller's changes never
				// reach another's.
				return code;
			}
		}
		#endregion
		#endregion
	}
}
