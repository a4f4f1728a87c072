/*
 * Builds a table of second-order filter coefficients, five per step, and sends it to the
 * processor's parameter memory; it also emits the assembly text for the block's pins. ReceiveData
 * reads the design values from an ArrayList, computes one coefficient set per step through
 * FilterMath, and writes the whole table from address 0 in one package. The parameter-memory size
 * and the generated code take the table length from the cell's GetNumberOfSteps, while ReceiveData
 * sizes its table from arra[1]. MakePin forces the first pin to float data, and the Code property
 * emits its index-loading block only when pin 0 is a float input.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using WeldeLin;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;


namespace SharcPubLib
{
	[Serializable()]
	[PinNameAtt(new string[]{"Filter Select Index","Filter Input"},new string[]{"Filter Out"})]
    [TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float")]    
	[PinsAttribute(2, 1)]
    [AlgFriendlyName("Parameter Tone with Index Lookup Tables - Extended Precision")]
    public class ParamToneExtPre : BaseSharcAlgorithm, IParamToneIndex, ISharcDSP, ISharc46xDSP
	{
        // The block keeps no state in either 32-bit or 48-bit state memory, so both sizes are
        // zero.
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
		
		public override long SizeParamMem
		{
			get
			{
                // Five words per step hold B0, B1, B2 and the negated A1 and A2 that ReceiveData
                // writes; for example, 32 steps reserve 160 words.
                return (this.Cell as IParamToneCell).GetNumberOfSteps * 5;
			}
		}
        public override long SizeCirc32Mem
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
                // This scales with RepCount, not the step count, at five values per repetition, so
                // a RepCount of 0 reserves nothing.
                return RepCount * 5;
			}
		}

        public ParamToneExtPre()
        {
        }

        public ParamToneExtPre(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /**
         * Do nothing, we just ignore the specification of repetitions in the repcount.
         */
        public override bool ReserveResources(int a)
        {
            // This always succeeds whatever a is, so reservation never fails for this block.
            return true;
        }

        public override void ReturnResources()
        {
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // Only the first pin made, while PinCount is still zero, is forced to float whatever
            // data type was asked for; later pins keep their requested type, and Code looks for a
            // float pin 0.
            if(base.PinCount==0) data = BasePin.PinData.DATA_FLOAT;
            return base.MakePin(dir, signal, data);
        }

        public override long InputPinCount
        {
            get
            {
                //sets the selection inut pin to optional if Rep = 0, so that the ToneOutput Block can be used
                //to do the selection.
                if (RepCount == 0)
                    return base.InputPinCount;
                else
                    return 1;
            }
        }

		public override void ReceiveData(ArrayList arra, int repcount)
        {
            // The package holds 5 values per step, using arra[1] as the step count, in the same
            // layout as Coeffs below.
            FloatArrayPackage pack = new FloatArrayPackage(this, Dsp, Text, 5 * (int)arra[1]);

            //Save all the coefficients!
            double[] Coeffs = new double[5 * (int)arra[1]];
            // Linear spacing from arra[3] to arra[4]; with arra[3] = -12, arra[4] = 12 and 5 steps
            // it is 6, giving -12, -6, 0, 6, 12. The divisor is steps minus one, so the sweep
            // assumes at least two steps.
            double RangeDisc = ((double)arra[4]-(double)arra[3])/Math.Max(1, (int)arra[1]-1);
            // Log-decade spacing from arra[7] up to arra[6]; with 100, 10000 and 3 steps it is (4
            // - 2) / 2 = 1, giving 100, 1000, 10000.
            double LogRangeDisc = (Math.Log10((double)arra[6])-Math.Log10((double)arra[7]))/Math.Max(1, (int)arra[1]-1);
            // This has the same size as LogRangeDisc with the opposite sign, so the high-pass
            // sweeps run from arra[6] down toward arra[7].
            double LogRange2Disc = (Math.Log10((double)arra[7])-Math.Log10((double)arra[6]))/Math.Max(1, (int)arra[1]-1);
            int idx = 0;
            for (int i = 0; i < (int)arra[1]; i++)
            {
                FilterCoefficients coeffs = null;

                // Only the shelving and peaking cases use this linear value; the other cases
                // compute their own log-spaced fc.
                double f = (double)arra[3] + RangeDisc * i;

                // Get the coefficients for the filter
                switch ((int)arra[0])
                {
                    case 0:  // Shelving Filters   
                        // Except for peaking, each case sets coeffs only when arra[8] is 0 or 1.
                        // Any other value, or an unlisted arra[0], leaves coeffs null when it is
                        // read after the switch.
                        if ((int)arra[8] == 0)
                        {
                            coeffs = FilterMath.LowShelf(f,
                                                            (double)arra[6],                                                           
                                                            (double)arra[2],
                                                            (double)arra[5],
                                                            FS);

                        }
                        if ((int)arra[8] == 1)
                        {
                            coeffs = FilterMath.HighShelf(f,
                                                        (double)arra[6],                                                        
                                                        (double)arra[2],
                                                        (double)arra[5],
                                                        FS);
                        }

                        break;

                    case 1:  // Peaking Filters
                    
                        coeffs = FilterMath.Peaking(f,
                                                    (double)arra[6],
                                                    (double)arra[2],
                                                    (double)arra[5],
                                                    FS);
                        break;

                    case 2: // Gen Ord Filters
                        if ((int)arra[8] == 0)
                        {
                            // With arra[7] = 100, LogRangeDisc = 1 and i = 2, this gives 10^(2 +
                            // 2) = 10000, which is arra[6] at the last step.
                            double fc = Math.Pow(10, Math.Log10((double)arra[7]) + LogRangeDisc * i);

                            coeffs = FilterMath.GeneralLowPass(fc,
                            (double)arra[2],
                            (double)arra[5],
                            FS);
                        }
                        if ((int)arra[8] == 1)
                        {
                            // This starts at arra[6] and steps down; with 10000, 100 and 3 steps,
                            // i = 1 gives 10^(4 - 1) = 1000.
                            double fc = Math.Pow(10, Math.Log10((double)arra[6]) + LogRange2Disc * i);

                            coeffs = FilterMath.GeneralHighPass(fc,
                            (double)arra[2],
                            (double)arra[5],
                            FS);
                        }
                        break;
                    case 3:  // Butter
                        if ((int)arra[8] == 0)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[7]) + LogRangeDisc * i);

                            coeffs = FilterMath.ButterWorthLowPass(fc,
                            (double)arra[5],
                            FS);
                        }
                        if ((int)arra[8] == 1)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[6]) + LogRange2Disc * i);

                            coeffs = FilterMath.ButterWorthHighPass(fc,
                            (double)arra[5],
                            FS);
                        }
                        break;
                    case 4: // Bessel
                        if ((int)arra[8] == 0)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[7]) + LogRangeDisc * i);

                            coeffs = FilterMath.BesselLowPass(fc, 
                            (double)arra[5],
                            FS);

                        }
                        if ((int)arra[8] == 1)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[6]) + LogRange2Disc * i);

                            coeffs = FilterMath.BesselHighPass(fc,
                            (double)arra[5],
                            FS);
                        }
                        break;
                    case 5: // Cheby
                        if ((int)arra[8] == 0)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[7]) + LogRangeDisc * i);

                            coeffs = FilterMath.ChebyshevLowPass(fc,
                            (double)arra[5],
                            (double)arra[9],
                            FS);
                        }
                        if ((int)arra[8] == 1)
                        {
                            double fc = Math.Pow(10, Math.Log10((double)arra[6]) + LogRange2Disc * i);

                            coeffs = FilterMath.ChebyshevHighPass(fc,
                            (double)arra[5],
                            (double)arra[9],
                            FS);
                        }
                        break;
                }

                // Step i fills Coeffs[5i] to Coeffs[5i + 4]; the feedback terms A1 and A2 are
                // stored with their signs flipped.
                Coeffs[idx++] = coeffs.B0;
                Coeffs[idx++] = coeffs.B1;
                Coeffs[idx++] = coeffs.B2;
                Coeffs[idx++] = coeffs.A1 * -1;
                Coeffs[idx++] = coeffs.A2 * -1;
            }
            // The whole table is sent in one write starting at parameter address 0, so step i
            // begins at address 5i.
            pack.mode = 1; //SetParam
            pack.DoubleValues = Coeffs;
            pack.address = 0;
            Dsp.Write(pack);
		}

        public override ArrayList Code
        {
            get
            {
                ArrayList codeVec = null;
                int i;

                codeVec = new ArrayList();

                // The index block is emitted only when pin 0 is a float input, which MakePin
                // ensures for the first pin's data type.
                if (((Pins[0] as BasePin).Direction == BasePin.PinDirection.Input) &&
                        ((Pins[0] as BasePin).Data == BasePin.PinData.DATA_FLOAT))
                {
                    codeVec.Add("mx0 = DM(\"" + (Pins[0] as BasePin).Name + "\");");
                    codeVec.Add("JUMP ($dspbase+@loc_Skip1@);");
                    // The constant written is the highest table index; 32 steps emit
                    // "dm(@addparamb32@) = 31;".
                    codeVec.Add("dm(@addparamb32@) = " + (((Cell as IParamToneCell)).GetNumberOfSteps - 1).ToString() + ";");
                    codeVec.Add("r15 = dm(@addparamb32@);");
                    codeVec.Add("r12 = dm(@addparamb32@);");
                    // The old m10 is kept in r8 before m10 is loaded with the value just read back
                    // into r12.
                    codeVec.Add("r8 = m10;");
                    codeVec.Add("m10 = r12;");

                    codeVec.Add("r4 = dm(@addparam@);");
                    codeVec.Add("r5 = dm(@addparam@);");
                }

                // Pin 0 is handled above, so this starts at 1 and emits a block, ending in five
                // nops, for each remaining input pin; output pins are skipped.
                for (i = 1; i < PinCount; i++)
                {
                    if ((((Pins[i] as BasePin).Direction != BasePin.PinDirection.Input))) continue;

                    codeVec.Add("r4 = dm(\"" + (Pins[i] as BasePin).Name + "\");");

                    codeVec.Add("JUMP ($dspbase+@loc_Skip2@);");
                    codeVec.Add("dm(@addparam@)=1;");
                    codeVec.Add("dm(@addparam@)=@parambase@;");
                    codeVec.Add("r12 = dm(@addstate@);");
                    codeVec.Add("call(pm(@addparam@));");
                    codeVec.Add("dm(@addstate@)=r12;");
                    codeVec.Add("nop;");
                    codeVec.Add("nop;");
                    codeVec.Add("nop;");
                    codeVec.Add("nop;");
                    codeVec.Add("nop;");

                }
                // This is always emitted last and writes five times the step count, the same word
                // count as SizeParamMem; 32 steps emit 160.
                codeVec.Add("dm(@addcircular@)=" + (5 * ((Cell as IParamToneCell)).GetNumberOfSteps).ToString() + ";");
                return codeVec;
            }
        }

    }
}
