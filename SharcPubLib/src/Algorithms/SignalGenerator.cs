/*
 * Two oscillator blocks, each with no input pins and one output pin, report fixed memory sizes,
 * emit fixed assembler text through Code and push settings to the chip. Each ReceiveData call
 * rebuilds its packages through InitializePack. It then fills in each package's value, mode and
 * parameter address and sends them with Dsp.Write. BeepGen turns a frequency into coefficients
 * using FS, so SetInitialSamplingRate must run before its ReceiveData. Any failure while reading
 * the settings list or writing is replaced by an ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    #region TriWavGen
	[Serializable]
	[TreeToolBoxAtt("Oscillator")]
	[PinsAttribute(0,1)]
    [PinNameAtt(new string[] { }, new string[] { "Triangle Wave" })]
    [AlgFriendlyName("Triangle - Wave")]
    public class TriWavGen : BaseSharcAlgorithm, ITriLook, ISharcDSP, ISharc46xDSP, IInput
    {
        // Labels of this instance in the block form's code: parameters, delay line, entry point and
        // state, each named after Text.
        protected string label_param { get { return Text + "_param"; } }
        protected string label_delay { get { return Text + "_delay"; } }
        protected string label_start { get { return Text + "_start"; } }
        protected string label_state { get { return Text + "_state"; } }

        // Two fixed-point packages for the cosine/sine pair, recreated on every ReceiveData, so no
        // values carry over between calls.
        private FixInt32Package[] packarr;
        // Two float packages for the increment and the maximum, also recreated on every
        // ReceiveData.
        private FloatPackage[] floatarr;

        public override long SizeState32Mem
        {
            get { return 5; }
        }
        public override long SizeState48Mem
        {
            get { return 0; }
        }
        // Four parameter words, matching the addresses 0 to 3 that ReceiveData writes.
        public override long SizeParamMem
        {
            get { return 4; }
        }
        public override long SizeCirc32Mem
        {
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        public TriWavGen()
        {
        }

        public TriWavGen(SerializationInfo info,StreamingContext context):base(info,context)
        {
        }

        void InitializePack(int rep) 
        {
            packarr = new FixInt32Package[2];
            // Each package is named with the block's Text as a prefix, while the Code getter emits
            // unprefixed variable names.
            packarr[0] = new FixInt32Package     (this, Dsp, Text + "_tri_sig",  2, 30, -1, "_beep_sig");
            packarr[1] = new FixInt32Package     (this, Dsp, Text + "_tri_cos",  2, 30, -1, "_beep_cos");
            floatarr = new FloatPackage[2];
            floatarr[0] = new FloatPackage     (this, Dsp, Text + "_tri_inc",  -1, "_tri_inc");
            floatarr[1] = new FloatPackage     (this, Dsp, Text + "_tri_max",  -1, "_tri_max");
        }
        #region ReceiveData


        // Reads rarr[1] and rarr[2] as boxed doubles, so the list needs at least three entries. A
        // short list or a value of another type raises an exception that the catch turns into
        // ArgumentOutOfRangeException.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try {
                InitializePack(repcount);
                // The value at rarr[1] is scaled by pi before cos and sin. For example, 0.25 gives
                // cos(0.25π) ≈ 0.7071 at address 1 and sin(0.25π) ≈ 0.7071 at address 2.
                packarr[0].DoubleValue = Math.Cos((double)rarr[1]*Math.PI);
                packarr[0].mode    = 1;
                packarr[0].address = 1;
                packarr[1].DoubleValue = Math.Sin((double)rarr[1]*Math.PI);
                packarr[1].mode    = 1;
                packarr[1].address = 2;
                // The fixed-point pair is written in its own call before the floats, so a failure
                // here stops the float writes.
                Dsp.Write(packarr);

                floatarr[0].DoubleValue = (double)rarr[2];
                floatarr[0].mode    = 1;
                floatarr[0].address = 3;

                // The maximum is twice rarr[1]: 0.25 becomes 0.5, written as a float to address 0.
                double maxsampFreq=(double)rarr[1]*2.0;
                floatarr[1].DoubleValue = maxsampFreq;
                floatarr[1].mode    = 1;
                floatarr[1].address = 0;
                Dsp.Write(floatarr);
            }
            catch {
                throw new ArgumentOutOfRangeException("", "Error while recieving data");
            }

        }
        #endregion ReceiveData

        #region Code

        // The emitted lines are the same for every instance and do not depend on Text or on the
        // received settings.
        public override ArrayList Code 
        {
            get 
            {
                ArrayList CA = new ArrayList();
                CA.Add(".var       _tri_sig;");
                CA.Add(".var       _tri_cos;");
                CA.Add(".var       _tri_inc;");
                CA.Add(".var       _tri_dec;");
                CA.Add(".var       _tri_max;");
                CA.Add(".port      _TriBeep_out;");
                CA.Add(".module/abs _BeepGen;");
                CA.Add("  _TriBeep_out = dm( _tri_sig );");
                CA.Add("  fr = dm( _tri_cos ) ;");
                CA.Add("  fr = fr*ar ;");
                CA.Add("  fr = dm( _tri_sig ) - fr ;");
                CA.Add("  modify(i0,1);");
                CA.Add("  dm( _tri_sig ) = fr;");
                CA.Add("  modify(i0,40);");
                CA.Add("  fr=dm(_tri_max);");
                CA.Add("  fr=abs fr;");
                CA.Add("  fr=((duml*dual),ar=duma-dual);");
                CA.Add("");
                CA.Add("  fr=-fr;");
                CA.Add("  dual=fr;");
                CA.Add("  fr=((duml*dual),ar=duma+dual);");
                CA.Add(" _out = dm( _tri_sig );");
                CA.Add(".endmod;");

                return (CA);
            }
        }
        #endregion

        // Stores the rate in FS; TriWavGen's own ReceiveData never reads FS.
        public void SetInitialSamplingRate(int samplingrate)
        {
            FS = (double)samplingrate;
        }

    }
    #endregion TriWavGen

    #region BeepGen
	[Serializable]
    [PinNameAtt(new string[] { }, new string[] { "Beep" })]
	[TreeToolBoxAtt("Oscillator")]
	[PinsAttribute(0,1)]
    [AlgFriendlyName("Beep Generation")]
    public class BeepGen : BaseSharcAlgorithm, IBeep, ISharcDSP, ISharc46xDSP, IInput
    {
        // On/off value sent to the chip. It starts at 1.0 and is overwritten on each ReceiveData
        // that gets at least two entries.
        private double ison=1.0;
        private FixInt32Package[] packarr;

        public override long SizeState32Mem
        {
            get { return 2; }
        }
        public override long SizeState48Mem
        {
            get { return 0; }
        }
        // Three parameter words, matching addresses 0 to 2 written in ReceiveData.
        public override long SizeParamMem
        {
            get { return 3; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            get { return 0; }
        }




        public BeepGen()
        {
        }

        public BeepGen(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region GetParamMemArray

        void InitializePack(int rep)
        {
            packarr = new FixInt32Package[3];
            packarr[0] = new FixInt32Package(this, Dsp, Text + "_tri_sig", 2, 30, -1, "_beep_sig");
            packarr[1] = new FixInt32Package(this, Dsp, Text + "_tri_cos", 2, 30, -1, "_beep_cos");
            packarr[2] = new FixInt32Package(this, Dsp, Text + "_beep_on", 32, 0, -1, "_tri_inc");

        }

        

        #endregion

        #region ReceiveData
        public override void ReceiveData(ArrayList rarr, int repcount)
        {

            // A list with fewer than two entries writes nothing and raises no error.
            if (rarr.Count >= 2)
            {
                try
                {
                    InitializePack(repcount);

                    // rarr[0] is a frequency in Hz normalised by FS. For example, 1000 at FS 48000
                    // gives an angle of 2π·1000/48000 ≈ 0.1309 rad, so cos ≈ 0.9914 goes to
                    // address 0 and sin ≈ 0.1305 to address 1.
                    packarr[0].DoubleValue = Math.Cos((double)rarr[0] * Math.PI * 2 / FS);
                    packarr[0].mode = 1;
                    packarr[0].address = 0;
                    packarr[1].DoubleValue = Math.Sin((double)rarr[0] * Math.PI * 2 / FS);
                    packarr[1].mode = 1;
                    packarr[1].address = 1;

                    // Only the exact string "MUTE" sets the value to 0.0, and anything else,
                    // including null, gives 1.0. A non-string entry throws on the cast and is
                    // rethrown by the catch.
                    if ((string)rarr[1] == "MUTE")
                    {
                        ison = 0.0;
                    }
                    else
                    {
                        ison = 1.0;
                    }
                    packarr[2].DoubleValue = ison;
                    packarr[2].mode = 1;
                    packarr[2].address = 2;
                    // All three packages go out in a single write, after the on/off value has been
                    // chosen.
                    Dsp.Write(packarr);



                }
                catch
                {
                    throw new ArgumentOutOfRangeException("", "Error while recieving data");
                }
            }
        }
        #endregion

        #region Code

        public override ArrayList Code 
        {
            get 
            {
            
                ArrayList CA = new ArrayList();
                CA.Add("  .var       _beep_sig;");
                CA.Add("  .var       _beep_cos;");
                CA.Add("  .var       _beep_inc;");
                // This entry carries an embedded newline, so it yields an extra blank line in the
                // output text.
                CA.Add("  .var       _beep_on;\n");
                CA.Add("  .port      _beep_out;");
                CA.Add("  modify(i0,1);");
                CA.Add("  .module/abs _BeepGen;");
                CA.Add("  modify(i0,40);");
                CA.Add("     _beep_out=dm(_beep_sig);");
                CA.Add("     duml=dm(_beep_on);");
                CA.Add("  fr=((duml*dual),ar=duma-dual);");
                CA.Add("     dual=dm(_beep_cos);");
                CA.Add("");
                CA.Add("     _beep_out=fr;");
                CA.Add("  .endmod;");

                return (CA);
            }
        }

        #endregion

        // Must be called before ReceiveData, because the coefficient calculation divides by FS.
        public void SetInitialSamplingRate(int samplingrate)
        {
            FS = (double)samplingrate;
        }
    }
    #endregion BeepGen
}
