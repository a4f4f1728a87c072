/*
 * Turns per-repetition filter settings into second-order coefficients, writes them to parameter
 * memory through Dsp, and keeps a float copy of each cascade for the frequency-response plot.
 * ReserveResources and ReturnResources add and remove one cascade per repetition, SendLoops
 * resizes the cascades to the lengths in numLoops, and ReceiveData or ReceiveSingleBiQuad fill
 * them and then call CalculateTF. CalculateTF multiplies the input pin's response by every biquad
 * of the cascade chosen by selFilt and passes the product to the output pin. Parameter memory
 * starts with RepCount cascade lengths, followed by five coefficients per filter, one repetition
 * after another. SizeParamMem, the write addresses and the Code getter all derive their numbers
 * from that layout. Code first refreshes MaxCascade and TotalFiterCount from numLoops, so the
 * emitted constants match the current cascade lengths.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using WeldeLin;
using Analog.ComplexN;

namespace SharcPubLib
{
    /// <summary>
    /// Pin order follows the attributes: Pins[0] is the index select input, Pins[1] the signal
    /// input and Pins[2] the output, and the code below indexes them by these positions.
    /// </summary>
    [Serializable]
    [Pins(2, 1)]
    [PinNameAtt(new string[] { "Index Select Input", "Input" }, new string[] { "Output" })]
    [AlgFriendlyName("1Ch ISIMB Filter Float")]
    [TreeToolBoxAtt("Second Order.Look Up.Single Precision Float.1 Ch")]
    public class ISIMB1ChSPFilt : BaseSharcAlgorithm, IISIB, IISIB_IBQ, ISharcDSP, ISharc46xDSP
    {        
        // Holds one AlgDataStructure array per repetition, with one element per biquad in that
        // repetition's cascade, so entry j matches numLoops[j].
        protected ArrayList gendataarr;
        // Holds the last coefficient package built by ReceiveData or ReceiveSingleBiQuad before it
        // is passed to Dsp.Write.
        protected FloatArrayPackage ArrayPack;
        // Sum of numLoops over all repetitions, set by UpdateLoopCount; for numLoops {2,4,1} it is
        // 7.
        protected uint TotalFiterCount;
        // Largest entry of numLoops, set by SendLoops; it sizes the circular memory and the J0
        // constant in Code.
        protected uint MaxCascade;
        // Number of filters in the repetitions before the one being written, recomputed on each
        // receive call to find that repetition's offset in parameter memory.
        protected uint CascadeFiltCount;

        protected uint selFilt;    // Does not affect simulation results, but does affect TF results
        // CodeGen 
        protected int _checkidx;
        protected bool _compiled;
        // Shows the SIMD (SSE) path's debug output; the block form turns it off.
        protected bool SseDebugVisibile;
        // Cascade length per repetition, kept as doubles and cast to uint or int wherever it is
        // counted.
        protected double[] _numloops;
        protected int _therepcount;

        // Coefficients of one biquad for plotting. a1 and a2 keep the sign that FilterMath
        // returns, while memory gets them negated, and every value is rounded through float before
        // it is stored.
        protected class AlgDataStructure
        {
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;
        }

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        // Five words per filter plus RepCount leading words for the cascade lengths; numLoops
        // {2,4,1} with RepCount 3 gives 7*5+3 = 38, the same value Code loads into R0.
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TotalFiterCount * 5 + RepCount; } // add Repcount for MaxCascadeeLength
        }

        // Three words plus two per stage of the longest cascade; MaxCascade 4 gives 11, matching
        // the J0 value Code emits.
        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 3 + (MaxCascade * 2); }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        // Cached response arrays for CalculateTF; the delay arrays are built once from the input's
        // frequency points and cleared by SetFS, so the next plot rebuilds them.
        private ComplexArr data;
        private ComplexArr zminusone;
        private ComplexArr zminustwo;
        private ComplexArr result;

        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISIMB1ChSPFilt()
        {
            gendataarr = new ArrayList();
        }

        // gendataarr starts empty here too, so cascades exist only after ReserveResources adds
        // them.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISIMB1ChSPFilt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            gendataarr = new ArrayList();
        }
        #endregion
   
        #region CodeGen
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Every new repetition starts with a one-stage cascade, and the matching numLoops
            // entry is set to 1 so the two lists stay the same length.
            AlgDataStructure[] newstruct = new AlgDataStructure[1];
            newstruct[0] = new AlgDataStructure();
            gendataarr.Add(newstruct);

            // _numloops is null before the first reservation, so the copy starts from length 0 and
            // the first call yields {1}.
            int currentlen = _numloops == null ? 0 : _numloops.Length;
            double[] tempnumloops = new double[currentlen + 1];
            for (int i = 0; i < currentlen; i++)
                tempnumloops[i] = numLoops[i];
            tempnumloops[currentlen] = 1;
            _numloops = tempnumloops;

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Removes the cascade of the last repetition; _numloops keeps at least one entry, so
            // with a single repetition only gendataarr shrinks.
            gendataarr.RemoveAt(gendataarr.Count - 1);

            if (_numloops.Length > 1)
            {
                double[] tempnumloops = new double[_numloops.Length - 1];
                for (int i = 0; i < _numloops.Length - 1; i++)
                    tempnumloops[i] = _numloops[i];
                _numloops = tempnumloops;
            }
        }

        public int CheckIdx
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _checkidx; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _checkidx = value; }
        }

        public bool Compiled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _compiled; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _compiled = value; }
        }

        // Setting this replaces the array without resizing gendataarr, whereas SendLoops does
        // both.
        public double[] numLoops
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _numloops; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _numloops = value; }
        }

        public int TheRepCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _therepcount; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _therepcount = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SelectIndexCtrl(int idx)
        { }

        // Changes which cascade is plotted and redraws at once; idx must be below gendataarr.Count
        // or the lookup in CalculateTF fails.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendIndex(int idx)
        {
            selFilt = (uint)idx;
            CalculateTF();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendLoops(double[] vals)
        {
            // MaxCascade is rebuilt from zero as the maximum over the first RepCount entries; vals
            // and gendataarr both need at least RepCount entries.
            _numloops = vals;
            MaxCascade = 0;
            // Update filter array list
            for (int j = 0; j < RepCount; j++)
            {
                if(_numloops[j]>MaxCascade)
                    MaxCascade = (uint)_numloops[j]; 
                // Only cascades whose length changed are replaced, and their new stages start with
                // all coefficients zero until a receive call fills them; unchanged cascades keep
                // their coefficients.
                if (_numloops[j] != (gendataarr[j] as AlgDataStructure[]).Length)
                {
                    AlgDataStructure[] tempstruct = new AlgDataStructure[(int)_numloops[j]];
                    for (int i = 0; i < tempstruct.Length; i++)
                    {
                        tempstruct[i] = new AlgDataStructure();
                    }
                    gendataarr[j] = tempstruct;
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateLoopCount()
        {
            // Recomputed from scratch so repeated calls do not accumulate; UpdateFiltersforGrowth
            // adjusts it between calls.
            TotalFiterCount = 0;
            for (int j = 0; j < RepCount; j++)
            {
                TotalFiterCount += (uint)numLoops[j];
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The first pin created becomes a control pin, which is the index select input that
            // Code tests before emitting the select block.
            if (PinCount == 0)
                data = BasePin.PinData.Control;
            return base.MakePin(dir, signal, data);
        }

        // The cascade for selFilt is looked up before the input response is checked for null, so
        // selFilt must name a valid repetition even when no response has arrived yet.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            //Gather East data from West pin -remote.  Returns array of TF data...
            AlgDataStructure[] tempstruct = (AlgDataStructure[])gendataarr[(int)selFilt];

            data = (Pins[1] as BasePin).TFarr;
            //Do your TF Chain calc with the information collected above....
            if ((Pins[1] as BasePin).TFarr != null)
            {
                // Built lazily because the frequency points come from the input response; they
                // stay in use until SetFS clears them.
                if (zminusone == null || zminustwo == null || result == null)
                {
                    zminusone = new ComplexArr(data.WArr, -1);
                    zminustwo = new ComplexArr(data.WArr, -2);
                    result = new ComplexArr(data.WArr);
                }
                // Each stage's response multiplies into the running product, so a cascade of
                // length zero forwards the input response as it is.
                for (int i = 0; i < tempstruct.Length; i++)
                {
                    data *= result.Polinomial(tempstruct[i].a1, tempstruct[i].a2, tempstruct[i].b0,
                        tempstruct[i].b1, tempstruct[i].b2, zminusone, zminustwo);
                }
                (Pins[2] as BasePin).TFarr = data;
                //Send result of chain East out...
                (Pins[2] as BasePin).SendToOpposedPin();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            // Clearing the caches after the base call makes the next CalculateTF rebuild them from
            // the current input response.
            bool rc = base.SetFS();

            zminusone = null;
            zminustwo = null;
            result = null;

            return rc;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateFiltersforGrowth(int growth)
        {
            TotalFiterCount += (uint)growth;    
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
        {
            // rep selects the repetition and index the stage within it, and both must be in range
            // for gendataarr and that cascade.
            AlgDataStructure[] algdata = (AlgDataStructure[])gendataarr[rep];
            FilterCoefficients filtercoeff = new FilterCoefficients();
            // A six-entry list has four parameters in arr[1..4] and the flag in arr[5]; a list of
            // any other length is read with the flag in arr[4], as for the three-parameter types 3
            // to 5.
            bool isactive = arr.Count == 6 ? (bool)arr[5] : (bool)arr[4];    // various parameter count for different filter types

            // Counts the stages of earlier repetitions; with numLoops {2,4,1} and rep 2 this is 6.
            CascadeFiltCount = 0;
            for (int j = 0; j < rep; j++)
            {
                CascadeFiltCount += (uint)numLoops[j];
            }

            try
            {
                double[] param = new double[5];
                if (isactive)
                {
                    // Types 0 to 2 take four parameters and types 3 to 5 take three, each with FS;
                    // any other type leaves filtercoeff as newly constructed.
                    switch ((int)arr[0])
                    {
                        case 0:
                            filtercoeff = FilterMath.Peaking((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
                            break;
                        case 1:
                            filtercoeff = FilterMath.LowShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
                            break;
                        case 2:
                            filtercoeff = FilterMath.HighShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
                            break;
                        case 3:
                            filtercoeff = FilterMath.GeneralLowPass((double)arr[1], (double)arr[2], (double)arr[3], FS);
                            break;
                        case 4:
                            filtercoeff = FilterMath.GeneralHighPass((double)arr[1], (double)arr[2], (double)arr[3], FS);
                            break;
                        case 5:
                            filtercoeff = FilterMath.PeakingFilter((double)arr[1], (double)arr[2], (double)arr[3], FS);
                            break;
                    }
                }
                else
                {
                    // An inactive stage is written as a pass-through: b0 is 1 and all other
                    // coefficients are 0.
                    filtercoeff.B0 = 1;
                    filtercoeff.B1 = 0;
                    filtercoeff.B2 = 0;
                    filtercoeff.A1 = 0;
                    filtercoeff.A2 = 0;
                }
                param[0] = filtercoeff.B0;
                param[1] = filtercoeff.B1;
                param[2] = filtercoeff.B2;
                // The feedback coefficients go to memory negated; for example, an A1 of -1.8 is
                // written as 1.8, while the plot copy below keeps -1.8.
                param[3] = -filtercoeff.A1;
                param[4] = -filtercoeff.A2;
                // for TF Plotting
                algdata[index].b0 = (float)param[0];
                algdata[index].b1 = (float)param[1];
                algdata[index].b2 = (float)param[2];
                algdata[index].a1 = (float)-param[3];
                algdata[index].a2 = (float)-param[4];

                ArrayPack = new FloatArrayPackage(this, Dsp, Text + rep + index, 5);
                ArrayPack.mode = 1;
                // With RepCount 3, numLoops {2,4,1}, rep 2 and index 0, the address is 3 + 5*(6+0)
                // = 33, which is the last five words of the 38-word block.
                ArrayPack.address = (uint)(RepCount + 5 * (CascadeFiltCount + index));//Skip first RepCount memory for MaxCascadeLength
                ArrayPack.DoubleValues = param;

                Dsp.Write(ArrayPack);
                // Replots the stored cascade for selFilt, which need not be the repetition just
                // written.
                this.CalculateTF();
            }
            catch
            {
                // Any failure inside the block, such as a bad cast or an index out of range,
                // surfaces as this ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException("", "Error in OutputErrmsg");
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Whole-cascade form of ReceiveSingleBiQuad: rarr holds eight entries per stage, with
            // the type at i*8+2, the parameters from i*8+3 and the active flag at i*8+7.
            AlgDataStructure[] algdata = (AlgDataStructure[])gendataarr[repcount];
            try
            {
                // The cascade lengths are written only with repetition 0, filling the first
                // RepCount words of parameter memory that the coefficient addresses skip.
                if (repcount == 0)
                {
                    FixInt32ArrayPackage CLenPack = new FixInt32ArrayPackage(this, Dsp, Text + "CLen" + repcount, 32, 0, (int)RepCount);
                    CLenPack.FriendlyName = "32 Bit Unsigned";
                    CLenPack.DoubleValues = numLoops;
                    CLenPack.mode = 1;
                    CLenPack.address = 0;
                    Dsp.Write(CLenPack);
                }

                CascadeFiltCount = 0;
                int i;
                for (i = 0; i < repcount; i++)
                {
                    CascadeFiltCount += (uint)numLoops[i];
                }

                // Five coefficients per stage, in the order b0, b1, b2, -A1, -A2, which is the
                // same layout ReceiveSingleBiQuad writes for one stage.
                double[] param = new double[(int)(5 * numLoops[repcount])];
                FilterCoefficients filtercoeff = new FilterCoefficients();

                for (i = 0; i < numLoops[repcount]; i++)
                {
                    // algdata must hold at least numLoops[repcount] stages, as SendLoops arranges;
                    // a shorter cascade throws here and ends in the catch below.
                    algdata[i] = new AlgDataStructure();
                    if ((bool)rarr[i * 8 + 7])
                    {
                        // filtercoeff is declared outside the loop, so any type outside 0 to 5
                        // keeps the coefficients of the previous stage.
                        switch ((int)rarr[i * 8 + 2])
                        {
                            case 0:
                                filtercoeff = FilterMath.Peaking((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], (double)rarr[i * 8 + 6], FS);
                                break;
                            case 1:
                                filtercoeff = FilterMath.LowShelf((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], (double)rarr[i * 8 + 6], FS);
                                break;
                            case 2:
                                filtercoeff = FilterMath.HighShelf((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], (double)rarr[i * 8 + 6], FS);
                                break;
                            case 3:
                                filtercoeff = FilterMath.GeneralLowPass((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], FS);
                                break;
                            case 4:
                                filtercoeff = FilterMath.GeneralHighPass((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], FS);
                                break;
                            case 5:
                                filtercoeff = FilterMath.PeakingFilter((double)rarr[i * 8 + 3], (double)rarr[i * 8 + 4], (double)rarr[i * 8 + 5], FS);
                                break;
                        }
                    }
                    else
                    {
                        filtercoeff.B0 = 1;
                        filtercoeff.B1 = 0;
                        filtercoeff.B2 = 0;
                        filtercoeff.A1 = 0;
                        filtercoeff.A2 = 0;
                    }


                    param[5 * i] = filtercoeff.B0;
                    algdata[i].b0 = (float)param[5 * i];

                    param[5 * i + 1] = filtercoeff.B1;
                    algdata[i].b1 = (float)param[5 * i + 1];

                    param[5 * i + 2] = filtercoeff.B2;
                    algdata[i].b2 = (float)param[5 * i + 2];

                    param[5 * i + 3] = -filtercoeff.A1;
                    algdata[i].a1 = -(float)param[5 * i + 3];

                    param[5 * i + 4] = -filtercoeff.A2;
                    algdata[i].a2 = -(float)param[5 * i + 4];


                }

                ArrayPack = new FloatArrayPackage(this, Dsp, Text +"BQ"+ repcount, 5 * (int)numLoops[repcount]);
                ArrayPack.FriendlyName = "BiQuad Loop Data" + repcount;
                ArrayPack.mode = 1;
                // The whole cascade goes out in one write, placed after the RepCount length words
                // and the 5*CascadeFiltCount words of earlier repetitions; repcount 1 with
                // numLoops {2,4,1} starts at 3 + 10 = 13.
                ArrayPack.address = (uint)(RepCount + 5 * CascadeFiltCount);//Skip first RepCount memory for MaxCascadeLength
                ArrayPack.DoubleValues = param;

                Dsp.Write(ArrayPack);
                this.CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Error in OutputErrmsg");
            }
        }

        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                // Refreshes MaxCascade, the cascade arrays and TotalFiterCount from _numloops, so
                // the constants below use the current lengths.
                this.SendLoops(_numloops);
                this.UpdateLoopCount();
                // The select block is emitted only when the first pin is a control input, which
                // MakePin makes it.
                if ((Pins[0] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[0] as BasePin).Data == BasePin.PinData.Control)
                {
                    arr.Add(CG.comment + ((Pins[0] as BasePin).Name + " - "));
                    arr.Add("{@DATAPATH}");
                    arr.Add("F3 = DM(" + RepCount + ");");
                    arr.Add("F4 = 1;");
                    arr.Add("F5 = F3 + F4;");
                    arr.Add("R0 = F5 - F1;");
                    arr.Add(Text + ";");
                    arr.Add("IF LT JUMP (PC, PASS_3);");
                    arr.Add(Text);
                    arr.Add("");
                    // Emits the same 2*MaxCascade+3 value as SizeCirc32Mem.
                    arr.Add("J0 = " + ((MaxCascade * 2) + 3) + ";");
                    arr.Add("M1 = 0;");
                    arr.Add("L1 = 0;");
                    arr.Add("FLUSH CACHE;");
                    arr.Add("PASS_3:");

                    // Emits the same size as SizeParamMem: five words per filter plus RepCount.
                    arr.Add("R0 = " + (5 * TotalFiterCount + RepCount) + ";"); //Include ResepCount space for MaxLength
                }

                // Starts at 1 because Pins[0] is handled above; the output pin fails the direction
                // test, so only the signal input gets this block.
                for (int i = 1; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        arr.Add(CG.comment + ((Pins[i] as BasePin).Name));
                        arr.Add("CALL GlobalPointerSetback;");
                        arr.Add("R0 = M1;");
                        arr.Add("DM(M1,I0) = R0;");
                        arr.Add("R0 = DM(M1,I0);");
                        arr.Add("R0 = R0 + " + Text + "_" + i + ";");
                        arr.Add("DM(M1,I0) = R0;");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add(Text + "_" + i);
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                    }
                }
                return arr;
            }
        }
    };
}
