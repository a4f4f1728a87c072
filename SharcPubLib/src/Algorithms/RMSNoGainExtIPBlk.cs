/*
 * Builds, on each read of Code, a fresh list of DSP assembly lines for a block-processing RMS
 * detector with external input and no post gain. All behaviour beyond construction lives in that
 * getter. Inherited values shape the text: RepCount sizes the O2 buffer and one loop, BlockSize
 * drives loop counts and the M12 modifiers, logcoeffs.Length sets an inner loop and the M5
 * strides, TableSize sets L5 and PinCount sets M6. Text prefixes every label, and ISharc46xDSP
 * targets get extra NOP lines.
 */
using System;
using Analog.BaseLib.Algorithm;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;

namespace SharcPubLib
{

    [Serializable()]
    [AlgFriendlyName("RMS N-Channel Ext Input (No Post Gain - Block)")]
    public class RMSNoGainExtIPBlk : RMSNoGainExtIP, IBlockAlg
    {
        public RMSNoGainExtIPBlk()
            : base()
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable attribute; it only forwards to the
        /// base, so this class adds no serialized state of its own.
        /// </summary>
        public RMSNoGainExtIPBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();
                code.Add(".section/pm	seg_pmda;");
                // Reserves two words for each RepCount, so RepCount = 4 emits .var O2[8];.
                code.Add(".var	O2" + "[" + 2 * this.RepCount + "];"); // P and diff
                code.Add(".endseg;");
                code.Add(".section/pm	seg_pmco;");
                code.Add("nop;");
                code.Add(".align 256;");
                code.Add(".section/pm	seg_pmco2;");
                code.Add("I4 = I6-1;");
                code.Add("I13 = I4;");
                code.Add("I12 = I4;");
                // Loop counts are fixed when the listing is generated; with BlockSize = 64 this
                // loop runs 63 times and M12 is later set to -64.
                code.Add("CNTR = " + (BlockSize - 1) + ", DO " + Text + "_last UNTIL CE;");
                code.Add("R0 = DM(I12, M12);");
                code.Add("M12 = 1;");
                code.Add(Text + "_last: RX0 = R0;");
                code.Add("R5 = DM(I0, M0);");
                code.Add("M5 = 15;");
                code.Add("R0 = DM(I0, M0);");
                code.Add("M12 = " + (-1 * BlockSize) + ";");
                code.Add("R1 = R0 + R0;");
                code.Add("NOP;");
                // Processors implementing ISharc46xDSP get one extra NOP here and another at the
                // end; other targets get the same listing without them.
                if ((Dsp is ISharc46xDSP))
                {
                    code.Add("NOP;");
                }
                code.Add("R0 = R1" + " * " + "R5;");
                code.Add("DM(I0, 1) = R0;");
                code.Add("R1 = R1 + R1;");
                code.Add("I4 = I6;");
                code.Add("L5 = 0;");
                // Integer division halves BlockSize, so 64 gives 32 iterations and an odd 65 also
                // gives 32.
                code.Add("CNTR = " + (BlockSize / 2) + ", DO " + Text + "_last1 UNTIL CE;");
                code.Add("R8 = DM(I4,M6);");
                code.Add("I8 = I4;");
                code.Add("R0=DM(I8, M5);");
                code.Add("R8 = R8 + R0 ,  R13 = DM(I4,M6);");
                code.Add("MRF = 0;");
                code.Add("MRB = 0;");
                // The inner loop runs once per log coefficient. The M5 values set inside and after
                // the outer loop are minus and plus that count plus one, so 5 coefficients give M5
                // = -6 and then M5 = 6.
                code.Add("CNTR =" + logcoeffs.Length + ", DO " + Text + "_last2 UNTIL CE;");
                code.Add("R0 = R13 - MR1  , MDW = DM(I0,M5);");
                code.Add(Text + "_last2: NOP;");
                code.Add("MX0 = DM(I5,M5);");
                code.Add("R13 = abs R0;");
                code.Add("MR0 = 0x7fffff;");
                code.Add("I13 = ar;");
                code.Add("IF FC M_TX2 = PASS M_RX2;");
                code.Add("MX1=0x1ECC;");
                code.Add("M5 = " + (-1 * (logcoeffs.Length + 1)) + ";");
                code.Add(Text + "_last1: NOP;");
                code.Add("MR0 = MR1 " + "+ SR1;");
                code.Add("M5 = " + (logcoeffs.Length + 1) + ";");

                code.Add("M12 = " + (-1 * BlockSize) + ";");
                code.Add("MR1 = MR0" + " * MX1, MX0 = DM(I5,M5);");
                code.Add("MY1 = 0x13010B;");
                code.Add("MYF = 0xBD33F0;");
                // Runs once per sample, so BlockSize = 64 emits CNTR = 64.
                code.Add("CNTR = " + BlockSize + ", DO " + Text + "_last3 UNTIL CE;");
                code.Add("MR = MY0 * MR1 (MLF);");   //(Y by X)
                code.Add("MR = MR + MY1 * MR0 (MLF);");
                code.Add("MR = MR - MR2 * MYF(SSFR);");
                code.Add("DM(I13,M5) = MR0;");
                code.Add("DM(I5,M5) = MR0;");
                code.Add("I0 = I4;");
                code.Add("DM(I0, 1)  =   0;");
                code.Add("M5 = -1;");
                code.Add("MR0 = DM(I0, M5);");
                code.Add("MR1 = DM(I4, M6);");
                code.Add("MR = MR0 * MR1 (SSF);");
                code.Add("DM(I4, M5) = MR1;");
                code.Add("R0 = MR1;");
                code.Add("DM(I0, M5) = R0;");
                code.Add(Text + "_last3: NOP;");
                code.Add("I0 = O2" + ";");
                code.Add("L0 = 0;");
                // L5 was zeroed earlier and now takes TableSize, giving I5 a circular range of
                // that length.
                code.Add("L5 = " + TableSize + ";");
                code.Add("M12 = " + (-1 * BlockSize) + ";");
                code.Add("R0 = 0;");
                code.Add("R1 = R0 + R0;");
                // Runs once per RepCount; the loop ends at the Text_O2Reset label emitted further
                // down.
                code.Add("CNTR = " + this.RepCount + ", DO " + Text + "_O2Reset UNTIL CE;");
                code.Add(".section/pm	seg_pmco;");
                code.Add("nop;");
                code.Add(".align 256;");
                code.Add(".section/pm	seg_pmda;");
                code.Add("nop;");
                code.Add(".endseg;");
                code.Add("I9 = O1;");
                code.Add("DM(I9, 1)  =   0;");
                // One zero is stored before this loop and one on each pass, so BlockSize = 64
                // clears 1 + 31 = 32 words starting at O1.
                code.Add("CNTR = " + (BlockSize / 2 - 1) + ", DO " + Text + "_O1Reset UNTIL CE;");
                code.Add("MR0 = 0;");
                code.Add("DM(I9, 1)  =   0;");
                code.Add(Text + "_O1Reset: NOP;");
                code.Add("I0 = I9;");
                code.Add("R8 = 0;");
                code.Add(Text + "_O2Reset: M12 = " + (-1 * BlockSize) + ";");
                code.Add("MR0 = MR1 " + "+ SR1;");
                // M6 becomes the negative pin count, for example -3 for three pins.
                code.Add("M6 = " + (-1 * PinCount) + ";");
                if ((Dsp is ISharc46xDSP))
                {
                    code.Add("NOP;");
                }
                return code;
            }
        }

        #endregion
    }
}
