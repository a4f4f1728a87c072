/*
 * Holds a set of second-order filters for a signal-processor block, computes their coefficients
 * from per-filter settings, and writes them into the processor's parameter memory. ReceiveData
 * rebuilds the whole parameter table: a three-value header followed by five coefficients per
 * filter, plus the working copy of the filter picked by index. ReceiveSingleBiQuad rewrites a
 * single filter's five-value slot in place. Both methods call CalculateTF at the end. The Size
 * properties report the memory that the Code property's emitted lines expect, so a sizing formula
 * and the offsets used in Code must change together.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib;
using RALDARENCtrls.Filters;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using System.Runtime.Serialization;
using WeldeLin;

namespace SharcPubLib
{
	/// <summary>
	/// Block-processing variant of IndexSelectFiltExtPre. It overrides the memory sizes, the
	/// coefficient loading and the emitted code so that they work on whole blocks of BlockSize
	/// samples.
	/// </summary>
	[Serializable()]
    [AlgFriendlyName("Index Lookup Second Order Filter Ext Precision (Block)")]
    [TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float")]
    public class IndexSelectFiltExtPreBlk : IndexSelectFiltExtPre, IBlockAlg
    {
        /// <summary>
        /// None of the 32-bit state, circular or SIMD memories are used by this block, so those
        /// sizes are zero.
        /// </summary>
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
               
                    return 0;
            }
        }

        /// <summary>
        /// Grows by four words per repetition on top of a fixed nine. For example, RepCount 2 gives
        /// 9 + 8 = 17 words.
        /// </summary>
        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 9 + 4 * RepCount;
            }
        }

        /// <summary>
        /// Matches the table written by ReceiveData: three header words, then five coefficients per
        /// filter. For example, NumFilters 4 gives 3 + 20 = 23 words, and filter 2 starts at word
        /// 13.
        /// </summary>
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (3 + 5 * NumFilters);
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Two scratch words for each repetition after the first, so RepCount 1 needs none. Code
        /// steps through these with offsets 2*i+1 and 2*i+2 and rewinds by -2*(RepCount-1).
        /// </summary>
        public override long SizeScratchMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 2 * (RepCount - 1);
            }
            
        }

        /// <summary>
        /// Two words per repetition plus one. For example, RepCount 3 gives 7.
        /// </summary>
        public override long SizeScratchMemPM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (long)RepCount * 2 + 1;
            }
        }

        public override long SizeSIMDCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Five extended-precision scratch words per sample in the block. Code moves back over this
        /// area with an offset of -5*BlockSize.
        /// </summary>
        public override long SizeScratchExtPreMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BlockSize*5;
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndexSelectFiltExtPreBlk() : base()
        {
            
        }

        /// <summary>
        /// Deserialization constructor; all restored state is handled by the base class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndexSelectFiltExtPreBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        /// <summary>
        /// Rewrites the coefficients of one filter, at position index, without rebuilding the whole
        /// table. The coefficient values are also copied into the first data structure, whichever
        /// repetition is active.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveSingleBiQuad(ArrayList arr, int index)
        {
            // The working copy always goes into entry 0 of gendataarr. Only the processor write
            // below is tied to index.
            AlgDataStructure datastrc = (AlgDataStructure)gendataarr[0];


            // The package name combines Text, the word single and the index, and the package holds
            // exactly the five coefficients of one filter.
            FloatArrayPackage dataarr = new FloatArrayPackage(this, Dsp, Text + "single" + index.ToString() + "", 5);

            double[] floatarr = new double[5];


            FilterCoefficients coeffs = null;

            // The last element of arr is a bypass flag. When it is true, the filter type is
            // ignored and a pass-through section is written instead.
            if (((bool)arr[arr.Count - 1]) == false)
            {
                // Element 0 picks the filter family. For most families, element 3 picks low (0) or
                // high (1), and the numeric settings start at element 4.
                switch ((int)arr[0])
                {
                    // Peaking takes its four settings directly from elements 3 to 6, because this
                    // family has no low/high selector.
                    case 0:
                        coeffs = FilterMath.Peaking((Double)arr[3], (Double)arr[4], (Double)arr[5], (Double)arr[6], FS);
                        break;
                    case 1:
                        // The low/high selector is read as an int, so it must be boxed as an int;
                        // a boxed bool or double would make the cast throw.
                        if ((int)arr[3] == 0)
                        {
                            coeffs = FilterMath.LowShelf((Double)arr[4], (Double)arr[5], (Double)arr[6], (Double)arr[7], FS);
                        }

                        if ((int)arr[3] == 1)
                        {
                            coeffs = FilterMath.HighShelf((Double)arr[4], (Double)arr[5], (Double)arr[6], (Double)arr[7], FS);
                        }
                        break;
                    case 2:
                        if ((int)arr[3] == 0)
                        {
                            coeffs = FilterMath.GeneralLowPass((Double)arr[4], (Double)arr[5], (Double)arr[6], FS);
                        }

                        if ((int)arr[3] == 1)
                        {
                            coeffs = FilterMath.GeneralHighPass((Double)arr[4], (Double)arr[5], (Double)arr[6], FS);
                        }
                        break;
                    case 3:
                        if ((int)arr[3] == 0)
                        {
                            coeffs = FilterMath.ButterWorthLowPass((Double)arr[4], (Double)arr[5], FS);
                        }

                        if ((int)arr[3] == 1)
                        {
                            coeffs = FilterMath.ButterWorthHighPass((Double)arr[4], (Double)arr[5], FS);
                        }
                        break;
                    case 4:
                        if ((int)arr[3] == 0)
                        {
                            coeffs = FilterMath.BesselLowPass((Double)arr[4], (Double)arr[5], FS);
                        }

                        if ((int)arr[3] == 1)
                        {
                            coeffs = FilterMath.BesselHighPass((Double)arr[4], (Double)arr[5], FS);
                        }
                        break;
                    case 5:
                        if ((int)arr[3] == 0)
                        {
                            // The Chebyshev designs take element 6 before element 5, unlike the
                            // order used by the other families.
                            coeffs = FilterMath.ChebyshevLowPass((Double)arr[4], (Double)arr[6], (Double)arr[5], FS);
                        }

                        if ((int)arr[3] == 1)
                        {
                            coeffs = FilterMath.ChebyshevHighPass((Double)arr[4], (Double)arr[6], (Double)arr[5], FS);
                        }
                        break;

                    // First-order design: elements 4 and 6 are flags that switch each part from
                    // digital to analog. Elements 3, 5, 7 and 8 are numeric settings, and elements
                    // 9 and 10 are passed through as flags.
                    case 6:
                        FirstOrderType ftype = FirstOrderType.LowPass;
                        FirstOrderType ztype = FirstOrderType.LowPass;
                        if ((Boolean)arr[4])
                        {
                            ftype = FirstOrderType.HighPass;
                        }
                        if ((Boolean)arr[6])
                        {
                            ztype = FirstOrderType.HighPass;
                        }

                        coeffs = FilterMath.FirstOrderFilters((Double)arr[3], ftype, (Double)arr[5], ztype, (Double)arr[7], (Double)arr[8], (Boolean)arr[9], (Boolean)arr[10], FS);
                        break;
                    // Types 7 and 8 do not use a low/high selector; their values start at element
                    // 3.
                    case 7:
                        // Direct coefficient entry
                        coeffs = new FilterCoefficients();
                        // Coefficients entered directly are stored exactly as given, including the
                        // sign of A1 and A2, with no design step.
                        coeffs.A1 = (Double)arr[3];
                        coeffs.A2 = (Double)arr[4];
                        coeffs.B0 = (Double)arr[5];
                        coeffs.B1 = (Double)arr[6];
                        coeffs.B2 = (Double)arr[7];
                        break;

                    case 8:

                        coeffs = FilterMath.AllPass((Double)arr[3], (Double)arr[4], (Double)arr[5], FS);

                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Unity pass-through: with B0 = 1 and every other term zero, output equals input.
                coeffs = new FilterCoefficients();
                coeffs.A1 = 0; 
                coeffs.A2 = 0;
                coeffs.B0 = 1.0; 
                coeffs.B1 = 0; 
                coeffs.B2 = 0;
            }

            // Slot layout is b2, b1, b0, -a2, -a1, so the feedback terms are stored negated. For
            // example, A1 = -1.8 is stored as 1.8.
            floatarr[0] = coeffs.B2;
            floatarr[1] = coeffs.B1;
            floatarr[2] = coeffs.B0;
            floatarr[3] = -1 * coeffs.A2;
            floatarr[4] = -1 * coeffs.A1;
           
            datastrc.b2 = floatarr[0];
            datastrc.b1 = floatarr[1];
            datastrc.b0 = floatarr[2];
            // Negating again restores the original signs in the data structure. The example value
            // is stored as 1.8 and read back as -1.8.
            datastrc.a2 = floatarr[3] * -1;
            datastrc.a1 = floatarr[4] * -1;

            // Absolute mode with the address computed below places these five values over the
            // existing slot in the parameter table.
            dataarr.mode = 1;
            dataarr.DoubleValues = floatarr;
            // The slot follows the three header words: index 2 lands at 3 + 10 = 13, the same
            // layout ReceiveData writes.
            dataarr.address = (uint)(3 + (index * 5));
            Dsp.Write(dataarr);

            // Recomputes the transfer function from the updated data structure, so it must follow
            // the assignments above.
            CalculateTF();
        }

        /// <summary>
        /// Rebuilds the full parameter table from a flat list of settings and loads the selected
        /// filter into the data structure for repetition repcount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            // Each repetition has its own entry in gendataarr. The table written to the processor
            // is the same for all of them.
            AlgDataStructure datastrc = (AlgDataStructure)gendataarr[repcount];

            
            // Elements 1 and 2 of the whole list, inside the first filter's record, give the
            // filter count and a rate value. The table length comes from that count, not from the
            // list length.
            int datalength = 3 + 5 * (int)arra[1];

            FloatArrayPackage dataarr = new FloatArrayPackage(this, Dsp, Text + ".Coeffs", datalength);
            dataarr.FriendlyName = "Data";
            double[] floatarr = new double[datalength];

            // Scales the rate by BlockSize * 16. A zero rate makes the reciprocal below infinite
            // rather than throwing, because this is double arithmetic.
            double interpfs = ((double)arra[2]) * BlockSize * 16;

            // Header: highest valid filter index, the scaled rate, and its reciprocal.
            floatarr[0] = NumFilters - 1;
            floatarr[1] = interpfs;
            floatarr[2] = 1 / interpfs;

            // increment is a field, reset here to the first coefficient slot after the header.
            // Each record then advances it by five.
            increment = 3;
            // Each filter's settings occupy 13 consecutive entries. Integer division ignores any
            // shorter tail. The number of records must not exceed the count in element 1, or the
            // writes below run past floatarr.
            int paracount = arra.Count / 13;
            ArrayList auxarr = new ArrayList();
            for (int i = 0; i < paracount; i++)
            {
                auxarr = arra.GetRange(i * 13, 13);
                FilterCoefficients coeffs = null;

                // Element 12 of each record is its bypass flag, playing the same role as the last
                // element in ReceiveSingleBiQuad.
                if (((bool)auxarr[12]) == false)
                {
                    // The type codes and element positions match those in ReceiveSingleBiQuad,
                    // with auxarr in place of arr.
                    switch ((int)auxarr[0])
                    {
                        case 0:
                            coeffs = FilterMath.Peaking((Double)auxarr[3], (Double)auxarr[4], (Double)auxarr[5], (Double)auxarr[6], FS);
                            break;
                        case 1:
                            if ((int)auxarr[3] == 0)
                            {
                                coeffs = FilterMath.LowShelf((Double)auxarr[4], (Double)auxarr[5], (Double)auxarr[6], (Double)auxarr[7], FS);
                            }

                            if ((int)auxarr[3] == 1)
                            {
                                coeffs = FilterMath.HighShelf((Double)auxarr[4], (Double)auxarr[5], (Double)auxarr[6], (Double)auxarr[7], FS);
                            }
                            break;
                        case 2:
                            if ((int)auxarr[3] == 0)
                            {
                                coeffs = FilterMath.GeneralLowPass((Double)auxarr[4], (Double)auxarr[5], (Double)auxarr[6], FS);
                            }

                            if ((int)auxarr[3] == 1)
                            {
                                coeffs = FilterMath.GeneralHighPass((Double)auxarr[4], (Double)auxarr[5], (Double)auxarr[6], FS);
                            }
                            break;
                        case 3:
                            if ((int)auxarr[3] == 0)
                            {
                                coeffs = FilterMath.ButterWorthLowPass((Double)auxarr[4], (Double)auxarr[5], FS);
                            }

                            if ((int)auxarr[3] == 1)
                            {
                                coeffs = FilterMath.ButterWorthHighPass((Double)auxarr[4], (Double)auxarr[5], FS);
                            }
                            break;
                        case 4:
                            if ((int)auxarr[3] == 0)
                            {
                                coeffs = FilterMath.BesselLowPass((Double)auxarr[4], (Double)auxarr[5], FS);
                            }

                            if ((int)auxarr[3] == 1)
                            {
                                coeffs = FilterMath.BesselHighPass((Double)auxarr[4], (Double)auxarr[5], FS);
                            }
                            break;
                        case 5:
                            if ((int)auxarr[3] == 0)
                            {
                                coeffs = FilterMath.ChebyshevLowPass((Double)auxarr[4], (Double)auxarr[6], (Double)auxarr[5], FS);
                            }

                            if ((int)auxarr[3] == 1)
                            {
                                coeffs = FilterMath.ChebyshevHighPass((Double)auxarr[4], (Double)auxarr[6], (Double)auxarr[5], FS);
                            }
                            break;

                        case 6:
                            FirstOrderType ftype = FirstOrderType.LowPass;
                            FirstOrderType ztype = FirstOrderType.LowPass;
                            if ((Boolean)auxarr[4])
                            {
                                ftype = FirstOrderType.HighPass;
                            }
                            if ((Boolean)auxarr[6])
                            {
                                ztype = FirstOrderType.HighPass;
                            }

                            coeffs = FilterMath.FirstOrderFilters((Double)auxarr[3], ftype, (Double)auxarr[5], ztype, (Double)auxarr[7], (Double)auxarr[8], (Boolean)auxarr[9], (Boolean)auxarr[10], FS);
                            break;
                        case 7:
                            // Direct coefficient entry
                            coeffs = new FilterCoefficients();
                            coeffs.A1 = (Double)auxarr[3];
                            coeffs.A2 = (Double)auxarr[4];
                            coeffs.B0 = (Double)auxarr[5];
                            coeffs.B1 = (Double)auxarr[6];
                            coeffs.B2 = (Double)auxarr[7];
                            break;

                        case 8:

                            coeffs = FilterMath.AllPass((Double)auxarr[3], (Double)auxarr[4], (Double)auxarr[5], FS);

                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    coeffs = new FilterCoefficients();
                    coeffs.A1 = 0;
                    coeffs.A2 = 0;
                    coeffs.B0 = 1.0;
                    coeffs.B1 = 0;
                    coeffs.B2 = 0;
                }

                // Same b2, b1, b0, -a2, -a1 order as the single-filter slot. Record i ends up at 3
                // + 5*i.
                floatarr[increment++] = coeffs.B2;
                floatarr[increment++] = coeffs.B1;
                floatarr[increment++] = coeffs.B0;
                floatarr[increment++] = -1 * coeffs.A2;
                floatarr[increment++] = -1 * coeffs.A1;
            }

            dataarr.mode = 1;
            dataarr.DoubleValues = floatarr;
            // The table starts at word 0 of parameter memory, so header and coefficients go out in
            // a single write.
            dataarr.address = 0;
            // Only repetition 0 writes the table. Later repetitions would write identical data,
            // yet each one still refreshes its own data structure below.
            if (repcount == 0)
            {
                Dsp.Write(dataarr);
            }

            // The selection falls back to filter 0 when there is only one filter or the cell has
            // just been loaded. Otherwise, the cell's current choice is used.
            if (((IMultipleFilterSelectCell)Cell).NumberOfFilters == 1)
            {
                sel = 0;
            }
            else if (((IMultipleFilterSelectCell)Cell).JustLoaded)
            {
                sel = 0;
            }
            else
            {
                sel = ((IMultipleFilterSelectCell)Cell).SelectedFilter;
            }
            // Index of the selected filter's first coefficient. For example, sel 2 gives 5*2 + 3 =
            // 13, and the five values are read from entries 13 to 17.
            int val = 5 * sel + 3;
            
            datastrc.b2 = floatarr[val];
            datastrc.b1 = floatarr[val + 1];
            datastrc.b0 = floatarr[val + 2];
            // The feedback terms are negated back to their design signs, as in
            // ReceiveSingleBiQuad.
            datastrc.a2 = floatarr[val + 3] * -1;
            datastrc.a1 = floatarr[val + 4] * -1;


            CalculateTF();
        }


        /// <summary>
        /// Emits one run of processor lines per floating-point input pin. Pins that are outputs or
        /// carry another data type get nothing. Two float inputs therefore produce two full runs.
        /// </summary>
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList code = new ArrayList();

                for (int pinIndex = 0; pinIndex < PinCount; pinIndex++)
                {
                    BasePin pin = Pins[pinIndex] as BasePin;
                    if (pin.Direction != BasePin.PinDirection.Input || pin.Data != BasePin.PinData.Float)
                        continue;

                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    // One extra line appears only when there are several repetitions.
                    if (RepCount != 1)
                    {
                        code.Add("");
                    }
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    // Several emitted lines embed Text, which ties them to this block instance.
                    code.Add("" + Text + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add(Text + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");

                    // With a single repetition, a shorter sequence over BlockSize samples is
                    // emitted. continue skips the multi-repetition lines for this pin.
                    if (RepCount == 1)
                    {
                        code.Add("");
                        code.Add("" + BlockSize.ToString() + "" + Text + "" + this.ToString() + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("" + Text + "" + this.ToString() + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add(Text + "" + this.ToString() + "");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        code.Add("");
                        continue;
                    }

                    // Multi-repetition path. Its first offset, -5*BlockSize, matches the
                    // five-words-per-sample extended scratch area reported by
                    // SizeScratchExtPreMem.
                    code.Add("");
                    code.Add("" + (-5 * BlockSize).ToString() + "");
                    // The lines built from Text with suffixes 0, 1 and 2 mark three separate
                    // stages of this pin's sequence.
                    code.Add("" + BlockSize.ToString() + "" + Text + "" + 0.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add(Text + "" + 0.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");

                    // One group of four lines per additional repetition, with scratch offsets
                    // 2*i+1 and 2*i+2. For example, RepCount 3 gives offsets 3, 4, then 5, 6.
                    for (int i = 1; i < RepCount; i++)
                    {
                        code.Add("" + (2 * i + 1).ToString() + "");
                        code.Add("" + (2 * i + 2).ToString() + "");
                        code.Add("");
                        code.Add("");
                    }

                    // Steps back over the 2*(RepCount-1) scratch words used by the loop above.
                    // RepCount 3 gives -4.
                    code.Add("" + (-2 * (RepCount - 1)).ToString() + "");
                    code.Add("");
                    // Uses RepCount - 1 as its count, which is one for each repetition after the
                    // first.
                    code.Add("" + (RepCount - 1).ToString() + "" + Text + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    // Uses BlockSize - 1 as its count, as the stage 2 line further on also does.
                    code.Add("" + (BlockSize - 1).ToString() + "" + Text + "" + 1.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add(Text + "" + 1.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add(Text + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("" + (BlockSize - 1).ToString() + "" + Text + "" + 2.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add(Text + "" + 2.ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    // Repeats the scratch rewind of -2*(RepCount-1) before the final stage.
                    code.Add("" + (-2 * (RepCount - 1)).ToString() + "");
                    code.Add("");
                    // Offset grows by four per repetition plus one. For example, RepCount 2 gives
                    // 9.
                    code.Add("" + (4 * RepCount + 1).ToString() + "");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                }

                return code;
            }
        }
    }
}
