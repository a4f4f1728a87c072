/*
 * Configures a mono peak-plus-RMS detector block whose second input is an external control,
 * writing its parameters into processor parameter memory and producing its assembly declarations.
 * ReceiveData takes the host's value list and writes the table, leak factor, gamma and RMS hold
 * delay, plus the log coefficients once after SetParamFlags; SetPeakDecay and SetPeakHold each
 * write one more word. Every address is derived from logcoeffs.Length: leak at 0, log coefficients
 * at 1 to 5, gamma, hold delay, decay and hold at 6 to 9, and the table at 10 to 43. That is
 * exactly the 44 words SizeParamMem reports. Code emits the block's assembly only for the input
 * pin that MakePin marks as DATA_NEWSEL.
 */
namespace SharcPubLib
{
    using RALDARENCtrls;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using System;
    using System.Collections;
    using System.Runtime.Serialization;

    [Serializable, Analog.BaseLib.Algorithm.TreeToolBoxAtt("Combo: RMS + Peak.Mono"), Analog.BaseLib.Algorithm.PinsAttribute(2, 1), Analog.BaseLib.Algorithm.AlgFriendlyName("Peak RMS Mono Ext Input"), Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Input", "Peak RMS Control Input" }, new string[] { "Output" })]
    public class PeakRMSNoGainMono : BaseSharcAlgorithm, IComboAlgNoGain, ISharcDSP, ISharc46xDSP
    {
        // Set by SetParamFlags and cleared by the next ReceiveData, so the log coefficients are
        // written once per request while the other parameters are rewritten on every call.
        private bool PackAllParams;
        // Its length drives every parameter address offset, the generated _cooef size and part of
        // SizeParamMem, so changing the count shifts the whole memory layout.
        private double[] logcoeffs;
        private FloatPackage[] packarr;
        private FloatPackage peak;
        private FixInt32Package pack;
        private FixInt32Package peakhold;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        public PeakRMSNoGainMono()
        {
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        // Deserialization does not run the parameterless constructor, so the coefficient table
        // must be assigned here as well or logcoeffs would be null.
        public PeakRMSNoGainMono(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        // Reports success without reserving anything, and ReturnResources correspondingly releases
        // nothing.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The pin created while PinCount is 1 gets DATA_NEWSEL, the data type Code looks for
            // before emitting the external-control assembly.
            if (base.PinCount == 1)
            {
                data = BasePin.PinData.DATA_NEWSEL;
            }
            return base.MakePin(dir, signal, data);
        }

        public override void SetParamFlags()
        {
            this.PackAllParams = true;
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (this.PackAllParams)
                {
                    this.logpack = new FloatArrayPackage(this, base.Dsp, base.Text + "logcoeffs", this.logcoeffs.Length);
                    this.logpack.FriendlyName = "Log Coeffs";
                    this.logpack.mode = 1;
                    this.logpack.address = 1;
                    this.logpack.DoubleValues = this.logcoeffs;
                    base.Dsp.Write(this.logpack);
                    this.PackAllParams = false;
                }
                // The table follows the five words after the coefficients, so it starts at offset
                // 10 and fills offsets 10 to 43.
                this.tabpack = new FloatArrayPackage(this, base.Dsp, base.Text + "tableValues", (int) this.TableSize);
                this.tabpack.FriendlyName = "Tablevalues";
                this.tabpack.mode = 1;
                this.tabpack.address = (uint) (this.logcoeffs.Length + 5);
                // Takes items 1 through 34 of rarr; since index 42 is read below, rarr needs at
                // least 43 items, and each must be a boxed double for these casts.
                this.tabpack.DoubleValues = (double[]) rarr.GetRange(1, (int) this.TableSize).ToArray(typeof(double));
                base.Dsp.Write(this.tabpack);
                this.packarr = new FloatPackage[2];
                // The 1E-06 keeps the division finite when FS is zero. Example: rarr[40] = 10 at
                // FS 48000 gives 10^(2.08e-5), about 1.000048, so the leak factor is about 4.8e-5;
                // Abs keeps it positive when rarr[40] is negative.
                double leakyFactor = 1.0 - Math.Pow(10.0, ((double) rarr[40]) / (10.0 * (base.FS + 1E-06)));
                leakyFactor = Math.Abs(leakyFactor);
                this.packarr[0] = new FloatPackage(this, base.Dsp, base.Text + "leaky", -1, "Leaky Factor");
                this.packarr[0].mode = 1;
                this.packarr[0].address = 0;
                this.packarr[0].DoubleValue = leakyFactor;
                // Example: rarr[42] = 4800 at FS 48000 gives a gamma of about 0.1.
                double gamma = ((double) rarr[0x2a]) / (base.FS + 1E-06);
                this.packarr[1] = new FloatPackage(this, base.Dsp, base.Text + "gamma", -1, "gamma");
                this.packarr[1].mode = 1;
                this.packarr[1].address = (ushort) (this.logcoeffs.Length + 1);
                this.packarr[1].DoubleValue = gamma;
                base.Dsp.Write(this.packarr);
                // Converts milliseconds to whole samples, truncating: rarr[41] = 10 at FS 48000
                // gives 480.
                int passValue = (int) ((base.FS * ((double) rarr[0x29])) / 1000.0);
                this.pack = new FixInt32Package(this, base.Dsp, base.Text + "RMSHoldDelay", 0x20, 0, -1, "RMSHoldDelay");
                this.pack.mode = 1;
                this.pack.address = (ushort) (this.logcoeffs.Length + 2);
                this.pack.DoubleValue = passValue;
                base.Dsp.Write(this.pack);
            }
            catch
            {
                // Any failure above, including a short rarr or a non-double item, surfaces only as
                // this exception, and the original error is not kept.
                throw new ArgumentOutOfRangeException("", "Error in Write of Parameters");
            }
        }

        public void SetPeakDecay(double dec)
        {
            // Divides by the sample rate in the same way as gamma: a dec of 480 at FS 48000 gives
            // 0.01, written to offset 8.
            double decay = dec / (base.FS + 1E-06);
            this.peak = new FloatPackage(this, base.Dsp, base.Text + "Decay", -1, "Peak Decay");
            this.peak.mode = 1;
            this.peak.address = (ushort) (this.logcoeffs.Length + 3);
            this.peak.DoubleValue = decay;
            base.Dsp.Write(this.peak);
        }

        public void SetPeakHold(double hold)
        {
            // Milliseconds to samples as for the RMS hold delay, but the value is not truncated
            // here; a hold of 5 at FS 48000 gives 240, written to offset 9.
            double passValue = (this.FS * hold) / 1000.0;
            this.peakhold = new FixInt32Package(this, base.Dsp, base.Text + "Hold", 0x20, 0, -1, "HoldTime in Samples");
            this.peakhold.mode = 1;
            this.peakhold.address = (ushort) (this.logcoeffs.Length + 4);
            this.peakhold.DoubleValue = passValue;
            base.Dsp.Write(this.peakhold);
        }

        private uint TableSize
        {
            get
            {
                return (uint) 0x22;
            }
        }

        public override long SizeState32Mem
        {
            get
            {
                return 5L;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0L;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                // 5 coefficients + 34 table values + 5 single words = 44, matching the highest
                // address written, 43.
                return ((this.logcoeffs.Length + this.TableSize) + 5L);
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                return 0L;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0L;
            }
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < base.PinCount; i++)
                {
                    // Each input pin of DATA_SIGMA type gets only an MT_ define and none of the
                    // detector declarations.
                    if (((BasePin) base.Pins[i]).Direction == BasePin.PinDirection.Input && ((BasePin) base.Pins[i]).Data == BasePin.PinData.DATA_SIGMA)
                    {
                        list.Add("#define MT_" + ((BasePin) base.Pins[i]).Name + " \r\n");
                    }
                    // The full declaration block is emitted once for each DATA_NEWSEL input, so
                    // with no such pin the output holds only MT_ defines.
                    if (((BasePin) base.Pins[i]).Direction != BasePin.PinDirection.Input || ((BasePin) base.Pins[i]).Data != BasePin.PinData.DATA_NEWSEL)
                    {
                        continue;
                    }
                    list.Add("#define EXTERN_" + ((BasePin) base.Pins[i]).Name + " \r\n");
                    list.Add(".VAR _pear[3]= Peakvalue , HoldCounter,HoldDelay;");
                    list.Add(".VAR _pear_data[3]= 0,0,0;");
                    // The array size is taken from logcoeffs.Length, matching the number of
                    // coefficients ReceiveData writes.
                    list.Add(".var _cooef[" + this.logcoeffs.Length + "] = ^" + base.Text + "RegisterNumbers_logcoeffs;");
                    list.Add("\r\n");
                    list.Add(".SECTION/DATA data265;");
                    list.Add(".global ^" + base.Text + "RegisterNumbers_logcoeffs;");
                    list.Add("^" + base.Text + "RegisterNumbers_logcoeffs:");
                    list.Add("#include raldaren_divides42.h\r\n");
                    list.Add("#include raldaren_power_of_2.h\r\n");
                    list.Add("#include raldaren_log_of_2.h\r\n");
                    list.Add("#include raldaren_antilog_of_2.h\r\n");
                    list.Add("#include raldaren_get_exp.h\r\n");
                    list.Add("#include raldaren_get_mantissa.h\r\n");
                    list.Add("#include raldaren_ilogn.h\r\n\r\n");
                    list.Add("#define RALDAREN_FIXED_POINT_DIVISION\r\n");
                    list.Add("#define noOverflow 5053.16\r\n");
                    // NUMTAPS comes from TableSize, so it matches the 34 table values written to
                    // parameter memory.
                    list.Add("#define NUMTAPS " + this.TableSize + "\r\n");
                    list.Add("#define SECOND 1000.0\r\n");
                    list.Add("#define MULTIPLIER (25.3\r\n");
                    list.Add("#define BIAS       (4.188\r\n");
                    list.Add("#define AMPTODBMULTIPLIER (32/log2(10))\r\n");
                    list.Add("#include \"powCoreExt.h\" \r\n");
                }
                return list;
            }
        }
    }
}
