/*
 * Implements a single-precision FIR filter block whose tap count comes from the attached cell's
 * table size. When target data arrives, ReceiveData copies that many coefficients, writes them to
 * the chip as one float array and recomputes the frequency response. CalculateTF builds that
 * response from the input pin's response and forwards it to the output pin. The Code getter emits
 * assembly lines for each output pin, shaped by the tap count, and resets the locking state.
 * ParamLocked, ASMGenerated and InitialSize together make ReceiveData ignore coefficients if the
 * table size changes after code was generated, until Code is read again.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
    /// <summary>
    /// FIRFilt is the Algorithm class for the FIR Filter Blockfor the public build.
    /// This is the class that coresponds to the algorithm source file and is derived from the 
    /// C File Algorithm template provided.
    /// </summary>
    [Serializable()]
    [Analog.BaseLib.Algorithm.PinsAttribute(1,1)]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("FIR Filter - Single Precision")]
    [Analog.BaseLib.Algorithm.PinNameAtt(new string[]{"Input"}, new string[]{"Filtered Output"})]
    [Analog.BaseLib.Algorithm.TreeToolBoxAtt("FIR.Single Precision")]
    public class FIRFilt : BaseSharcAlgorithm,IFIRAlg, Analog.BaseLib.IC.ISharcDSP, Analog.BaseLib.IC.ISharc46xDSP
    {


        // Locks only when three things hold: code was already generated, a coefficient write
        // recorded a nonzero InitialSize, and the cell's size now differs from it. For example,
        // coefficients written for 8 taps and the cell changed to 10 sets the lock. Only the Code
        // getter clears it.
        public void ModifyNumTablePoints(int NumFromCell)
        {
            if (ASMGenerated && (InitialSize != TableSize && InitialSize!=0) )
            {
                ParamLocked = true;

            }
        }



        // When true, ReceiveData skips both the coefficient write and the response update.
        protected bool ParamLocked;

        protected bool ASMGenerated;

        // Tap count at the last coefficient write. Zero means no write since the last Code read,
        // and then ModifyNumTablePoints cannot lock.
        protected int InitialSize;
        
        protected FloatArrayPackage packarr;
        // Coefficients in tap order; CalculateTF uses each one to weight the matching input state.
        protected double[] TFcoeffvalues;
        protected Analog.ComplexN.ComplexArr data;
        // One entry per tap, kept between CalculateTF calls. It is rebuilt when missing, after
        // SetFS clears it, or when its length no longer equals TableSize.
        protected Analog.ComplexN.ComplexArr[] input_states;
        protected Analog.ComplexN.ComplexArr result;

        // Read from the cell on every access, so table-size changes take effect at once. A cell
        // that is not an IFIR makes the cast yield null and this access throw.
        protected int TableSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                
                return (Cell as IFIR).NumberOfElementsInTable;
            }
           
        }


        public override long SizeState32Mem // size of the memory (words) to define in the state32 file
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem // not used here, but can be used for extendedprecision 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        // Parameter memory and 32-bit circular memory each take one word per tap; the state and
        // 48-bit sizes stay zero.
        public override long SizeParamMem // used for the param mem in float
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TableSize; } // size of the param memory (words) to define in the state32 file
        }
        public override long SizeCirc32Mem // size of the memory (words) to define in the state32 file
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TableSize; }
        }
        public override long SizeCirc48Mem // not used here, but can be used for extendedprecision 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        } 


        #region Algorithm Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FIRFilt():base()
		{
            // The deserializing constructor resets these the same way, so a loaded block also
            // starts unlocked, with no code generated and no recorded size.
            ParamLocked = false;
            ASMGenerated = false;
            InitialSize = 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FIRFilt(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ParamLocked = false;
            ASMGenerated = false;
            InitialSize = 0;
        }

        #endregion

        #region RepCount specifics
        /// <summary>
        ///  receive the data arrived from the dsp in the order of the methods,
        ///  one item will be a cumulative sum of one of the outputs on that method 
        /// </summary>
        /// <param name="rarr">the data</param>
        /// <param name="repcount">the repcount number when this method is called</param>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (!ParamLocked)
                {
                    packarr = new FloatArrayPackage(this, Dsp, Text + "_coefficients", TableSize);
                    TFcoeffvalues = new double[TableSize];
                    // Entry 0 of rarr is skipped, so taps come from rarr[1] to rarr[TableSize].
                    // With 4 taps, rarr needs at least 5 items, each a boxed double.
                    for (int i = 0; i < TableSize; i++)
                    {
                        TFcoeffvalues[i] = (double)rarr[i + 1];
                    }

                    packarr.mode = 1;
                    packarr.FriendlyName = "_coefficients";
                    packarr.address = 0;
                    packarr.DoubleValues = TFcoeffvalues;
                    // The write happens before InitialSize is recorded, so if the write throws,
                    // InitialSize keeps its earlier value.
                    Dsp.Write(packarr);
                    InitialSize = TableSize;
                    // Recomputes the response right away so the output pin reflects the new
                    // coefficients.
                    CalculateTF();

                }
            }
            catch
            {
                // Any failure above turns into this one exception type: too few entries, a
                // non-double entry, or a write error.
                throw new ArgumentOutOfRangeException("", "Error in receiveData filt.c");
            }
          
        }

        #endregion

        #region Transfer Fuction Calculation

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void CalculateTF()
        {
            // If the input pin has no response there is nothing to propagate, and the output pin
            // is left as it was.
            if ((Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr == null) return;
            if (TFcoeffvalues == null || TFcoeffvalues.Length < TableSize) return;

            data = new Analog.ComplexN.ComplexArr((Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr.WArr);


            if (input_states == null)
            {
                input_states = new Analog.ComplexN.ComplexArr[TableSize];
                for (int i = 0; i < TableSize; i++)
                {
                    // Each state is built from the input's frequency grid with argument -i: 0 for
                    // tap 0, -1 for tap 1, and so on.
                    input_states[i] = new Analog.ComplexN.ComplexArr(data.WArr, -1 * i);
                }
            }
            if (input_states.Length != TableSize)
            {
                input_states = new Analog.ComplexN.ComplexArr[TableSize];
                for (int i = 0; i < TableSize; i++)
                {
                    input_states[i] = new Analog.ComplexN.ComplexArr(data.WArr, -1 * i);
                }
            }

            // The input pin's response is added onto a fresh array on the same grid; this sum
            // multiplies the weighted states at the end.
            data = data + (Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr;
            result = new Analog.ComplexN.ComplexArr(data.WArr);
            // Accumulates each state times its coefficient. With coefficients {0.5, 0.5}, result
            // gains 0.5 times state 0 plus 0.5 times state 1.
            for (int i = 0; i < TableSize; i++)
            {
                result += input_states[i] * TFcoeffvalues[i];
            }

            (Pins[1] as Analog.BaseLib.Pin.BasePin).TFarr = data * result;
            (Pins[1] as Analog.BaseLib.Pin.BasePin).SendToOpposedPin();
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override bool SetFS()
        {
            // Clears the cached states and result so the next CalculateTF rebuilds them from the
            // current input grid.
            bool original = base.SetFS();
            input_states = null;
            result = null;
            return original;
        }

        #region build methods
        /// <summary>
        /// Write the code of the algorithm
        /// </summary>
public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList pcode;
                pcode = new ArrayList();
                // Emits lines only for output pins. With the single output pin the pin attribute
                // declares, the list holds one block.
                for (int i = 0; i < PinCount; i++)
                {
                    if ((this.Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output)
                    {
                        pcode.Add("" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + "(3.13) = func, ");
                        pcode.Add(" cntr=;");

                        // Tap count picks the lines. 1 tap gives only the mr0 line. 2 taps add the
                        // loop-call line and the two closing lines. 3 taps add one odd-count line.
                        // 4 or 5 taps add the two middle lines, and 6 or more also add the
                        // counted-loop line.
                        if (TableSize > 1)
                        {
                            pcode.Add(" leaf_exit = DMxFIRLoop;"); // call a function loop, start the FIR calculation
                            if (TableSize > 2)
                            {
                                if (TableSize > 3)
                                {
                                    // The loop count uses integer division, (TableSize - 2) / 2: 8
                                    // taps give 3 and 7 taps give 2.
                                    if (TableSize > 5)
                                        pcode.Add(" cntr=" + ((TableSize - 2) / 2).ToString() + ", DO HMXLoop until CE; mrf = dm(ct, " + Text + "_buffer);  ");
                                    pcode.Add("i6 = i6;");
                                    pcode.Add(Text + "_psfir = MRF * i6 (USM), CT = PM(i7, m13);");
                                }

                                // Only odd tap counts above 2 get this line: 7 taps add it, 8 taps
                                // do not.
                                if (TableSize % 2 != 0)
                                {
                                    pcode.Add("i6 = i6;");
                                }
                            }
                            pcode.Add("_psfir = MRF + MR0, mrf = dm(i6, m6);  ");
                            pcode.Add("  , = mr1;");

                        }
                        else
                            pcode.Add(" , = mr0;");
                        pcode.Add(" ;");

                    }
                }
                // Reading Code changes state. ReceiveData accepts coefficients again and
                // ModifyNumTablePoints can lock again. With InitialSize at 0, it cannot lock until
                // the next coefficient write records a size.
                ParamLocked = false; //unlock the parameters, for stating the accepting only one time the parameters
                ASMGenerated = true;
                InitialSize = 0; //restore the size of the array for verify the parameters.
                return pcode;
            }
        }

        #endregion



    }
}
