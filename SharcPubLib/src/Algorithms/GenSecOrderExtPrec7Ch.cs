/*
 * Implements a seven-channel cascade of second-order sections, where each repetition holds one
 * section's five coefficients. ReserveResources and ReturnResources grow and shrink a list of
 * per-repetition coefficient records. ReceiveData turns the equalizer settings for one repetition
 * into coefficients and negates the numerator when crossover and phase are set. It then writes
 * five floating-point packages to the processor and keeps the truncated values for CalculateTF,
 * which multiplies each connected input's response by every stored section and passes the product
 * to the matching output. SetFS drops the cached delay-term arrays, and Code emits declaration
 * text, shorter when there is one repetition.
 */
using System;

using System.Runtime.Serialization;
using System.Collections;

using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for GenSecOrderExtPrec7Ch.
	/// </summary>
	[
	Serializable,
	AlgFriendlyName("7 Channel Extended Precision Floating Point"),
    Pins(7, 7),
    PinNameAtt(
    new string[] { "Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input", "Ch5 Input", "Ch6 Input", "Ch7 Input" },
    new string[] { "Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output", "Ch5 Output", "Ch6 Output", "Ch7 Output" }),
    TreeToolBoxAtt("Second Order.Extended Precision.7 Ch")
    ]
	public class GenSecOrderExtPrec7Ch :
        BaseSharcAlgorithm,
        RALDARENCtrls.IEQ,
        ISharcDSP,
        ISharc46xDSP
	{
        // One AlgDataStructure per reserved repetition, indexed by repcount in ReceiveData;
        // CalculateTF walks every entry in list order.
        private ArrayList gendataarr;

        // Rebuilt on every ReceiveData call; slots 0 to 4 hold b0, b1, b2, a1, a2 in the same
        // order as their parameter addresses.
        private FloatPackage[] packarr;

        ComplexArr[] data;

        // Built lazily from the first connected pin's frequency grid and reused for every later
        // pin and call until SetFS clears them.
        ComplexArr zminusone;
        ComplexArr zminustwo;
        ComplexArr result;

        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            // Five parameter words per repetition, matching the addresses 5 * repcount + 0..4; for
            // example, three repetitions need 15.
            get { return 5 * RepCount; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            // For example, RepCount 2 gives 3 * 7 + 2 * 7 * 2 = 21 + 28 = 49.
            get { return 3 * 7 + RepCount * 7 * 2; }
        }

        public override long SizeScratchMem
        {
            get { return 7L; }
        }

        public GenSecOrderExtPrec7Ch()
            : base()
		{
            gendataarr = new ArrayList();
		}

        // The coefficient list is not restored from the stream and starts empty, so
        // ReserveResources must run again before ReceiveData indexes into it.
        public GenSecOrderExtPrec7Ch(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
            gendataarr = new ArrayList();
        }

        // The argument is ignored; each call appends a record whose coefficients are all zero
        // until ReceiveData fills it.
        public override bool ReserveResources(int b)
        {
            AlgDataStructure algdata = new AlgDataStructure();
            gendataarr.Add(algdata);

            return true;
        }

        public override void ReturnResources()
        {
            // Removes the most recently reserved record; on an empty list RemoveAt throws
            // ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }

        private void InitializePack(int rep)
        {
            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, base.Dsp, "", rep, "b0");
            packarr[1] = new FloatPackage(this, base.Dsp, "", rep, "b1");
            packarr[2] = new FloatPackage(this, base.Dsp, "", rep, "b2");
            packarr[3] = new FloatPackage(this, base.Dsp, "", rep, "a1");
            packarr[4] = new FloatPackage(this, base.Dsp, "", rep, "a2");
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // These two lines run outside the try block, so a repcount with no reserved record, or
            // a failure in GetCoef, propagates without the zeroing and message below.
            AlgDataStructure algdata = (AlgDataStructure)gendataarr[repcount];
            WeldeLin.FilterCoefficients coef = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

            bool bXOverOnOff = false;
            bool bPhasePolarity = true;

            // j becomes the offset of this cell's first UI repetition, the sum of the repeat
            // lengths of all cells before _algCellIdx. For example, earlier lengths 2 and 3 give j
            // = 5, so repcount 1 reads UI repetition 6.
            int cellIdx = _algCellIdx;
            int j = 0;

            try
            {
                InitializePack(repcount);

                if (cellIdx > 0)
                {
                    for (int i = 0; i < cellIdx; i++)
                    {
                        j = j + _cell.UIs.RepeatLength(i);
                    }
                }

                // Entries that are missing or not UIData keep the defaults: crossover off and
                // phase true.
                if (_cell.UIs.GetUIRep(j + repcount)["Invert"] is Analog.Data.UIData)
                {
                    bXOverOnOff = (bool)(_cell.UIs.GetUIRep(j + repcount)["Invert"] as Analog.Data.UIData).Data;
                }

                if (_cell.UIs.GetUIRep(j + repcount)["Phase"] is Analog.Data.UIData)
                {
                    bPhasePolarity = (bool)(_cell.UIs.GetUIRep(j + repcount)["Phase"] as Analog.Data.UIData).Data;
                }

                // The numerator is negated only when crossover is on and the phase flag is true,
                // which flips the sign of the whole response. With crossover off, the phase flag
                // has no effect.
                if (bXOverOnOff) 
                {
                    if (bPhasePolarity)
                    {
                        coef.B0 = -coef.B0;
                        coef.B1 = -coef.B1;
                        coef.B2 = -coef.B2;
                    }
                }

                // Every package gets the same parameter name; the address is 5 * repcount + slot,
                // so repcount 2 places b0 at 10 and a2 at 14.
                packarr[0].DoubleValue = coef.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + " " + "reg " + (repcount + 1).ToString();
                packarr[0].address = (uint)(5 * repcount + 0);
                // The truncated value is stored rather than coef.B0, so the computed response
                // reflects the precision actually sent.
                algdata.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = coef.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + " " + "reg " + (repcount + 1).ToString();
                packarr[1].address = (uint)(5 * repcount + 1);
                algdata.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = coef.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + " " + "reg " + (repcount + 1).ToString();
                packarr[2].address = (uint)(5 * repcount + 2);
                algdata.b2 = packarr[2].TruncatedValue;

                // The feedback terms are written negated and then negated back, so algdata keeps
                // the sign convention of coef after truncation. For example, A1 = -1.8 writes 1.8,
                // which truncates to T and is stored as -T.
                packarr[3].DoubleValue = -coef.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + " " + "reg " + (repcount + 1).ToString();
                packarr[3].address = (uint)(5 * repcount + 3);
                algdata.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -coef.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + " " + "reg " + (repcount + 1).ToString();
                packarr[4].address = (uint)(5 * repcount + 4);
                algdata.a2 = -packarr[4].TruncatedValue;

                // All five packages are written in one call, after every value and address is set.
                Dsp.Write(packarr);
            }
            catch
            {
                // Any failure inside the try block zeroes this repetition's record and rethrows as
                // ArgumentOutOfRangeException with the EqNotValid message, discarding the original
                // exception. CalculateTF is then not reached.
                algdata.a1 = 0;
                algdata.a2 = 0;
                algdata.b0 = 0;
                algdata.b1 = 0;
                algdata.b2 = 0;

                throw (new ArgumentOutOfRangeException("", PeregrineWrapper.Instance.GetResString("EqNotValid")));
            }

            // Runs after every successful update and recombines all records, not only the one just
            // changed.
            CalculateTF();
        }

        public override void CalculateTF()
        {
            // Pins 0 to 6 are the inputs and pins k + 7 the outputs. An input whose response is
            // null is skipped, and its output is left unchanged.
            data = new ComplexArr[7];
            for (int k = 0; k < 7; k++)
            {
                data[k] = ((Analog.BaseLib.Pin.BasePin)Pins[k]).TFarr;
                if (((Analog.BaseLib.Pin.BasePin)Pins[k]).TFarr != null)
                {
                    if (zminusone == null || zminustwo == null || result == null)
                    {
                        zminusone = new ComplexArr(((Analog.BaseLib.Pin.BasePin)Pins[k]).TFarr.WArr, -1.0);
                        zminustwo = new ComplexArr(((Analog.BaseLib.Pin.BasePin)Pins[k]).TFarr.WArr, -2.0);
                        result = new ComplexArr(((Analog.BaseLib.Pin.BasePin)Pins[k]).TFarr.WArr);
                    }
                    // Multiplies by each repetition's section response in turn, so the output is
                    // the product of all sections on the cached frequency grid.
                    for (int i = 0; i < gendataarr.Count; i++) data[k] *= result.Polinomial(((AlgDataStructure)gendataarr[i]).a1, ((AlgDataStructure)gendataarr[i]).a2, ((AlgDataStructure)gendataarr[i]).b0, ((AlgDataStructure)gendataarr[i]).b1, ((AlgDataStructure)gendataarr[i]).b2, zminusone, zminustwo);
                    ((Analog.BaseLib.Pin.BasePin)Pins[k + 7]).TFarr = data[k];
                    ((Analog.BaseLib.Pin.BasePin)Pins[k + 7]).SendToOpposedPin();
                }
            }
        }

        public override bool SetFS()
        {
            // Base handling runs first; clearing the caches makes the next CalculateTF rebuild
            // them.
            bool ret = base.SetFS();
            zminusone = null;
            zminustwo = null;
            result = null;
            return ret;
        }

        public override ArrayList Code
        {
            get
            {
                // Returns one of two declaration layouts, chosen by RepCount.
                ArrayList arr = new ArrayList();
                int count = 0;
                bool first = true;

                // With a single repetition, only the input list, a circular-buffer block with a
                // placeholder length and a code segment line are emitted, and the method returns
                // early.
                if (RepCount == 1)
                {
                    arr.Add("");

                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                        {
                            // The first input gets the Input header and no index line. Later
                            // inputs get an indented name plus an index line numbered from 0, so
                            // the second input is input0.
                            if (first)
                            {
                                arr.Add("Input\t" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                                first = false;
                            }
                            else
                            {
                                arr.Add("\t" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                                arr.Add("<input" + count++ + ".pin .circ49e>;");
                            }
                        }
                    }
 
                    arr.Add("# = 7 * 1(channel count) + 7 * RepCount * 2");

                    arr.Add("CIRC\t" + Text + "_circ" + ":" + "cirbuf32" + " {");
                    arr.Add("\tlength = #;");
                    arr.Add("\tvariables =");
                    arr.Add("\t};");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");

                    arr.Add(Text + "_code" + " .segment/dm seg_pmco;");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    return arr;
                }

                count = 0;

                for (int i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        if (first)
                        {
                            arr.Add("Input\t" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                            first = false;
                        }
                        else
                        {
                            arr.Add("\t" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                            arr.Add("<input" + count++ + ".pin .circ49e>;");
                        }
                    }
                }

                arr.Add("");
                arr.Add("Parameter\t" + "bank" + ";");
                // The size is written negated, for example -20 for RepCount 4.
                arr.Add("<" + "_reg" + ".param .data" + " " + (-5 * this.RepCount).ToString() + ">;");

                arr.Add("CIRC\t" + Text + "_in" + ":" + "cirbuf49e" + " {");
                arr.Add("	length = #;");
                arr.Add("	variables =");
                arr.Add("  };");
                arr.Add("\n#define NO_COEFFICIENTS_" + this.RepCount.ToString() + "\t\t(" + Text + ")\n");
                arr.Add("");
                arr.Add("");
                arr.Add("");
                arr.Add("");

                arr.Add(Text + "_Init0" + " = PM(I6,M0);");
                arr.Add("");
                arr.Add("");
                arr.Add(Text + "_Init1" + " = M1;");
                arr.Add("");
                arr.Add("");
                // Emits the literal text with the product filled in, for example "# = 15 + 7 * 2;"
                // for RepCount 3.
                arr.Add("# = " + (5 * this.RepCount).ToString() + " + 7 * 2;");
                return arr;
            }
        }

        // Holds one section's coefficients as doubles, with a1 and a2 in the same sign convention
        // as the computed coefficients. All five are zero until ReceiveData succeeds, and again
        // after it fails.
        private class AlgDataStructure
        {
            public double a1 = 0;
            public double a2 = 0;
            public double b0 = 0;
            public double b1 = 0;
            public double b2 = 0;

            public AlgDataStructure()
                : base()
            {
            }
        }
    }
}
