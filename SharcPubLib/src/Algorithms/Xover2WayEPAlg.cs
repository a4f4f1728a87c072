/*
 * Builds a two-way crossover. Each band's settings pick a filter design from GetCoeffs.
 * writeFilterData turns that design's sections into coefficient packages in parameter memory, and
 * CalculateTF multiplies the same sections into the input's response to give each output's
 * response. Parameter memory holds the low-band invert flag at address 0, then the low band's
 * coefficients from address 1, then the high band's directly after them, so the high band's
 * addresses depend on how many words the low band uses. The section and word counters kept in
 * fields feed both the memory sizes and those addresses, which is why every change to the low band
 * also rewrites the high band. The Code property walks the stored sections, low band then high
 * band, to emit the matching instruction lines.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls.Filters;
using WeldeLin;
using Analog.ComplexN;
using System.Runtime.CompilerServices;

#endregion

namespace SharcPubLib
{
    /// <summary>
    /// One input pin feeds two outputs: CalculateTF puts the low band, scaled by the invert flag,
    /// on pin 1 and the high band on pin 2.
    /// </summary>
    [Serializable]
    [TreeToolBoxAtt("Crossover.Extended Precision.2-Way")]
    [PinsAttribute(1, 2)]
    [PinNameAtt(new[] {"Input Signal"},
        new[] {"Low Pass Filtered Output", "High Pass Filtered Output"})]
    [AlgFriendlyName("Crossover 2-Way Extended Precision")]
    public class Xover2WayEPAlg : BaseSharcAlgorithm, ICrossoverFilterAlg, ICrossover2Way, ISharcDSP, ISharc46xDSP

    {
        // Holds the coefficient sections that each band's response is built from; CalculateTF and
        // Code read them, and each setter replaces them.
        protected class AlgDataStructure
        {
            /// <summary>
            /// Sections are kept in design order; after writeFilterData their feedback terms carry
            /// the packages' truncated values with the design's sign.
            /// </summary>
            public List<FilterCoefficients> LowFilt;
            public List<FilterCoefficients> HighFilt;

            /// <summary>
            /// Returns a new list on each call, low band first and high band second, which is the
            /// order Code emits them in.
            /// </summary>
            public List<List<FilterCoefficients>> FiltBands {
                [MethodImpl(MethodImplOptions.NoInlining)]get {
                    var flist = new List<List<FilterCoefficients>>();
                    flist.Add(LowFilt);
                    flist.Add(HighFilt);
                    return flist;
                }
            }

            /// <summary>
            /// Both bands start empty; InitializeFiltBands or a setter fills them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]public AlgDataStructure()
            {
                eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();LowFilt = new List<FilterCoefficients>();
                HighFilt = new List<FilterCoefficients>();
            }
        }

        // Multiplies the low-band response by 1 or -1 and is written unchanged to parameter
        // address 0; 1 means not inverted.
        protected double IlowFlag;

        // Section counts per band, used by SizeCirc48Mem.
        protected uint nHiFiltCount;
        protected uint nLoFiltCount;
        // Coefficient word counts per band: three per first-order section and five per
        // second-order one. After each update nHiParamCount holds only the high band's own words,
        // even though writeFilterData counts it on from the low band's total.
        protected uint nHiParamCount;
        protected uint nLoParamCount;

        private AlgDataStructure algData;
        // Last high-band selection as selector (before the +10 offset), frequency and gain;
        // ReceiveLowBand replays it so that the high band is rewritten at its new addresses.
        protected double[] nvals;

        // Package for the invert flag at address 0.
        protected FloatPackage pack;
        // InitializePack reallocates this array for every section: three packages for a
        // first-order section, five for a second-order one.
        protected FloatPackage[] packarr;

        // Working response arrays; zminusone, zminustwo and result are built on first use and then
        // reused by every later CalculateTF call.
        ComplexArr dataLow, dataHigh,zminusone,zminustwo,result;

        #region IAlgorithm Members
        // No 32-bit state memory is requested; the 48-bit state and 32-bit circular sizes below
        // are also 0.
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 0;
            }
        }

        // One word for the invert flag at address 0, plus every coefficient word of both bands.
        // Example: two second-order sections per band give 1 + 10 + 10 = 21 words, addresses 0 to
        // 20.
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 1 + nHiParamCount + nLoParamCount;
            }
        }
        
        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 0;
            }
        }

        // Six fixed words plus two per section of either band; for example, two sections in each
        // band give 6 + 2 * 4 = 14.
        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 6 + 2 * (nLoFiltCount + nHiFiltCount);
            }
        }
        #endregion

        #region "Construction"

        // Starts with the low band not inverted and with the default bands from
        // InitializeFiltBands; those are counted but nothing is written to the processor.
        [MethodImpl(MethodImplOptions.NoInlining)]public Xover2WayEPAlg()
        {
            eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();IlowFlag = 1;
            algData = new AlgDataStructure();
            nvals = new double[3];
            InitializeFiltBands();
        }

        // The fields declared here get the same defaults as the plain constructor; whatever info
        // holds is handled by the base constructor.
        [MethodImpl(MethodImplOptions.NoInlining)]public Xover2WayEPAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();IlowFlag = 1;
            algData = new AlgDataStructure();
            nvals = new double[3];
            InitializeFiltBands();
        }
        #endregion

        // Always reports success without reserving anything; ReturnResources likewise does
        // nothing.
        [MethodImpl(MethodImplOptions.NoInlining)]public override bool ReserveResources(int b)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public override void ReturnResources()
        {
        }

        // nOrder 1 means a first-order section (B0, B1, A1 only); any other value builds all five
        // packages. The array is replaced rather than reused, so each section gets new package
        // objects. Each package name joins Text with a fixed prefix, and that prefix alone is its
        // friendly name.
        [MethodImpl(MethodImplOptions.NoInlining)]protected void InitializePack(int nOrder)
        {
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01132))
            {
                if (nOrder == 1)
                {
                    packarr = new FloatPackage[3];
                    packarr[0] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220));
                    packarr[1] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228));
                    packarr[2] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244));
                }
                else
                {
                    packarr = new FloatPackage[5];
                    packarr[0] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220));
                    packarr[1] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228));
                    packarr[2] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244));
                    packarr[3] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236));
                    packarr[4] = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252));
                }
            }
        }

        // Maps a type index to the list of sections for one band. Indexes 0 to 9 are low-pass
        // designs and 10 to 19 high-pass designs, so ReceiveHiBand adds 10 to its selector. gain
        // reaches only the first section; every later section is built with 0. An index outside 0
        // to 19 gives an empty list, which leaves the band with no sections and no parameter
        // words.
        [MethodImpl(MethodImplOptions.NoInlining)]protected static List<FilterCoefficients> GetCoeffs(int type, double freq, double gain, double FS)
        {
            if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01136))
            {
                return null;
            }
            var coeffs = new List<FilterCoefficients>();
            switch (type)
            {
                // Two identical first-order low-pass sections.
                case 0:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain,
                                FS));
                        gain = 0;
                    }
                    break;
                // Two identical ButterWorthLowPass sections.
                case 1:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(FilterMath.ButterWorthLowPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                // The inner i++ makes the loop run twice. Each pass adds section 0 of a
                // third-order design followed by a first-order section: i is 0 and then 1 in the
                // first pass, 2 and then 3 in the second, giving four sections.
                case 2:
                    for (var i = 0; i < 4; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthLowPassHigherOrder(freq, gain,
                                FS, 3, 0));
                        gain = 0;
                        i++;
                        coeffs.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain,
                                FS));
                    }
                    break;
                // Sections 0 and 1 of a fourth-order design, added twice in a row, give four
                // sections ordered 0, 1, 0, 1.
                case 3:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthLowPassHigherOrder(freq, gain,
                                FS, 4, i));
                        gain = 0;
                    }
                    for (var i = 2; i < 4; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthLowPassHigherOrder(freq, gain,
                                FS, 4, i - 2));
                        gain = 0;
                    }
                    break;
                // A single ButterWorthLowPass section.
                case 4:
                    coeffs.Add(FilterMath.ButterWorthLowPass(freq, gain, FS));
                    break;
                // Section 0 of a third-order design followed by one first-order section.
                case 5:
                    coeffs.Add(
                        FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3,
                            0));
                    gain = 0;
                    coeffs.Add(
                        (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain,
                            FS));
                    break;
                // Sections 0 and 1 of one fourth-order design.
                case 6:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthLowPassHigherOrder(freq, gain,
                                FS, 4, i));
                        gain = 0;
                    }
                    break;
                // A single Bessel low-pass section; case 8 adds a combined first-order section
                // after it, and case 9 repeats the Bessel section.
                case 7:
                    coeffs.Add(FilterMath.BesselLowPass(freq, gain, FS));
                    break;
                case 8:
                    coeffs.Add(FilterMath.BesselLowPass(freq, gain, FS));
                    gain = 0;
                    coeffs.Add(
                        FilterMath.ButterFirstOrderFilters(freq, FirstOrderType.LowPass,
                            freq, FirstOrderType.HighPass, gain, gain,
                            true, false, FS));
                    break;

                case 9:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(FilterMath.BesselLowPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                // Cases 10 to 19 follow the same section patterns as 0 to 9, built with the
                // high-pass builders.
                case 10:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain,
                                FS));
                        gain = 0;
                    }
                    break;
                case 11:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(FilterMath.ButterWorthHighPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                // Same four-section pattern as case 2: the inner i++ again gives two passes of a
                // third-order section 0 plus a first-order section.
                case 12:
                    for (var i = 0; i < 4; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthHighPassHigherOrder(freq, gain,
                                FS, 3, 0));
                        gain = 0;
                        i++;
                        coeffs.Add(
                            (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain,
                                FS));
                    }
                    break;
                case 13:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthHighPassHigherOrder(freq, gain,
                                FS, 4, i));
                        gain = 0;
                    }
                    for (var i = 2; i < 4; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthHighPassHigherOrder(freq, gain,
                                FS, 4, i - 2));
                        gain = 0;
                    }
                    break;
                case 14:
                    coeffs.Add(FilterMath.ButterWorthHighPass(freq, gain, FS));
                    break;
                case 15:
                    coeffs.Add(
                        FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3,
                            0));
                    gain = 0;
                    coeffs.Add(
                        (FilterCoefficients)FilterMath.ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain,
                            FS));
                    break;
                case 16:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(
                            FilterMath.ButterWorthHighPassHigherOrder(freq, gain,
                                FS, 4, i));
                        gain = 0;
                    }
                    break;
                case 17:
                    coeffs.Add(FilterMath.BesselHighPass(freq, gain, FS));
                    break;
                case 18:
                    coeffs.Add(FilterMath.BesselHighPass(freq, gain, FS));
                    gain = 0;
                    coeffs.Add(
                        FilterMath.ButterFirstOrderFilters(freq, FirstOrderType.HighPass,
                            freq, FirstOrderType.HighPass, gain, gain,
                            true, false, FS));
                    break;

                case 19:
                    for (var i = 0; i < 2; i++)
                    {
                        coeffs.Add(FilterMath.BesselHighPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;

                // Unknown indexes add nothing, so the returned list is empty.
                default:
                    break;
            }
            return coeffs;
        }

        // For each section of fc, writes its coefficients to the processor at consecutive
        // parameter addresses starting at 1 + nParamCount. It also rebuilds TFResponseData from
        // the packages' TruncatedValue, so the response uses the values the packages hold rather
        // than the exact design. nParamCount advances by 3 or 5 per section and nFilterCount by
        // one. Callers pass the low band starting from 0 and the high band starting from the low
        // band's total. type and the section index go into every parameter name, so the same
        // section number in the two bands gets distinct names.
        [MethodImpl(MethodImplOptions.NoInlining)]protected virtual void writeFilterData(List<FilterCoefficients> fc, ref uint nFilterCount, List<FilterCoefficients> TFResponseData,
            ref uint nParamCount, string type)
        {
            if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01140))
            {
                return;
            }
            // Cleared first so that its indexes line up with fc.
            TFResponseData.Clear();
            for (var i = 0; i < fc.Count; i++)
            {
                TFResponseData.Add(new FilterCoefficients());
                var co = fc[i];
                // Both second-order terms being zero marks a first-order section, which needs only
                // three words.
                var isFirstOrder = co.A2 == 0 && co.B2 == 0;

                // The packages are rebuilt for each section, so a mix of first- and second-order
                // sections gets the right number of packages each time.
                InitializePack(isFirstOrder ? 1 : 2);

                // B0 sits one word past nParamCount because address 0 belongs to the invert flag;
                // for example, with nParamCount 10 the section uses addresses 11 to 13, or 11 to
                // 15 if second-order.
                packarr[0].DoubleValue = co.B0;
                packarr[0].mode = 1;
                packarr[0].address = 1 + nParamCount;
                packarr[0].parameterName = Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220) + type + i;
                packarr[0].FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220) + type + i;
                TFResponseData[i].B0 = packarr[0].TruncatedValue;
                packarr[1].DoubleValue = co.B1;
                packarr[1].mode = 1;
                packarr[1].address = 2 + nParamCount;
                packarr[1].parameterName = Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228) + type + i;
                packarr[1].FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228) + type + i;
                TFResponseData[i].B1 = packarr[1].TruncatedValue;

                // Feedback terms are written negated; the response copy negates the stored value
                // back, so TFResponseData keeps the design's sign.
                packarr[2].DoubleValue = -1 * co.A1;
                packarr[2].mode = 1;
                packarr[2].address = 3 + nParamCount;
                packarr[2].parameterName = Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244) + type + i;
                packarr[2].FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244) + type + i;
                TFResponseData[i].A1 = -1 * packarr[2].TruncatedValue;

                if (!isFirstOrder)
                {
                    packarr[3].DoubleValue = co.B2;
                    packarr[3].mode = 1;
                    packarr[3].address = 4 + nParamCount;
                    packarr[3].parameterName = Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236) + type + i;
                    packarr[3].FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236) + type + i;
                    TFResponseData[i].B2 = packarr[3].TruncatedValue;
                    
                    packarr[4].DoubleValue = -1 * co.A2;
                    packarr[4].mode = 1;
                    packarr[4].address = 5 + nParamCount;
                    packarr[4].parameterName = Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252) + type + i;
                    packarr[4].FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252) + type + i;
                    TFResponseData[i].A2 = -1 * packarr[4].TruncatedValue;
                    // Second-order sections use two extra words, five in all together with the
                    // three added below.
                    nParamCount += 2;
                }
                nFilterCount++;
                nParamCount += 3;
                // With no processor attached, the counters and response data are still updated;
                // only the write is skipped.
                if (Dsp != null)
                {
                    Dsp.Write(packarr);
                }   
            }
        }

        // Sets the default bands straight into algData, with no packages and no processor writes:
        // a low band of type 1 at 250 and a high band of type 11 at 3000, both with gain 0. The
        // counters are filled so that the memory sizes are right before any setter runs.
        [MethodImpl(MethodImplOptions.NoInlining)]private void InitializeFiltBands()
        {
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01144))
            {
                var lowbrfc = GetCoeffs(1, 250, 0, FS);
                nLoFiltCount = 0;
                nLoParamCount = 0;
                algData.LowFilt.Clear();
                for (int i = 0; i < lowbrfc.Count; i++)
                {
                    algData.LowFilt.Add(new FilterCoefficients());
                    FilterCoefficients co = lowbrfc[i];
                    bool isFirstOrder = co.A2 == 0 && co.B2 == 0;
                    algData.LowFilt[i].B0 = co.B0;
                    algData.LowFilt[i].B1 = co.B1;
                    // Feedback terms are stored here with the design's sign, as writeFilterData
                    // leaves them.
                    algData.LowFilt[i].A1 = co.A1;
                    if (!isFirstOrder)
                    {
                        algData.LowFilt[i].B2 = co.B2;
                        algData.LowFilt[i].A2 = co.A2;
                        nLoParamCount += 2;
                    }
                    nLoParamCount += 3;
                    nLoFiltCount++;
                }

                // The high counters start from 0 here because no addresses are assigned.
                nHiFiltCount = 0;
                var hibrfc = GetCoeffs(11, 3000, 0, FS);
                nHiParamCount = 0;
            
                // nvals mirrors the high default as a selector: 1 becomes type 11 once
                // ReceiveHiBand adds 10.
                nvals[0] = 1;
            
                nvals[1] = 3000;
            
                nvals[2] = 0;

                for (int i = 0; i < hibrfc.Count; i++)
                {
                    algData.HighFilt.Add(new FilterCoefficients());
                    FilterCoefficients co = hibrfc[i];
                    bool isFirstOrder = co.A2 == 0 && co.B2 == 0;
                    algData.HighFilt[i].B0 = co.B0;
                    algData.HighFilt[i].B1 = co.B1;
                    algData.HighFilt[i].A1 = co.A1;
                    if (!isFirstOrder)
                    {
                        algData.HighFilt[i].B2 = co.B2;
                        algData.HighFilt[i].A2 = co.A2;
                        nHiParamCount += 2;
                    }
                    nHiParamCount += 3;
                    nHiFiltCount++;
                }
            }
        }

        #region "Receive Data"

        // values hold the low band's type index, frequency and gain, in that order. Any exception,
        // such as fewer than three values, is swallowed, and the response is still recalculated
        // from whatever algData then holds.
        [MethodImpl(MethodImplOptions.NoInlining)]public virtual void ReceiveLowBand(params double[] values)
        {
            try
            {
                // A new list replaces the old one; writeFilterData fills it.
                algData.LowFilt = new List<FilterCoefficients>();
                var lowbrfc = GetCoeffs((int)values[0], values[1], values[2], FS);
                nLoFiltCount = 0;
                nLoParamCount = 0;
                writeFilterData(lowbrfc, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(114130));
                // The high band's addresses start right after the low band's words, so a low band
                // of a different size moves them. Replaying the stored high settings rewrites
                // those coefficients at the new addresses. Example: going from two second-order
                // low sections (10 words) to one (5 words) moves the first high address from 11 to
                // 6.
                ReceiveHiBand(nvals);
            }
            catch
            {
            }
            CalculateTF();
        }

        // A two-way crossover has no middle band, so the call does nothing.
        [MethodImpl(MethodImplOptions.NoInlining)]public void ReceiveMidBand(params double[] values)
        {
        }

        // values hold the high band's selector, offset by 10 here, then its frequency and gain.
        // Everything runs unless the leading check returns true.
        [MethodImpl(MethodImplOptions.NoInlining)]public virtual void ReceiveHiBand(params double[] values)
        {
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01148))
            {
                try
                {
                    algData.HighFilt = new List<FilterCoefficients>();
                    var hibrfc = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                    nHiFiltCount = 0;
            
                    // A fresh array is filled from values instead of being overwritten in place.
                    // When ReceiveLowBand passes nvals itself, values still refers to the old
                    // array, so the copy reads the right numbers.
                    nvals = new double[3];
            
                    nvals[0] = values[0];
            
                    nvals[1] = values[1];
            
                    nvals[2] = values[2];
                    // Starting from the low total puts the first high coefficient at 1 +
                    // nLoParamCount; the subtraction afterwards leaves only the high band's own
                    // word count.
                    nHiParamCount = nLoParamCount;
                    writeFilterData(hibrfc, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(114094));
                    nHiParamCount -= nLoParamCount;
                }
                catch
                {
                }
                CalculateTF();
            }
        }

        // Sets the low band's sign to -1 when true and 1 when false, writes it to address 0 and
        // refreshes the responses. Any exception on the way is swallowed.
        [MethodImpl(MethodImplOptions.NoInlining)]public void ReceiveLoInvert(bool value)
        {
            try
            {
                IlowFlag = value ? -1 : 1.0;
            pack = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154402), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(156516));
            pack.mode = 1;
            pack.address = 0;
            pack.DoubleValue = IlowFlag;
            Dsp.Write(pack);
            }
            catch
            {
            }
            CalculateTF();
        }

        // The high band has no invert flag, so the call does nothing.
        [MethodImpl(MethodImplOptions.NoInlining)]public void ReceiveHiInvert(bool value)
        {
        }   
        
        // rarr layout: [0] low type index, [1] low frequency, [2] low gain, [3] high selector, [4]
        // high frequency, [5] high gain, [6] low invert flag. The casts unbox, so each entry must
        // be exactly an int, double or bool as listed. Any failure, including a list that is too
        // short, is rethrown as ArgumentOutOfRangeException.
        [MethodImpl(MethodImplOptions.NoInlining)]public override void ReceiveData(ArrayList rarr, int repcount)
        {
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01152))
            {
                try
                {
                    // A new structure replaces both bands at once, so no sections from earlier
                    // settings remain.
                    algData = new AlgDataStructure();
                    var lowbrfc = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
                    nLoFiltCount = 0;
                    nLoParamCount = 0;
                    writeFilterData(lowbrfc, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(114130));

                    nHiFiltCount = 0;
                    var hibrfc = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                    nvals = new double[] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };
                    // As in ReceiveHiBand, the high band starts after the low band's words, and
                    // the count is brought back to its own words afterwards.
                    nHiParamCount = nLoParamCount;
                    writeFilterData(hibrfc, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(114094));
                    nHiParamCount -= nLoParamCount;

                    var f = (bool)rarr[6];
                    IlowFlag = f ? -1 : 1;
                    pack = new FloatPackage(this, Dsp, Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154402), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(156516));
                    pack.mode = 1;
                    pack.address = 0;
                    pack.DoubleValue = IlowFlag;

                    // Without a processor the flag and the responses are still updated; only the
                    // write is skipped.
                    if (Dsp != null)
                    {
                        Dsp.Write(pack);
                    }
                    CalculateTF();
                }
                catch
                {
                    throw new ArgumentOutOfRangeException("", eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(13394));
                }
            }
        }
        #endregion

        // Both outputs start from the input pin's response. Each stored section's
        // result.Polinomial, fed its coefficients and the two power arrays, multiplies into its
        // band. The low product is scaled by IlowFlag, and each result is sent on to the connected
        // pin. Nothing happens while the input has no response.
        [MethodImpl(MethodImplOptions.NoInlining)]public override void CalculateTF()
        {
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(01156))
            {
                dataLow = ((BasePin)Pins[0]).TFarr;
                dataHigh = ((BasePin)Pins[0]).TFarr;
                if (dataLow != null)
                {
                    // The power arrays are built from the response's WArr with exponents -1 and -2
                    // on the first call that has a response, and kept after that.
                    if (zminusone == null || zminustwo == null || result == null)
                    {
                        zminusone = new ComplexArr(dataLow.WArr, -1);
                        zminustwo = new ComplexArr(dataLow.WArr, -2);
                        result = new ComplexArr();

                    }
                    foreach (var lf in algData.LowFilt)
                    {
                        dataLow *= result.Polinomial(lf.A1, lf.A2, lf.B0, lf.B1, lf.B2, zminusone, zminustwo);
                    }
                    ((BasePin)Pins[1]).TFarr = IlowFlag * dataLow;
                    ((BasePin)Pins[1]).SendToOpposedPin();

                    foreach (var lf in algData.HighFilt)
                    {
                        dataHigh *= result.Polinomial(lf.A1, lf.A2, lf.B0, lf.B1, lf.B2, zminusone, zminustwo);
                    }
                    ((BasePin)Pins[2]).TFarr = dataHigh;
                    ((BasePin)Pins[2]).SendToOpposedPin();
                }
            }
        }

        // Emits the instruction lines as strings: two header lines, then one block per band that
        // includes the input pin's Name. Inside a block each section adds four lines, plus two
        // more when it is second-order, mirroring the three or five words writeFilterData gives
        // it. Each block closes with four fixed lines.
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                var list = new ArrayList();
                var _isFirstPass = true;

                list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154426));
                list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154508));

                #region "filters"

                foreach (var _flist in algData.FiltBands)
                {
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154556) + (Pins[0] as BasePin).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(60258));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(156728));

                    // The extra line appears only in the first block, which FiltBands makes the
                    // low band's.
                    if (_isFirstPass)
                    {
                        list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(154706));
                        _isFirstPass = false;
                    }

                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(156850));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157024));
                    for (int i = 0; i < _flist.Count; i++)
                    {
                        var isFirstOrder = _flist[i].A2 == 0 && _flist[i].B2 == 0;

                        list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157200));
                        list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157420));

                        list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157612));
                        list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157800));
                        if (!isFirstOrder)
                        {
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(155772));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(155894));
                        }
                    }
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(157914));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(158036));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(60302));
                    list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(156312));

                }
                #endregion

                return list;
            }
        }
    }
}
