/*
 * Models a three-input, three-output cascade of second-order sections for a SHARC-family
 * processor. Each repetition (band) gets an AlgDataStructure in gendataarr through
 * ReserveResources. ReceiveData fills that entry: it derives coefficients from the UI settings,
 * negates the numerator for inverted notches, writes five parameters to the processor and keeps
 * the truncated values the processor will actually use. CalculateTF multiplies every input pin's
 * frequency response by all stored sections and forwards each product to the matching output pin.
 * SetFS discards the cached z-term arrays so they are rebuilt, and Code emits the assembly text.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections;

using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.Data;

using RALDARENCtrls;
using WeldeLin;




namespace SharcPubLib{
    // ************************************************
    //  
    //                GenSecOrderExtPrec3Ch
    //  
    // ************************************************

    /// <summary>
    /// Description 3Ch x (2 Multadd3Chan + STAGEx3)
    /// </summary>
    [PinsAttribute(3,3)]
    [Serializable]
    [PinNameAtt(new string[] {"Ch1 Input","Ch2 Input","Ch3 Input"},new string[] {"Ch1 Output","Ch2 Output","Ch3 Output"})]
    [AlgFriendlyName("3 Channel Extended Precision Floating Point")]
    [TreeToolBoxAtt(@"Second Order.Extended Precision.3 Ch")]
    public class GenSecOrderExtPrec3Ch : BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
    {
        // Holds one section's coefficients as truncated by FloatPackage, so the plotted response
        // matches the written parameters; a1 and a2 keep the sign of the filter design, not the
        // negated sign sent to the processor.
        private class AlgDataStructure
        {
            public double a1 = 0;
            public double a2 = 0;
            public double b0 = 0;
            public double b1 = 0;
            public double b2 = 0;
        }

        // One AlgDataStructure per repetition, indexed by repcount in ReceiveData; every entry is
        // cascaded into each channel's response.
        ArrayList gendataarr;
        // Five parameter packages, rebuilt on each ReceiveData call, one per coefficient in b0,
        // b1, b2, a1, a2 order.
        FloatPackage[] packarr;


        // Per-channel response arrays; slot i starts as input pin i's response and ends as the one
        // sent to output pin i + 3.
        ComplexArr[] data;
        // z^-1 and z^-2 evaluated on the pins' frequency grid, plus a working array; built lazily
        // from the first non-null input and cleared by SetFS.
        ComplexArr zminusone;
        ComplexArr zminustwo;
        ComplexArr result;
        
        #region ISharcDSP Memebers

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

        // Five parameter words per repetition, matching the addresses 5*repcount through
        // 5*repcount+4 written in ReceiveData; three bands take 15 words.
        public override long SizeParamMem
        {
            get
            {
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

        // Adds six words per repetition to the nine delay-line words; two bands give 9 + 12 = 21.
        public override long SizeCirc48Mem
        {
            get
            {
                return 9 + RepCount * 6;            // 9 is for delay line
            }
        }

        public override long SizeScratchMem
        {
            get
            {
                return 3;
            }
        }

        #endregion


        // Both constructors, including the deserializing one, start with an empty section list;
        // entries appear only through ReserveResources.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GenSecOrderExtPrec3Ch()
            : base(){
            gendataarr = new ArrayList();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GenSecOrderExtPrec3Ch(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            gendataarr = new ArrayList();
        }

        // Appends one empty section per reservation; its index becomes the repcount later passed
        // to ReceiveData, so reservation order must match repetition order. The argument is not
        // used and the call always returns true.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure s = new AlgDataStructure();
            gendataarr.Add(s);
            return true;
        }

        // Drops the most recently reserved section, undoing ReserveResources in last-in first-out
        // order; on an empty list RemoveAt(-1) throws ArgumentOutOfRangeException.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }

        // Creates fresh packages bound to this algorithm and Dsp for the given repetition; names,
        // modes and addresses are filled in by ReceiveData.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void InitializePack(int rep)
        {
            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[3] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[4] = new FloatPackage(this, Dsp, "", rep, "");
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Requires ReserveResources to have been called at least repcount + 1 times, otherwise
            // the index throws.
            AlgDataStructure s = (AlgDataStructure)gendataarr[repcount];

            //extract filter coefficients
            FilterCoefficients cf = (FilterCoefficients)(EQAlg.GetCoef(rarr, FS));

            #region Inverting Members

            // Defaults are no notch and invert on, so a notch is inverted unless its UI entry says
            // otherwise.
            bool Notch = false;
            bool Invert = true;
            int off = _algCellIdx;
            int add = 0;

            try
            {
                InitializePack(repcount);

                // The UI repetition list is flat across all cells, so this cell's offset is the
                // sum of the repeat lengths of the cells before it; if cells 0 and 1 have 2 and 3
                // repetitions and this is cell 2, add = 5 and band 1 reads UI entry 6.
                if (off > 0) for (int j = 0; j < off; j++) add += _cell.UIs.RepeatLength(j);

                // Each flag is read only when the UI entry holds UIData; otherwise its default
                // stays.
                if (_cell.UIs.GetUIRep(add + repcount)["Invert"] is UIData) Notch = (bool)(_cell.UIs.GetUIRep(add + repcount)["Invert"] as UIData).Data;
                if (_cell.UIs.GetUIRep(add + repcount)["Invert"] is UIData) Invert = (bool)(_cell.UIs.GetUIRep(add + repcount)["Invert"] as UIData).Data;

                // Negating only the numerator flips the notch's output polarity without moving its
                // poles; the truncated values are stored after this step, so the plotted response
                // includes the inversion.
                if (Notch)
                {
                    if (Invert)
                    {
                        cf.B0 = -cf.B0;
                        cf.B1 = -cf.B1;
                        cf.B2 = -cf.B2;
                    }
                }

                #endregion

                // Word addresses are 5*repcount + 0..4, so band 0 uses 0 to 4 and band 2 uses 10
                // to 14; parameter names use the 1-based band number.
                packarr[0].DoubleValue = cf.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + "_b0_" + (repcount + 1).ToString();
                packarr[0].address = (uint)(5 * repcount);
                s.b0 = packarr[0].TruncatedValue; // extract truncated coeff


                packarr[1].DoubleValue = cf.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + "_b1_" + (repcount + 1).ToString();
                packarr[1].address = (uint)(5 * repcount + 1);
                s.b1 = packarr[1].TruncatedValue; // extract truncated coeff

                packarr[2].DoubleValue = cf.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + "_b2_" + (repcount + 1).ToString();
                packarr[2].address = (uint)(5 * repcount + 2);
                s.b2 = packarr[2].TruncatedValue; // extract truncated coeff

                // The processor receives the feedback coefficients negated, while s.a1 and s.a2
                // negate the truncated value back so CalculateTF sees the design's sign; A1 = -1.8
                // is written as 1.8 and stored as -1.8 after truncation.
                packarr[3].DoubleValue = -cf.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + "_a1_" + (repcount + 1).ToString();
                packarr[3].address = (uint)(5 * repcount + 3);
                s.a1 = -packarr[3].TruncatedValue; // extract truncated coeff

                packarr[4].DoubleValue = -cf.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + "_a2_" + (repcount + 1).ToString();
                packarr[4].address = (uint)(5 * repcount + 4);
                s.a2 = -packarr[4].TruncatedValue; // extract truncated coeff

                // All five packages are sent to the processor in a single write.
                Dsp.Write((Package[])packarr);
            }
            catch
            {
                // On any failure the section is reset to zeros and the error is rethrown as
                // ArgumentOutOfRangeException, so CalculateTF is not reached.
                s.a1 = 0;
                s.a2 = 0;
                s.b0 = 0;
                s.b1 = 0;
                s.b2 = 0;
                throw new System.ArgumentOutOfRangeException("", "An error occured creating the filter. Check your filter configuration.\nIt has been reset to default values!");
            }

            // Recomputes responses after every coefficient change so all output pins reflect the
            // new section.
            CalculateTF();
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            //////////////////////////////////////////////////
            //Calculating Transfer Function
            //////////////////////////////////////////////////
            data = new ComplexArr[3];

            // Pins 0 to 2 are inputs and 3 to 5 outputs; a channel whose input has no response is
            // skipped and its output is not updated. Otherwise the product is stored on output pin
            // i + 3 and pushed to the connected pin.
            for (int i = 0; i < 3; i++)
            {
                data[i] = ((BasePin)this.Pins[i]).TFarr;
                if (((BasePin)this.Pins[i]).TFarr != null)
                {
                    // The z-term arrays are built once from the first available input's grid and
                    // reused for all channels and later calls until SetFS clears them.
                    if (zminusone == null || zminustwo == null || result == null)
                    {
                        zminusone = new ComplexArr(data[i].WArr, (double)-1);
                        zminustwo = new ComplexArr(data[i].WArr, (double)-2);
                        result = new ComplexArr(data[i].WArr);
                    }
                    // Multiplies in every section in list order, so with two bands the output is
                    // input × H1 × H2.
                    for (int j = 0; j < gendataarr.Count; j++)
                    {
                        data[i] = data[i] * result.Polinomial(((AlgDataStructure)gendataarr[j]).a1, ((AlgDataStructure)gendataarr[j]).a2, ((AlgDataStructure)gendataarr[j]).b0, ((AlgDataStructure)gendataarr[j]).b1, ((AlgDataStructure)gendataarr[j]).b2, zminusone, zminustwo);
                    }

                    ((BasePin)this.Pins[i + 3]).TFarr = data[i];
                    ((BasePin)(this.Pins[i + 3])).SendToOpposedPin();
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            // Clears the cached arrays after the base update so the next CalculateTF rebuilds them
            // on the current grid.
            bool retBool = base.SetFS();
            this.zminusone = null;
            this.zminustwo = null;
            this.result = null;
            return retBool;
        }


        #region ISharcDSP Members

        public override ArrayList Code
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();

                int portctr = 0;
                bool first = true;

                // With a single repetition the property emits a data block, the delay buffer and a
                // call into the shared routine, then returns early.
                if (RepCount == 1)
                {
                    list.Add(".const coef_databuf[18]={");
                    // The first input pin emits one zero entry and each later input emits two, the
                    // second tagged with a zDelay counter starting at 0.
                    for (int i = 0; i < PinCount; i++)
                    {
                        if (((BasePin)this.Pins[i]).Direction == BasePin.PinDirection.Input)
                        {
                            if (first)
                            {
                                list.Add("0 /*[" + ((BasePin)this.Pins[i]).Name + "]*/");
                                first = false;
                            }
                            else
                            {
                                list.Add("," + "0 /*[" + ((BasePin)this.Pins[i]).Name + "]*/");
                                list.Add("," + "0, // zDelay" + portctr++.ToString());
                            }
                        }
                    }
                    list.Add("};");

                    list.Add(".global " + Text + ";");
                    // Nine-word circular delay buffer, three entries per channel, matching the 9
                    // in SizeCirc48Mem, followed by two pointers into the coefficient block.
                    list.Add(@".var/circ _zDelay_buf[9] = {");
                    list.Add("Env_8P1, Env_8P2, Env_8P3,");
                    list.Add("Env_8P1, Env_8P2, Env_8P3,");
                    list.Add("Env_8P1, Env_8P2, Env_8P3,");
                    list.Add("_coef_databuf,");
                    list.Add("_coef_databuf + 18};");

                    list.Add("");

                    list.Add("//This is just the processing code.");
                    list.Add(Text + ":");
                    list.Add("I0=1;				// Pin Rep, Band");
                    list.Add("M5=2;	    	        // Block,Pin,Band");
                    list.Add("CALL $RALDAREN_ESTD_FP; RTS;		// call algorithm");
                    return list;
                }

                // With several repetitions the lines are emitted in a fixed sequence that mixes
                // pin-dependent entries, register setup and the repetition count.
                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)this.Pins[i]).Direction == BasePin.PinDirection.Input)
                    {
                        if (first)
                        {
                            list.Add("i4=_zDelay_buf + " + portctr + "*3;	    // " + ((BasePin)this.Pins[i]).Name + "]*/");
                            first = false;
                        }
                        else
                        {
                            list.Add("," + "0 /*[" + ((BasePin)this.Pins[i]).Name + "]*/");
                            list.Add("," + "0, // zDelay" + portctr++.ToString());
                        }
                    }
                }
                list.Add(".const coef_databuf[18]={");
                list.Add("A0=5;				        // Num Biquads");
                // Emits the negated parameter word count; three bands give -15.
                list.Add((-5 * this.RepCount).ToString());
                list.Add(".global " + Text);
                list.Add("mr=dm(_zDelay_buf + 0);");
                list.Add(" m6= dm(_zDelay_buf + 1);");
                list.Add(" l5=dm(_zDelay_buf + 2);");
                list.Add(this.RepCount.ToString() + Text);
                list.Add("	b2=3;");
                list.Add("	l1=2;");
                list.Add("Env_8P1, Env_8P2, Env_8P3,");
                list.Add(" i5=dm(_zDelay_buf + 7);");
                list.Add(Text + "_isr:");
                list.Add("// Input and Ouput pins");
                list.Add("nop;");
                list.Add(Text);
                list.Add("I0=1;				// Pin Rep, Band");
                list.Add("M5=2;	    	        // Block,Pin,Band");
                // The coefficient buffer length is five words per repetition, the same count as
                // SizeParamMem.
                list.Add(" L0=_coef_databuf + " + 5 * this.RepCount + ";		// set coeff buffer size");
                return list;
            }
        }
        #endregion
    }
}
