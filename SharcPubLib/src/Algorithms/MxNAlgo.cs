/*
 * Models a block-based cross mixer with N inputs and M outputs, where N is RepeaterN's count and M
 * is RepeaterM's count plus one. Gains arrive either as a whole matrix through ReceiveData or one
 * cell at a time through ReceiveSingleChannel. Both record them with updateGain and write them to
 * the chip, but only when onMasterBD is set. Each then calls CalculateTF, which weights the input
 * pins' transfer functions by each output's gains, puts each sum on its output pin and pushes it
 * down the chain. The size properties report memory needs, and Code emits the C source lines as
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    /// <summary>
    /// Summary description for MxNAlgo.
    /// </summary>
    [Serializable]
    [Analog.BaseLib.Algorithm.TreeToolBoxAtt("Mixers.Cross Mixer.N Ch.No Slew (Standard)")]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("N Channel Cross Mixer (Block)")]
    [Analog.BaseLib.Algorithm.PinsAttribute(1, 1)]
    [Obsolete]
    public class MxNAlgo : MultiBaseSharcAlgorithm, RALDARENCtrls.INxMMixerAlg, IMxN, ISharcDSP, ISharc46xDSP, Analog.BaseLib.Algorithm.IBlockAlg
    {
        #region Member Variables
        /// <summary>
        /// Gain table indexed as multipliers[m][n], with the outer key the output index and the
        /// inner key the input index. Entries exist only after updateGain has stored a gain for
        /// that cell.
        /// </summary>
        private Dictionary<int, Dictionary<int, double>> multipliers = new Dictionary<int, Dictionary<int,double>>();
        /// <summary>
        /// Running sum for CalculateTF: reset to null on every pass, then allocated on the
        /// frequency grid of the first input pin that has a transfer function.
        /// </summary>
        private Analog.ComplexN.ComplexArr data;
        /// <summary>
        /// The block sits on an IC (the board's DSP), so gains can be written to it.
        /// </summary>
        private bool onMasterBD
        {
            get { return this.Dsp != null; }
        }
        /// <summary>
        /// The block is loaded on its cell, so its pins carry transfer functions.
        /// </summary>
        private bool blockLoad
        {
            get { return this.Cell != null; }
        }

        #endregion

        #region Construct / Destruct / Site handling
        /// <summary>
        /// Usual constuctor.
        /// </summary>
        public MxNAlgo() : base() { }

        /// <summary>
        /// The usual constructor, but must be kept public otherwise load/save will fail.
        /// </summary>
        /// <param name="info">Serialization stuff.</param>
        /// <param name="context">Serialization stuff.</param>
        public MxNAlgo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

        #region Properties

        /// <summary>
        /// Reports no 32-bit state memory; the 48-bit state and both circular sizes below also
        /// report zero.
        /// </summary>
        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        /// <summary>
        /// One parameter word per gain cell: with N = 4 and RepeaterM count 1 (so M = 2), this is
        /// 8.
        /// </summary>
        public override long SizeParamMem
        {
            get
            {
                return this.NCount * this.MCount;
            }
        }

        /// <summary>
        /// Scratch is one word per input, N in total.
        /// </summary>
        public override long SizeScratchMem
        {
            get
            {
                return this.NCount;
            }
        }

        /// <summary>
        /// Program-memory scratch is one word per output, M in total.
        /// </summary>
        public override long SizeScratchMemPM
        {
            get
            {
                return this.MCount;
            }
        }
        #endregion

        #region Control Value Handlers

        /// <summary>
        /// Expects arra to hold M*N boxed doubles in output-major order, at offset m*N + n; with N
        /// = 3, the cell m=1, n=2 sits at index 5. Every cell is stored locally, but the package
        /// goes to the DSP only when repcount is 0.
        /// </summary>
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            if (this.onMasterBD) {

                try
                {
                    int NCount = (int)this.RepeaterN.RepeatCount;
                    int MCount = (int)this.RepeaterM.RepeatCount + 1;
                    double[] newVal = new double[MCount * NCount];
                    Analog.BaseLib.IC.FloatArrayPackage p = new Analog.BaseLib.IC.FloatArrayPackage(this, this.Dsp, this.Text + Analog.BaseLib.Language.gMxGainScratch, NCount * MCount);
                    for (int m = 0; m < MCount; m++)
                    {
                        for (int n = 0; n < NCount; n++)
                        {
                            int offset = m * NCount + n;
                            // The cast unboxes the element, so a non-double element or an array
                            // shorter than M*N throws here and ends in the catch block.
                            newVal[offset] = (double)arra[offset];
                            this.updateGain(m, n, (float)newVal[offset]);
                        }
                    }
                    p.DoubleValues = newVal;
                    p.FriendlyName = Analog.BaseLib.Language.gMxGainScratch;
                    // The whole-matrix write uses mode 0 at address 0, while ReceiveSingleChannel
                    // writes one cell with mode 1 at its own address.
                    p.mode = 0;
                    p.address = 0; 
                    if (repcount == 0)
                    {
                        this.Dsp.Write(p);
                    }
                }
                catch
                {
                    // On any failure, stores gain 0 for output repcount, input 0 and rethrows as
                    // ArgumentOutOfRangeException, so CalculateTF below is skipped.
                    this.updateGain(repcount, 0, 0.0);
                    throw new ArgumentOutOfRangeException("", "Mixer wants to convert rep to this");
                }
                this.CalculateTF();
            }

        }

        /// <summary>
        /// Parameters come in the order (gain, n, m), while updateGain takes (m, n). The cell
        /// address is m*N + n, so with N = 4, n = 1 and m = 2 the address is 9. Any exception is
        /// swallowed, and CalculateTF still runs; the stored gain changes only after the write.
        /// </summary>
        public void ReceiveSingleChannel(double gain, int n, int m)
        {
            if (this.onMasterBD)
            {
                try
                {
                    int NCount = (int)this.RepeaterN.RepeatCount;

                    Analog.BaseLib.IC.FloatPackage p = new Analog.BaseLib.IC.FloatPackage(this, this.Dsp, "", 0, Analog.BaseLib.Language.gMxParameterName);
                    p.DoubleValue = gain;
                    // The parameter name joins Text, the name constant, n, the constant again and
                    // m.
                    p.parameterName = Text + Analog.BaseLib.Language.gMxParameterName + n + Analog.BaseLib.Language.gMxParameterName + m;
                    p.mode = 1;
                    p.address = (uint)(m * NCount + n);
                    this.Dsp.Write(p);
                    this.updateGain(m, n, gain);

                }
                catch
                {
                }
                this.CalculateTF();
            }
        }

        /// <summary>
        /// Creates output m's inner dictionary on its first gain; a repeated (m, n) simply
        /// overwrites the earlier value.
        /// </summary>
        private void updateGain(int m, int n, double gain)
        {
            if (this.multipliers.ContainsKey(m))
            {
                this.multipliers[m][n] = gain;
            }
            else
            {
                this.multipliers[m] = new Dictionary<int, double>();
                this.multipliers[m][n] = gain;
            }
        }

        /// <summary>
        /// Runs only when blockLoad is set. For each output m, in pin order, each input pin with a
        /// transfer function adds that function times multipliers[m][k], where k counts only such
        /// pins in pin order. An input without a stored gain adds nothing.
        /// </summary>
        public override void CalculateTF()
        {
            if (this.blockLoad)
            {
                // one pass per output m, weighting the inputs with row m of the gains
                for (int m = 0; m < this.MCount; m++)
                {
                int OutPinInd = 0;
                int OutCount = 0;
                int InpPinInd = 0;
                data = null;
                // cycle through pins
                for (int i = 0; i < this.PinCount; i++)
                {
                    //if we get an input Pin, then add it's transfer function to the sum
                    if (((Analog.BaseLib.Pin.BasePin)this.Pins[i]).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        // if we have a transfer function of the pin
                        if (((Analog.BaseLib.Pin.BasePin)this.Pins[i]).TFarr != null)
                        {
                            // The first input with a transfer function supplies the frequency
                            // array that the sum is built on.
                            if (this.data == null)
                            {
                                // first time around init data with frequencies
                                this.data = new Analog.ComplexN.ComplexArr(((Analog.BaseLib.Pin.BasePin)this.Pins[i]).TFarr.WArr);
                            }
                            if (((Analog.BaseLib.Pin.BasePin)this.Pins[i]).TFarr != null && multipliers != null)
                            {
                                //and sum all the input pins TF values.
                                double gain;
                                if (multipliers.ContainsKey(m) && multipliers[m].TryGetValue(InpPinInd, out gain))
                                    this.data = this.data + gain * ((Analog.BaseLib.Pin.BasePin)this.Pins[i]).TFarr;
                                // Inputs without a transfer function don't advance the gain index:
                                // with in0 unconnected and in1 connected, in1 uses
                                // multipliers[m][0].
                                InpPinInd += 1;
                            }
                        }
                    }
                    else if (OutCount++ == m) //get the output pin m
                    {
                        // The m-th output pin in pin order receives the result.
                        OutPinInd = i;
                    }
                }
                // If no input had a transfer function, the output pin keeps its old value and
                // nothing is sent on.
                if (this.data != null)
                {
                    // set the current transfer function of the mixer output pin
                    ((Analog.BaseLib.Pin.BasePin)this.Pins[OutPinInd]).TFarr = this.data;
                    // and send it to the next algorithm down the chain
                    ((Analog.BaseLib.Pin.BasePin)this.Pins[OutPinInd]).SendToOpposedPin();
                }
                }
            }
        }

        public int NCount
        {
            get
            {
                return (int)this.RepeaterN.RepeatCount;
            }
        }

        /// <summary>
        /// A RepeaterM count of 0 still gives one output.
        /// </summary>
        public int MCount {
            get
            {
                return (int)this.RepeaterM.RepeatCount + 1;
            }
        }

        /// <summary>
        /// IMxN: the MxNMixer cell's table holds one gain per input and output, N*M values.
        /// </summary>
        public int GetNumOfCoeffs
        {
            get
            {
                return this.NCount * this.MCount;
            }
        }

        /// <summary>
        /// IMxN: the MxNMixer cell sets the number of inputs N; input pins are added or removed to match.
        /// </summary>
        public void SetInputPins(int n)
        {
            int inputs = 0;
            foreach (Analog.BaseLib.Pin.BasePin pin in this.Pins)
                if (pin.Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    inputs++;
            this.RemovePins(Analog.BaseLib.Pin.BasePin.PinDirection.Input, inputs - n);
            for (; inputs < n; inputs++)
                this.InsertPins(inputs, this.MakePin(Analog.BaseLib.Pin.BasePin.PinDirection.Input, Analog.BaseLib.Pin.BasePin.PinSignal.Audio, Analog.BaseLib.Pin.BasePin.PinData.Float));
            this.RepeaterN.RepeatCount = n;
        }

        /// <summary>
        /// Generates the Code view.
        /// </summary>
        public override ArrayList Code
        {
            // Emits a header and a shared scratch array sized by PinCount. It then adds
            // declarations for each input pin, numbered by k from 0, and for each output pin,
            // numbered by j. The body lines that follow take their loop bounds from MCount,
            // BlockSize/2 and NCount-1.
            get
            {
                ArrayList n;
                n = new ArrayList();

                // local variables
                int k = 0; // input counter
                int j = 0; // output counter

                // List
                n.Add("#include \"SharcDefs.h\"");
                n.Add("shared float " + Analog.BaseLib.Language.gMxGainScratch + "[" + this.PinCount + "];");
                for (int i = 0; i < this.PinCount; i++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)(this.Pins[i])).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        n.Add("");
                        n.Add("volatile shared float *" + i + "_ptr;");
                        n.Add("volatile shared float *_gain;");
                        n.Add("extern int DelayTransliterate;");
                        // The post-increment means the first input's declaration gets suffix 0 and
                        // the next one 1.
                        n.Add("extern int DelayPropagate_" + k++ + ";");
                    }
                }
                for (int i = 0; i < this.PinCount; i++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)(this.Pins[i])).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output)
                    {
                        n.Add("volatile shared float *" + i + "_ptr;");
                        n.Add("extern int DelayTransliterate_" + j++ + "Y;");
                    }
                }
                n.Add("}");
                n.Add("for (j=0; j<" + this.MCount + "; j++) " + this.Text + "_N(CB, CBO, inp, out);");
                n.Add("int  j; ");
                n.Add("float *sourcePtr, *targetPtr;  ");
                n.Add("F0[j] = (F0[j] ");
                n.Add("#pragma clock");
                n.Add("");
                n.Add("#pragma boundsoff");
                n.Add("	targetPtr = (float*)out[0];");
                // Integer halving, so a BlockSize of 64 gives a bound of 32 and an odd size drops
                // its remainder.
                n.Add("for (j=0; j<" + this.BlockSize/2 + "; j++) " + this.Text + "_MAC(j);");
                n.Add("		}");
                n.Add(this.Text + "_INNER(0, j) );");
                n.Add("#pragma boundson");
                n.Add("for (j=0; j<" + (this.NCount-1) + "; j++) " + this.Text + "_INNER(i, j);");
                n.Add("");
                n.Add("#pragma boundsoff");
                n.Add("	targetPtr = (float*)out[0];");
                n.Add("for (j=0; j<" + this.BlockSize/2 + "; j++) " + this.Text + "_OUT(j);");
                n.Add("	if (!(mr != 0)) {");
                n.Add("		fl2fr(t[r]);");
                n.Add(this.Text + "_t = &fbuff[0];");
                n.Add(this.Text + "_r = 0 : (r + 1);");
                // The index written here is N negated, for example -4 when there are four inputs.
                n.Add(this.Text + "_fbuff[" + (-1 * NCount) + "];");
                n.Add("	} ");
                n.Add("}");
                // An extra closing brace is emitted only when the target DSP implements
                // ISharc46xDSP.
                if (this.Dsp is ISharc46xDSP)
                {
                    n.Add("}");
                }
                return n;
            }
        }
        #endregion
    }
}
