/*
 * Implements the block-processing variant of an eight-channel second-order filter on top of
 * GenSecOrderFilt8Ch. ReceiveData turns one repeat's UI settings into biquad coefficients,
 * optionally negates the numerator, packs five values per channel and writes them to the
 * processor. It also records the truncated coefficients in that channel's AlgDataStructure and
 * then recomputes the transfer function. SizeState32Mem and the Code property both scale with
 * RepCount, and the generated assembly rewinds the state pointer by the same amount that
 * SizeState32Mem reserves when more than one repeat is used.
 */
using System;
using System.Runtime.Serialization;
using BaseLib = Analog.BaseLib;
using System.Collections;
using System.Drawing;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    // 8 channel second order filter operating on blocks

    [Serializable, AlgFriendlyName("8 Channel Single Precision Floating Point (Block)")]
    public class GenSecOrderFilt8ChBlk:GenSecOrderFilt8Ch, IBlockAlg
    {
        /// <summary>
        /// Sets the fixed parameter memory use and the smallest allowed block size, and creates an
        /// empty gendataarr that ReceiveData later indexes by repeat number.
        /// </summary>
        public GenSecOrderFilt8ChBlk()

        {
            this.MemoryInfo.Memory32Used = 1;                      //  Parameters

            //Give minimal block size 1

            this.BlockSize = 1;

            // ReceiveData casts gendataarr[repcount] directly, so an entry must exist for every
            // repeat before coefficients arrive.
            gendataarr = new System.Collections.ArrayList();
         
        }

        /// <summary>
        /// Runs after the base class restores its serialized state, then applies the same fixed
        /// settings as the default constructor.
        /// </summary>
        public GenSecOrderFilt8ChBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)

        {

            this.MemoryInfo.Memory32Used = 1;                      //  Parameters

            //Give minimal block size 1

            this.BlockSize = 1;

            // gendataarr is recreated here as an empty list rather than restored from the stream.
            gendataarr = new System.Collections.ArrayList();
           
        }

        /// <summary>
        /// A single repeat uses a fixed 40 words of state; otherwise the size grows by 16 words per
        /// repeat, so RepCount 8 gives 17 + 128 = 145.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {
                if (this.RepCount == 1)
                     return 40;

                return 17 + this.RepCount * 16;
                
            }
        }

        /// <summary>
        /// Reports that this block uses no SIMD circular 32-bit memory.
        /// </summary>
        public override long SizeSIMDCirc32Mem
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Computes and writes the coefficients for the single channel selected by repcount, which
        /// also picks the matching UI repeat and data structure.
        /// </summary>
        public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
        {
            AlgDataStructure dstruct = (AlgDataStructure)gendataarr[repcount];

            // Coefficients come from the UI data in rarr and the block's sample rate FS.
            WeldeLin.FilterCoefficients coef = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS);

            // Flips the polarity of the filter. It is a hack and has been done because there are no other
            // repeat UI elements, and we need to individually flip only one filter in the graph.

            bool FlipAllCh = false;         // Flip All channels

            // Defaults to true, but no flip happens unless Invert is also found and set, because
            // FlipAllCh starts false.
            bool FlipFilterPol = true;      // Flip filter polarity

            // FilterIdx becomes the sum of the repeat lengths of all UI groups before this cell's
            // group, so FilterIdx + repcount addresses this channel's repeat. For example, groups
            // of length 3 and 8 before index 2 give FilterIdx 11, and repcount 2 reads repeat 13.
            int BlockInfoIdx = _algCellIdx;     // Index having Cell information

            int FilterIdx=0;

            try
            {
                // Prepares packarr for this repeat; it must run before the five entries below are
                // filled.
                InitializePack(repcount);

                // Calculate FilterIdx that points to the block containing the Flip Filter Polarity Information
                if(BlockInfoIdx>0)
                    for (int k = 0; k < BlockInfoIdx; k++)
                        FilterIdx += _cell.UIs.RepeatLength(k);

                // The type check keeps a missing or differently typed entry from being cast, so
                // the default value stays in effect.
                if (_cell.UIs.GetUIRep(FilterIdx + repcount)["Invert"] is Analog.Data.UIData)
                {
                    FlipAllCh   = (bool)(((Analog.Data.UIData)_cell.UIs.GetUIRep(FilterIdx + repcount)["Invert"]).Data);
                }
                if (_cell.UIs.GetUIRep(FilterIdx + repcount)["FlipFiltPol"] is Analog.Data.UIData)
                {
                    FlipFilterPol = (bool)(((Analog.Data.UIData)_cell.UIs.GetUIRep(FilterIdx + repcount)["FlipFiltPol"]).Data);
                }
                // Negating all three numerator terms inverts the output sign and leaves the poles
                // unchanged.
                if (FlipAllCh == true)
                    if (FlipFilterPol == true)
                    {
                        coef.B0 = -coef.B0;
                        coef.B1 = -coef.B1;
                        coef.B2 = -coef.B2;
                    }

                // Each channel owns five consecutive words starting at 5 * repcount, stored in the
                // order B2, B1, B0, -A2, -A1. For repcount 1 they occupy addresses 5 to 9, and B0
                // lands at 7.
                this.packarr[0].DoubleValue = coef.B0;
                this.packarr[0].mode = 1;
                this.packarr[0].parameterName = this.Text + "_LCoefAdd0ch"+(repcount+1).ToString();
                this.packarr[0].address = (uint)(5*repcount+2);
                dstruct.b0 = this.packarr[0].TruncatedValue;

                this.packarr[1].DoubleValue = coef.B1;
                this.packarr[1].mode = 1;
                this.packarr[1].parameterName = this.Text +"_LCoefAdd1ch"+(repcount+1).ToString();
                this.packarr[1].address = (uint)(5*repcount+1);
                dstruct.b1 = this.packarr[1].TruncatedValue;

                this.packarr[2].DoubleValue = coef.B2;
                this.packarr[2].mode = 1;
                this.packarr[2].parameterName = this.Text +"_LCoefAdd2ch"+(repcount+1).ToString();
                this.packarr[2].address = (uint)(5*repcount);
                dstruct.b2 = this.packarr[2].TruncatedValue;

                // The feedback terms are written negated. The stored value is negated back, so
                // dstruct keeps A1 and A2 with their computed sign but carries the truncated
                // precision the processor actually uses.
                this.packarr[3].DoubleValue = -coef.A1;
                this.packarr[3].mode = 1;
                this.packarr[3].parameterName = this.Text +"_LCoefAdd3ch"+(repcount+1).ToString();
                this.packarr[3].address = (uint)(5*repcount+4);
                dstruct.a1 = -this.packarr[3].TruncatedValue;

                this.packarr[4].DoubleValue = -coef.A2;
                this.packarr[4].mode = 1;
                this.packarr[4].parameterName = this.Text +"_LCoefAdd4ch"+(repcount+1).ToString();
                this.packarr[4].address = (uint)(5*repcount+3);
                dstruct.a2 = -this.packarr[4].TruncatedValue;

                // All five packed values go to the processor in one call after every entry is set.
                this.Dsp.Write(packarr);
            }
            catch
            {
                // On any failure the channel's recorded coefficients are zeroed, so a partial
                // write never leaves stale values in dstruct. The error is then rethrown as a
                // single exception type.
                dstruct.a1=0.0;
                dstruct.a2=0.0;
                dstruct.b0=0.0;
                dstruct.b1=0.0;
                dstruct.b2=0.0;
                throw new System.ArgumentOutOfRangeException("","Error while writing to the block") ;
            }

            // Runs only after a successful write, because the catch block always throws.
            CalculateTF();
        }

        /// <summary>
        /// Builds the block's assembly as a list of text lines. The shared preamble and kernel loop
        /// come first, then one of two bodies chosen by RepCount, then a common tail.
        /// </summary>
        public override System.Collections.ArrayList Code
        {
            get
            {
                System.Collections.ArrayList templist  = new System.Collections.ArrayList();

                // The cache reset line is emitted only when there are several repeats.
                if(RepCount!=1)
                    templist.Add(" reset cache; ");
                templist.Add(@"y13=dm(0,i10), y11=PM(0,i8);  ");
                templist.Add(@"cntr=3, do kernel unt ce;");
                templist.Add("r0=dm(_"+this.Text+@"_Buf);  ");
                templist.Add("r10=dm(_BlockSize),r11=pm(_BlockSize);");
                templist.Add("r2=r10+r10;  ");
                templist.Add("y11=(r11+r11)-2; ");
                templist.Add("lcntr=r2,do forever (lcntr)  ");
                templist.Add("y10=r0, y9=r4;");
                templist.Add("y8=r10,y0=y0-1;");
                templist.Add("do kernel unt ce; ");
                templist.Add("f7=dm(i6,m6), f3=pm(i12,m12); ");
                templist.Add("f6=dm(i6,m6), f2=pm(i12,m12); ");
                templist.Add("r0=r0+y8, r4=r4+y11;  ");
                templist.Add("modify(i6,-1),modify(i12,-2); ");
                templist.Add("f15=r7*f7, f11=r3*f3; ");
                templist.Add("lcntr=r2,do forever (lcntr)  ");
                templist.Add("y10=r0, y9=r4;");
                templist.Add("f15=f15+f11;  ");
                templist.Add("f11=pm(i14,m14); ");

                // The single-repeat body uses fixed pointer offsets, while the other branch
                // computes its offsets from RepCount.
                if (RepCount == 1)
                {
                    templist.Add("f15=f15+f11; ");
                    templist.Add("dm(i2,m2)=f15; ");
                    templist.Add("pm(i10,m10)=f15;  ");
                    templist.Add("f6=r3*f7, f11=r6*f2;  ");
                    templist.Add("modify(i10,-1);   ");
                    templist.Add("f2=f6+f11,f11=pm(i10,m10);   ");
                    // Integer division halves the block size, so a block size of 64 gives a loop
                    // count of 32.
                    templist.Add("lcntr=" + (this.BlockSize / 2).ToString() + ",do rst_st_loop_" + this.Text + " (lcntr);");
                    templist.Add("f2=f2+f11;   ");
                    templist.Add("dm(i6,m6)=f2;  ");
                    templist.Add("pm(i12,m12)=f2;");
                    templist.Add("modify(i2,1);  ");
                    templist.Add("f6=r11*f13;  ");
                    templist.Add("modify(i10,2);");
                    templist.Add("f6=pm(i10,m14),f7=dm(i2,m2) ");
                    templist.Add("f14=r11*f6, f11=r2*f6;  ");
                    templist.Add("f14=f14+f11; ");
                    templist.Add("r8=dm(i10,m10);  ");
                    templist.Add("f7=r11*f7, f11=r2*f8+f14;	  ");
                    templist.Add("f6=r11*f13;  ");
                    templist.Add("dm(i6,m6)=f8;  ");
                    templist.Add("pm(i8,m14)=f8, f7=f7+f11;  ");
                    templist.Add("dm(i2,m6)=f7; ");
                    templist.Add("yi=b0.x0 ");
                    templist.Add("f7=dm(i6,m6), f6=f1;   ");
                    templist.Add("r2=3; ");
                    templist.Add("pm(i8,m14)=f7,NOP;");
                    templist.Add("r6=dm(i6,m6),dm(i2,m2)=r8;  ");
                    // Labels are prefixed with the block's Text, which ties them to this block's
                    // name in the assembled program.
                    templist.Add(this.Text + "_started:");
                    templist.Add("modify(i12,-1),f7=dm(i6,m6); ");
                    templist.Add("pm(i12,m14)=f7, f7=f6+f9; ");
                    templist.Add("f8=f5+f10; ");
                    templist.Add("dm(i0,m6)=f7;");
                    templist.Add("m9=r1; ");
                    templist.Add("modify(i4,m9), modify(i8,m9), modify(i6,m9); ");
                    templist.Add("NOP;");
                    templist.Add("kernel: NOP; ");
                    templist.Add("idle;");
                    templist.Add(this.Text + "_start_started:");
                    templist.Add("r0=0;               ");
                    templist.Add("dm(i2,m2)=r0;  ");
                    templist.Add("m9=r14;  ");
                    // Moves i4 back by one word per input pin.
                    templist.Add("modify(i4," + (-1 * this.InputPinCount).ToString() + ");");
                }
                else
                {
                    // Steps i10 back over five coefficient words per repeat plus one, so RepCount
                    // 8 gives -41.
                    templist.Add("modify(i10," + (-(5 * this.RepCount + 1)).ToString() + ");  ");
                    templist.Add("r14=mr1;  ");
                    templist.Add("f15=f15+f11; ");
                    templist.Add("dm(i2,m2)=f15; ");
                    templist.Add("pm(i10,m10)=f15;  ");
                    templist.Add("r2=(r10+r10)-3;       ");
                    // The offset is four words per repeat plus four, so RepCount 8 gives 36. The
                    // same amount is used again for i12 and i6 further down.
                    templist.Add("modify(i14," + (4 + this.RepCount * 4).ToString() + ");  ");
                    templist.Add("do kernel until ce;    ");
                    templist.Add("lcntr=" + (this.BlockSize / 2).ToString() + ",do rst_st_loop_" + this.Text + " (lcntr);");
                    templist.Add("f2=f2+f11;   ");
                    templist.Add("dm(i6,m6)=f2;  ");
                    templist.Add("pm(i12,m12)=f2;");
                    templist.Add("modify(i2,1);  ");
                    templist.Add("f7=dm(i6,m6), f3=pm(i12,m12);  ");
                    templist.Add("lcntr=" + this.RepCount.ToString() + ",do rst_st_loop_" + this.Text + " (lcntr);  ");
                    templist.Add("modify(i6,-1),modify(i12,-2);  ");
                    templist.Add("modify(i10,2);");
                    templist.Add("f15=r7*f7, f11=r3*f3;   ");
                    templist.Add("f15=f15+f11;    ");
                    templist.Add("f7=dm(i6,m6), f2=pm(i12,m12);  ");
                    templist.Add(this.Text + "_rst_st_loop: dm(i2,m2)=r0;  ");
                    templist.Add("f6=r6*f7, f11=r2*f2;    ");
                    templist.Add("modify(i2,1);  ");
                    templist.Add("f7=dm(i6,m6), f3=pm(i12,m12);  ");
                    templist.Add("lcntr=" + this.RepCount.ToString() + ",do rst_st_loop_" + this.Text + " (lcntr);   ");
                    templist.Add("modify(i6,-1),modify(i12,-2);  ");
                    templist.Add("dm(i6,m6)=f8;  ");
                    templist.Add("f6=f6+f11;    ");
                    templist.Add("f15=f15+f11;    ");
                    templist.Add("f7=dm(i6,m6), f2=pm(i12,m12);  ");
                    templist.Add(this.Text + "_rst_st_loop2: dm(i0,m1)=r6, r7=dm(i2,m2);  ");
                    templist.Add("f11=pm(i14,m14);   ");
                    templist.Add("pm(i12,m12)=f2;");
                    templist.Add("dm(i2,m2)=f15;");
                    templist.Add(this.Text + "_started:");
                    templist.Add(this.Text + "_next: modify(i12," + (4 + this.RepCount * 4).ToString() + ");");
                    templist.Add("r0=0;               ");
                    templist.Add("modify(i6," + (-(4 + this.RepCount * 4)).ToString() + ");");
                    templist.Add("f11=pm(i10,m10);    ");
                    templist.Add("pm(i10,m10)=f15; ");
                    templist.Add("f14=f11+f6;      ");
                    templist.Add("modify(i6," + (4 + this.RepCount * 4).ToString() + ");");
                    templist.Add("modify(i8," + (5 * this.RepCount).ToString() + ");");
                    // Rewinds i2 by exactly the state size reported by SizeState32Mem for more
                    // than one repeat, so the two must change together.
                    templist.Add("modify(i2," + (-(17 + this.RepCount * 16)).ToString() + "); NOP;");
                    templist.Add("dm(i2,m2)=r0;  ");
                    templist.Add("modify(i4," + (-1 * this.InputPinCount).ToString() + ");");
                }

                // Both branches end with the same NOP and idle lines.
                templist.Add("NOP;   ");
                templist.Add("idle;    ");
                return templist;
            }
        }
    }
}
