/*
 * Implements a second-order filter block that can be repeated, holding one coefficient set per
 * repetition. ReserveResources and ReturnResources grow and shrink a list of coefficient records.
 * ReceiveData turns equalizer UI data into B0, B1, B2, A1 and A2, writes them to parameter memory
 * and keeps the stored values. CalculateTF then multiplies the input pin's frequency response by
 * each section in turn and passes the result on through the output pin. The Code property builds
 * the processing script for the block.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Go = Northwoods.Go;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.Data;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using SharcPubLib;

using WeldeLin;

namespace SharcPubLib
{
    /// <summary>
    /// One-input, one-output filter block, serializable so that a saved design can restore it
    /// through the serialization constructor.
    /// </summary>
    [Serializable(),TreeToolBoxAtt("Second Order.Single Precision.1 Ch"),AlgFriendlyName("1 Channel Single Precision Floating Point"),PinsAttribute(1,1),PinNameAtt(new string[] {"Ch1 Input"}, new string[] {"Ch1 Output"})]
    public class GenSecOrderFilt:BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
    {
        // Response most recently computed by CalculateTF, taken from the input pin and then
        // multiplied by every section.
        ComplexArr data;

        // Holds one AlgDataStructure per reserved repetition; ReceiveData reads it by repetition
        // index, so entry n must exist before repetition n receives data.
        protected ArrayList gendataarr;

        #region Properties

        // The filter reports no 32-bit state memory; its delay values are counted in
        // SizeCirc32Mem.
        public override Int64 SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override Int64 SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        // Five parameter words per repetition, one for each coefficient, matching the addresses
        // 5*rep to 5*rep+4 that ReceiveData writes.
        public override Int64 SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                 return RepCount * 5;
            }
        }

        public override Int64 SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Three fixed words plus two per repetition; for example, RepCount 4 needs 3 + 8 =
                // 11 words.
                return 3 + RepCount * 2;
            }
        }

        public override Int64 SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GenSecOrderFilt()
            : base()
        {
            // Starts empty; each ReserveResources call adds one section.
            gendataarr = new ArrayList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GenSecOrderFilt(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The coefficient list is not serialized, so it starts empty and has to be filled
            // again by ReserveResources.
            gendataarr = new ArrayList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure gendata = new AlgDataStructure();

            // The argument is ignored: each call appends exactly one record.
            gendataarr.Add(gendata);

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Removes the most recently reserved section, so calls must mirror ReserveResources in
            // stack order; on an empty list RemoveAt(-1) throws ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count-1);
        }

        // Coefficients as stored on the processor, kept so that CalculateTF plots what the
        // processor actually runs; a1 and a2 carry the sign convention of the design values, not
        // that of the written values.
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

        // Delay arrays over the frequency grid; they are built lazily in CalculateTF and cleared
        // by SetFS so that a new sample rate rebuilds them.
        private ComplexArr zminusone;
        private ComplexArr zminustwo;
        private ComplexArr result;


        // The five packages sent to the processor in one Write, in the order B0, B1, B2, A1, A2,
        // which is also their address order.
        protected FloatPackage[] packarr;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitializePack(int rep)
        {
            // A new array is built on every call, so the packages always belong to the repetition
            // being written.
            packarr = new FloatPackage[5];

            packarr[0] = new FloatPackage(this, Dsp, "", rep, "B0");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "B1");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "B2");
            packarr[3] = new FloatPackage(this, Dsp, "", rep, "A1");
            packarr[4] = new FloatPackage(this, Dsp, "", rep, "A2");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Throws if ReserveResources has not been called at least repcount+1 times.
            GenSecOrderFilt.AlgDataStructure gendata = (GenSecOrderFilt.AlgDataStructure)gendataarr[repcount];

            WeldeLin.FilterCoefficients s = RALDARENCtrls.EQAlg.GetCoef(rarr, FS); 

            bool plus = false;

            bool minus = true;

            // The UI repetitions of earlier cells come first in the shared list, so this cell's
            // entries begin after their total.
            int cellidx = _algCellIdx;

            int repcountparam = 0;

            try
            {
                InitializePack(repcount);

                // For example, with cellidx 2 and earlier lengths 3 and 1, the offset is 4, and
                // repetition 1 reads UI entry 5.
                if (cellidx > 0)
                    for (int i = 0; i < cellidx; i++)
                        repcountparam += _cell.UIs.RepeatLength(i);

                // If a flag's UI entry is missing, its default stays: Invert false,
                // InvertForDSIT true.
                if ((_cell.UIs.GetUIRep(repcountparam + repcount)["Invert"] as UIData) != null)
                {
                    plus = (bool)(_cell.UIs.GetUIRep(repcountparam + repcount)["Invert"] as UIData).Data;
                }

                if ((_cell.UIs.GetUIRep(repcountparam + repcount)["InvertForDSIT"] as UIData) != null)
                {
                    minus = (bool)(_cell.UIs.GetUIRep(repcountparam + repcount)["InvertForDSIT"] as UIData).Data;
                }

                // The numerator is negated only when both flags are true; a missing Invert
                // flag therefore means no inversion.
                if (plus == true)
                {
                    if (minus == true)
                    {
                        s.B0 = -s.B0;
                        s.B1 = -s.B1;
                        s.B2 = -s.B2;
                    }
                }

                packarr[0].DoubleValue = s.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = this.Text + ".Coefs.F32Values.B0." + (repcount + 1).ToString();
                // Address 5*repcount plus the coefficient's position; repetition 2 uses words 10
                // to 14.
                packarr[0].address = (uint)(5 * repcount);

                // Reads back the value as the package truncates it, so the plotted response uses
                // the precision that is written.
                gendata.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = s.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = this.Text + ".Coefs.F32Values.B1." + (repcount + 1).ToString();
                packarr[1].address = (uint)(5 * repcount + 1);

                gendata.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = s.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = this.Text + ".Coefs.F32Values.B2." + (repcount + 1).ToString();
                packarr[2].address = (uint)(5 * repcount + 2);

                gendata.b2 = packarr[2].TruncatedValue;

                // The feedback coefficients are written with their sign flipped, and the stored
                // copy flips it back, so gendata.a1 keeps the sign of s.A1.
                packarr[3].DoubleValue = -s.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = this.Text + ".Coefs.F32Values.A1." + (repcount + 1).ToString();
                packarr[3].address = (uint)(5 * repcount + 3);

                gendata.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -s.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = this.Text + ".Coefs.F32Values.A2." + (repcount + 1).ToString();
                packarr[4].address = (uint)(5 * repcount + 4);

                gendata.a2 = -packarr[4].TruncatedValue;

                // All five packages go out in a single write, after every value has been set.
                Dsp.Write(packarr);
            }
            catch 
            {
                // Any failure, including in GetCoef's result handling or Write, zeroes this
                // section and rethrows with a localized message; CalculateTF is then skipped.
                gendata.a1 = 0;
                gendata.a2 = 0;
                gendata.b0 = 0;
                gendata.b1 = 0;
                gendata.b2 = 0;

                throw new ArgumentOutOfRangeException("", PeregrineWrapper.Instance.GetResString("MathOutOfRangeError"));
            }
            // Recomputes the whole cascade, not just this repetition, because every section's
            // response is multiplied together.
            CalculateTF();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            data = (Pins[0] as BasePin).TFarr;

            // When the input pin has no response, nothing is computed and the output pin is left
            // unchanged.
            if ((Pins[0] as BasePin).TFarr != null)
            {
                // Built once and then reused until SetFS clears them; a null array from any of the
                // three causes all three to be rebuilt.
                if ((zminusone == null) || (zminustwo == null) || (result == null))
                {
                    zminusone = new ComplexArr(data.WArr, -1);
                    zminustwo = new ComplexArr(data.WArr, -2);
                    result = new ComplexArr(data.WArr);
                }

                // Cascades the sections by multiplying their responses; with no reserved sections,
                // the input passes through unchanged.
                for (int i = 0; i < gendataarr.Count; i++)
                {
                    data *= result.Polinomial(((AlgDataStructure)gendataarr[i]).a1, ((AlgDataStructure)gendataarr[i]).a2, ((AlgDataStructure)gendataarr[i]).b0, ((AlgDataStructure)gendataarr[i]).b1, ((AlgDataStructure)gendataarr[i]).b2, zminusone, zminustwo);
                }
                (Pins[1] as BasePin).TFarr = data;
                (Pins[1] as BasePin).SendToOpposedPin();
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            // The base result is returned as it stands, and the cached delay arrays are cleared
            // whatever that result is.
            bool result = base.SetFS();

            zminusone = null;
            zminustwo = null;
            // this.result is named explicitly because the local bool hides the field.
            this.result = null;

            return result;
        }

        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();

                // A single repetition emits a Vector declaration and one straight-line script for
                // each input pin.
                if (RepCount == 1)
                {
                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            arr.Add("Vector " + (Pins[i] as BasePin).Name + " float");
                            arr.Add("/* Y(z) = X(z)*(B0+B1*z^^-1+B2*z^^-2)/(1+A1*z^^-1+A2*z^^-2) */");
                            arr.Add("@semaphore_wait \"IOPIPE_SEM0\";");
                            arr.Add("$in = @indexof(\"AD1836A.DATA.CP0\",\"AD1836A.DATA.DP0-iopipe_0_to_1_new_com\");");
                            arr.Add("$adc_in = AD1836A.DATA.DP0-iopipe_0_to_1_new_com[$in];");
                            arr.Add("$adc_in = ({0x800000,0xFFF000}#$adc_in)>>1;");
                            arr.Add("@float32($adc_in_fp = frange($adc_in));");
                            arr.Add("float32 ch1;");
                            arr.Add("_x_pipe = $adc_in_fp;");
                            arr.Add("f=f+1;");
                        }
                    }
                    return arr;
                }

                // Several repetitions emit a Matrix declaration and a block indexed by this
                // block's Text and pin number, repeated RepCount times.
                for (int i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        arr.Add("Matrix " + (Pins[i] as BasePin).Name + " float");

                        arr.Add("/* Y(z) = X(z)*(B0+B1*z^^-1+B2*z^^-2)/(1+A1*z^^-1+A2*z^^-2) */");
                        arr.Add("@semaphore_wait \"IOPIPE_SEM0\";");
                        arr.Add("$in = @indexof(\"AD1836A.DATA.CP0\",\"AD1836A.DATA.DP0-iopipe_0_to_1_new_com\");");
                        arr.Add(this.RepCount.ToString()+"*"+this.Text+"["+i.ToString()+"] => Ch");

                        arr.Add("{");
                        arr.Add("float _j;");
                        arr.Add("$adc_in = AD1836A.DATA.DP0-iopipe_0_to_1_new_com[$in];");
                        arr.Add("$adc_in = ({0x800000,0xFFF000}#$adc_in)>>1;");
                        arr.Add("@float32($adc_in_fp = frange($adc_in));");
                        arr.Add("_x_pipe = $adc_in_fp;");
                        arr.Add(this.Text + "[" + i.ToString() + "] => Coefs[i].F32Values");
                        arr.Add("f=f+1;");
                        arr.Add("end;");
                        arr.Add("}");
                    }
                }
                return arr;
            }
        }
    }


}
