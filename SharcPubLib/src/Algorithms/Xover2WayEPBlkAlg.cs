/*
 * Turns crossover settings into biquad coefficients for a low-pass chain and a high-pass chain,
 * writes each coefficient and both chain lengths to fixed parameter addresses on the processor,
 * and emits the matching assembly lines. The Receive methods get coefficients from GetCoeffs and
 * hand them to writeFilterData, which places the low chain first and the high chain right after
 * it. They then write the filter counts, and the memory-size properties are derived from those
 * same counts. Because the high chain's addresses follow the low chain, rewriting the low band
 * also replays the high band from the values it last saved in nvals.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

using WeldeLin;

namespace SharcPubLib
{
    /// <summary>
    /// Block variant of the extended-precision two-way crossover. Parameter memory holds IlowFlag
    /// at address 0, the low filter count at 1 and the high filter count at 2. Biquads start at
    /// address 3, five words each, with the low chain first and the high chain after it.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("Crossover 2-Way Extended Precision (Block)")]
    public class Xover2WayEPBlkAlg : Xover2WayEPAlg, IBlockAlg
    {
        // Private Members
        private FixInt32Package packlow;
        private FixInt32Package packhigh;

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Five state words per biquad across both chains; for example, 2 low and 1 high
                // biquad give 5 * 3 = 15.
                return 5 * (this.nLoFiltCount + this.nHiFiltCount);
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The block needs no circular buffer memory.
                return 0;
            }
        }

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Three header words (flag and two counts) plus five per biquad; 2 low and 1 high
                // give 3 + 10 + 5 = 18 words, matching addresses 0 to 17.
                return 3 + this.nHiParamCount + this.nLoParamCount;
            }
        }

        public override long SizeScratchExtPreMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Scratch grows with the block size, one word per sample in the block.
                return BlockSize;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Xover2WayEPBlkAlg()
            : base()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Xover2WayEPBlkAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Writes one five-word group per biquad in fc, at base nParamCount, in address order b2,
        /// b1, b0, a2, a1 (base+3 to base+7). It records the written values in TFResponseData and
        /// advances both counters through ref. TFResponseData is cleared first, so it holds only
        /// this chain. An empty fc writes nothing and leaves both counters unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void writeFilterData(List<FilterCoefficients> fc, ref uint nFilterCount, List<FilterCoefficients> TFResponseData, ref uint nParamCount, string type)
        {
            TFResponseData.Clear();
            for (int i = 0; i < fc.Count; i++)
            {
                TFResponseData.Add(new FilterCoefficients());
                FilterCoefficients coeffs = fc[i];
                this.InitializePack(2);
                // With nParamCount 5 (second low biquad), b0 goes to 10, b1 to 9, a1 to 12, b2 to
                // 8 and a2 to 11.
                packarr[0].DoubleValue = coeffs.B0;
                packarr[0].mode = 1;
                packarr[0].address = 5 + nParamCount;
                packarr[0].parameterName = Text + "::b0_" + type + i.ToString();
                packarr[0].FriendlyName = "::b0_" + type + i.ToString();
                TFResponseData[i].B0 = packarr[0].TruncatedValue;
                packarr[1].DoubleValue = coeffs.B1;
                packarr[1].mode = 1;
                packarr[1].address = 4 + nParamCount;
                packarr[1].parameterName = Text + "::b1_" + type + i.ToString();
                packarr[1].FriendlyName = "::b1_" + type + i.ToString();
                TFResponseData[i].B1 = packarr[1].TruncatedValue;
                // The feedback coefficients are stored negated, so the processor receives -A1 and
                // -A2.
                packarr[2].DoubleValue = (-1) * coeffs.A1;
                packarr[2].mode = 1;
                packarr[2].address = 7 + nParamCount;
                packarr[2].parameterName = Text + "::a1_" + type + i.ToString();
                packarr[2].FriendlyName = "::a1_" + type + i.ToString();
                // Negating TruncatedValue again restores the original sign, so the response data
                // matches the sign of coeffs but uses the value the package reports.
                TFResponseData[i].A1 = -1 * packarr[2].TruncatedValue;
                packarr[3].DoubleValue = coeffs.B2;
                packarr[3].mode = 1;
                packarr[3].address = 3 + nParamCount;
                packarr[3].parameterName = Text + "::b2_" + type + i.ToString();
                packarr[3].FriendlyName = "::b2_" + type + i.ToString();
                TFResponseData[i].B2 = packarr[3].TruncatedValue;
                packarr[4].DoubleValue = (-1) * coeffs.A2;
                packarr[4].mode = 1;
                packarr[4].address = 6 + nParamCount;
                packarr[4].parameterName = Text + "::a2_" + type + i.ToString();
                packarr[4].FriendlyName = "::a2_" + type + i.ToString();
                TFResponseData[i].A2 = -1 * packarr[4].TruncatedValue;
                // Each biquad adds one filter and five parameter words, which sets the base
                // address of the next group.
                nFilterCount++;
                nParamCount += 5;

                // Without a processor the coefficients and response data are still produced; only
                // the write is skipped.
                if (Dsp != null)
                {
                    Dsp.Write(packarr);
                }
            }
        }


        #region "Reception"

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveLowBand(params double[] values)
        {
            try
            {
                AlgDataStructure algData = new AlgDataStructure();
                algData.LowFilt = new List<FilterCoefficients>();
                // The three received values pass straight to GetCoeffs with the sample rate FS.
                List<FilterCoefficients> lpf = Xover2WayEPAlg.GetCoeffs((int)values[0], values[1], values[2], FS);
                // Resetting both counters makes the low chain always start at base 0, that is,
                // address 3.
                nLoFiltCount = 0; nLoParamCount = 0;
                this.writeFilterData(lpf, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, "lpf");

                packlow = new FixInt32Package( this, Dsp, Text + "::NumLoFilters", 32, 0, -1, "number of biquads in lo" );
                packlow.mode = 1;
                // Address 1 holds the number of low biquads.
                packlow.address = 1;
                packlow.DoubleValue = (double)nLoFiltCount;
                if (Dsp != null) Dsp.Write(packlow);
                // The low chain's length moves the high chain's addresses, so the high band is
                // rewritten from its last saved values.
                ReceiveHiBand(nvals);
                // The transfer function is recalculated only when every step succeeded.
                this.CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Incorrect algorithm data packet");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveHiBand(params double[] values)
        {
            try
            {
                AlgDataStructure algData = new AlgDataStructure();
                algData.HighFilt = new List<FilterCoefficients>();
                // The high band passes the first value plus 10, with the other two inputs
                // unchanged.
                List<FilterCoefficients> lpf = Xover2WayEPAlg.GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                nHiFiltCount = 0; 
                // These copies are what ReceiveLowBand replays after changing the low chain.
                nvals = new double[3]; nvals[0] = values[0]; nvals[1] = values[1]; nvals[2] = values[2];
                // Starting from the low chain's word count places the high biquads right after the
                // low ones. For example, with 2 low biquads the first high b2 goes to 3 + 10 = 13.
                nHiParamCount = nLoParamCount;
                this.writeFilterData(lpf, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "hpf");
                // remove effect of preceeding LoPass! (as we always need to start count at filter 0 according to the low-filt)
                nHiParamCount -= nLoParamCount;

                packhigh = new FixInt32Package( this, Dsp, Text + "::NumHiFilters", 32, 0, -1, "number of biquads in hi" );
                packhigh.mode = 1;
                packhigh.address = 2;
                packhigh.DoubleValue = (double)nHiFiltCount;
                if (Dsp != null) Dsp.Write(packhigh);
                this.CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Incorrect algorithm data packet");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                AlgDataStructure algData = new AlgDataStructure();

                // rarr is read by position: items 0 to 2 are the low-band inputs, items 3 to 5 the
                // high-band inputs and item 6 the bool flag.
                List<FilterCoefficients> lpf = Xover2WayEPAlg.GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
                nLoFiltCount = 0; nLoParamCount = 0;
                this.writeFilterData(lpf, ref nLoFiltCount, algData.LowFilt, ref nLoParamCount, "lpf");

                nHiFiltCount = 0;
                List<FilterCoefficients> hpf = Xover2WayEPAlg.GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                nvals = new double[3]; nvals[0] = (int)rarr[3]; nvals[1] = (double)rarr[4]; nvals[2] = (double)rarr[5];
                nHiParamCount = nLoParamCount;
                this.writeFilterData(hpf, ref nHiFiltCount, algData.HighFilt, ref nHiParamCount, "hpf");
                // remove effect of preceeding LoPass! (as we always need to start count at filter 0 according to the low-filt)
                nHiParamCount -= nLoParamCount;

                bool bIsLow = (bool)rarr[6];
                // A true flag writes -1 and a false flag writes 1.
                IlowFlag = bIsLow ? -1 : 1;

                pack = new FloatPackage( this, Dsp, Text + "::IlowFlag", -1, "::IlowFlag" );
                pack.mode = 1;
                // Address 0 holds IlowFlag ahead of the two counts.
                pack.address = 0;
                pack.DoubleValue = IlowFlag;
                if (Dsp != null) Dsp.Write(pack);
                
                packhigh = new FixInt32Package( this, Dsp, Text + "::NumHiFilters", 32, 0, -1, "number of biquads in hi" );
                packhigh.mode = 1;
                packhigh.address = 2;
                packhigh.DoubleValue = (double)nHiFiltCount;
                if (Dsp != null) Dsp.Write(packhigh);
                packlow = new FixInt32Package( this, Dsp, Text + "::NumLoFilters", 32, 0, -1, "number of biquads in lo" );
                packlow.mode = 1;
                packlow.address = 1;
                packlow.DoubleValue = (double)nLoFiltCount;
                if (Dsp != null) Dsp.Write(packlow);
                // Here the transfer function is recalculated only when every write succeeded.
                this.CalculateTF();
            }
            catch
            {
                // Any failure, including a bad cast or a short array, surfaces as this single
                // exception.
                throw new ArgumentOutOfRangeException("", "Incorrect algorithm data packet");
            }
        }
        #endregion

        //--------------------------------------------------------------------
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Builds the block's assembly as a list of lines. Text is spliced into several
                // lines so each instance gets its own labels.
                ArrayList BlockCode = new ArrayList();
                BlockCode.Add("CODE_LINE_161420");
                BlockCode.Add("CODE_LINE_161504");
                BlockCode.Add("CODE_LINE_166408");
                BlockCode.Add("CODE_LINE_166510");
                BlockCode.Add("CODE_LINE_137378");
                BlockCode.Add("CODE_LINE_137516");
                BlockCode.Add("CODE_LINE_60258");
                BlockCode.Add("CODE_LINE_100622" + Text + "CODE_LINE_161700");
                BlockCode.Add("CODE_LINE_166534");
                BlockCode.Add("CODE_LINE_4012");
                BlockCode.Add("CODE_LINE_165332");
                BlockCode.Add("CODE_LINE_165422");
                BlockCode.Add("CODE_LINE_161944");
                BlockCode.Add("CODE_LINE_166554");
                BlockCode.Add("CODE_LINE_166628" + Text + "CODE_LINE_166662");
                BlockCode.Add("CODE_LINE_166712");
                BlockCode.Add("CODE_LINE_166806");
                BlockCode.Add("CODE_LINE_166894");
                BlockCode.Add("CODE_LINE_85854" + Text + "CODE_LINE_162068");
                BlockCode.Add("CODE_LINE_162124");
                BlockCode.Add("CODE_LINE_146420");
                BlockCode.Add("CODE_LINE_166972");
                BlockCode.Add("CODE_LINE_162406");
                BlockCode.Add("CODE_LINE_162442");
                BlockCode.Add("CODE_LINE_162608");
                BlockCode.Add("CODE_LINE_162794");
                BlockCode.Add("CODE_LINE_162978");
                BlockCode.Add("CODE_LINE_163108");
                BlockCode.Add("CODE_LINE_163326");
                // The loop count written here is BlockSize - 1.
                BlockCode.Add("CODE_LINE_4700" + (this.BlockSize - 1).ToString() + "CODE_LINE_2882" + Text + "CODE_LINE_14588");
                BlockCode.Add("CODE_LINE_163454");
                BlockCode.Add("CODE_LINE_163582");
                BlockCode.Add("CODE_LINE_162406");
                BlockCode.Add("CODE_LINE_163714");
                BlockCode.Add("CODE_LINE_163920");
                BlockCode.Add(Text + "CODE_LINE_164138");
                BlockCode.Add("CODE_LINE_164300");
                BlockCode.Add("CODE_LINE_164416");
                BlockCode.Add("CODE_LINE_164470");
                // The negative block size is inserted here.
                BlockCode.Add("CODE_LINE_164556" + (-1 * this.BlockSize).ToString() + "CODE_LINE_6224");
                BlockCode.Add("CODE_LINE_164608");
                BlockCode.Add("CODE_LINE_8988");
                BlockCode.Add("CODE_LINE_47898");
                BlockCode.Add("CODE_LINE_164694");
                BlockCode.Add("CODE_LINE_81890");
                BlockCode.Add("CODE_LINE_47226");
                BlockCode.Add("CODE_LINE_146952");
                BlockCode.Add("CODE_LINE_147050");
                BlockCode.Add("CODE_LINE_167076");
                BlockCode.Add("CODE_LINE_147246");
                BlockCode.Add("CODE_LINE_147344");
                BlockCode.Add(Text + "CODE_LINE_164870");
                BlockCode.Add(Text + "CODE_LINE_167174");
                // From here the same run of lines repeats, with different Text-labelled lines.
                BlockCode.Add("CODE_LINE_161978");
                BlockCode.Add("CODE_LINE_162124");
                BlockCode.Add("CODE_LINE_146420");
                BlockCode.Add("CODE_LINE_166972");
                BlockCode.Add("CODE_LINE_162406");
                BlockCode.Add("CODE_LINE_162442");
                BlockCode.Add("CODE_LINE_162608");
                BlockCode.Add("CODE_LINE_162794");
                BlockCode.Add("CODE_LINE_162978");
                BlockCode.Add("CODE_LINE_163108");
                BlockCode.Add("CODE_LINE_163326");
                // The loop count again uses BlockSize - 1, with a different suffix after Text.
                BlockCode.Add("CODE_LINE_4700" + (this.BlockSize - 1).ToString() + "CODE_LINE_2882" + Text + "CODE_LINE_167292");
                BlockCode.Add("CODE_LINE_163454");
                BlockCode.Add("CODE_LINE_163582");
                BlockCode.Add("CODE_LINE_162406");
                BlockCode.Add("CODE_LINE_163714");
                BlockCode.Add("CODE_LINE_163920");
                BlockCode.Add(Text + "CODE_LINE_167348");
                BlockCode.Add("CODE_LINE_164300");
                BlockCode.Add("CODE_LINE_164416");
                BlockCode.Add("CODE_LINE_164470");
                BlockCode.Add("CODE_LINE_164608");
                BlockCode.Add("CODE_LINE_8988");
                BlockCode.Add("CODE_LINE_47898");
                BlockCode.Add("CODE_LINE_164694");
                BlockCode.Add("CODE_LINE_81890");
                BlockCode.Add("CODE_LINE_47226");
                BlockCode.Add("CODE_LINE_146952");
                BlockCode.Add("CODE_LINE_147050");
                BlockCode.Add("CODE_LINE_167076");
                BlockCode.Add("CODE_LINE_147246");
                BlockCode.Add("CODE_LINE_147344");
                BlockCode.Add(Text + "CODE_LINE_164980");
                BlockCode.Add("CODE_LINE_60302");
                BlockCode.Add("CODE_LINE_15694");
                BlockCode.Add("CODE_LINE_15648");
                // A new list is built on every read, so changes to Text or BlockSize show up in
                // the next read.
                return BlockCode;
            }
        }
    }
}
