/*
 * Turns the user's second-order filter settings for one repetition into five coefficients, can
 * negate the numerator to invert the phase, and writes the coefficients to parameter memory. It
 * also copies the truncated values into that repetition's data record and then recomputes the
 * transfer function. Each repetition owns five consecutive state words, which is what the
 * memory-size properties report; no circular buffers are requested. The Code property builds the
 * block's assembly text as a list of lines and adds a repetition loop only when there is more than
 * one repetition. ReceiveData expects gendataarr to hold a record at the repetition index, and it
 * fills packarr after calling InitializePack.
 */
using System;
using System.Collections;
using Analog.Data;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using WeldeLin;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
namespace SharcPubLib
{
    /// <summary>
    /// 2nd Order Biquad
    /// </summary>
    [Serializable()]


    [AlgFriendlyName("1 Channel Single Precision Floating Point (Block)")]
    public class GenSecOrderFiltBlk : GenSecOrderFilt, IBlockAlg
    {
        #region Constructors

        /// <summary>
        /// Starts with an empty gendataarr; ReceiveData casts gendataarr[repcount], so a record for
        /// each repetition must be added before coefficients arrive.
        /// </summary>
        public GenSecOrderFiltBlk()
            : base()
        {
            gendataarr = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GenSecOrderFiltBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The deserialization path also starts with an empty gendataarr; no per-repetition
            // records are restored here.
            gendataarr = new System.Collections.ArrayList();
        }
        #endregion Constructors

        public override long SizeState32Mem
        {
            get
            {
                // One word per coefficient for each repetition, so RepCount 3 gives 15 words,
                // covering the addresses 0 to 14 that ReceiveData writes.
                return RepCount * 5;
            }
        }
        /// <summary>
        /// zero circular buffer size (32-bit words)
        /// </summary>
        public override long SizeSIMDCirc32Mem
        {
            get
            {
                return 0;
            }
        }
        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // On the SIGMA300 version the whole update is skipped, so nothing is written and the
            // transfer function is not recomputed.
            if (Sharc.Version != SharcVersion.SIGMA300)
            {
                GenSecOrderFilt.AlgDataStructure ads = ((GenSecOrderFilt.AlgDataStructure)gendataarr[repcount]);
                WeldeLin.FilterCoefficients fc = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);
                bool Phase = false;
                bool Pole = true;
                // uiOffset adds up the repeat lengths of all cells before _algCellIdx, so
                // uiOffset + repcount finds this repetition in the shared UI list; for example,
                // earlier cells repeating 2 and 3 times with repcount 1 give index 6.
                int cellIdx = _algCellIdx;
                int uiOffset = 0;
                try
                {
                InitializePack(repcount);
                if (cellIdx > 0)
                {
                    for (int ii = 0; ii < cellIdx; ii++)
                    {
                        uiOffset = uiOffset + _cell.UIs.RepeatLength(ii);
                    }
                }
                // Each setting is read only when its entry is UIData; otherwise Phase stays false
                // and Pole stays true.
                if (_cell.UIs.GetUIRep(uiOffset + repcount)["Invert"] is Analog.Data.UIData)
                {
                    Phase = (bool)((Analog.Data.UIData)(_cell.UIs.GetUIRep(uiOffset + repcount)["Invert"])).Data;
                }
                if (_cell.UIs.GetUIRep(uiOffset + repcount)["Invert Pole"] is Analog.Data.UIData)
                {
                    Pole = (bool)((Analog.Data.UIData)(_cell.UIs.GetUIRep(uiOffset + repcount)["Invert Pole"])).Data;
                }
                // The numerator is negated only when both flags are true; because Pole defaults to
                // true, Invert alone is enough unless an Invert Pole entry is false.
                // Negating b0, b1 and b2 flips the output sign and leaves the magnitude response
                // unchanged.
                if (Phase)
                {
                    if (Pole)
                    {
                        fc.B0 = -fc.B0;
                        fc.B1 = -fc.B1;
                        fc.B2 = -fc.B2;
                    }
                }

                    // Each repetition's base address is 5 * repcount, with b2 at the base, b1 at
                    // +1, b0 at +2, a2 at +3 and a1 at +4; for repcount 2 that puts b2 at 10, b0
                    // at 12 and a1 at 14. ads keeps the truncated value, so the transfer function
                    // matches what the chip holds.
                    packarr[0].DoubleValue = fc.B0;
                    packarr[0].mode = 1;
                    packarr[0].parameterName = this.Text + "_b0_" + (repcount + 1).ToString();
                    packarr[0].address = (UInt32)(5 * repcount + 2);
                    ads.b0 = packarr[0].TruncatedValue;


                    packarr[1].DoubleValue = fc.B1;
                    packarr[1].mode = 1;
                    packarr[1].parameterName = this.Text + "_b1_" + (repcount + 1).ToString();
                    packarr[1].address = (UInt32)(5 * repcount + 1);
                    ads.b1 = packarr[1].TruncatedValue;

                    packarr[2].DoubleValue = fc.B2;
                    packarr[2].mode = 1;
                    packarr[2].parameterName = this.Text + "_b2_" + (repcount + 1).ToString();
                    packarr[2].address = (UInt32)(5 * repcount);
                    ads.b2 = packarr[2].TruncatedValue;

                    // The feedback coefficients are stored negated in memory, and ads.a1 negates
                    // the truncated value back, so the record keeps the sign convention of fc.
                    packarr[3].DoubleValue = -fc.A1;
                    packarr[3].mode = 1;
                    packarr[3].parameterName = this.Text + "_a1_" + (repcount + 1).ToString();
                    packarr[3].address = (UInt32)(5 * repcount + 4);
                    ads.a1 = -packarr[3].TruncatedValue;


                    packarr[4].DoubleValue = -fc.A2;
                    packarr[4].mode = 1;
                    packarr[4].parameterName = this.Text + "_a2_" + (repcount + 1).ToString();
                    packarr[4].address = (UInt32)(5 * repcount + 3);
                    ads.a2 = -packarr[4].TruncatedValue;

                    // All five packed coefficients go to the DSP in a single call.
                    Dsp.Write(packarr);
                }
                catch
                {
                    // Any exception inside the try, including a failed UI cast, clears the record
                    // and is rethrown as an address overflow, and CalculateTF is then skipped.
                    ads.a1 = 0;
                    ads.a2 = 0;
                    ads.b0 = 0;
                    ads.b1 = 0;
                    ads.b2 = 0;
                    throw new System.ArgumentOutOfRangeException("", "Dest Address overflow");
                }
                // Runs only after a successful write and uses the truncated coefficients stored in
                // ads.
                CalculateTF();
            }
        }

        /// <summary>
        /// Returns the block's assembly source, one list entry per emitted line.
        /// </summary>
        public override System.Collections.ArrayList Code
        {
            get
            {
                System.Collections.ArrayList textcode = null;
                if (Analog.Licensing.SVBChecker.HasExpired)
                {
                }
                else
                {
                    textcode = new System.Collections.ArrayList();
                    textcode.Add(".SEGMENT/PM seg_pmcode;");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");

                    // The repetition loop is emitted only when RepCount is not 1; RepCount 4 sets
                    // CNTR=4.
                    if (this.RepCount != 1)
                        textcode.Add("\tCNTR=" + this.RepCount + "; do " + this.Text + ".init_loop until ce;");

                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    textcode.Add("");
                    // The counter is BlockSize - 1, so a block size of 64 gives CNTR=63.
                    textcode.Add("\tCNTR=" + (this.BlockSize - 1) + "; do " + this.Text);
                    textcode.Add("");
                    textcode.Add("");
                }
                textcode.Add(".SEGMENT/PM seg_pmcode;");
                textcode.Add("\n");
                // The init routine's label is built from the block's Text, so each block instance
                // gets its own label.
                textcode.Add(this.Text + ".init:");
                textcode.Add("\nI2=Pmem(1);");
                textcode.Add("\nL2=0;\n");
                textcode.Add("\nrf=0;\n");
                textcode.Add("\n\nJUMP(pc,4) (LA);\n");
                textcode.Add("\n\tena ar_sat;   /* enable saturation because ADAU pn fraction text format */");
                textcode.Add("\n\trts;\n");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");
                textcode.Add("");

                if (this.RepCount != 1)
                {
                    // Emitted only for multiple repetitions, as the negated blockSize, so 64
                    // becomes "-64".
                    textcode.Add((-1 * blockSize).ToString());
                    textcode.Add("");
                }
                textcode.Add("");
                // The listing ends with the block's Text.
                textcode.Add(this.Text);
            return textcode;
            }
        }

    }
}
