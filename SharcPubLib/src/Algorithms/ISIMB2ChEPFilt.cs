/*
 * Implements a two-channel cascade of second-order sections whose coefficients are kept per
 * repeat, one bank per repeat in gendataarr, with each repeat's section count in numLoops.
 * ReserveResources and ReturnResources grow or shrink both lists by one repeat. SendLoops resizes
 * the banks and finds MaxCascade, and UpdateLoopCount totals the sections that size parameter
 * memory. ReceiveData computes a whole bank and ReceiveSingleBiQuad one section; each writes five
 * values per section into parameter memory after the per-repeat counts, then calls CalculateTF.
 * CalculateTF passes each channel's incoming frequency response through the bank chosen by
 * SendIndex, and Code emits assembler declarations sized from the same counts.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    /// <summary>
    /// Pins are indexed in declaration order: pin 0 is the index select input, pins 1 and 2 are the
    /// channel inputs, and pins 3 and 4 are the matching outputs that CalculateTF writes to.
    /// </summary>
    [Serializable]
    [TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float.2 Ch")]
    [AlgFriendlyName("2Ch ISIMB Filter Float - Extended Precision")]
    [PinsAttribute(3, 2)]
    [PinNameAtt(new string[] { "Index Select Input", "Ch1 Input", "Ch2 Input" }, new string[] { "Ch1 Output", "Ch2 Output" })]
    public class ISIMB2ChEPFilt : BaseSharcAlgorithm, RALDARENCtrls.IISIB, RALDARENCtrls.IISIB_IBQ, ISharcDSP, ISharc46xDSP
    {
        #region ------------------ Globals -------------------

        //Declare Master Global List to Hold IsisParameter and Filter Information 
        //SubLists will have lengths of NumLoops for each IsisFilterParameter
        //ie: gendataarr[0] will be an IsisFilterParameter 
        protected ArrayList gendataarr;

        //Declare Memory Pointer 
        protected FloatArrayPackage ArrayPack;
        // Sum of numLoops over all repeats, kept by UpdateLoopCount and UpdateFiltersforGrowth; it
        // sizes the coefficient area of parameter memory.
        protected uint TotalFiterCount;
        // Largest section count of any repeat, set by SendLoops; it sizes the circular memory and
        // the Index declaration emitted by Code.
        protected uint MaxCascade;

        //Global filter count starting from beginning of parameter memory
        protected uint CascadeFiltCount;

        //Global Index Select
        protected uint selFilt;

        #endregion //Globals

        #region ------------------ Constructor Declarations -------------------
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISIMB2ChEPFilt() : base()
        {
            // Starts empty; ReserveResources adds one bank per repeat, so the list's length
            // follows the repeat count.
            gendataarr = new ArrayList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISIMB2ChEPFilt(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A deserialized block also starts with no banks here; each bank is allocated again
            // through ReserveResources and SendLoops.
            gendataarr = new ArrayList();
        }
        #endregion

        #region ------------------- Size Points ----------------

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The block declares no 32-bit state memory.
                long fx =   0;

                return fx;
            }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The block declares no 48-bit state memory.
                long fx =   0;

                return fx;
            }
        }

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Parameter memory holds one count word per repeat followed by five coefficients
                // per section; for example, numLoops {2,4,1} with RepCount 3 gives 7*5 + 3 = 38
                // words.
                return (long)((long)(TotalFiterCount * 5) + this.RepCount);
            }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // No 32-bit circular memory is requested.
                long fx =   0;

                return fx;
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Grows by four words per section of the longest cascade on top of six fixed
                // words; for example, MaxCascade 4 gives 6 + 16 = 22.
                long fx =   (6 + MaxCascade * 4);

                return fx;
            }
        }
        #endregion //SizeCirc48Mem

        #region -------------------- Resource Management ---------------
        //ReserveResources and ReturnResources:
        //This is where you will either extend the master memory storage by allocating
        //more memory, or reduce the storage by returning the memory
        //allocated for a new repeat

        #region Declare Variables

        //Holds int values of each NumLoops
        protected int _checkidx;

        //Flag to test whether Algorithm has been compiled
        protected bool _compiled;

        //The actual NumLoop double array. Doubles needed for XML Serialization
        protected double[] _numloops;

        //Master repeat count for the Algorithm
        protected int _therepcount;

        #endregion //Member Variables

        #region Resource Handling Functions
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure[] TempStructs;

            int length, i;
            double[] doubleArr;

            //Add default Alg Structure to Master Parameter Memory Area
            TempStructs = new AlgDataStructure[1];
            // A new repeat starts with a single section whose coefficients are all zero until
            // ReceiveData or ReceiveSingleBiQuad fills them.
            TempStructs[0] = new AlgDataStructure();
            gendataarr.Add(TempStructs);

            // A null array counts as empty, so the first reservation produces {1}.
            length = (_numloops == null) ? 0 : _numloops.Length;
            doubleArr = new double[length + 1];
            i = 0;

            for (; i < length; i++)
            {
                doubleArr[i] = this.numLoops[i];
            }

            // The new repeat's count is set to 1 to match the one-section bank added above; for
            // example, {2,4} becomes {2,4,1}.
            doubleArr[length] = 1;
            this._numloops = doubleArr;
            return true;

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            //remove last elements from master lists
            gendataarr.RemoveAt(gendataarr.Count - 1);

            // Only the bank list loses its last entry whenever this runs; the count array keeps at
            // least one entry, so {3} stays {3} while {2,4,1} becomes {2,4}.
            if (this._numloops.Length > 1)
            {
                double[] doubleArr = new double[this.numLoops.Length - 1];
                for (int i = 0; i < this.numLoops.Length - 1; i++)
                {
                    doubleArr[i] = this.numLoops[i];
                }
                this.numLoops = doubleArr;
            }
        }
        #endregion
        #endregion //Resource Management
        
        #region -------------------- IISIMB Members --------------

        /* Setters and Getters for NumLoops */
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
        {
           
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendIndex(int idx)
        {
            // Chooses which repeat's bank CalculateTF draws, then refreshes the outputs straight
            // away.
            selFilt = (uint)idx;
            CalculateTF();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendLoops(double[] vals)
        {
            if (true)
            {

                // The caller's array is kept as is, not copied, so later changes to it are seen
                // here.
                this._numloops = vals;


                // Reset before the scan so that a cascade that got shorter also lowers the
                // maximum; the cast truncates any fractional count.
                MaxCascade = 0;
                for (int i = 0; i < RepCount; i++)
                {
                    if (this._numloops[i] > MaxCascade)
                    {
                        MaxCascade = (uint)this._numloops[i];
                    }

                    // if new nloops is different from array___ add or remove filters
                    if (this._numloops[i] != ((AlgDataStructure[])gendataarr[i]).Length)
                    {
                        AlgDataStructure[] val = new AlgDataStructure[(long)this._numloops[i]];
                        for (int j = 0; j < val.Length; j++)
                        {
                            val[j] = new AlgDataStructure();
                        }
                        gendataarr[i] = val;
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateLoopCount()
        {
            // Recomputed from scratch over the first RepCount entries, so numLoops must have at
            // least that many; for example, {2,4,1} gives 7.
            TotalFiterCount = 0;
            for (int i = 0; i < RepCount; i++)
            {
                this.TotalFiterCount += (uint)this.numLoops[i];
            }
        }

        #endregion //IISIMB Interface

        #region ---------------------- Pin Stuff ------------------
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 0)
            {
                // The first pin created, the index select input, always becomes a complex-data pin
                // whatever data type is requested.
                data = BasePin.PinData.Complex;
            }
            return base.MakePin(dir, signal, data);
        }
        #endregion
        
        #region -------------------- Algorithm Stuff -----------------
        // Coefficients of one section; a1 and a2 keep the sign returned by the filter math, the
        // opposite of the negated values written to the processor.
        protected class AlgDataStructure
        {
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public AlgDataStructure()
            {
            }
        }
        #endregion

        #region -------------- TransferFunction Handling --------------
        /*after resources returned/allocated, calls calculate TF -> Calculate TF then calls download */
        private Analog.ComplexN.ComplexArr data1;
        // Delay arrays and the evaluation object for each channel are built once per frequency
        // grid and reused; SetFS clears them.
        private Analog.ComplexN.ComplexArr data2;
        private Analog.ComplexN.ComplexArr zminusone1;
        private Analog.ComplexN.ComplexArr zminustwo1;
        private Analog.ComplexN.ComplexArr zminusone2;
        private Analog.ComplexN.ComplexArr zminustwo2;
        private Analog.ComplexN.ComplexArr result1;
        private Analog.ComplexN.ComplexArr result2;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            if (true)
            {
                // Only the bank of the repeat selected by SendIndex is drawn, so selFilt must be
                // below the number of banks.
                AlgDataStructure[] TempStructs = (AlgDataStructure[])gendataarr[(int)selFilt];

                /*declare freq and data size */
                data1 = ((BasePin)this.Pins[1]).TFarr;
                data2 = ((BasePin)this.Pins[2]).TFarr;

                if (((BasePin)this.Pins[1]).TFarr != null)
                {

                    // Built lazily from the input's frequency points the first time a response
                    // arrives after creation or after SetFS.
                    if (zminusone1 == null || zminustwo1 == null || result1 == null)
                    {
                        zminusone1 = new Analog.ComplexN.ComplexArr(data1.WArr, -1);
                        zminustwo1 = new Analog.ComplexN.ComplexArr(data1.WArr, -2);
                        result1 = new Analog.ComplexN.ComplexArr(data1.WArr);
                    }


                    for (int i = 0; i < TempStructs.Length; i++)
                    {
                        // Each section's response, evaluated with the cached z^-1 and z^-2 arrays,
                        // is multiplied into the running product, so the output shows the whole
                        // cascade in series.
                        data1 = data1 * result1.Polinomial(TempStructs[i].a1,
                                                                        TempStructs[i].a2,
                                                                        TempStructs[i].b0,
                                                                        TempStructs[i].b1,
                                                                        TempStructs[i].b2,
                                                                        zminusone1,
                                                                        zminustwo1);
                    }

                    (this.Pins[3] as BasePin).TFarr = data1;
                    (this.Pins[3] as BasePin).SendToOpposedPin();

                }

                // Channel 2 uses its own caches, so the two inputs may carry different frequency
                // grids.
                if (((BasePin)this.Pins[2]).TFarr != null)
                {

                    if (zminusone2 == null || zminustwo2 == null || result2 == null)
                    {
                        zminusone2 = new Analog.ComplexN.ComplexArr(data2.WArr, -1);
                        zminustwo2 = new Analog.ComplexN.ComplexArr(data2.WArr, -2);
                        result2 = new Analog.ComplexN.ComplexArr(data2.WArr);
                    }


                    for (int i = 0; i < TempStructs.Length; i++)
                    {
                        data2 = data2 * result2.Polinomial(TempStructs[i].a1,
                                                                        TempStructs[i].a2,
                                                                        TempStructs[i].b0,
                                                                        TempStructs[i].b1,
                                                                        TempStructs[i].b2,
                                                                        zminusone2,
                                                                        zminustwo2);
                    }

                    (this.Pins[4] as BasePin).TFarr = data2;
                    (this.Pins[4] as BasePin).SendToOpposedPin();

                }
            }
        }

        /*BaseAlgorithm new definition */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            // Dropping the cached delay arrays forces CalculateTF to rebuild them for the new
            // sample rate's frequency points.
            bool flag = base.SetFS();

            zminusone1 = null;
            zminustwo1 = null;
            result1 = null;

            zminusone2 = null;
            zminustwo2 = null;
            result2 = null;

            return flag;
        }

        #endregion //TF_Accessories
        
        #region ----------- Download Accessories --------------

        /* Has to be called whenever a new filter is added so that it's param memory
         * can be declared off the bottom of the param memory -> 
         * NumLoops[1] should have been changed through MakePinForm by the user*/

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateFiltersforGrowth(int growth)
        {
            // A negative growth cast to uint wraps in the default unchecked context, so the total
            // still drops by its size; for example, 7 with growth -2 becomes 5.
            TotalFiterCount += (uint)growth;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
        {
            if (true)
            {
                AlgDataStructure[] TempStructs = (AlgDataStructure[])gendataarr[rep];

                WeldeLin.FilterCoefficients coefficients = new WeldeLin.FilterCoefficients();
                // The update flag sits after the parameters: at arr[5] when four parameters are
                // sent, otherwise at arr[4] after three.
                bool shouldupdate = (arr.Count == 6) ? (bool)arr[5] : (bool)arr[4];

                // Counts the sections of all earlier repeats to find where this repeat's
                // coefficients begin; for example, rep 2 with numLoops {2,4,1} gives 6.
                CascadeFiltCount = 0;
                for (int i = 0; i < rep; i++)
                {
                    CascadeFiltCount += (uint)numLoops[i];
                }

                try
                {
                    double[] ArrayToSend = new double[5];

                    if (shouldupdate)
                    {
                        // arr[0] picks the filter type: 0 peaking, 1 low shelf and 2 high shelf
                        // take four parameters; 3 low pass, 4 high pass and 5 peaking filter take
                        // three. Any other value leaves the coefficients at their defaults.
                        switch ((int)arr[0])
                        {
                            case 0:
                                {
                                    coefficients = WeldeLin.FilterMath.Peaking((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
                                    break;
                                }
                            case 1:
                                {
                                    coefficients = WeldeLin.FilterMath.LowShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
                                    break;
                                }
                            case 2:
                                {
                                    coefficients = WeldeLin.FilterMath.HighShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);

                                    break;
                                }
                            case 3:
                                {
                                    coefficients = WeldeLin.FilterMath.GeneralLowPass((double)arr[1], (double)arr[2], (double)arr[3], FS);

                                    break;
                                }
                            case 4:
                                {
                                    coefficients = WeldeLin.FilterMath.GeneralHighPass((double)arr[1], (double)arr[2], (double)arr[3], FS);

                                    break;
                                }
                            case 5:
                                {
                                    coefficients = WeldeLin.FilterMath.PeakingFilter((double)arr[1], (double)arr[2], (double)arr[3], FS);

                                    break;
                                }
                        }
                    }
                    else
                    {
                        // With updating turned off, the section becomes a unity pass-through: b0
                        // is 1 and every other coefficient is 0.
                        coefficients.B0 = 1;
                        coefficients.B1 = 0;
                        coefficients.B2 = 0;
                        coefficients.A1 = 0;
                        coefficients.A2 = 0;
                    }

                    //Save coefficients in Array ToSend and Object Fields
                    ArrayToSend[0] = coefficients.B0;
                    ArrayToSend[1] = coefficients.B1;
                    ArrayToSend[2] = coefficients.B2;
                    // The feedback coefficients are written negated; the structure below negates
                    // them back, so it holds the original sign at float precision.
                    ArrayToSend[3] = -coefficients.A1;
                    ArrayToSend[4] = -coefficients.A2;

                    TempStructs[index].b0 = (float)ArrayToSend[0];
                    TempStructs[index].b1 = (float)ArrayToSend[1];
                    TempStructs[index].b2 = (float)ArrayToSend[2];
                    TempStructs[index].a1 = -(float)ArrayToSend[3];
                    TempStructs[index].a2 = -(float)ArrayToSend[4];

                    // Only this one section's five words are written, so the other sections of the
                    // bank keep their values in memory.
                    ArrayPack = new FloatArrayPackage(this, Dsp, Text + "__idx_" + rep.ToString() + index.ToString(), 5);
                    ArrayPack.mode = 1;
                    // The counts occupy the first RepCount words, so the section sits at RepCount
                    // + 5*(earlier sections + index); for example, RepCount 3, rep 1 and index 2
                    // with numLoops {2,4,1} give 3 + 5*4 = 23.
                    ArrayPack.address = (uint)(RepCount + (5 * (CascadeFiltCount + index)));

                    ArrayPack.DoubleValues = ArrayToSend;

                    Dsp.Write(ArrayPack);

                    //Recalc Transfer Function
                    this.CalculateTF();

                }
                catch
                {
                    // Any failure while reading the settings, computing coefficients or writing is
                    // reported as one out-of-range error with the localized "coeffError" message.
                    throw (new System.ArgumentOutOfRangeException("", Program.rm.GetString("coeffError")));
                }
            }
        }

        /* Analog Devices a1, a2,  b0, b1, b2 order */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            if (true)
            {

                // The bank for this repeat must already be sized to numLoops[repcount], because
                // sections are stored by position j below.
                AlgDataStructure[] TempStructs = (AlgDataStructure[])gendataarr[repcount];
                try
                {
                    // The section counts of every repeat are written with repeat 0, once per full
                    // download, rather than once per repeat.
                    if (repcount == 0)
                    {
                        FixInt32ArrayPackage FixVals = new FixInt32ArrayPackage(this, Dsp, Text + "_NumFilts_", 32, 0, (int)this.RepCount); //reconstruct _NumFilts from data
                        FixVals.FriendlyName = "Renvirel The Number of Filters Are...";
                        FixVals.DoubleValues = this.numLoops;
                        FixVals.mode = 1;
                        // The counts fill addresses 0 to RepCount-1, which is why every
                        // coefficient address is offset by RepCount.
                        FixVals.address = 0; //Explicitly put #FiltperRep's from address 0

                        Dsp.Write(FixVals);
                    }

                    /* Download Filter Parameters */
                    CascadeFiltCount = 0;
                    int i;
                    for (i = 0; i < repcount; i++)
                    {
                        CascadeFiltCount += (uint)numLoops[i];
                    }

                    /* Check if FilterNum Selection Is Full-Permanent Filters or Truncated */
                    double[] ArrayToSend = new double[5 * (int)this.numLoops[repcount]];
                    WeldeLin.FilterCoefficients coefficients = new WeldeLin.FilterCoefficients();

                    for (int j = 0; j < this.numLoops[repcount]; j++)
                    {
                        TempStructs[j] = new AlgDataStructure();
                        // Settings arrive eight per section: index 8j+2 is the filter type, 8j+3
                        // to 8j+6 are the parameters and 8j+7 is the update flag; for example,
                        // section 1 reads its type at 10 and its flag at 15.
                        if ((bool)rarr[8 * j + 7]) //if (should update coefficients)
                        {
                            switch ((int)rarr[8 * j + 2])
                            {
                                case 0:
                                    {
                                        coefficients = WeldeLin.FilterMath.Peaking((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], (double)rarr[8 * j + 6], FS);
                                        break;
                                    }
                                case 1:
                                    {
                                        coefficients = WeldeLin.FilterMath.LowShelf((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], (double)rarr[8 * j + 6], FS);
                                        break;
                                    }
                                case 2:
                                    {
                                        coefficients = WeldeLin.FilterMath.HighShelf((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], (double)rarr[8 * j + 6], FS);

                                        break;
                                    }
                                case 3:
                                    {
                                        coefficients = WeldeLin.FilterMath.GeneralLowPass((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], FS);

                                        break;
                                    }
                                case 4:
                                    {
                                        coefficients = WeldeLin.FilterMath.GeneralHighPass((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], FS);

                                        break;
                                    }
                                case 5:
                                    {
                                        coefficients = WeldeLin.FilterMath.PeakingFilter((double)rarr[8 * j + 3], (double)rarr[8 * j + 4], (double)rarr[8 * j + 5], FS);

                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // The same coefficient object is reused for every section, so a
                            // section that is not updated must set all five values to unity here.
                            coefficients.B0 = 1;
                            coefficients.B1 = 0;
                            coefficients.B2 = 0;
                            coefficients.A1 = 0;
                            coefficients.A2 = 0;
                        }

                        //Save coefficients in Array ToSend and Object Fields
                        ArrayToSend[5 * j] = coefficients.B0;
                        TempStructs[j].b0 = (float)ArrayToSend[5 * j];
                        ArrayToSend[5 * j + 1] = coefficients.B1;
                        TempStructs[j].b1 = (float)ArrayToSend[5 * j + 1];
                        ArrayToSend[5 * j + 2] = coefficients.B2;
                        TempStructs[j].b2 = (float)ArrayToSend[5 * j + 2];
                        ArrayToSend[5 * j + 3] = -coefficients.A1;
                        TempStructs[j].a1 = (float)-ArrayToSend[5 * j + 3];
                        ArrayToSend[5 * j + 4] = -coefficients.A2;
                        TempStructs[j].a2 = (float)-ArrayToSend[5 * j + 4];
                    }//for numloopsrep

                    ArrayPack = new FloatArrayPackage(this, Dsp, Text + "__idx_" + repcount.ToString(), 5 * (int)this.numLoops[repcount]);
                    ArrayPack.FriendlyName = "Base Parameter Address " + repcount.ToString();
                    ArrayPack.mode = 1;
                    // Repeat blocks are packed back to back after the count words; for example,
                    // RepCount 3 and repcount 2 with numLoops {2,4,1} start at 3 + 5*6 = 33.
                    ArrayPack.address = (uint)(RepCount + (5 * CascadeFiltCount));

                    ArrayPack.DoubleValues = ArrayToSend;

                    Dsp.Write(ArrayPack);

                    /* Recalc Transfer Function */
                    this.CalculateTF();

                }//try
                catch
                {
                    throw (new System.ArgumentOutOfRangeException("", Program.rm.GetString("coeffError")));
                }

            }
        }//ReceiveData

        #endregion

        #region ------------------------ CODE Accessories -------------------
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList CodeArr;
                {

                CodeArr = new ArrayList();
                // Brings MaxCascade and TotalFiterCount in line with numLoops before they size the
                // declarations; this can also rebuild, and so clear, any bank whose length no
                // longer matches.
                SendLoops(numLoops);
                UpdateLoopCount();

                //Loop Through Pins
                for (int i = 0; i < base.PinCount; i++)
                {
                    // Complex inputs, such as the index select pin, get a data-memory buffer and a
                    // program-memory Index area of MaxCascade*2 + 3 words; for example, MaxCascade
                    // 4 gives 11.
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Complex)
                    {

                        //Code for buffer delay line
                        CodeArr.Add("  .SECTION/DM   seg_dmda;");
                        CodeArr.Add("  .VAR $Cir" + (base.Pins[i] as BasePin).Name + ";"); //need to declare inside a bank
                        CodeArr.Add("  .VAR Num" + this.RepCount + " dup (0.0);"); //I/O BUFFERING ABOVE PARAM
                        CodeArr.Add("  .ENDSEG;");

                        //Code for Pins
                        CodeArr.Add("  .SECTION/PM   seg_pmco;");
                        CodeArr.Add("  .global " + base.Text + "__idx_" + i + ";");
                        CodeArr.Add(base.Text + "__idx_" + i + "_input;");
                        CodeArr.Add("  .VAR Index=" + (MaxCascade * 2 + 3) + " dup (0.0);");
                        CodeArr.Add("  .ENDSEG;");
                        CodeArr.Add(" ");
                    }
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Float)
                    {
                        //Code for Pins
                        CodeArr.Add("  .SECTION/PM   seg_pmco;");
                        CodeArr.Add("  .global " + (base.Pins[i] as BasePin).Name + ";");
                        CodeArr.Add("  .VAR " + (base.Pins[i] as BasePin).Name + "=0.0 ;");

                        //Code for buffer delay line
                        CodeArr.Add("  .SECTION/DM   seg_adat1;");
                        CodeArr.Add("  .VAR $Cir" + (base.Pins[i] as BasePin).Name + ";"); //need to declare inside a bank
                        // The float-input buffer is sized from the first repeat's section count
                        // only: one word more than numLoops[0].
                        CodeArr.Add("  .VAR Num" + this.RepCount + "=" + (1 + numLoops[0]) + " dup (0.0);"); //I/O BUFFERING ABOVE PARAM
                        CodeArr.Add("  .ENDSEG;");
                    }

  
                }
                // The declared parameter block has the same size as SizeParamMem; for example,
                // numLoops {2,4,1} gives 5*7 + 3 = 38 words.
                CodeArr.Add("  .VAR det_idx_PARAM" + "=" + ((5 * TotalFiterCount + this.RepCount)).ToString() + " dup (0.0);");

                return CodeArr;
                }
            }

        }

        #endregion
    }
}//namespace
