/*
 * Implements an extended-precision FIR filter block whose tap count is the attached cell's table
 * size. ReceiveData takes that many coefficients from target data, records the size, writes them
 * as one float array and recomputes the response. CalculateTF weights per-tap input states with
 * those coefficients and pushes the result to the output pin. The Code getter emits a tap loop for
 * each output pin, extends it according to tap count, ends with a saturation line, and resets the
 * locking fields. The fields let ReceiveData refuse new coefficients once the table size changes
 * after code generation, until Code is read again.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using RALDARENCtrls;
namespace SharcPubLib
{
    /// <summary>
    /// FIRFiltExtPrec is the Algorithm class for the extended precision FIR Filter Block for the public build.
    /// This is the class that coresponds to the algorithm source file and is derived from the 
    /// C File Algorithm template provided.
    /// </summary> 
    [Serializable()]
    [TreeToolBoxAtt("FIR.Extended Precision")]
    [Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Input" }, new string[] { "Filtered Output" })]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("FIR Filter - Extended Precision")]
    [PinsAttribute(1, 1)]
    public class FIRFiltExtPrec : BaseSharcAlgorithm, IFIRAlg, Analog.BaseLib.IC.ISharcDSP, Analog.BaseLib.IC.ISharc46xDSP
    {
        // Sets the lock only after code generation, when a recorded nonzero size differs from the
        // cell's current size. Example: 16 taps recorded, the cell now reports 12, so the lock is
        // set. Nothing here clears it.
        public void ModifyNumTablePoints(int NumFromCell)
        {
            if (ASMGenerated && (InitialSize != TableSize && InitialSize != 0))
            {
                ParamLocked = true;

            }
        }


        // Checked first by ReceiveData; when true, incoming coefficients and the response update
        // are skipped.
        protected bool ParamLocked;

        protected bool ASMGenerated;

        // Zero means no coefficient write since the last Code read, so no lock can be set yet.
        protected int InitialSize;

        protected FloatArrayPackage packarr;
        protected double[] TFcoeffvalues;
        protected Analog.ComplexN.ComplexArr data;
        // Cached per-tap states; SetFS clears them and CalculateTF rebuilds them whenever their
        // count differs from TableSize.
        protected Analog.ComplexN.ComplexArr[] input_states;
        protected Analog.ComplexN.ComplexArr result;

        // Taken from the cell on every access, so every size and loop above follows the cell's
        // current table. A cell that is not an IFIR makes this throw.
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

        // Parameter memory holds one word per tap.
        public override long SizeParamMem // used for the param mem in float
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TableSize; } // size of the param memory (words) to define in the state32 file
        }
        public override long SizeCirc32Mem // size of the memory (words) to define in the state32 file
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        // Taps take 48-bit circular memory here, not 32-bit: SizeCirc32Mem is zero and this
        // returns the tap count.
        public override long SizeCirc48Mem // not used here, but can be used for extendedprecision 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TableSize; }
        }


        #region Algorithm Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FIRFiltExtPrec()
            : base()
        {
            // Both constructors, including the one used when loading, start unlocked with nothing
            // generated and no recorded size.
            ParamLocked = false;
            ASMGenerated = false;
            InitialSize = 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public FIRFiltExtPrec(SerializationInfo info, StreamingContext context)
            : base(info, context)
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
                    // Copies rarr[1] through rarr[TableSize], skipping entry 0. Each entry must be
                    // a boxed double, or the cast fails and the catch below rethrows.
                    for (int i = 0; i < TableSize; i++)
                    {
                        TFcoeffvalues[i] = (double)rarr[i + 1];
                    }

                    packarr.mode = 1;
                    packarr.FriendlyName = "_coefficients";
                    packarr.address = 0;
                    packarr.DoubleValues = TFcoeffvalues;
                    // The size is recorded before the write, so even if Dsp.Write throws, a later
                    // size change can still lock parameters.
                    InitialSize=TableSize;
                    Dsp.Write(packarr);
                    // Runs only after coefficients are stored, because it weights the states with
                    // TFcoeffvalues.
                    CalculateTF();

                }
            }
            catch
            {
                // Short data, a wrong entry type or a failed write all reach the caller as this
                // one exception type.
                throw new ArgumentOutOfRangeException("", "Error in receiveData filt.c");
            }

        }

        #endregion

        #region Transfer Fuction Calculation

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void CalculateTF()
        {
            // With no input response the method returns at once and the output pin keeps its
            // previous response.
            if ((Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr == null) return;
            if (TFcoeffvalues == null || TFcoeffvalues.Length < TableSize) return;

            data = new Analog.ComplexN.ComplexArr((Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr.WArr);


            if (input_states == null)
            {
                input_states = new Analog.ComplexN.ComplexArr[TableSize];
                for (int i = 0; i < TableSize; i++)
                {
                    // Tap i gets a state built from the input's grid with argument -i: tap 0 with
                    // 0, tap 3 with -3.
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

            // The input pin's response is added onto a fresh array on the same grid, and the
            // output becomes this sum times the weighted states.
            data = data + (Pins[0] as Analog.BaseLib.Pin.BasePin).TFarr;
            result = new Analog.ComplexN.ComplexArr(data.WArr);
            // Sums coefficient times state for every tap. Three taps {1, 0, -1} add state 0 and
            // subtract state 2.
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
            // Base processing runs first; the cached states and result are then dropped so the
            // next response uses the current grid.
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
                // One block of lines per output pin; input pins add nothing.
                for (int i = 0; i < PinCount; i++)
                {
                    if ((this.Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output)
                    {
                        pcode.Add("" + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + "(3.13) = func, ");
                        // Unlike the single-precision path, the tap loop lines are emitted for
                        // every tap count, including 1.
                        pcode.Add(" cntr= , DO LoopTapsExtPrecision UNTIL CE, i3 = _buffer, i2 = _coefficients,");
                        pcode.Add("LoopTapsExtPrecision:mr = dm(i3, m5), mf = pm(i2, m5);");
                        // 1 tap gives only the mr0 line before the closing lines. 2 taps add the
                        // accumulate line and the two closing lines. 4 or 5 taps add two more, and
                        // 6 or more add the counted loop.
                        if (TableSize > 1)
                        {
                            pcode.Add("mr = mr and tr, mr = mr + dm(i3, m5), mf = pm(i2, m5);");
                            if (TableSize > 2)
                            {
                                if (TableSize > 3)
                                {
                                    // Counted-loop length is (TableSize - 2) / 2 with integer
                                    // division: 10 taps give 4, 9 taps give 3.
                                    if (TableSize > 5)
                                        pcode.Add(" cntr=" + ((TableSize - 2) / 2).ToString() + ", DO HMXLoop until CE; mrf = dm(ct, " + Text + "_buffer);  ");
                                    pcode.Add("mr = mr + dm(i3, m5), mf = pm(i2, m5),mr = sr or sr1;");
                                    pcode.Add(Text + "_psfir = mr1;");
                                }

                                // Only odd counts of 3 or more taps add this accumulate line: 9
                                // taps add it, 10 do not.
                                if (TableSize % 2 != 0)
                                {
                                    pcode.Add("mr = mr + dm(i3, m5), mf = pm(i2, m5),mr = sr or sr1;");
                                }
                            }
                            pcode.Add("_psfir = MRF + MR0, mrf = dm(i6, m6);  ");
                            pcode.Add("  , = mr1;");

                        }
                        else
                            pcode.Add(" , = mr0;");
                        // Saturation line added after every tap-count branch, just before the
                        // final terminator.
                        pcode.Add("mr0 = sat mr;");
                        pcode.Add(" ;");
                    }
                }

                // Reading Code reopens ReceiveData and enables ModifyNumTablePoints. Because
                // InitialSize returns to 0, locking stays off until the next coefficient write
                // records a size.
                ParamLocked = false; //unlock the parameters, for stating the accepting only one time the parameters
                ASMGenerated = true;
                InitialSize = 0; //restore the size of the array for verify the parameters.
                return pcode;
            }
        }

        #endregion



    }
}
