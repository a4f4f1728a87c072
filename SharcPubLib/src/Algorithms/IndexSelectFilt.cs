/*
 * Implements a bank of second-order filters whose coefficients all sit in one parameter block: two
 * scale words first, then five words per filter, with a separate index input choosing which set
 * runs. ReceiveData rebuilds and writes the whole block from a flat list of 13-entry filter
 * records, while ReceiveSingleBiQuad recomputes one filter and writes only its five words. Both
 * methods keep a copy of one filter's coefficients in gendataarr and then call CalculateTF, which
 * applies those coefficients to each input's transfer function and passes the result to the paired
 * output. ReserveResources must have added a gendataarr entry before either receive method runs,
 * because both index into it. The memory-size properties and the Code property change layout once
 * there are more than two repetitions: the circular buffers move to SIMD memory and a different
 * code body is emitted.
 */
using System;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib;
using System.Collections;
using RALDARENCtrls.Filters;
using System.Runtime.Serialization;
using FixIntLib;
using Analog.BaseLib.Algorithm;
using System.Windows.Forms;
using Northwoods.Go;

namespace SharcPubLib
{
    [Serializable]
    [PinsAttribute(2, 1)]
    [PinNameAtt(new string[] { "Index Select Input", "Input" }, new string[] { "Output" })]
    [TreeToolBoxAtt("Second Order.Look Up.Single Precision Float")]
    [AlgFriendlyName("Index Lookup Second Order Filter")]
    public class IndexSelectFilt:BaseSharcAlgorithm, IMultipleFilterSelect, IIndividualBiQuad, ISharcDSP , ISharc46xDSP
    {
        // Write cursor into the coefficient array that ReceiveData fills. It restarts at 2 on
        // every call so the two scale words are never overwritten, and it advances by five for
        // each filter.
        protected int increment;
        // Index of the filter whose coefficients are copied for the frequency response. It is 0
        // when there is only one filter or the cell has just been loaded; otherwise it is the
        // cell's selected filter.
        protected int sel;
        // Holds one AlgDataStructure per reservation made by ReserveResources. ReceiveData reads
        // entry repcount, while ReceiveSingleBiQuad and CalculateTF always use entry 0, so the
        // list must never be empty when they run.
        protected ArrayList gendataarr; // stores the generic data

        // Holds the transfer function of the input currently being processed in CalculateTF. The
        // same field is reused for each repetition and is then stored on that repetition's output
        // pin.
        protected ComplexArr data; // temporarily stores the TFarr for the input
        // all below are ComplexArr's and are initialized the first rep
        protected ComplexArr zminusone; // stores z^-1
        // Built once on the same frequency grid as the first input's transfer function. Later
        // inputs are assumed to share that grid, because the arrays are not rebuilt while all
        // three are non-null.
        protected ComplexArr zminustwo; // stores z^-2
        // Receives the evaluated polynomial in CalculateTF. It is created together with zminusone
        // and zminustwo, the first time any input has a transfer function.
        protected ComplexArr result; // store the result of calculations
        public override long SizeState32Mem
        {
            get
            {
                return 6;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }
      
        // Two scale words plus five coefficients per filter, the same layout ReceiveData writes.
        // For example, 4 filters need 2 + 20 = 22 words. The size does not depend on RepCount,
        // because all repetitions read one shared block.
        public override long SizeParamMem
        {
            get
            {
                return 2 + (5 * this.NumFilters);
            }
        }
       
        // Ten words per repetition when there are one or two repetitions (2 repetitions give 20
        // words). Above two repetitions this returns 0 and SizeSIMDCirc32Mem reserves the memory
        // instead, using the same threshold as the Code property.
        public override long SizeCirc32Mem
        {
            get
            {
                if (this.RepCount > 2)
                {
                    return 0;
                }
                else
                {
                    return this.RepCount * 2 * 5;
                }

            }
        }
        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }
       
        // Two scratch words per repetition, for example 6 words for 3 repetitions.
        public override long SizeScratchMem
        {
            get
            {
                return 2 * this.RepCount;
            }
        }
        // Mirror of SizeCirc32Mem: it reserves RepCount * 10 words only above two repetitions (3
        // repetitions give 30 words), so exactly one of the two properties is ever non-zero.
        public override long SizeSIMDCirc32Mem
        {
            get
            {
                if (this.RepCount > 2)
                {
                    return this.RepCount * 2 * 5;
                }
                else
                {
                    return 0;
                }

            }
        }
        /// <summary>
        /// Gets the number of filters stored in this cell.
        /// </summary>
        protected uint NumFilters
        {
            get
            {
                return (uint)(this.Cell as IMultipleFilterSelectCell).NumberOfFilters;
            }
        }

        public IndexSelectFilt()
        {
            this.gendataarr = new ArrayList();
        }
        public IndexSelectFilt(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.gendataarr = new ArrayList();
        }

        // Recomputes one filter from its settings list and writes only that filter's five words to
        // parameter memory. arr[0] selects the filter type, the last element is a bypass flag, and
        // the meaning of the remaining positions depends on the type. The result is also copied
        // into gendataarr entry 0 before the response is recalculated.
        public virtual void ReceiveSingleBiQuad(ArrayList arr, int index)
        {
            // Always entry 0, whatever index is, so the displayed response follows the filter
            // edited most recently, not the filter chosen by sel.
            AlgDataStructure structagain = gendataarr[0] as AlgDataStructure;

            FloatArrayPackage fap = new FloatArrayPackage((object)this, this.Dsp, this.Text + ProtectedStrings.Table.Get(54212) + index.ToString() + ProtectedStrings.Table.Get(217484), 5);

            // Five values in the order B0, B1, B2, -A1, -A2, matching one filter's slot in the
            // parameter block.
            double[] doubarr = new double[5];

            WeldeLin.FilterCoefficients coeff = null;
            // When the last element is true, the filter is bypassed and the identity coefficients
            // set further down are used instead.
            if (!((bool)arr[arr.Count - 1]))
            {

                switch ((int)arr[0])
                {
                    case 0:
                        coeff = WeldeLin.FilterMath.Peaking((double)arr[3], (double)arr[4], (double)arr[5], (double)arr[6], this.FS);
                        break;
                    // For the shelving, general, Butterworth, Bessel and Chebyshev types, arr[3]
                    // chooses the variant: 0 gives the low form and 1 gives the high form, and the
                    // parameters start at arr[4].
                    case 1:// shelving
                        if ((int)arr[3] == 0)
                        {
                            coeff = WeldeLin.FilterMath.LowShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], this.FS);
                        }
                        if ((int)arr[3] == 1)
                        {
                            coeff = WeldeLin.FilterMath.HighShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], this.FS);
                        }
                        break;
                    case 2:
                        if ((int)arr[3] == 0)
                        {
                            coeff = WeldeLin.FilterMath.GeneralLowPass((double)arr[4], (double)arr[5], (double)arr[6], this.FS);
                        }
                        if ((int)arr[3] == 1)
                        {
                             coeff = WeldeLin.FilterMath.GeneralHighPass((double)arr[4], (double)arr[5], (double)arr[6], this.FS);
                        }
                        break;
                    case 3:
                        if ((int)arr[3] == 0)
                        {
                            coeff = WeldeLin.FilterMath.ButterWorthLowPass((double)arr[4], (double)arr[5], this.FS);
                        }
                        if ((int)arr[3] == 1)
                        {
                            coeff = WeldeLin.FilterMath.ButterWorthHighPass((double)arr[4], (double)arr[5], this.FS);
                        }
                        break;
                    case 4:
                        if ((int)arr[3] == 0)
                        {
                            coeff = WeldeLin.FilterMath.BesselLowPass((double)arr[4], (double)arr[5], this.FS);
                        }
                        if ((int)arr[3] == 1)
                        {
                            coeff = WeldeLin.FilterMath.BesselHighPass((double)arr[4], (double)arr[5], this.FS);
                        }
                        break;
                    // Position 6 is passed before position 5 here, unlike the other types, which
                    // pass their parameters in list order.
                    case 5:
                        if ((int)arr[3] == 0)
                        {
                            coeff = WeldeLin.FilterMath.ChebyshevLowPass((double)arr[4], (double)arr[6], (double)arr[5], this.FS);
                        }
                        if ((int)arr[3] == 1)
                        {
                            coeff = WeldeLin.FilterMath.ChebyshevHighPass((double)arr[4], (double)arr[6], (double)arr[5], this.FS);
                        }
                        break;
                    // The first-order type takes its settings from positions 3 to 10. The booleans
                    // at 4 and 6 switch each stage from Low to High, and the booleans at 9 and 10
                    // are passed through unchanged.
                    case 6:
                        WeldeLin.FirstOrderType first = WeldeLin.FirstOrderType.LowPass;
                        WeldeLin.FirstOrderType second = WeldeLin.FirstOrderType.LowPass;
                        if ((bool)arr[4])
                        {
                            first = WeldeLin.FirstOrderType.HighPass;
                        }
                        if ((bool)arr[6])
                        {
                            second = WeldeLin.FirstOrderType.HighPass;
                        }

                        coeff = WeldeLin.FilterMath.FirstOrderFilters((double)arr[3], first, (double)arr[5], second, (double)arr[7], (double)arr[8], (bool)arr[9], (bool)arr[10], this.FS);
                        break;
                    // Raw coefficients given directly in the order A1, A2, B0, B1, B2 at positions
                    // 3 to 7, with no use of the sample rate.
                    case 7:
                        coeff = new WeldeLin.FilterCoefficients();
                        coeff.A1 = (double)arr[3];
                        coeff.A2 = (double)arr[4];
                        coeff.B0 = (double)arr[5];
                        coeff.B1 = (double)arr[6];
                        coeff.B2 = (double)arr[7];
                        break;
                    case 8: // all pass
                        coeff = WeldeLin.FilterMath.AllPass((double)arr[3], (double)arr[4], (double)arr[5], this.FS);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Identity filter: B0 = 1 and every other term 0, so the output equals the input.
                coeff = new WeldeLin.FilterCoefficients();
                coeff.A1 = 0;
                coeff.A2 = 0;
                coeff.B0 = 1;
                coeff.B1 = 0;
                coeff.B2 = 0;
            }

            doubarr[0] = coeff.B0;
            doubarr[1] = coeff.B1;
            doubarr[2] = coeff.B2;
            // The feedback terms are stored negated. For example, A1 = -1.8 is written to memory
            // as 1.8.
            doubarr[3] = -1.0 * coeff.A1;
            doubarr[4] = -1.0 * coeff.A2;

            structagain.b0 = doubarr[0];
            structagain.b1 = doubarr[1];
            structagain.b2 = doubarr[2];
            // Negating again restores the original sign for the response calculation: 1.8 in the
            // array becomes -1.8 in the stored structure, matching what ReceiveData stores.
            structagain.a1 = -1.0 * doubarr[3];
            structagain.a2 = -1.0 * doubarr[4];

            fap.mode = 1;
            fap.DoubleValues = doubarr;
            // Skips the two scale words and then five words per earlier filter. For example, index
            // 3 writes words 17 to 21.
            fap.address = (uint)(2 + (index * 5));
            this.Dsp.Write(fap);
            

            this.CalculateTF();
        }

        // Rebuilds the whole parameter block from arra, a sequence of 13-entry filter records. The
        // filter count and scale exponent are read from positions 1 and 2 of the first record.
        // Every filter's coefficients are computed, the block is written once, and the chosen
        // filter's coefficients are copied into gendataarr entry repcount for the response.
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            // used to get filters coefficients for calculating the transfer function
            AlgDataStructure structagain = gendataarr[repcount] as AlgDataStructure;
            // create package to for the sof coefficients
            int size = (2+(5*((int)arra[1])));
            // The package size is taken from arra[1], while the number of filters actually
            // computed comes from arra.Count / 13 further down.
            FloatArrayPackage fap = new FloatArrayPackage((object)this,this.Dsp,this.Text+ProtectedStrings.Table.Get(183378),size);
            fap.FriendlyName = ProtectedStrings.Table.Get(82740);
            double[] doubarr = new double [size];



            // get the scale and scalefraction
            double fixint = (double)arra[2];

            
            // store the coefficient and fractions in the double array
            doubarr[0] = Math.Pow(2, fixint - 24);
            doubarr[1] = Math.Pow(2, -1.0 * fixint);
            
            // set the increment to start after the head of the double array
            this.increment = 2;



            // get the number of filter from the arraylist
            int numfilt = arra.Count/13;
            ArrayList localarr = new ArrayList();

          
            int i;
            for (i = 0; i < numfilt; i++)
            {
                // get one filters information, each pass around the outer loop increments 13
                localarr = arra.GetRange(i * 13, 13);

                WeldeLin.FilterCoefficients coeff = null;
                // Position 12 of each record is the bypass flag; when it is true the identity
                // coefficients are used.
                if (!((bool)localarr[12]))
                {
                    // Same type decoding as ReceiveSingleBiQuad, but positions are relative to the
                    // current 13-entry record instead of the whole list.
                    switch ((int)localarr[0])
                    {
                        case 0:
                            coeff = WeldeLin.FilterMath.Peaking((double)localarr[3], (double)localarr[4], (double)localarr[5], (double)localarr[6], this.FS);
                            break;
                        case 1:// shelving
                            if ((int)localarr[3] == 0)
                            {
                                coeff = WeldeLin.FilterMath.LowShelf((double)localarr[4], (double)localarr[5], (double)localarr[6], (double)localarr[7], this.FS);
                            }
                            if ((int)localarr[3] == 1)
                            {
                                coeff = WeldeLin.FilterMath.HighShelf((double)localarr[4], (double)localarr[5], (double)localarr[6], (double)localarr[7], this.FS);
                            }
                            break;
                        case 2:
                            if ((int)localarr[3] == 0)
                            {
                                coeff = WeldeLin.FilterMath.GeneralLowPass((double)localarr[4], (double)localarr[5], (double)localarr[6], this.FS);
                            }
                            if ((int)localarr[3] == 1)
                            {
                                coeff = WeldeLin.FilterMath.GeneralHighPass((double)localarr[4], (double)localarr[5], (double)localarr[6], this.FS);
                            }
                            break;
                        case 3:
                            if ((int)localarr[3] == 0)
                            {
                                coeff = WeldeLin.FilterMath.ButterWorthLowPass((double)localarr[4], (double)localarr[5], this.FS);
                            }
                            if ((int)localarr[3] == 1)
                            {
                                coeff = WeldeLin.FilterMath.ButterWorthHighPass((double)localarr[4], (double)localarr[5], this.FS);
                            }
                            break;
                        case 4:
                            if ((int)localarr[3] == 0)
                            {
                                coeff = WeldeLin.FilterMath.BesselLowPass((double)localarr[4], (double)localarr[5], this.FS);
                            }
                            if ((int)localarr[3] == 1)
                            {
                                coeff = WeldeLin.FilterMath.BesselHighPass((double)localarr[4], (double)localarr[5], this.FS);
                            }
                            break;
                        case 5:
                            if ((int)localarr[3] == 0)
                            {
                                coeff = WeldeLin.FilterMath.ChebyshevLowPass((double)localarr[4], (double)localarr[6], (double)localarr[5], this.FS);
                            }
                            if ((int)localarr[3] == 1)
                            {
                                coeff = WeldeLin.FilterMath.ChebyshevHighPass((double)localarr[4], (double)localarr[6], (double)localarr[5], this.FS);
                            }
                            break;
                        case 6:
                            WeldeLin.FirstOrderType first = WeldeLin.FirstOrderType.LowPass;
                            WeldeLin.FirstOrderType second = WeldeLin.FirstOrderType.LowPass;
                            if ((bool)localarr[4])
                            {
                                first = WeldeLin.FirstOrderType.HighPass;
                            }
                            if ((bool)localarr[6])
                            {
                                second = WeldeLin.FirstOrderType.HighPass;
                            }

                            coeff = WeldeLin.FilterMath.FirstOrderFilters((double)localarr[3], first, (double)localarr[5], second, (double)localarr[7], (double)localarr[8], (bool)localarr[9], (bool)localarr[10], this.FS);
                            break;
                        case 7:
                            coeff = new WeldeLin.FilterCoefficients();
                            coeff.A1 = (double)localarr[3];
                            coeff.A2 = (double)localarr[4];
                            coeff.B0 = (double)localarr[5];
                            coeff.B1 = (double)localarr[6];
                            coeff.B2 = (double)localarr[7];
                            break;
                        case 8: // all pass
                            coeff = WeldeLin.FilterMath.AllPass((double)localarr[3], (double)localarr[4], (double)localarr[5], this.FS);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    coeff = new WeldeLin.FilterCoefficients();
                    coeff.A1 = 0;
                    coeff.A2 = 0;
                    coeff.B0 = 1;
                    coeff.B1 = 0;
                    coeff.B2 = 0;
                }

                // store the filter coefficients in the double array
                doubarr[this.increment++] = coeff.B0;
                doubarr[this.increment++] = coeff.B1;
                doubarr[this.increment++] = coeff.B2;
                doubarr[this.increment++] = -1.0 * coeff.A1;
                doubarr[this.increment++] = -1.0 * coeff.A2;
            }

            // wirte the filter coefficients to the DSP
            fap.mode = 1;
            fap.DoubleValues = doubarr;
            // Address 0 writes the scale words and every filter in one package, overwriting the
            // whole block.
            fap.address = 0;
            // only write to the DSP if it is the first repcount
            if (repcount == 0) 
            {
                this.Dsp.Write(fap);
            } 

            // determine which filter is selected to store its filter coefficients to determine its transfer function.

            if ((this.Cell as IMultipleFilterSelectCell).NumberOfFilters == 1)
            {
                this.sel = 0;
            }
            else if ((this.Cell as IMultipleFilterSelectCell).JustLoaded)
            {
                this.sel = 0;
            }
            else
            {
                this.sel = ((this.Cell as IMultipleFilterSelectCell).SelectedFilter);
            }

            // Start of the chosen filter's slot. For example, sel 2 reads words 12 to 16.
            int offset = (5 * this.sel)+2;

            structagain.b0 = doubarr[offset];
            structagain.b1 = doubarr[offset+1];
            structagain.b2 = doubarr[offset+2];
            // The feedback terms are negated back, so the stored structure holds A1 and A2 with
            // their original sign.
            structagain.a1 = -1.0 * doubarr[offset+3];
            structagain.a2 = -1.0 * doubarr[offset+4];

            this.CalculateTF();
        }

        // Adds one coefficient holder per reservation. The list grows in step with the
        // reservations, and ReceiveData later indexes it by repetition number.
        public override bool ReserveResources(int b)
        {
            AlgDataStructure ads = new AlgDataStructure();
            this.gendataarr.Add(ads);
            return true;
        }

        // Removes the most recently added holder, undoing the last ReserveResources call in
        // last-in, first-out order.
        public override void ReturnResources()
        {
            this.gendataarr.RemoveAt(this.gendataarr.Count - 1);
        }
        // Coefficients of one second-order section in their original sign (a1 and a2 not negated).
        // CalculateTF reads them to build the frequency response.
        protected class AlgDataStructure
        {
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;

        }


        // The first pin created is forced to Fixed data. That pin is the first input, which
        // selects the filter index, and the Code property finds that same pin by its Fixed data
        // type.
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 0)
            {
                data = BasePin.PinData.Fixed;
            }
           
            return base.MakePin(dir, signal, data);

        }

       

        // Before any repetition it returns the base count, which covers the index input and the
        // signal input. Each added repetition reports one input, because the index input is
        // shared.
        public override long InputPinCount
        {
            get
            {
                if (this.RepCount == 0)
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
        /// Recalculates the transfer function
        /// </summary>
        public override void CalculateTF()
        {
            // Pins are paired by repetition: pin 2c-1 is an input and pin 2c is its output, for c
            // from 1 to RepCount. Pin 0 is the index input and takes no part in the response.
            for(int c = 1; c <= this.RepCount; c++)
            {
                this.data = (this.Pins[((2 * c) - 1)] as BasePin).TFarr;
                if ((this.Pins[((2 * c) - 1)] as BasePin).TFarr != null)
                {
                    // The z^-1 and z^-2 arrays and the result array are created only once, from
                    // the grid of the first input that has a transfer function.
                    if (this.zminusone == null || this.zminustwo == null || this.result == null)
                    {
                        this.zminusone = new ComplexArr(this.data.WArr, -1D);
                        this.zminustwo = new ComplexArr(this.data.WArr, -2D);
                        this.result = new ComplexArr(this.data.WArr);
                    }
                    if ((this.Pins[((2 * c) - 1)] as BasePin).TFarr != null)
                    {
                        // The loop bound is 1 whenever RepCount is at least 1, so only gendataarr
                        // entry 0 is applied to every repetition's input.
                        for (int r = 0; r < (this.RepCount < 1 ? this.RepCount : 1); r++)
                        {
                            // Evaluates the second-order polynomial at every grid point and
                            // multiplies it into the input's response.
                            this.data *= this.result.Polinomial((this.gendataarr[r] as AlgDataStructure).a1, (this.gendataarr[r] as AlgDataStructure).a2, (this.gendataarr[r] as AlgDataStructure).b0, (this.gendataarr[r] as AlgDataStructure).b1, (this.gendataarr[r] as AlgDataStructure).b2, this.zminusone, this.zminustwo);
                        }
                        (this.Pins[(2 * c)] as BasePin).TFarr = this.data;
                        (this.Pins[(2 * c)] as BasePin).SendToOpposedPin();
                    }
                }
            }
        }

        

        // Builds the processor code as a list of lines taken from the string table, with counts
        // and names joined in. The layout for one or two repetitions differs from the layout for
        // three or more, matching the switch between circular and SIMD circular memory in the size
        // properties.
        public override ArrayList Code
        {
            get 
            {
                ArrayList ret = new ArrayList();

                

                int count = 0;

                if (this.RepCount < 3)
                {
                    // First pass: emits the set-up section for the Fixed index input and one
                    // section for each Float signal input.
                    for (int r = 0; r < this.PinCount; r++)
                    {
                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Fixed)
                        {
                            ret.Add(ProtectedStrings.Table.Get(182)+(this.Pins[r] as BasePin).Name + ProtectedStrings.Table.Get(1668));
                            ret.Add(ProtectedStrings.Table.Get(217492));
                            ret.Add(ProtectedStrings.Table.Get(217606));
                            ret.Add(ProtectedStrings.Table.Get(217732));
                            // The only value joined into this set-up section is the highest filter
                            // index, NumFilters - 1; for example, 4 filters give 3.
                            ret.Add(ProtectedStrings.Table.Get(67208) + (this.NumFilters - 1).ToString() + ProtectedStrings.Table.Get(742));
                            ret.Add(ProtectedStrings.Table.Get(217854));
                            ret.Add(ProtectedStrings.Table.Get(218056));
                            ret.Add(ProtectedStrings.Table.Get(218168));
                            ret.Add(ProtectedStrings.Table.Get(218200));
                            ret.Add(ProtectedStrings.Table.Get(218314));
                            ret.Add(ProtectedStrings.Table.Get(218346));
                            ret.Add(ProtectedStrings.Table.Get(218468));
                            ret.Add(ProtectedStrings.Table.Get(218500));
                            ret.Add(ProtectedStrings.Table.Get(218588));
                            ret.Add(ProtectedStrings.Table.Get(218702));
                            ret.Add(ProtectedStrings.Table.Get(218806));
                            ret.Add(ProtectedStrings.Table.Get(218838));
                            ret.Add(ProtectedStrings.Table.Get(218880));
                            ret.Add(ProtectedStrings.Table.Get(218900));
                            ret.Add(ProtectedStrings.Table.Get(219028));
                            ret.Add(ProtectedStrings.Table.Get(219124));
                            ret.Add(ProtectedStrings.Table.Get(219248));
                            ret.Add(ProtectedStrings.Table.Get(219330));
                            ret.Add(ProtectedStrings.Table.Get(219448));
                            ret.Add(ProtectedStrings.Table.Get(219562));
                            ret.Add(ProtectedStrings.Table.Get(164786));
                            ret.Add(ProtectedStrings.Table.Get(153464));
                            ret.Add(ProtectedStrings.Table.Get(198894));
                            ret.Add(ProtectedStrings.Table.Get(219614));
                            ret.Add(ProtectedStrings.Table.Get(27024));
                            ret.Add(ProtectedStrings.Table.Get(219686));
                            ret.Add(ProtectedStrings.Table.Get(6968));
                        }

                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Float)
                        {
                            ret.Add(ProtectedStrings.Table.Get(89188) + (this.Pins[r] as BasePin).Name+ProtectedStrings.Table.Get(1668));
                            
                            // With more than one repetition, each Float input also gets a line
                            // numbered by a counter that rises by one per input: 0, then 1.
                            if (this.RepCount > 1)
                            {
                                ret.Add(ProtectedStrings.Table.Get(54324) + (count++).ToString() + ProtectedStrings.Table.Get(54334));
                            }
                        }


                    }

                    // Second pass: emits the filtering section once, keyed to the Fixed index
                    // input, after all input sections from the first pass.
                    for (int r = 0; r < this.PinCount; r++)
                    {
                        
                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Fixed)
                        {
                            if (this.RepCount > 1)
                            {
                                ret.Add(ProtectedStrings.Table.Get(4700) + this.RepCount.ToString() + ProtectedStrings.Table.Get(2882) + this.Text + ProtectedStrings.Table.Get(8138));
                                ret.Add(ProtectedStrings.Table.Get(219706));
                            }
                            ret.Add(ProtectedStrings.Table.Get(219798));
                            ret.Add(ProtectedStrings.Table.Get(219974));
                            ret.Add(ProtectedStrings.Table.Get(220178));
                            ret.Add(ProtectedStrings.Table.Get(220382));
                            ret.Add(ProtectedStrings.Table.Get(220616));
                            ret.Add(ProtectedStrings.Table.Get(220854));
                            ret.Add(ProtectedStrings.Table.Get(221104));
                            ret.Add(ProtectedStrings.Table.Get(221232));
                            ret.Add(ProtectedStrings.Table.Get(221326));
                            ret.Add(ProtectedStrings.Table.Get(221540));
                            ret.Add(ProtectedStrings.Table.Get(221752));
                            ret.Add(ProtectedStrings.Table.Get(221994));
                            ret.Add(ProtectedStrings.Table.Get(103712));
                            ret.Add(ProtectedStrings.Table.Get(208052));
                            ret.Add(ProtectedStrings.Table.Get(222248));
                            ret.Add(ProtectedStrings.Table.Get(222342));
                            ret.Add(this.Text+ProtectedStrings.Table.Get(222372));
                            if (this.RepCount > 1)
                            {
                                // This line carries the negated repetition count, for example -2
                                // for two repetitions.
                                ret.Add(ProtectedStrings.Table.Get(222476) + (-(this.RepCount)).ToString() + ProtectedStrings.Table.Get(6224));
                            }
                            ret.Add(ProtectedStrings.Table.Get(222526));
                            // Joins in the size of the coefficient area after the two scale words,
                            // 5 * NumFilters; for example, 4 filters give 20.
                            ret.Add(ProtectedStrings.Table.Get(35282) + (5 * this.NumFilters).ToString() + ProtectedStrings.Table.Get(6224));
                        }
                    }

                }
                else
                {

                    for (int r = 0; r < this.PinCount; r++)
                    {
                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Fixed)
                        {
                            ret.Add(ProtectedStrings.Table.Get(182) + (this.Pins[r] as BasePin).Name + ProtectedStrings.Table.Get(1668));
                            ret.Add(ProtectedStrings.Table.Get(217492));
                            ret.Add(ProtectedStrings.Table.Get(217606));
                            ret.Add(ProtectedStrings.Table.Get(217732));
                            ret.Add(ProtectedStrings.Table.Get(67208) + (this.NumFilters - 1).ToString() + ProtectedStrings.Table.Get(742));
                            ret.Add(ProtectedStrings.Table.Get(217854));
                            ret.Add(ProtectedStrings.Table.Get(218056));
                            ret.Add(ProtectedStrings.Table.Get(218168));
                            ret.Add(ProtectedStrings.Table.Get(218200));
                            ret.Add(ProtectedStrings.Table.Get(218314));
                            ret.Add(ProtectedStrings.Table.Get(218346));
                            ret.Add(ProtectedStrings.Table.Get(218468));
                            ret.Add(ProtectedStrings.Table.Get(218500));
                            ret.Add(ProtectedStrings.Table.Get(218588));
                            ret.Add(ProtectedStrings.Table.Get(218702));
                            ret.Add(ProtectedStrings.Table.Get(218806));
                            ret.Add(ProtectedStrings.Table.Get(218838));
                            ret.Add(ProtectedStrings.Table.Get(218880));
                            ret.Add(ProtectedStrings.Table.Get(222598));
                            ret.Add(ProtectedStrings.Table.Get(222726));
                            ret.Add(ProtectedStrings.Table.Get(219124));
                            ret.Add(ProtectedStrings.Table.Get(219248));
                            ret.Add(ProtectedStrings.Table.Get(222822));
                            ret.Add(ProtectedStrings.Table.Get(222846));
                            ret.Add(ProtectedStrings.Table.Get(223056));
                            ret.Add(ProtectedStrings.Table.Get(219562));
                            ret.Add(ProtectedStrings.Table.Get(223260));
                            ret.Add(ProtectedStrings.Table.Get(223434));
                            ret.Add(ProtectedStrings.Table.Get(223608));
                            ret.Add(ProtectedStrings.Table.Get(219614));
                            ret.Add(ProtectedStrings.Table.Get(27024));
                            ret.Add(ProtectedStrings.Table.Get(223782));
                            ret.Add(ProtectedStrings.Table.Get(223868));
                            ret.Add(ProtectedStrings.Table.Get(223952));
                            ret.Add(ProtectedStrings.Table.Get(224036));
                            ret.Add(ProtectedStrings.Table.Get(224120));
                            ret.Add(ProtectedStrings.Table.Get(224204));
                            ret.Add(ProtectedStrings.Table.Get(222526));
                            ret.Add(ProtectedStrings.Table.Get(35282) + (5 * this.NumFilters).ToString() + ProtectedStrings.Table.Get(6224));
                        }

                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Float)
                        {
                            ret.Add(ProtectedStrings.Table.Get(89188) + (this.Pins[r] as BasePin).Name + ProtectedStrings.Table.Get(1668));

                            // Here the counter rises by two for each Float input (0, 2, 4),
                            // unlike the step of one in the smaller layout.
                            if (this.RepCount > 1)
                            {
                                ret.Add(ProtectedStrings.Table.Get(54324)+ count.ToString() + ProtectedStrings.Table.Get(54334));
                                count += 2;
                            }
                        }


                    }

                    for (int r = 0; r < this.PinCount; r++)
                    {
                        // find the input and output pin with a PinData of long i.e. 32-bit data
                        if ((this.Pins[r] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[r] as BasePin).Data == BasePin.PinData.Fixed)
                        {
                            if (this.RepCount > 1)
                            {
                                ret.Add(ProtectedStrings.Table.Get(4700) + this.RepCount + ProtectedStrings.Table.Get(2882) + this.Text + ProtectedStrings.Table.Get(8138));
                                ret.Add(ProtectedStrings.Table.Get(224266));
                            }
                            ret.Add(ProtectedStrings.Table.Get(224360));
                            ret.Add(ProtectedStrings.Table.Get(224456));
                            ret.Add(ProtectedStrings.Table.Get(224582));
                            ret.Add(ProtectedStrings.Table.Get(224706));
                            ret.Add(ProtectedStrings.Table.Get(224860));
                            ret.Add(ProtectedStrings.Table.Get(224988));
                            ret.Add(ProtectedStrings.Table.Get(169128));
                            ret.Add(ProtectedStrings.Table.Get(225050));
                            ret.Add(this.Text + ProtectedStrings.Table.Get(225146));
                            ret.Add(ProtectedStrings.Table.Get(225254));
                            // Joins in twice the negated repetition count, for example -6 for
                            // three repetitions. The same value is joined in again a few lines
                            // below.
                            ret.Add(ProtectedStrings.Table.Get(222476) + (-this.RepCount * 2).ToString() + ProtectedStrings.Table.Get(6224));
                            ret.Add(ProtectedStrings.Table.Get(4700) + this.RepCount + ProtectedStrings.Table.Get(2882) + this.Text+ProtectedStrings.Table.Get(212696));
                            ret.Add(ProtectedStrings.Table.Get(225316));
                            ret.Add(ProtectedStrings.Table.Get(225406));
                            ret.Add(ProtectedStrings.Table.Get(6050));
                            ret.Add(this.Text + ProtectedStrings.Table.Get(225496));
                            ret.Add(ProtectedStrings.Table.Get(222476) + (-this.RepCount * 2).ToString() + ProtectedStrings.Table.Get(6224));
                        }
                    }



                }
                return ret;

            }
        }
    }
}
