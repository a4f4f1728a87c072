/*
 * Supplies the block-processing form of the two-channel extended-precision second-order filter,
 * sizing its processor memory from RepCount and BlockSize. ReceiveData turns UI settings into
 * coefficients and may negate the numerator for one repeat. It then fills five parameter packages
 * with values, names and addresses, writes them to the processor in one call, stores the truncated
 * values in that repeat's gendataarr entry and recalculates the transfer function. Code returns
 * the assembly text as a list of lines whose loops, modifiers and some register choices depend on
 * RepCount and the block size.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;

using Analog.BaseLib.IC;
using Analog.Data;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	/// <summary>
	/// The second order extended precision floating-point filter.
	/// </summary>
	[Serializable()]
    [AlgFriendlyName("2 Channel Extended Precision Floating Point (Block)")]
    public class GenSecOrderFilt2ChExtPrecBlk : GenSecOrderFilt2ChExtPrec, IBlockAlg
    {
        #region Constructor
        /// <summary>
        /// ReceiveData casts gendataarr[repcount], so an entry for every repeat index must be in
        /// the list before it runs; the empty list here would make the lookup throw.
        /// </summary>
        public GenSecOrderFilt2ChExtPrecBlk()
        {
            
            gendataarr = new ArrayList();
        }


        /// <summary>
        /// The base class restores the serialized state, but gendataarr is always rebuilt empty
        /// rather than deserialized.
        /// </summary>
        public GenSecOrderFilt2ChExtPrecBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
        {
     
            gendataarr = new ArrayList();
        }
        #endregion


        #region Properties & Methods
        public override long SizeState48Mem
        {
            get
            {
                // Ten 48-bit state words per repeat, so RepCount 3 reserves 30.
                return this.RepCount * 10;
            }

        }

        public override long SizeState32Mem
        {
            get
            {
                // One 32-bit state word, whatever the repeat count.
                return 1;

            }

        }

        public override long SizeParamMem
        {
            get
            {
                // Five parameters per repeat (B0, B1, B2, A1, A2), which matches the 5 * repcount
                // base address used in ReceiveData; RepCount 2 gives 10 words.
                return 5 * this.RepCount;
            }

        }

        public override long SizeScratchMem
        {
            get
            {
                return 2;
            }

        }

        public override long SizeSIMDCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }

        }

        public override long SizeScratchExtPreMem
        {
            // Extended-precision scratch grows with the block, two words per sample, so BlockSize
            // 64 needs 128.
            get { return 2*this.BlockSize; }

        }

        #region REVIEW_STRING
        /// <summary>
        /// Handles one repeat: rarr and FS give the coefficients, UI flags may negate them, and the
        /// packages are written. On success the stored values feed CalculateTF.
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            AlgDataStructure _algs = (AlgDataStructure)gendataarr[repcount];
            WeldeLin.FilterCoefficients coefs = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS);
            bool retFlag = false;
            bool chnDetected = true;

            // Apply negation flag
            // --------------
            try
            {

                // Initialize the package
                // Because this function could be called by every repeat case, we need
                // to initialize the package here to avoid initializing the same package
                // multiple times in a connection
                InitializePack(repcount);

                // The UI list is flat across cells, so this repeat's entry is found by adding the
                // repeat lengths of all earlier cells. For example, earlier lengths 2 and 3 with
                // _algCellIdx 2 give _uiIdx 5, and repcount 1 then reads entry 6.
                int _cellIdx = this._algCellIdx;

                int _uiIdx = 0;

                if (_cellIdx > 0)
                {
                    for (int i = 0; i < _cellIdx; i++)
                        _uiIdx += this._cell.UIs.RepeatLength(i);
                }

                // The flag is read only when the entry is UIData; otherwise retFlag stays false
                // and no negation happens.
                if ((_cell.UIs.GetUIRep(_uiIdx + repcount)["Invert"]) is UIData)
                    retFlag = (bool)((UIData)(_cell.UIs.GetUIRep(_uiIdx + repcount)["Invert"])).Data;


                // Defaults to true, so a missing entry leaves the Sign flag in control.
                if ((_cell.UIs.GetUIRep(_uiIdx + repcount)["Channel Detected"]) is UIData)
                    chnDetected = (bool)((UIData)(_cell.UIs.GetUIRep(_uiIdx + repcount)["Channel Detected"])).Data;

                // Only the numerator is negated, and only when both flags are set; B0 0.5 becomes
                // -0.5 while A1 and A2 keep their signs.
                if (retFlag == true)
                {
                    if (chnDetected == true)
                    {
                        coefs.B0 = -coefs.B0;
                        coefs.B1 = -coefs.B1;
                        coefs.B2 = -coefs.B2;
                    }
                }
                

                (base.packarr[0] as FloatPackage).DoubleValue = coefs.B0;
                // Each repeat owns a five-word block with B2 at its base, then B1, B0, A2 and A1.
                // For repcount 1 the addresses are B2 5, B1 6, B0 7, A2 8 and A1 9. Parameter
                // names carry the 1-based repeat number.
                base.packarr[0].mode = 1;
                (base.packarr)[0].parameterName = this.Text + ".B0" + "_" + (repcount + 1).ToString();
                (base.packarr)[0].address = (uint)(5 * repcount + 2);

            // Keeps the value as the package reports it after conversion, rather than the double
            // that was computed, so the transfer function uses the coefficient the processor
            // receives.
            _algs.b0 = (base.packarr[0] as FloatPackage).TruncatedValue;

                (base.packarr[1] as FloatPackage).DoubleValue = coefs.B1;
                base.packarr[1].mode = 1;
                (base.packarr)[1].parameterName = this.Text + ".B1" + "_" + (repcount + 1).ToString();
                (base.packarr)[1].address = (uint)(5 * repcount + 1);

            _algs.b1 = (base.packarr[1] as FloatPackage).TruncatedValue;


                (base.packarr[2] as FloatPackage).DoubleValue = coefs.B2;
                base.packarr[2].mode = 1;
                (base.packarr)[2].parameterName = this.Text + ".B2" + "_" + (repcount + 1).ToString();
                (base.packarr)[2].address = (uint)(5 * repcount);

            _algs.b2 = (base.packarr[2] as FloatPackage).TruncatedValue;

                (base.packarr[3] as FloatPackage).DoubleValue = -coefs.A1;
                base.packarr[3].mode = 1;
                (base.packarr)[3].parameterName = this.Text + ".A1" + "_" + (repcount + 1).ToString();
                (base.packarr)[3].address = (uint)(5 * repcount + 4);

                // The feedback coefficients go to the processor negated, and the stored value is
                // negated back. With A1 = -1.8 the package gets 1.8, and _algs.a1 holds about -1.8
                // again.
                _algs.a1 = -(base.packarr[3] as FloatPackage).TruncatedValue;


                (base.packarr[4] as FloatPackage).DoubleValue = -coefs.A2;
                base.packarr[4].mode = 1;
                (base.packarr)[4].parameterName = this.Text + ".A2" + "_" + (repcount + 1).ToString();
                (base.packarr)[4].address = (uint)(5 * repcount + 3);


                _algs.a2 = -(base.packarr[4] as FloatPackage).TruncatedValue;

                // All five packages go out in one write, and only after every value and address
                // has been set.
                base.Dsp.Write(base.packarr);
            }
            catch
            {
                
                // On any failure inside the try block, this repeat's stored coefficients are
                // zeroed and the error is rethrown as ArgumentOutOfRangeException. CalculateTF is
                // then skipped.
                _algs.a1 = 0.0;
                _algs.a2 = 0.0;
                _algs.b0 = 0.0;
                _algs.b1 = 0.0;
                _algs.b2 = 0.0;              
                throw new System.ArgumentOutOfRangeException("", "Wrapper Exception: Check parameter values");
            }

            // Reached only when the write succeeded.
            base.CalculateTF();

        }
        #endregion
        #endregion
        #region REVIEW_STRING
        /// <summary>
        /// Builds the assembly on each get. Labels are prefixed with Text, and RepCount decides
        /// whether the outer repeat loop and its pointer and modifier adjustments are emitted.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();


                // Declaration
                // ---------------------
                arr.Add("\n");
                arr.Add(".SECTION .extern;\n");
                arr.Add(".pm/.dm .var f0_[2];\n");
                arr.Add(".SECTION/PM code;\n");
                arr.Add(".ALIGN 4;\n");
                arr.Add("\ti0 = ^f0_;\n");
                arr.Add("\tl0 = @f0_;\n");
                arr.Add("\tb4 = i0;\n");
                arr.Add("\tm4 = 0;\n");
                arr.Add("\trts;\n");
                arr.Add(".SECTION/PM code;\n");
                arr.Add(".ALIGN 4;\n");
                arr.Add("\t// Masking\n");
                // m9 is saved here and restored before rts; m10 is saved only when RepCount is not
                // 1.
                arr.Add("\tPM(sMask_) = m9;\n");
                if (this.RepCount != 1)
                    arr.Add("\tPM(eMask_) = m10;\n");
                arr.Add("\t// Load the input buffer\n");
                // With one repeat no outer loop is emitted; with RepCount 2 the line reads "lcntr
                // = 2, DO <Text>_Filt UNTIL lce;".
                if (this.RepCount != 1)
                    arr.Add("\tm9 = " + this.RepCount + ";\n");
                if (this.RepCount != 1)
                    arr.Add("\tlcntr = " + this.RepCount + ", DO " + this.Text + "_Filt UNTIL lce;\n");

                arr.Add("\n\t// Perform BiQuad on the sample improve performance.\n");
                arr.Add("\tf0 = pm(i8, m4);\n");
                arr.Add("\tb0 = pm(i8, m4);\n");
                arr.Add("\tf8 = pm(i8, m4);\n");
                arr.Add("\tb8 = pm(i8, m4);\n");
                arr.Add("\tf2 = pm(i8, m4);\n");
                // The rframe value comes from the blockSize field, while the inner loop count
                // below uses the BlockSize property.
                arr.Add("\trframe = " + this.blockSize + ";\n");
                if (this.RepCount != 1)
                    arr.Add("\tm9 = 0x0000FFFF;\n");
                if (this.RepCount != 1)
                    arr.Add("\tb8 = i8 ;\n");
                if (this.RepCount != 1)
                    arr.Add("\tlength(b8) = 6;\n");
                arr.Add("\t// w0\n");
                arr.Add("\ti4 = ^w_;\n");
                arr.Add("\tm5 = -1;\n");
                arr.Add("\tmodify(i2,m9);\n");
                arr.Add("\t// circular buffer\n");
                arr.Add("\ti1 = b_;\n");
                arr.Add("\tf12 = dm(i0, m2);\n");
                arr.Add("\tf0 = dm(i0, m2);\n");
                arr.Add("\tf9 = pm(i8, m4);\n");
                arr.Add("\tf3 = pm(i8, m4);\n");
                arr.Add("\tf1 = pm(i8, m4);\n");
                arr.Add("\tf10 = pm(i8, m4);\n");
                arr.Add("\tf11 = pm(i8, m4);\n");
                arr.Add("\tf15 = pm(i8, m4);\n");
                arr.Add("\tf4 = pm(i8, m4);\n");
                arr.Add("\t// calculate the counting position\n");
                // The inner loop count is one less than the block, so BlockSize 64 emits lcntr =
                // 63 ending at the _Loop label.
                arr.Add("\tlcntr = " + (this.BlockSize - 1) + ", DO " + this.Text + "_Loop UNTIL lce;\n");

                arr.Add("\n\t// IIR HP : Start of filter\n");
                arr.Add("\tf12 = f0 * f12, f0 = dm(i0, m2), f4 = pm(i8, m4);     // f0 = u(n), f12 = w2(n-2), pt = w0 , pm\n");
                arr.Add("\tf4 = f12 + f4,   pm(i8, m5) = f12;                     // f4 = w0 + w2, w2(n) = u(n-2) , update to w2\n");
                arr.Add("\tf8 = f8 * f0, f4 = f4 * f2, f12 = dm(i0, m2);          // f8 = b0 * u(n), f4 = -a2 * (w0+w2), f0 = u(n-1)\n");
                // Only the post-modify register of the store differs: m6 for several repeats, m4
                // for one.
                if (this.RepCount != 1)
                    arr.Add("\tf4 = f8 + f4, f8 = f12 * f15, pm(i8, m6) = f0;         // f4 = b0u(n) - a2(w0+w2), f0 = u(n-1), w1(n) = f0\n");
                else
                    arr.Add("\tf4 = f8 + f4, f8 = f12 * f15, pm(i8, m4) = f0;         // f4 = b0u(n) - a2(w0+w2), f0 = u(n-1), w1(n) = f0\n");
                arr.Add("\tf4 = f4 - f8, f8 = f4, pm(i8, m5) = f12;\n");
                arr.Add("\tf12 = f12 * f9, f8 = f8 * f3, f0 = pm(i4, m13);\n");
                arr.Add("\tf12 = f12 - f8, f8 = f12, f4 = pm(i8, m4);\n");
                arr.Add("\tf4 = f4 + f12, f12 = f12 * f1;\n");
                arr.Add("\tf0 = f0 + f4, f8 = f8 * f10;\n");
                if (this.RepCount != 1)
                    arr.Add("\tf12 = f12 - f8, f8 = f12 * f11;\n");
                else
                    arr.Add("\tf12 = f12 - f8, f8 = f12 * f11, i0 = i0;\n");
                arr.Add(this.Text + "_Loop:\n");
                arr.Add("\tf0 = f0 + f12, f12 = f8;\n");
                arr.Add("\tf0 = f0 + f12, pm(i4, m13) = f0;\n");
                arr.Add("\tmask  =  ~i8;\n");
                arr.Add("\tm6 = i8;\n");
                // Between repeats i8 advances by m8; a single repeat uses m4 instead.
                if (this.RepCount != 1)
                    arr.Add("\tModify(i8,m8);\n");
                else
                    arr.Add("\tModify(i8,m4);\n");
                arr.Add("\tmask  =  m6;\n");
                arr.Add("\t// Write the beginning jam\n");
                // With m12 = 1 the six pm(i1,m12) stores below post-increment through consecutive
                // locations. With m12 = 0 each store hits the same address, so the last value
                // written remains.
                if (this.RepCount != 1)
                    arr.Add("\tm12 = 1, i0 = i0;\n");
                else
                    arr.Add("\tm12 = 0, i0 = i0;\n");

                arr.Add("\ti1 = b_;\n");
                arr.Add("\tpm(i1,m12) = b0;\n");
                arr.Add("\tpm(i1, m12) = b1;\n");
                arr.Add("\tpm(i1, m12) = b2;\n");
                arr.Add("\tpm(i1,m12) = f0;\n");
                arr.Add("\tpm(i1, m12) = f8;\n");
                arr.Add("\tpm(i1, m12) = f2;\n");
                arr.Add("\tf0 = pm(i4, m13);\n");
                arr.Add("\tf8 = pm(i4, m13);\n");
                arr.Add("\tf2 = pm(i4, m13);\n");
                arr.Add("\tpm(i8, m6) = f0;\n");
                arr.Add("\tpm(i8, m6) = f8;\n");
                arr.Add("\tpm(i8, m6) = f2;\n");
                arr.Add("\tb0 = pm(i8, m4);\n");
                arr.Add("\tb8 = pm(i8, m4);\n");
                arr.Add("\tf0 = pm(i8, m4);\n");
                arr.Add("\tf8 = pm(i8, m4);\n");
                arr.Add("\tf2 = pm(i8, m4);\n");
                arr.Add("\tmodify(i4,m5);\n");
                arr.Add("\tmodify(i0,m5);\n");
                if (this.RepCount != 1)
                {
                    // For several repeats m10 is set to the negated block size (blockSize 64 emits
                    // "m10 = -64;"), i2 is moved back by it and m13 is set to the block size.
                    arr.Add("\tm10 = " + -1 * blockSize + ";\n");
                    arr.Add("\tmodify(i2,m10);\n");
                    arr.Add("\tm13 = " + blockSize + ";\n");
                }
                arr.Add("\tnop;\n");
                // End label of the outer repeat loop; with one repeat no loop refers to it and
                // execution simply falls through.
                arr.Add(this.Text + "_Filt:\n");
                arr.Add("\n\tmask  =  ~i8;\n");
                // Restore the masks
                arr.Add("\tm9 = PM(sMask_);\n");
                if (this.RepCount != 1)
                    arr.Add("\tm10 = PM(eMask_);\n");
                arr.Add("\trts;\n");
                // The end marker is always the final line of the returned list.
                arr.Add("\n_end;\n\n");
                return arr;
            }
        }
        #endregion
    }
}
