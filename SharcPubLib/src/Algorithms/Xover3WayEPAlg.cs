/*
 * Splits one input into low, band and high outputs, each a cascade of filter sections picked from
 * a numbered family of types. Band settings arrive through ReceiveLowBand, ReceiveMidBand and
 * ReceiveHiBand, or all at once through ReceiveData. Each of these turns settings into sections
 * with GetCoeffs, and writeFilterData packs those sections into parameter memory at consecutive
 * addresses and records a copy in the shared algData. Parameter memory holds the two invert flags
 * at addresses 0 and 1, then the low, mid and high sections in that order, so each later band is
 * placed from the running totals of the earlier ones. CalculateTF multiplies the input pin's
 * response by every stored section to give each output pin's response, and Code emits one table
 * per band shaped by the same section lists.
 */
namespace SharcPubLib
{
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.Pin;
    using Analog.ComplexN;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WeldeLin;

    /// <summary>
    /// One input pin and three output pins. In CalculateTF, Pins[0] is the input, and Pins[1],
    /// Pins[2] and Pins[3] carry the low, band and high responses.
    /// </summary>
    [Serializable, AlgFriendlyName("Crossover 3-Way Extended Precision"), PinsAttribute(1, 3), TreeToolBoxAtt("Crossover.Extended Precision.3-Way"), PinNameAtt(new string[] { "Input Signal" }, new string[] { "Low Pass Filtered Output", "Band Pass Filtered Output", "High Pass Filtered Output" })]
    public class Xover3WayEPAlg : BaseSharcAlgorithm, RALDARENCtrls.Filters.ICrossoverFilterAlg, RALDARENCtrls.Filters.ICrossover3Way, ISharcDSP, ISharc46xDSP
    {
        // Polarity multipliers for the low and high outputs: 1 normally and -1 when inverted. They
        // scale the modelled responses and are written to parameter addresses 0 and 1.
        protected double IlowFlag = 1, IhighFlag = 1;
        // Section coefficients of all four filter chains as last placed. CalculateTF and Code read
        // it, and ReceiveData replaces it whole.
        private AlgDataStructure algData = new AlgDataStructure();
        // Last high band settings {type, frequency, gain}. ReceiveMidBand replays them so the high
        // band is placed again after the mid band is rewritten.
        protected double[] nhivals;
        // Last mid band settings {lower edge type, lower edge frequency, gain, upper edge type,
        // upper edge frequency}. ReceiveLowBand replays them after the low band is rewritten.
        protected double[] nmidvals;
        // Section and parameter totals per band. A section adds 3 parameters when first-order (B0,
        // B1, A1) and 5 otherwise, and the mid counts cover both the mid-low and mid-high chains.
        protected uint nHiFiltCount, nLoFiltCount, nHiParamCount, nLoParamCount, nMidFiltCount, nMidParamCount;
        protected FloatPackage packlow;
        protected FloatPackage packhigh;
        // Holds the packages of the section being written. InitializePack replaces the array for
        // every section, so it only ever reflects the last one.
        protected FloatPackage[] packarr;

        #region Fields
        // Working copies of the three output responses; each starts again from the input pin's
        // response on every CalculateTF call.
        private ComplexArr dataLow;
        private ComplexArr dataMid;
        private ComplexArr dataHigh;
        // z^-1 and z^-2 evaluated over the input's frequency grid. They are built on first use in
        // CalculateTF and reused afterwards, while result only serves to call Polinomial.
        private ComplexArr zminusone;
        private ComplexArr zminustwo;
        private ComplexArr result;
        #endregion

        #region ISharcDSP Members
        // No state memory is requested in either 32-bit or 48-bit space; all memory this block
        // asks for is counted in SizeParamMem and SizeCirc48Mem.
        public override long SizeState32Mem
        {
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            get
            {
                // One slot more than the three band totals. nLoParamCount already includes the
                // starting offset of 1.
                return 1 + nHiParamCount + nMidParamCount + nLoParamCount;
            }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            // Nine words plus two per section across all bands. Example: two low, four mid and two
            // high sections give 9 + 2 * 8 = 25.
            get { return (9 + 2 * (nLoFiltCount + nHiFiltCount + nMidFiltCount)); }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Xover3WayEPAlg()
        {
            // Fills algData and the counts with the default 250 Hz and 3000 Hz split so the block
            // has a response before any settings arrive; nothing is written to the processor here.
            InitializeFiltBands();
        }

        // Deserialization constructor. The default bands are rebuilt after the base state is
        // restored, so FS is read from the base at that point.
        public Xover3WayEPAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            InitializeFiltBands();
        }

        // Always reports success and claims nothing, and ReturnResources has nothing to release in
        // turn.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {

        }

        /// <summary>
        /// Initializes the size of the package.
        /// </summary>
        /// <param name="nOrder">The filter order</param>
        protected void InitializePack(int nOrder)
        {
            // Order 1 gives the three packages B0, B1 and A1 of a first-order section. Any other
            // value gives five, adding B2 and A2 at indexes 3 and 4, so the first three indexes
            // mean the same in both layouts.
            if (nOrder == 1)
            {
                packarr = new FloatPackage[3];
                packarr[0] = new FloatPackage(this, Dsp, Text + "B0", -1, "B0");
                packarr[1] = new FloatPackage(this, Dsp, Text + "B1", -1, "B1");
                packarr[2] = new FloatPackage(this, Dsp, Text + "A1", -1, "A1");
            }
            else
            {
                packarr = new FloatPackage[5];
                packarr[0] = new FloatPackage(this, Dsp, Text + "B0", -1, "B0");
                packarr[1] = new FloatPackage(this, Dsp, Text + "B1", -1, "B1");
                packarr[2] = new FloatPackage(this, Dsp, Text + "A1", -1, "A1");
                packarr[3] = new FloatPackage(this, Dsp, Text + "B2", -1, "B2");
                packarr[4] = new FloatPackage(this, Dsp, Text + "A2", -1, "A2");
            }

        }


        /// <summary>
        /// Gets the filter coefficients.
        /// </summary>
        /// <returns>A list of Coefficents</returns>
        protected static List<WeldeLin.FilterCoefficients> GetCoeffs(int type, double freq, double gain, double FS)
        {
            // Maps a type number to a cascade of sections. The list order is the order in which
            // the sections are applied in CalculateTF and laid out in memory.
            List<WeldeLin.FilterCoefficients> tmp = new List<WeldeLin.FilterCoefficients>();

            // Types 0 to 9 build low-pass chains, and types 10 to 19 repeat them with the
            // high-pass forms. This is why the Receive methods add 10 to a band type to make a
            // high-pass edge.
            switch (type)
            {
                // Only the first section of each chain gets the requested gain, and every later
                // section is built with gain 0, so the gain is applied once per chain.
                case 0: //1QLowpass
                    for (int i = 0; i < 2; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, gain, FS));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, 0, FS));
                                break;
                        }
                    }
                    break;
                case 1: //1AQLowpass
                    for (int i = 0; i < 2; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPass(freq, gain, FS));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPass(freq, 0, FS));
                                break;
                        }
                    }
                    break;
                case 2: //1BQLowpass
                    // The loop only appends four sections in case order: a
                    // ButterWorthLowPassHigherOrder section followed by a first-order one, twice.
                    for (int i = 0; i < 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, 0, FS));
                                break;
                            case 2:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, 0, FS, 3, 0));
                                break;
                            case 3:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, 0, FS));
                                break;
                        }
                    }
                    break;
                case 3: //2ButterLowpass          
                    // Four sections in two identical pairs; each pair calls
                    // ButterWorthLowPassHigherOrder with order argument 4, first with last
                    // argument 0 and then with 1.
                    for (int i = 0; i < 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, 0));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, 0, FS, 4, 1));
                                break;
                            case 2:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, 0, FS, 4, 0));
                                break;
                            case 3:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, 0, FS, 4, 1));
                                break;
                        }
                    }
                    break;
                // Types 1, 2 and 3 repeat the chains of types 4, 5 and 6 twice, the repeat built
                // with gain 0. For example, type 4 is one ButterWorthLowPass section and type 1 is
                // two.
                case 4:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthLowPass(freq, gain, FS));
                    break;
                case 5:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                    tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, 0, FS));
                    break;
                case 6:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, 0));
                    tmp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, 0, FS, 4, 1));
                    break;
                case 7: //BesselLowpass
                    tmp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));
                    break;
                // Pairs a Bessel section with one ButterFirstOrderFilters section, built from two
                // first-order definitions at the same frequency with gain 0.
                case 8: //MixedLowpass
                    tmp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));  // bess,
                    tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilters(freq, WeldeLin.FirstOrderType.LowPass, freq, WeldeLin.FirstOrderType.HighPass, 0, 0, true, false, FS)); // but1st
                    break;
                // Two Bessel low-pass sections, the second with gain 0.
                case 9:
                    tmp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));
                    tmp.Add(WeldeLin.FilterMath.BesselLowPass(freq, 0, FS));
                    break;
                case 10: //1Q Highpass
                    for (int i = 0; i < 2; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, gain, FS));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, 0, FS));
                                break;
                        }
                    }
                    break;
                case 11: //1A Q Highpass
                    for (int i = 0; i < 2; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPass(freq, gain, FS));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPass(freq, 0, FS));
                                break;
                        }
                    }
                    break;
                case 12: //1B Q Highpass                    
                    for (int i = 0; i < 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, 0, FS));
                                break;
                            case 2:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, 0, FS, 3, 0));
                                break;
                            case 3:
                                tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, 0, FS));
                                break;
                        }
                    }
                    break;
                case 13: //2Butter Highpass
                    for (int i = 0; i < 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, 0));
                                break;
                            case 1:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, 0, FS, 4, 1));
                                break;
                            case 2:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, 0, FS, 4, 0));
                                break;
                            case 3:
                                tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, 0, FS, 4, 1));
                                break;
                        }
                    }
                    break;
                case 14:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthHighPass(freq, gain, FS));
                    break;
                case 15:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                    tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, 0, FS));
                    break;
                case 16:
                    tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, 0));
                    tmp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, 0, FS, 4, 1));
                    break;
                case 17: //BesselHighpass
                    tmp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));
                    break;
                case 18: //Mixed Highpass
                    tmp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));  // bess,
                    tmp.Add(WeldeLin.FilterMath.ButterFirstOrderFilters(freq, WeldeLin.FirstOrderType.HighPass, freq, WeldeLin.FirstOrderType.HighPass, 0, 0, true, false, FS)); // but1st
                    break;
                case 19:
                    tmp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));
                    tmp.Add(WeldeLin.FilterMath.BesselHighPass(freq, 0, FS));
                    break;
                // Any other type returns an empty list. The band is then written with no sections
                // and passes the input response through unchanged in CalculateTF.
                default:
                    break;
            }
            return tmp;
        }
       
        /// <summary>
        /// This function writes out the Filter Data.
        /// </summary>
        /// <param name="nFilterCount">Reference to a count for the number of filters</param>
        /// <param name="nParamCount">Reference to a count for the number of parameters</param>
        /// <param name="TFResponseData">Transfer function</param>
        protected virtual void writeFilterData(List<WeldeLin.FilterCoefficients> fc, ref uint nFilterCount, List<WeldeLin.FilterCoefficients> TFResponseData, ref uint nParamCount, string type)
        {
            // TFResponseData is the caller's algData list. It is cleared and refilled with one
            // entry per section, so it always matches what was just packed.
            TFResponseData.Clear();
            for (int i = 0; i < fc.Count; i++)
            {
                TFResponseData.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients tmp = fc[i];
                // A section whose A2 and B2 are both exactly zero counts as first-order and takes
                // three parameter slots instead of five.
                bool filtFlag1 = tmp.A2 == 0 && tmp.B2 == 0;
                InitializePack(filtFlag1 ? 1 : 2);

                packarr[0].DoubleValue = (double)tmp.B0;
                packarr[0].mode = 1;
                // Addresses run from 1 + nParamCount in the order B0, B1, A1, then B2, A2.
                // Example: starting at nParamCount = 1 with two second-order sections, the first
                // uses addresses 2 to 6, the second uses 7 to 11, and nParamCount ends at 11.
                packarr[0].address = 1 + nParamCount;
                // The band label and section index in each name keep the parameter names distinct
                // across bands and sections.
                packarr[0].parameterName = Text + "B0" + type + i.ToString();
                packarr[0].FriendlyName = "B0" + type + i.ToString();
                TFResponseData[i].B0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = (double)tmp.B1;
                packarr[1].mode = 1;
                packarr[1].address = 2 + nParamCount;
                packarr[1].parameterName = Text + "B1" + type + i.ToString();
                packarr[1].FriendlyName = "B1" + type + i.ToString();
                TFResponseData[i].B1 = packarr[1].TruncatedValue;

                // Feedback coefficients are written negated. The model stores minus the package's
                // TruncatedValue, which restores the sign of tmp but uses the value the package
                // holds rather than the raw double.
                packarr[2].DoubleValue = (double)(-1 * tmp.A1);
                packarr[2].mode = 1;
                packarr[2].address = 3 + nParamCount;
                packarr[2].parameterName = Text + "A1" + type + i.ToString();
                packarr[2].FriendlyName = "A1" + type + i.ToString();
                TFResponseData[i].A1 = (-1 * packarr[2].TruncatedValue);

                if (!filtFlag1)
                {
                    packarr[3].DoubleValue = (double)tmp.B2;
                    packarr[3].mode = 1;
                    packarr[3].address = 4 + nParamCount;
                    packarr[3].parameterName = Text + "B2" + type + i.ToString();
                    packarr[3].FriendlyName = "B2" + type + i.ToString();
                    TFResponseData[i].B2 = packarr[3].TruncatedValue;

                    packarr[4].DoubleValue = (double)(-1 * tmp.A2);
                    packarr[4].mode = 1;
                    packarr[4].address = 5 + nParamCount;
                    packarr[4].parameterName = Text + "A2" + type + i.ToString();
                    packarr[4].FriendlyName = "A2" + type + i.ToString();
                    TFResponseData[i].A2 = (-1 * packarr[4].TruncatedValue);
                    // These are the two extra slots of a second-order section. With the 3 added
                    // below, nParamCount advances by 5 per second-order section and by 3 per
                    // first-order one.
                    nParamCount += 2;
                }
                nFilterCount++;
                nParamCount += 3;

                // Each section is sent as soon as it is packed; with no Dsp attached, only the
                // counts and the model data change.
                if (Dsp != null)
                {
                    Dsp.Write(packarr);
                }
            }

        }

        // Builds the default split without processor writes. The low band is type 1 at 250 Hz, the
        // mid band runs from a type 11 edge at 250 Hz to a type 1 edge at 3000 Hz, and the high
        // band is type 11 at 3000 Hz.
        private void InitializeFiltBands()
        {
            List<WeldeLin.FilterCoefficients> tmpLow = GetCoeffs(1, 250.0, 0, FS);
            // The low count starts at 1, the offset the Receive methods give the low band, so a
            // mid or high change first lands after the low band's words.
            nLoFiltCount = 0;
            nLoParamCount = 1;
            algData.LowFilt.Clear();
            for (int i = 0; i < tmpLow.Count; i++)
            {
                algData.LowFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients tmpx = tmpLow[i];
                bool isFirstOrderLp = tmpx.A2 == 0 && tmpx.B2 == 0;
                algData.LowFilt[i].B0 = tmpx.B0;
                algData.LowFilt[i].B1 = tmpx.B1;
                algData.LowFilt[i].A1 = tmpx.A1;
                if (!isFirstOrderLp)
                {
                    algData.LowFilt[i].B2 = tmpx.B2;
                    algData.LowFilt[i].A2 = tmpx.A2;
                    nLoParamCount += 2;
                }
                nLoParamCount += 3;
                nLoFiltCount++;
            }

            // The mid band counts both of its chains together in nMidFiltCount and nMidParamCount.
            nMidFiltCount = 0;
            List<WeldeLin.FilterCoefficients> tmpMidLow = GetCoeffs(11, 250.0, 0, FS);
            List<WeldeLin.FilterCoefficients> tmpMidHigh = GetCoeffs(1, 0 + 3000.0, 0, FS);
            nMidParamCount = 0;
            for (int i = 0; i < tmpMidLow.Count; i++)
            {
                // MidLowFilt, MidHighFilt and HighFilt are not cleared here; they start empty
                // because algData is created with the instance.
                algData.MidLowFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients tmpx = tmpMidLow[i];
                bool isFirstOrderLp = tmpx.A2 == 0 && tmpx.B2 == 0;
                algData.MidLowFilt[i].B0 = tmpx.B0;
                algData.MidLowFilt[i].B1 = tmpx.B1;
                algData.MidLowFilt[i].A1 = tmpx.A1;
                if (!isFirstOrderLp)
                {
                    algData.MidLowFilt[i].B2 = tmpx.B2;
                    algData.MidLowFilt[i].A2 = tmpx.A2;
                    nMidParamCount += 2;
                }
                nMidParamCount += 3;
                nMidFiltCount++;
            }
            for (int i = 0; i < tmpMidHigh.Count; i++)
            {
                algData.MidHighFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients tmpx = tmpMidHigh[i];
                bool isFirstOrderLp = tmpx.A2 == 0 && tmpx.B2 == 0;
                algData.MidHighFilt[i].B0 = tmpx.B0;
                algData.MidHighFilt[i].B1 = tmpx.B1;
                algData.MidHighFilt[i].A1 = tmpx.A1;
                if (!isFirstOrderLp)
                {
                    algData.MidHighFilt[i].B2 = tmpx.B2;
                    algData.MidHighFilt[i].A2 = tmpx.A2;
                    nMidParamCount += 2;
                }
                nMidParamCount += 3;
                nMidFiltCount++;
            }

            nHiFiltCount = 0;
            List<WeldeLin.FilterCoefficients> tmpHi = GetCoeffs(11, 3000.0, 0, FS);
            nHiParamCount = 0;
            for (int i = 0; i < tmpHi.Count; i++)
            {
                algData.HighFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients tmpx = tmpHi[i];
                bool isFirstOrderLp = tmpx.A2 == 0 && tmpx.B2 == 0;
                algData.HighFilt[i].B0 = tmpx.B0;
                algData.HighFilt[i].B1 = tmpx.B1;
                algData.HighFilt[i].A1 = tmpx.A1;
                if (!isFirstOrderLp)
                {
                    algData.HighFilt[i].B2 = tmpx.B2;
                    algData.HighFilt[i].A2 = tmpx.A2;
                    nHiParamCount += 2;
                }
                nHiParamCount += 3;
                nHiFiltCount++;
            }

            // Seeds the replay arrays with the same defaults, so a later ReceiveLowBand rebuilds
            // the mid and high bands as set up above. After the offsets, the mid types become 11
            // and 1 and the high type becomes 11.
            nmidvals = new double[5] { 1.0, 250.0, 0, 1.0, 3000.0 };
            nhivals = new double[3] { 1.0, 3000.0, 0 };
        }

        /// <summary>
        /// This function receives the low band.
        /// </summary>
        /// <param name="values">The parameters values in an array of objects</param>
        public virtual void ReceiveLowBand(params double[] values)
        {
            try
            {
                // values holds {type, frequency, gain}. A new list is assigned first, so a failure
                // partway through leaves an empty or partial low band rather than the old one.
                algData.LowFilt = new List<WeldeLin.FilterCoefficients>();

                List<WeldeLin.FilterCoefficients> tmp = GetCoeffs((int)values[0], values[1], values[2], FS);
                nLoFiltCount = 0;

                // Starting at 1 puts the first low coefficient at address 2, after the invert
                // flags at 0 and 1. nLoParamCount ends as that offset plus the low band's slots.
                nLoParamCount = 1;
                writeFilterData(tmp, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount,"LoFilt");

                // The mid and high bands sit after the low band in parameter memory, so they are
                // rewritten at their new addresses from the stored settings whenever the low band
                // changes.
                ReceiveMidBand(nmidvals);
            }
            catch
            {
            }

            // Runs even when an exception was swallowed above. ReceiveMidBand and ReceiveHiBand
            // also end with this call, so one ReceiveLowBand recomputes the outputs three times.
            CalculateTF();
        }

        /// <summary>
        /// This function receives the mid band.
        /// </summary>
        /// <param name="values">The parameters values in an array of doubles</param>
        public virtual void ReceiveMidBand(params double[] values)
        {
            try
            {
                // values holds {lower edge type, lower edge frequency, gain, upper edge type,
                // upper edge frequency}.
                algData.MidLowFilt = new List<WeldeLin.FilterCoefficients>();
                algData.MidHighFilt = new List<WeldeLin.FilterCoefficients>();
                // Adding 10 selects the high-pass form for the lower edge; for example, type 1 at
                // 250 Hz becomes GetCoeffs(11, 250, gain). The upper edge uses its type as given,
                // a low-pass, with gain 0, so the band gain is applied once.
                List<WeldeLin.FilterCoefficients> tmpLow = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                List<WeldeLin.FilterCoefficients> tmpHigh = GetCoeffs((int)values[3], values[4], 0, FS);

                nMidFiltCount = 0;
                // Seeding with nLoParamCount places the mid sections right after the low ones, and
                // both mid chains share the running count. The subtraction afterwards leaves only
                // the mid band's own slots.
                nMidParamCount = nLoParamCount;
                writeFilterData(tmpLow, ref nMidFiltCount, algData.MidLowFilt, ref nMidParamCount, "MidLowFilt");
                writeFilterData(tmpHigh, ref nMidFiltCount, algData.MidHighFilt, ref nMidParamCount, "MidHighFilt");
                nMidParamCount -= nLoParamCount;

                // The high band follows the mid band in memory, so it is placed again from nhivals
                // each time the mid band is written.
                ReceiveHiBand(nhivals);

                // The settings are kept only after every write has succeeded, so a failed call
                // leaves the previous replay values in place.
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

        /// <summary>
        /// This function recieves high band.
        /// </summary>
        /// <param name="values">The parameters in an array of doubles</param>
        public virtual void ReceiveHiBand(params double[] values)
        {
            try
            {
                algData.HighFilt = new List<WeldeLin.FilterCoefficients>();
                // values holds {type, frequency, gain}, and adding 10 turns the type into its
                // high-pass form.
                List<WeldeLin.FilterCoefficients> tmp = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);

                nHiFiltCount = 0;
                // Unlike in ReceiveMidBand, the settings are stored before writing, so they are
                // kept even if the write below fails.
                nhivals = new double[3];
                nhivals[0] = values[0];
                nhivals[1] = values[1];
                nhivals[2] = values[2];
                // High sections start after the low and mid slots, and the subtraction leaves only
                // the high band's own count. Example: with nLoParamCount 11 and nMidParamCount 10,
                // the first high coefficient lands at address 1 + 21 = 22.
                nHiParamCount = nLoParamCount + nMidParamCount;
                writeFilterData(tmp, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "HiFilt");
                nHiParamCount -= (nLoParamCount + nMidParamCount);
            }
            catch
            {
            }

            CalculateTF();
        }

        /// <summary>
        /// This function inverses the low band.
        /// </summary>
        /// <param name="value">true inverts the band.</param>
        public void ReceiveLoInvert(bool value)
        {
            try
            {
                // true gives -1 and false gives 1. The flag goes to parameter address 0, ahead of
                // all filter coefficients.
                IlowFlag = (value) ? -1 : 1;
                packlow = new FloatPackage(this, Dsp, Text + "IlowFlag", -1, "Low Invert");
                packlow.mode = 1;
                packlow.address = 0;
                packlow.DoubleValue = IlowFlag;

                // When Dsp is null this call throws and the catch swallows it, and CalculateTF
                // below still applies the new flag to the model.
                Dsp.Write(packlow as Package);
            }
            catch
            {
            }

            CalculateTF();
        }


        /// <summary>
        /// This function inverses the high band.
        /// </summary>
        /// <param name="value">true inverts the band.</param>
        public void ReceiveHiInvert(bool value)
        {
            try
            {
                IhighFlag = (value) ? -1 : 1;
                packhigh = new FloatPackage(this, Dsp, Text + "IHiFlag", -1, "High Invert");
                packhigh.mode = 1;
                // Address 1 holds the high invert flag, which is why the low coefficients start at
                // address 2.
                packhigh.address = 1;
                packhigh.DoubleValue = IhighFlag;

                Dsp.Write(packhigh as Package);
            }
            catch
            {
            }

            CalculateTF();
        }

        // Restores every setting in one call. rarr holds: 0 low type, 1 low frequency, 2 low gain,
        // 3 high type, 4 high frequency, 5 high gain, 6 low invert, 7 mid lower edge type, 8 its
        // frequency, 9 mid gain, 10 mid upper edge type, 11 its frequency, 12 high invert.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // A fresh structure replaces all four chains. The bands are then written low, mid
                // and high, with the same address chaining as the Receive methods.
                algData = new AlgDataStructure();

                // The casts unbox, so rarr[0] must be a boxed int and rarr[1] and rarr[2] boxed
                // doubles; anything else throws and ends in the exception below.
                List<WeldeLin.FilterCoefficients> tmp = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
               
                nLoFiltCount = 0;
                nLoParamCount = 1;
                writeFilterData(tmp, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, "LoFilt");

                // Same conversion as in ReceiveMidBand: the lower edge type is offset by 10 to its
                // high-pass form, and the upper edge is built with gain 0.
                List<WeldeLin.FilterCoefficients> tmpMidLow = GetCoeffs((int)rarr[7] + 10, (double)rarr[8], (double)rarr[9], FS);
                List<WeldeLin.FilterCoefficients> tmpMidHigh = GetCoeffs((int)rarr[10], (double)rarr[11], 0, FS);

                nMidFiltCount = 0;
                nMidParamCount = nLoParamCount;
                writeFilterData(tmpMidLow, ref nMidFiltCount, algData.MidLowFilt, ref nMidParamCount, "MidLowFilt");
                writeFilterData(tmpMidHigh, ref nMidFiltCount, algData.MidHighFilt, ref nMidParamCount, "MidHighFilt");
                nMidParamCount -= nLoParamCount;

                // The high type is offset by 10, as in ReceiveHiBand.
                List<WeldeLin.FilterCoefficients> tmpHi = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
              
                nHiFiltCount = 0;
                nHiParamCount = nLoParamCount + nMidParamCount;
                writeFilterData(tmpHi, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "HiFilt");
                nHiParamCount -= (nLoParamCount + nMidParamCount);
              
                // The recalled mid and high settings are kept so a later ReceiveLowBand replays
                // them.
                nmidvals = new double[5] { (int)rarr[7], (double)rarr[8], (double)rarr[9], (int)rarr[10], (double)rarr[11] };
                nhivals = new double[3] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };
                bool invertLow = (bool)rarr[6];
                bool invertHigh = (bool)rarr[12];

                IlowFlag = (invertLow) ? -1 : 1;
                IhighFlag = (invertHigh) ? -1 : 1;
               
                // Unlike in the single invert setters, these writes are skipped when no Dsp is
                // attached.
                packlow = new FloatPackage(this, Dsp, Text + "IlowFlag", -1, "Low Invert");
                packlow.mode = 1;
                packlow.address = 0;
                packlow.DoubleValue = IlowFlag;
                if (Dsp != null) Dsp.Write(packlow as Package);
                

                packhigh = new FloatPackage(this, Dsp, Text + "IHiFlag", -1, "High Invert");
                packhigh.mode = 1;
                packhigh.address = 1;
                packhigh.DoubleValue = IhighFlag;
                if (Dsp != null) Dsp.Write(packhigh as Package);
            
                CalculateTF();
            }
            catch
            {
                // Any failure, whether a bad cast, a short rarr or a processor write, surfaces as
                // this exception without the original attached, and CalculateTF is then skipped.
                throw new ArgumentOutOfRangeException("", "Error recalling crossover");
            }
        }

        /// <summary>
        /// Calculates the tansfer functions
        /// </summary>
        public override void CalculateTF()
        {

            // All three working responses start from the input pin's current response; when that
            // response is null, the outputs are left untouched.
            dataLow = (Pins[0] as BasePin).TFarr;
            dataMid = (Pins[0] as BasePin).TFarr;
            dataHigh = (Pins[0] as BasePin).TFarr;
            if (dataLow != null)
            {
                // The z^-1 and z^-2 arrays are built once from the first input's frequency grid
                // (WArr) and reused on every later call.
                if (zminusone == null || zminustwo == null || result == null)
                {
                    zminusone = new ComplexArr(dataLow.WArr, -1.0);
                    zminustwo = new ComplexArr(dataLow.WArr, -2.0);
                    result = new ComplexArr();
                }

                // The low output is this product scaled by IlowFlag, so inverting flips its sign
                // while keeping its magnitude; it is then passed on through SendToOpposedPin.
                foreach (WeldeLin.FilterCoefficients f in algData.LowFilt)
                {
                    // Each section multiplies the running response by its Polinomial value, so the
                    // output is the input response times every section in list order.
                    dataLow *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                (Pins[1] as BasePin).TFarr = IlowFlag * dataLow;
                (Pins[1] as BasePin).SendToOpposedPin();


                // The band output applies the mid-low chain and then the mid-high chain, and it
                // has no invert flag.
                foreach (WeldeLin.FilterCoefficients f in algData.MidLowFilt)
                {
                    dataMid *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                foreach (WeldeLin.FilterCoefficients f in algData.MidHighFilt)
                {
                    dataMid *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                (Pins[2] as BasePin).TFarr = dataMid;
                (Pins[2] as BasePin).SendToOpposedPin();

                // The high output uses the high chain and IhighFlag, as the low output does with
                // IlowFlag.
                foreach (WeldeLin.FilterCoefficients f in algData.HighFilt)
                {
                    dataHigh *= result.Polinomial(f.A1, f.A2, f.B0, f.B1, f.B2, zminusone, zminustwo);
                }

                (Pins[3] as BasePin).TFarr = IhighFlag * dataHigh;
                (Pins[3] as BasePin).SendToOpposedPin();
            }

        }
        #region Code Property
        // Emits source text for the block: a header, a length define, and one RAMINIT table per
        // band of algData.FiltBands, labelled with the block name and band index. The tables
        // follow the section lists in shape, and every value in them is zero.
        public override ArrayList Code
        {
            get
            {
                ArrayList rList = new ArrayList();
                uint index = 0;

                rList.Add("//----------------------- " + Text + "  ------------------------");
                // The length is four times SizeCirc48Mem, so it follows the section count.
                // Example: 8 sections give 25 * 4 = 100.
                rList.Add("#define " + Text + "_LEN " + (SizeCirc48Mem * 4).ToString());

                // index 0, 1 and 2 are the low, mid (mid-low then mid-high) and high bands, in the
                // order FiltBands returns them.
                foreach (List<WeldeLin.FilterCoefficients> lf in algData.FiltBands)
                {
                    rList.Add("\n//          " + Text + "  " + (Pins[0] as BasePin).Name + " WBF Filter Coefficients");

                    rList.Add(".VAR/DM/CIRC/RAMINIT  " + Text + "_Coeff_48_" + index.ToString() + "[] = ");

                    if (index == 0 || index == 1) rList.Add("{");
                    if (index == 2) rList.Add("{ // Set Up Init For Filter Coeffs and Delay Line");

                    // Each table opens with four zero words before the per-section entries.
                    rList.Add("   0,0,0,0,");

                    for (int i = 0; i < lf.Count; i++)
                    {
                        // Uses the same first-order test as writeFilterData: three zero words for
                        // B0, B1 and A1, plus two for B2 and A2 when the section is second-order.
                        bool isFirstOrderLp = lf[i].A2 == 0 && lf[i].B2 == 0;
                        rList.Add("  " + Text + "_Coeff_48_" + index.ToString() + "_" + i.ToString() + ":");
                        rList.Add("   //  " + "  B0   B1   A1");
                        rList.Add("   0.0," +  "0.0,  0.0,");

                        if (!isFirstOrderLp)
                        {
                            rList.Add("   //    " + "  B2    A2");
                            rList.Add("   0.0," +  "0.0,");
                        }
                    }
                    rList.Add(" };");

                    index++;
                }

                return rList;
            }
        }
        #endregion Code Property

        /// <summary>
        /// This structure holds all the data for this algorithm.
        /// </summary>
        protected class AlgDataStructure
        {
            /// <summary>
            /// Each list holds one entry per section in cascade order. The band output runs
            /// MidLowFilt, its high-pass edge, and then MidHighFilt, its low-pass edge.
            /// </summary>
            public List<WeldeLin.FilterCoefficients> LowFilt, HighFilt, MidLowFilt, MidHighFilt;

            /// <summary>
            /// Returns a list of list of filters.
            /// </summary>
            public List<List<WeldeLin.FilterCoefficients>> FiltBands
            {
                get
                {
                    // The mid chains are copied into one new list so Code treats them as a single
                    // table, in the order CalculateTF applies them; LowFilt and HighFilt are
                    // returned as the lists themselves.
                    List<WeldeLin.FilterCoefficients> tmp = new List<WeldeLin.FilterCoefficients>();
                    foreach (WeldeLin.FilterCoefficients f in MidLowFilt)
                    {
                        tmp.Add(f);
                    }
                    foreach (WeldeLin.FilterCoefficients f in MidHighFilt)
                    {
                        tmp.Add(f);
                    }

                    return new List<List<WeldeLin.FilterCoefficients>>() { LowFilt, tmp, HighFilt };
                }
            }

            /// <summary>
            /// Constructor 
            /// </summary>
            public AlgDataStructure()
            {
                // All four lists start empty, so the first call to writeFilterData can fill them
                // directly and FiltBands never meets a null list.
                LowFilt = new List<WeldeLin.FilterCoefficients>();
                HighFilt = new List<WeldeLin.FilterCoefficients>();
                MidLowFilt = new List<WeldeLin.FilterCoefficients>();
                MidHighFilt = new List<WeldeLin.FilterCoefficients>();
            }            
        }
    }
}
