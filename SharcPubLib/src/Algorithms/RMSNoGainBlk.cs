/*
 * Turns a detector's parameter list into typed packages written to the DSP, reports the memory the
 * block needs and emits its assembly text. SetParamFlags arms PackAllParams so that the next
 * ReceiveData writes the fixed coefficient array once. Each ReceiveData then derives the attack
 * coefficient, post gain, averaging sample count and conversion table from the list, writing them
 * only for repcount 0. The parameter words sit at fixed offsets after the coefficients, and
 * SizeParamMem and the Code text use the same lengths, so the three must change together.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Analog.BaseLib.Algorithm;
using System.Drawing.Design;
using Analog.BaseLib.IC;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    [Serializable]
    [PinNameAtt(new String[] { "Input" }, new String[] { "Output" })]
    [TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.N-Channel.No Ext Detector Input")]
    [Pins(1, 1)]
    [AlgFriendlyName("RMS N-Channel Ext Input (No Post Gain)")]
    public class RMSNoGainBlk : BaseSharcAlgorithm, INChannelCompressorAlgNoGain, ISharcDSP, ISharc46xDSP, IBlockAlg
    {
        // Set by SetParamFlags and cleared once the coefficient array is written, so that array
        // reaches the DSP only on the first ReceiveData after each SetParamFlags call.
        protected bool PackAllParams;
        // Written at parameter address 1; its length fixes the addresses of every later parameter
        // and the loop count in the generated code.
        protected double[] logcoeffs = new double[] { 
            0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };

        // Kept as fields but rebuilt on every ReceiveData call.
        private FloatPackage[] packarr;
        private FixInt32Package pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        // Number of conversion-table entries taken from the parameter list and written starting at
        // address logcoeffs.Length + 3.
        protected uint TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (uint)34;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainBlk()
        {
            
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        // Always succeeds and holds nothing, so ReturnResources below has nothing to release.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        // Three 32-bit state words per repetition, e.g. RepCount 4 gives 12.
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3 * this.RepCount; }
        }


        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        // 5 coefficients + 34 table entries + 3 = 42 words: alpha at 0, coefficients at 1 to 5,
        // post gain at 6, sample count at 7, table at 8 to 41.
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return logcoeffs.Length + TableSize + 3; }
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


        // With no repetitions the base class count is used; otherwise the block exposes a single
        // input pin.
        public override long InputPinCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (RepCount == 0)
                    return base.InputPinCount;
                else
                    return 1;
            }
        }
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            PackAllParams = true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
        {
            // Any failure while reading, casting or packing parameters is replaced by one generic
            // ArgumentOutOfRangeException, so the original exception and its position are not
            // passed on.
            try
            {
                if (PackAllParams)
                {
                    // Written straight away whatever repcount is, unlike the packages below.
                    logpack = new FloatArrayPackage(this, Dsp, Text + " - log5thordercoeffs", logcoeffs.Length);
                    logpack.FriendlyName = "log5thordercoeffs";
                    logpack.mode = 1;
                    logpack.address = 1;
                    logpack.DoubleValues = logcoeffs;
                    Dsp.Write(logpack);

                    PackAllParams = false;
                }


                packarr = new FloatPackage[2];
                // alpha = 1 - 10^(p / (10·FS)); with p = -1000 and FS = 48000 the exponent is
                // about -0.002083, 10 to that is about 0.99521, giving alpha of about 0.00479; the
                // 1e-6 keeps the divisor nonzero when FS is 0.
                double alpha1 = 1.0 - Math.Pow(10, (double)rarr[34] / (10.0 * (FS + 1e-6)));
                alpha1 = Math.Abs(alpha1); //small numerical inaccuracy may cause this to slightly exceed 1, abs used to correct that
                packarr[0] = new FloatPackage(this, Dsp, Text + " - DetectorAlpha", -1, "Detector Attack Rate");
                packarr[0].mode = 1;
                packarr[0].address = 0;
                packarr[0].DoubleValue = alpha1;

                // Post gain is the parameter divided by the sample rate, e.g. 480 at 48000 gives
                // 0.01, placed just after the coefficients at address 6.
                double alpha2 = (double)rarr[36] / (FS + 1e-6);
                packarr[1] = new FloatPackage(this, Dsp, Text + " - PostGain", -1, " - PostGain");
                packarr[1].mode = 1;
                packarr[1].address = (uint)(logcoeffs.Length + 1);
                packarr[1].DoubleValue = alpha2;

                // Packages are built for every repcount but only sent for repcount 0.
                if (repcount == 0)
                    Dsp.Write(packarr);

                // Window in milliseconds converted to whole samples by truncation: 44100 × 10.5 /
                // 1000 = 463.05 becomes 463.
                double RMSSamps = (int)(FS * (double)rarr[35] / 1e3);
                pack = new FixInt32Package(this, Dsp, Text + " - RMS Samples", 32, 0, -1, " - RMS Samples");
                pack.mode = 1;
                pack.address = (uint)(logcoeffs.Length + 2);
                pack.DoubleValue = RMSSamps;
                if (repcount == 0)
                    Dsp.Write(pack);

                tabpack = new FloatArrayPackage(this, Dsp, Text + " - Conv Table", (int)TableSize);
                tabpack.FriendlyName = "Conv Table";
                tabpack.mode = 1;
                tabpack.address = (uint)(logcoeffs.Length + 3);
                // Copies list entries 0 through 33; ToArray(typeof(double)) throws if any entry is
                // not a boxed double, which the catch turns into the parameter error.
                tabpack.DoubleValues = (double[])rarr.GetRange(0, (int)TableSize).ToArray(typeof(double));
                if (repcount == 0)
                    Dsp.Write(tabpack);
            }
            catch
            {
                //this will happen if a parameter is an empty string                
                throw new ArgumentOutOfRangeException("", "Parameter Error Detected - Check Configurations");
            }
        }

        // Builds a new list of assembly lines on every read; labels are prefixed with Text so each
        // instance gets its own, and loop counts come from RepCount and BlockSize.
        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                ArrayList code = new ArrayList();

                code.Add(".section P_Data;");
                // Jump offset grows with repetitions: RepCount 3 gives 5.
                code.Add("jump(pc, " + (2 * this.RepCount - 1) + ");");
                code.Add(".SECTION P_CODE ;");
                code.Add("");
                code.Add("B0 = dm(i3, m6); //Sample Counter, points to pStMem32, assumes pStMem32 to be first state in states");
                code.Add("dm(i3, m6) = i2;");
                code.Add("dm(i3, m6) = i1;");
                code.Add("lcntr=" + this.RepCount + ", do " + Text + "ColorPeakLoop UNTIL LCE;");
                code.Add("m5=0;");
                code.Add(".section P_Code");
                code.Add("soft_break;");
                code.Add("b0=dm(i3,m6);");
                // Runs BlockSize - 1 times, e.g. 63 for a block of 64.
                code.Add("lcntr=" + (this.BlockSize - 1) + ", do " + Text + "AlphaLoop UNTIL LCE;");
                code.Add("i6=dm(i3,m4);");
                code.Add("i10=dm(i3,m4);");
                code.Add(Text + "AlphaLoop:");
                code.Add("i7 = i3;");
                code.Add("i3 = np;");
                code.Add("m3=1;");
                // Negative modifiers step back through the block: BlockSize 64 gives -64 and -65.
                code.Add("M6 = " + -this.BlockSize + ";");
                code.Add("M7 = " + -(this.BlockSize + 1) + ";");
                code.Add("i8=dm(i7,m7);");
                code.Add("m4=0;");
                // The repeated m4 clear is only emitted for processors that implement
                // ISharc46xDSP.
                if (this.Dsp is ISharc46xDSP)
                    code.Add("m4=0;"); //46x workaround
                code.Add("r6=0; //R6 holds the overall max");
                code.Add("i4=dm(i7,m6);");
                code.Add("i5=dm(i7,m6);");
                code.Add("i1=pm(i8,m4);");
                code.Add("i2=dm(i7,m6);");
                // Integer division halves the block, so an odd size 63 gives 31 iterations.
                code.Add("lcntr=" + this.BlockSize / 2 + ", do " + Text + "InnerLoop UNTIL LCE;");
                code.Add("dm(i2,m6)=m4;");
                code.Add("r0=dm(i5,m5);");
                code.Add("cjmp " + Text + "ColorPeakLoop(EQ); // Zero Detect code taken from LoopContSystem 'ZeroDet'");
                code.Add("r0=abs r0;");
                code.Add("r7=exp r0;");
                code.Add("r1=norm r0;");
                // Loop count follows the coefficient array length, currently 5.
                code.Add("LCNTR = " + logcoeffs.Length + ", do " + Text + "ColorLoop until lce;");
                code.Add("r2=ashift r0 by r1;");
                code.Add(Text + "ColorLoop:");
                code.Add("r0=pm(i3,m6);");
                code.Add("r1=r1-r7;");
                code.Add("r7=r0+r1;");
                code.Add("r6=rnd r6;");
                code.Add("dm(i2, m6) = r6;");
                code.Add("i3 = i7;");
                // Steps back over the coefficients plus one word: -(5 + 1) = -6.
                code.Add("m6 = " + -(logcoeffs.Length + 1) + ";");
                code.Add(Text + "InnerLoop:");

                code.Add("i7=dm(i3,m6);");
                code.Add("m6 = " + (logcoeffs.Length + 1) + ";");
                code.Add("M6 = " + -this.BlockSize + ";");
                code.Add("i6=dm(i3,m6);");
                code.Add("I0=I1;");
                code.Add("r10=dm(i5,m5), r1=max(r6,r0);  //take abs value");
                // One pass per sample of the block, ending at the Text + "_rframe_return" label.
                code.Add("lcntr=" + this.BlockSize + ", do " + Text + "_rframe_return UNTIL LCE;");
                code.Add("r13=abs r10;");
                code.Add("r7=fic r13; //grab exponent as an int");
                code.Add("r12=norm r13; // normalize the input sample");
                code.Add("r13=ashift r13 by r12;");
                code.Add("r7=PACK r13,r12;");
                code.Add("r12=min(r7, r1);");
                code.Add("aux=fwmul(r13, r12);");
                code.Add("r8=2*linbits;");
                code.Add("b1 = r12;");
                code.Add("r9=ashift r9 by r8, r3=dm(i0,m5);");
                code.Add("f3=r9+r13, f1=dm(i0,m4);");
                code.Add("f2=f2+f15,r3=dm(i6,m5);");
                code.Add("f2=f2+f9;");
                code.Add("r4=r4+r12, dm(i1,m5)=f3;");
                code.Add(Text + "_rframe_return:");
                code.Add("r7=fix f2, f10=r4; //r2=alpha compare for calculating Gibbs since two Q31 values are being multiplied together");
                code.Add("r0=r7 or r3 (ssi);");
                code.Add("m6=" + TableSize + ";");
                code.Add("M6 = " + -this.BlockSize + ";");
                code.Add("f3=r9+r13,f12=r0*f10, dm(i1,m5)=r13 ;");
                code.Add("i8=dm(i7,m7);");
                code.Add(".section P_Data;");
                code.Add("dm(i3, m6) = i2;");
                code.Add(".SECTION P_CODE ;");
                code.Add("r7=fix f10, dm(i1,m5)=r9;");
                code.Add("I7=dm(i3, m6);");
                // Runs BlockSize / 2 - 1 times, e.g. 31 for a block of 64.
                code.Add("lcntr=" + (this.BlockSize / 2 - 1) + ", do " + Text + "_pankSample_Return UNTIL LCE;");
                code.Add("I6=dm(i3, m6);");
                code.Add("I7=dm(i3, m6);");
                code.Add(Text + "_pankSample_Return:");
                code.Add("R0=dm(i5,M6);");
                code.Add("lcntr=1;");
                code.Add("B0 = dm(i3, m6); //Sample Counter, points to pStMem32, assumes pStMem32 to be first state in states");
                code.Add("dm(i3, m6) = i2;");
                code.Add("dm(i3, m6) = i1;");
                code.Add("R12=DM(I6, M5);");
                code.Add("i7=dm(i3,m6);");
                // Embeds the negated parameter size, -42 with the current coefficient and table
                // lengths.
                code.Add(Text + " - SizeStMem32 + " + -SizeParamMem + ";");
                // With one pin this emits m4 = -2.
                code.Add("m4 = " + -(PinCount + 1) + ";");
                code.Add(Text + "ColorPeakLoop:");
                // Emits the full parameter size, 42 with the current lengths, matching
                // SizeParamMem above.
                code.Add("m6=" + SizeParamMem + ";");

                return code;
            }
        }
    }
}
