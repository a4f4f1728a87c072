/*
 * Builds a stereo RMS detector block with two inputs and two outputs, and its two jobs share one
 * memory layout. The Code property walks the pins and, for each input, emits a fixed run of
 * code-fragment lines whose parameter symbols carry the block's Text as a prefix. ReceiveData
 * turns an incoming ArrayList into parameter writes: a release coefficient, the log coefficients
 * and a table. Both sides read the same logcoeffs array and TableSize, so the declared sizes, the
 * written package lengths and SizeParamMem stay in step. SetParamFlags must run before ReceiveData
 * for the log coefficients to be sent at all.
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
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// Code relies on the pin order in Pins, because it pairs each input pin with the pin that
    /// follows it.
    /// </summary>
    [Serializable, AlgFriendlyName("RMS Stereo (No Post Gain, Hold, Decay)"), PinsAttribute(2, 2), TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.No Ext Detector Input"), PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input" }, new string[] { "Ch1 Output", "Ch2 Output" })]
    public class RMSNoGainHldDcyStereo : BaseSharcAlgorithm, ICompressorNoHoldNoDecayNoPost, ISharcDSP, ISharc46xDSP
    {
        // False after construction, set by SetParamFlags, and cleared once ReceiveData has written
        // the log coefficients, so they go out once per SetParamFlags call rather than on every
        // data update.
        private bool PackAllParams;
        // Its length (5) sets the Log_coeffs package size, the count printed into the RMS_ex
        // declaration and the table's start address (5 + 1 = 6).
        private double[] logcoeffs;
        // These packages are rebuilt on every ReceiveData call; the fields only hold the ones
        // written last.
        private FloatPackage pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyStereo()
        {
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyStereo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The deserialization constructor does not chain to the default one, so the
            // coefficients are set again here, and a change to them must be made in both places.
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < base.PinCount; i++)
                {
                    if (((BasePin) base.Pins[i]).Direction == BasePin.PinDirection.Input)
                    {
                        // The inner i++ takes the name of the pin after the input for the output
                        // buffer and steps past it, so the outer loop never tests that pin as an
                        // input.
                        string[] strArray1 = new string[] { "pm ReplaceDelegate ", ((BasePin) base.Pins[i++]).Name, " RMS_buff_in" };
                        string item = string.Concat(strArray1);
                        list.Add(item);
                        string[] strArray2 = new string[] { "pm ReplaceDelegate ", ((BasePin) base.Pins[i]).Name, " RMS_buff_out" };
                        item = string.Concat(strArray2);
                        list.Add(item);
                        list.Add("pm FloatWord Arraystate");
                        list.Add("pm Generic Arraystate");
                        // The test is on the attached Dsp, not on this class, which always
                        // implements ISharc46xDSP itself; only such a Dsp gets the extra state
                        // line.
                        if (base.Dsp is ISharc46xDSP)
                        {
                            list.Add("pm Generic Arraystate");
                        }
                        list.Add("pm FloatWord program");
                        list.Add("pm FloatWord Arraytable");
                        list.Add("#define NUM_STAGES 5");
                        list.Add("[Fixed point]");
                        list.Add("1.0, 2.0, 4.0, 8.0, 16.0");
                        list.Add("[Floating point]");
                        list.Add("1.0f, 2.0f, 4.0f, 8.0f, 16.0f");
                        list.Add("[Gains]");
                        list.Add("1.0f, -1.0f, 1.0f");
                        // With Text "A", this gives "...={0.0, 0.0, 5, 0.0, 0.0,
                        // ALog_coeffs[0]};", where 5 is the coefficient count.
                        string[] strArray3 = new string[] { "pm RMS_loop_LTIoffset float RMS_ex[NUM_STAGES][6]={0.0, 0.0, ", this.logcoeffs.Length.ToString(), ", 0.0, 0.0, ", base.Text, "Log_coeffs[0]};"};
                        list.Add(string.Concat(strArray3));
                        list.Add("[Delays]");
                        // This symbol name must match the name ReceiveData gives logpack,
                        // base.Text + "Log_coeffs", so that the written values land on the emitted
                        // declaration.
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
                        list.Add("#undef NUM_STAGES");
                        list.Add("#define NUM_STAGES 5");
                        if (base.Dsp is ISharc46xDSP)
                        {
                            list.Add("pm Generic Arraystate");
                        }
                        list.Add("Log_coeffs");
                        list.Add("pm FLOW_loop_LTIoffset float RMS_ex[NUM_STAGES][6]={");
                        list.Add("1.0F, 2.0F, 4.0F, 8.0F, 16.0F");
                        list.Add("1.0F, -1.0F, 1.0F");
                        list.Add("0.0F, 0.0F, 0.0F");
                        list.Add("pm FLOW_loop_LTIparam float RMS_fw[NUM_STAGES][1] = {");
                        list.Add("Log_coeffs[1]");
                        list.Add("pm FloatWord Arraystate");
                        list.Add("pm Generic Arraystate");
                        if (base.Dsp is ISharc46xDSP)
                        {
                            list.Add("pm Generic Arraystate");
                        }
                        list.Add("Log_coeffs[2]");
                        list.Add("Log_coeffs[3]");
                        list.Add("Log_coeffs[4]");
                        list.Add("};");
                        list.Add("float RMS_ex_taps[NUM_STAGES * 2]; float RMS_ex_del[24]; float RMS_fw_taps[NUM_STAGES];");
                        list.Add("pm float idb;");
                        list.Add("extern void RMS_loop_LTI(int ntimes);");
                        // TableSize is printed into the declaration, giving "Tablergdb[34] = {",
                        // the same length as the table package written in ReceiveData.
                        list.Add("dm RMS_log_buff_in float RMS_xbuff[3]; dm RMS_log_buff_out float RMS_ybuff[NUM_STAGES]; pm RMS_Temp_Ptrs Extwords; pm RMS_log_form float Tablergdb[" + this.TableSize.ToString() + "] = {");
                        if (base.Dsp is ISharc46xDSP)
                        {
                            list.Add("pm Generic Arraystate");
                        }
                    }
                }
                return list;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Reports success without taking anything, so ReturnResources has nothing to give
            // back.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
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
                // rarr[34] is scaled by 10·FS and used as a power of ten; for example, a value of
                // 0 gives 10^0 = 1 and a coefficient of 0. The 1E-06 keeps the divisor nonzero
                // when FS is 0.
                double releaseCoeff = 1.0 - Math.Pow(10.0, ((double)rarr[0x22]) / (10.0 * (base.FS + 1E-06)));
                releaseCoeff = Math.Abs(releaseCoeff);
                // The release coefficient sits at parameter address 0 and is written on every
                // call.
                this.pack = new FloatPackage(this, base.Dsp, base.Text + "c_ReleaseCoefficient", -1, "Release Coefficient") {
                    mode = 1,
                    address = 0
                };
                this.pack.DoubleValue = releaseCoeff;
                base.Dsp.Write(this.pack);
                if (this.PackAllParams)
                {
                    // The five log coefficients fill addresses 1 to 5, right after the release
                    // coefficient.
                    this.logpack = new FloatArrayPackage(this, base.Dsp, base.Text + "Log_coeffs", this.logcoeffs.Length) {
                        FriendlyName = "Logarithm Coefficients",
                        mode = 1,
                        address = 1
                    };
                    this.logpack.DoubleValues = this.logcoeffs;
                    base.Dsp.Write(this.logpack);
                    this.PackAllParams = false;
                }
                // Copies rarr[1] through rarr[34], so rarr needs at least 35 entries, and every
                // entry must be a boxed double, or the cast fails.
                double[] destinationArray = (double[]) rarr.GetRange(1, (int)this.TableSize).ToArray(typeof(double));
                // Index 33 of the copy is rarr[34], the same value used for the release time
                // above; it is sent as 0.0 instead.
                destinationArray[(int)(this.TableSize - 1)] = 0.0;
                // The table starts at address 5 + 1 = 6 and fills addresses 6 to 39.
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
                // Any failure above, such as a short list or a non-double entry, is rethrown as
                // this exception with the release-time message, and the original exception is
                // dropped.
                throw new ArgumentOutOfRangeException("", "Error converting release duration to exponential coefficient.");
            }
        }


        private uint TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 0x22 is 34 entries; the same number is also the rarr index that ReceiveData
                // reads for the release value.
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
                // 5 log coefficients + 34 table entries + 1 release coefficient = 40 words,
                // matching addresses 0 to 39.
                return (long) ((this.logcoeffs.Length + this.TableSize) + 1);
            }
        }

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Two 32-bit state words are reserved here.
                return 2L;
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
