/*
 * Designs the low and high bands' second-order filter sections with the base class's GetCoeffs. It
 * writes each section's five coefficients to parameter memory after three control words: a
 * polarity flag and the two bands' filter counts. ReceiveLowBand, ReceiveHiBand and ReceiveData
 * all go through writeFilterData and share the fields nLoFiltCount, nLoParamCount, nHiFiltCount
 * and nHiParamCount. High-band addresses start where the low band's end, so the low band must be
 * written first and a low-band change forces the high band to be rewritten. The memory-size
 * properties are derived from those counts, and Code emits the assembly lines using BlockSize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using eDyvLNuENDt5Xi1U2C;

namespace SharcPubLib;

/// <summary>
/// A block-processing form of the two-way crossover that reuses Xover2WaySPAlg's coefficient design
/// but supplies its own memory layout, state size and assembly code.
/// </summary>
[Serializable]
[AlgFriendlyName("Crossover 2-Way Single Precision (Block)")]
public class Xover2WaySPBlkAlg : Xover2WaySPAlg, IBlockAlg
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Xover2WaySPBlkAlg()
    {
        eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Xover2WaySPBlkAlg(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
    }

    public override long SizeState32Mem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Five 32-bit state words per filter across both bands; 2 low and 3 high filters give
            // 5*5 = 25.
            return 5*(nLoFiltCount + nHiFiltCount);
        }
    }

    /// <summary>
    /// State lives only in 32-bit memory, so this and both circular-buffer sizes are zero.
    /// </summary>
    public override long SizeState48Mem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 0L;
        }
    }

    public override long SizeParamMem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Three control words (flag, low count and high count at addresses 0, 1 and 2) are
            // followed by five words per filter; 2 low and 3 high filters give 3 + 10 + 15 = 28.
            return 3 + (nHiParamCount + nLoParamCount);
        }
    }

    public override long SizeCirc32Mem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 0L;
        }
    }

    public override long SizeCirc48Mem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 0L;
        }
    }

    /// <summary>
    /// Packs and writes one five-coefficient package per filter in fc and mirrors the packed values
    /// into TFResponseData. That list is cleared first, so it ends with exactly fc.Count entries.
    /// Both ref counters are advanced, never reset, so callers zero them or seed nParamCount with
    /// an offset first. Nothing is written when the call in the condition returns true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void writeFilterData(List<WeldeLin.FilterCoefficients> fc, ref uint nFilterCount, List<WeldeLin.FilterCoefficients> TFResponseData, ref uint nParamCount, string type)
    {
        if (!eMkRAGiwWjoDYbbEc1.eU2BCsX08(1216))
        {
            TFResponseData.Clear();
            for (int i = 0; i < fc.Count; i++)
            {
                TFResponseData.Add(new WeldeLin.FilterCoefficients());
                WeldeLin.FilterCoefficients filterCoefficients = fc[i];

                {
                    InitializePack(2);
                    packarr[0].DoubleValue = filterCoefficients.B0;
                    packarr[0].mode = 1;
                    // In memory each filter lies as B2, B1, B0, -A2, -A1 at offsets 3 to 7 past
                    // nParamCount; for the second filter (nParamCount 5) B0 lands at address 10.
                    packarr[0].address = 5U + nParamCount;
                    // Text, a fixed part, the band type and the filter index together keep names
                    // distinct across instances, bands and filters.
                    packarr[0].parameterName = Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220) + type + i.ToString();
                    packarr[0].FriendlyName = eMkRAGiwWjoDYbbEc1.exnYuFjoV(69220) + type + i.ToString();
                    // The response data takes the package's truncated value, not the designed B0.
                    TFResponseData[i].B0 = packarr[0].TruncatedValue;
                }

                {
                    packarr[1].DoubleValue = filterCoefficients.B1;
                    packarr[1].mode = 1;
                    packarr[1].address = 4U + nParamCount;
                    packarr[1].parameterName = Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228) + type + i.ToString();
                    packarr[1].FriendlyName = eMkRAGiwWjoDYbbEc1.exnYuFjoV(69228) + type + i.ToString();
                    TFResponseData[i].B1 = packarr[1].TruncatedValue;
                }

                {
                    // Denominator coefficients are stored negated; the response data negates the
                    // truncated value back, so TFResponseData keeps A1 with its designed sign.
                    packarr[2].DoubleValue = -1.0 * filterCoefficients.A1;
                    packarr[2].mode = 1;
                    packarr[2].address = 7U + nParamCount;
                    packarr[2].parameterName = Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244) + type + i.ToString();
                    packarr[2].FriendlyName = eMkRAGiwWjoDYbbEc1.exnYuFjoV(69244) + type + i.ToString();
                    TFResponseData[i].A1 = -1.0 * packarr[2].TruncatedValue;
                }

                {
                    packarr[3].DoubleValue = filterCoefficients.B2;
                    packarr[3].mode = 1;
                    packarr[3].address = 3U + nParamCount;
                    packarr[3].parameterName = Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236) + type + i.ToString();
                    packarr[3].FriendlyName = eMkRAGiwWjoDYbbEc1.exnYuFjoV(69236) + type + i.ToString();
                    TFResponseData[i].B2 = packarr[3].TruncatedValue;
                }

                {
                    packarr[4].DoubleValue = -1.0 * filterCoefficients.A2;
                    packarr[4].mode = 1;
                    packarr[4].address = 6U + nParamCount;
                    packarr[4].parameterName = Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252) + type + i.ToString();
                    packarr[4].FriendlyName = eMkRAGiwWjoDYbbEc1.exnYuFjoV(69252) + type + i.ToString();
                    TFResponseData[i].A2 = -1.0 * packarr[4].TruncatedValue;
                }

                {
                    nFilterCount += 1U;
                    // Five words per filter; the new nParamCount is where the next filter's
                    // addresses begin.
                    nParamCount += 5U;

                    {
                        if (Dsp != null)
                        {
                            // Each filter is written as soon as it is packed; with no Dsp only the
                            // counters and response data change.
                            Dsp.Write(packarr);
                        }

                    }

                }

            }
        }
    }

    /// <summary>
    /// values[0] to values[2] are the low-band settings for GetCoeffs, the first cast to int.
    /// Rewriting the low band changes nLoParamCount, and every high-band address depends on it, so
    /// the high settings stored in nvals are replayed through ReceiveHiBand. Any exception in the
    /// try is passed on to the caller and CalculateTF is skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ReceiveLowBand(params double[] values)
    {
        if (!eMkRAGiwWjoDYbbEc1.eU2BCsX08(1220))
        {
            try
            {
                AlgDataStructure algDataStructure = new Xover2WaySPAlg.AlgDataStructure();
                algDataStructure.LowFilt = new List<WeldeLin.FilterCoefficients>();
                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)values[0], values[1], values[2], FS);
                nLoFiltCount = 0U;
                nLoParamCount = 0U;
                writeFilterData(coeffs, ref nLoFiltCount, algDataStructure.LowFilt, ref nLoParamCount, eMkRAGiwWjoDYbbEc1.exnYuFjoV(114130));
                // The low filter count goes to address 1 as a 32-bit integer package.
                packlow = new FixInt32Package(this, Dsp, Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(161328), 32, 0, -1, eMkRAGiwWjoDYbbEc1.exnYuFjoV(161356));
                packlow.mode = 1;
                packlow.address = 1U;
                packlow.DoubleValue = nLoFiltCount;
                if (Dsp != null)
                {
                    Dsp.Write(packlow);
                }
                ReceiveHiBand(nvals);
            }
            catch
            {
                throw;
            }
            CalculateTF();
        }
    }

    /// <summary>
    /// Designs the high band from three values like the low band's, but with 10 added to the first
    /// before GetCoeffs. The values are kept in nvals so a later low-band change can replay them.
    /// Exceptions are passed on as in ReceiveLowBand.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ReceiveHiBand(params double[] values)
    {
        if (!eMkRAGiwWjoDYbbEc1.eU2BCsX08(1224))
        {
            try
            {
                AlgDataStructure algDataStructure = new AlgDataStructure();
                algDataStructure.HighFilt = new List<WeldeLin.FilterCoefficients>();
                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                nHiFiltCount = 0U;
                nvals = new double[]
                {
                    values[0],
                    values[1],
                    values[2]
                };
                // Seeding with the low band's word count places the high filters right after the
                // low ones. For example, with nLoParamCount 10, three filters raise the counter to
                // 25 and the first high filter's B2 goes to address 13.
                nHiParamCount = nLoParamCount;
                writeFilterData(coeffs, ref nHiFiltCount, algDataStructure.HighFilt, ref nHiParamCount, eMkRAGiwWjoDYbbEc1.exnYuFjoV(114094));
                // Subtracting leaves only the high band's own words (15 in that example), which
                // SizeParamMem adds to nLoParamCount.
                nHiParamCount -= nLoParamCount;
                packhigh = new FixInt32Package(this, Dsp, Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(161372), 32, 0, -1, eMkRAGiwWjoDYbbEc1.exnYuFjoV(161402));
                packhigh.mode = 1;
                // The high filter count goes to address 2.
                packhigh.address = 2U;
                packhigh.DoubleValue = nHiFiltCount;
                if (Dsp != null)
                {
                    Dsp.Write(packhigh);
                }
            }
            catch
            {
                throw;
            }
            CalculateTF();
        }
    }

    /// <summary>
    /// Restores both bands in one pass from rarr: indices 0 to 2 hold the low settings, 3 to 5 the
    /// high settings (first again offset by 10), and 6 a bool for the flag. Low is written before
    /// high for the same address reason as in ReceiveHiBand. The high settings are kept in nvals.
    /// Any failure, such as a wrong element type or too few elements, is rethrown as
    /// ArgumentOutOfRangeException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ReceiveData(ArrayList rarr, int repcount)
    {
        if (!eMkRAGiwWjoDYbbEc1.eU2BCsX08(1228))
        {
            try
            {
                AlgDataStructure algDataStructure = new AlgDataStructure();

                List<WeldeLin.FilterCoefficients> coeffs = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
                nLoFiltCount = 0U;
                nLoParamCount = 0U;

                {
                    writeFilterData(coeffs, ref nLoFiltCount, algDataStructure.LowFilt, ref nLoParamCount, eMkRAGiwWjoDYbbEc1.exnYuFjoV(114130));
                }

                nHiFiltCount = 0U;

                {
                    List<WeldeLin.FilterCoefficients> coeffs2 = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                    nvals = new double[] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };
                    // As in ReceiveHiBand, high filter addresses continue after the low band's
                    // words, and the subtraction below restores the high band's own count.
                    nHiParamCount = nLoParamCount;

                    {
                        writeFilterData(coeffs2, ref nHiFiltCount, algDataStructure.HighFilt, ref nHiParamCount, eMkRAGiwWjoDYbbEc1.exnYuFjoV(114094));
                    }

                    nHiParamCount -= nLoParamCount;
                }

                var invertLow = (bool)rarr[6];
                // A true value gives -1, otherwise 1; it is written as a float to address 0.
                IlowFlag = (invertLow ? -1 : 1);
                pack = new FloatPackage(this, Dsp, Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(154402), -1, eMkRAGiwWjoDYbbEc1.exnYuFjoV(154402));
                pack.mode = 1;
                pack.address = 0U;
                pack.DoubleValue = IlowFlag;

                {
                    if (Dsp != null)
                    {
                        Dsp.Write(pack);
                    }

                }

                // The counts follow the flag: high at address 2, then low at address 1.
                packhigh = new FixInt32Package(this, Dsp, Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(161372), 32, 0, -1, eMkRAGiwWjoDYbbEc1.exnYuFjoV(161402));
                packhigh.mode = 1;
                packhigh.address = 2U;
                packhigh.DoubleValue = nHiFiltCount;

                {
                    if (Dsp != null)
                    {
                        Dsp.Write(packhigh);
                    }

                }

                packlow = new FixInt32Package(this, Dsp, Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(161328), 32, 0, -1, eMkRAGiwWjoDYbbEc1.exnYuFjoV(161356));
                packlow.mode = 1;
                packlow.address = 1U;
                packlow.DoubleValue = nLoFiltCount;

                {
                    if (Dsp != null)
                    {
                        Dsp.Write(packlow);
                    }

                }

                // The response is recomputed only after every package has been written; a failure
                // earlier skips it.
                CalculateTF();
            }

            catch
            {
                throw new ArgumentOutOfRangeException(string.Empty, eMkRAGiwWjoDYbbEc1.exnYuFjoV(13394));
            }
        }
    }

    /// <summary>
    /// Returns the assembly source as a list with one line per entry. Several lines embed the
    /// instance's Text, and two embed block-size values: BlockSize - 1 and -BlockSize, which for
    /// BlockSize 64 are 63 and -64.
    /// </summary>
    public override ArrayList Code
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            ArrayList arrayList = default(ArrayList);

            // The leading group of lines is added only when this call returns false.
            if (!eMkRAGiwWjoDYbbEc1.eU2BCsX08(1232))
            {
                arrayList = new();

                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161420));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161504));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161616));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(137378));

                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(100622) + Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(161700));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161752));

                {
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(4012));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(4092));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(137516));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(49916));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(4342));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161776));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161866));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161944));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(14322));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(161978));

                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(85854) + Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(162068));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162124));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(14128));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162316));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162406));

                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162442));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162608));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162794));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162978));
                    arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163108));
                }
            }

            arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163326));
            // BlockSize - 1 is converted to text and placed between fixed parts and Text.
            arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(4700) + (BlockSize - 1).ToString() + eMkRAGiwWjoDYbbEc1.exnYuFjoV(2882) + Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(14588));

            {
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163454));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163582));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(162406));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163714));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(163920));
                arrayList.Add(Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(164138));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164300));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164416));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164470));
            }

            {
                // -BlockSize is inserted here as text, for example -64 when BlockSize is 64.
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164556) + (-1 * BlockSize).ToString() + eMkRAGiwWjoDYbbEc1.exnYuFjoV(6224));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164608));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(8988));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(47898));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164694));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(81890));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(47226));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(29846));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(29672));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(164786));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(139976));
                arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(1910));
            }

            // The closing lines again embed Text.
            arrayList.Add(Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(164870));
            arrayList.Add(Text + eMkRAGiwWjoDYbbEc1.exnYuFjoV(164980));
            arrayList.Add(eMkRAGiwWjoDYbbEc1.exnYuFjoV(15694));

            return arrayList;
        }
    }

    /// <summary>
    /// Low filter count package for address 1, rebuilt on every low-band or full write.
    /// </summary>
    private FixInt32Package packlow;

    /// <summary>
    /// High filter count package for address 2, rebuilt on every high-band or full write.
    /// </summary>
    private FixInt32Package packhigh;
}
