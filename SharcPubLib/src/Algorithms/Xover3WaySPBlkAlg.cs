/*
 * Turns crossover band settings into biquad coefficients. It writes those coefficients, per-band
 * filter counts and polarity multipliers into the processor's parameter memory, and it builds the
 * block-processing assembly. Parameter memory starts with a five-word header: Ilow at 0, Ihigh at
 * 1, then the low, mid and high filter counts at 2 to 4. After the header come five words per
 * filter, in the order low, mid-low, mid-high, high. Each single-band Receive method cascades
 * downward, because a later band's addresses depend on the parameter counts of the bands before
 * it. ReceiveData rewrites everything at once, and every path that succeeds ends in CalculateTF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WeldeLin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    /// <summary>
    /// Class to be used when using a DAP to generate code
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Crossover 3-Way Single Precision (Block)")]
    public class Xover3WaySPBlkAlg : Xover3WaySPAlg, IBlockAlg
    {
        /// <summary>
        /// Filter-count parameters for the three bands, rebuilt on every write and sent to header
        /// addresses 2, 3 and 4.
        /// </summary>
        FixInt32Package cntlow, cntmid, cnthigh;
        #region IBlockAlg Members

        /// <summary>
        /// State memory in 32 bit words
        /// </summary>
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
               
                    // Five state words per biquad across all bands; for example 2 low, 3 mid and 1
                    // high filters need 5 * 6 = 30 words.
                    return 5 * (nLoFiltCount + nHiFiltCount + nMidFiltCount);

                    }

        }

        /// <summary>
        /// The five header words plus the band-local coefficient word counts kept by the Receive
        /// methods, which are five words per filter in each band.
        /// </summary>
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 5 + nHiParamCount + nMidParamCount + nLoParamCount;
            }
        }

        /// <summary>
        /// No circular buffers are requested in either 32-bit or 48-bit memory.
        /// </summary>
        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xover3WaySPBlkAlg()
        {
            InitializePack(5);
            // The base's default low count starts at 1, after its two invert flags; here the low
            // band starts at 0, after the five header words.
            nLoParamCount -= 1;
        }

        /// <summary>
        /// Deserialization constructor: passes the stream to the base constructor, then calls
        /// InitializePack(5) and moves the low count to this layout just as the default
        /// constructor does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xover3WaySPBlkAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            InitializePack(5);
            nLoParamCount -= 1;
        }

        /// <summary>
        /// Writes each biquad in fc as five coefficients at nParamCount + 5 through nParamCount +
        /// 9, just past the header. It fills TFResponseData with the truncated values actually
        /// sent, so the response reflects device precision. nFilterCount and nParamCount are
        /// running totals seeded by the caller. nParamCount also serves as the address offset, so
        /// callers start it at the parameter count of the earlier bands. type only labels parameter
        /// names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void writeFilterData(List<FilterCoefficients> fc, ref uint nFilterCount, List<FilterCoefficients> TFResponseData, ref uint nParamCount, string type)
        {
            {
                // One output entry per input filter, indexed in step with fc, so any earlier
                // contents must be dropped first.
                TFResponseData.Clear();
                for (int i = 0; i < fc.Count; ++i)
                {
                    TFResponseData.Add(new FilterCoefficients());
                    FilterCoefficients filt = fc[i];

                    InitializePack(2);
                    packarr[0].DoubleValue = filt.B0;
                    packarr[0].mode = 1;
                    // Per-filter address order is B2, B1, B0, -A2, -A1 at offsets 5 to 9; for the
                    // second low filter (nParamCount 5), B0 lands at 12.
                    packarr[0].address = 7 + nParamCount;
                    packarr[0].parameterName = Text + "." + "FILTERCOEFF_" + type + i.ToString();
                    packarr[0].FriendlyName =  "FILTERCOEFF_" + type + i.ToString();

                    TFResponseData[i].B0 = packarr[0].TruncatedValue;
                    packarr[1].DoubleValue = filt.B1;
                    packarr[1].mode = 1;
                    packarr[1].address = 6 + nParamCount;
                    packarr[1].parameterName = Text + "." + "FILTERCOEFF_" + type + i.ToString();
                    packarr[1].FriendlyName = "FILTERCOEFF_" + type + i.ToString();
                    TFResponseData[i].B1 = packarr[1].TruncatedValue;
                    // The device receives negated feedback coefficients, and the stored response
                    // copy is negated back; for A1 = -1.8, 1.8 is sent and about -1.8 is recorded
                    // after truncation.
                    packarr[2].DoubleValue = -1 * filt.A1;
                    packarr[2].mode = 1;
                    packarr[2].address = 9 + nParamCount;
                    packarr[2].parameterName = Text + "." + "FILTERCOEFF_" + type + i.ToString();
                    packarr[2].FriendlyName = "FILTERCOEFF_" + type + i.ToString();
                    TFResponseData[i].A1 = -1 * packarr[2].TruncatedValue;
                    packarr[3].DoubleValue = filt.B2;
                    packarr[3].mode = 1;
                    packarr[3].address = 5 + nParamCount;
                    packarr[3].parameterName = Text + "." + "FILTERCOEFF_" + type + i.ToString();
                    packarr[3].FriendlyName = "FILTERCOEFF_" + type + i.ToString();
                    TFResponseData[i].B2 = packarr[3].TruncatedValue;
                    packarr[4].DoubleValue = -1 * filt.A2;
                    packarr[4].mode = 1;
                    packarr[4].address = 8 + nParamCount;
                    packarr[4].parameterName = Text + "." + "FILTERCOEFF_" + type + i.ToString();
                    packarr[4].FriendlyName = "FILTERCOEFF_" + type + i.ToString();
                    TFResponseData[i].A2 = -1 * packarr[4].TruncatedValue;



                    ++nFilterCount;
                    // Advances by one filter's five words, which moves the next filter's addresses
                    // along by five.
                    nParamCount += 5;
                    // With no processor attached, the coefficients are still computed and recorded
                    // for the response.
                    if (Dsp != null)
                        Dsp.Write(packarr);
                }
            }
        }

        /// <summary>
        /// Recomputes the low band from values[0] (truncated to an int filter type), values[1] and
        /// values[2]. The low band's parameter count shifts the mid and high address ranges. So the
        /// mid band is then rewritten from its saved settings, and that call in turn rewrites the
        /// high band. Any failure along the chain is passed on to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveLowBand(params double[] values)
        {
            
                {
                    try
                    {
                        AlgDataStructure datastruct = new AlgDataStructure();
                        datastruct.LowFilt = new List<FilterCoefficients>();

                        List<FilterCoefficients> fc = GetCoeffs((int)values[0], values[1], values[2], FS);
                        // Counts restart at zero because low-band coefficients always begin right
                        // after the header.
                        nLoFiltCount = 0;
                        nLoParamCount = 0;
                        writeFilterData(fc, ref nLoFiltCount, datastruct.LowFilt, ref nLoParamCount, "low");

                        cntlow = new FixInt32Package(this, Dsp, Text + "." + "cntlow", 32, 0, -1, "Lowband filter count");
                        cntlow.mode = 1;

                        // Header address 2 holds the low-band filter count.
                        cntlow.address = 2;
                        cntlow.DoubleValue = nLoFiltCount;

                        if (Dsp != null)
                            Dsp.Write(cntlow);

                        // nmidvals holds the last accepted mid-band setting; passing it rewrites
                        // the mid and high bands at their new offsets.
                        ReceiveMidBand(nmidvals);
                    }
                    catch
                    {
                        throw;
                    }
                }

                // Reached only when the try block succeeded.
                CalculateTF();


        }

        /// <summary>
        /// Expects five values: a first filter set from values[0..2], labelled midlow, and a second
        /// from values[3] and values[4], labelled midhigh. Both are written back to back as one mid
        /// band placed after the low band. The high band is rewritten afterward because its
        /// addresses follow the mid band's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveMidBand(params double[] values)
        {
        {
            try
            {
                AlgDataStructure datastruct = new AlgDataStructure();
                datastruct.MidLowFilt = new List<FilterCoefficients>();
                datastruct.MidHighFilt = new List<FilterCoefficients>();

                // The filter type is offset by 10 before GetCoeffs, as in the high band; the
                // second set passes 0 as its third argument.
                List<FilterCoefficients> fc = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                List<FilterCoefficients> lowfc = GetCoeffs((int)values[3], values[4], 0, FS);
                nMidFiltCount = 0;
                nMidParamCount = nLoParamCount;
                writeFilterData(fc, ref nMidFiltCount, datastruct.MidLowFilt, ref nMidParamCount, "midlow");
                writeFilterData(lowfc, ref nMidFiltCount, datastruct.MidHighFilt, ref nMidParamCount, "midhigh");
                // Turns the running address offset back into the mid band's own word count; for 2
                // low filters (10 words) and 3 mid filters, the offset ends at 25 and the count
                // becomes 15.
                nMidParamCount -= nLoParamCount;
                cntmid = new FixInt32Package(this, Dsp, Text + "." + "cntmid", 32, 0, -1, "Midband filter count");
                cntmid.mode = 1;

                cntmid.address = 3;

                cntmid.DoubleValue = nMidFiltCount;

                if (Dsp != null)
                    Dsp.Write(cntmid); 
                
                // nhivals holds the last accepted high-band setting; passing it rewrites the high
                // band at its new offset.
                ReceiveHiBand(nhivals);

                // and write the atributes also.
                nmidvals = new double[5];
                // Saved only after the writes. An input shorter than five values throws at
                // values[3] before this point, so the previous setting stays for the next
                // ReceiveLowBand cascade.
                nmidvals[0] = values[0];
                nmidvals[1] = values[1];
                nmidvals[2] = values[2];
                nmidvals[3] = values[3];
                nmidvals[4] = values[4];
            }
            catch
            {
                throw;
            }
        }

        // calculate TF here.
        CalculateTF();
    }


        /// <summary>
        /// Rewrites only the high band from values[0..2]; nothing follows it in memory, so no
        /// further band is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveHiBand(params double[] values)
        {
        {
            try
            {
                AlgDataStructure datastruct = new AlgDataStructure();
                datastruct.HighFilt = new List<FilterCoefficients>();

                List<FilterCoefficients> fc = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                nHiFiltCount = 0;
                // The setting is saved once GetCoeffs has accepted it and before any writes, so it
                // is kept even if a write later fails.
                nhivals = new double[3];
                nhivals[0] = values[0];
                nhivals[1] = values[1];
                nhivals[2] = values[2];

                // Starts the high band after the low and mid bands; the subtraction that follows
                // turns the offset back into a band-local count.
                nHiParamCount = nLoParamCount + nMidParamCount;
                writeFilterData(fc, ref nHiFiltCount, datastruct.HighFilt, ref nHiParamCount, "high");
                nHiParamCount -= (nLoParamCount + nMidParamCount); // since arpamcount accumulates
                cnthigh = new FixInt32Package(this, Dsp, Text + "." + "cnthigh", 32, 0, -1, "Highband filter count");
               
                cnthigh.mode = 1;

                // Header address 4 holds the high-band filter count.
                cnthigh.address = 4;

                
                cnthigh.DoubleValue = nHiFiltCount;

                if (Dsp != null)
                    Dsp.Write(cnthigh);  
            }
            catch
            {
                throw;
            }
        }

        // calculate TF here.
        CalculateTF();
    }

        /// <summary>
        /// Rebuilds every band and the whole header from one list. The layout is rarr[0..2] low,
        /// rarr[3..5] high, rarr[6] low polarity flag, rarr[7..9] first mid set, rarr[10..11]
        /// second mid set and rarr[12] high polarity flag. Bands are written in memory order so
        /// each offset is known when needed. It keeps the mid and high settings in nmidvals and
        /// nhivals, and failures are reported to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            
                {
                    try
                    {
                        AlgDataStructure datastruct = new AlgDataStructure();

                        // rarr entries are unboxed directly, so each must already hold the
                        // expected type; an int where a double is cast, or a double where a bool
                        // is cast, throws.
                        List<FilterCoefficients> fc = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);

                        nLoFiltCount = 0;
                        nLoParamCount = 0;
                        writeFilterData(fc, ref nLoFiltCount, datastruct.LowFilt, ref nLoParamCount, "low");

                        nMidFiltCount = 0;
                        nMidParamCount = nLoParamCount;
                        // The first mid set uses the same type offset of 10 as ReceiveMidBand, and
                        // the second set passes 0 as its third argument.
                        List<FilterCoefficients> mfc = GetCoeffs((int)rarr[7] + 10, (double)rarr[8], (double)rarr[9], FS);
                        writeFilterData(mfc,  ref nMidFiltCount, datastruct.MidLowFilt, ref nMidParamCount, "midlow");

                        List<FilterCoefficients> mfc1 = GetCoeffs((int)rarr[10], (double)rarr[11], 0, FS);
                        writeFilterData(mfc1, ref nMidFiltCount, datastruct.MidHighFilt, ref nMidParamCount, "midhigh");
                        nMidParamCount -= nLoParamCount;

                        nHiFiltCount = 0;
                        // The high band comes from rarr[3..5] but is written last, because its
                        // addresses follow the mid band.
                        List<FilterCoefficients> hfc = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                        nHiParamCount = nLoParamCount + nMidParamCount;
                        writeFilterData(hfc,  ref nHiFiltCount, datastruct.HighFilt, ref nHiParamCount, "high");
                        nHiParamCount -= (nLoParamCount + nMidParamCount);
                        nmidvals = new double[] { (int)rarr[7], (double)rarr[8], (double)rarr[9], (int)rarr[10], (double)rarr[11] };
                        nhivals = new double[] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };

                        // polarities
                        bool lowfilterflag =(bool) rarr[6];
                        bool highfilterflag = (bool)rarr[12];

                        // A set flag inverts that band: the multiplier written is -1, otherwise 1.
                        IlowFlag = (lowfilterflag) ? -1 : 1;
                        IhighFlag = (highfilterflag) ? -1 : 1;

                        packlow = new FloatPackage(this, Dsp, Text + "." + "Ilow", -1, "Lowband multiplier");
                        packlow.mode = 1;

                            // Polarity multipliers occupy header addresses 0 (low) and 1 (high);
                            // the three counts follow at 2, 3 and 4.
                            packlow.address = 0;

                        packlow.DoubleValue = IlowFlag;

                        if (Dsp != null)
                            Dsp.Write(packlow);


                        packhigh = new FloatPackage(this, Dsp, Text + "." + "Ihigh", -1, "Highband multiplier");                        
                        packhigh.mode = 1;

                            packhigh.address = 1;

                        packhigh.DoubleValue = IhighFlag;

                        if (Dsp != null)
                            Dsp.Write(packhigh);

                        cntlow = new FixInt32Package(this, Dsp, Text + "." + "cntlow", 32, 0, -1, "Lowband filter count");
                        cntlow.mode = 1;

                            cntlow.address = 2;

                        cntlow.DoubleValue = nLoFiltCount;

                        if (Dsp != null)
                            Dsp.Write(cntlow);


                        cntmid = new FixInt32Package(this, Dsp, Text + "." + "cntmid", 32, 0, -1, "Midband filter count");
                        cntmid.mode = 1;

                            cntmid.address = 3;

                        cntmid.DoubleValue = nMidFiltCount;

                        if (Dsp != null)
                            Dsp.Write(cntmid);

                        cnthigh = new FixInt32Package(this, Dsp, Text + "." + "cnthigh", 32, 0, -1, "Highband filter count");
                        cnthigh.mode = 1;

                            cnthigh.address = 4;

                        cnthigh.DoubleValue = nHiFiltCount;

                        if (Dsp != null)
                            Dsp.Write(cnthigh);

                        // Reached only after every write succeeds; on failure, control goes to the
                        // catch instead.
                        CalculateTF();
                    }
                    catch
                    {
                        // Every failure, including a missing or wrongly typed entry in rarr,
                        // surfaces as this one exception type. Writes already sent before the
                        // failure stay in place.
                        throw new System.ArgumentOutOfRangeException("", "Invalid filter coefficients");
                    }
                }
            
        }


        #region AlgorithmCode

        /// <summary>
        /// Returns the assembly source as ordered fragments that are concatenated as emitted. Most
        /// fragments start with a line break, and one without a break continues the previous line.
        /// Instance-specific symbols append Text, giving each instance its own labels and parameter
        /// names.
        /// </summary>
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                
                    ArrayList arr = new ArrayList();
                    arr.Add("\r\n#include <defts21469.h>");
                    arr.Add("\r\n.section data1_dm;");
                    arr.Add("\r\nstate_mem: .var state_mem32[4712];");
                    arr.Add("\r\n.EXTERN _CoeffLo;");
                    arr.Add("\r\n.EXTERN _CoeffHi;");
                    arr.Add("\r\n.EXTERN _CoeffML;");
                    arr.Add("\r\n.EXTERN _CoeffMH;");
                    arr.Add("\r\n.EXTERN cntlow" + "." + Text + ";");
                    arr.Add("\r\n.EXTERN dap_dm_blk;");
                    arr.Add("\r\n.EXTERN __BLSH;");
                    arr.Add("\r\n.section/pm seg_pmco;");
                    arr.Add("\r\n//perform Blkaccess of Coefficients");
                    arr.Add("\r\n bit set mode2 SEC_REG_SEL0 | PMOVLAY_BLOCK0;");
                    arr.Add("\r\n r2=0;");
                    arr.Add("\r\n dm(_CoeffLo)=r2;");
                    arr.Add("\r\n m5 = r2;");
                    arr.Add("\r\n i4 = 0;");
                    arr.Add("\r\n dm(4093) = m8;");
                    arr.Add("\r\n r8=2;");
                    arr.Add("\r\n dm(4094) = r8;");
                    arr.Add("\r\n cjump __BLOCKACCESS (DB);");
                    arr.Add("\r\n dm(4095) = i7;");
                    arr.Add("\r\nrts;");
                    arr.Add("\r\n");
                    arr.Add("\r\n.global _function_" + Text + ";");
                    arr.Add("\r\n.var temp_data;");
                    arr.Add("\r\n.var tempcounter;");
                    arr.Add("\r\n.section/data data2_dm;");
                    arr.Add("\r\n.align 2;");
                    arr.Add("\r\nbit set mode2 SEC_REG_SEL0 | PMOVLAY_BLOCK0;");
                    arr.Add("\r\nbit clr mode2 SEC_REG_SEL0 | PMOVLAY_BLOCK0;");
                    arr.Add("\r\nbit set mode2 PEYEN;"); 
                    arr.Add("\r\nPROGRAM_START_TICKS = PROGRAM_START_TICKS + 1;");
                    arr.Add("\r\nr0=state_mem;");
                    // Loads one less than BlockSize before the call; a BlockSize of 64 emits r2 =
                    // 63.
                    arr.Add("\r\n r2 = " + (BlockSize - 1).ToString() + ";" + "\r\ncall _Algfunc_" + Text + ";");
                    arr.Add("\r\nbit tst r2 0x80000000;");
                    arr.Add("\r\nif LE r2=PASS r0;");
                    arr.Add("\r\nif LE r3 = 0x0BF00000;");
                    arr.Add("\r\nif GT r3 = 0x40000000;");
                    // The parameter name is split across two fragments. The second has no leading
                    // line break, so together they form one instruction naming cnthigh, a dot and
                    // Text.
                    arr.Add("\r\nr2=dm(cnthigh" + ".");
                    arr.Add(Text + ");");
                    arr.Add("\r\nr15 = dm(cntlow" + "." + Text + ");");
                    arr.Add("\r\nr14 = r15 - 1, r0=dm(i4,m4);");
                    arr.Add("\r\nlcntr = r14; ");
                    // The negated block size goes into m7; a BlockSize of 64 emits m7 = -64.
                    arr.Add("\r\nm7 = " + (-1 * BlockSize).ToString() + ";");
                    arr.Add("\r\ndo pkd1st until lce;");
                    arr.Add("\r\nr0=dm(i1,m9), pm(i* ,m12) = r4;");
                    arr.Add("\r\nr8 = r0 - 1,  r4=pm(i15,m15), f2=dm(i4,m4);");
                    arr.Add("\r\nr12=dm(i6,m6), f3=pm(i13,m13);");
                    arr.Add("\r\npkd1st: r12=dm(i6,m6), f1=f2*f3, f0=pm(i12,m12), pm(i* ,m12) = f0;");
                    arr.Add("\r\npm(i12,m12) = f2;");
                    arr.Add("\r\npm(i8,m8)=f1;");
                    arr.Add("\r\ncontinue:");
                    arr.Add("\r\nr0=dm(temp_data_ptr);"); 
                    arr.Add("\r\ndm(temp_data)=r0;");
                    // As with cnthigh, the Ilow and Ihigh names are built across fragments, so
                    // these entries must stay in this order.
                    arr.Add("\r\nr2=dm(Ilow" + ".");
                    arr.Add(Text + ");" + "\r\nr2=dm(Ihigh" + ".");
                    arr.Add(Text + ");");
                    arr.Add("\r\nexit:rts (db);");
                    return arr;
                
            }
        }

        #endregion
    }
}
