/*
 * Turns a polynomial cell into four SHARC blocks: single and extended precision, each either
 * per-sample or block-wise. Parameter memory equals the cell's table length. ReceiveData copies
 * the incoming coefficient table into a FloatArrayPackage named Text__TFcoeff and writes it to the
 * DSP. The Code getters emit assembly text that points the address generators at Text__x0 and at
 * that coefficient table, and the per-sample forms call Text_sub. Two flags gate downloads:
 * SetParamFlags arms PackAllParams, ModifyNumTablePoints then sets ParamLocked so ReceiveData
 * skips writing, and reading Code clears the lock again.
 */
using System;
using RALDARENCtrls;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using System.Collections;
using Analog.BaseLib.IC;
using System.Windows.Forms;

namespace SharcPubLib
{
    // Declares one input and one output pin; the block variants below rely on this layout and read
    // Pins[0] and Pins[1] directly.
    [PinNameAtt(new string[] {"Input" }, new string[] {"Output" })]
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Polynomial - Single Precision")]
    [TreeToolBoxAtt("Polynomial.Single Precision")]
#pragma warning disable 618
    [Serializable]
#pragma warning restore 618
    public class PolynomialAlgo : BaseSharcAlgorithm, IPolyAlg, ISharcDSP, ISharc46xDSP
    {

        // While true, ReceiveData ignores incoming tables; it is set only by ModifyNumTablePoints
        // and cleared whenever Code is read.
        protected bool ParamLocked = false;
        // Armed by SetParamFlags and reset only by constructors; it decides whether
        // ModifyNumTablePoints may lock parameters.
        protected bool PackAllParams = false;

        private Analog.BaseLib.IC.FloatArrayPackage packarr;
        private double[] TFcoeffvalues;

        // Table length taken from the owning cell; it sets the parameter memory size, the number
        // of values ReceiveData reads and the circular length L0 in the emitted code.
        protected int TableSize
        {
            get
            {
                if (Cell is RALDARENCtrls.Polynomial)
                {
                    return (Cell as RALDARENCtrls.Polynomial).NumberOfElementsInTable;
                }
                else
                {
                    return (Cell as Polynomial).NumberOfElementsInTable;
                }
            }
            
        }

#region  IPolAlg Members
        // The argument is not used; the call only locks parameters, and only after SetParamFlags
        // has run. Example: SetParamFlags, then ModifyNumTablePoints(5), makes the next
        // ReceiveData a no-op until Code is read.
        public void ModifyNumTablePoints(int NumFromCell)
        {
            if (PackAllParams)
            {
                ParamLocked = true;
            }

        }

        #endregion

        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        // One parameter word per table entry, matching the TableSize values ReceiveData writes; no
        // state or circular buffers are reserved.
        public override long SizeParamMem
        {
            get { return this.TableSize; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        public PolynomialAlgo()
        {
            this.ParamLocked = false;
            this.PackAllParams = false;

        }

        public PolynomialAlgo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        public override void SetParamFlags()
        {
            this.PackAllParams = true;
        }

        // Element 0 of rarr is skipped, and elements 1 through TableSize become the coefficients,
        // each of which must be a boxed double. Example: TableSize 3 and rarr {h, 1.0, 0.5, 0.25}
        // give coefficients {1.0, 0.5, 0.25}.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (!this.ParamLocked)
                {
                    packarr = new FloatArrayPackage(this, base.Dsp, base.Text + "__TFcoeff", TableSize);
                    TFcoeffvalues = new double[TableSize];
                    for (int j = 0; j < TableSize; j++)
                    {
                        TFcoeffvalues[j] = (double)rarr[j + 1];
                    }

                    packarr.mode = 1; // trans param mod
                    packarr.FriendlyName = "__TFcoeff";
                    packarr.address = 0;
                    packarr.DoubleValues = TFcoeffvalues;

                    // Sends the whole table in one package; every accepted call builds a new
                    // package and a new array.
                    base.Dsp.Write(packarr);

                }

            }
            catch
            {
                // Any failure in the block is reported as this single exception, and the original
                // exception is not kept. That includes a list that is too short, an element that
                // is not a double, a null Dsp or an error from Write.
                throw new System.ArgumentOutOfRangeException("", "Format of data must be table");
            }

        } // ReceiveData

        #region IAlgorithm Members

        // Reading this property clears ParamLocked before any code is built, so each code
        // generation reopens coefficient downloads.
        public override ArrayList Code
        {
            get
            {
                ArrayList codearray = new ArrayList();

                ParamLocked = false;
                for (int i = 0; i < base.PinCount; i++)
                {
                    // Output pins add no code; only input pins produce a load, an optional
                    // evaluation call and a store.
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        codearray.Add("r0 = DM(" + (base.Pins[i] as BasePin).Name + ");");

                        codearray.Add("B0 = &" + base.Text + "__x0;");
                        // The emitted sequence grows with TableSize: 1 gives just the load, the B0
                        // setup and the store. 2 adds L0 = 2, the call to Text_sub and L0 = 0. 3
                        // or more also emit the subtraction and the coefficient pointer setup.
                        if (TableSize > 1)
                        {
                            codearray.Add("L0 = " + TableSize + ";");
                            if (TableSize > 2)
                            {
                                // f4 = f9 - x0
                                codearray.Add("sub(f9,f4,f4);");
                                // load the coefficients
                                codearray.Add("IO = length(" + base.Text + "__TFcoeff);");
                                codearray.Add("I2 = OFFSET(" + base.Text + "__TFcoeff, IO);");
                            }
                            codearray.Add("call " + Text + "_sub;");
                            // Zeroing L0 after the call turns off circular wrap, so later code
                            // using I0 addresses linearly.
                            codearray.Add("L0 = 0;");
                        }
                        codearray.Add("DM(" + (base.Pins[i] as BasePin).Name + ") = r4;");
                    }
                }

                return codearray;

            }
        }

        #endregion
    }
    // Same parameter handling as PolynomialAlgo; only Code differs, bracketing the evaluation with
    // the extended-precision mask bit.
    [PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Polynomial - Extended Precision")]
    [TreeToolBoxAtt("Polynomial.Extended Precision")]
#pragma warning disable 618
    [Serializable]
#pragma warning restore 618
    public class PolynomialExtPrec : BaseSharcAlgorithm, IPolyAlg, ISharcDSP, ISharc46xDSP
    {

        protected bool ParamLocked = false;
        protected bool PackAllParams = false;

        private Analog.BaseLib.IC.FloatArrayPackage packarr;
        private double[] TFcoeffvalues;

        protected int TableSize
        {
            get
            {
                if (Cell is RALDARENCtrls.Polynomial)
                {
                    return (Cell as RALDARENCtrls.Polynomial).NumberOfElementsInTable;
                }
                else
                {
                    return (Cell as Polynomial).NumberOfElementsInTable;
                }
            }

        }

        #region  IPolAlg Members
        public void ModifyNumTablePoints(int NumFromCell)
        {
            if (PackAllParams)
            {
                ParamLocked = true;
            }

        }

        #endregion

        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            get { return this.TableSize; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        public PolynomialExtPrec()
        {
            this.ParamLocked = false;
            this.PackAllParams = false;

        }

        public PolynomialExtPrec(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        public override void SetParamFlags()
        {
            this.PackAllParams = true;
        }

        // Identical to the single-precision download: the table goes out through the same
        // FloatArrayPackage path whatever the precision.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (!this.ParamLocked)
                {
                    packarr = new FloatArrayPackage(this, base.Dsp, base.Text + "__TFcoeff", TableSize);
                    TFcoeffvalues = new double[TableSize];
                    for (int j = 0; j < TableSize; j++)
                    {
                        TFcoeffvalues[j] = (double)rarr[j + 1];
                    }

                    packarr.mode = 1; // trans param mod
                    packarr.FriendlyName = "__TFcoeff";
                    packarr.address = 0;
                    packarr.DoubleValues = TFcoeffvalues;

                    base.Dsp.Write(packarr);
                }

            }
            catch
            {
                throw new System.ArgumentOutOfRangeException("", "Format of data must be table");
            }

        } // ReceiveData

        #region IAlgorithm Members

        public override ArrayList Code
        {
            get
            {
                ArrayList codearray = new ArrayList();

                ParamLocked = false;
                for (int i = 0; i < base.PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        codearray.Add("r0 = DM(" + (base.Pins[i] as BasePin).Name + ");");

                        codearray.Add("B0 = &" + base.Text + "__x0;");
                        if (TableSize > 1)
                        {
                            // Extended precision is enabled only around the call and is cleared
                            // after L0 is reset, so a one-entry table leaves the mode untouched.
                            codearray.Add("imask = SETBIT EXTND0;");
                            codearray.Add("L0 = " + TableSize + ";");
                            if (TableSize > 2)
                            {
                                // f4 = f9 - x0
                                codearray.Add("sub(f9,f4,f4);");
                                // load the coefficients
                                codearray.Add("IO = length(" + base.Text + "__TFcoeff);");
                                codearray.Add("I2 = OFFSET(" + base.Text + "__TFcoeff, IO);");
                            }
                            codearray.Add("call " + Text + "_sub;");
                            codearray.Add("L0 = 0;");
                            codearray.Add("imask = CLRBIT EXTND0;");
                        }
                        codearray.Add("DM(" + (base.Pins[i] as BasePin).Name + ") = r4;");
                    }
                }

                return codearray;

            }
        }

        #endregion
    }
    // Block form of the single-precision polynomial; it reuses PolynomialAlgo's sizing and
    // coefficient download and replaces only the emitted code.
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Polynomial - Single Precision (Block)")]
#pragma warning disable 618
    [Serializable]
#pragma warning restore 618
    public class PolynomialAlgoBlk : PolynomialAlgo, IBlockAlg
    {


        public PolynomialAlgoBlk()
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        public PolynomialAlgoBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        #region IAlgorithm Members

        public override ArrayList Code
        {
            get
            {
                ArrayList codearray = new ArrayList();

                // I4 and I5 walk the input and output buffers, each stepping one word as set by M4
                // and M5.
                codearray.Add("I4  = &" + (base.Pins[0] as BasePin).Name + ";");

                codearray.Add("I5  = &" + (base.Pins[1] as BasePin).Name + ";");

                codearray.Add("M4  = 1;");

                codearray.Add("M5  = 1;");

                codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                // The DSP type is tested each time code is generated, so the same block can emit
                // different text for different targets.
                if ((this.Dsp is ISharc46xDSP))
                {
                    codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                }

                // The loop count is half the block size by integer division; for example,
                // BlockSize 64 gives 32, and BlockSize 65 also gives 32.
                codearray.Add("CNTR  = " + (this.BlockSize / 2).ToString() + ";");

                codearray.Add("B0  = &" + base.Text + "__x0;");

                codearray.Add("L0 = "+TableSize +";");

                // I0 is moved back by TableSize + 1 and later forward by TableSize, a net step of
                // minus one; for TableSize 4 that is -5 and then +4.
                codearray.Add("modify(I0," + (-(TableSize + 1)) + ");");
                codearray.Add("IO = length(" + base.Text + "__TFcoeff);");
                codearray.Add("I2 = OFFSET(" + base.Text + "__TFcoeff, IO);");
                codearray.Add("modify(I0," + TableSize + ");");
                if ((this.Dsp is ISharc46xDSP))
                {
                    codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                }

                // Clearing the lock after the lines are built reopens ReceiveData for the next
                // table.
                ParamLocked = false;

                return codearray;
            }
        }

        #endregion
    }


    // Block form of the extended-precision polynomial, inheriting PolynomialExtPrec's sizing and
    // download.
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Polynomial - Extended Precision (Block)")]
#pragma warning disable 618
    [Serializable]
#pragma warning restore 618
    public class PolynomialExtPrecBlk : PolynomialExtPrec, IBlockAlg
    {

        public PolynomialExtPrecBlk()
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        public PolynomialExtPrecBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.ParamLocked = false;
            this.PackAllParams = false;
        }

        #region IAlgorithm Members


        public override ArrayList Code
        {
            get
            {
                ArrayList codearray = new ArrayList();

                codearray.Add("I4  = &" + (base.Pins[0] as BasePin).Name + ";");

                codearray.Add("I5  = &" + (base.Pins[1] as BasePin).Name + ";");

                codearray.Add("M4  = 1;");

                codearray.Add("M5  = 1;");

                codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                if ((this.Dsp is ISharc46xDSP))
                {
                    codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                }
                // Extended precision covers the counter, base, length and coefficient pointer
                // setup, and is cleared before the final I0 adjustment.
                codearray.Add("imask = SETBIT EXTND0;");

                codearray.Add("CNTR  = " + (this.BlockSize / 2).ToString() + ";");

                codearray.Add("B0  = &" + base.Text + "__x0;");

                codearray.Add("L0 = "+TableSize +";");

                codearray.Add("modify(I0," + (-(TableSize + 1)) + ");");
                codearray.Add("IO = length(" + base.Text + "__TFcoeff);");
                codearray.Add("I2 = OFFSET(" + base.Text + "__TFcoeff, IO);");
                codearray.Add("imask = CLRBIT EXTND0;");
                codearray.Add("modify(I0," + TableSize + ");");
                if ((this.Dsp is ISharc46xDSP))
                {
                    codearray.Add("USTAT1 = BSET USTAT1 BIT0;");
                }

                // As in the single-precision block, reading Code reopens coefficient downloads.
                ParamLocked = false;
                return codearray;
            }
        }


        #endregion
    }
}
