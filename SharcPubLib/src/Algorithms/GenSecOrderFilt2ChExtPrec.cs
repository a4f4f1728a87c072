/*
 * Turns equalizer settings into two-channel second-order coefficients, keeps one coefficient
 * record per reserved repetition, writes each repetition's five values to the DSP and emits the
 * block's code text. ReserveResources must add a record before ReceiveData can fill the record at
 * index repcount. ReceiveData then calls CalculateTF, which multiplies each input pin's response
 * by every stored section and passes the result on from the output pins. SetFS clears the cached
 * delay arrays so the next response calculation rebuilds them. The memory-size properties and the
 * Code text both scale with RepCount.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.Data;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;
using RALDARENCtrls;
using WeldeLin;

namespace SharcPubLib
{
    /// <summary>
    /// Generic Second Order Section Filter
    /// </summary>
    [Serializable]
    [AlgFriendlyName("2 Channel Extended Precision Floating Point")]
    [PinsAttribute(2,2)]
    [PinNameAtt(new String[] { "Ch1 Input", "Ch2 Input"}, new String[] { "Ch1 Output","Ch2 Output" })]
    [TreeToolBoxAtt(@"Second Order.Extended Precision.2 Ch")]
    public class GenSecOrderFilt2ChExtPrec : BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
    {
        #region Fields
        /// <summary>
        /// Coefficients of one filter section
        /// </summary>
        protected class AlgDataStructure
        {
            /// <summary>
            /// Each field holds the value read back from its package's TruncatedValue, so the
            /// computed response uses the precision that was written rather than the exact design
            /// value.
            /// </summary>
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;
            public AlgDataStructure()
            {
            }
        }

        // Holds one AlgDataStructure per reserved repetition, indexed by repcount; CalculateTF
        // cascades every entry in list order.
        protected ArrayList gendataarr;
        // Rebuilt on each ReceiveData call, with entries in the order b0, b1, b2, a1, a2 to match
        // the offsets 0 to 4 inside each repetition's five-word block.
        protected FloatPackage[] packarr;

        /// <summary>
        /// Per-channel transfer functions.
        /// </summary>
        ComplexArr[] data;
        // These are built from the first non-null input response and reused until SetFS sets them
        // back to null.
        ComplexArr zminusone;
        ComplexArr zminustwo;
        ComplexArr result;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// constructor
        /// </summary>
        public GenSecOrderFilt2ChExtPrec() : base()
        {
            // Starts empty, so ReceiveData needs a matching ReserveResources call first or the
            // index lookup throws.
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Load from serialized data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GenSecOrderFilt2ChExtPrec(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The coefficient list is not read from the serialized data, so a loaded block starts
            // with no sections until resources are reserved again.
            gendataarr = new ArrayList();
        }

        #endregion Constructors

        #region Overrides
        public override long SizeState32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                // Five parameter words per repetition, one per coefficient; for example, RepCount
                // 3 gives 15 words at addresses 0 to 14.
                return 5 * RepCount;
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                // Six words plus four per repetition; for example, RepCount 2 gives 14.
                return 6 + RepCount * 4;
            }
        }

        public override long SizeScratchMem
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Reserving memory resources
        /// </summary>
        /// <param name="b">unused</param>
        /// <returns>True</returns>
        public override bool ReserveResources(int b)
        {
            // The new record's position in the list becomes the repcount that ReceiveData later
            // uses to fill it.
            AlgDataStructure ads = new AlgDataStructure();
            gendataarr.Add(ads);
            return true;
        }

        /// <summary>
        /// Returning resources
        /// </summary>
        public override void ReturnResources()
        {
            // Drops only the most recent record, so reserve and return calls must pair in last-in,
            // first-out order.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }

        // Creates the five coefficient packages for repetition rep.
        protected void InitializePack(int rep)
        {
            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, Dsp, "", rep, "b0");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "b1");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "b2");
            packarr[3] = new FloatPackage(this, Dsp, "", rep, "a1");
            packarr[4] = new FloatPackage(this, Dsp, "", rep, "a2");
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // The reserved record for this repetition receives the truncated coefficients.
            AlgDataStructure ds = (AlgDataStructure)gendataarr[repcount];

            FilterCoefficients fCoef = EQAlg.GetCoef(rarr, FS);
            // With these defaults, a UI entry that sets Invert but has no Flip entry still
            // negates the numerator.
            bool profInv = false;
            bool profInvFlip = true;
            int tempCellIdx = this._algCellIdx;
            int addupRepLength = 0;
            try
            {
                InitializePack(repcount);

                // GetUIRep has to be relative to the first cell of this algo, so add up
                // the repeat lengths of all the cells before it.
                if (tempCellIdx > 0)
                {
                    for (int tCellIdxPrev = 0; tCellIdxPrev < tempCellIdx; tCellIdxPrev++)
                    {
                        // Example: at cell index 2 with earlier repeat lengths of 3 and 1,
                        // addupRepLength is 4, so repcount 1 reads UI entry 5.
                        addupRepLength += _cell.UIs.RepeatLength(tCellIdxPrev);
                    }
                }
                // The keys are used with their trailing space; a value that is not UIData leaves
                // the default in place.
                if (_cell.UIs.GetUIRep(addupRepLength + repcount)["Invert"] is UIData)
                    profInv = (bool)((UIData)_cell.UIs.GetUIRep(addupRepLength + repcount)["Invert"]).Data;
                if (_cell.UIs.GetUIRep(addupRepLength + repcount)["Flip "] is UIData)
                    profInvFlip = (bool)((UIData)_cell.UIs.GetUIRep(addupRepLength + repcount)["Flip "]).Data;

                // Negating only b0, b1 and b2 multiplies the section's response by -1, and this
                // happens only when both flags are true.
                if (profInv)
                {
                    if (profInvFlip)
                    {
                        fCoef.B0 = -fCoef.B0;
                        fCoef.B1 = -fCoef.B1;
                        fCoef.B2 = -fCoef.B2;
                    }
                }

                // Every coefficient is written to address 5*repcount plus its offset, and its name
                // ends in the 1-based repetition number.
                packarr[0].DoubleValue = fCoef.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = this.Text + ".b0" + (repcount + 1);
                packarr[0].address = (uint)(5 * repcount);
                ds.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = fCoef.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = this.Text + ".b1" + (repcount + 1);
                packarr[1].address = (uint)(5 * repcount + 1);
                ds.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = fCoef.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = this.Text + ".b2" + (repcount + 1);
                packarr[2].address = (uint)(5 * repcount + 2);
                ds.b2 = packarr[2].TruncatedValue;

                // The feedback terms are written negated, and the negation is undone when they are
                // stored; for example, A1 = -1.8 is written as 1.8 and kept as about -1.8, so
                // Polinomial gets the sign that GetCoef produced.
                packarr[3].DoubleValue = -fCoef.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = this.Text + ".a1" + (repcount + 1);
                packarr[3].address = (uint)(5 * repcount + 3);
                ds.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -fCoef.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = this.Text + ".a2" + (repcount + 1);
                packarr[4].address = (uint)(5 * repcount + 4);
                ds.a2 = -packarr[4].TruncatedValue;

                // All five packages go to the DSP in one call, and only after every stored value
                // has been set.
                Dsp.Write(packarr);
            }
            catch
            {
                // Any failure in the UI lookup, the casts or the write zeroes this section and is
                // rethrown as ArgumentOutOfRangeException, so CalculateTF is skipped and the
                // output pins keep their earlier response.
                ds.a1 = 0;
                ds.a2 = 0;
                ds.b0 = 0;
                ds.b1 = 0;
                ds.b2 = 0;
                throw new ArgumentOutOfRangeException("","Coef. Generation");
            }
            // Recomputes both channels so that the outputs reflect the newly stored section.
            CalculateTF();
        }

        /// <summary>
        /// Calculates and stores (as per-pin property) the transfer function (response)
        /// </summary>
        public override void CalculateTF()
        {
            // Pins 0 and 1 are the inputs and pins 2 and 3 the outputs, so output ch+2 receives
            // channel ch.
            data = new ComplexArr[2];

            for (int ch = 0; ch < 2; ch++)
            {
                data[ch] = ((BasePin)Pins[ch]).TFarr;
                // When an input has no response, that channel is skipped and its output pin is
                // left unchanged.
                if (((BasePin)Pins[ch]).TFarr != null)
                {
                    if (zminusone == null ||
                        zminustwo == null ||
                        result == null)
                    {
                        // The two delay arrays are made from the input's WArr with orders -1 and
                        // -2; they feed every Polinomial call below.
                        zminusone = new ComplexArr(data[ch].WArr, -1);
                        zminustwo = new ComplexArr(data[ch].WArr, -2);
                        result = new ComplexArr(data[ch].WArr);
                    }
                    // The product over all reserved sections forms the cascade response; with no
                    // sections, the input response passes through unchanged.
                    for (int r = 0; r < gendataarr.Count; r++)
                    {
                        data[ch] *= result.Polinomial(((AlgDataStructure)gendataarr[r]).a1, ((AlgDataStructure)gendataarr[r]).a2, ((AlgDataStructure)gendataarr[r]).b0, ((AlgDataStructure)gendataarr[r]).b1, ((AlgDataStructure)gendataarr[r]).b2, zminusone, zminustwo);
                    }

                    ((BasePin)Pins[ch + 2]).TFarr = data[ch];
                    ((BasePin)Pins[ch + 2]).SendToOpposedPin();
                }
            }
        }

        public override bool SetFS()
        {
            // The base call runs first, and then the cached arrays are cleared so the next
            // CalculateTF rebuilds them.
            bool r = base.SetFS();
            zminusone = null;
            zminustwo = null;
            result = null;
            return r;
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList code;
                int paramNum;
                bool firstPin;

                code = new ArrayList();
                paramNum = 0;

                // code BEGIN
                firstPin = true;
                // A single repetition emits a fixed block without the loop; multiple repetitions
                // take the looped form further down.
                if (RepCount == 1)
                {
                    code.Add(".begin");
                    // This loop should write to every input pin's declaration
                    for (int p = 0; p < PinCount; p++)
                    {
                        if ((this.Pins[p] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            // The first input pin gets only a declaration line, and each later
                            // input adds a reserve line with paramNum counting from 0; two inputs
                            // give "Ch1 Input, data;", "Ch2 Input, data;" and "reserve:: (0);".
                            if (firstPin)
                            {
                                code.Add("\t" + (Pins[p] as BasePin).Name + ", data;");
                                firstPin = false;
                            }
                            else
                            {
                                code.Add("\t" + (Pins[p] as BasePin).Name + ", data;");
                                code.Add("\treserve:: (" + paramNum++ + ");");
                            }
                        }
                    }
                    code.Add("\tprocess;");
                    code.Add("\treceive( " + Text + " );");
                    code.Add("\trequest;");
                    code.Add("\tdouble double b0, a1, b1, a2, b2, y, y1, y2;");
                    code.Add("\t");
                    code.Add("\txmod2 = xmod2+1;");
                    code.Add("\tpmod2 = pmod2+1;");
                    code.Add("\tseed_delay_pfp [y2, y1] = b2, a2 = y;");
                    code.Add("\tdelay_step_xf;");
                    code.Add("\thigh_prec_push;");
                    // The block's Text becomes the label just before exit.
                    code.Add(Text + ":");
                    code.Add("\texit;");
                    code.Add(".end;");
                    code.Add("\trts;");
                    return code;
                }

                // This loop should write to every input pin's declaration
                for (int p = 0; p < PinCount; p++)
                {
                    if ((this.Pins[p] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        if (firstPin)
                        {
                            code.Add("\t" + (Pins[p] as BasePin).Name + ", data;");
                            firstPin = false;
                        }
                        else
                        {
                            code.Add("\t" + (Pins[p] as BasePin).Name + ", data;");
                            code.Add("\treserve:: (" + paramNum++ + ");");
                        }
                    }
                }

                code.Add(".begin");
                code.Add(".begin initcirc;");
                // The reserve size is minus five words per repetition, and the closing .param line
                // gives the positive size; for example, RepCount 3 gives -15 and 15, matching
                // SizeParamMem.
                code.Add("\treserve:: (" + (-5 * RepCount) + ");");
                code.Add("\treceive( " + Text + " );");
                code.Add("\t.reserve sample = _sharc46x.process_count;");
                code.Add("\tregister my_coefs = dmods1, y1, y0, ysave;");
                code.Add("\t\tmy_coefs = pmods1;");
                // The loop count is RepCount, one pass per reserved section.
                code.Add("\tloop:: " + RepCount + " repeat " + Text + ";");
                code.Add("\t\tyMOD2 = ysave;");
                code.Add("\t\tpmod2 = pmod2+1;");
                code.Add("\txmod2 = xmod2+1;");
                code.Add("\tif (_sharc46x.process_count <= 0) jump nextloopstart;");
                code.Add(Text + " rcv;");
                code.Add("\t\tf12 = f12 xor f12;");
                code.Add("\t\tdsf;");
                code.Add(Text + " end;");
                code.Add("\texit;");
                code.Add(".end;");
                code.Add("\t.param " + (5 * RepCount) + ";");
                return code;
            }
        }
        #endregion Overrides
    }
}
