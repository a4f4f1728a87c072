/*
 * Sets up a two-channel peak dynamics block for a SHARC-family target. It reports the block's
 * memory needs, writes its parameters to the chip when the design sends data, and builds the setup
 * assembly text for each channel. ReceiveData takes the host's parameter list and packages four
 * items, each written to a fixed offset in parameter memory: a fixed five-value coefficient array
 * (sent only after SetParamFlags has armed it), a 34-entry table, an attack rate and a sample
 * count. The Code property walks the pins in input/output pairs and emits one setup block per
 * pair, adding extra lines on 46x-class processors.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
namespace SharcPubLib
{
	/// <summary>
	/// Stereo peak compressor without post gain, using a log lookup table
	/// </summary>
	[Serializable()]
    [AlgFriendlyName("Peak Stereo (No Post Gain)")]
    [TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.No Ext Detector Input")]
    [PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input" },new string[] { "Ch1 Output", "Ch2 Output" })]
    [Pins(2, 2)]	
    public class PeakNoGainStereo: BaseSharcAlgorithm, RALDARENCtrls.IPeakingCompNG
    {
        #region Private Members
        // Armed by SetParamFlags and cleared once the log coefficients are written, so that array
        // goes out once per arming while the table, rate and count go out on every ReceiveData.
        private bool PackAllParams = false;
        // The two control-word writes of the channel setup.
        const string force1 = "   dm(dsEasyDSPInit + 6) = r2;";
        const string force2 = "   dm(dsEasyDSPInit + 5) = r1;";
        // The same five constants are set in both constructors, so a deserialized block has them
        // too. Their count fixes the parameter offsets used below: the attack rate at 5, the
        // sample count at 6 and the table from 7.
        private double[] logcoeffs;
        FloatPackage packarr;
        FixInt32Package pack;
        FloatArrayPackage tabpack;
        FloatArrayPackage logpack;
        // Only the first 33 entries come from the host; ReceiveData forces the last one to zero.
        private uint TableSize { get { return 34; } }
        #endregion
        #region Public Properties
        public override long SizeState32Mem { get { return 4; } }
        public override long SizeState48Mem { get { return 0; } }
        // Five coefficients, 34 table entries, plus the attack rate and the sample count, for 41
        // words in all.
        public override long SizeParamMem { get { return logcoeffs.Length + TableSize + 2; } }
        public override long SizeCirc32Mem { get { return 0; } }
        public override long SizeCirc48Mem { get { return 0; } }
        #endregion
        #region Construction
        public PeakNoGainStereo()
        {
            logcoeffs = new double[] { .86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }
        public PeakNoGainStereo( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
            logcoeffs = new double[] { .86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }
        #endregion
        #region Public Methods
        // Claims nothing and always reports success, which is why ReturnResources has nothing to
        // release.
        public override bool ReserveResources( int b )
        {
            return true;
        }
        public override void ReturnResources()
        {
        }
        public override void SetParamFlags()
        {
            PackAllParams = true;
        }
        #endregion
        #region Receives
        public override void ReceiveData( ArrayList rarr, int repcount )
        {
            // Data is always sent as doubles (in parameter array passed back)
            try
            {
                if ( PackAllParams )
                {
                    logpack = new FloatArrayPackage( (object)this, (object)base.Dsp, base.Text + "l", logcoeffs.Length );
                    logpack.FriendlyName = "Log coeffs";
                    logpack.mode = 1;
                    // The coefficient array starts at offset 0 of this block's parameter memory.
                    logpack.address = 0;
                    logpack.DoubleValues = logcoeffs;
                    base.Dsp.Write( logpack );

                    PackAllParams = false;
                }
                // Get the table values out of the array
                double[] tab = new double[TableSize];
                int j;
                // Copies rarr[0] through rarr[32]; a list that is too short throws here and
                // surfaces as the exception below.
                for ( j = 0; j < TableSize - 1; j++ )
                {
                    tab[j] = (double)rarr[j];
                }
                tab[TableSize - 1] = 0.0;

                // Package names are base.Text plus a suffix; Code emits the same "t5" and "m"
                // names, so a rename must be made in both places.
                tabpack = new FloatArrayPackage( (object)this, (object)base.Dsp, base.Text + "t5", (int)TableSize );
                tabpack.FriendlyName = "Log Table";
                tabpack.mode = 1;
                tabpack.address = (uint)(logcoeffs.Length + 2);
                tabpack.DoubleValues = tab;
                base.Dsp.Write( tabpack );

                // Divides the host's rate by the sample rate to get a per-sample step, and the
                // 1e-6 keeps the result finite when FS is zero. Example: 48 at FS 48000 gives
                // 0.001.
                double attrate = (double)rarr[40] / ( base.FS + 1e-6 );
                packarr = new FloatPackage( (object)this, (object)base.Dsp, base.Text + "r", -1, "peakerattrate" );
                packarr.mode = 1;
                packarr.address = (uint)logcoeffs.Length;
                packarr.DoubleValue = attrate;
                base.Dsp.Write( packarr );
                // Converts a time in milliseconds into a whole number of samples, truncating. At
                // FS 48000, 10 ms gives 480; at 44100, 10.5 ms gives 463.05, written as 463.
                int rtc = (int)(base.FS * (double)rarr[39] / 1000 );
                pack = new FixInt32Package( (object)this, (object)base.Dsp, base.Text + "m", 32, 0, -1, "peakerrtc" );
                pack.mode = 1;
                pack.address = (uint)(logcoeffs.Length + 1);
                pack.DoubleValue = rtc;
                base.Dsp.Write( pack );
            }
            catch
            {
                // Every failure, such as a short list or an entry that is not a boxed double, is
                // replaced by an ArgumentOutOfRangeException with message "targeterr", and the
                // original exception is dropped.
                throw new ArgumentOutOfRangeException( "", "targeterr" );
            }
        }
        #endregion
        #region Public Properties
        public override ArrayList Code
        {
            get
            {
                ArrayList alout;
                alout = new ArrayList();		// return an arraylist of strings
                int j = 0;
                // Pins are taken in pairs, an input at j and the next pin as its output. The inner
                // j++ and the one at the end of the loop move j past both pins, and a pin whose
                // direction is not 0 is skipped on its own.
                while ( j < base.PinCount)    // for each pin on this algorithm
                {
                    if ( ((BasePin)this.Pins[j]).Direction == 0)	// 0 = input pin
                    {					// 2 pins per channel, the pair should be input/output
                        // The first line names the input pin; after the j++ the second line names
                        // the output pin.
                        alout.Add( BaseSharcAlgorithm.code1 + ( base.Pins[j++] as BasePin ).Name + BaseSharcAlgorithm.comm );
                        alout.Add( BaseSharcAlgorithm.code2 + ( base.Pins[j] as BasePin ).Name + BaseSharcAlgorithm.comm );
                        alout.Add( BaseSharcAlgorithm.code3 );
                        alout.Add( BaseSharcAlgorithm.code4 );
                        alout.Add( BaseSharcAlgorithm.code5 );
                        alout.Add( BaseSharcAlgorithm.code6 );
                        alout.Add( BaseSharcAlgorithm.code7 );
                        alout.Add( BaseSharcAlgorithm.code8 );
                        alout.Add( BaseSharcAlgorithm.code9 );
                        alout.Add( BaseSharcAlgorithm.code10 );
                        // Emits the coefficient count, which is also the offset of the attack rate
                        // in parameter memory, along with the block's "m" symbol.
                        alout.Add( "   r0 = " + logcoeffs.Length.ToString() + ";   m8 = " + base.Text + "m;" );
                        alout.Add( "   m12 = r0;" );
                        alout.Add( base.Text + "t5;" );
                        alout.Add( "   l12 = m12;" );
                        alout.Add( "   r0 = dm(0x3fff);" ); // scale factor
                        alout.Add( "   dm(i8, m12) = r0;" );
                        alout.Add( "   r0 = 0x0;" );
                        alout.Add( "VARINIT:" );
                        alout.Add( "   r0 = 1;" );
                        alout.Add( "   dm(m8, i8) = r0;" );
                        alout.Add( "   r1 = 0x5000;" );
                        alout.Add( "   dm(m8, i8) = r1;" );
                        alout.Add( "   r1 = 0x61eb86;" ); // 1.9210
                        alout.Add( "   r0 = 0xd82c68;" );	// -.691
                        alout.Add( "   r3 = r3 + 1;" );
                        alout.Add( "   r1 = r3 + r3;" );
                        alout.Add( "   r0 = ashift r1 by -24;" );
                        alout.Add( "   r0 = lshift r1 by 8;" );
                        alout.Add( "   r0 = lshift r3 by 8;" );
                        alout.Add( "   r0 = r0 + r3;" );

                        alout.Add( BaseSharcAlgorithm.code4 );
                        alout.Add( "   r2 = 0x23;" ); // mem map
                        alout.Add( "   dm(dsEasyDSPInit + 1) = r2;" );
                        alout.Add( "   r2 = 0x78;" ); // SYSCNTRL
                        alout.Add( force1 );
                        alout.Add( force2 );
                        // On 46x-class processors an extra code4 line is inserted here and at two
                        // later points, so the text differs between processor families.
                        if ( base.Dsp is ISharc46xDSP )
                        {
                            alout.Add( BaseSharcAlgorithm.code4 );
                        }
                        alout.Add( "   dm(dsEasyDSPInit + 7) = r2;" );
                        alout.Add( "   dm(dsEasyDSPInit + 3) = r1;" ); // table location
                        alout.Add( "   r2 = 0;" );
                        alout.Add( "   dm(dsEasyDSPInit + 8) = r2;" );
                        alout.Add( force2 );
                        alout.Add( "   dm(dsEasyDSPInit + 9) = r2;" );
                        alout.Add( "   dm(dsEasyDSPInit + 10) = r2;" );
                        alout.Add( BaseSharcAlgorithm.code3 );
                        alout.Add( BaseSharcAlgorithm.code4 );
                        if ( base.Dsp is ISharc46xDSP )
                        {
                            alout.Add( BaseSharcAlgorithm.code4 );
                        }
                        alout.Add( "   dm(dsEasyDSPInit + 16) = r2;" );
                        alout.Add( "   dm(dsEasyDSPInit + 17) = r2;" );
                        alout.Add( "   dm(dsEasyDSPInit + 18) = r1;" );
                        alout.Add( "   dm(dsEasyDSPInit + 20) = r2;" ); // index 1
                        alout.Add( "   dm(dsEasyDSPInit + 21) = r2;" ); // index 2
                        alout.Add( "   dm(dsEasyDSPInit + 22) = r2;" ); // pointer
                        alout.Add( force1 );
                        // Emits TableSize, so the generated code agrees with the 34-entry table
                        // written by ReceiveData; changing TableSize changes both together.
                        alout.Add( "   r2 = " + TableSize.ToString() + ";" );
                        if ( base.Dsp is ISharc46xDSP )
                        {
                            alout.Add( BaseSharcAlgorithm.code4 );
                        }
                    }
                    j++;
                }
                return alout;
            }
        }
        #endregion
    }
   
}
