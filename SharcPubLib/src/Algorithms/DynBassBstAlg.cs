/*
 * Writes the parameters of a one-input, one-output dynamic bass boost into DSP parameter memory
 * and builds assembly text for it. Initialize must run first, because it creates the packages and
 * work arrays that every send method reuses. ReceiveData takes seven doubles and writes the fixed
 * coefficient block at address 7. It then calls the four send methods; each sets a package's
 * value, display name and parameter address, then writes it through Dsp. Addresses 0 to 6 hold
 * single values, 7 to 11 the five fixed coefficients, and the 33-entry gain table starts at 12.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using WeldeLin;

namespace SharcPubLib {
    [System.Serializable]
    [AlgFriendlyName("Dynamic Bass Boost Mono")]
    [TreeToolBoxAtt("Dynamic Bass.Mono")]
    [PinNameAtt(new string[]    {"Input"},
                new string[]    {"Output"})]
    [PinsAttribute(1, 1)]

    public class DynBassBstAlg :  BaseSharcAlgorithm , IBassB, ISharcDSP, ISharc46xDSP {

        // Written to the DSP unchanged as one block; its length also fixes the table address and
        // the parameter memory size.
        private double[]            logcoeffs;
        // The five low-pass coefficients, written to addresses 1 to 5.
        private FloatPackage[]      packarr;
        private FloatPackage        pack1;
        private FloatPackage        pack2;
        // Gain table package, placed right after the coefficient block.
        private FloatArrayPackage   pack;
        private FloatArrayPackage   logpack;
        // Work arrays sized by TableSize and fully overwritten on each SendCompressorTable call.
        private double[]            gain_db;
        private double[]            table_linear;



        public override long SizeState32Mem {get {return 4;}}
        public override long SizeState48Mem {get {return 0;}}
        // 5 coefficients + 33 table entries + 7 single values = 45 words, which covers addresses 0
        // through 44.
        public override long SizeParamMem {get {return this.logcoeffs.Length + this.TableSize + 7;}}
        public override long SizeCirc32Mem {get {return 5;}}
        public override long SizeCirc48Mem {get {return 0;}}

        // With 3 dB steps, the 33 entries span input levels from -96 dB to 0 dB.
        private uint TableSize {get {return 33;}}

        public DynBassBstAlg () : base () {
            logcoeffs = new double[] { 0.86858896,  1.0857362, 1.4476482666666666,  2.1714724,  4.3429448};
        }

        public DynBassBstAlg(SerializationInfo info, StreamingContext context) : base(info, context){
            // The deserializing constructor does not run the default one, so it sets the same
            // values, because SizeParamMem and Initialize read this array's length.
            logcoeffs = new double[] { 0.86858896,  1.0857362, 1.4476482666666666,  2.1714724,  4.3429448};
        }

        // Package names are Text plus a numeric suffix, so they change if Text changes before this
        // call.
        public override void Initialize (BaseCell cell, string sDspName, int iAlgCellIdx) {
            base.Initialize(cell, sDspName, iAlgCellIdx);

            this.packarr = new FloatPackage[5];

            this.packarr[0] = new FloatPackage(this, this.Dsp, Text + ".1");
            this.packarr[1] = new FloatPackage(this, this.Dsp, Text + ".2");
            this.packarr[2] = new FloatPackage(this, this.Dsp, Text + ".3");
            this.packarr[3] = new FloatPackage(this, this.Dsp, Text + ".4");
            this.packarr[4] = new FloatPackage(this, this.Dsp, Text + ".5");

            this.packarr[0].mode = 1;
            this.packarr[1].mode = 1;
            this.packarr[2].mode = 1;
            this.packarr[3].mode = 1;
            this.packarr[4].mode = 1;

            this.pack1 = new FloatPackage(this, this.Dsp, Text + ".7");
            this.pack1.mode = 1;

            this.pack2 = new FloatPackage(this, this.Dsp, Text + ".8");
            this.pack2.mode = 1;

            this.pack = new FloatArrayPackage(this, null, Text + ".9", (int) TableSize);
            this.pack.mode = 1;

            this.logpack = new FloatArrayPackage(this, Dsp , Text + ".6", this.logcoeffs.Length);
            this.logpack.mode = 1;

            // Both arrays use TableSize so the loop in SendCompressorTable indexes them in step.
            this.gain_db = new double[TableSize];
            this.table_linear = new double[TableSize];
            
        }

        //'Send Function'
        public override void ReceiveData (ArrayList arr, int repcount){
            this.logpack.address = 7;
            this.logpack.DoubleValues = logcoeffs;
            this.logpack.FriendlyName = "Fractional Octave Coefficients";
            this.Dsp.Write(this.logpack);

            // Expected slots are: 0 low-pass frequency, 1 minimum dB, 2 time constant in ms, 3
            // threshold, 4 ratio, 5 bass frequency, 6 gain. Each element must be a boxed double or
            // the cast throws, and a list shorter than seven throws when indexed.
            this.SendLowPassFrequency((double) arr[0]);
            this.SendCompressorTable((double) arr[6], (double) arr[3], (double) arr[4], (double) arr[1]);
            this.SendBassFrequency((double) arr[5]);
            this.SendOtherCompressorInfo((double) arr[2]);
        }

        public void SendBassFrequency (double frequency) {

            // The result equals 2·sin(π·f/FS); for f = FS/4 the cosine is 0, so B = √2 ≈ 1.414.
            double B = 2 - 2*Math.Cos(6.283185308*frequency/FS);
            B = Math.Sqrt(B);

            this.pack1.DoubleValue          = B;
            this.pack1.FriendlyName         = "Compressor Low-pass Coefficient";
            this.pack1.address              = 0;

            this.Dsp.Write(this.pack1);
            
        }

        public void SendLowPassFrequency (double freq) {
            // Q is 0.707 and gain 0 dB; A1 and A2 are stored with their sign flipped, so addresses
            // 4 and 5 hold the negatives of what GeneralLowPass returns.
            FilterCoefficients fc = FilterMath.GeneralLowPass(freq,0.707,0.0,FS);

            packarr[0].DoubleValue = fc.B0;
            packarr[1].DoubleValue = fc.B1;
            packarr[2].DoubleValue = fc.B2;

            packarr[3].DoubleValue = (-1.0)*fc.A1;
            packarr[4].DoubleValue = (-1.0)*fc.A2;

            packarr[0].FriendlyName = "Lowpass Coefficient 1";
            packarr[1].FriendlyName = "Lowpass Coefficient 2";
            packarr[2].FriendlyName = "Lowpass Coefficient 3";
            packarr[3].FriendlyName = "Lowpass Coefficient 4";
            packarr[4].FriendlyName = "Lowpass Coefficient 5";

            packarr[0].address = 1;
            packarr[1].address = 2;
            packarr[2].address = 3;
            packarr[3].address = 4;
            packarr[4].address = 5;
            
            // All five coefficients go out in one write.
            Dsp.Write(packarr);
        }

        public void SendCompressorTable (double dBgain, double threshold, double ratio, double min_db) {
            // Its reciprocal caps every table entry, so no entry exceeds -min_db in dB; for min_db
            // = -6 the cap is about 1.995.
            double lin_min = Math.Pow(10.0 , (min_db/20.0));
            
            for (int i = 0 ; i < TableSize ; i++) {

                // Input level for entry i is 3i - 96 dB, so i = 0 gives -96 and i = 32 gives 0.
                double Pin = 3*i-3*(TableSize-1);
                gain_db[i] = -dBgain;

                // Above the threshold the gain moves by ratio - 1 dB per input dB; with dBgain 6,
                // threshold -24 and ratio 2, an input of -12 gives -6 + 12 = 6 dB.
                if (Pin > threshold) {
                    gain_db[i] = -dBgain + (ratio - 1) * (Pin - threshold);
                }

                //Not getting bigger than 20 dB.
                if (gain_db[i] > 20)
                    gain_db[i] = 20;

                // The dB value is converted to linear before the second limit is applied, so both
                // the 20 dB limit and the min_db limit hold.
                table_linear[i] = Math.Pow(10,(gain_db[i]/20.0));

                if (table_linear[i] > 1.0/lin_min)
                    table_linear[i] = 1.0/lin_min;

            }
                    
            this.pack.DoubleValues =     table_linear;
            this.pack.FriendlyName =     "Compressor Table";
            // 5 + 7 = 12, the first word after the coefficient block.
            this.pack.address      =      (uint) (logcoeffs.Length + 7);
            this.Dsp.Write(this.pack);
                
        }

        public void SendOtherCompressorInfo (double timeconstant) {
            // With t in ms, a = e^(-1/(FS·t/1000)) and the value written is 1 - a; at FS 48000 and
            // t 10 ms, a ≈ 0.99792, so about 0.00208 is written. A t of 0 drives a to 0, so 1 is
            // written.
            timeconstant = Math.Pow(Math.E, (-1.0/(FS*(timeconstant*0.001))));
            this.pack2.DoubleValue          = 1.0-timeconstant;
            this.pack2.FriendlyName         = "Time Constant";
            this.pack2.address              = 6;
                    
            this.Dsp.Write(this.pack2);

        }

        

        //'RepCount Functions'
        //Nothing to do here.
        public override bool ReserveResources (int a) {            
            // This block takes no extra resources, so the request always succeeds.
            return true;
        }
        //Nothing to do here.
        public override void ReturnResources () {
           
        }

        public override ArrayList Code {
            get {
                ArrayList arr = new ArrayList();
                    
                // Only pins whose Direction is Input add text, and each such pin adds the same
                // block; output pins add nothing.
                for(int i = 0; i < this.PinCount; i++) {
                
                    if( ((BasePin) this.Pins[i]).Direction == BasePin.PinDirection.Input){
                        arr.Add(".SECTION/DATA/DM/RW "+Environment.NewLine);
                        arr.Add(".VAR/DM/RW "+@" AplusB"+Environment.NewLine);
                        arr.Add("//"+ "Input Check Routine: Do Not Change This Code!"+Environment.NewLine);
                        // The pin's Name is placed straight into the instruction as the address
                        // source.
                        arr.Add("I6 = " + ((BasePin) this.Pins[i]).Name + ";"+Environment.NewLine);
                        arr.Add("M6 = 0;"+Environment.NewLine);
                        arr.Add("R4 = PM(I6,M6);"+Environment.NewLine);
                        arr.Add("R0 = DM(R4);"+Environment.NewLine);
                        arr.Add("I0 = R0;"+Environment.NewLine);
                        arr.Add("R15 = I8;"+Environment.NewLine);
                        arr.Add("//"+ "End Input Check Routine"+Environment.NewLine);
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add(".SECTION/DATA/DM/RW "+Environment.NewLine);
                        arr.Add("//"+ "These are log2(Freq/overlap_freq)/(4+5+6)"+ Environment.NewLine);
                        arr.Add("//"+ "1    2    3    4     5     6     7    8     9  10  11  12  13  14  15  16  17 18"+ Environment.NewLine);

                        arr.Add(".VAR/DM/RW/CIRC/ABS = " + this.logcoeffs.Length.ToString() +", " + @Text + "_logcoef;" + Environment.NewLine);
                        arr.Add("");
                        // This coefficient text is fixed and not built from logcoeffs, so changing
                        // the array does not change the emitted text.
                        arr.Add(Text+ "_logcoef: " + "0.868588960, 1.085736200, 1.447648267, 2.171472400, 4.34294480;"+ Environment.NewLine);
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        // The declared table length comes from TableSize, matching the 33 entries
                        // written by SendCompressorTable.
                        arr.Add(" _Table:	   .VAR/DM/NW _gain_params["+TableSize.ToString()+"];"+ Environment.NewLine);
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("");
                        arr.Add("			MRF = 0.0, MRF = ABS R0 +  Mr0;	"+Environment.NewLine);
                        arr.Add("			MR0 = MRF;		"+Environment.NewLine);
                        arr.Add("			MR1 = MRF;					"+Environment.NewLine);
                    }
                }
                // Entries with empty text are kept as separate list items; with no input pins the
                // list is empty.
                return arr;
            }
        }
    }
}
