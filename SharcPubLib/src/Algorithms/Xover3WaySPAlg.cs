/*
 * Builds a three-band crossover from one input by cascading filter sections: GetCoeffs turns a
 * shape index, frequency and gain into a list of first- or second-order sections, and
 * writeFilterData stores each section in Data and pushes it as parameter packages to base.Dsp at
 * consecutive addresses. The bands share one parameter address space laid out low, then mid, then
 * high, so changing the low band re-sends mid and high and changing mid re-sends high, using the
 * settings kept in nmidvals and nhivals. Addresses 0 and 1 hold the low and high polarity values.
 * After every change CalculateTF multiplies the input pin's response by each band's sections and
 * hands the results to the three output pins, and Code emits one guarded block of lines per band.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using SharcPubLib;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls.Filters;
using WeldeLin;

namespace SharcPubLib
{
    [Serializable]    
    [PinNameAtt(new string[] { "Input Signal" }, new string[] { "Low Pass Filtered Output", "Band Pass Filtered Output", "High Pass Filtered Output" })]
    [TreeToolBoxAtt("Crossover.Single Precision.3-Way")]
    [AlgFriendlyName("Crossover 3-Way Single Precision")]
    [PinsAttribute(1, 3)]
    public class Xover3WaySPAlg : BaseSharcAlgorithm, ICrossoverFilterAlg ,ICrossover3Way, ISharcDSP, ISharc46xDSP
    {
        #region Variables and Constructors

        // Multipliers of +1 or -1 for the low and high outputs; they scale those bands' responses
        // in CalculateTF and are written as the values at parameter addresses 0 and 1.
        protected double IlowFlag, IhighFlag;

        // Holds the section coefficients currently in use for each band; CalculateTF and Code read
        // only from here.
        protected class AlgDataStructure
        {
            public List<FilterCoefficients> LowFilt;
            public List<FilterCoefficients> HighFilt;
            /// <summary>
            /// The mid band is stored as two cascades: a high-pass set at its lower edge followed
            /// by a low-pass set at its upper edge.
            /// </summary>
            public List<FilterCoefficients> MidLowFilt;// mid low
            public List<FilterCoefficients> MidHighFilt;//mid high

            /// <summary>
            /// Builds a fresh list on every read, with low, mid and high at indices 0, 1 and 2; mid
            /// is a new list that joins MidLowFilt and MidHighFilt, while the low and high entries
            /// are the stored lists themselves.
            /// </summary>
            public List<List<FilterCoefficients>> FiltBands
            {
                get
                {
                    List<FilterCoefficients> mid = new List<FilterCoefficients>();
                    foreach (FilterCoefficients fd in MidLowFilt)
                        mid.Add(fd);
    	            foreach (FilterCoefficients fd in MidHighFilt)
                        mid.Add(fd);
                       
                    List<List<FilterCoefficients>> ret = new List<List<FilterCoefficients>>();
                    ret.Add(LowFilt);
                    ret.Add(mid);
                    ret.Add(HighFilt);
                    return ret;
                }
            }
            public AlgDataStructure()
            {
                LowFilt = new List<FilterCoefficients>();
                HighFilt = new List<FilterCoefficients>();
                MidLowFilt = new List<FilterCoefficients>();
                MidHighFilt = new List<FilterCoefficients>();
            }
        }

        // Replaced as a whole by ReceiveData, while the Receive*Band methods swap only their own
        // lists.
        AlgDataStructure Data;

        // Last settings sent to the high and mid bands, in the same layout ReceiveHiBand ({type,
        // frequency, gain}) and ReceiveMidBand ({lower type, lower frequency, gain, upper type,
        // upper frequency}) take, so they can be replayed when an earlier band changes.
        protected double[] nhivals;
        protected double[] nmidvals;

        // Section and parameter counts per band; a first-order section adds 3 parameters and a
        // second-order one adds 5, and the low parameter count also includes a leading 1 when set
        // by ReceiveData or ReceiveLowBand.
        protected UInt32 nHiFiltCount = 0;
        protected UInt32 nLoFiltCount = 0;
        protected UInt32 nHiParamCount = 0;
        protected UInt32 nLoParamCount = 0;
        protected UInt32 nMidFiltCount = 0;
        protected UInt32 nMidParamCount = 0;

        // Reused holders for outgoing values: packlow and packhigh for the polarity values,
        // packarr for one section at a time.
        protected FloatPackage packlow, packhigh;
        protected FloatPackage[] packarr;


        // Working responses for the three outputs, each starting from the input pin's response at
        // the top of CalculateTF.
        private ComplexArr dataLow = null;
        private ComplexArr dataMid = null;
        private ComplexArr dataHigh = null;

        // z^-1 and z^-2 arrays over the input's WArr plus the object that evaluates each section;
        // they are built once, on the first CalculateTF call that sees a non-null input.
        private ComplexArr zminusone = null;
        private ComplexArr zminustwo = null;
        private ComplexArr result = null;



        public override Int64 SizeState32Mem
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get { return 0; }
        }

        public override Int64 SizeState48Mem
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get { return 0; }
        }

        // With ReceiveData counts, e.g. low type 1 gives 1 + 2*5 = 11, mid types 1/1 give 20 and
        // high type 1 gives 10, so 1 + 10 + 20 + 11 = 42 slots, matching addresses 0 to 41 that
        // are written.
        public override Int64 SizeParamMem
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get { return 1 + nHiParamCount + nMidParamCount + nLoParamCount; }
        }

        // Two words per section plus a fixed 9; with 2 low, 4 mid and 2 high sections this is 9 +
        // 2*8 = 25.
        public override Int64 SizeCirc32Mem
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get { return 9 + 2*(nLoFiltCount + nHiFiltCount +nMidFiltCount); }
        }

        public override Int64 SizeCirc48Mem
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get { return 0; }
        }

        // Starts with both polarities positive and the default bands from InitializeFiltBands; no
        // package is written to base.Dsp here.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Xover3WaySPAlg()
        {
            IlowFlag =1;
            IhighFlag =1;
            Data = new AlgDataStructure();
            nhivals = new double[3];
            nmidvals = new double[5];
            InitializeFiltBands();            
        }

        // Sets the same defaults as the default constructor after the base class has read its own
        // state.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Xover3WaySPAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            IlowFlag =1;
            IhighFlag =1;
            Data = new AlgDataStructure();
            nhivals = new double[3];
            nmidvals = new double[5];
            InitializeFiltBands();
        }
        #endregion

        #region Implementation
  
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        { return true; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        // Allocates fresh packages for one section: order 1 gives B0, B1, A1 at indices 0 to 2,
        // any other order adds B2 and A2 at 3 and 4, which is the order writeFilterData fills them
        // in.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitializePack(int nOrder)
        {
            if (nOrder == 1)
            {
                packarr = new FloatPackage[3];

                packarr[0] = new FloatPackage(this, base.Dsp, base.Text + "_B0", -1, "_B0");
                packarr[1] = new FloatPackage(this, base.Dsp, base.Text + "_B1", -1, "_B1");
                packarr[2] = new FloatPackage(this, base.Dsp, base.Text + "_A1", -1, "_A1");
            }
            else
            {
                packarr = new FloatPackage[5];

                packarr[0] = new FloatPackage(this, base.Dsp, base.Text + "_B0", -1, "_B0");
                packarr[1] = new FloatPackage(this, base.Dsp, base.Text + "_B1", -1, "_B1");
                packarr[2] = new FloatPackage(this, base.Dsp, base.Text + "_A1", -1, "_A1");
                packarr[3] = new FloatPackage(this, base.Dsp, base.Text + "_B2", -1, "_B2");
                packarr[4] = new FloatPackage(this, base.Dsp, base.Text + "_A2", -1, "_A2");
            }
        }

        // Maps a shape index to a cascade of sections: 0 to 9 are low-pass shapes and 10 to 19 the
        // matching high-pass shapes, so callers add 10 to a band's index to get the high-pass
        // form. Only the first section gets the requested gain, since gain is set to 0 after each
        // addition. An index outside 0 to 19 matches no case and yields an empty list.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected static List<FilterCoefficients> GetCoeffs(int type, double freq, double gain,double FS)
        {
            List<FilterCoefficients> ret = null;
            ret = new List<FilterCoefficients>();

            switch (type)
            {

                // Two identical first-order sections.
                case 0:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain, FS));
                        gain = 0;
                    }
                    break;
                case 1:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthLowPass(freq, gain, FS));
                        gain = 0;
                    }

                    break;
                // The loop body adds two sections and bumps i itself, so it runs for i = 0 and i =
                // 2 and yields four sections: third-order section, first-order, third-order
                // section, first-order.
                case 2:
                    for (int i = 0; i < 4; i++)
                    {
                        ret.Add(FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                        gain = 0;
                        i++;
                        ret.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain, FS));

                    }
                    break;
                // Sections 0 and 1 of the fourth-order design, added twice, for four sections in
                // all.
                case 3:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    for (int i = 2; i < 4; i++)
                    {
                        ret.Add(FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, i - 2));
                        gain = 0;
                    }
                    break;
                // Cases 4 to 7 build a single pass of the shape that cases 1 to 3 and 9 build
                // twice.
                case 4:
                    ret.Add(FilterMath.ButterWorthLowPass(freq, gain, FS));
                    break;
                case 5:
                    ret.Add(FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                    gain = 0;
                    ret.Add(
                      (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain, FS));

                    break;
                case 6:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    break;
                case 7:
                    ret.Add(FilterMath.BesselLowPass(freq, gain, FS));
                    break;
                case 8:
                    ret.Add(FilterMath.BesselLowPass(freq, gain, FS));
                    gain = 0;
                    ret.Add(FilterMath.ButterFirstOrderFilters(freq, FirstOrderType.LowPass,
                        freq, FirstOrderType.HighPass, gain, gain, true, false, FS));

                    break;
                case 9:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.BesselLowPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                // Cases 10 to 19 repeat cases 0 to 9 with high-pass designs.
                case 10:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain, FS));
                        gain = 0;
                    }
                    break;
                case 11:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthHighPass(freq, gain, FS));
                        gain = 0;
                    }

                    break;
                case 12:
                    for (int i = 0; i < 4; i++)
                    {
                        ret.Add(FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                        gain = 0;
                        i++;
                        ret.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain, FS));
                    }
                    break;
                case 13:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    for (int i = 2; i < 4; i++)
                    {
                        ret.Add(FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, i - 2));
                        gain = 0;
                    }
                    break;
                case 14:
                    ret.Add(FilterMath.ButterWorthHighPass(freq, gain, FS));

                    break;
                case 15:
                    ret.Add(FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                    gain = 0;
                    ret.Add(
                      (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain, FS));
                    break;
                case 16:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    break;
                case 17:
                    ret.Add(FilterMath.BesselHighPass(freq, gain, FS));
                    break;
                case 18:
                    ret.Add(FilterMath.BesselHighPass(freq, gain, FS));
                    gain = 0;
                    ret.Add(FilterMath.ButterFirstOrderFilters(freq, FirstOrderType.HighPass, freq,
                        FirstOrderType.HighPass, gain, gain, true, false, FS));
                    break;
                case 19:
                    for (int i = 0; i < 2; i++)
                    {
                        ret.Add(FilterMath.BesselHighPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
            }

            return ret;

        }

        // For each section in fc, fills one packarr, writes it to base.Dsp if present, and stores
        // the values the packages hold into TFResponseData, advancing nFilterCount by 1 and
        // nParamCount by 3 or 5. Parameters are named base.Text plus coefficient, type suffix and
        // section index, e.g. "_B1_ML0".
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void writeFilterData(List<FilterCoefficients> fc,ref UInt32 nFilterCount, List<FilterCoefficients> TFResponseData, ref UInt32 nParamCount, string type)
        {
            // TFResponseData ends with exactly one entry per section of fc; an empty fc leaves it
            // empty and the counts unchanged.
            TFResponseData.Clear();
            for (int i = 0; i < fc.Count; i++)
            {
                TFResponseData.Add(new FilterCoefficients());

                FilterCoefficients f = fc[i];
                // A section is treated as first-order when both A2 and B2 are zero, which selects
                // three packages instead of five.
                bool first = (f.A2 == 0.0 && f.B2 == 0.0);
                InitializePack(first ? 1 : 2);

                int nIndex = 0;
                packarr[nIndex].DoubleValue = (double)f.B0;
                packarr[nIndex].mode = 1;
                // Addresses follow the running count, so with nParamCount = 1 a second-order
                // section uses addresses 2 to 6 and leaves the count at 6, and the next section
                // starts at 7.
                packarr[nIndex].address = 1 + nParamCount;
                packarr[nIndex].parameterName = base.Text + "_B0" + type + i;
                packarr[nIndex].FriendlyName = "_B0" + type + i;
                TFResponseData[i].B0 = packarr[nIndex].TruncatedValue;
                nIndex++;
                packarr[nIndex].DoubleValue = (double)f.B1;
                packarr[nIndex].mode = 1;
                packarr[nIndex].address = 2 + nParamCount;
                packarr[nIndex].parameterName = base.Text + "_B1" + type + i;
                packarr[nIndex].FriendlyName = "_B1" + type + i;
                TFResponseData[i].B1 = packarr[nIndex].TruncatedValue;
                nIndex++;
                // The A coefficients are sent negated; the stored response copy negates
                // TruncatedValue back, so Data keeps the sign GetCoeffs produced.
                packarr[nIndex].DoubleValue = (double)(-1 * f.A1);
                packarr[nIndex].mode = 1;
                packarr[nIndex].address = 3 + nParamCount;
                packarr[nIndex].parameterName = base.Text + "_A1" + type + i;
                packarr[nIndex].FriendlyName = "_A1" + type + i;
                TFResponseData[i].A1 = -1 * packarr[nIndex].TruncatedValue;
                nIndex++;
                if (!first)
                {
                    packarr[nIndex].DoubleValue = (double)f.B2;
                    packarr[nIndex].mode = 1;
                    packarr[nIndex].address = 4 + nParamCount;
                    packarr[nIndex].parameterName = base.Text + "_B2" + type + i;
                    packarr[nIndex].FriendlyName = "_B2" + type + i;
                    TFResponseData[i].B2 = packarr[nIndex].TruncatedValue;
                    nIndex++;
                    packarr[nIndex].DoubleValue = (double)(-1 * f.A2);
                    packarr[nIndex].mode = 1;
                    packarr[nIndex].address = 5 + nParamCount;
                    packarr[nIndex].parameterName = base.Text + "_A2" + type + i;
                    packarr[nIndex].FriendlyName = "_A2" + type + i;
                    TFResponseData[i].A2 = -1 * packarr[nIndex].TruncatedValue;
                    nIndex++;

                    nParamCount += 2;

                }

                nFilterCount++;
                nParamCount += 3;



                // Without a processor the coefficients and counts are still updated, so responses
                // and sizes stay consistent.
                if (base.Dsp != null)
                    base.Dsp.Write(packarr);
            }
        }

        // Sets the default crossover: low type 1 at 250, mid from type 1 (as 11) at 250 to type 1
        // at 3000, and high type 1 (as 11) at 3000, all with gain 0. Unlike writeFilterData it
        // sends nothing to base.Dsp; the low parameter count starts at 1 and the others at 0, and
        // Data keeps the sign GetCoeffs produced for A1 and A2.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeFiltBands()
        {
            List<FilterCoefficients> low = GetCoeffs(1, 250, 0,base.FS);

            nLoFiltCount = 0;
            nLoParamCount = 1;
            Data.LowFilt.Clear();
            for (int i = 0; i < low.Count; i++)
            {
                Data.LowFilt.Add(new FilterCoefficients());
                FilterCoefficients f = low[i];
                // Same first-order test as writeFilterData: no B2 or A2 is stored and only 3
                // parameters are counted when both are zero.
                bool first = (f.A2 == 0 && f.B2 == 0);

                Data.LowFilt[i].B0 = f.B0;
                Data.LowFilt[i].B1 = f.B1;
                Data.LowFilt[i].A1 = f.A1;
                if (!first)
                {
                    Data.LowFilt[i].B2 = f.B2;
                    Data.LowFilt[i].A2 = f.A2;
                    nLoParamCount += 2;
                }
                nLoParamCount += 3;
                nLoFiltCount++;
            }

            nMidFiltCount = 0;

            // Index 11 is index 1 plus 10, the high-pass form used for the mid band's lower edge.
            List<FilterCoefficients> mlow = GetCoeffs(11, 250, 0, base.FS);
            List<FilterCoefficients> mhigh = GetCoeffs(1, 3000, 0, base.FS);
            nMidParamCount = 0;

            for (int i = 0; i < mlow.Count; i++)
            {
                Data.MidLowFilt.Add(new FilterCoefficients());
                FilterCoefficients f = mlow[i];
                bool first = (f.A2 == 0 && f.B2 == 0);

                Data.MidLowFilt[i].B0 = f.B0;
                Data.MidLowFilt[i].B1 = f.B1;
                Data.MidLowFilt[i].A1 = f.A1;
                if (!first)
                {
                    Data.MidLowFilt[i].B2 = f.B2;
                    Data.MidLowFilt[i].A2 = f.A2;
                    nMidParamCount += 2;
                }
                nMidParamCount += 3;
                nMidFiltCount++;
            }

            for (int i = 0; i < mhigh.Count; i++)
            {
                Data.MidHighFilt.Add(new FilterCoefficients());
                FilterCoefficients f = mhigh[i];
                bool first = (f.A2 == 0 && f.B2 == 0);

                Data.MidHighFilt[i].B0 = f.B0;
                Data.MidHighFilt[i].B1 = f.B1;
                Data.MidHighFilt[i].A1 = f.A1;
                if (!first)
                {
                    Data.MidHighFilt[i].B2 = f.B2;
                    Data.MidHighFilt[i].A2 = f.A2;
                    nMidParamCount += 2;
                }
                nMidParamCount += 3;
                nMidFiltCount++;
            }

            nHiFiltCount = 0;
            List<FilterCoefficients> high = GetCoeffs(11, 3000, 0, base.FS);
            nHiParamCount = 0;

            for (int i = 0; i < high.Count; i++)
            {
                Data.HighFilt.Add(new FilterCoefficients());
                FilterCoefficients f = high[i];
                bool first = (f.A2 == 0 && f.B2 == 0);

                Data.HighFilt[i].B0 = f.B0;
                Data.HighFilt[i].B1 = f.B1;
                Data.HighFilt[i].A1 = f.A1;
                if (!first)
                {
                    Data.HighFilt[i].B2 = f.B2;
                    Data.HighFilt[i].A2 = f.A2;
                    nHiParamCount += 2;
                }
                nHiParamCount += 3;
                nHiFiltCount++;
            }
            // Records the defaults in the layouts ReceiveMidBand and ReceiveHiBand take, so a
            // later low or mid change replays these settings.
            nmidvals[0] = 1;
            nmidvals[1] = 250;
            nmidvals[2] = 0;
            nmidvals[3] = 1;
            nmidvals[4] = 3000;
            nhivals[0] = 1;
            nhivals[1] = 3000;
            nhivals[2] = 0;
        }

        // Takes {type, frequency, gain} for the low band, rebuilds and sends its sections, then
        // replays the stored mid and high settings because their addresses start after the low
        // band's count.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReceiveLowBand(params double[] values)
        {
            try
            {


                // A new list replaces the old one, so if GetCoeffs or the write throws, the low
                // band has no sections when CalculateTF runs.
                Data.LowFilt = new List<FilterCoefficients>();
                List<FilterCoefficients> low = GetCoeffs((int)values[0], values[1], values[2], base.FS);

                nLoFiltCount = 0;
                // Starting at 1 keeps addresses 0 and 1 for the polarity values; the low band's
                // first coefficient goes to address 2.
                nLoParamCount = 1;

                writeFilterData(low, ref nLoFiltCount, Data.LowFilt, ref nLoParamCount, "_L");

                // ReceiveMidBand in turn calls ReceiveHiBand, so one low change rewrites all three
                // bands and runs CalculateTF three times.
                ReceiveMidBand(nmidvals);
            }
            catch 
            {
                
            }
            // Exceptions above are caught and discarded, so the responses are still recomputed
            // from whatever lists were built.
            CalculateTF();

        }

        // Takes {lower type, lower frequency, gain, upper type, upper frequency}; the lower edge
        // is built as the high-pass form of its type and the upper edge as the low-pass form, with
        // both cascades sharing the mid counts.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReceiveMidBand(params double[] values)
        {
            try
            {

            
                Data.MidLowFilt = new List<FilterCoefficients>();
                Data.MidHighFilt = new List<FilterCoefficients>();

                // Adding 10 turns the chosen shape into its high-pass form, e.g. type 1 becomes
                // 11, two Butterworth high-pass sections.
                List<FilterCoefficients> low = GetCoeffs((int)values[0] + 10, values[1], values[2], base.FS);
                // The upper edge always gets gain 0, so the band's gain is applied once, on the
                // lower edge's first section.
                List<FilterCoefficients> high = GetCoeffs((int)values[3], values[4], 0.0, base.FS);

                nMidFiltCount = 0;
                // The mid count starts at the low band's total so its addresses follow on; it is
                // reduced to the mid band's own count afterwards.
                nMidParamCount = nLoParamCount;

                writeFilterData(low, ref nMidFiltCount, Data.MidLowFilt, ref nMidParamCount, "_ML");
                writeFilterData(high, ref nMidFiltCount, Data.MidHighFilt, ref nMidParamCount, "_MH");

                // E.g. with nLoParamCount = 11 and 20 mid parameters the count reaches 31 and
                // drops back to 20.
                nMidParamCount -= nLoParamCount;
                // The high band's addresses start after mid, so it is replayed with its stored
                // settings.
                ReceiveHiBand(nhivals);


                // The settings are stored only after the high band has been replayed, and only if
                // nothing above threw.
                nmidvals = new double[5];
                nmidvals[0] = values[0];
                nmidvals[1] = values[1];
                nmidvals[2] = values[2];
                nmidvals[3] = values[3];
                nmidvals[4] = values[4];
            }
            catch 
            {
                
            }
            CalculateTF();


        }

        // Takes {type, frequency, gain} and builds the high-pass form of the chosen shape for the
        // high band, placed after the low and mid parameters.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReceiveHiBand(params double[] values)
        {
            try
            {
                Data.HighFilt = new List<FilterCoefficients>();

                // Adding 10 selects the high-pass form, e.g. type 3 becomes 13.
                List<FilterCoefficients> high = GetCoeffs((int)values[0] + 10, values[1], values[2], base.FS);

                nHiFiltCount = 0;

                // The settings are kept before writing, so a later replay uses them even if the
                // write throws.
                nhivals = new double[3];
                nhivals[0] = values[0];
                nhivals[1] = values[1];
                nhivals[2] = values[2];

                // E.g. with 11 low and 20 mid parameters, the first high coefficient goes to
                // address 32.
                nHiParamCount = nLoParamCount + nMidParamCount;

                writeFilterData(high, ref nHiFiltCount, Data.HighFilt, ref nHiParamCount, "_H");
                // Leaves only the high band's own parameters in the count, which SizeParamMem adds
                // to the others.
                nHiParamCount -= (nLoParamCount + nMidParamCount);
            }
            catch 
            {
                
            }
            CalculateTF();
        }

        // Sets the low output's polarity and writes it to address 0. IlowFlag is set before the
        // write, so if base.Dsp is null the exception is swallowed and the recomputed response
        // still follows the new polarity.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceiveLoInvert(bool value)
        {
            try
            {
                IlowFlag = value ? -1.0 : 1.0;
                packlow = new FloatPackage(this, base.Dsp, base.Text + "_Lo_Invert", -1, "_Lo_Invert");
                packlow.mode = 1;
                packlow.address = 0;
                packlow.DoubleValue = IlowFlag;
                base.Dsp.Write(packlow);
            }
            catch 
            {
                
            }
            CalculateTF();
        }

        // Same as ReceiveLoInvert for the high output, writing to address 1.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceiveHiInvert(bool value)
        {
            try
            {
                IhighFlag = (value ? -1 : 1);
                packhigh = new FloatPackage(this, base.Dsp, base.Text + "_Hi_Invert", -1, "_Hi_Invert");
                packhigh.mode = 1;
                packhigh.address = 1;
                packhigh.DoubleValue = IhighFlag;
                base.Dsp.Write(packhigh);
            }
            catch 
            {
                
            }
            CalculateTF();
        }

        // Rebuilds everything from one list: [0..2] low type, frequency and gain, [3..5] high, [6]
        // low invert, [7..9] mid lower type, frequency and gain, [10..11] mid upper type and
        // frequency, [12] high invert. The bands are written in address order: low, mid lower, mid
        // upper, high.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                Data = new AlgDataStructure();

                // Each entry is unboxed, so it must already be a boxed int, double or bool as
                // cast; any other type or a short list throws and is reported from the catch
                // below.
                List<FilterCoefficients> low = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], base.FS);

                nLoFiltCount = 0;
                nLoParamCount = 1;

                writeFilterData(low, ref nLoFiltCount, Data.LowFilt, ref nLoParamCount, "_L");

                nMidFiltCount = 0;
                nMidParamCount = nLoParamCount;

                // The mid lower edge takes the high-pass form of its type, as in ReceiveMidBand.
                List<FilterCoefficients> mid = GetCoeffs((int)rarr[7] + 10, (double)rarr[8], (double)rarr[9], base.FS);
                writeFilterData(mid, ref nMidFiltCount, Data.MidLowFilt, ref nMidParamCount, "_ML");

                // The mid upper edge gets gain 0, as in ReceiveMidBand.
                List<FilterCoefficients> med = GetCoeffs((int)rarr[10], (double)rarr[11], 0.0, base.FS);
                writeFilterData(med, ref nMidFiltCount, Data.MidHighFilt, ref nMidParamCount, "_MH");


                nMidParamCount -= nLoParamCount;

                nHiFiltCount = 0;
                // The high band takes the high-pass form of its type and starts after the low and
                // mid parameters.
                List<FilterCoefficients> high = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], base.FS);
                nHiParamCount = nLoParamCount + nMidParamCount;

                writeFilterData(high, ref nHiFiltCount, Data.HighFilt, ref nHiParamCount, "_H");
                nHiParamCount -= (nLoParamCount + nMidParamCount);

                // Polarities are applied after the coefficients and sent only when a processor is
                // present.
                bool inv = (bool)rarr[6];
                bool inv1 = (bool)rarr[12];
                IlowFlag = inv ? -1 : 1;
                IhighFlag = inv1 ? -1 : 1;

                packlow = new FloatPackage(this, base.Dsp, base.Text + "_Lo_Invert", -1, "_Lo_Invert");
                packlow.mode = 1;
                packlow.address = 0;
                packlow.DoubleValue = IlowFlag;
                if (base.Dsp != null)
                {
                    base.Dsp.Write(packlow);
                }
                packhigh = new FloatPackage(this, base.Dsp, base.Text + "_Hi_Invert", -1, "_Hi_Invert");
                packhigh.mode = 1;
                packhigh.address = 1;
                packhigh.DoubleValue = IhighFlag;
                if (base.Dsp != null)
                {
                    base.Dsp.Write(packhigh);
                }

                nmidvals = new double[] { (int)rarr[7], (double)rarr[8], (double)rarr[9], (int)rarr[10], (double)rarr[11] };
                nhivals = new double[] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };

                CalculateTF();
            }
            catch 
            {
                // Any failure in the rebuild is reported as this exception, after whatever parts
                // before the failure were already written.
                throw new ArgumentOutOfRangeException("", "Invalid Value Xover2Way");
            }
        }

        // Each output's response is the input pin's response times each of its band's sections
        // evaluated over the frequency grid; low and high are then scaled by their polarity
        // multipliers. With no response on the input pin nothing is computed or sent.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // All three bands start from the same input response and are multiplied by their own
            // sections separately.
            dataLow = ((BasePin)Pins[0]).TFarr;
            dataMid = ((BasePin)Pins[0]).TFarr;
            dataHigh = ((BasePin)Pins[0]).TFarr;

            if (dataLow != null)
            {
                // The z arrays come from the first input's WArr and are reused on later calls.
                if (zminusone == null || zminustwo == null || result == null)
                {
                    zminusone = new ComplexArr(dataLow.WArr, -1);
                    zminustwo = new ComplexArr(dataLow.WArr, -2);
                    result = new ComplexArr();
                }


                foreach (FilterCoefficients f in Data.LowFilt)
                {
                    // An empty section list leaves the band's response equal to the input's.
                    dataLow *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                ((BasePin)Pins[1]).TFarr = IlowFlag * dataLow;
                ((BasePin)Pins[1]).SendToOpposedPin();

                // The mid output multiplies the lower-edge cascade then the upper-edge cascade,
                // and no polarity multiplier is applied to it.
                foreach (FilterCoefficients f in Data.MidLowFilt)
                {
                    dataMid *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }
                foreach (FilterCoefficients f in Data.MidHighFilt)
                {
                    dataMid *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                ((BasePin)Pins[2]).TFarr = dataMid;
                ((BasePin)Pins[2]).SendToOpposedPin();

                foreach (FilterCoefficients f in Data.HighFilt)
                {
                    dataHigh *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);

                }
                ((BasePin)Pins[3]).TFarr = IhighFlag * dataHigh;
                ((BasePin)Pins[3]).SendToOpposedPin();
            }

        }

        // Emits a parameter line, an opening brace, then one if-block per entry of FiltBands in
        // low, mid, high order; the number of lines inside each block follows the band's section
        // count.
        public override ArrayList Code 
        {
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           get 
        {
            ArrayList res = new ArrayList();
            res.Add("int fhr, int lastMem, int lastParam, int bits");
            res.Add("{");
            UInt32 i = 0;
            // i counts the bands, so 0 is low, 1 is mid and 2 is high.
            foreach (List<FilterCoefficients> l in Data.FiltBands)
            {
                res.Add("\tif ((" + ((BasePin)Pins[0]).Name + " >= lowFreq) && (" + ((BasePin)Pins[0]).Name + " <= highFreq))");
                res.Add("\t{");
                // Only the low and high blocks set fhr; the mid block has no headroom line.
                if(i==0)res.Add("\t\tfhr = L_HEADROOM;");
                if(i==2)res.Add("\t\tfhr = H_HEADROOM;");
                res.Add("");
                res.Add("");
                // Each section adds four lines and a second-order section two more, e.g. two
                // second-order sections add 12 lines to the block.
                for (int k = 0; k < l.Count; k++)
                {
                    bool first = (l[k].A2 == 0 && l[k].B2 == 0);
                    res.Add("");
                    res.Add("");
                    res.Add("");
                    res.Add("");
                    if (!first)
                    {
                        res.Add("");
                        res.Add("");
                    }
                }
                res.Add("");
                res.Add("");
                res.Add("\t}");
                i++;
            }
            return res;
        }
        }

        #endregion  




       

    }
}
