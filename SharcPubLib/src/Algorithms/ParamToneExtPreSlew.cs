/*
 * Builds a table of second-order filter coefficients, one set per index step, and emits processor
 * code that picks and slews between them by an integer control input. ReceiveData turns a settings
 * list into a block of two scaling words followed by five coefficients per step, and writes it to
 * the processor from offset zero. The memory size properties must agree with that block's length.
 * The Code property walks the pins twice, first emitting per-input code and then data
 * declarations. Both read the step count from the cell, so the cell and the settings list must
 * agree on it.
 */
using System;

using System.Collections;

using System.Runtime.Serialization;



using System.Windows.Forms;








using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;


namespace SharcPubLib
{
    /// <summary>
    /// Declares two inputs, the index first and then the audio, plus one output. MakePin gives the
    /// first pin made integer data, so that pin order matters.
    /// </summary>
    [
    Serializable, 
    PinsAttribute(2,1), 
    PinNameAtt(new string[] {"Filter Select Index", "Filter Input"}, new string[] { "Filter Out"}),
    AlgFriendlyName("Parameter Tone Slew with Index Lookup Tables - Extended Precision"),
    TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float")
    ]
    public class ParamToneExtPreSlew :
        BaseSharcAlgorithm, RALDARENCtrls.IParamToneIndexwStep, ISharcDSP, ISharc46xDSP
    {

        override public long SizeState32Mem { get { return 6; } }
        override public long SizeState48Mem { get { return 0; } }
        // Two scaling words plus five coefficients per step. This matches the length of DatBlock
        // built in ReceiveData, 5 * arra[3] + 2, only while the cell's step count equals arra[3].
        // For example, 16 steps gives 82 words.
        override public long SizeParamMem { get { return 2+5*((Cell as RALDARENCtrls.IXOverLkUpSlwCell).GetNumberOfSteps); } }
        override public long SizeCirc32Mem { get { return 0; } }
        // Ten words of 48-bit circular memory and one scratch word are reserved for each
        // repetition, so both sizes grow linearly with RepCount.
        override public long SizeCirc48Mem { get { return this.RepCount * 10; } }
        override public long SizeScratchMem { get { return this.RepCount; } }


        public ParamToneExtPreSlew() :base()
        {
        }

        public ParamToneExtPreSlew(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        // Always reports success, because no resources are claimed here. ReturnResources has
        // nothing to release.
        public override bool ReserveResources(int a)
        {
            return true;
        }


        public override void ReturnResources()
        { 
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // A PinCount of zero means no pin exists yet, so only the first pin created is
            // switched to integer data. That pin is the one the Code property treats as the select
            // index.
            if (this.PinCount == 0)
            {
                data = BasePin.PinData.FixedIntegerData;
            }
            return base.MakePin(dir, signal, data);
        }

        public override long InputPinCount
        {
            get
            {
                // With a nonzero RepCount the block reports one input instead of the base count.
                if (this.RepCount == 0)
                    return base.InputPinCount;
                else
                    return 1;
            }
        }



        public override void ReceiveData(ArrayList arra, int repcount)
        {
            // Reads arra[3] as the number of table steps N. The package and the local array both
            // hold 5 * N + 2 values.
            FloatArrayPackage fp = new FloatArrayPackage(this, Dsp, this.Text + "::Parameters Array", 5 * (int)arra[3] + 2);
            double[] DatBlock = new double[(5 * (int)arra[3] + 2)];


            double ExpT = (double)arra[0];
            // The first two words are powers of two taken from the exponent in arra[0]. For ExpT =
            // 4 they are 2^-20 and 2^-4 = 0.0625.
            DatBlock[0] = Math.Pow(2, ExpT - 24);
            DatBlock[1] = Math.Pow(2, -1 * ExpT);

            // Dividing by N - 1 makes the last step land on arra[6]. With arra[5] = 100, arra[6] =
            // 1000 and N = 10, the step is 100 and Fc runs 100, 200, …, 1000.
            double FreStepSize = ((double)arra[6] - (double)arra[5]) / Math.Max(1, (int)arra[3] - 1);
            // Log-spaced cutoffs between arra[9] and arra[8]. LPSteps climbs from arra[9], and
            // HPSteps is its negative, descending from arra[8]. With arra[8] = 20000, arra[9] = 20
            // and N = 4, LPSteps = 1, giving low-pass cutoffs 20, 200, 2000, 20000. High-pass
            // cutoffs run the reverse way.
            double LPSteps = (Math.Log10((double)arra[8]) - Math.Log10((double)arra[9])) / Math.Max(1, (int)arra[3] - 1);
            double HPSteps = (Math.Log10((double)arra[9]) - Math.Log10((double)arra[8])) / Math.Max(1, (int)arra[3] - 1);

            // Writing starts after the two scaling words.
            int counter = 2;
            for (int i = 0; i < (int)arra[3]; i++)
            {
                WeldeLin.FilterCoefficients filtercoe = null;
                double Fc = (double)arra[5] + FreStepSize * i;

                // arra[1] picks the filter family, 0 to 5. Inside families 0 and 2 to 5, arra[2]
                // picks low (0) or high (1). filtercoe is only assigned for those values, and it
                // is read unconditionally below.
                switch ((int)arra[1])
                {
                    case 0:
                        {
                            if ((int)arra[2] == 0)
                            {
                                // The shelf and peaking cases sweep the linear Fc and pass arra[8]
                                // as a fixed argument. The other cases ignore Fc and use the
                                // logarithmic cutoff instead.
                                filtercoe = WeldeLin.FilterMath.LowShelf(Fc, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                filtercoe = WeldeLin.FilterMath.HighShelf(Fc, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                            }
                            break;
                        }
                    case 1:
                        {
                            filtercoe = WeldeLin.FilterMath.Peaking(Fc, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                            break;
                        }

                    case 2:
                        {
                            if ((int)arra[2] == 0)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[9]) + LPSteps * i);
                                filtercoe = WeldeLin.FilterMath.GeneralLowPass(CutIn, (double)arra[4], (double)arra[7], FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[8]) + HPSteps * i);
                                filtercoe = WeldeLin.FilterMath.GeneralHighPass(CutIn, (double)arra[4], (double)arra[7], FS);
                            }
                            break;
                        }

                    case 3:
                        {
                            if ((int)arra[2] == 0)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[9]) + LPSteps * i);
                                filtercoe = WeldeLin.FilterMath.ButterWorthLowPass(CutIn, (double)arra[7], FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[8]) + HPSteps * i);
                                filtercoe = WeldeLin.FilterMath.ButterWorthHighPass(CutIn, (double)arra[7], FS);
                            }
                            break;
                        }

                    case 4:
                        {
                            if ((int)arra[2] == 0)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[9]) + LPSteps * i);
                                filtercoe = WeldeLin.FilterMath.BesselLowPass(CutIn, (double)arra[7], FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[8]) + HPSteps * i);
                                filtercoe = WeldeLin.FilterMath.BesselHighPass(CutIn, (double)arra[7], FS);
                            }
                            break;
                        }
                    case 5:
                        {
                            if ((int)arra[2] == 0)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[9]) + LPSteps * i);
                                // Only the Chebyshev cases read arra[10].
                                filtercoe = WeldeLin.FilterMath.ChebyshevLowPass(CutIn, (double)arra[7], (double)arra[10], FS);
                            }
                            if ((int)arra[2] == 1)
                            {
                                double CutIn = Math.Pow(10, Math.Log10((double)arra[8]) + HPSteps * i);
                                filtercoe = WeldeLin.FilterMath.ChebyshevHighPass(CutIn, (double)arra[7], (double)arra[10], FS);
                            }
                            break;
                        }
                }

                // Each step stores b0, b1, b2, then a1 and a2 with their signs flipped, always
                // five words. Step i therefore starts at word 2 + 5 * i.
                DatBlock[counter] = filtercoe.B0; counter++;
                DatBlock[counter] = filtercoe.B1; counter++;
                DatBlock[counter] = filtercoe.B2; counter++;
                DatBlock[counter] = -1 * filtercoe.A1; counter++;
                DatBlock[counter] = -1 * filtercoe.A2; counter++;
            }



            // The whole block, scaling words included, is sent in one write starting at parameter
            // address 0.
            fp.mode = 1;
            fp.DoubleValues = DatBlock;

            fp.address = 0;
            Dsp.Write(fp);
        }

        override public ArrayList Code
        {
            get
            {

                ArrayList code;
                code = new ArrayList();

                // Numbers the extra lines added for each float input when RepCount > 1. It
                // increases once per float input pin in pin order.
                int counter = 0;

                for (int i = 0; i < PinCount; i++)
                {
                    // The first pass emits code only for integer inputs (the index) and float
                    // inputs (the audio). Output pins add nothing here.
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.FixedIntegerData)
                    {
                        code.Add("<unreadable 182>" + (this.Pins[i] as BasePin).Name + "<unreadable 1668>");
                        code.Add("<unreadable 217492>");
                        code.Add("<unreadable 217606>");
                        code.Add("<unreadable 217732>");
                        // Inserts the cell's step count minus one, the highest valid index. For 16
                        // steps it inserts 15.
                        code.Add("<unreadable 67208>" + ((Cell as RALDARENCtrls.IXOverLkUpSlwCell).GetNumberOfSteps - 1).ToString() + "<unreadable 742>");
                        code.Add("<unreadable 217854>");
                        code.Add("<unreadable 218056>");
                        code.Add("<unreadable 218168>");
                        code.Add("<unreadable 218200>");
                        code.Add("<unreadable 218314>");
                        code.Add("<unreadable 218346>");
                        code.Add("<unreadable 218468>");
                        code.Add("<unreadable 218500>");
                        code.Add("<unreadable 218588>");
                        code.Add("<unreadable 218702>");
                        code.Add("<unreadable 218806>");
                        code.Add("<unreadable 218838>");
                        code.Add("<unreadable 218880>");
                        code.Add("<unreadable 218900>");
                        code.Add("<unreadable 219028>");
                        code.Add("<unreadable 219124>");
                        code.Add("<unreadable 219248>");
                        code.Add("<unreadable 219330>");
                        code.Add("<unreadable 219448>");
                        code.Add("<unreadable 219562>");
                        code.Add("<unreadable 164786>");
                        code.Add("<unreadable 153464>");
                        code.Add("<unreadable 198894>");
                        code.Add("<unreadable 219614>");
                        code.Add("<unreadable 27024>");
                        code.Add("<unreadable 219686>");
                        code.Add("<unreadable 6968>");
                        code.Add("<unreadable 225604>");
                    }

                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Float)
                    {
                        code.Add("<unreadable 89188>" + (this.Pins[i] as BasePin).Name + "<unreadable 1668>");

                        if (this.RepCount > 1)
                            code.Add("<unreadable 54324>" + (counter++).ToString() + "<unreadable 54334>");
                    }
                }
                // The second pass emits declarations, again keyed on the integer input pin, so
                // they appear once per index pin after all the per-input code.
                for (int i = 0; i < PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.FixedIntegerData)
                    {
                        if (this.RepCount > 1)
                        {
                            // The buffer name embeds RepCount, so 3 repetitions gives
                            // _3_PRAM_Buffer.
                            code.Add(".var      _" + this.RepCount.ToString() + "_PRAM_Buffer;" + "                  /*  Parameter Float Buffer " + this.Text + " */");
                            code.Add("<unreadable 219706>");
                        }

                        code.Add("<unreadable 225648>");
                        code.Add("<unreadable 225828>");
                        code.Add("<unreadable 226036>");
                        code.Add("<unreadable 226244>");
                        code.Add("<unreadable 226482>");
                        code.Add("<unreadable 226724>");
                        code.Add("<unreadable 226978>");
                        code.Add("<unreadable 227110>");
                        code.Add("<unreadable 227208>");
                        code.Add("<unreadable 227426>");
                        code.Add("<unreadable 227642>");
                        code.Add("<unreadable 227888>");
                        code.Add("<unreadable 103712>");
                        code.Add("<unreadable 208052>");
                        code.Add("<unreadable 228146>");
                        code.Add("<unreadable 222342>");
                        code.Add(this.Text + "<unreadable 222372>");

                        // This line carries RepCount negated, for example -3, and is only emitted
                        // with more than one repetition.
                        if (this.RepCount > 1)
                            code.Add("<unreadable 222476>" + (-this.RepCount).ToString() + "<unreadable 6224>");

                        code.Add("<unreadable 60302>");
                        code.Add("<unreadable 222526>");
                        // Inserts five times the step count, the size of the coefficient table
                        // without the two scaling words. For example, 16 steps gives 80.
                        code.Add("<unreadable 35282>" + (5 * (Cell as RALDARENCtrls.IXOverLkUpSlwCell).GetNumberOfSteps).ToString() + "<unreadable 6224>");
                    }


                }

                return code;

            }
        }
    }
}
