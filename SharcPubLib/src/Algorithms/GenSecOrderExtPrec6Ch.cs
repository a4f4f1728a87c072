/*
 * Turns equalizer settings into five second-order coefficients per repetition, writes them to
 * parameter memory, and cascades all repetitions into the frequency response of each of the six
 * channels. ReserveResources must add a record for each repetition before ReceiveData fills that
 * record by its index. ReceiveData then writes to the processor and calls CalculateTF, which
 * multiplies every record's polynomial into each input pin's response and passes the result to the
 * matching output pin. SetFS clears the cached z-domain arrays, so the next CalculateTF rebuilds
 * them for the new sample rate. The Code property emits the memory declarations, sized from
 * RepCount.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using System.Runtime.CompilerServices;
using Analog.Data;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;


namespace SharcPubLib
{
    /// <summary>
    /// 6 Channel Extended Precision Floating Point
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("6 Channel Extended Precision Floating Point")]
    [PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input", "Ch5 Input", "Ch6 Input" }, new string[] { "Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output", "Ch5 Output", "Ch6 Output" })]
    [TreeToolBoxAtt("Second Order.Extended Precision.6 Ch")]
    [PinsAttribute(6, 6)]
    public class GenSecOrderExtPrec6Ch : BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
    {
        // Holds one AlgDataStructure per reserved repetition, in reservation order; ReceiveData
        // indexes it by repcount and CalculateTF walks all of it.
        ArrayList gendataarr;
        // Rebuilt by InitializePack on every ReceiveData call and then passed to Dsp.Write as a
        // single batch.
        FloatPackage[] packarr;
        #region algorithm parameters

        #endregion
        #region data structure
        // Keeps the coefficients of one repetition as they were last sent, and CalculateTF reads
        // them back. The a1 and a2 values are kept with their original sign, not negated.
        private class AlgDataStructure
        {
            public double a1, a2, b0, b1, b2;
        }
        #endregion
        #region algorithm interface
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        /// <summary>
        /// Param memory holds the five biquad coefficients of each repetition.
        /// </summary>
        public override long SizeParamMem
        {
            // Five coefficients per repetition, e.g. RepCount 3 gives 15 words, matching the
            // addresses 5*repcount to 5*repcount+4 that ReceiveData uses.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 5 * RepCount; }
        }
        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            // A fixed 3*6 term plus 12 per repetition, e.g. RepCount 2 gives 18 + 24 = 42.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3 * 6 + RepCount * 3 * 4; }
        }
        /// <summary>
        /// Memmory used for run time calculation (paralel memory blocks)
        /// </summary>
        public override long SizeScratchMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 6; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenSecOrderExtPrec6Ch() :base() {              
                gendataarr = new ArrayList();            
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenSecOrderExtPrec6Ch(SerializationInfo info, StreamingContext context)
            : base(info, context){
                // The list starts empty after deserialization as well, so ReserveResources must
                // add records again before ReceiveData or CalculateTF can use them.
                gendataarr = new ArrayList();            
        }

        /// <summary>
        /// How many times have the register been reserved
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure s = new AlgDataStructure();
            gendataarr.Add(s);
            return (true);
        }
        /// <summary>
        /// Release one reserved register
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Removes the most recently reserved record. With no records left, ArrayList.RemoveAt
            // throws ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count-1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializePack(int rep)
        {
            // Creates the five packages in memory order b0, b1, b2, a1, a2, tagged "c", "d", "e",
            // "a", "b" respectively, all for the same repetition.
            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, Dsp, "", rep, "c");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "d");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "e");
            packarr[3] = new FloatPackage(this, Dsp, "", rep, "a");
            packarr[4] = new FloatPackage(this, Dsp, "", rep, "b");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Throws if repcount is not below the number of reserved records.
            AlgDataStructure s = (AlgDataStructure)gendataarr[repcount];
            WeldeLin.FilterCoefficients data;
            data = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

            bool inv = false;
            bool pos = true;
            int i = _algCellIdx;
            int index = 0;
            try
            {
                InitializePack(repcount);
                // Sums the repeat lengths of all earlier cells to find where this cell's UI
                // repetitions start. For example, if _algCellIdx is 2 and the lengths are 1 and 3,
                // index is 4, and repcount 1 reads UI repetition 5.
                if (i > 0)
                {
                    for (int j = 0; j < i; j++)
                    {
                        index += _cell.UIs.RepeatLength(j);
                    }
                }
                // Each flag keeps its default when its entry is not UIData, so a missing "Positive
                // Feedback" leaves pos true.
                if (_cell.UIs.GetUIRep(index + repcount)["Invert"] is Analog.Data.UIData)
                    inv = (bool)(_cell.UIs.GetUIRep(index + repcount)["Invert"] as Analog.Data.UIData).Data;

                if (_cell.UIs.GetUIRep(index + repcount)["Positive Feedback"] is Analog.Data.UIData)
                    pos = (bool)(_cell.UIs.GetUIRep(index + repcount)["Positive Feedback"] as Analog.Data.UIData).Data;
                // The feed-forward coefficients are negated only when both Invert and Positive
                // Feedback are set. The feedback coefficients are never changed here.
                if (inv == true)
                {
                    if (pos == true)
                    {
                        data.B0 = -(data.B0);
                        data.B1 = -(data.B1);
                        data.B2 = -(data.B2);
                    }
                }
               //Feed-forward b0 coefficient:

                packarr[0].DoubleValue = data.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + " Param " + (repcount + 1).ToString();
                // Parameters for repetition r sit at 5r to 5r+4, e.g. repcount 2 uses addresses 10
                // to 14.
                packarr[0].address = (uint)(5 * repcount);
                // The record stores the package's TruncatedValue, so CalculateTF works from that
                // value rather than from the raw coefficient.
                s.b0 = packarr[0].TruncatedValue;
         
           //Feed-forward b1 coefficient:

                packarr[1].DoubleValue = data.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + " Param " + (repcount + 1).ToString();
                packarr[1].address = 1 + (uint)(5 * repcount);
                s.b1 = packarr[1].TruncatedValue;
      
           //Feed-forward b2 coefficient:

                packarr[2].DoubleValue = data.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + " Param " + (repcount + 1).ToString();
                packarr[2].address = 2 + (uint)(5 * repcount);
                s.b2 = packarr[2].TruncatedValue;

            //Feed back negative a1 coefficient:

                packarr[3].DoubleValue = -data.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + " Param " + (repcount + 1).ToString();
                packarr[3].address = 3 + (uint)(5 * repcount);
                s.a1 = -(packarr[3].TruncatedValue);
           
           //Feed back negative a2 coefficient:

                packarr[4].DoubleValue = -data.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + " Param " + (repcount + 1).ToString();
                packarr[4].address = 4 + (uint)(5 * repcount);
                s.a2 = -(packarr[4].TruncatedValue);
                // All five packages are written together, only after every one has been set.
                Dsp.Write(packarr);
            }
            catch
            {
                // On any failure the record is zeroed before the exception is thrown, so
                // CalculateTF is skipped for this call.
                s.a1 = 0;s.a2 = 0;s.b0 = 0; s.b1 = 0; s.b2 = 0;                
                throw (new System.ArgumentOutOfRangeException("", "cannot send data"));
            }
            CalculateTF();            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // Loops over the six input pins (indices 0 to 5); the matching output pin is always i
            // + 6.
            data = new Analog.ComplexN.ComplexArr[6];
            for (int i = 0; i < 6; i++)
            {
                data[i] = ((BasePin)Pins[i]).TFarr;
                // A channel whose input has no response is skipped, and its output pin keeps its
                // previous response.
                if (((BasePin)Pins[i]).TFarr != null)
                {
                    // The z^-1 and z^-2 arrays and the polynomial helper are built from the first
                    // available frequency grid and reused until SetFS clears them.
                    if ((zminusone == null) || (zminustwo == null) || (result == null))
                    {
                        zminusone = new Analog.ComplexN.ComplexArr(data[i].WArr, -1);
                        zminustwo = new Analog.ComplexN.ComplexArr(data[i].WArr, -2);
                        result = new Analog.ComplexN.ComplexArr(data[i].WArr);
                    }
                    // Multiplies in every reserved repetition in order, giving the cascade
                    // response. The same coefficients apply to all six channels.
                    for (int j = 0; j < gendataarr.Count; j++)
                    {
                        data[i] = data[i] * result.Polinomial(((AlgDataStructure)gendataarr[j]).a1, ((AlgDataStructure)gendataarr[j]).a2, ((AlgDataStructure)gendataarr[j]).b0, ((AlgDataStructure)gendataarr[j]).b1, ((AlgDataStructure)gendataarr[j]).b2, zminusone, zminustwo);
                    }
                    ((BasePin)Pins[i + 6]).TFarr = data[i];    //set input TF to be as the ouput TF                  
                    ((BasePin)Pins[i + 6]).SendToOpposedPin();  //change parent output TF to be as the children inputs TFps  
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            bool f = base.SetFS();
            // Clearing the cache makes the next CalculateTF rebuild these arrays on the grid for
            // the new sample rate.
            zminusone = null;
            zminustwo = null;
            result = null;
            return f;
        }
         #region Sharc interface
        
        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get
            {
                ArrayList Code;
                int i, pincounter = 0;
                bool firstin = true;
                Code = new ArrayList();
                // A single repetition takes a shorter, separate path and returns early.
                if (RepCount == 1)
                {
                    Code.Add(".SEGMENT/DM/ABS=?:PMEM;\n");
                    for (i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            // The first input pin gets a declaration with no counter. Each later
                            // input pin also gets the next counter value, so six inputs emit the
                            // counters 0 to 4.
                            if (firstin)
                            {
                                Code.Add("\t.VAR\t" + (Pins[i] as BasePin).Name + "");
                                firstin = false;
                            }
                            else
                            {
                                Code.Add("\t.VAR\t" + (Pins[i] as BasePin).Name + "");
                                Code.Add("" + (pincounter++).ToString() + "");
                            }
                        }
                    }
                    Code.Add(".ENDSEG;\n");
                    Code.Add("\t.VAR/PM/CIRC\t" + Text + "");
                    Code.Add(".ENDSEG;");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    Code.Add(Text + "");
                    Code.Add("");
                    Code.Add("");
                    Code.Add("");
                    return (Code);
                }
            //write input/output
                for (i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        if (firstin)
                        {
                            Code.Add("\t.VAR " + (Pins[i] as BasePin).Name + "");
                            firstin = false;
                        }
                        else
                        {
                            Code.Add("\t.VAR\t" + (Pins[i] as BasePin).Name + "");
                            Code.Add("" + (pincounter++).ToString() + "");
                        }
                    }
                }
            
            //write parameters
                Code.Add(".SEGMENT/DM/ABS=?:PMEM;\n");
                Code.Add("");
                // Both the negative and the positive parameter counts come from RepCount, e.g.
                // RepCount 3 emits -15 here and 15 at the end.
                Code.Add("" + (-5 * RepCount).ToString() + "");
                Code.Add("\t.VAR/PM/CIRC\t" + Text + "");
                Code.Add("");
                Code.Add("");
                Code.Add("");
                Code.Add("" + RepCount.ToString() + "" + Text + "");
                Code.Add("");
                Code.Add("");
                Code.Add("");
                Code.Add("");
                Code.Add(Text + "");
                Code.Add("");
                Code.Add("");
                Code.Add(Text + "");
                Code.Add("");
                Code.Add("");
                Code.Add("" + (5 * RepCount).ToString() + "");
                return (Code);
            } 
        }
        #endregion
        #endregion
        #region additional variables
        // Per-channel working responses used by CalculateTF. The array is replaced on every call.
        Analog.ComplexN.ComplexArr[] data;
        // These are cached between CalculateTF calls and reset to null by SetFS.
        Analog.ComplexN.ComplexArr zminusone, zminustwo, result;
        #endregion
        #region additional methods
        #endregion
    }
}
