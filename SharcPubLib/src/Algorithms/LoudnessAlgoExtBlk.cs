/*
 * Computes and downloads the parameters of a two-band loudness block whose volume comes from an
 * external control pin, and emits the block's processor assembly text. The surrounding framework
 * sets volume through ReceiveData, the level pair through SendLevels and the filter coefficients
 * through SendFrequencies. Each call builds one package and writes it with Dsp.Write at a fixed
 * address. Together these fill the eight parameter words the block reserves. Code builds the
 * per-block program from BlockSize, RepCount, PinCount and Text, so its output changes when any of
 * these changes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

using Northwoods.Go;

namespace SharcPubLib
{
    /// <summary>
    /// Two input pins (external volume, then signal) and one output, as the attributes declare; the
    /// loudness-control, DSP and block-algorithm interfaces are implemented through the overrides
    /// below.
    /// </summary>
    [Serializable()]
    [PinsAttribute(2, 1)]
    [TreeToolBoxAtt("Loudness.Full Freq.Clickless SW Slew"), AlgFriendlyName("L&H Loudness w/Ext Vol Ctrl(Block)")]
   [PinNameAtt(new String[] { "External Control Volume", "Input Signal" }, new String[] { "Loudness Output" })]
    
    public class LoudnessAlgoExtBlk : BaseSharcAlgorithm, ILoudLowHighExt, ISharcDSP, ISharc46xDSP, IBlockAlg
    {

        #region private data
 
        // Holds the same scaled level that SendLevels writes at parameter address 1.
        double level_low;                 //External low pass volume contorl
        double level_hi;                  //External HPF volume contorl
        // Intermediate results of SendFrequencies, kept in fields after each call.
        double a_1;                       //z^-2 calculation
        double a_2;                       //z^-2 calculation
        double b_0;                       //z^-2 calculation
        double b_1;                       //z^-2 calculation
        double b_2;                       //z^-2 calculation
        // Copies of the intermediates, named after the assembly registers that Code loads them
        // into.
        double b0_low;                    //hex function value
        double a1_low;                    //hex function value
        double b0_hi;                     //hex function value 
        double b1_hi;                     //hex function value
        double a1_hi;                     //hex function value
        #endregion

        #region Constructors
        public LoudnessAlgoExtBlk()
        {
        }

        // Deserialization constructor; all restoring is done by the base class.
        public LoudnessAlgoExtBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region IAlgorithm Members
        // State words grow with repetitions: RepCount 4 gives 2 + 12 = 14.
        public override long SizeState32Mem
        {
            get
            {
                return 2 + (3 * RepCount);
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        // Eight parameter words: volume at 0, two levels at 1 and 2, five frequency values at 3 to
        // 7.
        public override long SizeParamMem
        {
            get
            {
                return 8;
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
                return 0;
            }
        }

        // Two scratch words per sample, so BlockSize 64 reserves 128.
        public override long SizeScratchMem
        {
            get
            {
                return (2 * BlockSize);
            }
        }

        // Derives the five frequency values from the two corner frequencies and FS, then writes
        // them as one array starting at parameter address 3.
        public void SendFrequencies(double low, double high)
        {
            FloatArrayPackage data = new FloatArrayPackage(this, Dsp, this.Text + ".FsetA", 5);
            // Raises 2.7182818 to -6.28*f/FS; with high = 1000 and FS = 48000 the exponent is
            // about -0.1308, giving about 0.877.
            b_0 = System.Math.Pow(2.7182818, ((((-6.28) * high)) / FS));
            b_1 = System.Math.Pow(2.7182818, ((((-6.28) * high)) / FS));
            // The low value is one minus the same power taken at the low frequency, so it rises
            // toward 1 as low grows.
            b_2 = 1 - System.Math.Pow(2.7182818, ((((-6.28) * low)) / FS));
            a_1 = System.Math.Pow(2.7182818, ((((-6.28) * high)) / FS));
            a_2 = System.Math.Pow(2.7182818, ((((-6.28) * low)) / FS));
            // The high b0 and a1 equal the shared power, while b1 is its negation; the low pair is
            // (1 - p, p).
            b0_hi = b_0;
            b1_hi = -(b_1);
            a1_hi = a_1;
            b0_low = b_2;
            a1_low = a_2;
            data.DoubleValues = new double[5] { b0_hi, b1_hi, a1_hi, b0_low, a1_low };
            data.FriendlyName = "Hex Frequency Co-efficients";
            data.mode = 1;
            data.address = 3;
            Dsp.Write(data);
        }

        // Maps each level by (level*2 + 50)/100: 0 gives 0.5, 25 gives 1.0 and -25 gives 0; both
        // values go to addresses 1 and 2.
        public void SendLevels(double low_level, double high_level)
        {
            FloatArrayPackage data = new FloatArrayPackage(this, Dsp, this.Text + ".Levels", 2);

            //Hex Level Co-efficients
            data.DoubleValues = new double[2] { ((low_level * 2 + 50) / 100), ((high_level * 2 + 50) / 100) };
            level_low = ((low_level * 2 + 50) / 100);
            level_hi = ((high_level * 2 + 50) / 100);
            data.FriendlyName = "Hex Level Co-efficients";
            data.mode = 1;
            data.address = 1;
            Dsp.Write(data);
        }
        // Turns the first element of the incoming list into a linear gain and writes it to
        // parameter address 0.
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            //Send Volume
            FloatPackage volData = new FloatPackage(this, Dsp, this.Text + ".vol", 0,  ".vol" );
            volData.mode = 1;
            // Gain is 2 to the power of minus the value: 0 gives 1.0 and 1 gives 0.5; the element
            // must unbox as a double.
            volData.DoubleValue = System.Math.Pow(2, (-1) * ((double)arra[0]));
            volData.address = 0;

            // Only the first repetition writes, so the volume word is sent once per call set.
            if (repcount == 0)
                Dsp.Write(volData);
        }
        // Claims no resources of its own and always reports success.
        public override bool ReserveResources(int address)
        {
            return (true);
        }

        public override void ReturnResources()
        {
        }


        #endregion

        #region IBlockAlg Members
        // The first pin created (PinCount still 0) is forced to SIMD data, whatever the caller
        // asked for.
        public override BasePin MakePin(BasePin.PinDirection dir,
           BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (PinCount == 0)
                data = BasePin.PinData.Simd;
            return base.MakePin(dir, signal, data);
        }


        // Once the block is repeated, only one input pin is reported.
        public override long InputPinCount
        {
            get
            {
                if (RepCount == 0)
                    return base.InputPinCount;
                else
                    return 1;
            }
        }

        // Returns the block's program as one text line per entry; numbers are concatenated in
        // their default string form.
        public override ArrayList Code
        {
            get
            {
                ArrayList stuff = new ArrayList();
                // Loads the five coefficients from parameter memory through i2, stepping by the
                // value read into jb.
                stuff.Add("jb = dm(i2, m2);");
                stuff.Add("b0_low = dm(modify(i2, jb));");
                stuff.Add("a1_low = dm(modify(i2, jb));");
                stuff.Add("b0_hi = dm(modify(i2, jb));");
                stuff.Add("b1_hi = dm(modify(i2, jb));");
                stuff.Add("a1_hi = dm(modify(i2, jb));");
                stuff.Add(@"f12 = dm(theseCnt);");
                // Stores the constant 0.03125 into theseCnt after its previous value has been read
                // into f12.
                stuff.Add(@"dm(theseCnt) = " + 0.03125.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";");
                stuff.Add(@"l1 = f12;");
                stuff.Add(@"f10 = dm(i3,m2);");
                stuff.Add(@"f11 = dm(i2,m2);");
                stuff.Add(@"F1 = F10*F11;");
                stuff.Add(@"l6 = " + BlockSize + ";");
                stuff.Add(@"f1 = b0_low*f1, f0=lci;");
                stuff.Add(@"f4 = a1_low*f0,f2 =dmi;");
                stuff.Add(@"f2 = f2-f4, f3=dmi;");
                // Inner loop runs BlockSize - 1 times (63 for a 64-sample block); labels are
                // prefixed with Text so each instance gets its own.
                stuff.Add(@"lcntr = " + (BlockSize - 1) + ", do " + Text + "_clink1 until lce;");
                stuff.Add(@"f7=-b0_low*f2;");
                stuff.Add(@"f10 = dm(i3,m2);");
                stuff.Add(@"f11 = dm(i2,m2);");
                stuff.Add(@"F1 = F10*F11;");
                stuff.Add(@"l6 = " + BlockSize + ";");
                stuff.Add(@"f1 = b0_low*f1, f0=lci;");
                stuff.Add(@"f4 = a1_low*f0,f2 =dmi;");
                stuff.Add(Text + @"_clink1: dmi = f2, f6 = f1 + f7;");
                stuff.Add(@"F12 = f3;");
                stuff.Add(@"lci = f6;");
                stuff.Add(@"F1 = F11-F12;");
                stuff.Add(@"dmi = f1,f8=dm(i2," + (-(BlockSize)) + ");");
                // Outer loop repeats RepCount times around the high-band section.
                stuff.Add(@"lcntr = " + RepCount + ", do " + Text + "_clink until lce;");
                stuff.Add(@"lci= f7,f11=dm(i2,m2);");
                stuff.Add("b0_low = dm(modify(i2, jb));");
                stuff.Add(@"f10=dm(i3,m2);");
                stuff.Add(@"f1 = b0_hi*f1, f0=lci;");
                stuff.Add("b0_low = dm(modify(i2, jb));");
                stuff.Add(@"f5 = b1_hi*f3, f2 =dmi;");
                stuff.Add(@"f4 = a1_hi*f0;");
                stuff.Add(@"f2 = f1 +f2,f3=dmi;");
                stuff.Add(@"f7=f4+f5*f3;");
                stuff.Add(@"f7=f2+f7;");
                stuff.Add(@"lcntr = " + BlockSize + ", do " + Text + "_lmrp1 until lce;");
                stuff.Add(@"F0 = PASS MR0, F1=dm(AudioBufferPointer);");
                stuff.Add(@"dm(AudioBufferPointer) = " + BlockSize + ";");
                stuff.Add(@"l7 = LENGTH(ESTBase);");
                stuff.Add(@"f2 =  f12*f0;");
                stuff.Add(@"dm(i5,m7) = f2;");
                stuff.Add(@"l1 = l5;");
                stuff.Add(@"f1 = f10*f11;");
                stuff.Add(@"f7=f1+f7;");
                stuff.Add(@"dmi = f2;");
                stuff.Add(@"lci = f7;");
                stuff.Add(@"dmi = f1;");
                stuff.Add(@"dm(i5,m6) = f7;");
                stuff.Add(@"f2 = f2-f4, f3=dmi;");
                stuff.Add(@"F12 = f3;");
                stuff.Add(@"F1 = F11-F12;");
                stuff.Add(@"f2 = f1 +f2,f3=dmi;");
                stuff.Add(@"f7=f4+f5*f3;");
                stuff.Add(@"f7=f2+f7;");
                stuff.Add(Text + @"_lmrp1: F10 = F11/F8, f12=dm(l1,m6);");
                stuff.Add(@"lci= f7,f11=dm(i2,m2);");
                stuff.Add(@"f10=dm(i3,m2);");
                stuff.Add(Text + @"_clink: f8=dm(i2," + (-(BlockSize)) + ");");
                stuff.Add(@"dmi = f1;");
                // Moves i2 back by one step per pin, e.g. PinCount 3 emits modify(i2,-3).
                stuff.Add(@"modify(i2," + (-1 * PinCount) + ");");

                return stuff;
            }
        }

        #endregion
    }
}
