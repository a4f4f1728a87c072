/*
 * Turns a packed array of control values into a table of single-precision biquad coefficients, one
 * five-word row per step, and writes it to the signal processor. The memory properties size
 * parameter memory from the cell's step count. They split circular buffer space between plain and
 * SIMD buffers according to the time slot repeat count. ReceiveData steps either gain linearly or
 * cutoff frequency logarithmically across arra[1] steps, asks FilterMath for each step's
 * coefficients, and sends the whole table in one packet at address 0. Code emits the assembler
 * declarations: a short fixed set when RepCount is 1, and a per-pin layout of paired and SIMD
 * buffers otherwise.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using WeldeLin;

namespace SharcPubLib
{
	/// <summary>
	/// A Single Precision variable Tone for use with a Tone Lookup Controller.
	/// </summary>
	[ Serializable( )]
	[ PinNameAtt( new string[]{ "Filter Select Index","Filter Input" }, new string[]{ "Filter Out" })]
	[ AlgFriendlyName( "Parameter Tone with Index Lookup Tables - Single Precision" )]
	[ Pins( 2, 1 )]
	[ TreeToolBoxAtt( @"Second Order.Look Up.Single Precision Float" )]
	public class ParamToneSglPre
	: BaseSharcAlgorithm,
	IParamToneIndex,
	ISharcDSP,
	ISharc46xDSP
	{
		
		#region SigmaStudio Virtual Functions
		
		/// <summary>
		/// Amount of <b>32-bit</b> data memory consumed at run time.
		/// </summary>
		public override long SizeState32Mem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Amount of <b>48-bit</b> data memory consumed at run time.
		/// </summary>
		public override long SizeState48Mem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Amount of <b>parameter memory</b> consumed at run time.
		/// </summary>
		public override long SizeParamMem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
                // Each step holds five coefficients, so the size is steps times five; for example,
                // 32 steps need 160 words. This matches the param_mem length that Code declares.
                int len = ((IParamToneCell)Cell).GetNumberOfSteps;
                return len * 5;
            }
		}

		/// <summary>
		/// Amount of <b>32-bit</b> circular buffer space consumed at run time.
		/// </summary>
		public override long SizeCirc32Mem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				// Only an odd repeat count leaves one unpaired instance, which gets a plain
				// five-word circular buffer. For RepCount 5 this gives 5, and for RepCount 4 it
				// gives 0.
				return ( RepCount % 2 ) * 5;
			}
		}
		
		/// <summary>
		/// Amount of <b>48-bit</b> circular buffer space consumed at run time.
		/// </summary>
		public override long SizeCirc48Mem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Amount of <b>32-bit SIMD</b>-aware circular buffer space consumed at run time.
		/// </summary>
		public override long SizeSIMDCirc32Mem
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				// The even part of the repeat count goes into SIMD-aware buffers at five words per
				// instance. RepCount 5 gives (5 - 1) * 5 = 20, so together with SizeCirc32Mem all
				// five instances are covered.
				return ( RepCount - RepCount % 2 ) * 5;
			}
		}
		
		#endregion


		/// <summary>
		/// Constructor
		/// </summary>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public ParamToneSglPre( )
		{
		}

		/// <summary>
		/// Constructor for tree / cell copies.
		/// </summary>
		/// <param name="info">The SerializationInfo from the Clone operation.</param>
		/// <param name="context">The StreamingContext from the Clone operation.</param>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public ParamToneSglPre(SerializationInfo info, StreamingContext context ) : base( info, context )
		{
		}

		/// <summary>
		/// Reserve any special resources your algorithm may need.
		/// </summary>
		/// <param name="a">User input.</param>
		/// <returns></returns>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public override bool ReserveResources( int a )
		{
			// no special resources required.
			return true;
		}

		/// <summary>
		/// Return any special resources that may have been reserved by the call to ReserveResources.
		/// </summary>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public override void ReturnResources( )
		{
			// nothing special to release back
		}
		
		#region SigmaStudio Virtual Service Methods

		/// <summary>
		/// Create and return a pin.
		/// </summary>
		/// <param name="dir">The pin direction.</param>
		/// <param name="signal">The pin signal.</param>
		/// <param name="data">The pin data.</param>
		/// <returns>The created pin.</returns>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public override BasePin MakePin( BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data )
		{
			// PinCount is still zero only while the first pin is being made. That is the "Filter
			// Select Index" input named first in PinNameAtt, and its data type is forced to
			// Type1Fixed whatever the caller asked for.
			if( PinCount == 0 )
			{
				data = BasePin.PinData.Type1Fixed;
			}
			
			return base.MakePin( dir, signal, data );
		}
		
		/// <summary>
		/// Returns the number of input pins appropriate for the current time slot.
		/// </summary>
		public override long InputPinCount
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				// A repeat count of zero reports every input from the base class. Any repeated
				// time slot exposes a single input pin.
				if( RepCount == 0 )
				{
					// static, all pins
					return base.InputPinCount;
				}
				else
				{
					// circular buffer pins only
					return 1;
				}
			}
		}
		
		/// <summary>
		/// Compute and send data to dsp.
		/// </summary>
		/// <param name="arra">(<b>int[]</b>) Control box value array.</param>
		/// <param name="repcount">(<b>int</b>) Time slot repeat count.</param>
		[ MethodImpl( MethodImplOptions.NoInlining )]
		public override void ReceiveData( ArrayList arra, int repcount )
		{
			// The packet and the word array are both sized from arra[1], the step count, at five
			// words per step. They do not use the cell's step count that SizeParamMem reads.
			var packet = new FloatArrayPackage( this, Dsp, Text + @"_param_mem", 5 * (int)arra[ 1 ] );
            var wordarray = new double[ 5 * (int)arra[ 1 ] ];
            FilterCoefficients c;

            // This is the linear gain increment, so the steps run from arra[3] to arra[4]
            // inclusive. For example, arra[3] = -12, arra[4] = 12 and five steps give diff = 6 and
            // gains -12, -6, 0, 6, 12.
            double diff = ( (double)arra[ 4 ] - (double)arra[ 3 ] ) / Math.Max( 1, (int)arra[ 1 ] - 1 );
            // These two are the same log10 distance between arra[6] and arra[7] with opposite
            // signs. The low-pass branches step from arra[7] by varLFGLDiff, and the high-pass
            // branches step from arra[6] by varLGLFDiff.
            double varLGLFDiff = ( Math.Log10( (double)arra[ 7 ] ) - Math.Log10( (double)arra[ 6 ] ) ) / Math.Max( 1, (int)arra[ 1 ] - 1 );
            double varLFGLDiff = ( Math.Log10( (double)arra[ 6 ] ) - Math.Log10( (double)arra[ 7 ] ) ) / Math.Max( 1, (int)arra[ 1 ] - 1 );
            var bi = 0;

            // bi runs across the whole table, so row i occupies words 5*i to 5*i+4.
            for( int i = 0; i < (int)arra[ 1 ]; i++ )
            {
                c = null;
                var gn = (double)arra[ 3 ] + ( diff * i );
                // arra[0] picks the filter family. Within each family, arra[8] picks the variant:
                // 0 gives the low shelf or low pass, and 1 gives the high shelf or high pass.
                switch( (int)arra[ 0 ] )
                {
                    case 0:
                        if( (int)arra[ 8 ] == 0 )
                        {
                            // Shelf and peaking filters vary only the gain gn per step. They pass
                            // arra[6], arra[2] and arra[5] unchanged for every row.
                            c = WeldeLin.FilterMath.LowShelf( gn, (double)arra[ 6 ], (double)arra[ 2 ], (double)arra[ 5 ], FS );
                        }
                        if( (int)arra[ 8 ] == 1 )
                        {
                            c = WeldeLin.FilterMath.HighShelf( gn, (double)arra[ 6 ], (double)arra[ 2 ], (double)arra[ 5 ], FS );
                        }
                        break;
                    case 1:
                        c = WeldeLin.FilterMath.Peaking( gn, (double)arra[ 6 ], (double)arra[ 2 ], (double)arra[ 5 ], FS );
                        break;
                    case 2:
                        if( (int)arra[ 8 ] == 0 )
                        {
                            // The frequency is stepped in log space, so each step multiplies by
                            // (arra[6]/arra[7])^(1/(steps-1)). For example, arra[6] = 100, arra[7]
                            // = 1000 and three steps give 1000, about 316 and 100.
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 7 ] ) + varLFGLDiff * (double)i );
                            c = WeldeLin.FilterMath.GeneralLowPass( W0, (double)arra[ 2 ], (double)arra[ 5 ], FS );
                        }
                        if( (int)arra[ 8 ] == 1 )
                        {
                            // This starts at arra[6] and steps by the log distance toward arra[7].
                            // With arra[6] = 100, arra[7] = 1000 and three steps it gives 100,
                            // about 316 and 1000.
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 6 ] ) + varLGLFDiff * (double)i );
                            c = WeldeLin.FilterMath.GeneralHighPass( W0, (double)arra[ 2 ], (double)arra[ 5 ], FS );
                        }
                        break;
                    case 3:
                        // ButterWorth
                        if( (int)arra[ 8 ] == 0 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 7 ] ) + varLFGLDiff * (double)i );
                            // Butterworth and Bessel take the stepped frequency and arra[5] only.
                            // Unlike the general pass filters, they do not use arra[2].
                            c = WeldeLin.FilterMath.ButterWorthLowPass( W0, (double)arra[ 5 ], FS );
                        }
                        if( (int)arra[ 8 ] == 1 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 6 ] ) + varLGLFDiff * (double)i );
                            c = WeldeLin.FilterMath.ButterWorthHighPass( W0, (double)arra[ 5 ], FS );
                        }
                        break;
                    case 4:
                        // Bessel
                        if( (int)arra[ 8 ] == 0 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 7 ] ) + varLFGLDiff * (double)i );
                            c = WeldeLin.FilterMath.BesselLowPass( W0, (double)arra[ 5 ], FS );
                        }
                        if( (int)arra[ 8 ] == 1 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 6 ] ) + varLGLFDiff * (double)i );
                            c = WeldeLin.FilterMath.BesselHighPass( W0, (double)arra[ 5 ], FS );
                        }
                        break;
                    case 5:
                        // Chebyshev
                        if( (int)arra[ 8 ] == 0 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 7 ] ) + varLFGLDiff * (double)i );
                            // Chebyshev additionally passes arra[9], which no other filter type
                            // reads.
                            c = WeldeLin.FilterMath.ChebyshevLowPass( W0, (double)arra[ 5 ], (double)arra[ 9 ], FS );
                        }
                        if( (int)arra[ 8 ] == 1 )
                        {
                            var W0 = Math.Pow( 10, Math.Log10( (double)arra[ 6 ] ) + varLGLFDiff * (double)i );
                            c = WeldeLin.FilterMath.ChebyshevHighPass( W0, (double)arra[ 5 ], (double)arra[ 9 ], FS );
                        }
                        break;
                    default:
                        break;
                }

                // Each row is written in the order B0, B1, B2, -A1, -A2.
                wordarray[ bi++ ] = c.B0;
                wordarray[ bi++ ] = c.B1;
                wordarray[ bi++ ] = c.B2;
                // The feedback coefficients are stored negated, so the table holds -A1 and -A2
                // rather than the values FilterMath returned.
                wordarray[ bi++ ] = ( -1 * c.A1 );
                wordarray[ bi++ ] = ( -1 * c.A2 );
            }

            packet.mode = 1;
            // The whole table is sent in one write starting at the first word of the packet's
            // memory, named Text + "_param_mem".
            packet.DoubleValues = wordarray;
            packet.address = 0x00;

            Dsp.Write( packet );
		}
		
		#endregion
		
		#region SigmaStudio Code Method

		/// <summary>
		/// Returns an ArrayList of SigmaStudio code to be inserted in place of the
		/// graphical representation of this algorithm.
		/// </summary>
		/// <value>ArrayList</value>
		public override ArrayList Code
		{
			[ MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				ArrayList arra;

				arra = new ArrayList();

                // The first pin's name becomes a one-word data-memory variable. Every layout
                // declares this block of variables before branching on RepCount.
                arra.Add( @".var/dm " + ( Pins[ 0 ] as BasePin ).Name + @"[1]={0};" );
                arra.Add( @".var/dm math0=0;" );
                // This array has one entry fewer than the step count, so ten steps give a
                // nine-entry array.
                arra.Add( @".var/pm pm_de_gain_arr[" + ( ( (IParamToneCell)Cell ).GetNumberOfSteps - 1 ) + @"]={0};" );
                arra.Add( @".var/dm rmpadd=0;" );
                arra.Add( @".var/dm minindex=0;" );
                arra.Add( @".var/dm maxindex=0;" );
                arra.Add( @".var/pm ToneMemCurr[5]={0,0,0,0,0};" );
                arra.Add( @".var/dm de_zip_stepdist=0;" );
                arra.Add( @".var/dm de_count=0;" );

                // A repeat count of exactly 1 returns early with its own set of declarations. That
                // set includes a circular buffer for pin 1 and a param_mem of five words per cell
                // step.
                if( RepCount == 1 )
                {
                    arra.Add( @".var/circ/dm " + ( Pins[ 1 ] as BasePin ).Name + @"[1]={0};" );
                    arra.Add( @".var/dm diff1=0;" );
                    arra.Add( @".var/dm diff2=0;" );
                    arra.Add( @".var/dm diff3=0;" );
                    arra.Add( @".var/dm diff4=0;" );
                    arra.Add( @".var/dm _b0=0;" );
                    arra.Add( @".var/dm _b1=0;" );
                    arra.Add( @".var/dm _b2=0;" );
                    arra.Add( @".var/dm _a1=0;" );
                    arra.Add( @".var/dm _a2=0;" );
                    arra.Add( @".var/dm param_mem[" + ( 5 * ( (IParamToneCell)Cell ).GetNumberOfSteps ) + @"]={0};" );
                    return arra;
                }

                // The repeat count is split into instance pairs and a leftover single; for
                // example, RepCount 5 gives poc 2 and soc 1.
                int poc = (int)RepCount / 2;            // # paired ins
                int soc = (int)RepCount % 2;         // # single ins
                int cnt = 0;

                // Pin 0 is skipped, and every later input pin gets its own one-word circular
                // buffer. cnt counts those input pins so each can be matched against RepCount.
                for( int i = 1; i < PinCount; i++ )
                {
                    if( ( Pins[ i ] as BasePin ).Direction == BasePin.PinDirection.Input )
                    {
                        arra.Add( ".var/circ/dm " + ( Pins[ i ] as BasePin ).Name + @"[1]={0};" );
                        cnt++;

                        // pair left over into a SIMD circ buffer or on
                        // the rare occasion make a static data pair
                        if( cnt == RepCount && soc > 0 )
                        {
                            // When the last counted input is the odd leftover, it gets an _ovlp
                            // pair, and continue skips the _pair declaration for that pin. For
                            // RepCount 3, inputs one, two and three receive a plain _pair, a SIMD
                            // _pair and _ovlp.
                            arra.Add( @".var/dm _ovlp[2]={0,0};" );
                            continue;
                        }

                        // pair off the first PinCount - PinCount % 2 pins
                        // into SIMD circ buffers.
                        if( cnt % 2 == 0 )
                        {
                            // Every second input closes a pair and gets a SIMD circular pair.
                            // Odd-numbered inputs get a plain data-memory pair instead.
                            arra.Add( @".var/simd/circ/dm _pair[2]={0,0};" );
                        }
                        else
                        {
                            arra.Add( @".var/dm _pair[2]={0,0};" );
                        }
                    }
                }

                arra.Add( @".var/dm lastgain;" );
                arra.Add( @".var/pm pm_gain_arr[" + ( 10 * poc ) + @"]={0};" );
                arra.Add( @".var/dm index;" );
                arra.Add( @".var/dm difference;" );
                arra.Add( @".var/dm Const;" );

                if( poc > 1 )
                {
                    // The circular program-memory buffer appears only with more than one pair. Its
                    // name is built from the pair count and Text, for example "2x5pm_buffer_"
                    // followed by Text for two pairs.
                    arra.Add( @".var/circ/pm " + poc + @"x5pm_buffer_" + Text + @"[5] = { 0, 0, 0, 0, 0 };" );
                }

                arra.Add( @".var/dm Const_Interp;" );
                arra.Add( @".var/dm Gain;" );
                arra.Add( @".var/dm F0=0;" );
                arra.Add( @".var/dm F1=0;" );
                arra.Add( @".var/dm F2=0;" );
                // This closes the declaration module and opens the absolute SymbolMod module. The
                // following lines emit the Text + "_param_mem" symbol, which is the name
                // ReceiveData's packet uses.
                arra.Add( @".endmod;" );
                arra.Add( @".module/abs SymbolMod;" );
                arra.Add( Text + @"_param_mem;" );
                arra.Add( @"F4=dm(^Const);" );
                arra.Add( @"DIS M_MODE;" );
                // This table length matches SizeParamMem, at five words per cell step.
                arra.Add( @".var/dm param_mem[" + ( 5 * ( (IParamToneCell)Cell ).GetNumberOfSteps ) + @"]={0};" );

                // The lines emitted here depend only on whether an unpaired instance exists. An
                // odd repeat count gets the longer sequence, and an even one gets the single
                // multiply line.
                if( soc > 0 )
                {
                    arra.Add( @"CALL psub_neg_smem;" );
                    arra.Add( @"F2=F0+F4;" );
                    arra.Add( @"DM(de_zip_stepdist)=F2;" );
                    arra.Add( @"B0=^pm_de_gain_arr;" );
                    arra.Add( @".var/dm _b1=0;" );
                    arra.Add( @"F1=DM(I1,M0);" );
                    arra.Add( @".var/dm _a1=0;" );
                    arra.Add( @".var/dm _a2=0;" );
                }
                else
                {
                    arra.Add( @"F0=F0*F1, F1=DM(de_count);" );
                }

                return arra;
			}
		}
		
		#endregion
	}
}
