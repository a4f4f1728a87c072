/*
 * Turns three bands of crossover settings into biquad sections, writes them to the processor with
 * per-band section counts, and reports memory needs and generated source for block processing.
 * GetCoeffs builds a section list per band edge, and writeFilterData turns each section into five
 * Q1.31 coefficients at consecutive parameter addresses. Parameter memory holds five header words
 * (two gains at 0 and 1, three counts at 2 to 4), then low, mid and high sections in that order,
 * so each band's base address depends on the counts before it. A low-band change therefore
 * rewrites mid and high, and a mid change rewrites high, by replaying the settings saved in
 * nmidvals and nhivals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;

using WeldeLin;

using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
namespace SharcPubLib {
    /// <summary>
    /// Crossover Alg derived from Xover3WayExtPrec to enable block processing
    /// </summary>
    [Serializable,
	AlgFriendlyName("Crossover 3-Way Extended Precision (Block)")]
	public class Xover3WayEPBlkAlg: Xover3WayEPAlg,IBlockAlg {
        /// <summary>
        /// Count packages for the low, mid and high bands, written to addresses 2, 3 and 4; a new
        /// package replaces the old one on every write of that band.
        /// </summary>
        private FixInt32Package cntlow;
        private FixInt32Package cntmid;
        private FixInt32Package cnthigh;

        public override long SizeState48Mem
        {
            get
            {
                // Five state words per biquad section over all three bands; e.g. 2 low, 3 mid and
                // 2 high sections give 5 * 7 = 35.
                return 5 * (this.nLoFiltCount + this.nHiFiltCount + this.nMidFiltCount);
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                // Returns zero, so no circular 48-bit memory is reserved for this algorithm.
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                // The 5 covers the header words at addresses 0 to 4; the band counts already
                // include five words per section, e.g. 10 + 15 + 10 gives 5 + 35 = 40.
                return 5 + this.nHiParamCount + this.nMidParamCount + this.nLoParamCount;
            }
        }

        public override long SizeScratchExtPreMem
        {
            get
            {
                // One scratch word per sample, so this grows linearly with BlockSize.
                return this.BlockSize;
            }
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public Xover3WayEPBlkAlg()
            : base() {
            // The base's default low count starts at 1, after its two invert flags; here the low
            // band starts at 0, after the five header words.
            nLoParamCount -= 1;
        }

        #region Serialization
        /// <summary>
        /// So that we may deserialize gracefully. 
        /// </summary>
        public Xover3WayEPBlkAlg(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            nLoParamCount -= 1;
        }
        #endregion Serialization

        /// <summary>
        /// filter function
        /// </summary>
        /// <param name="fc">The filter coefficients</param>
        /// <param name="nFilterCount">Filter count variable</param>
        /// <param name="TFResponseData">Named <paramref name="TFResponseData"/>--response data is turned over for the transfer function display</param>
        /// <param name="nParamCount">Number of parameters</param>
        /// <param name="type">The type of filter be it high pass or low pass (named <paramref name="type"/>)</param>
        protected override void writeFilterData(List<FilterCoefficients> fc, ref uint nFilterCount, List<FilterCoefficients> TFResponseData, ref uint nParamCount, string type) {
            // Cleared first so TFResponseData holds exactly one entry per section of fc, with
            // index j matching fc[j].
            TFResponseData.Clear();
            for (int j = 0; j < fc.Count; j++) {
                TFResponseData.Add(new FilterCoefficients());
                FilterCoefficients fc1 = fc[j];
                // packarr is reused for every section; its five packages are filled and then sent
                // together by the single Dsp.Write at the end of the iteration.
                InitializePack(2);
                // Each section takes five consecutive addresses from 5 + nParamCount, in the order
                // B2, B1, B0, -A2, -A1; the 5 skips the header words. With nParamCount 5, B2 lands
                // at 10, B1 at 11, B0 at 12, -A2 at 13 and -A1 at 14. The response copy takes
                // TruncatedValue, so the display shows the quantized coefficient.
                packarr[0].DoubleValue = (double)fc1.B0; ((Package)packarr[0]).mode = 1; ((Package)packarr[0]).address = 7 + nParamCount;
                ((Package)packarr[0]).parameterName = Text + ".ybmidhi" + type + j.ToString(); ((Package)packarr[0]).FriendlyName = ".ybmidhi" + type + j.ToString(); TFResponseData[j].B0 = packarr[0].TruncatedValue;
                packarr[1].DoubleValue = (double)fc1.B1; ((Package)packarr[1]).mode = 1; ((Package)packarr[1]).address = 6 + nParamCount;
                ((Package)packarr[1]).parameterName = Text + ".ybmidlo" + type + j.ToString(); ((Package)packarr[1]).FriendlyName = ".ybmidlo" + type + j.ToString(); TFResponseData[j].B1 = packarr[1].TruncatedValue;
                // The feedback coefficient is stored negated; the response copy negates the
                // truncated value back, so TFResponseData keeps the same sign as fc.
                packarr[2].DoubleValue = -1 * fc1.A1; ((Package)packarr[2]).mode = 1; ((Package)packarr[2]).address = 9 + nParamCount;
                ((Package)packarr[2]).parameterName = Text + ".ab1low" + type + j.ToString(); ((Package)packarr[2]).FriendlyName = ".ab1low" + type + j.ToString(); TFResponseData[j].A1 = -1 * packarr[2].TruncatedValue;
                packarr[3].DoubleValue = (double)fc1.B2; ((Package)packarr[3]).mode = 1; ((Package)packarr[3]).address = 5 + nParamCount;
                ((Package)packarr[3]).parameterName = Text + ".ybmidhif" + type + j.ToString(); ((Package)packarr[3]).FriendlyName = ".ybmidhif" + type + j.ToString(); TFResponseData[j].B2 = packarr[3].TruncatedValue;
                packarr[4].DoubleValue = -1 * fc1.A2; ((Package)packarr[4]).mode = 1; ((Package)packarr[4]).address = 8 + nParamCount;
                ((Package)packarr[4]).parameterName = Text + ".ab2low" + type + j.ToString(); ((Package)packarr[4]).FriendlyName = ".ab2low" + type + j.ToString(); TFResponseData[j].A2 = -1 * packarr[4].TruncatedValue;
                // Both counters come in by ref and are only incremented, so callers seed them
                // first and can chain two calls to get running totals.
                nFilterCount++;
                nParamCount += 5;
                // Without a Dsp nothing is written, but counts and response data are still
                // updated, so memory sizes and the display still work.
                if (Dsp != null) Dsp.Write(packarr);
            }
        }
        #region ReceiveData Methods
        /// <summary>
        /// replace the low band coefficients
        /// </summary>
        /// <param name="values">The new LB coefficients</param>
        public override void ReceiveLowBand(params double[] values) {
            // Any exception, such as a short values array or a failed write, is passed on to the
            // caller, and CalculateTF below is then skipped.
            try {
                AlgDataStructure algstruct = new AlgDataStructure();
                algstruct.LowFilt = new List<FilterCoefficients>();
                // The low band passes values[0] as the first argument unchanged, while the mid
                // lower edge and the high band add 10 to theirs; the cast to int drops any
                // fraction.
                List<FilterCoefficients> l_lower = GetCoeffs((int)values[0], values[1], values[2], FS);
                // Both counters start at zero because the low band sits directly after the header
                // words.
                nLoFiltCount = 0;
                nLoParamCount = 0;
                writeFilterData(l_lower, ref nLoFiltCount, algstruct.LowFilt, ref nLoParamCount, "lo");
                // Address 2 receives the number of low sections.
                cntlow = new FixInt32Package(this, Dsp, Text + ".cntlow", 32, 0, -1, "cntlow"); cntlow.mode = 1; cntlow.address = 2;
                cntlow.DoubleValue = (double)nLoFiltCount;
                if (Dsp != null) Dsp.Write(cntlow);
                // A new low section count moves the mid band's base address, so the saved mid
                // settings are replayed to rewrite it at its new place, and that replay also
                // rewrites the high band.
                ReceiveMidBand(nmidvals);//handle any inconsistencies between lower and body values
            }
            catch {
                throw;
            }
            CalculateTF();
        }

        /// <summary>
        /// replace mid band coefficients
        /// </summary>
        /// <param name="values">Mid band coefficient values</param>
        public override void ReceiveMidBand(params double[] values) {
            try {
                AlgDataStructure astrp = new AlgDataStructure();
                astrp.MidLowFilt = new List<FilterCoefficients>();
                astrp.MidHighFilt = new List<FilterCoefficients>();
                // values[0..2] set the lower edge of the mid band, with 10 added to the first
                // value; values[3..4] set the upper edge, whose third argument is fixed at 0.
                List<FilterCoefficients> l_middle = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                List<FilterCoefficients> l_upper = GetCoeffs((int)values[3], values[4], 0, FS);
                nMidFiltCount = 0;
                // Seeded with nLoParamCount so mid addresses continue after the low sections; both
                // lists accumulate into the same counters, so cntmid counts the sections of both.
                nMidParamCount = nLoParamCount; writeFilterData(l_middle, ref nMidFiltCount, astrp.MidLowFilt, ref nMidParamCount, "mid");
                writeFilterData(l_upper, ref nMidFiltCount, astrp.MidHighFilt, ref nMidParamCount, "midhi");
                // Removes the low offset so nMidParamCount holds only the mid band's words; e.g.
                // low 10, mid-low 1 section and mid-high 2 sections end at 25, leaving 15.
                nMidParamCount -= nLoParamCount;
                cntmid = new FixInt32Package(this, Dsp, Text + ".cntmid", 32, 0, -1, "cntmid"); cntmid.mode = 1; cntmid.address = 3;
                cntmid.DoubleValue = (double)nMidFiltCount;
                if (Dsp != null) Dsp.Write(cntmid);
                // The high band starts after the mid band, so the saved high settings are replayed
                // to follow any change in the mid count.
                ReceiveHiBand(nhivals);//handle any inconsistencies between body and upper values
                // Saved only after all writes above succeed; after an exception the previous
                // nmidvals stay, so a later low-band change replays the last settings that were
                // written in full.
                nmidvals = new double[5];
                nmidvals[0] = values[0]; nmidvals[1] = values[1]; nmidvals[2] = values[2];
                nmidvals[3] = values[3]; nmidvals[4] = values[4];
            }
            catch {
                throw;
            }
            CalculateTF();
        }

        /// <summary>
        /// replace high band coefficients
        /// </summary>
        /// <param name="values">The new high coefficients</param>
        public override void ReceiveHiBand(params double[] values) {
            try {
                AlgDataStructure astr = new AlgDataStructure();
                astr.HighFilt = new List<FilterCoefficients>();
                // As with the mid lower edge, 10 is added to the first value before GetCoeffs.
                List<FilterCoefficients> l_upper = GetCoeffs((int)values[0] + 10, values[1], values[2], FS);
                nHiFiltCount = 0;
                // Stored as soon as GetCoeffs succeeds and before any write, so a mid-band change
                // replays these values even if a later write here fails.
                nhivals = new double[3];
                nhivals[0] = values[0]; nhivals[1] = values[1]; nhivals[2] = values[2];
                // The high base follows low and mid; with 10 and 15 words it is 25, so the first
                // high B2 lands at 5 + 25 = 30.
                nHiParamCount = nLoParamCount + nMidParamCount; writeFilterData(l_upper, ref nHiFiltCount, astr.HighFilt, ref nHiParamCount, "lo");
                // Leaves only the high band's own word count.
                nHiParamCount -= nLoParamCount + nMidParamCount;
                cnthigh = new FixInt32Package(this, Dsp, Text + ".cnthigh", 32, 0, -1, "cnthigh"); cnthigh.mode = 1; cnthigh.address = 4;
                cnthigh.DoubleValue = (double)nHiFiltCount;
                if (Dsp != null) Dsp.Write(cnthigh);
            }
            catch {
                throw;
            }
            CalculateTF();
        }

        /// <summary>
        /// complete update of coefficients
        /// </summary>
        /// <param name="rarr">The arraylist holding all the coefficients</param>
        /// <param name="repcount">Rep Count</param>
        public override void ReceiveData(ArrayList rarr, int repcount) {
            // rarr holds the low band in [0..2], the high band in [3..5], the low inversion flag
            // in [6], the mid lower edge in [7..9], the mid upper edge in [10..11] and the high
            // inversion flag in [12]. Any failure is rethrown as ArgumentOutOfRangeException with
            // an empty parameter name and the original exception's text as its message.
            try {
                AlgDataStructure astr = new AlgDataStructure();
                //lower band
                List<FilterCoefficients> l_lower = GetCoeffs((int)rarr[0], (double)rarr[1], (double)rarr[2], FS);
                nLoFiltCount = 0;
                nLoParamCount = 0;
                // Bands are written low, then mid, then high because each base address is built
                // from the counts already set before it.
                writeFilterData(l_lower, ref nLoFiltCount, astr.LowFilt, ref nLoParamCount, "lo");

                //middle band
                nMidFiltCount = 0;
                nMidParamCount = nLoParamCount;
                // Same offset of 10 on the mid lower edge as in ReceiveMidBand.
                List<FilterCoefficients> l_middle = GetCoeffs((int)rarr[7] + 10, (double)rarr[8], (double)rarr[9], FS);
                writeFilterData(l_middle, ref nMidFiltCount, astr.MidLowFilt, ref nMidParamCount, "mid");
                List<FilterCoefficients> l_middlehigh = GetCoeffs((int)rarr[10], (double)rarr[11], 0, FS);
                writeFilterData(l_middlehigh, ref nMidFiltCount, astr.MidHighFilt, ref nMidParamCount, "midhi");
                nMidParamCount -= nLoParamCount;

                //high band
                nHiFiltCount = 0;
                // The high settings come from rarr[3..5] but are written last, after the mid band
                // sets its count.
                List<FilterCoefficients> l_upper = GetCoeffs((int)rarr[3] + 10, (double)rarr[4], (double)rarr[5], FS);
                nHiParamCount = nLoParamCount + nMidParamCount;
                writeFilterData(l_upper, ref nHiFiltCount, astr.HighFilt, ref nHiParamCount, "lo");
                nHiParamCount -= nLoParamCount + nMidParamCount;

                //inversion flags
                bool l_invert = (bool)rarr[6];
                bool u_invert = (bool)rarr[12];
                // A set flag becomes a gain of -1 and a clear flag a gain of 1.
                IlowFlag = (l_invert) ? -1 : 1; IhighFlag = (u_invert) ? -1 : 1;
                //lower band inverted          
                packlow = new FloatPackage(this, Dsp, Text + ".gainlow", -1, "gainlow");
                // Gain for the low band at address 0; the high gain follows at address 1.
                packlow.mode = 1; packlow.address = 0;
                packlow.DoubleValue = IlowFlag; if (Dsp != null) Dsp.Write(packlow);

                //upper band inverted
                packhigh = new FloatPackage(this, Dsp, Text + ".gainhigh", -1, "gainhigh");
                packhigh.mode = 1; packhigh.address = 1;
                packhigh.DoubleValue = IhighFlag; if (Dsp != null) Dsp.Write(packhigh);

                //count values
                cntlow = new FixInt32Package(this, Dsp, Text + ".cntlow", 32, 0, -1, "cntlow"); cntlow.mode = 1; cntlow.address = 2;
                cntlow.DoubleValue = (double)nLoFiltCount;
                if (Dsp != null) Dsp.Write(cntlow);
                cntmid = new FixInt32Package(this, Dsp, Text + ".cntmid", 32, 0, -1, "cntmid"); cntmid.mode = 1; cntmid.address = 3;
                cntmid.DoubleValue = (double)nMidFiltCount;
                if (Dsp != null) Dsp.Write(cntmid);
                cnthigh = new FixInt32Package(this, Dsp, Text + ".cnthigh", 32, 0, -1, "cnthigh"); cnthigh.mode = 1; cnthigh.address = 4;
                cnthigh.DoubleValue = (double)nHiFiltCount;
                if (Dsp != null) Dsp.Write(cnthigh);
                // The mid and high settings are kept so later per-band replays use them.
                nmidvals = new double[] { (int)rarr[7], (double)rarr[8], (double)rarr[9], (int)rarr[10], (double)rarr[11] };
                nhivals = new double[] { (int)rarr[3], (double)rarr[4], (double)rarr[5] };
                CalculateTF();
            }
            catch(Exception e) { throw new System.ArgumentOutOfRangeException("", e.ToString()); }
        }
        #endregion


		#region CodeProperty

		public override ArrayList Code
		{
			get
			{
                // Each read builds a new list of source lines for the algorithm, with Text
                // inserted as its name.
                ArrayList MyArray = new ArrayList();
                MyArray.Add("//Begin:Xover3WayEPBlkAlg");
                MyArray.Add("#define NPTS 4096");
                MyArray.Add("#define BLOCKLEN 992");
                MyArray.Add("#define LBMask 0xffe0ffff");
                MyArray.Add("#define curmem 0xffffa");
                MyArray.Add("#define LB_Addrs 0x01");
                MyArray.Add("#define LBCNT_Addrs 0x15");
                MyArray.Add("");
                MyArray.Add("" + Text + ": ALGORITHM;");
                MyArray.Add("#include <defTS101.h>");
                MyArray.Add("#include \"asm_sprt.h\"");
                MyArray.Add("#include <filter.h>");
                MyArray.Add("#include <other.h>");
                MyArray.Add("#include \"SPORTmainTS.h\"");
                MyArray.Add("/*---------------------------------------------------------*/");
                MyArray.Add("/*                  LOW FREQ SIDE CHAIN");
                MyArray.Add("/*---------------------------------------------------------*/ ");
                MyArray.Add("BIQUAD_T ybmidhi0_ss;");
                MyArray.Add("BIQUAD_T ybmidlo0_ss;");
                MyArray.Add("FLOAT ybmidlo0_d[2] = {0.0,0.0};    ");
                MyArray.Add("BIQUAD_T ab1low0_ss;");
                MyArray.Add("FLOAT ab1low0_d[2] = {0.0,0.0};");
                MyArray.Add("BIQUAD_T ybmidhif0_ss;");
                // The 0x%04x text stays literal in the returned lines; this getter fills no values
                // into it.
                MyArray.Add("MEM(" + Text + "_c,0x%04x,PM,9);");
                MyArray.Add("FLOAT gainhigh; ");
                MyArray.Add("FLOAT gainlow;");
                MyArray.Add("MOD(" + Text + ",14,pulse,0x%04x);");

                //low band section
                MyArray.Add("void main(void)");
                MyArray.Add("{");
                MyArray.Add("int i;");
                MyArray.Add("for(;;){");
                MyArray.Add("/*Idle until first block of data added to each of the low,mid & high buffers */;");
                // The emitted code spins until bits 0, 6 and 7 of pulse are all set.
                MyArray.Add("do{}while((pulse&((1<<0)|(1<<6)|(1<<7)))!=((1<<0)|(1<<6)|(1<<7)));");
                MyArray.Add("/*extend buffers */");
                MyArray.Add("xPtrl_d=(volatile FLOAT *) yl1line[0];");
                MyArray.Add("#pragma LOOP_UNROLL    ");
                // The loop bound is BlockSize - 1 at the time Code is read, so the emitted source
                // follows the current block size.
                MyArray.Add("for(i=0;i<" + (BlockSize - 1) + ";i++)    " + Text + "");
                MyArray.Add("    yl_bufovr[i] = *xPtrl_d++;");
                MyArray.Add("ybmidhi0_ss = ybmidhi0_c[ctr_l];   ");
                MyArray.Add("ybmidlo0_ss = ybmidlo0_c[ctr_l];  ");
                MyArray.Add("ab1low0_ss = ab1low0_c[ctr_l];  ");
                MyArray.Add("ybmidhif0_ss = ybmidhif0_c[ctr_l];   ");
                MyArray.Add(Text + "");
                MyArray.Add("yl_buf3 = ybmidhi0_ss.cf * yl_bufovr[2];");
                MyArray.Add("yl_buf2 = ybmidlo0_ss.cf * yl_bufovr[1];");
                MyArray.Add("yl_buf1 = ybmidlo0_ss.cf * yl_buf2 + ybmidlo0_d[0];");
                // NS is emitted as the negated block size.
                MyArray.Add("#define NS " + (-1 * BlockSize) + "");
                MyArray.Add("    ");
                MyArray.Add("ctr_l++;");
                // ctr_l wraps modulo cntlow, so the emitted code cycles through the low-band
                // section indices.
                MyArray.Add("ctr_l%=cntlow;");
                MyArray.Add("yl_bufovr[0]=yl_bufovr[1];     ");
                MyArray.Add("yl_bufovr[1]=yl_bufovr[2];     ");
                MyArray.Add("yl_bufovr[2]= Fin[i];   ");
                MyArray.Add("sigoutl[i] = (ybmidhif0_ss.cf * yl_bufovr[1] - ab2low0_ss.cf * yl_buf1 + ybmidlo0_d[0])*gainlow;    ");
                MyArray.Add("ybmidlo0_d[1] = ybmidhi0_ss.cf * yl_bufovr[1] - ab1low0_ss.cf * yl_buf2;");
                MyArray.Add("ybmidhif0_d[0] = ybmidhi0_ss.cf * yl_bufovr[0] - ab1low0_ss.cf * yl_buf3 + ybmidhif0_d[1];");
                MyArray.Add("ybmidhif0_d[1] = ybmidhi0_ss.cf * yl_bufovr[1];");
                MyArray.Add("ybmidlo0_d[0] = ybmidhi0_ss.cf * yl_bufovr[2] - ab1low0_ss.cf * yl_buf1 + ybmidlo0_d[1];");
                MyArray.Add(Text + "");
                MyArray.Add(Text + "");
                MyArray.Add("}");

                //mid band section
                MyArray.Add("void main(void)");
                MyArray.Add("{");
                MyArray.Add("int i;");
                MyArray.Add("for(;;){");
                MyArray.Add("/*Idle until first block of data added to each of the low,mid & high buffers */;");
                MyArray.Add("do{}while((pulse&((1<<0)|(1<<6)|(1<<7)))!=((1<<0)|(1<<6)|(1<<7)));");
                MyArray.Add("/*extend buffers */");
                MyArray.Add("xPtrl_d=(volatile FLOAT *) yl1line[0];");
                MyArray.Add("#pragma LOOP_UNROLL    ");
                MyArray.Add("for(i=0;i<" + (BlockSize - 1) + ";i++)    " + Text + "");
                MyArray.Add("    yl_bufovr[i] = *xPtrl_d++;");
                MyArray.Add("ybmidhi0_ss = ybmidhi0_c[ctr_l];   ");
                MyArray.Add("ybmidlo0_ss = ybmidlo0_c[ctr_l];  ");
                MyArray.Add("ab1low0_ss = ab1low0_c[ctr_l];  ");
                MyArray.Add("ybmidhif0_ss = ybmidhif0_c[ctr_l];   ");
                MyArray.Add(Text + "");
                MyArray.Add("yl_buf3 = ybmidhi0_ss.cf * yl_bufovr[2];");
                MyArray.Add("yl_buf2 = ybmidlo0_ss.cf * yl_bufovr[1];");
                MyArray.Add("yl_buf1 = ybmidlo0_ss.cf * yl_buf2 + ybmidlo0_d[0];");
                MyArray.Add("    ");

                //high band section
                MyArray.Add("ctr_l++;");
                MyArray.Add("ctr_l%=cntlow;");
                MyArray.Add("yl_bufovr[0]=yl_bufovr[1];     ");
                MyArray.Add("yl_bufovr[1]=yl_bufovr[2];     ");
                MyArray.Add("yl_bufovr[2]= Fin[i];   ");
                MyArray.Add("sigoutl[i] = (ybmidhif0_ss.cf * yl_bufovr[1] - ab2low0_ss.cf * yl_buf1 + ybmidlo0_d[0])*gainlow;    ");
                MyArray.Add("ybmidlo0_d[1] = ybmidhi0_ss.cf * yl_bufovr[1] - ab1low0_ss.cf * yl_buf2;");
                MyArray.Add("ybmidhif0_d[0] = ybmidhi0_ss.cf * yl_bufovr[0] - ab1low0_ss.cf * yl_buf3 + ybmidhif0_d[1];");
                MyArray.Add("ybmidhif0_d[1] = ybmidhi0_ss.cf * yl_bufovr[1];");
                MyArray.Add("ybmidlo0_d[0] = ybmidhi0_ss.cf * yl_bufovr[2] - ab1low0_ss.cf * yl_buf1 + ybmidlo0_d[1];");
                MyArray.Add(Text + "");
                MyArray.Add("}");
                MyArray.Add("}");
                MyArray.Add("//End:Xover3WayEPBlkAlg");

                // The caller gets a new list each time, so changes to it do not affect later
                // reads.
                return MyArray;
			}
		}
		#endregion

	}//end of blocked filtering
}
