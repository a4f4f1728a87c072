/*
 * Builds a voltage-controlled oscillator block with one control input and one oscillator output.
 * At run time, ReceiveData writes four fixed-point constants to parameter addresses 0 to 3, then
 * writes a twelve-value coefficient table starting at address 4. Together these fill the 16
 * parameter words that SizeParamMem reports. Code emits one block of DSP text for each output pin
 * and splices the block's Text and the pin name into the generated names. MakePin forces the first
 * pin created to be a 32-bit fixed-point pin.
 */
using System;
using System.Collections;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Runtime.Serialization;

using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// VCO
	/// </summary>
    [Serializable, AlgFriendlyName("VCO"), PinNameAtt(new string[] { "Control Voltage" }, new string[] { "Oscillator Output" }),
    TreeToolBoxAtt("Voltage Controlled"), Pins(1, 1)]
    public class VCO : BaseSharcAlgorithm, IVCO, ISharcDSP, ISharc46xDSP
    {
        // How the block form builds its code (its own block template, not the math template), and
        // the register its state label is numbered with.
        protected ALG_TYPE alg_type = ALG_TYPE.BLOCK_ALGORITHM;
        protected int Bitreg;

        #region SystemFunctions
        /// <summary>
        /// Called after receiving the data to the algorithm from the dsp after dsp-inilization.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // In design mode nothing is sent to the DSP, and the package fields keep their earlier
            // values.
            if (DesignMode)
                return;
            // Any exception raised while building or writing the packages, whatever its cause, is
            // replaced by an ArgumentOutOfRangeException with the packet-size message and an empty
            // parameter name; the original exception is not attached.
            try
            {
                // The table has twelve values, the same count given to the array package below,
                // and they are sent unchanged as its DoubleValues.
                double[] SineCosine = {   
                    9.90525e-010, 1.000000005405412, 0.999999896886038, -5.79146566E-07, 2.522366004E-06,
                     -0.499985230377752, -0.166690768068261, -0.000150710881045,
                    0.000102362800197, 0.04238807490461, 0.008161125663074,
                    -0.001623210137139
                };
                // The four scalar packages are built first and written together in one Write call,
                // at addresses 0, 1, 2 and 3.
                packarr = new FixInt32Package[4];
                packarr[0] = new FixInt32Package(this, Dsp, Text + "Two_Pie_Div_Cycle", 5, 27, -1, "Two PI/Cycle");
                // 2π, about 6.2832, is sent as a fixed-point value with the same format arguments
                // (5, 27) as the frequency and π packages.
                packarr[0].DoubleValue = (2.0 * Math.PI);
                packarr[0].mode = 1; packarr[0].address = 0;

                packarr[1] = new FixInt32Package(this, Dsp, Text + "Frequency", 5, 27, -1, "Frequency");
                // The expression is zero for any nonzero FS, so the frequency parameter always
                // starts at 0 after initialization.
                packarr[1].DoubleValue = (double)(0 / FS);
                packarr[1].mode = 1; packarr[1].address = 1;

                // The constant 1 uses format arguments (2, 30), the same ones as the coefficient
                // table, rather than the (5, 27) of the other scalars.
                packarr[2] = new FixInt32Package(this, Dsp, Text + "One", 2, 30, -1, "1");
                packarr[2].DoubleValue = 1;
                packarr[2].mode = 1; packarr[2].address = 2;

                packarr[3] = new FixInt32Package(this, Dsp, Text + "Pi", 5, 27, -1, "PI");
                packarr[3].DoubleValue = Math.PI;
                packarr[3].mode = 1; packarr[3].address = 3;

                Dsp.Write(packarr);

                // The table starts at address 4, right after the four scalars, so it fills
                // addresses 4 to 15, and 4 + 12 = 16 matches SizeParamMem.
                packsinecos = new FixInt32ArrayPackage(this, Dsp, Text + "xa", 2, 30, 12);
                packsinecos.FriendlyName = "VCO_SINCOS";
                packsinecos.DoubleValues = SineCosine;
                packsinecos.mode = 1; packsinecos.address = 4;
                Dsp.Write(packsinecos);
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Dsp Initialization Error: packet size too large.");
            }

        }
        /// <summary>
        /// Creates the first pin as a fixed-point pin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // PinCount is still 0 only for the first pin created, so that pin gets DSPFIX32
            // whatever data type was asked for; later pins keep the caller's type.
            if (PinCount == 0)
                data = BasePin.PinData.DSPFIX32;
            return base.MakePin(dir, signal, data);
        }

        /// <summary>
        /// Code for showing up the code in the TreeToolBox.
        /// </summary>
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Stays null in design mode, so callers get null rather than an empty list there.
                ArrayList text = null;

                if (!DesignMode)
                {
                    text = new ArrayList();
                    // Only pins whose direction is Out produce text, and each one adds its own
                    // full block; with the declared one input and one output, a single block
                    // results.
                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
                        {
                            // The output pin's Name prefixes the first emitted variable, and later
                            // lines splice in Text (cnt_, _cnt, freq_, _twopie, _one), so the
                            // generated names differ between blocks only as far as these strings
                            // do.
                            text.Add("//Setting the trigger rate and sampling rate to vco, if you add metronome.\r\n" + (Pins[i] as BasePin).Name + "_dval0 = (achtyp) _sps_;\r\n");
                            text.Add("//Extract a pointer to the input buffer.\r\n");
                            text.Add("fix0_FIX32 = *fptr_FIX32;\r\n");
                            text.Add("//New counter with old value.\r\n");
                            text.Add("//Frequency in terms of phase change.\r\n");
                            text.Add("//Save the frequency to frequency parameter.\r\n");
                            text.Add("fix2_FIX32 = MRF( fix0_FIX32, fix2_FIX32 );\r\n");
                            text.Add("//Save phase update to counter (continuous phase).\r\n");
                            text.Add("fix1_FIX32 = MRCA( fix2_FIX32, fix1_FIX32 );\r\n");
                            text.Add("//Save the resulting phase as counter (modulo 1).\r\n");
                            text.Add("//Save the constant 2PI.\r\n");
                            text.Add("//Convert modulo 1 range to modulo 2PI.\r\n");
                            text.Add("fix3_FIX32 = MR( fix1_FIX32, fix3_FIX32 );\r\n");
                            text.Add("//Extract a pointer to sin/cos table.\r\n");
                            text.Add("fptr_FLOAT = xa;\r\n");
                            text.Add("//Save fix_3 to data memory.\r\n");
                            text.Add("fix4_FIX32 = fix3_FIX32;\r\n");
                            // The counter is read back under the name cnt_ + Text, but it is
                            // stored under Text + "_cnt" a few lines later, so both spellings
                            // appear in the output.
                            text.Add("fix1_FIX32 = cnt_" + Text + ";\r\n");
                            text.Add("//Compare generated sin/cos to the original value.\r\n");
                            text.Add("fix1_FIX32 = fix5_FIX32 - fix4_FIX32;\r\n");
                            text.Add(Text + "_cnt = fix1_FIX32;\r\n");
                            text.Add("AR = SAT AR;\r\n");
                            text.Add("B3 = B3 - B3;\r\n");
                            text.Add("B3 = MR2;\r\n");
                            text.Add("MA=B3;\r\n");
                            text.Add("F0 = SIGN MA;\r\n");
                            text.Add("M0 = ABS MA(RND);\r\n");
                            text.Add("I0 = M0;\r\n");
                            // The emitted table reads alternate PM(I0, M1) loads with I0
                            // increments, so the order of these lines decides which table entry
                            // ends up in F1 and F2.
                            text.Add("F1 = PM(I0, M1);\r\n");
                            text.Add("I0 = I0 + 1;\r\n");
                            text.Add("F2 = PM(I0, M1);\r\n");
                            text.Add("F1 = PM(I0, M1);\r\n");
                            text.Add("I0 = I0 + 1;\r\n");
                            text.Add("F2 = PM(I0, M1);\r\n");
                            text.Add("F2 = -F1 + F2;\r\n");
                            text.Add("I0 = I0 + 1;\r\n");
                            text.Add("F2 = PM(I0, M1);\r\n");
                            text.Add("F2 = -F1 + F2;\r\n");
                            text.Add("I0 = I0 + 1;\r\n");
                            text.Add("F3 = F2*F3;\r\n");
                            text.Add("F4 = F1+F3;\r\n");
                            text.Add("SR = LSHIFT F4 BY 12 (HI);\r\n");
                            text.Add("DM(fptr_FLOAT, I4) = SR0;\r\n");
                            text.Add("//extract out-pointer to ouput_" + Text + ".\r\n");
                            text.Add("fix0_FLOAT = *fptr_FLOAT;\r\n");
                            text.Add("fix0_FLOAT = fix0_FLOAT + 1;\r\n");
                            text.Add("fix2_FIX32 = freq_" + Text + ";\r\n");
                            text.Add("//Movement of the result of phase-to-sin/cos -conversion.\r\n");
                            text.Add("fix0_FLOAT = fix0_FLOAT * fptr_FLOAT;\r\n");
                            text.Add("AR = FLOAT fix4_FIX32 BY -30;\r\n");
                            text.Add("AR = SAT AR;\r\n");
                            text.Add("MA=B3;\r\n");
                            text.Add("I1 = yk;\r\n");
                            text.Add("I0 = I0 + I1;\r\n");
                            text.Add("F3 = FSX MA(SE);\r\n");
                            text.Add(Text + "_twopie = fix3_FIX32;\r\n");
                            text.Add(Text + "_one = fix5_FIX32;\r\n");
                            text.Add("DM(ptr_FLOAT, I4) = SR0;\r\n");
                            text.Add("//Write the results to the output buffer.\r\n");
                            // Each block ends by writing fix0_FLOAT through fptr2_FLOAT into the
                            // output buffer.
                            text.Add("*fptr2_FLOAT = fix0_FLOAT;\r\n");
                        }
                    }
                }
                return text;
            }
        }

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Two 32-bit state words are reserved, and no 48-bit state or circular memory is.
                return 2;
            }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // 16 parameter words: the four scalars at addresses 0 to 3 and the twelve
                // coefficients at addresses 4 to 15; changing either count needs this changed too.
                return 16;
            }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
		#endregion
		#region  VCO-SNSDesign fields
		// Both fields are rebuilt on every run-time ReceiveData call and hold only the packages
		// written last.
		private FixInt32Package[] packarr;
		private FixInt32ArrayPackage packsinecos;
		#endregion

		#region VCO-SNSDesign methods
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]		public VCO() : base()
		{
		}

        // The deserialization constructor passes info and context to the base class; this class
        // reads nothing from them itself.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]		public VCO(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

		#endregion
	}
}
