/*
 * Turns a chime description into parameter values for a signal processor and the processor code
 * that plays it. The start frequency is given as a fraction of half the sample rate and sets an
 * initial sine and cosine. Each later segment grows the frequency geometrically by its slope per
 * sample, and the segment's average per-sample frequency change becomes a cosine/sine step pair.
 * ReceiveData builds the whole table and writes every parameter. ReceiveSingleChime reuses the
 * freqIn list that ReceiveData left behind to rewrite those parameters, writing the sample counts
 * only for "Freq Chime " commands. Code emits processor text sized by NumberOfPoints, so the code
 * and the written tables must agree on the point count.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

namespace SharcPubLib
{
    [Serializable]
    [TreeToolBoxAtt("Chime.Modulated Frequency.Linear")]
    [PinNameAtt(new string[] { "Enable/Disable Chime" }, new string[] { "Chime Output", "Chime End Flag" })]
    [PinsAttribute(1, 2)]
    [AlgFriendlyName("Freq Chime (Linear)")]
    public class ChimeConstGain : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IIndividualChime, IChimeVCO
    {
        // One chime point: freq is its frequency in Hz, sampleInterval is the absolute sample
        // position where it is reached, and slopeIn is the per-sample growth factor of the segment
        // ending there (unused for the first point).
        private class AlgDataStructure
        {
            public double slopeIn;
            public double freq;
            public int sampleInterval;
            public AlgDataStructure()
            {

            }
        }

        FixInt32Package[] packarr;
        FixInt64ArrayPackage packsinecos;
        FixInt32ArrayPackage packsamples;

        // Chime points in order: index 0 is the start point and index i+1 is the end of segment i.
        // ReceiveSingleChime overwrites these entries in place, so it needs at least
        // NumberOfPoints of them.
        protected ArrayList freqIn;

        public override long SizeState32Mem
        {
            get
            {
                return 8;    // State32 Memory
            }
        }
        public override long SizeState48Mem
        {
            get
            {
                return 0;    // State48 Memory
            }
        }
        public override long SizeParamMem
        {
            get
            {
                // The start sine and cosine take addresses 0 and 1, N-1 sample counts follow from
                // address 2, and 2(N-1) 64-bit step values start at address N+1. The factor 5
                // matches this layout if each 64-bit value takes two words. With N = 4 the size is
                // 17.
                return 2 + 5 * (NumberOfPoints - 1);    // Param Memory
            }
        }
        public override long SizeCirc32Mem
        {
            get
            {
                return 0;    // Circ32 Memory
            }
        }
        public override long SizeCirc48Mem
        {
            get
            {
                return 0;    // Circ48 Memory
            }
        }

        public ChimeConstGain()
            : base()
        {
            freqIn = new ArrayList();
        }

        public ChimeConstGain(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            freqIn = new ArrayList();
        }

        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // PinCount is the number of pins already made, so this forces the first and third pins
            // to fixed-point data whatever type was requested.
            if ((PinCount == 0) || (PinCount == 2))
            {
                data = BasePin.PinData.fix;
            }
            return base.MakePin(dir, signal, data);
        }

        protected int NumberOfPoints
        {
            get
            {
                // Constant-gain cells supply the point count directly. Any other cell is expected
                // to be an IChimeCell; otherwise the cast yields null and reading the property
                // throws.
                if (Cell is IChimeCellConstGain)
                {
                    return (Cell as IChimeCellConstGain).NumberOfPoints;
                }
                return (Cell as IChimeCell).NumberOfPoints;
            }
        }

        /// <param name="rarr">Received data as an ArrayList</param>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // rarr holds: [0] a double[] of segment end sample positions, [1] a double[] of
                // per-segment slopes, and [2] a boxed double start frequency as a fraction of half
                // the sample rate.
                int chimeStart = 0;
                double pastFrequency = 0, deltaFrequency;
                freqIn.Clear();

                packarr = new FixInt32Package[2];
                packarr[0] = new FixInt32Package(this, Dsp, Text+"_Sine", 2, 30, -1, "Sine");
                // These are the start phase values. With rarr[2] = 0.25, sine and cosine are both
                // sin/cos(0.25π) ≈ 0.7071, written to parameter addresses 0 and 1.
                packarr[0].DoubleValue = (Math.Sin((double)rarr[2] * Math.PI));
                packarr[0].mode = 1;
                packarr[0].address = 0;
                packarr[1] = new FixInt32Package(this, Dsp, Text+"_Cos", 2, 30, -1, "Cos");
                packarr[1].DoubleValue = (Math.Cos((double)rarr[2] * Math.PI));
                packarr[1].mode = 1;
                packarr[1].address = 1;
                Dsp.Write(packarr);

                AlgDataStructure firstp = new AlgDataStructure();
                // Converts the fraction to Hz: 0.25 at FS = 48000 gives 6000 Hz.
                firstp.freq = (double)rarr[2] * base.FS / 2;
                firstp.sampleInterval = 0;

                freqIn.Add(firstp);
                chimeStart = firstp.sampleInterval;
                pastFrequency = firstp.freq;

                // Cosines of the step angle fill the first N-1 slots and sines fill the next N-1,
                // so segment i's pair sits at i and N-1+i.
                double[] sinecos = new double[2 * (NumberOfPoints - 1)];

                for (int i = 0; i < NumberOfPoints - 1; i++)
                {
                    AlgDataStructure newp = new AlgDataStructure();
                    newp.slopeIn = ((double[])rarr[1])[i];
                    newp.sampleInterval = ((int)((double[])rarr[0])[i]);

                    // Applies geometric growth over the segment's length. Starting at 6000 Hz with
                    // slope 1.0001 and an end position 1000 samples after 0, the result is about
                    // 6000 × 1.105 ≈ 6631 Hz.
                    newp.freq = pastFrequency * Math.Pow(newp.slopeIn, newp.sampleInterval - chimeStart);
                    freqIn.Add(newp);

                    // Gives the average change per sample over the segment, about 631/1000 ≈ 0.631
                    // Hz in the example. Two equal consecutive positions make this 0/0, which
                    // produces NaN rather than throwing.
                    deltaFrequency = (newp.freq - pastFrequency) / (double)(newp.sampleInterval - chimeStart);
                    // Turns the per-sample change into an angle in radians per sample
                    // (2π·0.631/48000 in the example) and stores its cosine here and its sine in
                    // the second half.
                    sinecos[i] = Math.Cos(deltaFrequency * 2 * Math.PI / base.FS);
                    sinecos[NumberOfPoints - 1 + i] = Math.Sin(deltaFrequency * 2 * Math.PI / base.FS);
                    // Positions are absolute, so the next segment's length is measured from this
                    // one's end.
                    chimeStart = newp.sampleInterval;
                    pastFrequency = newp.freq;
                }

                double[] samples = new double[NumberOfPoints - 1];
                // The raw end positions, not segment lengths, become the sample counts at address
                // 2. Array.Copy throws if rarr[0] has fewer than N-1 entries.
                Array.Copy((Array)rarr[0], (Array)samples, NumberOfPoints - 1);
                packsamples = new FixInt32ArrayPackage(this, Dsp, Text+"_Samples", 32, 0, NumberOfPoints - 1);
                packsamples.FriendlyName = "Samples";
                packsamples.DoubleValues = samples;
                packsamples.mode = 1;
                packsamples.address = 2;
                Dsp.Write(packsamples);

                packsinecos = new FixInt64ArrayPackage(this, Dsp, Text+"_SinCos", 2, 62, 2 * (NumberOfPoints - 1));
                packsinecos.FriendlyName = "_SinCos";
                packsinecos.DoubleValues = sinecos;
                packsinecos.mode = 1;
                // The step table starts right after the N-1 sample counts, which occupy addresses
                // 2 through N.
                packsinecos.address = (uint)NumberOfPoints + 1;
                Dsp.Write(packsinecos);

            }
            catch
            {
                // Any failure above, such as a wrong element type in rarr or a short array,
                // surfaces as this one exception type. Parameters written before the failure stay
                // written.
                throw new ArgumentOutOfRangeException("", "Incorrect data of Chime Object");
            }

        }

        public override ArrayList Code
        {
            get
            {
                // One block of lines is emitted per input pin; with a single input pin declared,
                // this yields one block.
                ArrayList arr = new ArrayList();

                for (int i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        arr.Add("/* " + (Pins[i] as BasePin).Name + ": Frequency Chime with Constant Gain p(n) = p(n-1)*a, with a > 1 */");
                        // NR_OF_SAMPLES is N-1, the same segment count used for the sample and
                        // step tables that ReceiveData writes.
                        arr.Add("#define NR_OF_SAMPLES (" + (NumberOfPoints - 1).ToString() + ")");
                        arr.Add("static int Chimes_ON = 0;");
                        arr.Add("static int samples_index;");
                        arr.Add("static int flag_sincos_set = 0;");
                        arr.Add("static _FRACT_ALIGN unsigned long chime_counter = 0;");
                        arr.Add("static int samples_[NR_OF_SAMPLES];");
                        arr.Add("INIT_LABEL_RAM(samples_, " + (NumberOfPoints - 1).ToString() + ");");
                        arr.Add("static _FRACT_ALIGN fract64 sine_cosine_[2 * NR_OF_SAMPLES];");
                        arr.Add("INIT_LABEL(Chimes_ON);");
                        arr.Add("asm (");
                        arr.Add("#include \"def2156x.h\"");
                        arr.Add("#include \"filter.h\"");
                        arr.Add("#include \"macro.h\"");
                        arr.Add(".EXTERN _samples_;");
                        arr.Add(".EXTERN _sine_cosine_;");
                        // The first pass branches to Set_Sine_Cos, which sets the flag and loads
                        // the start sine and cosine, so later passes skip it.
                        arr.Add("   cjmp(flag_sincos_set == 0) (Set_Sine_Cos);");
                        // While the counter is below the current segment's sample count, control
                        // goes to Start_Chime. That label advances the counter and multiplies the
                        // stored sine and cosine by the step values.
                        arr.Add("   cjmp(chime_counter < samples_[samples_index]) (Start_Chime);");
                        arr.Add("   samples_index = DPA1_samples_ + Dfind(MR,&samples_);");
                        arr.Add("   Chimes_ON = 0;");
                        arr.Add("   call Sine_one_off;");
                        arr.Add("   call Cosine_one_off;");
                        arr.Add("   call Sine_multiply;");
                        arr.Add("   call Sin_sub_mult;");
                        arr.Add("   call Cosine_multiply;");
                        arr.Add("   call Cos_add_mult;");
                        arr.Add("");
                        if (Dsp is ISharc46xDSP)
                            arr.Add("");
                        arr.Add("Set_Sine_Cos:");
                        // The step table size in the emitted code is 2(N-1), matching the _SinCos
                        // package written from C#.
                        arr.Add("INIT_LABEL_PM(sine_cosine_, " + (2 * (NumberOfPoints - 1)).ToString() + ");");
                        arr.Add("   // ---------------------- Chime set first frequency");
                        arr.Add("   flag_sincos_set = 1;");
                        arr.Add("   Sine_SD(DM(Sine), MR);");
                        arr.Add("   Cosine_SD(DM(Cosine), MR);");
                        arr.Add("   rts;");
                        arr.Add("Start_Chime: ");
                        arr.Add("   // ------------------ Chime_counter");
                        arr.Add("   chime_counter = chime_counter + 1;");
                        arr.Add("   AR = DM(chime_counter + 1);");
                        arr.Add("   DM(chime_counter) = AR;");
                        arr.Add("   // -----------------------------------Sine_multiply");
                        arr.Add("   MR0 = DM(Sine);");
                        arr.Add("   MY1 = DM(cosT);");
                        arr.Add("   MR = MR0 * MY1 (RND);");
                        arr.Add("   MR0 = DM(sinT);");
                        arr.Add("MX1 = PM(IDXN_sine_cosine_ + 1);");
                        arr.Add("   MR = MR - MR0 * MX1 (RND);");
                        arr.Add("   DM(Sine) = MR0;");
                        arr.Add("   // -----------------------------------Cosine_multiply");
                        arr.Add("MX0 = PM(IPN_sine_cosine_ + 1);");
                        arr.Add("   MR0 = DM(Cosine);");
                        arr.Add("   MR = MR0 * MX0 (RND);");
                        arr.Add("   MR1 = DM(sinT);");
                        arr.Add("   MR = MR - MR1 * MY1 (RND);");
                        arr.Add("           rts;");
                        arr.Add("    Sine_one_off:");
                        arr.Add("       MR0 = DM(AmpSine);");
                        arr.Add("       MR1 = DM(Sine);");
                        arr.Add("       MR =  MR0 + MR1;");
                        arr.Add("       cjmp (MR >= 0) (Sine_positive);");
                        arr.Add("       MR = MR1 - MR0;");
                        arr.Add("   Sine_positive:");
                        arr.Add("       DM(Sine) = MR;");
                        arr.Add("       MR1 = DM(Cosine);");
                        arr.Add("       MR =  MR0 + MR1;");
                        arr.Add("       cjmp (MR >= 0) (Cosine_positive);");
                        arr.Add("       MR = MR1 - MR0;");
                        arr.Add("   Cosine_positive:");
                        arr.Add("       DM(Cosine) = MR;");
                        arr.Add("DM(BIndexCosine) = MR1;");
                        arr.Add("       DM(FractIndexCosine) = MR1;");
                        arr.Add("   // -----------------------------------Cos_add_mult");
                        arr.Add("   MR1 = -MR0 * MY1 (RND);");
                        arr.Add("   MR = MR + MR1 * MX0 (RND);");
                        arr.Add("   DM(sinT)  = MR;");
                        arr.Add("           Chimes_OFF: Chimes_ON = 0;");
                        arr.Add("   -> call Sine_one_off;");
                        arr.Add("   -> call Cosine_one_off;");
                        arr.Add(") ");
                        if (PinCount != 2)
                            arr.Add("   samples_index = DPA1_samples_ + Dfind(MR,&DPA1_samples_);");
                    }
                }
                return arr;
            }
        }

        // arr uses a different order from ReceiveData: [0] slopes, [1] start frequency fraction,
        // [2] sample positions. The start point keeps its earlier sampleInterval, which is 0 for a
        // newly added entry.
        public void ReceiveSingleChime(System.Collections.ArrayList arr, string command)
        {
            int chimeStart;
            double pastFrequency, deltaFrequency;
            // The loop below reads freqIn up to index N-1, so the list needs N entries.
            // ReceiveData leaves exactly that many; otherwise this pads the list up to one more
            // than the slope count.
            while (((double[])arr[0]).Length + 1 > freqIn.Count)
            {
                AlgDataStructure newItem = new AlgDataStructure();
                freqIn.Add(newItem);
            }
            AlgDataStructure firstp = (AlgDataStructure)freqIn[0];
            firstp.freq = (double)arr[1] * base.FS / 2;
            chimeStart = firstp.sampleInterval;
            pastFrequency = firstp.freq;

            // Rewrites the start sine and cosine at addresses 0 and 1 exactly as ReceiveData does,
            // so a new start frequency takes effect even when the steps are unchanged.
            packarr = new FixInt32Package[2];
            packarr[0] = new FixInt32Package(this, Dsp, Text+"_Sine", 2, 30, -1, "Sine");
            packarr[0].DoubleValue = (Math.Sin((double)arr[1] * Math.PI));
            packarr[0].mode = 1;
            packarr[0].address = 0;
            packarr[1] = new FixInt32Package(this, Dsp, Text+"_Cos", 2, 30, -1, "Cos");
            packarr[1].DoubleValue = (Math.Cos((double)arr[1] * Math.PI));
            packarr[1].mode = 1;
            packarr[1].address = 1;
            Dsp.Write(packarr);

            double[] sinecos = new double[2 * (NumberOfPoints - 1)];
            for (int i = 0; i < NumberOfPoints - 1; i++)
            {
                AlgDataStructure newItem = (AlgDataStructure)freqIn[i + 1];
                newItem.slopeIn = ((double[])arr[0])[i];
                newItem.sampleInterval = ((int)((double[])arr[2])[i]);

                // Uses the same growth and per-sample-change formulas as ReceiveData, so both
                // methods give identical tables for the same input.
                newItem.freq = pastFrequency * Math.Pow(newItem.slopeIn, newItem.sampleInterval - chimeStart);
                deltaFrequency = (newItem.freq - pastFrequency) / (double)(newItem.sampleInterval - chimeStart);
                sinecos[i] = Math.Cos(deltaFrequency * 2 * Math.PI / base.FS);
                sinecos[NumberOfPoints - 1 + i] = Math.Sin(deltaFrequency * 2 * Math.PI / base.FS);
                chimeStart = newItem.sampleInterval;
                pastFrequency = newItem.freq;
            }
            packsinecos = new FixInt64ArrayPackage(this, Dsp, Text+"_SinCos", 2, 62, 2 * (NumberOfPoints - 1));
            packsinecos.FriendlyName = "_SinCos";
            packsinecos.DoubleValues = sinecos;
            packsinecos.mode = 1;
            packsinecos.address = (uint)NumberOfPoints + 1;
            Dsp.Write(packsinecos);

            // Only commands beginning with "Freq Chime " rewrite the sample counts. Other commands
            // change the frequencies and steps while keeping the positions written last time.
            if (command.StartsWith("Freq Chime "))
            {
                double[] samples = new double[NumberOfPoints - 1];
                Array.Copy((Array)arr[2], (Array)samples, NumberOfPoints - 1);
                packsamples = new FixInt32ArrayPackage(this, Dsp, Text+"_Samples", 32, 0, NumberOfPoints - 1);
                packsamples.FriendlyName = "Samples";
                packsamples.DoubleValues = samples;
                packsamples.mode = 1;
                packsamples.address = 2;
                Dsp.Write(packsamples);
            }
        }
    }
}
