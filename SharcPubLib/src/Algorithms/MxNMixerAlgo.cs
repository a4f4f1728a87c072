/*
 * Mixes several inputs through a gain matrix of MCount rows by NCount columns, keeping each gain
 * in the multipliers dictionary and writing the same values to the DSP's parameter memory.
 * ReceiveData loads the whole matrix from a flat list, and ReceiveSingleChannel changes one entry
 * at its computed address. Both then call CalculateTF, which scales each input pin's response by
 * each row's gain, sums them and sends each row's result out of its non-input pin. The memory
 * sizes, parameter addresses and the assembly text from Code all come from the same NCount and
 * MCount, so a change to one layout must be matched in the others. CalculateTF reads
 * multipliers[m][n], so every row must have been filled by a receive before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Microsoft.Win32;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;
using Analog.ComplexN;

namespace SharcPubLib
{
    [Serializable, TreeToolBoxAtt("Mixers.Cross Mixer.N Ch.No Slew (Standard)"), Pins(1, 1), AlgFriendlyName("N-Channel Cross Mixer Standard (Block)")]
    public class MxNMixerAlgo : MultiBaseSharcAlgorithm, INxMMixer16Alg, ISharcDSP, ISharc46xDSP, IBlockAlg
    {

        // Private members

        Dictionary<int, Dictionary<int, double>> multipliers; //dary[m][n] -> M and N as a row-by-column numbers
        /// <summary>
        /// Response built up by CalculateTF. It is cleared to null on every call and created from
        /// the first input pin's WArr that has a response.
        /// </summary>
        ComplexArr data;

        #region Create,class specific stuff

        public MxNMixerAlgo()
            : base()
        {
            // Starts with no gains, and gains are added only through updateGain, so CalculateTF
            // needs a receive first.
            multipliers = new Dictionary<int, Dictionary<int, double>>();
        }

        public MxNMixerAlgo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Gains are not read from info here, so a deserialized block also starts with an empty
            // matrix.
            multipliers = new Dictionary<int, Dictionary<int, double>>();
        }
        #endregion


        #region Memory Sizes
        /// <summary>
        /// The block keeps no state or circular buffers, so this and the three sizes below are all
        /// zero.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
               // One parameter word per gain, for example NCount 3 and MCount 2 give 6 words,
               // matching the N*M array written by ReceiveData.
               return this.NCount * this.MCount;
            }
        }

        public override long SizeScratchMem
        {
            get
            {
                // One scratch word per column (NCount).
                return this.NCount;
            }
        }

        public override long SizeScratchMemPM
        {
            get
            {
                // One program-memory scratch word per row (MCount).
                return this.MCount;
            }
        }
        #endregion


        //Receive Data from objects
        #region data communication
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            if (Entitlement.Accepted(0x17C))
            {
            try
                {
                    // Initialize the variables
                    //supposes PARAM.X0 -> N - columns of the matrix, PARAM.X1 - M - rows of the matrix
                    int N = (int)RepeaterN.RepeatCount;
                    // Same value as MCount, so the row count here matches the addressing in
                    // ReceiveSingleChannel.
                    int M = (int)RepeaterM.RepeatCount +1;

                    // Flat buffer in the parameter memory order, one slot per gain.
                    double [] dataMultiplier = new double[N*M]; // N repetitions * M repetitions
                    int k = 0;

                    //package the code words required
                    FloatArrayPackage word = new FloatArrayPackage(this, Dsp, Text + Right.GetString(ByteView.ldecfJj("\x000d\x1d3@Q\x03\x03NC\x03I")), N * M);

                    // arra is read in row-major order (k steps along a row) but stored
                    // column-major at i + j*M. With M=2 and N=3, k=1 is row 0, column 1 and lands
                    // at index 2. arra needs at least N*M boxed doubles, otherwise the cast or
                    // index throws.
                    for (int i = 0; i < M; i++)
                    {
                        for (int j = 0; j < N; j++) 
                        {
                            // convert them all and got each value, but after that, we need to store them in the right order
                            // the good way of pasing is to M index and N index and the double value - it is exactly how the pin works

                            int idx = i + j*M;
                            dataMultiplier[idx] = (double)arra[k];
                            
                            // Keyed as multipliers[row][column], the same order updateGain uses in
                            // ReceiveSingleChannel.
                            updateGain(i, j, (float)dataMultiplier[idx]);  // just while we are dealing with the sharc cuncurrency issue
                            // a better way is to pass the d[k] values and pack then using the code - it is slow but done essentially once
                            k += 1;
                        }   
                    }
                    word.DoubleValues = dataMultiplier;
                    
                    word.FriendlyName = Right.GetString(ByteView.ldecfJj("\x000d\x1d3@Q\x03\x03NC\x03I"));

                    // Load the words
                    word.mode = 1;
                    
                    // Overwrite from address 0 replaces the block's whole parameter area in one
                    // write.
                    word.address = 0;

                    // Only the call with repcount zero writes to the DSP, but every successful
                    // call still updates the dictionary and the response.
                    if (repcount == 0) 
                    { 
                        // Load the words
                        Dsp.Write(word); 
                    }
                }
                catch
                {
                    // Reset to defaults
                    updateGain(repcount, 0, 0.0);

                    // Any failure, such as a short list or a non-double item, sets gain
                    // [repcount][0] to zero and rethrows, so CalculateTF is skipped.
                    throw new ArgumentOutOfRangeException("", Right.GetString(ByteView.ldecfJj("\x000d(3Q\x03\x03C\x03C")));
                }
            CalculateTF();
            }
        }

        public void ReceiveSingleChannel(double gain, int n, int m)
        {

            // Leaves without updating anything when Entitlement.Accepted returns true for this
            // code.
            if (Entitlement.Accepted(0x180)) return;
            // it requires a receive data before, because there is no way to know the N and N values otherwise
            try
            {
                // Initialize the variables
                int M = this.MCount;

                // package the code words required
                FloatPackage wordMultiplier = new FloatPackage(this, Dsp, "", 0, Right.GetString(ByteView.ldecfJj("\x000d:3@Q\x03\x03NC\x03I")))
                {
                    // Address m + n*M is the same column-major index ReceiveData uses. With M=2,
                    // row 0 and column 1 give 2. M comes from the current repeater count, so n and
                    // m are taken to be within the matrix a previous ReceiveData loaded.
                    DoubleValue = gain,
                    parameterName = Text + Right.GetString(ByteView.ldecfJj("\x000d*\x03")) + n + Right.GetString(ByteView.ldecfJj("\x000d*\x03")) + m,
                    mode = 1,
                    address = (UInt32)(m + n*M)
                };


                // Load the words
                Dsp.Write(wordMultiplier);

                // Argument order is row m, then column n, matching the dictionary keys.
                updateGain(m, n, gain); // just while we are dealing with the sharc cuncurrency issue

            }
            catch
            {
                throw;
            }
            // The catch above rethrows errors, so the response is recalculated only when the
            // write succeeded.
            CalculateTF();

        }

        /// <summary>
        /// Creates a row's inner dictionary on first use and overwrites an existing entry. It has
        /// no bounds check, so any int key is accepted.
        /// </summary>
        private void updateGain(int m, int n, double gain)
        {

            if (multipliers.ContainsKey(m)) {
                multipliers[m][n] = gain;
            }
            else
            {
                multipliers[m] = new Dictionary<int, double>();
                multipliers[m][n] = gain;
            }
        }


        #endregion

        // Return the TF of each output m by calculating multipliers[m][n]*X_n(S) and adding them up
        public override void CalculateTF()
        {
            if (Entitlement.Accepted(0x184))
            {
            // One pass per output m, weighting the inputs with row m of the gains.
            for (int m = 0; m < MCount; m++)
            {
            // Ends up holding the index of the m-th non-input pin, or 0 if there is none.
            int input_pin = 0;
            int outputs = 0;
            int n = 0;
            data = null;
            for (int PinIndex = 0; PinIndex < PinCount; PinIndex++)
            {
                if (Pins[PinIndex].Direction == BasePin.PinDirection.Input)
                {
                    // just uses the input pin when it has a TFarr
                    if (Pins[PinIndex].TFarr != null)
                    {

                        if (data == null)
                            data = new ComplexArr(Pins[PinIndex].TFarr.WArr);

                        // n counts only input pins that have a response, so gains follow that
                        // order and not the pin index. If pins 0 and 2 carry responses and pin 1
                        // has none, they use gains [m][0] and [m][1].
                        if (Pins[PinIndex].TFarr != null && multipliers != null)
                        {
                            // multiplies all of them and adds each now and then
                            data = data + multipliers[m][n] * Pins[PinIndex].TFarr;
                            n += 1;

                        }
                    }
                }
                else if (outputs++ == m)
                {
                    // The m-th non-input pin seen becomes the target for the summed response.
                    input_pin = PinIndex;
                }
            }
            
            // If no input had a response, the output pin keeps its previous one and nothing is
            // sent.
            if (data != null)
            {
                Pins[input_pin].TFarr = data;
                Pins[input_pin].SendToOpposedPin();
            }
            }
            }
        }

        #region Counters
        /// <summary>
        /// Number of repeats of N
        /// </summary>
        public int NCount
        {
            get
            {
                return (int)RepeaterN.RepeatCount;
            }
        }
        /// <summary>
        /// Number of repeats of M, plus one
        /// </summary>
        public int MCount
        {
            get
            {
                // The plus one matches M in ReceiveData and the sizes above.
                return (int)(RepeaterM.RepeatCount) + 1;
            }
        }
        #endregion



        /// <summary>
        /// The <c>Code</c> property generates the ASM code.
        /// </summary>
        public override System.Collections.ArrayList Code
        {
            get
            {
                ArrayList strList = null;
                // The list is built only when Entitlement.Accepted returns false for this code.
                if (!Entitlement.Accepted(0x188))
                {
                strList = new ArrayList();
                // declare the old version of the mixer. The same function does not worth two mixers
                // distinguished only by the input or output mixer order

                // we need to populate here and not on the run time variables to set it as porgram_memory (pm)
                // or the compilation error surface
                // Macro Pincount
                
                int inputCount = 0;
                int outputCount = 0;

                strList.Add(Right.GetString(ByteView.ldecfJj(";E3@")));

                // The pin count is embedded in the text, so the emitted code changes when pins are
                // added or removed.
                strList.Add(Right.GetString(ByteView.ldecfJj("\x0003\x03PC\x03C\x03\x03\x03@W\x03Q\x03\x03")) + this.PinCount + Right.GetString(ByteView.ldecfJj("\x03C")));
                // Input pins are emitted first, each with its pin index and a running input
                // counter that starts at zero.
                for (int i = 0; i < PinCount; i++)
                {
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        strList.Add(Right.GetString(ByteView.ldecfJj("N=QP")));
                        strList.Add(Right.GetString(ByteView.ldecfJj("\x00037OP$")) + i + Right.GetString(ByteView.ldecfJj("\x00032\x03\x03F")));
                        strList.Add(Right.GetString(ByteView.ldecfJj("N<6P\x0004")));
                        strList.Add(Right.GetString(ByteView.ldecfJj("NM\x03C\x03\x03\x0003N=\x03C7N")));
                        strList.Add(Right.GetString(ByteView.ldecfJj("NH\x03\x03\x03E7N")) + inputCount++ + Right.GetString(ByteView.ldecfJj("NH3Q\x03\x03E3\x03@\x0004\x03E")));
                        
                       
                    }

                }
                // Output pins are emitted after all inputs and use their own counter, so their
                // numbering also starts at zero.
                for (int i = 0; i < PinCount; i++)
                {
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Output)
                    {
                        strList.Add(Right.GetString(ByteView.ldecfJj("\x00037OP$")) + i + Right.GetString(ByteView.ldecfJj("\x00032\x03\x03F")));
                        strList.Add(Right.GetString(ByteView.ldecfJj("N\x03\x03\x03E P\x0007E7\x03@")) + outputCount++ + Right.GetString(ByteView.ldecfJj("\x00037OP4")));
                    }
                }
                strList.Add(Right.GetString(ByteView.ldecfJj("\x000f\x000e\x000f%5N@\x03@")));
                strList.Add(Right.GetString(ByteView.ldecfJj("\x000e:<(\x007f/-")));
                // MCount is embedded here, so the row count in the code must agree with the
                // parameter layout.
                strList.Add(Right.GetString(ByteView.ldecfJj("SEY7473HMW+4<.'L/'/.7SZE[")) + MCount + Right.GetString(ByteView.ldecfJj("\x000f:\x000e9%,\x000e&-\x000b")) + this.Text + Right.GetString(ByteView.ldecfJj("{\x000b--:,/\x007f-/:'$.,/-VRR]234\u0080,\u00817EMP$B937G\u008234\u0082")));
                strList.Add(Right.GetString(ByteView.ldecfJj("(,/, \x000b11\x007f-")));
                strList.Add(Right.GetString(ByteView.ldecfJj("13(/\u007f:9<-,(,'.,/-VRR]2346SEY7473HMW+4<.'L/'/.7SZE[-57G9/(")));
                strList.Add(Right.GetString(ByteView.ldecfJj("2779<.'1/,*/.'27895/,\x008588RUV`K7875L4(<2.,%\x007f")));
                strList.Add(Right.GetString(ByteView.ldecfJj("367..2#QQ\x008483\x00828185\x008286\x008587\u008182\u00848385\u00808187-')$,\x007f")));
                strList.Add(Right.GetString(ByteView.ldecfJj("\x000b:((4\x000e:3@\x008239\u0080865'\u00813LL<:*,0\x007f")));
                }
                strList.Add(Right.GetString(ByteView.ldecfJj("13(/\u007f7=:09-,(,'")));
                strList.Add(Right.GetString(ByteView.ldecfJj("*/-.\u007f:-2-2L\u008B\x008586\u00818439\u008182R``&-0>\x007f")));
                strList.Add(Right.GetString(ByteView.ldecfJj(":0#1421,(<2*0#")) + MCount + Right.GetString(ByteView.ldecfJj("\x03C")));

                // Create the code for the array size for the PARAM.X0 (ker * M)
                strList.Add(Right.GetString(ByteView.ldecfJj("SEY7473HMW+4<.'L/'/.7SZE[")) + (this.BlockSize / 2) + Right.GetString(ByteView.ldecfJj("\x000f:\x000e9%,\x000e&-\x000b")) + this.Text + Right.GetString(ByteView.ldecfJj("\x000b--:,/\x007f-/:'$.,/-VRR]2348SEY7473HMW+4<.'L/'/.7SZE[-47\x008234\u008386'\u00815%,+\u00854'L")));

                strList.Add(Right.GetString(ByteView.ldecfJj(":,9(3<'G")));
                strList.Add(this.Text + Right.GetString(ByteView.ldecfJj("(,9,,\x007f-")));
                strList.Add(Right.GetString(ByteView.ldecfJj("\x000b(39<''LL\x008B\x008587\u00818638\u008182R``&-0>\x007f")));
                // Emits one less than the column count. For example NCount 3 gives 2.
                strList.Add(Right.GetString(ByteView.ldecfJj("SEY7473HMW+4<.'L/'/.7SZE[")) + (NCount - 1) + Right.GetString(ByteView.ldecfJj("\x000f:\x000e9%,\x000e&-\x000b")) + this.Text + Right.GetString(ByteView.ldecfJj("{\x000b3)-$,70-OV`K\u00815\x00825\x008234\u008187\x008ORQ-PP\x000269")));
                strList.Add(Right.GetString(ByteView.ldecfJj("\x000b:((4\x000e:3@\x008239\u0080865'\u00813LL<:*,0\x007f")));
                strList.Add(Right.GetString(ByteView.ldecfJj("13(/\u007f7=:09-,(,'")));
                strList.Add(Right.GetString(ByteView.ldecfJj("*/-.\u007f:-2-2L\u008B\x008586\u00818439\u008182R``&-0>\x007f")));
                strList.Add(Right.GetString(ByteView.ldecfJj(":0#1421,(<2*0#")) + MCount + Right.GetString(ByteView.ldecfJj("\x03C")));
                // BlockSize / 2 is integer division, so 64 gives 32 and an odd size rounds down.
                strList.Add(Right.GetString(ByteView.ldecfJj("SEY7473HMW+4<.'L/'/.7SZE[")) + (this.BlockSize / 2) + Right.GetString(ByteView.ldecfJj("\x000f:\x000e9%,\x000e&-\x000b")) + this.Text + Right.GetString(ByteView.ldecfJj("{\x000b3)-$,70-OV`K\x008586\u008283769:*,\u0085TQS\\`465")));
                strList.Add(Right.GetString(ByteView.ldecfJj("3<.'1'Q3']3,")));
                strList.Add(Right.GetString(ByteView.ldecfJj("2779<.'1,9,,\x008634\u008182\u008283886'87Q9,0\x007f")));
                strList.Add(this.Text + Right.GetString(ByteView.ldecfJj("(,9,,\x007f-")));
                strList.Add(this.Text + Right.GetString(ByteView.ldecfJj("(,9,,\x007f-")));
                // Negative size of the whole matrix. NCount 3 and MCount 2 give -6, and the line
                // before ReceiveData's layout of N*M words is stepped back over by this amount.
                strList.Add(Right.GetString(ByteView.ldecfJj("126$.41\x007f")) + (-1 * this.NCount * this.MCount) + Right.GetString(ByteView.ldecfJj("\x03C")));
                strList.Add(Right.GetString(ByteView.ldecfJj("geRVf,*/.'")));
                // Negative column count, followed by negative row count and then the positive
                // total N*M.
                strList.Add(this.Text + Right.GetString(ByteView.ldecfJj("126$.41\x007f7-7*-2.'3]$/L\x00825[")) + (-1 * this.NCount).ToString() + Right.GetString(ByteView.ldecfJj("\x03C")));
                strList.Add(Right.GetString(ByteView.ldecfJj("126$.41,*/.'/LL[126$.41\x007f+,$/280-O")));
                strList.Add(Right.GetString(ByteView.ldecfJj("126$.41\x007f")) + (-1 * this.MCount) + Right.GetString(ByteView.ldecfJj("\x03C")));
                strList.Add(Right.GetString(ByteView.ldecfJj("126$.41\x007f")) + (NCount * MCount) + Right.GetString(ByteView.ldecfJj("\x03C")));

                strList.Add(Right.GetString(ByteView.ldecfJj("8>,(\x007f2,/$3<.")));
                strList.Add(Right.GetString(ByteView.ldecfJj(";.%,%,/LL[;.%,%,/\x007f+,$/280-O")));
                // The extra line is added only when the attached Dsp implements ISharc46xDSP,
                // whatever interfaces this class itself implements.
                if (this.Dsp is ISharc46xDSP)
                    strList.Add(Right.GetString(ByteView.ldecfJj(";.%,%,/LL[;.%,%,/\x007f+,$/280-O")));

                return strList;
            }
        }
    }
}
