/*
 * Describes a second-order filter block for a SHARC processor whose coefficients come from a
 * stepped table chosen by an index input. Its memory-size properties depend on RepCount and on the
 * step count reported by its cell. MakePin forces the first pin to be a parameter pin. ReceiveData
 * takes the parameter list, computes a header and five coefficients per step, and writes the whole
 * table to the processor in one package. Code emits the block's assembly lines from resource
 * strings, choosing one layout when RepCount is below 3 and another for larger counts.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using WeldeLin;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    /// <summary>
    /// The pin attributes give two inputs and one output; the first input is the select index,
    /// which MakePin turns into a parameter pin.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Parameter Tone Slew with Index Lookup Tables - Single Precision")]
    [TreeToolBoxAtt("Second Order.Look Up.Single Precision Float")]
    [PinsAttribute(2, 1)]
    [PinNameAtt(
        new string[] { "Filter Select Index", "Filter Input" },
        new string[] { "Filter Out" })]
    public class ParamToneSlew : BaseSharcAlgorithm, IParamToneIndexwStep, ISharcDSP, ISharc46xDSP
    {

        // Fixed at six 32-bit state words, whatever RepCount is.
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

        // Sizes the parameter block as two header words plus five coefficients per step, matching
        // the table ReceiveData writes when arra[3] equals the cell's step count; for example, 8
        // steps give 2 + 40 = 42 words.
        public override long SizeParamMem
        {
            get
            {

                return (long)2 + ((IXOverLkUpSlwCell)this.Cell).GetNumberOfSteps * 5;    

            }
        }

        // Circular 32-bit memory is used only while RepCount is 2 or less, at 10 words per
        // repetition (RepCount 2 gives 20); above 2 it is zero and the same amount moves to
        // SizeSIMDCirc32Mem.
        public override long SizeCirc32Mem
        {
            get
            {
                if (this.RepCount > 2)
                    return 0;
                else
                    return this.RepCount * 10;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }


        // Two scratch words per repetition, in both layouts.
        public override long SizeScratchMem
        {
            get
            {
                return 2 * this.RepCount;
            }

        }

        // Mirrors SizeCirc32Mem: it is non-zero only when RepCount exceeds 2 (RepCount 4 gives
        // 40), so for any positive RepCount exactly one of the two circular sizes is used.
        public override long SizeSIMDCirc32Mem
        {
            get
            {
                if (this.RepCount > 2)
                    return this.RepCount * 10;
                else
                    return 0;

            }

        }


        public ParamToneSlew() : base() { }

        public ParamToneSlew(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        // Reserves nothing and always reports success; ReturnResources below has nothing to
        // release.
        public override bool ReserveResources(int a)
        {
            return true;
        }

        public override void ReturnResources()
        {

        }

        // The first pin made (PinCount 0) always becomes a Parameter pin, whatever data kind is
        // asked for, and later pins keep the requested kind. Code relies on this flag to tell the
        // index pin from the audio input.
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 0)
            {
                data = BasePin.PinData.Parameter;
            }
            return base.MakePin(dir, signal, data);
        }

        // Reports the base input count only when RepCount is 0; for any other RepCount it reports
        // a single input.
        public override long InputPinCount
        {
            get
            {

                if ((this.RepCount == 0))
                    return base.InputPinCount;

                else
                    return 1;
            }
        }

        // Reads arra by position: [0] headroom, [1] filter family (0 to 5), [2] low/high choice (0
        // or 1), [3] step count, [5] and [6] ends of the linear sweep, [8] and [9] ends of the
        // logarithmic sweep, and [4], [7] and [10] passed on to FilterMath as shown.
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            // The package and the coeffs array have the same length, two header words plus five
            // per step, so the whole table goes in one write.
            FloatArrayPackage pkg = new FloatArrayPackage(this, this.Dsp, this.Text + SharcModuleResources.GetString("ParamTone.s1"), (int)arra[3] * 5 + 2);
            double[] coeffs = new double[((int)arra[3] * 5 + 2)];
            double headroom = (double)arra[0];
            // Header words are powers of two set by the headroom; with headroom 4 they are 2^-20
            // and 1/16, and with headroom 0 they are 2^-24 and 1.
            coeffs[0] = System.Math.Pow(2, headroom - 24);
            coeffs[1] = System.Math.Pow(2, -1.0 * headroom);


            // Linear spacing puts step 0 at arra[5] and the last step at arra[6]; for example, 100
            // and 1000 over 10 steps give bfdelt 100 and steps 100, 200, ... 1000.
            double bfdelt = ((double)arra[6] - (double)arra[5]) / Math.Max(1, (int)arra[3] - 1);

            // deltSf climbs in log10 from arra[9] toward arra[8], and deltSf_2 is its exact
            // negative. With arra[9]=100, arra[8]=10000 and 5 steps, deltSf is 0.5, so low-pass
            // steps are 100, 316.2, 1000, 3162 and 10000, while high-pass steps run the same
            // points in reverse.
            double deltSf = (System.Math.Log10((double)arra[8]) - System.Math.Log10((double)arra[9])) / Math.Max(1, (int)arra[3] - 1);
            double deltSf_2 = (System.Math.Log10((double)arra[9]) - System.Math.Log10((double)arra[8])) / Math.Max(1, (int)arra[3] - 1);

            {
                // l starts past the two header words, so step j fills coeffs[2+5j] to
                // coeffs[6+5j]; step 3, for instance, fills 17 to 21.
                int l = 2;
                for (int j = 0; j < (int)arra[3]; j++)
                {
                    // bf_ind is used only by the shelf and peaking cases; the pass-type cases use
                    // the log sweep instead.
                    double bf_ind = (double)arra[5] + bfdelt * j;
                    FilterCoefficients f = null;
                    // Any arra[1] outside 0 to 5, or any arra[2] other than 0 or 1 in a case that
                    // tests it, leaves f null, and the reads below then throw
                    // NullReferenceException.
                    switch ((int)arra[1])
                    {

                        // arra[2] picks the low or high shelf; both share the swept bf_ind and the
                        // same extra arguments.
                        case 0:
                            if ((int)arra[2] == 0)
                                f = FilterMath.LowShelf(bf_ind, (double)arra[8], (double)arra[4], (double)arra[7], this.FS);
                            if ((int)arra[2] == 1)
                                f = FilterMath.HighShelf(bf_ind, (double)arra[8], (double)arra[4], (double)arra[7], this.FS);
                            break;

                        // Peaking takes no low/high choice and ignores arra[2].
                        case 1:
                            f = FilterMath.Peaking(bf_ind, (double)arra[8], (double)arra[4], (double)arra[7], this.FS);
                            break;

                        // Low-pass steps start at arra[9] and high-pass steps start at arra[8], so
                        // index 0 sits at opposite sweep ends for the two directions.
                        case 2:
                            if ((int)arra[2] == 0)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[9]) + deltSf * j);
                                f = FilterMath.GeneralLowPass(ind_Sf, (double)arra[4], (double)arra[7], this.FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[8]) + deltSf_2 * j);
                                f = FilterMath.GeneralHighPass(ind_Sf, (double)arra[4], (double)arra[7], this.FS);
                            }
                            break;

                        // Same sweep as case 2, but the FilterMath call takes only arra[7] besides
                        // the frequency.
                        case 3:
                            if ((int)arra[2] == 0)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[9]) + deltSf * j);
                                f = FilterMath.ButterWorthLowPass(ind_Sf, (double)arra[7], this.FS);
                            }

                            if ((int)arra[2] == 1)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[8]) + deltSf_2 * j);
                                f = FilterMath.ButterWorthHighPass(ind_Sf, (double)arra[7], this.FS);
                            }
                            break;

                        // Same sweep and arguments as case 3, with Bessel coefficients.
                        case 4:
                            if ((int)arra[2] == 0)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[9]) + deltSf * j);
                                f = FilterMath.BesselLowPass(ind_Sf, (double)arra[7], this.FS);
                            }

                            if ((int)arra[2] == 1)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[8]) + deltSf_2 * j);
                                f = FilterMath.BesselHighPass(ind_Sf, (double)arra[7], this.FS);
                            }

                            break;

                        // The only case that passes arra[10], as the extra argument to both
                        // Chebyshev calls.
                        case 5:
                            if ((int)arra[2] == 0)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[9]) + deltSf * j);
                                f = FilterMath.ChebyshevLowPass(ind_Sf, (double)arra[7], (double)arra[10], this.FS);
                            }

                            if ((int)arra[2] == 1)
                            {
                                double ind_Sf = Math.Pow(10, Math.Log10((double)arra[8]) + deltSf_2 * j);
                                f = FilterMath.ChebyshevHighPass(ind_Sf, (double)arra[7], (double)arra[10], this.FS);
                            }
                            break;

                    }

                    // Each step stores B0, B1, B2 and then A1 and A2 with their signs flipped,
                    // always in this order and always five words, which keeps step j at a fixed
                    // offset of 2+5j.
                    coeffs[l] = f.B0;
                    l++; coeffs[l] = f.B1;
                    l++; coeffs[l] = f.B2;
                    l++; coeffs[l] = -1.0 * f.A1;
                    l++; coeffs[l] = -1.0 * f.A2;
                    l++;
                }
            }
            // Mode 1 and address 0 send the header and every step as a single write at the start
            // of the block's parameter memory.
            pkg.mode = 1;
            pkg.DoubleValues = coeffs;
            pkg.address = 0;
            this.Dsp.Write(pkg);
        }

        // Builds the assembly text line by line from resource strings, splicing in pin names,
        // RepCount, the block Text and the step count. Each layout first loops over the pins to
        // emit setup for the parameter pin and the data inputs, then loops again to emit the
        // processing body, which only the parameter pin triggers, so all setup lines come before
        // the body.
        public override ArrayList Code
        {
            get
            {
                ArrayList als = new ArrayList();

                // Offset spliced into each data input's setup line; it moves only when RepCount
                // exceeds 1, by 1 per input in the first layout and by 2 in the second.
                int input_count = 0;
                // RepCount 0 to 2 uses this layout, matching the plain circular memory from
                // SizeCirc32Mem.
                if (this.RepCount < 3)
                {
                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Parameter)
                        {
                            als.Add(SharcModuleResources.GetString("ParamTone.s1003") + (this.Pins[i] as BasePin).Name + SharcModuleResources.GetString("ParamTone.s1091"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1004"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1005"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1006"));
                            // Splices the last valid step index, GetNumberOfSteps - 1; with 8
                            // steps it emits 7.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1007") + (((IXOverLkUpSlwCell)this.Cell).GetNumberOfSteps - 1) + SharcModuleResources.GetString("ParamTone.s8"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1008"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1009"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1010"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1011"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1012"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1013"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1014"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1015"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1016"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1017"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1018"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1019"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1020"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1021"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1159"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1022"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1023"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1024"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1025"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1027"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1028"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1029"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1030"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1031"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1032"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1033"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1034"));
                        }

                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Float)
                        {
                            als.Add(SharcModuleResources.GetString("ParamTone.s1042") + (this.Pins[i] as BasePin).Name + SharcModuleResources.GetString("ParamTone.s1091"));
                            if (this.RepCount > 1)
                            {
                                // The post-increment emits the value before advancing, so the
                                // first data input gets 0, the next 1, and so on.
                                als.Add(SharcModuleResources.GetString("ParamTone.s1044") + input_count++ + SharcModuleResources.GetString("ParamTone.s1045"));
                            }
                        }
                    }

                    // The second pass emits the body only for the parameter pin, after all setup
                    // lines from the first pass.
                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Parameter)
                        {
                            if (this.RepCount > 1)
                            {
                                // The repetition lines that carry RepCount and Text are emitted
                                // only when RepCount exceeds 1.
                                als.Add(SharcModuleResources.GetString("ParamTone.s1046") + this.RepCount + SharcModuleResources.GetString("ParamTone.s1047") + this.Text + SharcModuleResources.GetString("ParamTone.s1048"));
                                als.Add(SharcModuleResources.GetString("ParamTone.s1160"));
                            }

                            als.Add(SharcModuleResources.GetString("ParamTone.s1049"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1050"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1051"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1052"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1053"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1054"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1055"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1056"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1057"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1058"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1059"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1060"));

                            als.Add(SharcModuleResources.GetString("ParamTone.s1061"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1062"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1063"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1064"));

                            als.Add(this.Text + SharcModuleResources.GetString("ParamTone.s1092"));

                            if (this.RepCount > 1)
                            {
                                // Splices minus RepCount, for example -2 when RepCount is 2; it is
                                // emitted only for repeated blocks.
                                als.Add(SharcModuleResources.GetString("ParamTone.s1072") + (-this.RepCount) + SharcModuleResources.GetString("ParamTone.s1073"));
                            }
                            als.Add(SharcModuleResources.GetString("ParamTone.s1074"));
                            // Splices the table length without the header, five words per step;
                            // with 8 steps it emits 40.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1075") + (((IXOverLkUpSlwCell)this.Cell).GetNumberOfSteps*5) + SharcModuleResources.GetString("ParamTone.s1073"));
                        }
                    }

                }
                else
                {
               

                    // RepCount of 3 or more uses this layout, matching the SIMD circular memory
                    // from SizeSIMDCirc32Mem.
                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Parameter)
                        {
                            als.Add(SharcModuleResources.GetString("ParamTone.s1003") + (this.Pins[i] as BasePin).Name + SharcModuleResources.GetString("ParamTone.s1091"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1004"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1005"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1006"));
                            // Same last-step index as in the first layout, for example 7 for 8
                            // steps.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1007") + (((IXOverLkUpSlwCell)this.Cell).GetNumberOfSteps - 1) + SharcModuleResources.GetString("ParamTone.s8"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1008"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1009"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1010"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1011"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1012"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1013"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1014"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1015"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1016"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1017"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1018"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1019"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1020"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1080"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1081"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1022"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1023"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1082"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1083"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1084"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1027"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1085"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1086"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1161"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1031"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1032"));
                            
                            als.Add(SharcModuleResources.GetString("ParamTone.s1087"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1088"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1089"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1090"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1162"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1163"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1074"));
                            // Same coefficient-table length as the first layout, five words per
                            // step.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1075") + (5*((IXOverLkUpSlwCell)this.Cell).GetNumberOfSteps) + SharcModuleResources.GetString("ParamTone.s1073"));
                        }

                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Float)
                        {
                            als.Add(SharcModuleResources.GetString("ParamTone.s1042") + (this.Pins[i] as BasePin).Name + SharcModuleResources.GetString("ParamTone.s1091"));
                            if (this.RepCount > 1)
                            {
                                als.Add(SharcModuleResources.GetString("ParamTone.s1044") + input_count + SharcModuleResources.GetString("ParamTone.s1045"));
                                // Advances by 2 per data input, so the emitted offsets are 0, 2, 4
                                // and so on.
                                input_count += 2;
                            }
                        }
                    }

                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Parameter)
                        {
                            // As in the first layout, this repetition header appears only when
                            // RepCount exceeds 1, which always holds in this branch.
                            if (this.RepCount > 1)
                            {
                                als.Add(SharcModuleResources.GetString("ParamTone.s1046") + this.RepCount + SharcModuleResources.GetString("ParamTone.s1047") + this.Text + SharcModuleResources.GetString("ParamTone.s1048"));
                                als.Add(SharcModuleResources.GetString("ParamTone.s1164"));
                            }
                            
                            als.Add(SharcModuleResources.GetString("ParamTone.s1111"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1112"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1113"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1114"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1115"));

                            als.Add(SharcModuleResources.GetString("ParamTone.s1116"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1117"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1118"));
                            
                            als.Add(this.Text + SharcModuleResources.GetString("ParamTone.s1093"));

                            als.Add(SharcModuleResources.GetString("ParamTone.s1129"));
                            // Splices minus twice RepCount, for example -8 when RepCount is 4,
                            // twice the step the first layout emits.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1072") + (-this.RepCount * 2) + SharcModuleResources.GetString("ParamTone.s1073"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1046") + this.RepCount + SharcModuleResources.GetString("ParamTone.s1047") + this.Text + SharcModuleResources.GetString("ParamTone.s1165"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1130"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1131"));
                            als.Add(SharcModuleResources.GetString("ParamTone.s1132"));
                            als.Add(this.Text + SharcModuleResources.GetString("ParamTone.s1166"));
                            // Repeats the same minus-twice-RepCount value after the second block
                            // of lines tagged with Text.
                            als.Add(SharcModuleResources.GetString("ParamTone.s1072") + (-this.RepCount * 2) + SharcModuleResources.GetString("ParamTone.s1073"));

                        }
                    }
                }
                return als;
            }
        }

    }
}
