/*
 * Builds a stereo RMS detector block whose level is taken from a third control input rather than
 * from the audio. MakePin marks that third pin as Linear, and the Code property then uses the
 * Linear and Audio markings to decide which fragment lines each input gets. It emits the shared
 * declarations once per Linear input first, then a short block for each Audio input. ReceiveData
 * writes the same release coefficient, log coefficients and table, using the same addresses as the
 * block without the control input. SetParamFlags must run before ReceiveData for the log
 * coefficients to be sent.
 */
namespace SharcPubLib
{
    using RALDARENCtrls;
    using Analog.BaseLib;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using System;
    using System.Collections;
    using System.Runtime;
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [Serializable, AlgFriendlyName("RMS Stereo Ext Input (No Post Gain, Hold, Decay)"), PinsAttribute(3, 2), TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.Ext Detector Input"), PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input", "RMS Control Input" }, new string[] { "Ch1 Output", "Ch2 Output" })]
    public class RMSNoGainHldDcyExtIPStereo : BaseSharcAlgorithm, ICompressorNoHoldNoDecayNoPost, ISharcDSP, ISharc46xDSP
    {
        // False after construction, set by SetParamFlags, and cleared after the next ReceiveData
        // writes the log coefficients.
        private bool PackAllParams;
        // Its length of 5 sets the Log_coeffs package size, the count printed into RMS_ex and the
        // table start address 6.
        private double[] logcoeffs;
        private FloatPackage pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyExtIPStereo()
        {
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyExtIPStereo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The deserialization constructor does not chain to the default one, so the same
            // values are repeated here and must be kept equal to the ones above.
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Reports success without taking anything, so ReturnResources is empty.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // When PinCount is 2 at the time of the call, the pin being made is marked Linear
            // whatever data kind was asked for. Code depends on this Linear marking to tell the
            // control input apart from the two audio inputs.
            if (base.PinCount == 2)
            {
                data = BasePin.PinData.Linear;
            }
            return base.MakePin(dir, signal, data);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            this.PackAllParams = true;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // rarr[34] is scaled by 10·FS and used as a power of ten; for example, 0 gives 1 -
                // 1 = 0. The 1E-06 keeps the divisor nonzero at FS 0.
                double releaseCoeff = 1.0 - Math.Pow(10.0, ((double)rarr[0x22]) / (10.0 * (base.FS + 1E-06)));
                releaseCoeff = Math.Abs(releaseCoeff);
                // Address 0 holds the release coefficient, which is rewritten on every call.
                this.pack = new FloatPackage(this, base.Dsp, base.Text + "c_ReleaseCoefficient", -1, "Release Coefficient") {
                    mode = 1,
                    address = 0
                };
                this.pack.DoubleValue = releaseCoeff;
                base.Dsp.Write(this.pack);
                if (this.PackAllParams)
                {
                    // The log coefficients occupy addresses 1 to 5 and are sent only while
                    // PackAllParams is set.
                    this.logpack = new FloatArrayPackage(this, base.Dsp, base.Text + "Log_coeffs", this.logcoeffs.Length) {
                        FriendlyName = "Logarithm Coefficients",
                        mode = 1,
                        address = 1
                    };
                    this.logpack.DoubleValues = this.logcoeffs;
                    base.Dsp.Write(this.logpack);
                    this.PackAllParams = false;
                }
                // Takes rarr[1] to rarr[34], so at least 35 boxed doubles are needed.
                double[] destinationArray = (double[]) rarr.GetRange(1, (int)this.TableSize).ToArray(typeof(double));
                // The last table slot is rarr[34], the same value read as the release time; it is
                // sent as 0.0.
                destinationArray[(int)(this.TableSize - 1)] = 0.0;
                // The table fills addresses 6 to 39, after the release coefficient and the five
                // log coefficients.
                this.tabpack = new FloatArrayPackage(this, base.Dsp, base.Text + "C_RMS_Table_RGdB", (int)this.TableSize) {
                    FriendlyName = "RMS Table Values",
                    mode = 1,
                    address = (uint)(this.logcoeffs.Length + 1)
                };
                this.tabpack.DoubleValues = destinationArray;
                base.Dsp.Write(this.tabpack);
            }
            catch
            {
                // Any failure in the steps above, such as too few entries or a wrong type, becomes
                // this exception with the release-time message.
                throw new ArgumentOutOfRangeException("", "Error converting release duration to exponential coefficient.");
            }
        }

        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < base.PinCount; i++)
                {
                    // Only Linear inputs pass this test, which in practice means the control pin
                    // marked by MakePin. The shared declarations are therefore emitted once,
                    // before any audio-input lines.
                    if ((((BasePin) base.Pins[i]).Direction == BasePin.PinDirection.Input) && (((BasePin) base.Pins[i]).Data == BasePin.PinData.Linear))
                    {
                        // The control pin is bound to c_RMS_param_buff_in; output pins never get a
                        // delegate line in this class.
                        string[] strArray1 = new string[] { "pm ReplaceDelegate ", ((BasePin) base.Pins[i]).Name, " c_RMS_param_buff_in" };
                        string item = string.Concat(strArray1);
                        list.Add(item);
                        list.Add("pm FloatWord program");
                        list.Add("pm FloatWord Arraytable");
                        list.Add("#define NUM_STAGES 5");
                        list.Add("[Fixed point]");
                        list.Add("1.0, 2.0, 4.0, 8.0, 16.0");
                        list.Add("[Floating point]");
                        list.Add("1.0f, 2.0f, 4.0f, 8.0f, 16.0f");
                        list.Add("[Gains]");
                        list.Add("1.0f, -1.0f, 1.0f");
                        // With Text "A", this yields "...={0.0, 0.0, 5, 0.0, 0.0,
                        // ALog_coeffs[0]};".
                        string[] strArray3B = new string[] { "pm RMS_loop_LTIoffset float RMS_ex[NUM_STAGES][6]={0.0, 0.0, ", this.logcoeffs.Length.ToString(), ", 0.0, 0.0, ", base.Text, "Log_coeffs[0]};"};
                        list.Add(string.Concat(strArray3B));
                        list.Add("[Delays]");
                        // This must equal the name ReceiveData gives logpack, so that the written
                        // coefficients reach this symbol.
                        list.Add(base.Text + "Log_coeffs");
                        list.Add("0.0f, 0.0f, 0.0f");
                        list.Add("[Log_coeffs]");
                        list.Add("pm RMS_loop_LTIparam float RMS_fw[NUM_STAGES][1] = {");
                        list.Add("Log_coeffs[1]");
                        list.Add("Log_coeffs[2]");
                        list.Add("Log_coeffs[3]");
                        list.Add("Log_coeffs[4]");
                        list.Add("};");
                        list.Add("pm float idb;");
                        list.Add("[Floating point]");
                        list.Add("float RMS_ex_taps[NUM_STAGES * 2]; float RMS_ex_del[24]; float RMS_fw_taps[NUM_STAGES];");
                        list.Add("[Originals]");
                        list.Add("extern void RMS_loop_LTI(int ntimes);");
                        list.Add("extern void RMS_log( int ntimes, float gainscaled, float *dbTable );");
                        // TableSize gives "Tablergdb[34] = {", which matches the 34-entry table
                        // package.
                        list.Add("dm RMS_log_buff_in float RMS_xbuff[3]; dm RMS_log_buff_out float RMS_ybuff[NUM_STAGES]; pm RMS_Temp_Ptrs Extwords; pm RMS_log_form float Tablergdb[" + this.TableSize.ToString() + "] = {");
                        list.Add("#undef NUM_STAGES");
                        list.Add("pm FLOW_loop_LTIoffset float RMS_ex[NUM_STAGES][6]={");
                        list.Add("pm FLOW_loop_LTIparam float RMS_fw[NUM_STAGES][1] = {");
                        list.Add("};");
                    }
                }
                for (int j = 0; j < base.PinCount; j++)
                {
                    // This second pass runs after all Linear pins are handled, and emits one block
                    // for each Audio input, here the two channel inputs.
                    if ((((BasePin) base.Pins[j]).Direction == BasePin.PinDirection.Input) && (((BasePin) base.Pins[j]).Data == BasePin.PinData.Audio))
                    {
                        string[] strArray3 = new string[] { "pm ReplaceDelegate ", ((BasePin) base.Pins[j]).Name, " RMS_buff_in" };
                        string item = string.Concat(strArray3);
                        list.Add(item);
                        list.Add("float RMS_ex_taps[NUM_STAGES * 2]; float RMS_ex_del[24]; float RMS_fw_taps[NUM_STAGES];");
                        list.Add("pm FlowWord feedback");
                    }
                }
                return list;
            }
        }


        private uint TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 34 table entries; 34 is also the rarr index of the release value.
                return 0x22;
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
        }

        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 5 + 34 + 1 = 40 parameter words, covering addresses 0 to 39.
                return (long) ((this.logcoeffs.Length + this.TableSize) + 1);
            }
        }

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One 32-bit state word, where the block without the control input reserves two.
                return 1L;
            }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
        }


    }
}
