/*
 * Holds several alternative sets of cascaded second-order stages for one channel, each set with
 * its own stage count, and the index input picks one set for the response curve. ReceiveData loads
 * a whole set and ReceiveSingleBiQuad loads one stage; both turn filter settings into coefficients
 * with FilterMath, keep a float-rounded copy per stage in gendataarr, and write five values per
 * stage to parameter memory after a leading table of per-set stage counts. SendLoops must size
 * gendataarr to numLoops before coefficients arrive. The Code getter refreshes the counts so the
 * sizes it emits match SizeParamMem and SizeCirc48Mem. CalculateTF multiplies the input pin's
 * response by every stage of the selected set and passes the product to the output pin.
 */
namespace SharcPubLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using BasePin = Analog.BaseLib.Pin.BasePin;

    [AlgFriendlyName("1Ch ISIMB Filter Float - Extended Precision"), TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float.1 Ch"), PinsAttribute(2, 1), PinNameAtt(new string[] { "Index Select Input", "Input" }, new string[] { "Output" }), Serializable]
    public class ISIMB1ChEPFilt : BaseSharcAlgorithm, RALDARENCtrls.IISIB, RALDARENCtrls.IISIB_IBQ, ISharcDSP, ISharc46xDSP
    {
        // Holds the last coefficient package sent to the processor; each write replaces it.
        protected Analog.BaseLib.IC.FloatArrayPackage ArrayPack;
        // Scratch value: the number of stages in all sets before the one being written, used to
        // find that set's coefficient address.
        protected uint CascadeFiltCount;
        protected int _checkidx;
        protected bool _compiled;
        // Stage count for each set, stored as doubles and cast to uint or int wherever it is used;
        // entry r must match the length of gendataarr[r].
        protected double[] _numloops;
        protected int _therepcount;
        // One AlgDataStructure[] per set, in set order, holding the rounded coefficients that
        // CalculateTF uses.
        protected ArrayList gendataarr;
        // Largest stage count over all sets, set by SendLoops; it sizes the circular 48-bit
        // memory.
        protected uint MaxCascade;
        // Index of the set whose response CalculateTF computes; SendIndex sets it.
        protected uint selFilt;
        // Sum of all stage counts, set by UpdateLoopCount; it sizes the coefficient area of
        // parameter memory.
        protected uint TotalFiterCount;
        // Frequency-domain arrays for the response; the z^-1 and z^-2 tables and the result buffer
        // are built once per sample rate and reused.
        private Analog.ComplexN.ComplexArr data;
        private Analog.ComplexN.ComplexArr zminusone;
        private Analog.ComplexN.ComplexArr zminustwo;
        private Analog.ComplexN.ComplexArr result;

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        // Parameter memory holds RepCount loop counts at address 0, then five coefficients per
        // stage for all sets. For example, numLoops {2,3,1} with RepCount 3 gives 6*5+3 = 33
        // words.
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.TotalFiterCount * 5u + this.RepCount; }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        // Sized for the largest set, because only one set runs at a time: three words plus two per
        // stage. For example, a largest set of 4 stages gives 3+8 = 11.
        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3u + this.MaxCascade * 2u; }
        }

        public int CheckIdx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._checkidx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._checkidx = value; }
        }

        public bool Compiled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._compiled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._compiled = value; }
        }

        public double[] numLoops
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._numloops; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._numloops = value; }
        }

        public int TheRepCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._therepcount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._therepcount = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISIMB1ChEPFilt()
        {
            this.gendataarr = new ArrayList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISIMB1ChEPFilt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            this.gendataarr = new ArrayList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // selFilt must be a valid set index, or this lookup throws before any response is
            // computed.
            ISIMB1ChEPFilt.AlgDataStructure[] stages = (ISIMB1ChEPFilt.AlgDataStructure[]) this.gendataarr[(int) this.selFilt];
            BasePin inputPin = (BasePin) base.Pins[1];
            this.data = inputPin.TFarr;
            // With no response on the input pin, nothing is computed and the output pin keeps its
            // old curve.
            if ((object) inputPin.TFarr != null)
            {
                // The tables are built on the input's frequency grid the first time they are
                // needed, and again only after SetFS clears them.
                if ((object) this.zminusone == null || (object) this.zminustwo == null || (object) this.result == null)
                {
                    this.zminusone = new Analog.ComplexN.ComplexArr(this.data.WArr, -1.0);
                    this.zminustwo = new Analog.ComplexN.ComplexArr(this.data.WArr, -2.0);
                    this.result = new Analog.ComplexN.ComplexArr(this.data.WArr);
                }
                // A cascade's response is the product of its stages' responses, so each stage
                // multiplies into the running value.
                for (int stage = 0; stage < stages.Length; stage++)
                {
                    this.data *= this.result.Polinomial(stages[stage].a1, stages[stage].a2, stages[stage].b0, stages[stage].b1, stages[stage].b2, this.zminusone, this.zminustwo);
                }
                BasePin outputPin = (BasePin) base.Pins[2];
                outputPin.TFarr = this.data;
                outputPin.SendToOpposedPin();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            bool changed = base.SetFS();
            // The z tables depend on the sample rate, so they are dropped here and rebuilt by the
            // next CalculateTF.
            this.zminusone = null;
            this.zminustwo = null;
            this.result = null;
            return changed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The first pin made becomes the control pin for the index select input; pins made
            // later keep the data type passed in.
            if (base.PinCount == 0)
            {
                data = BasePin.PinData.Control;
            }
            return base.MakePin(dir, signal, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
        {
            // rep selects the set and index selects the stage within it; both must be in range or
            // the catch below reports the failure.
            ISIMB1ChEPFilt.AlgDataStructure[] objArray = (ISIMB1ChEPFilt.AlgDataStructure[]) this.gendataarr[rep];
            WeldeLin.FilterCoefficients coefficients = new WeldeLin.FilterCoefficients();
            // The enable flag is the last entry: arr[5] when there are six entries, arr[4] when
            // there are five, as with the three-setting filter types.
            bool enabled = arr.Count == 6 ? (bool) arr[5] : (bool) arr[4];
            this.CascadeFiltCount = 0;
            // Counts the stages in all earlier sets so the address below can skip past their
            // coefficients.
            for (int num = 0; num < rep; num++)
            {
                this.CascadeFiltCount += (uint) this.numLoops[num];
            }
            try
            {
                double[] values = new double[5];
                if (enabled)
                {
                    // arr[0] picks the filter type. Types 0 to 2 take four settings and types 3 to
                    // 5 take three. All use the current sample rate.
                    switch ((int) arr[0])
                    {
                        case 0:
                            coefficients = WeldeLin.FilterMath.Peaking((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;

                        case 1:
                            coefficients = WeldeLin.FilterMath.LowShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;

                        case 2:
                            coefficients = WeldeLin.FilterMath.HighShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;

                        case 3:
                            coefficients = WeldeLin.FilterMath.GeneralLowPass((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;

                        case 4:
                            coefficients = WeldeLin.FilterMath.GeneralHighPass((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;

                        case 5:
                            coefficients = WeldeLin.FilterMath.PeakingFilter((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;
                    }
                }
                else
                {
                    // A disabled stage is written as a pass-through: unity gain with no feedback.
                    coefficients.B0 = 1.0;
                    coefficients.B1 = 0.0;
                    coefficients.B2 = 0.0;
                    coefficients.A1 = 0.0;
                    coefficients.A2 = 0.0;
                }
                values[0] = coefficients.B0;
                values[1] = coefficients.B1;
                values[2] = coefficients.B2;
                // The denominator terms go to the processor negated, while the copy kept for
                // CalculateTF is negated back to A1 and A2. The float casts make the curve use the
                // same rounding as the written values.
                values[3] = -coefficients.A1;
                values[4] = -coefficients.A2;
                objArray[index].b0 = (float) values[0];
                objArray[index].b1 = (float) values[1];
                objArray[index].b2 = (float) values[2];
                objArray[index].a1 = -(float) values[3];
                objArray[index].a2 = -(float) values[4];
                // Only this stage's five words are written, not the whole set.
                this.ArrayPack = new Analog.BaseLib.IC.FloatArrayPackage(this, base.Dsp, (string) (base.Text + rep.ToString() + index.ToString()), 5);
                this.ArrayPack.mode = 1;
                // Address = loop table + five words for each earlier stage. For example, RepCount
                // 3, numLoops {2,3,1}, rep 1 and index 2 give 3 + 5*(2+2) = 23.
                this.ArrayPack.address = (uint) (this.RepCount + 5L * (this.CascadeFiltCount + index));
                this.ArrayPack.DoubleValues = values;
                base.Dsp.Write(this.ArrayPack);
                this.CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("Index", "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            ISIMB1ChEPFilt.AlgDataStructure[] stages = (ISIMB1ChEPFilt.AlgDataStructure[]) this.gendataarr[repcount];
            try
            {
                // The loop-count table is written as 32-bit integers at address 0, only on the
                // call for the first set, so loading sets in order from 0 keeps it current.
                if (repcount == 0)
                {
                    Analog.BaseLib.IC.FixInt32ArrayPackage loopPack = new Analog.BaseLib.IC.FixInt32ArrayPackage(this, base.Dsp, base.Text + "", 32, 0, (int) this.RepCount);
                    loopPack.FriendlyName = "";
                    loopPack.DoubleValues = this.numLoops;
                    loopPack.mode = 1;
                    loopPack.address = 0;
                    base.Dsp.Write(loopPack);
                }
                this.CascadeFiltCount = 0;
                for (int rep = 0; rep < repcount; rep++)
                {
                    this.CascadeFiltCount += (uint) this.numLoops[rep];
                }
                // stages must already hold numLoops[repcount] entries, as sized by SendLoops. Each
                // stage gets a fresh entry below.
                double[] values = new double[5 * (int) this.numLoops[repcount]];
                WeldeLin.FilterCoefficients coefficients = new WeldeLin.FilterCoefficients();
                for (int stage = 0; stage < this.numLoops[repcount]; stage++)
                {
                    stages[stage] = new ISIMB1ChEPFilt.AlgDataStructure();
                    // Each stage takes eight entries in rarr: the type at +2, settings at +3 to
                    // +6, and the enable flag at +7. Entries +0 and +1 are not read here.
                    int offset = 8 * stage;
                    if ((bool) rarr[offset + 7])
                    {
                        switch ((int) rarr[offset + 2])
                        {
                            case 0:
                                coefficients = WeldeLin.FilterMath.Peaking((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], (double) rarr[offset + 6], base.FS);
                                break;

                            case 1:
                                coefficients = WeldeLin.FilterMath.LowShelf((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], (double) rarr[offset + 6], base.FS);
                                break;

                            case 2:
                                coefficients = WeldeLin.FilterMath.HighShelf((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], (double) rarr[offset + 6], base.FS);
                                break;

                            case 3:
                                coefficients = WeldeLin.FilterMath.GeneralLowPass((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], base.FS);
                                break;

                            case 4:
                                coefficients = WeldeLin.FilterMath.GeneralHighPass((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], base.FS);
                                break;

                            case 5:
                                coefficients = WeldeLin.FilterMath.PeakingFilter((double) rarr[offset + 3], (double) rarr[offset + 4], (double) rarr[offset + 5], base.FS);
                                break;
                        }
                    }
                    else
                    {
                        coefficients.B0 = 1.0;
                        coefficients.B1 = 0.0;
                        coefficients.B2 = 0.0;
                        coefficients.A1 = 0.0;
                        coefficients.A2 = 0.0;
                    }
                    // Each stage takes five words in the block: b0, b1, b2, then the negated a1
                    // and a2 that the processor expects.
                    int baseIndex = 5 * stage;
                    values[baseIndex] = coefficients.B0;
                    stages[stage].b0 = (float) values[baseIndex];
                    values[baseIndex + 1] = coefficients.B1;
                    stages[stage].b1 = (float) values[baseIndex + 1];
                    values[baseIndex + 2] = coefficients.B2;
                    stages[stage].b2 = (float) values[baseIndex + 2];
                    values[baseIndex + 3] = -coefficients.A1;
                    stages[stage].a1 = (float) (-values[baseIndex + 3]);
                    values[baseIndex + 4] = -coefficients.A2;
                    stages[stage].a2 = (float) (-values[baseIndex + 4]);
                }
                // The whole set is written as one block after all earlier sets. For example,
                // RepCount 3 and numLoops {2,3,1} put set 2 at 3 + 5*5 = 28.
                this.ArrayPack = new Analog.BaseLib.IC.FloatArrayPackage(this, base.Dsp, base.Text + repcount.ToString(), 5 * (int) this.numLoops[repcount]);
                this.ArrayPack.FriendlyName = "" + repcount.ToString();
                this.ArrayPack.mode = 1;
                this.ArrayPack.address = (uint) (this.RepCount + 5u * this.CascadeFiltCount);
                this.ArrayPack.DoubleValues = values;
                base.Dsp.Write(this.ArrayPack);
                this.CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("Index", "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Each reserved instance adds one set with a single default stage, and a stage count
            // of 1 for it.
            ISIMB1ChEPFilt.AlgDataStructure[] structureArray = new ISIMB1ChEPFilt.AlgDataStructure[1];
            structureArray[0] = new ISIMB1ChEPFilt.AlgDataStructure();
            this.gendataarr.Add(structureArray);
            // Copies the counts into an array one longer. For example, {2,3} becomes {2,3,1}, and
            // null becomes {1}.
            int length = (this._numloops == null) ? 0 : this._numloops.Length;
            double[] loops = new double[length + 1];
            for (int i = 0; i < length; i++)
            {
                loops[i] = this.numLoops[i];
            }
            loops[length] = 1.0;
            this._numloops = loops;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Undoes ReserveResources by dropping the last set. The count array never shrinks
            // below one entry.
            this.gendataarr.RemoveAt(this.gendataarr.Count - 1);
            if (this._numloops.Length > 1)
            {
                double[] loops = new double[this.numLoops.Length - 1];
                for (int i = 0; i < this.numLoops.Length - 1; i++)
                {
                    loops[i] = this.numLoops[i];
                }
                this.numLoops = loops;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectIndexCtrl(int idx)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendIndex(int idx)
        {
            // The value is taken as given; a set index out of range makes the CalculateTF call
            // below throw.
            this.selFilt = (uint) idx;
            this.CalculateTF();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendLoops(double[] vals)
        {
            // The array is taken by reference, not copied, and RepCount must not exceed its length
            // or the length of gendataarr.
            this._numloops = vals;
            this.MaxCascade = 0;
            for (int rep = 0; rep < this.RepCount; rep++)
            {
                if (this._numloops[rep] > this.MaxCascade)
                {
                    this.MaxCascade = (uint) this._numloops[rep];
                }
                // Only sets whose stage count changed get a fresh array of default stages; their
                // earlier coefficients are dropped, so that set must be loaded again.
                if (this._numloops[rep] != (this.gendataarr[rep] as ISIMB1ChEPFilt.AlgDataStructure[]).Length)
                {
                    ISIMB1ChEPFilt.AlgDataStructure[] structureArray = new ISIMB1ChEPFilt.AlgDataStructure[(int) this._numloops[rep]];
                    for (int i = 0; i < structureArray.Length; i++)
                    {
                        structureArray[i] = new ISIMB1ChEPFilt.AlgDataStructure();
                    }
                    this.gendataarr[rep] = structureArray;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLoopCount()
        {
            // Recomputed from scratch as the sum of all stage counts. For example, {2,3,1} gives
            // 6.
            this.TotalFiterCount = 0;
            for (int rep = 0; rep < this.RepCount; rep++)
            {
                this.TotalFiterCount += (uint) this.numLoops[rep];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFiltersforGrowth(int growth)
        {
            // The growth is cast to uint, so a negative value wraps and the unchecked sum drops
            // instead. For example, 6 plus (uint)-2 gives 4.
            this.TotalFiterCount += (uint) growth;
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList code = new ArrayList();
                // Refreshes MaxCascade and TotalFiterCount from the current counts so the sizes
                // emitted below match the memory size properties.
                this.SendLoops(this._numloops);
                this.UpdateLoopCount();
                BasePin indexPin = this.Pins[0] as BasePin;
                // The block with the memory sizes is emitted only when pin 0 is a control input.
                // Its values equal SizeCirc48Mem and SizeParamMem.
                if (indexPin.Direction == BasePin.PinDirection.Input && indexPin.Data == BasePin.PinData.Control)
                {
                    code.Add("" + indexPin.Name + "");
                    code.Add("");
                    code.Add("" + this.RepCount.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("" + base.Text + "");
                    code.Add("");
                    code.Add(base.Text + "");
                    code.Add("");
                    code.Add("" + (this.MaxCascade * 2u + 3u).ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("" + (5u * this.TotalFiterCount + this.RepCount).ToString() + "");
                }
                // Starts at pin 1, because pin 0, the index pin, is handled above. One block is
                // emitted for each input pin and is tagged with the pin's position.
                for (int pinIndex = 1; pinIndex < base.PinCount; pinIndex++)
                {
                    BasePin pin = this.Pins[pinIndex] as BasePin;
                    if (pin.Direction == BasePin.PinDirection.Input)
                    {
                        code.Add("" + pin.Name + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("" + base.Text + "" + pinIndex.ToString() + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add(base.Text + "" + pinIndex.ToString() + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                    }
                }
                return code;
            }
        }

        // The coefficients of one stage as used for the response curve. a1 and a2 keep their own
        // sign, unlike the negated values written to the processor.
        protected class AlgDataStructure
        {
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AlgDataStructure()
            {
            }
        }
    }
}
