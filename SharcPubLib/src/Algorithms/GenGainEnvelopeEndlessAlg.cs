/*
 * Keeps a looping gain envelope's parameters in the DSP's parameter memory and builds the block's
 * assembly text. ReceiveData writes the whole parameter set in one pass, while ReceiveSingleChime
 * rewrites either the gain values or the segment lengths, depending on the command. Both use one
 * layout, sized by SizeParamMem from NumberOfGainPoints (N): the start gain at address 0, N-1
 * segment lengths from address 1, and N-1 gain values from address N. The Code getter builds its
 * output from the pin names and N.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable]
	[AlgFriendlyName( "Gain Envelope Endless" )]
	[TreeToolBoxAtt( "Envelopes.One Sweep w/Reset.Modulated Gain.Endless loop" )]
	[PinNameAtt( new string[] { "Envelope Control", "Signal In" }, new string[] { "Signal Out" } )]
	[PinsAttribute( 2, 1 )]
	public class GenGainEnvelopeEndlessAlg : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IGenGainEnvelope, IIndividualChime
	{
		protected FixInt32ArrayPackage gainpacksamples;
		protected FloatPackage Startgain;
		protected FloatArrayPackage packgain;

		public override long SizeState32Mem { get { return 3; } }
		public override long SizeState48Mem { get { return 0; } }
		// For N = 5 this is 1 start gain + 4 lengths + 4 gains = 9 words, which matches addresses
		// 0 to 8 used by the writes below.
		public override long SizeParamMem { get { return( 1 + 2 * ( NumberOfGainPoints - 1 ) ); } }
		public override long SizeCirc32Mem { get { return 0; } }
		public override long SizeCirc48Mem { get { return 0; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GenGainEnvelopeEndlessAlg()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GenGainEnvelopeEndlessAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base( info, context ) { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources( int b ) { return true; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin( BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data )
		{
			// The first pin created always gets CarryCellSize as its data kind, whatever the
			// caller asked for; later pins keep the requested data.
			if ( PinCount == 0 )
			{
				data = BasePin.PinData.CarryCellSize;
			}
			return base.MakePin( dir, signal, data );
		}
		public override long InputPinCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// With a non-zero RepCount the block reports a single input pin instead of the
				// base count.
				return ( RepCount == 0 ) ? base.InputPinCount : 1;
			}
		}
		protected int NumberOfGainPoints
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Read from Cell on every access, so sizes, array lengths and emitted code all
				// follow the cell's current point count; the as-cast yields null when Cell lacks
				// IChimeWGainGUI.
				return ( Cell as IChimeWGainGUI ).NumberOfGainPoints;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData( ArrayList rarr, int repcount )
		{
			#region try
			try
			{
				// Here rarr holds the lengths at index 0, the gains at index 1 and the boxed
				// double start gain at index 2.
				Startgain = new FloatPackage( this, Dsp, Text + "Startgain", -1, "Starting Modulation Gain" );			
				Startgain.DoubleValue = (double)rarr[ 2 ];
				Startgain.mode = 1;
				Startgain.address = 0;
				Dsp.Write( Startgain );

				// Only the first N-1 source entries are copied; a shorter or null source makes
				// Array.Copy throw, which the catch turns into ArgumentOutOfRangeException.
				double[] gainpacksampleArray = new double[NumberOfGainPoints-1];
				Array.Copy( rarr[0] as double[], gainpacksampleArray, NumberOfGainPoints-1 );
				gainpacksamples = new FixInt32ArrayPackage( this, Dsp, Text + "GainPackSample", 32, 0, NumberOfGainPoints-1 );
				gainpacksamples.FriendlyName = "Sample Lengths";
				gainpacksamples.DoubleValues = gainpacksampleArray;
				gainpacksamples.mode = 1;
				gainpacksamples.address = 1;
				Dsp.Write( gainpacksamples );
			
				double[] gainpackArray = new double[NumberOfGainPoints-1];
				Array.Copy( rarr[1] as double[], gainpackArray, NumberOfGainPoints-1 );
				packgain = new FloatArrayPackage( this, Dsp, Text + "packgain", NumberOfGainPoints-1 );
				packgain.FriendlyName = "Value Array";
				packgain.DoubleValues = gainpackArray;
				packgain.mode = 1;
				// The N-1 lengths fill addresses 1 to N-1, so the gains start at N; for N = 5 they
				// occupy addresses 5 to 8.
				packgain.address = (uint)( NumberOfGainPoints-1 +1 );
				Dsp.Write( packgain );
			}
				#endregion try
			catch
			{
				// Any failure above, such as a missing list item, a non-double start gain or a
				// short array, surfaces as this one exception type, and packages already written
				// stay written.
				throw new ArgumentOutOfRangeException( "", "Invalid paramaters" );
			}
		}
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				ArrayList Codearr;
				int pincnt;

				Codearr = new ArrayList();
				bool firstone = true;
				for ( pincnt = 0; pincnt < PinCount; pincnt++ )
				{
					if ( ( Pins[pincnt] as BasePin ).Direction == BasePin.PinDirection.Input )
					{
						// The first input found and the pin after it are consumed together,
						// because pincnt is advanced inside the first call: i4 is stored under the
						// first pin's name and m5 is loaded from the second's, so the loop resumes
						// past both.
						if ( firstone )
						{
							Codearr.Add( "dm(" + ( ( Pins[pincnt++] as BasePin ).Name ) + ")=i4;" );
							Codearr.Add( "m5=dm(" + ( ( Pins[pincnt] as BasePin ).Name ) + ");" );
							// N-1 is written into the text as a literal, so the code has to be
							// regenerated when the point count changes.
							Codearr.Add( "m13=" + (NumberOfGainPoints-1) + ";" );
							Codearr.Add( "m12 = dm(i4,m5);" );
							Codearr.Add( "call gainnour(ena m12);" );
							Codearr.Add( "modify(i4,m13);" );
							Codearr.Add( "r13=" + (NumberOfGainPoints-1) + ";" );
							Codearr.Add( "call gainslotenv(ena m12);" );
							Codearr.Add( "jump end.;" );
							Codearr.Add( "gainnour:" );
							Codearr.Add( "	i1=dm(s_ga);" );
							Codearr.Add( "	m1=dm(start);" );
							Codearr.Add( "	r9=r8-m1;" );
							Codearr.Add( "	if le jump r9; " );
							Codearr.Add( "	r12=dm(s_gam);" );
							Codearr.Add( "	r11=m1+r12;" );
							Codearr.Add( "	r4=dm(i1,m10);" );
							Codearr.Add( "	r14=dm(s_gg);" );
							Codearr.Add( "	r13=r14+r4;" );
							Codearr.Add( "	if le jump r9; " );
							Codearr.Add( "	r9=r8-r11;" );
							Codearr.Add( "	if gt jump resetgain(db); " );
							firstone = false;
						}
						else
						{
							// Each later input pin adds this pair of lines, using its own name.
							Codearr.Add( "aux=dm(" + ( ( Pins[pincnt] as BasePin ).Name ) + ")+r5*m5;" );
							Codearr.Add( "	r14=r14+r13;" );
						}
					}
				}
				// Appended once, after all pins have been visited.
				Codearr.Add( "	r4=dm(i1,m10);" );
				return Codearr;
			}
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ReceiveSingleChime( ArrayList arr, string command )
		{
			#region if ( command.StartsWith( "  Interpolate" ) )
			// Commands match by prefix including two leading spaces, and one matching neither
			// prefix writes nothing. Here arr holds the gains at index 0 and the start gain at
			// index 1, an order unlike ReceiveData's, and only those two packages are rewritten.
			if ( command.StartsWith( "  Interpolate" ) )
			{
				Startgain = new FloatPackage( this, Dsp, Text + "Startgain", -1, "Starting Modulation Gain" );			
				Startgain.DoubleValue = (double)arr[1];
				Startgain.mode = 1;
				Startgain.address = 0;
				Dsp.Write( Startgain );

				double[] gainpackArray = new double[NumberOfGainPoints-1];
				Array.Copy( arr[0] as double[], gainpackArray, NumberOfGainPoints-1 );
				packgain = new FloatArrayPackage( this, Dsp, Text + "packgain", NumberOfGainPoints-1 );
				packgain.FriendlyName = "Value Array";
				packgain.DoubleValues = gainpackArray;
				packgain.mode = 1;
				packgain.address = (uint)(NumberOfGainPoints-1+1);
				Dsp.Write( packgain );
			}
			#endregion
			#region if ( command.StartsWith( "  Step" ) )
			// Rewrites only the segment lengths, taken from arr[2], at address 1 as in
			// ReceiveData; any exception from the copy propagates unchanged.
			if ( command.StartsWith( "  Step" ) )
			{
				double[] gainpacksampleArray = new double[NumberOfGainPoints-1];
				Array.Copy( arr[2] as double[], gainpacksampleArray, NumberOfGainPoints-1 );
				gainpacksamples = new FixInt32ArrayPackage( this, Dsp, Text + "GainPackSample", 32, 0, NumberOfGainPoints-1 );
				gainpacksamples.FriendlyName = "Sample Lengths";
				gainpacksamples.DoubleValues = gainpacksampleArray;
				gainpacksamples.mode = 1;
				gainpacksamples.address = 1;
				Dsp.Write( gainpacksamples );
			}
			#endregion
		}
	}
}
