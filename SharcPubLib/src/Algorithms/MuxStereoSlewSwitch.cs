/*
 * Two multiplexer blocks that size their DSP memory, react to parameter data and emit C source
 * lines for the target. MuxStereoSlewSwitch keeps one AlgDataStructure per reserved repetition in
 * gendataarr. ReceiveData stores a scale in each entry and writes the index of any entry whose
 * scale is 1 to the chip. It then has CalculateTF mix the scaled input transfer functions into the
 * two output pins. ReserveResources must therefore run once per repetition before data arrives.
 * MuxMonoIndexSel holds no memory or state, ignores received data, and only emits code that reads
 * its index from t0.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Globalization;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;

///
///namespace SharcPubLib
///
namespace SharcPubLib
{
    ///
    /// BASE CLASSES
    ///
    [Serializable()]
    [PinsAttribute(2, 2)]
    [PinNameAtt(new String[]{"Input", "Input"}, new String[]{"Output ch1", "Output ch2"})]
    [TreeToolBoxAtt("Multiplexers.Switch.Clickless SW Slew.2 Ch")]
    [AlgFriendlyName("Nx2 Stereo Mux Slew Switch")]
    /// <summary>
    /// Multiplexer.
    /// Slewed.
    /// </summary>
    public class MuxStereoSlewSwitch : BaseSharcAlgorithm, ISMux, ISharcDSP, ISharc46xDSP
    {
        //
        //SIMULATION
        //
        #region Simulation
        FixInt32Package pack;
        // One AlgDataStructure per reserved repetition, added and removed last-in-first-out, and
        // indexed by repetition in ReceiveData and CalculateTF.
        ArrayList gendataarr;
        // Scratch arrays rebuilt on every CalculateTF call: data holds the current input per
        // channel, result holds the running mix per output channel.
        ComplexArr[] data;
        ComplexArr[] result;
        // Rebuilt for each input inside CalculateTF and cleared by SetFS, so no value carries over
        // between calls.
        ComplexArr state;

        // One 32-bit state word per repetition, so a switch with 3 stereo inputs asks for 3 words.
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return RepCount;
            }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        // A single parameter word, which matches the one slewIndex write at address 0 in
        // ReceiveData.
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        // The emitted slew step is 2^-SlewStepFactor, so 13 gives 1/8192, about 0.000122, per
        // update.
        int SlewStepFactor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 13; }
        }
        // Each call appends one blank per-repetition record, so the call count must equal RepCount
        // before CalculateTF indexes gendataarr[jj].
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure algdata = new AlgDataStructure();
            gendataarr.Add(algdata);
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Drops only the newest record, undoing the latest ReserveResources; calling it with
            // the list empty throws ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxStereoSlewSwitch()
        {
            // The list is built here and in the serialization constructor because it is not
            // restored from the stream, so a deserialized block starts with no reservations.
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxStereoSlewSwitch(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Accepts scale params.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="repcount"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            // When HelperFunctionsClass.AlgorithmOldBuild() reports true, nothing is stored,
            // written to the DSP or recomputed.
            if (HelperFunctionsClass.AlgorithmOldBuild())
                return;
            //When called upon means that DLL Algorithm is not used, yet a class-implemented one.
            try
            {
                AlgDataStructure algdata;
                // The loop is bounded by the incoming list, not by gendataarr. If more values
                // arrive than records were reserved, the indexer throws, the catch below passes it
                // on to the caller, and CalculateTF is skipped. Entries before the failing index
                // keep their new scale.
                for (int i = 0; i < dataarr.Count; i++)
                {
                    algdata = (AlgDataStructure)gendataarr[i];
                    algdata.scale = (double)dataarr[i];
                    // A scale of exactly 1 marks the selected input. With scales {0, 1, 0}, one
                    // package carrying 1.0 is written. If several entries are 1, each one triggers
                    // its own write, in index order.
                    if (algdata.scale == 1)
                    {
                        // The package targets the "slewIndex" parameter as a 32-bit value at
                        // parameter address 0, the single word counted by SizeParamMem.
                        pack = new FixInt32Package(this, Dsp, Text, 32, 0, -1, "slewIndex");
                        pack.DoubleValue = (double)i;
                        pack.mode = 1;
                        pack.address = 0;
                        Dsp.Write(pack);
                    }
                }
                //Need to recalculate the whole.
                CalculateTF();
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Calculates TF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            if (HelperFunctionsClass.AlgorithmOldBuild())
                return;

            //result
            result = null;
            AlgDataStructure algdata;
            //hardcoded 2 channels
            int channelcount = 2;
            // The result slots stay null until some input for that channel has a transfer
            // function, and that null later decides whether an output pin gets updated.
            data = new ComplexArr[channelcount];
            result = new ComplexArr[channelcount];
            // Pins 0 and 1 are the outputs, and repetition jj feeds pins 2*(jj+1) and 2*(jj+1)+1.
            // With jj = 1, channel 0 reads pin 4 and channel 1 reads pin 5.
            for (int jj = 0; jj < this.RepCount; jj++)
            {
                algdata = (AlgDataStructure)gendataarr[jj];
                //each channel
                for (int i = 0; i < channelcount; i++)
                {
                    // Unconnected inputs have no TFarr and are skipped, so they add nothing to the
                    // mix.
                    if (Pins[channelcount * (jj + 1) + i].TFarr != null)
                    {
                        // A fresh array on the pin's frequency grid is summed with the pin's
                        // transfer function, so data[i] is a new object rather than the pin's own
                        // array.
                        data[i] = new ComplexArr(Pins[channelcount * (jj + 1) + i].TFarr.WArr);
                        data[i] = data[i] + (Pins[channelcount * (jj + 1) + i].TFarr);
                        if (result[i] == null)
                        {
                            // The first contributing input for a channel fixes the frequency grid
                            // the result is built on.
                            result[i] = new ComplexArr(data[i].WArr);
                        }
                        state = new ComplexArr(data[i].WArr, (double)(0));
                        // Each input is weighted by its repetition's scale through the state array
                        // and accumulated into the channel's running result.
                        result[i] = result[i] + (state * algdata.scale) * data[i];
                    }
                }
            }
            //Pass down the results
            for (int j = 0; j < channelcount; j++)
            {
                // An output is only overwritten and forwarded to the connected block when at least
                // one of its inputs contributed.
                if (result[j] != null)
                {
                    Pins[j].TFarr = result[j];
                    Pins[j].SendToOpposedPin();
                }
            }
        }
        /// <summary>
        /// Change of FS.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            bool res = base.SetFS();
            // Drops the cached per-input array after a sample-rate change. CalculateTF rebuilds it
            // from the pins' current frequency grid.
            state = null;
            return res;
        }
        ///
        /// SIMULATION ^^^^
        ///
        #endregion
        //
        //CODE
        //
        #region Code
        ///
        /// Code
        ///
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns null rather than an empty list in the old-build case, so callers see no
                // code at all.
                if (HelperFunctionsClass.AlgorithmOldBuild())
                    return null;
                ArrayList newarr = new ArrayList();
                //make 2 channel (Stereo)
                bool firstmux = true;
                // The same step value is formatted into the emitted source with the invariant
                // culture, so the emitted literal always uses a decimal point.
                double step = Math.Pow(2.0, (double)(-this.SlewStepFactor));
                // Two separate emit layouts follow: one for exactly two repetitions and a general
                // one for any other count.
                if (this.RepCount == 2)
                {
                    // Pins are walked in pairs (i, i+1), and only pairs whose first pin has free
                    // direction produce output.
                    for (int i = 0; i < this.PinCount; i += 2)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            // The first free pair only gets label comments. Code is emitted only
                            // for the free pairs that follow it.
                            if (firstmux)
                            {
                                newarr.Add("//Output " + (this.Pins[i] as BasePin).Name + "\n");
                                newarr.Add("//Output " + (this.Pins[i + 1] as BasePin).Name + "\n");
                                firstmux = false;
                            }
                            else
                            {
                                newarr.Add("//Output " + (this.Pins[i] as BasePin).Name + "\n");
                                newarr.Add("if(algcntr == 0){\n");
                                newarr.Add("//Not Implemented:\n");
                                newarr.Add("}\n");
                                newarr.Add("//Output " + (this.Pins[i + 1] as BasePin).Name + "\n");
                                newarr.Add("//Not Implemented:\n");
                                newarr.Add("__builtin_nop();\n");
                                newarr.Add("float Mux_step = " + step.ToString(CultureInfo.InvariantCulture) + ";\n");
                                // Mux_relIndex is the absolute index modulo 2 for non-negative
                                // values. For example, an index0 of 4 plus an algrepcntr of 1
                                // gives an absolute index of 5 and a relative index of 1.
                                newarr.Add("int Mux_absIndex = index0 + algrepcntr;\n");
                                newarr.Add("int Mux_relIndex = Mux_absIndex - 2*(int)(Mux_absIndex/2);\n");
                                // The emitted code compares against the last stored index to get
                                // 1.0 on a change and 0.0 otherwise. The step sign then follows
                                // from that, and the new index is stored for the next pass.
                                newarr.Add("float Mux_dt = float(Mux_absIndex != lastMux0indexVals[Mux_relIndex]); // Measure change of index\n");
                                newarr.Add("float Mux_ddt = Mux_dt ? Mux_step : -Mux_step;// increment the magnitude that passes through\n");
                                newarr.Add("float Mux_newVal = Mux_magVals[Mux_relIndex];\n");
                                newarr.Add("Mux_ddt = max(Mux_ddt,-1.0);\n");
                                newarr.Add("Mux_ddt = min(Mux_ddt,1.0);\n");
                                newarr.Add("lastMux0indexVals[Mux_relIndex] = Mux_absIndex;\n");
                            }
                        }
                    }
                    // This trailer is emitted once after all pairs, whatever the number of free
                    // pairs.
                    newarr.Add("//Check for MulOutputRegSimplex\n");
                    newarr.Add("if (Mux_absIndex >= 0)\n");
                    newarr.Add("{\n");
                    newarr.Add("aux.SPT0 += MulOutputRegSimplex;\n");
                    newarr.Add("}\n");
                    newarr.Add("__builtin_nop();\n");
                    // Targets that implement ISharc46xDSP get one extra no-op instruction after
                    // the trailer.
                    if (this.Dsp as ISharc46xDSP != null)
                    {
                        newarr.Add("__builtin_nop();\n");
                    }
                }
                else
                {
                    // General layout: the first free pair declares Mux_step once, and later pairs
                    // reuse it inside their own algcntr == 0 blocks.
                    for (int i = 0; i < this.PinCount; i += 2)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            if (firstmux)
                            {
                                newarr.Add("//Output " + (this.Pins[i] as BasePin).Name + "\n");
                                newarr.Add("//Output " + (this.Pins[i + 1] as BasePin).Name + "\n");
                                // Only this first block emits the Mux_step declaration, so emitted
                                // code that references the step depends on a first free pair
                                // existing.
                                newarr.Add("float Mux_step = " + step.ToString(CultureInfo.InvariantCulture) + ";\n");
                                newarr.Add("if(algcntr == 0){\n");
                                newarr.Add("int Mux_absIndex = index0 + algrepcntr;\n");
                                newarr.Add("int Mux_relIndex = Mux_absIndex - 2*(int)(Mux_absIndex/2);\n");
                                newarr.Add("float Mux_dt = float(Mux_absIndex != lastMux0indexVals[Mux_relIndex]); // Measure change of index\n");
                                newarr.Add("float Mux_ddt = Mux_dt ? Mux_step : -Mux_step;// increment the magnitude that passes through\n");
                                newarr.Add("float Mux_newVal = Mux_magVals[Mux_relIndex];\n");
                                // The emitted update adds the stored state to the stored
                                // magnitude, then subtracts the signed step. With a magnitude of
                                // 0.5, a state of 0 and a changed index, this gives 0.5 -
                                // 0.000122.
                                newarr.Add("Mux_newVal += Mux_stateVals[Mux_relIndex];\n");
                                newarr.Add("Mux_magVals[Mux_relIndex] = Mux_newVal - Mux_ddt;\n");
                                newarr.Add("}\n");
                                firstmux = false;
                            }
                            else
                            {
                                newarr.Add("//Output " + (this.Pins[i] as BasePin).Name + "\n");
                                newarr.Add("//Output " + (this.Pins[i + 1] as BasePin).Name + "\n");
                                newarr.Add("if(algcntr == 0){ int Mux_absIndex = index0 + algrepcntr;\n");
                                newarr.Add("int Mux_relIndex = Mux_absIndex - 2*(int)(Mux_absIndex/2);\n");
                                newarr.Add("float Mux_dt = float(Mux_absIndex != lastMux0indexVals[Mux_relIndex]); // Measure change of index\n");
                                newarr.Add("float Mux_ddt = Mux_dt ? Mux_step : -Mux_step;// increment the magnitude that passes through\n");
                                newarr.Add("float Mux_newVal = Mux_magVals[Mux_relIndex];\n");
                                newarr.Add("Mux_newVal += Mux_stateVals[Mux_relIndex];\n");
                                // Later pairs scale the step by the current value and clamp it to
                                // [-1, 1] before subtracting. With a value of 0.5 the step becomes
                                // 0.000061.
                                newarr.Add("Mux_ddt *= Mux_newVal;\n");
                                newarr.Add("Mux_ddt = max(min(Mux_ddt,1.0),-1.0);\n");
                                newarr.Add("Mux_magVals[Mux_relIndex] = Mux_newVal - Mux_ddt;\n");
                                newarr.Add("}\n");
                            }
                        }
                    }
                    // In this layout the output register accumulation is emitted unconditionally,
                    // without the Mux_absIndex test used in the two-repetition layout.
                    newarr.Add("//Check for MulOutputRegSimplex\n");
                    newarr.Add("aux.SPT0 += MulOutputRegSimplex;\n");
                }
                return newarr;
            }
        }
        #endregion
        //
        //DATASTRUCTURE
        //
        #region Datastructure
        ///
        /// Datastructure
        /// 
        private class AlgDataStructure
        {
            /// <summary>
            /// The weight for one repetition; ReceiveData sets it and CalculateTF multiplies that
            /// repetition's inputs by it.
            /// </summary>
            public double scale;
        }
        #endregion
    }//CLASS
    /// <summary>
    /// A mono multiplexer whose selection comes from a control input rather than from stored
    /// parameters. It reserves no DSP memory, keeps no per-repetition records and has no
    /// transfer-function simulation of its own.
    /// </summary>
    [Serializable()]
    [TreeToolBoxAtt("Multiplexers.Index Selectable.No Slew(Standard).Mono")]
    [PinNameAtt(new String[]{"Index", "Input", "Input"}, new String[]{"Output"})]
    [AlgFriendlyName("Index Selectable Mux Mono")]
    [PinsAttribute(2, 1)]
    /// <summary>
    /// Multiplexer.
    /// Index is an input register.
    /// </summary>
    public class MuxMonoIndexSel : BaseSharcAlgorithm, IDCinputmuxAlg, ISharcDSP, ISharc46xDSP
    {
        //
        //SIMULATION
        //
        #region Simulation
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        // Nothing is reserved, so reservation always succeeds and returning resources has nothing
        // to undo.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxMonoIndexSel()
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxMonoIndexSel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The pin created while exactly one pin already exists is forced to carry STATE data,
            // whatever kind the caller requested.
            if (PinCount == 1)
            {
                data = BasePin.PinData.STATE;
            }
            return base.MakePin(dir, signal, data);
        }
        public override long InputPinCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Until repetitions exist, the base class decides the input count. Afterwards the
                // block reports a single input pin whatever its repetition count.
                if (RepCount == 0)
                {
                    return base.InputPinCount;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Accepts scale params.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="repcount"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
        }

        ///
        /// SIMULATION ^^^^
        ///
        #endregion
        //
        //CODE
        //
        #region Code
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (HelperFunctionsClass.AlgorithmOldBuild())
                    return null;
                ArrayList newarr = new ArrayList();
                bool firstmux = true;
                // The highest valid selection index, zero-based, so 3 inputs give Mux_maxIndex =
                // 2.
                long step = this.RepCount - 1;
                // Unlike the stereo switch, pins are walked one at a time, and each free pin gets
                // its own label.
                for (int ii = 0; ii < this.PinCount; ii++)
                {
                    if ((this.Pins[ii] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        if (firstmux)
                        {
                            newarr.Add("//Output " + (this.Pins[ii] as BasePin).Name + "\n");
                            newarr.Add("if(algcntr == 0){\n");
                            newarr.Add("int Mux_maxIndex = " + step + ";\n");
                            // The emitted code truncates the t0 control value downward, so 1.7
                            // selects index 1.
                            newarr.Add("int Mux_absIndex = floor(t0);\n");
                            newarr.Add("}\n");
                            firstmux = false;
                        }
                        else
                        {
                            // Free pins after the first only get a label and an empty algcntr == 0
                            // block.
                            newarr.Add("//Output " + (this.Pins[ii] as BasePin).Name + "\n");
                            newarr.Add("if(algcntr == 0){\n");
                            newarr.Add("}\n");
                        }
                    }
                }
                return newarr;
            }
        }
        #endregion
    }//CLASS
}//NAMESPACE
