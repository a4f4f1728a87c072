/*
 * Sets up a seven-band level detector block in three parts. The size properties report the memory
 * the block needs: some sizes are fixed and the parameter size grows with logcoeffs. SendInitData
 * works out seven biquad filters, a gain and two delay values and writes them to Dsp. Code returns
 * the text lines of the block's listing. SendInitData does its work only while PackAllParams is
 * true, and it clears the flag once every write has succeeded. The parameter addresses run in
 * order: the gain at 0, the 35 filter coefficients at 1 to 35, the logcoeffs array from 36, and
 * then the two delay values right after that array.
 */
namespace SharcPubLib {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using System.Runtime.CompilerServices;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    
    /// <summary>
    /// The serialization constructor further down lets a saved block be rebuilt through the base
    /// class.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("Seven Band Level Detector (Block)")]
    public class SevenBandLvlDetectBlk : SevenBandLvlDetect, IBlockAlg {
        
        /// <summary>
        /// This is a fixed 50 words of 32-bit state. It does not depend on the coefficient count.
        /// </summary>
        public override long SizeState32Mem {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return 50;
            }
        }
        
        public override long SizeState48Mem {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return  0;
            }
        }
        
        /// <summary>
        /// Parameter memory grows one word per logcoeffs entry, plus a fixed 45 words.
        /// </summary>
        public override long SizeParamMem {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (logcoeffs.Length + 45);
            }
        }
        
        public override long SizeCirc32Mem {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return  0;
            }
        }
        
        public override long SizeCirc48Mem {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return 0;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SevenBandLvlDetectBlk() {
        }

		/// <summary>
		/// This constructor passes the serialized data straight to the base constructor, which
		/// restores the block's state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SevenBandLvlDetectBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {
			
		}
        
        
        private int nRemCoefLength {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // For example, with 64 logcoeffs this returns 67.
                return (logcoeffs.Length + 3);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SendInitData() {

            try
            {
                // This block is skipped unless the flag is set, so repeated calls do not write the
                // parameters again.
                if (PackAllParams)
                {

                    // 0 = Gain, 1 = DelayMS, 2:36 = filter coeffs
                    packarr = new FloatPackage[37];

                    // Counters for loops
                    int IfIter = 0;

                    // indcon is the band index used in the parameter names. It goes up by one for
                    // every five coefficients.
                    int indcon = 0;

                    uint i = 0;
                    // Address 0 is kept for the gain, so coefficient addresses start at 1. After
                    // the loop nAddr is 36, the first free address.
                    uint nAddr = 1;

                    // Slots 2 to 36 hold 35 entries, which is seven bands of five coefficients
                    // each. Slots 0 and 1 are filled later.
                    for (i = 2; i < 37; i++)
                    {
                        packarr[i] = new FloatPackage(this, Dsp, Text);

                        packarr[i].mode = 1;
                        packarr[i].DoubleValue = 0.0;
                        packarr[i].address = nAddr++;
                        // IfIter cycles from 0 to 4. Case 4 resets it and moves to the next band.
                        // For example, i = 7 gives IfIter 0 again and indcon 1, so the name ends
                        // in "[1].low_cut0".
                        switch (IfIter++)
                        {

                            case 0:     packarr[i].parameterName = Text + "[" + indcon + "].low_cut0"; break;
                            case 1:     packarr[i].parameterName = Text + "[" + indcon + "].low_cut1"; break;
                            case 2:     packarr[i].parameterName = Text + "[" + indcon + "].low_cut2"; break;
                            case 3:     packarr[i].parameterName = Text + "[" + indcon + "].high_cut0"; break;
                            case 4:     packarr[i].parameterName = Text + "[" + indcon + "].high_cut1";
                                indcon++;
                                IfIter = 0;
                                break;
                        }
                    }

                    // Band 1 is a 150 Hz low-pass with Q 0.6. The gain g stays 0 for every band.
                    double Q = .6;
                    double g = 0;
                    double f = 150;
                    WeldeLin.FilterCoefficients fc = WeldeLin.FilterMath.GeneralLowPass(f, Q, g,FS);

                    // Every band stores its coefficients as B2, B1, B0, -A2, -A1. The feedback
                    // terms are written negated, so each block of five slots keeps this order and
                    // these signs.
                    packarr[2].DoubleValue = fc.B2;
                    packarr[3].DoubleValue = fc.B1;
                    packarr[4].DoubleValue = fc.B0;
                    packarr[5].DoubleValue = -fc.A2;
                    packarr[6].DoubleValue = -fc.A1;
                    f = 250;
                    // Bands 2 to 6 are peaking filters at 250, 500, 1000, 2500 and 5000 Hz, all
                    // with Q 10.
                    Q = 10;
                    fc = WeldeLin.FilterMath.PeakingFilter(f, Q, g, FS);

                    packarr[7].DoubleValue = fc.B2;
                    packarr[8].DoubleValue = fc.B1;
                    packarr[9].DoubleValue = fc.B0;
                    packarr[10].DoubleValue = -fc.A2;
                    packarr[11].DoubleValue = -fc.A1;

                    f = 500;
                    fc = WeldeLin.FilterMath.PeakingFilter(f, Q, g,FS);

                    packarr[12].DoubleValue = fc.B2;
                    packarr[13].DoubleValue = fc.B1;
                    packarr[14].DoubleValue = fc.B0;
                    packarr[15].DoubleValue = -fc.A2;
                    packarr[16].DoubleValue = -fc.A1;

                    f = 1000;
                    fc = WeldeLin.FilterMath.PeakingFilter(f, Q, g,FS);

                    packarr[17].DoubleValue = fc.B2;
                    packarr[18].DoubleValue = fc.B1;
                    packarr[19].DoubleValue = fc.B0;
                    packarr[20].DoubleValue = -fc.A2;
                    packarr[21].DoubleValue = -fc.A1;

                    f = 2500;
                    fc = WeldeLin.FilterMath.PeakingFilter(f, Q, g,FS);

                    packarr[22].DoubleValue = fc.B2;
                    packarr[23].DoubleValue = fc.B1;
                    packarr[24].DoubleValue = fc.B0;
                    packarr[25].DoubleValue = -fc.A2;
                    packarr[26].DoubleValue = -fc.A1;

                    f = 5000;
                    fc = WeldeLin.FilterMath.PeakingFilter(f, Q, g,FS);

                    packarr[27].DoubleValue = fc.B2;
                    packarr[28].DoubleValue = fc.B1;
                    packarr[29].DoubleValue = fc.B0;
                    packarr[30].DoubleValue = -fc.A2;
                    packarr[31].DoubleValue = -fc.A1;

                    // Band 7 is a 9500 Hz high-pass with Q 0.7.
                    Q = .7;
                    f = 9500;
                    fc = WeldeLin.FilterMath.GeneralHighPass(f, Q, g,FS);

                    packarr[32].DoubleValue = fc.B2;
                    packarr[33].DoubleValue = fc.B1;
                    packarr[34].DoubleValue = fc.B0;
                    packarr[35].DoubleValue = -fc.A2;
                    packarr[36].DoubleValue = -fc.A1;

                    // For a positive FS, 10 raised to 500/(10*FS) is at least 1, so the difference
                    // is zero or negative. Math.Abs then makes the stored gain non-negative.
                    double dGain = 1 - Math.Pow(10, 500 / (10 * FS));
                    dGain = Math.Abs(dGain);

                    // Gain
                    packarr[0] = new FloatPackage(this, Dsp, Text + ".dApprox_gain", -1, "Linear Gain");
                    packarr[0].mode = 1;
                    packarr[0].DoubleValue = dGain;
                    // The gain sits at address 0, which the coefficient loop left free.
                    packarr[0].address = 0x0;

                    //logcoeffs
                    FloatArrayPackage coeffPack = new FloatArrayPackage(this, Dsp, Text + ":FilterCoeffs", logcoeffs.Length);
                    coeffPack.FriendlyName = "FilterCoeffs";
                    coeffPack.mode = 1;
                    // The logcoeffs array starts at 36, just after the 35 filter coefficients.
                    coeffPack.address = nAddr;
                    coeffPack.DoubleValues = logcoeffs;

                    // This array is written on its own, before the single entries.
                    Dsp.Write(coeffPack);

                    //delay ms
                    double dDelMS = 96.0 / FS;
                    packarr[1] = new FloatPackage(this, Dsp, Text + ".dDelayMS", -1, ".dDelayMS");
                    packarr[1].mode = 1;
                    // The delay in ms goes right after the logcoeffs array, at 36 +
                    // logcoeffs.Length.
                    packarr[1].address = (uint)logcoeffs.Length + nAddr;
                    packarr[1].DoubleValue = dDelMS;

                    // delay samps
                    double dDelSamps = (int)(FS * .01);
                    pack = new FixInt32Package(this, Dsp, Text + ".dDelaySamps", 32, 0, -1, ".dDelaySamps");
                    pack.mode = 1;
                    pack.DoubleValue = dDelSamps;
                    // The sample delay takes the next address after the delay in ms.
                    pack.address = (uint)logcoeffs.Length + nAddr + 1;

                    Dsp.Write(pack);

                    // This one call sends the gain, the delay in ms and the 35 filter
                    // coefficients. packarr must be fully filled by now, or a null slot reaches
                    // the write.
                    Dsp.Write(packarr);

                    // linear remove buffer
                    FloatArrayPackage linRemPack = new FloatArrayPackage(this, Dsp, Text + ":LinRem", 7);
                    linRemPack.FriendlyName = ":LinRem";
                    linRemPack.mode = 1;
                    // The LinRem address adds nFilCoefLength to logcoeffs.Length + 3. It does not
                    // use the running nAddr.
                    linRemPack.address = (uint)(logcoeffs.Length + 3) + nFilCoefLength;
                    Dsp.Write(linRemPack);

                    // The flag is cleared only after all writes finish. If an exception is thrown
                    // first, the flag stays set, and the next call sends everything again.
                    PackAllParams = false;
                }
            }
            catch
            {
                // Any failure above comes out as this exception with an empty parameter name,
                // whatever its real cause was.
                throw new ArgumentOutOfRangeException("", "Error: One or more params are out of bounds");
            }

        }

		/// <summary>
		/// Each get builds a new list, so changing the returned list does not affect later calls.
		/// </summary>
		public override System.Collections.ArrayList Code {
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// The lines are listing text in the order they are added. Their position in the
				// list matters.
				ArrayList arrSevenInputTarg = new ArrayList();
				arrSevenInputTarg.Add("//Delay for seven bands");
				// The library imports come first, ahead of any declarations that use them.
				arrSevenInputTarg.Add(".import $lib.delay.lib;");
				arrSevenInputTarg.Add("//---------------------");

				arrSevenInputTarg.Add("//Peaking IIR filters and linear removal");
				arrSevenInputTarg.Add(".import $lib.biquad.lib;");
				arrSevenInputTarg.Add(".import $lib.eqfilter.lib;");
				arrSevenInputTarg.Add(".import $lib.gain.lib;");
				arrSevenInputTarg.Add(".import $lib.decay_detector.lib;");
				arrSevenInputTarg.Add(".import $lib.decay_detector_blk.lib;");
				arrSevenInputTarg.Add(".import $lib.decay_detector_seq.lib;");

				arrSevenInputTarg.Add(".import $lib.variable.lib;");
				arrSevenInputTarg.Add(".import $lib.stereomix.lib;");
				arrSevenInputTarg.Add(".import $lib.windowing.lib;");
				arrSevenInputTarg.Add(".import $lib.cmpxfir.lib;");
				
				//logcoeffs
				arrSevenInputTarg.Add(".var FirCoeffs[" + nFilCoefLength + "];");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				
				// The level buffer holds half of BlockSize, using integer division. For example, a
				// BlockSize of 64 gives 32, and 63 gives 31.
				arrSevenInputTarg.Add(".var/dm/cb[" + (this.BlockSize / 2) + "] " + Text + "_Lvl;");

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");

				arrSevenInputTarg.Add(".var/dm/cb " + Text + ".buff7_22;");

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				// On an ISharc46xDSP target one more line is added here and one more at the second
				// check below. So the listing is longer on that target.
				if (Dsp is ISharc46xDSP) arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");

				// This line carries the logcoeffs length together with Text, the block's name. It
				// must stay in step with the array size written in SendInitData.
				arrSevenInputTarg.Add(logcoeffs.Length + "] " + Text);
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add(Text);

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				if (Dsp is ISharc46xDSP) arrSevenInputTarg.Add("");

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");

				arrSevenInputTarg.Add(Text);
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add(Text);

				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				arrSevenInputTarg.Add("");
				
				// The listing is returned as plain strings. The lines are not joined here.
				return arrSevenInputTarg;
			}
		}
	}
}
