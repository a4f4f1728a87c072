/*
 * Splits one input into a low band and a high band, each built as a chain of first- and
 * second-order filter sections chosen by a family index, a corner frequency and a gain. Settings
 * arrive either all at once through ReceiveData or per band through the ICrossover2Way calls, and
 * in both cases flow through GetCoeffs and then writeFilterData. writeFilterData writes quantised
 * coefficients to the processor and keeps copies in algData. CalculateTF multiplies those copies
 * into the input pin's frequency response for the two output pins, and Code declares the processor
 * data from the same lists. Parameter memory is laid out as the low-invert flag at address 0, then
 * all low-band coefficients, then all high-band coefficients, so the high band's addresses depend
 * on the low band's size.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using RALDARENCtrls.Filters;

using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
#endregion

namespace SharcPubLib
{
    #region Xover2WaySPAlg

    /// <summary>
    /// CalculateTF reads the input response from pin 0 and writes the low-pass result to pin 1 and
    /// the high-pass result to pin 2.
    /// </summary>
    [Serializable]
    [TreeToolBoxAtt("Crossover.Single Precision.2-Way")]
    [Pins(1, 2)]
    [PinNameAtt(new string[] { "Input Signal" }, new string[] { "Low Pass Filtered Output", "High Pass Filtered Output" })]
    [AlgFriendlyName("Crossover 2-Way Single Precision")]
    public class Xover2WaySPAlg : BaseSharcAlgorithm, ICrossoverFilterAlg, ICrossover2Way, ISharcDSP, ISharc46xDSP
    {
        #region Members
        // Holds +1 or -1; it scales the low output's displayed response and is written to
        // parameter address 0 on the processor.
        protected double IlowFlag = 1;
        // Number of sections in each band, counted as coefficient sets are written; the circular
        // memory size is derived from them.
        protected uint nHiFiltCount = 0;
        protected uint nLoFiltCount = 0;
        // Number of parameter words each band uses: 3 per first-order section and 5 per
        // second-order section.
        protected uint nHiParamCount = 0;
        protected uint nLoParamCount = 0;
        private AlgDataStructure algData = new AlgDataStructure();
        // Last high-band settings as family, frequency and gain, kept so a low-band change can
        // rewrite the high band at its new addresses; the defaults match the high band built by
        // InitializeFiltBands.
        protected double[] nvals = new double[3];
        // Reused holders for values sent to the processor; packarr is rebuilt for every section by
        // InitializePack.
        protected FloatPackage pack;
        protected FloatPackage[] packarr;
        // Working copies of the response while the low and high section chains are multiplied in
        // by CalculateTF.
        private ComplexArr dataLow = null;
        private ComplexArr dataHigh = null;
        // One and two sample delay terms over the input's frequency grid, built on first use and
        // then reused on every later CalculateTF call.
        private ComplexArr zminusone;
        private ComplexArr zminustwo;
        private ComplexArr result;
        #endregion

        #region Properties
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
            // One word for the invert flag plus both bands; for example, two second-order low
            // sections (10) and two second-order high sections (10) give 21 words.
            get { return 1 + nHiParamCount + nLoParamCount; }
        }
        public override long SizeCirc32Mem
        {
            // Six fixed words plus two per section; with four sections in total this gives 6 + 2 *
            // 4 = 14.
            get { return 6 + 2 * ((long)nLoFiltCount + (long)nHiFiltCount); }
        }
        public override long SizeCirc48Mem
        {
            get { return 0; }
        }
        #endregion

        #region Constructors
        public Xover2WaySPAlg()
            : base()
        {
            // Builds the default bands so the size properties and the response are valid before
            // any settings arrive.
            InitializeFiltBands();
        }
        public Xover2WaySPAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Rebuilds the same default bands as the parameterless constructor.
            InitializeFiltBands();
        }
        #endregion

        #region IAlgorithm Members
        /// <summary>
        /// Reserve DSP Resources for this particular algorithm
        /// </summary>
        public override bool ReserveResources(int b)
        {
            // Always succeeds; nothing is reserved here, so ReturnResources has nothing to give
            // back.
            return true;
        }
        /// <summary>
        /// Return reserved resources back to the DSP
        /// </summary>
        public override void ReturnResources()
        {
        }
        #endregion

        #region IUnitPackage Methods
        // Creates 3 packages for a first-order section (b0, b1, negated a1) or 5 for a
        // second-order one (adding b2 and negated a2); names set here are overwritten per section
        // by writeFilterData.
        protected void InitializePack(int nOrder)
        {
            if (nOrder == 1)
            {
                packarr = new FloatPackage[3];
                packarr[0] = new FloatPackage(this, Dsp, Text + "_a0", -1, "_a0");
                packarr[1] = new FloatPackage(this, Dsp, Text + "_a1", -1, "_a1");
                packarr[2] = new FloatPackage(this, Dsp, Text + "_a12", -1, "_a12");
            }
            else
            {
                packarr = new FloatPackage[5];
                packarr[0] = new FloatPackage(this, Dsp, Text + "_a0", -1, "_a0");
                packarr[1] = new FloatPackage(this, Dsp, Text + "_a1", -1, "_a1");
                packarr[2] = new FloatPackage(this, Dsp, Text + "_a12", -1, "_a12");
                packarr[3] = new FloatPackage(this, Dsp, Text + "_a2", -1, "_a2");
                packarr[4] = new FloatPackage(this, Dsp, Text + "_a22", -1, "_a22");
            }
        }
        // Maps a family index to a list of filter sections: 0 to 9 are low-pass families and 10 to
        // 19 their high-pass counterparts, which is why the high-band callers add 10 to the chosen
        // index. An index with no case returns an empty list, which leaves that band with no
        // sections and no parameters.
        protected static List<WeldeLin.FilterCoefficients> GetCoeffs(int type, double freq, double gain, double FS)
        {
            #region Parse
            List<WeldeLin.FilterCoefficients> temp = null;
            temp = new List<WeldeLin.FilterCoefficients>();
            switch (type)
            {
                // After the first section, gain is set to 0, so the requested gain is applied to
                // only one section of the chain rather than to every section.
                case 0: //2nd order Butterworth Low Pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, gain, FS));
                        gain = 0;
                    }
                    break;
                case 1: //4th order Butterworth Low Pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthLowPass(freq, gain, FS));                        
                        gain = 0;
                    }
                    break;
                case 2: //6th order Butterworth Low Pass
                    // The extra c++ inside the body means the loop runs twice, at c = 0 and c = 2,
                    // each pass adding a higher-order section and a first-order section, so four
                    // sections in all.
                    for (int c = 0; c < 4; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                        gain = 0;
                        c++;
                        temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, gain, FS));
                    }
                    break;
                // Two passes over section indices 0 and 1 of the fourth-order design give four
                // sections: index 0, 1, 0, 1.
                case 3: //8th order Butterworth Low Pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, c));
                        gain = 0;
                    }
                    for (int c = 2; c < 4; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, c - 2));
                        gain = 0;
                    }
                    break;
                case 4: //2nd Order Linkwitz-Riley Low Pass
                    temp.Add(WeldeLin.FilterMath.ButterWorthLowPass(freq, gain, FS));
                    break;
                case 5: //4th Order Linkwitz-Riley Low Pass
                    // A third-order design's section 0 followed by a first-order section, with
                    // gain carried only by the first.
                    temp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 3, 0));
                    gain = 0;
                    temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.LowPass, gain, FS));
                    break;
                case 6: //8th Order Linkwitz-Riley Low Pass
                    for (int i = 0; i < 2; i++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthLowPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    break;
                case 7: //Bessel 2nd order LP
                    temp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));
                    break;
                case 8:  //Bessel 3rd order LP
                    temp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));
                    gain = 0;
                    // Adds the first-order section pair built by ButterFirstOrderFilters, with
                    // zero gain for both.
                    temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilters(freq, WeldeLin.FirstOrderType.LowPass, freq, WeldeLin.FirstOrderType.HighPass, gain, gain, true, false, FS));
                    break;
                case 9: //Bessel 4th order LP
                    for (int i = 0; i < 2; i++)
                    {
                        temp.Add(WeldeLin.FilterMath.BesselLowPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                case 10:  //2nd order Butterworth high pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, gain, FS));
                        gain = 0;
                    }
                    break;
                case 11: //4th order Butterworth high pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthHighPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                case 12: //6th order Butterworth high pass
                    for (int c = 0; c < 4; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                        gain = 0;
                        c++;
                        temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, gain, FS));
                    }
                    break;
                case 13: //8th order Butterworth high pass
                    for (int c = 0; c < 2; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, c));
                        gain = 0;
                    }
                    for (int c = 2; c < 4; c++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, c - 2));
                        gain = 0;
                    }
                    break;
                case 14: //2nd Order Linkwitz-Riley High Pass
                    temp.Add(WeldeLin.FilterMath.ButterWorthHighPass(freq, gain, FS));
                    break;
                case 15: //4th Order Linkwitz-Riley High Pass
                    temp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 3, 0));
                    gain = 0;
                    temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilter(freq, WeldeLin.FirstOrderType.HighPass, gain, FS));
                    break;
                case 16: //8th Order Linkwitz-Riley High Pass
                    for (int i = 0; i < 2; i++)
                    {
                        temp.Add(WeldeLin.FilterMath.ButterWorthHighPassHigherOrder(freq, gain, FS, 4, i));
                        gain = 0;
                    }
                    break;
                case 19: //Bessel 4th order HP
                    for (int i = 0; i < 2; i++)
                    {
                        temp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));
                        gain = 0;
                    }
                    break;
                case 17:  //Bessel 2nd order HP
                    temp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));
                    break;
                case 18:  //Bessel 3rd order HP
                    temp.Add(WeldeLin.FilterMath.BesselHighPass(freq, gain, FS));
                    gain = 0;
                    temp.Add(WeldeLin.FilterMath.ButterFirstOrderFilters(freq, WeldeLin.FirstOrderType.HighPass, freq, WeldeLin.FirstOrderType.HighPass, gain, gain, true, false, FS));
                    break;
                // Unknown indices fall through and leave the list empty.
                default:
                    break;
            }

            #endregion

            return temp;
        }
        // For each section, sends its coefficients to the processor and records the quantised
        // values in TFResponseData, which is cleared first. nParamCount is both the starting
        // offset and the running total: section n's words start at 1 + nParamCount, where the 1
        // skips the invert flag at address 0. nFilterCount is only incremented, so callers reset
        // it first.
        protected virtual void writeFilterData(List<WeldeLin.FilterCoefficients> fc, ref uint nFilterCount, List<WeldeLin.FilterCoefficients> TFResponseData, ref uint nParamCount, string type)
        {
            TFResponseData.Clear();
            for (int n = 0; n < fc.Count; n++)
            {
                TFResponseData.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients filter = fc[n];
                // A section with both A2 and B2 equal to zero is treated as first order and takes
                // three words instead of five.
                bool FirstOrder = (filter.A2 == 0 && filter.B2 == 0);
                InitializePack(FirstOrder ? 1 : 2);
                packarr[0].DoubleValue = filter.B0;
                packarr[0].mode = (int)PackageMode.DefinedValue;
                // The low band starts with nParamCount = 0, so its first coefficient lands at
                // address 1; the high band starts from the low band's total.
                packarr[0].address = 1 + nParamCount;
                packarr[0].parameterName = Text + "_a0" + type + n.ToString();
                packarr[0].FriendlyName = "_a0" + type + n.ToString();
                // The response copy takes the truncated value, so the displayed curve matches what
                // the processor will actually use.
                TFResponseData[n].B0 = packarr[0].TruncatedValue;
                packarr[1].DoubleValue = filter.B1;
                packarr[1].mode = (int)PackageMode.DefinedValue;
                packarr[1].address = 2 + nParamCount;
                packarr[1].parameterName = Text + "_a1" + type + n.ToString();
                packarr[1].FriendlyName = "_a1" + type + n.ToString();
                TFResponseData[n].B1 = packarr[1].TruncatedValue; ;
                // The feedback coefficient is sent negated; the copy below negates the truncated
                // value back, so TFResponseData keeps A1 with the filter's own sign.
                packarr[2].DoubleValue = -1 * filter.A1;
                packarr[2].mode = (int)PackageMode.DefinedValue;
                packarr[2].address = 3 + nParamCount;
                packarr[2].parameterName = Text + "_a12" + type + n.ToString();
                packarr[2].FriendlyName = "_a12" + type + n.ToString();
                TFResponseData[n].A1 = -1 * packarr[2].TruncatedValue;
                if (!FirstOrder)
                {
                    packarr[3].DoubleValue = filter.B2;
                    packarr[3].mode = (int)PackageMode.DefinedValue;
                    packarr[3].address = 4 + nParamCount;
                    packarr[3].parameterName = Text + "_a2" + type + n.ToString();
                    packarr[3].FriendlyName = "_a2" + type + n.ToString();
                    TFResponseData[n].B2 = packarr[3].TruncatedValue; ;
                    packarr[4].DoubleValue = -1 * filter.A2;
                    packarr[4].mode = (int)PackageMode.DefinedValue;
                    packarr[4].address = 5 + nParamCount;
                    packarr[4].parameterName = Text + "_a22" + type + n.ToString();
                    packarr[4].FriendlyName = "_a22" + type + n.ToString();
                    TFResponseData[n].A2 = -1 * packarr[4].TruncatedValue;
                    // With the +3 below, a second-order section advances the offset by 5; for
                    // example, two second-order sections move the next offset from 0 to 5 to 10.
                    nParamCount += 2;
                }
                nFilterCount++;
                nParamCount += 3;
                // Without a processor, the counts and response copies are still updated and only
                // the write is skipped.
                if (Dsp != null) Dsp.Write(packarr);
            }
        }
        // Fills algData with a default low band (family 1 at 250 Hz) and high band (family 11 at
        // 3000 Hz), both at 0 gain. It sets the section and parameter counts but writes nothing to
        // the processor.
        private void InitializeFiltBands()
        {
            #region LowPass Multiple Bands
            // Family 1 gives two second-order sections, so nLoParamCount ends at 10 and
            // nLoFiltCount at 2.
            List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs(1, 250, 0, FS);
            nLoFiltCount = 0;
            nLoParamCount = 0;
            algData.LowFilt.Clear();
            for (int n = 0; n < coeffs.Count; n++)
            {
                algData.LowFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients filter = coeffs[n];
                bool FirstOrder = (filter.A2 == 0 && filter.B2 == 0);
                algData.LowFilt[n].B0 = filter.B0;
                algData.LowFilt[n].B1 = filter.B1;
                // The feedback coefficients keep the filter's own sign, as in writeFilterData.
                algData.LowFilt[n].A1 = filter.A1;
                if (!FirstOrder)
                {
                    algData.LowFilt[n].B2 = filter.B2;
                    algData.LowFilt[n].A2 = filter.A2;
                    nLoParamCount += 2;
                }
                nLoParamCount += 3;
                nLoFiltCount++;
            }
            #endregion

            #region Highpass Multiple Bands
            nHiFiltCount = 0;
            // Family 11 is the high-pass counterpart of family 1; nvals stores it as 1 because
            // ReceiveHiBand adds 10 again.
            List<WeldeLin.FilterCoefficients> coeffs1 = GetCoeffs(11, 3000, 0, FS);
            nHiParamCount = 0;
            nvals[0] = 1;
            nvals[1] = 3000;
            nvals[2] = 0;
            for (int n = 0; n < coeffs1.Count; n++)
            {
                algData.HighFilt.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients filter = coeffs1[n];
                bool FirstOrder = (filter.A2 == 0 && filter.B2 == 0);
                algData.HighFilt[n].B0 = filter.B0;
                algData.HighFilt[n].B1 = filter.B1;
                algData.HighFilt[n].A1 = filter.A1;
                if (!FirstOrder)
                {
                    algData.HighFilt[n].B2 = filter.B2;
                    algData.HighFilt[n].A2 = filter.A2;
                    nHiParamCount += 2;
                }
                nHiParamCount += 3;
                nHiFiltCount++;
            }
            #endregion
        }
        #endregion

        #region ICrossover2Way Members
        // Expects family, frequency and gain at values[0..2]. It rebuilds the low band from
        // address 1, then replays the stored high-band settings through ReceiveHiBand, because the
        // high band's addresses start right after the low band's and move whenever the low band's
        // size changes. Any failure, such as a short array, is swallowed and the response is still
        // recalculated.
        public virtual void ReceiveLowBand(params double[] values)
        {
            try
            {
                algData.LowFilt = new List<WeldeLin.FilterCoefficients>();
                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)values[0], values[1], values[2], FS);
                nLoFiltCount = 0;
                nLoParamCount = 0;
                writeFilterData(coeffs, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, "Low");
                // Rewrites the high band at offsets after the new nLoParamCount, using nvals from
                // the last high-band call or ReceiveData, or the defaults.
                ReceiveHiBand(nvals);
            }
            catch { }
            // Runs after ReceiveHiBand has already recalculated once, so the response is
            // calculated twice per low-band change.
            CalculateTF();
        }
        public void ReceiveMidBand(params double[] values)
        {

        }
        // Takes the family in low-pass numbering (0 to 9) and adds 10 to select the matching
        // high-pass design.
        public virtual void ReceiveHiBand(params double[] values)
        {
            try
            {
                algData.HighFilt = new List<WeldeLin.FilterCoefficients>();
                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                nHiFiltCount = 0;
                // A new array is stored, so a caller passing nvals itself does not see it modified
                // in place.
                nvals = new double[3];
                nvals[0] = values[0];
                nvals[1] = values[1];
                nvals[2] = values[2];
                // Starts the offset after the low band, then subtracts it again so nHiParamCount
                // holds only the high band's words. For example, with 10 low words and two
                // second-order high sections, addresses 11 to 20 are written and nHiParamCount
                // ends at 10.
                nHiParamCount = nLoParamCount;
                writeFilterData(coeffs, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "Hi");
                nHiParamCount -= nLoParamCount;
            }
            catch { }
            CalculateTF();
        }
        // Sets the low-output sign flag and writes it to parameter address 0; if the write fails,
        // the exception is swallowed but the response is still recalculated with the new sign.
        public void ReceiveLoInvert(bool value)
        {
            try
            {
                IlowFlag = (value) ? -1 : 1;
                pack = new FloatPackage(this, Dsp, Text + "_IlowFlag", -1, "_IlowFlag");
                pack.mode = (int)PackageMode.DefinedValue;
                pack.address = 0;
                pack.DoubleValue = IlowFlag;
                Dsp.Write(pack);
            }
            catch { }
            CalculateTF();
        }
        public void ReceiveHiInvert(bool value)
        {

        }
        #endregion

        #region IAlgorithm Members
        /// <summary>
        /// Receives an ArayList from a dialog box holding the algorithms parameter data
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Expects rarr as low family, frequency and gain at 0 to 2, high family (low-pass
            // numbering), frequency and gain at 3 to 5, and the low-invert flag as a bool at 6.
            // Any failure, including a cast or index error, becomes an
            // ArgumentOutOfRangeException.
            try
            {
                // A fresh structure drops all previous sections before both bands are rebuilt.
                algData = new AlgDataStructure();
                #region Low Pass
                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
                nLoFiltCount = 0;
                nLoParamCount = 0;
                writeFilterData(coeffs, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, "Low");
                #endregion

                #region High Pass
                nHiFiltCount = 0;
                List<WeldeLin.FilterCoefficients> coeffs1 = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                nvals = new double[3];
                nvals[0] = (int)rarr[3];
                nvals[1] = (double)rarr[4];
                nvals[2] = (double)rarr[5];
                // Same offset handling as ReceiveHiBand: high-band addresses start after the low
                // band's words, and the count is reduced back to the high band's own size.
                nHiParamCount = nLoParamCount;
                writeFilterData(coeffs1, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "Hi");
                nHiParamCount -= nLoParamCount;
                #endregion

                #region Low Pass Inverted Flags
                // True inverts the low output: the flag becomes -1, is written to address 0, and
                // scales the low response.
                bool value = (bool)rarr[6];
                IlowFlag = (value) ? -1 : 1;
                pack = new FloatPackage(this, Dsp, Text + "_IlowFlag", -1, "_IlowFlag");
                pack.mode = (int)PackageMode.DefinedValue;
                pack.address = 0;
                pack.DoubleValue = IlowFlag;
                if (Dsp != null) Dsp.Write(pack);
                #endregion
                CalculateTF();
            }
            catch
            {
                throw (new ArgumentOutOfRangeException("", "Invalid parameters"));
            }
        }

        /// <summary>
        /// Calculate the Transfer function and send the algorithms updated data to each of the unit's pins
        /// </summary>
        public override void CalculateTF()
        {
            // Both chains start from the same input response; if the input pin has none, the
            // outputs are left untouched.
            dataLow = ((BasePin)Pins[0]).TFarr;
            dataHigh = ((BasePin)Pins[0]).TFarr;
            if (dataLow != null)
            {
                // The delay terms are built from the first frequency grid seen and are not rebuilt
                // on later calls.
                if (zminusone == null || zminustwo == null || result == null)
                {
                    zminusone = new ComplexArr(dataLow.WArr, -1);
                    zminustwo = new ComplexArr(dataLow.WArr, -2);
                    result = new ComplexArr();
                }
                foreach (WeldeLin.FilterCoefficients item in algData.LowFilt)
                {
                    // Each section's response on the grid multiplies into the running product, so
                    // the chain's response is the product of all its sections; result is used only
                    // to reach Polinomial.
                    dataLow *= result.Polinomial(item.A1, item.A2, item.B0, item.B1, item.B2, zminusone, zminustwo);
                }
                ((BasePin)Pins[1]).TFarr = IlowFlag * dataLow;
                ((BasePin)Pins[1]).SendToOpposedPin();

                // The low output has already been scaled by IlowFlag and sent on; the high chain
                // is built the same way but without any sign flag.
                foreach (WeldeLin.FilterCoefficients item in algData.HighFilt)
                {
                    dataHigh *= result.Polinomial(item.A1, item.A2, item.B0, item.B1, item.B2, zminusone, zminustwo);
                }
                ((BasePin)Pins[2]).TFarr = dataHigh;
                ((BasePin)Pins[2]).SendToOpposedPin();
            }
        }
        #endregion

        #region IDspCode Members
        // Produces the processor's data section text: the invert flag variable, then for each band
        // its coefficient arrays, sized by that band's section count and named after the input
        // pin, followed by one constant line per coefficient of each section.
        public override ArrayList Code
        {
            get
            {
                ArrayList alLines = new ArrayList();
                bool first = true;
                alLines.Add(".SECTION /dm seg_dmda;");
                alLines.Add(".VAR IlowFlag;");

                // Bands come in the order low then high, as FiltBands builds them.
                foreach (List<WeldeLin.FilterCoefficients> filtband in algData.FiltBands)
                {
                    alLines.Add(".VAR " + (Pins[0] as BasePin).Name + "_a0[" + filtband.Count.ToString() + "]; //0");
                    alLines.Add(".VAR " + (Pins[0] as BasePin).Name + "_a1[" + filtband.Count.ToString() + "]; //1");
                    if (first)
                    {
                        alLines.Add(".VAR " + (Pins[0] as BasePin).Name + "_a2[" + filtband.Count.ToString() + "]; //3");
                        alLines.Add(".VAR " + (Pins[0] as BasePin).Name + "_a22[" + filtband.Count.ToString() + "]; //4");
                        first = false;
                    }
                    alLines.Add(".VAR " + (Pins[0] as BasePin).Name + "_a12[" + filtband.Count.ToString() + "]; //2");
                    alLines.Add("");
                    for (int n = 0; n < filtband.Count; n++)
                    {
                        // Second-order sections get two extra constant lines for their b2 and
                        // negated a2 coefficients, matching the five words writeFilterData uses
                        // for them.
                        bool FirstOrder = (filtband[n].A2 == 0 && filtband[n].B2 == 0);
                        alLines.Add(".CONST @" + (Pins[0] as BasePin).Name + "_a0[" + n.ToString() + "] = 0x4567; //0");
                        alLines.Add(".CONST @" + (Pins[0] as BasePin).Name + "_a1[" + n.ToString() + "] = 0x4567; //1");
                        alLines.Add(".CONST @" + (Pins[0] as BasePin).Name + "_a12[" + n.ToString() + "] = 0x4567; //2");
                        alLines.Add("");
                        if (!FirstOrder)
                        {
                            alLines.Add(".CONST @" + (Pins[0] as BasePin).Name + "_a2[" + n.ToString() + "] = 0x4567; //3");
                            alLines.Add(".CONST @" + (Pins[0] as BasePin).Name + "_a22[" + n.ToString() + "] = 0x4567; //4");
                        }
                    }
                    alLines.Add("");
                    alLines.Add("");
                    alLines.Add("");
                }
                return alLines;
            }
        }
        #endregion

        #region AlgDataStructure
        // Holds the coefficient lists that CalculateTF and Code read; writeFilterData fills them
        // with quantised values.
        protected class AlgDataStructure
        {
            public List<WeldeLin.FilterCoefficients> LowFilt;
            public List<WeldeLin.FilterCoefficients> HighFilt;

            /// <summary>
            /// Returns a new outer list on each call, but its two entries are the same LowFilt and
            /// HighFilt lists, not copies.
            /// </summary>
            public List<List<WeldeLin.FilterCoefficients>> FiltBands
            {
                get
                {
                    List<List<WeldeLin.FilterCoefficients>> all = new List<List<WeldeLin.FilterCoefficients>>();
                    all.Add(LowFilt);
                    all.Add(HighFilt);
                    return all;
                }
            }

            /// <summary>
            /// Both lists start empty, so an unset band adds no sections and leaves the input
            /// response unchanged.
            /// </summary>
            public AlgDataStructure()
            {
                LowFilt = new List<WeldeLin.FilterCoefficients>();
                HighFilt = new List<WeldeLin.FilterCoefficients>();
            }

        }
        #endregion

    }
    #endregion
}
