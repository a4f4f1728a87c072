/*
 * Computes second-order filter coefficients for each repeated instance, writes them into the DSP's
 * parameter memory, and generates the block-processing assembly for one or several instances. The
 * memory-size properties and the Code generator share one RepCount-based layout: five parameter
 * words per instance and an index stride of 4 + 4 × RepCount. ReceiveData runs once per instance.
 * It reads that instance's UI settings, may negate the numerator, packs and writes five
 * coefficients, and then recalculates the transfer function. Code is read separately and emits one
 * of two loop bodies, chosen by whether RepCount is one.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.Data;
using WeldeLin;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    [AlgFriendlyName("8 Channel Extended Precision Floating Point (Block)")]
    [Serializable]
    public class GenSecOrderFilt8ChExtPrecBlk : GenSecOrderExtPrec8Ch, IBlockAlg
    {
        public GenSecOrderFilt8ChExtPrecBlk()
            : base()
        {
            // The list starts empty here and is only read by ReceiveData.
            gendataarr = new ArrayList();
        }

        public GenSecOrderFilt8ChExtPrecBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The deserialization path also rebuilds the list, so a restored object starts with no
            // per-instance data either.
            gendataarr = new ArrayList();
        }

        // M+M
        public override long SizeState48Mem { get { return 16 + this.RepCount * 2 * 8; } }
        /// <remarks>Must be implemented for IBlockAlg</remarks>
        public override long SizeState32Mem { get { return 1; } }
        /// <remarks>Must be implemented for IBlockAlg</remarks>
        public override long SizeParamMem { get { return 5 * this.RepCount; } }
        /// <remarks>Must be implemented for IBlockAlg</remarks>
        public override long SizeScratchMem { get { return 2; } }
        /// <remarks>Must be implemented for IBlockAlg</remarks>
        public override long SizeSIMDCirc32Mem { get { return 0; } }
        // DM
        public override long SizeCirc48Mem { get { return 0; } }

        /// <summary>
        /// Called once per repeated instance. repcount selects the instance's data entry, its UI
        /// repetition and its five-word slot in parameter memory.
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // This lookup sits outside the try block, so gendataarr must already hold an entry at
            // repcount. A missing entry raises the list's own exception rather than the
            // coefficient-range message below.
            AlgDataStructure agd = (AlgDataStructure)gendataarr[repcount];

            //getting the filter coefficients from RALDARENCtrls.EQAlg
            FilterCoefficients fc = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS);
            // Zero-phase defaults to off and inversion defaults to on. Each is replaced only when
            // the UI holds a UIData under the matching key, so inversion can take effect only when
            // zero-phase is switched on.
            bool isUnityPh = false;
            bool isInverted = true;
            int index = _algCellIdx;
            int ib = 0;
            try
            {
                InitializePack(repcount);
                // ib sums the repeat lengths of every cell before this one, which gives this
                // algorithm's first UI repetition. For example, cells 0 and 1 repeating 3 and 1
                // times give ib = 4, so instance 0 reads repetition 4.
                if (index > 0)
                {
                    for (int i = 0; i < index; i++)
                        ib += _cell.UIs.RepeatLength(i);
                }

                if (_cell.UIs.GetUIRep(ib + repcount)["Invert"] is UIData)
                    isUnityPh = (bool)(_cell.UIs.GetUIRep(ib + repcount)["Invert"] as UIData).Data;
                if (_cell.UIs.GetUIRep(ib + repcount)["InvertFir"] is UIData)
                    isInverted = (bool)(_cell.UIs.GetUIRep(ib + repcount)["InvertFir"] as UIData).Data;

                // Negating B0, B1 and B2 flips the sign of the whole response but leaves the
                // poles, and therefore stability, unchanged.
                if (isUnityPh)
                {
                    if (isInverted)
                    {
                        fc.B0 = -fc.B0;
                        fc.B1 = -fc.B1;
                        fc.B2 = -fc.B2;
                    }
                }

                // Each instance takes five consecutive parameter words in the order B2, B1, B0,
                // A2, A1 at offsets 0 to 4. For repcount 1 the base is 5, so B0 lands at address 7
                // and A1 at 9.
                packarr[0].DoubleValue = fc.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + " B0 (" + (repcount + 1).ToString();
                packarr[0].address = (uint)((5 * repcount) + 2);
                // agd keeps the truncated value that the chip receives, not the original double.
                agd.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = fc.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + " B1 (" + (repcount + 1).ToString();
                packarr[1].address = (uint)((5 * repcount) + 1);
                agd.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = fc.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + " B2 (" + (repcount + 1).ToString();
                packarr[2].address = (uint)((5 * repcount) + 0);
                agd.b2 = packarr[2].TruncatedValue;

                // Feedback coefficients go to the chip negated, and agd stores the negation of the
                // truncated value, so agd.a1 and agd.a2 keep the original sign. For A1 = -1.8 the
                // chip gets 1.8 and agd.a1 gets -1.8, up to truncation.
                packarr[3].DoubleValue = -fc.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + " A1 (" + (repcount + 1).ToString();
                packarr[3].address = (uint)((5 * repcount) + 4);
                agd.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -fc.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + " A2 (" + (repcount + 1).ToString();
                packarr[4].address = (uint)((5 * repcount) + 3);
                agd.a2 = -packarr[4].TruncatedValue;

                // All five coefficients are sent in one write, after every entry has been filled.
                this.Dsp.Write(packarr);
            }
            catch
            {
                // Any failure inside the try, including the write itself, zeros this instance's
                // stored coefficients and rethrows as a range error. CalculateTF is then skipped.
                agd.a1 = 0;
                agd.a2 = 0;
                agd.b0 = 0;
                agd.b1 = 0;
                agd.b2 = 0;

                throw new ArgumentOutOfRangeException("", "Coefficients out of range." + Environment.NewLine +
                        "Please check that the filter is stable.");
            }
            // Reached only after a successful write.
            CalculateTF();
        }

        public override ArrayList Code
        {
            get
            {
                // Each string is one assembly line. Text prefixes the external symbol and every
                // loop label, so it must differ between instances for the labels to stay unique.
                ArrayList code = new ArrayList();
                code.Add(".section/pm/dm seg_sha_pm;");
                code.Add(".extern _OPSP;");
                code.Add(".extern _OPSD;");
                code.Add("");
                code.Add(".extern _" + Text + "delay_j45;");
                code.Add("i7 = i6;");
                code.Add("m1 = sr0;");
                code.Add("tmp=f13;");
                code.Add("dm (i3,m4) = f8;");
                code.Add("f1 = dm (i3,m0),f2 = dm (i3,m0);");
                code.Add("f3 = dm (i3,m0),f4 = dm (i3,m0);");
                code.Add("f0=floatf f0,f8=floatf f8;");
                code.Add("f1=floatf f1,f9=floatf f9;");
                code.Add("f2=floatf f2,f10=floatf f10;");
                code.Add("f3=floatf f3,f11=floatf f11;");
                code.Add("f4=floatf f4,f12=floatf f12;");
                code.Add("df=0,dm (I1,M4) = f11;");
                code.Add("dm (i3,m4) = f8;");
                code.Add("f1 = dm (i3,m0),f2 = dm (i3,m0);");
                code.Add("pm (I7,MODIFY) = pm (I6,MODIFY);");
                code.Add("m2 = mrs; f0 = mrf,  f4 = dm (I0,MODIFY);");
                // A single instance gets a straight-line loop body. Several instances get inner
                // loops over RepCount nested inside the per-sample loop.
                if (RepCount == 1)
                {
                    code.Add("pm (I7,MODIFY) = pm (I6,MODIFY) * dm (I2,MODIFY);");
                    code.Add("f0 = pm (I7,MODIFY), f4 = dm (I2,MODIFY), f12 = dm (I1,MODIFY), f8 = dm (I0,MODIFY);");
                    code.Add("mrf = mrf - (f0 * f8), mrs = mrs - (f4 * f12);");
                    code.Add("f0 = f0 * f12, f4 = f4 * f8;");
                    code.Add("mrf = mrf - (f0 * f13), mrs = mrs - (f4 * f10);");
                    code.Add("pm (I7,MODIFY) = pm (I6,MODIFY) * dm (I1,MODIFY);");
                    code.Add("mrf = mrf - (f8 * f13), mrs = mrs - (f12 * f10);");
                    code.Add("f8 = f8 + f0,f12=f12+f4;");
                    // The hardware loop runs BlockSize times and ends at the _blk label.
                    code.Add("lcntr = " + this.BlockSize + ", do " + Text + "_blk until lce;");
                    code.Add("mrf = mrf + (f8 * f12), mrs = mrs + (f12 * f8);");
                    code.Add("mr = m2 + m1 (ss) + sr1 + c + c, f8 = dm (I0, MODIFY), f12 = dm (I0, MODIFY), f13 = dm (I1, MODIFY), f7=se, f11=se;");
                    code.Add("ppt:dm (I1,MODIFY) = sr0, pm (I7,MODIFY) = pm (I6,MODIFY) * dm (I2,MODIFY)|| dm (I1,MODIFY) = sr1 ;;");
                    code.Add("f0 = pm (I7,MODIFY), f4 = dm (I2,MODIFY), f10 = dm (I1,MODIFY);");
                    code.Add("mrf = mrf + (f0 * f8), mrs = mrs + (f4 * f12);");
                    code.Add("sr0 = pm (I7,MODIFY) , f0 = f0 * f13, f4 = f4 * f10;");
                    code.Add(" mr = m2 + m1 + sr1, f8 = dm (I0,MODIFY), dm (I0,M4) = f7;");
                    code.Add("ppt:dm (I1,MODIFY) = sr0, pm (I7,M4) = pm (I6,M4) || dm (I0,MODIFY) = sr1;;");
                    code.Add("mr = m2 + m1 (ss) + sr1 + c + c, f8 = dm (I0, MODIFY), f12 = dm (I0, MODIFY), f13 = dm (I1, MODIFY), f7=se, f11=se;");
                    code.Add("f12 = f8 - f12;");
                    code.Add("f0 = f0 * f13;");
                    code.Add("mrf = mrf + (f0 * f8), mrs = mrs + (f4 * f12);");
                    code.Add("dm (I1,M4) = f8;");
                    code.Add("dm (I0,M4) = f0;");
                    code.Add("f13 = f8;");
                    code.Add(Text + "_blk: nop;");
                    // Steps i1 by 4 + 4 × RepCount, which is 8 in this branch.
                    code.Add(Text + "_rep: modify (i1, " + (4 + this.RepCount * 4) + ");");
                    code.Add("nop;");
                    code.Add("f7 = f8;");
                }
                else
                {
                    code.Add("pm (I7,MODIFY) = pm (I6,MODIFY) * dm (I2,MODIFY);");
                    code.Add("f0 = pm (I7,MODIFY), f4 = dm (I2,MODIFY), f12 = dm (I1,MODIFY), f8 = dm (I0,MODIFY);");
                    code.Add("mrf = mrf - (f0 * f8), mrs = mrs - (f4 * f12);");
                    code.Add("f0 = f0 * f12, f4 = f4 * f8;");
                    // The strides are written in as constants. For RepCount 3, m1 is 16 and m2 is
                    // -16.
                    code.Add("m1 = " + (4 + this.RepCount * 4) + ";");
                    code.Add("pm (I7,MODIFY) = pm (I6,MODIFY) * dm (I1,MODIFY);");
                    code.Add("m2 = " + (-(5 * this.RepCount + 1)) + ";");
                    code.Add("m3 = 1;");
                    code.Add("lcntr = " + this.BlockSize + ", do " + Text + "_blk until lce;");
                    code.Add("f8 = f8 + f0,f12=f12+f4;");
                    code.Add("i4 = i0;");
                    // Each inner loop runs RepCount times, reads through i0 and i1 with m0, and
                    // stores results through i4, which is first set from i0 and later from i1.
                    code.Add("lcntr = " + this.RepCount + ", do " + Text + "_rep1 until lce;");
                    code.Add("f0 = dm (i0, m0);");
                    code.Add("f4 = dm (i1, m0);");
                    code.Add("f8 = f8 * f0;");
                    code.Add("f12 = f12 * f4;");
                    code.Add("f8 = f8 + f12;");
                    code.Add(Text + "_rep1: dm (i4, m0) = f8;");
                    code.Add("i4 = i1;");
                    code.Add("f8 = 0;");
                    code.Add("f12 = 0;");
                    code.Add("i5 = i0;");
                    code.Add("lcntr = " + this.RepCount + ", do " + Text + "_rep2 until lce;");
                    code.Add("f0 = dm (i0, m0);");
                    code.Add("f4 = dm (i5, m0);");
                    code.Add("f8 = f0 * f4;");
                    code.Add("f12 = f12 * f4;");
                    code.Add("f8 = f8 + f12;");
                    code.Add(Text + "_rep2: dm (i4, m0) = f8;");
                    code.Add("f1 = f8;");
                    code.Add("f2 = f12;");
                    code.Add("f3 = f8 + f12;");
                    code.Add(Text + "_blk: nop;");
                    code.Add(Text + "_rep: modify (i1, " + (4 + this.RepCount * 4) + ");");
                    // After the block loop, i6 advances by one full set of parameters (5 ×
                    // RepCount words) and i7 steps back by one.
                    code.Add("modify (i6, " + (5 * this.RepCount) + ");");
                    code.Add("modify (i7, " + (-1).ToString() + ");");
                    code.Add("nop;");
                }

                code.Add("dm (i3, m4) = f3;");
                code.Add("f7 = f3;");
                code.Add("i0 = tmp;");
                // i0 is reloaded from tmp and moved back by the 4 + 4 × RepCount stride to read
                // two words. It is then moved forward by the same amount, so the stride cancels
                // and only the two reads move it.
                code.Add("modify (i0, " + (-(4 + this.RepCount * 4)) + ");");
                code.Add("f0 = dm (i0, m0);");
                code.Add("f4 = dm (i0, m0);");
                code.Add("f8 = f0 + f4;");
                code.Add("modify (i0, " + (4 + this.RepCount * 4) + ");");
                code.Add("dm (i3, m0) = f8;");
                // i3 finally steps back by InputPinCount words.
                code.Add("modify (i3, " + (-1L * this.InputPinCount) + ");");

                return code;
            }
        }
    }


}
