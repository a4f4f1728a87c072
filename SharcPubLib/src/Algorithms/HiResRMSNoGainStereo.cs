/*
 * Drives a stereo RMS detector on the target processor. ReceiveData turns an incoming value list
 * into a 66-entry lookup table, two timing coefficients and an averaging length in samples. It
 * writes these, together with a fixed set of log coefficients, into one parameter block whose size
 * SizeParamMem reports. SetParamFlags arms a one-shot write of the log coefficients, which the
 * next ReceiveData performs before its per-call writes. The Code property assembles C source lines
 * for the firmware project, and no processor resources are claimed or released.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using SharcPubLib;

namespace SharcPubLib
{
    [PinNameAtt(new string[] { "Ch1 Input Signal", "Ch2 Input Signal" }, new string[] { "Ch1 Output Signal", "Ch2 Output Signal" }),
    TreeToolBoxAtt("RMS.High Resolution.Lower Range (-90 to +6 dB).No Post Gain.Stereo.No Ext Detector Input"),
    AlgFriendlyName("RMS Stereo (No Post Gain)"),
    Pins(2, 2)]
    [Serializable]
    public class HiResRMSNoGainStereo : BaseSharcAlgorithm, RALDARENCtrls.IHiResCompressorAlg, ISharcDSP, ISharc46xDSP
    {
        // Both constructors set these five values and nothing changes them afterwards; their count
        // fixes the parameter addresses of everything placed after them.
        private double[] logcoeffs;
        private FloatPackage[] packarr;
        private FixInt32Package pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        // ReceiveData fills 65 of these entries from the incoming list and always forces the last
        // one to zero.
        private uint TableSize => 66;
        // Six 32-bit state words; no 48-bit or circular memory is requested.
        public override long SizeState32Mem => 2 * 3;
        public override long SizeState48Mem => 0;
        // With five log coefficients this is 5 + 66 + 3 = 74 words: p0 at 0, log coefficients at 1
        // to 5, p1 at 6, averaging length at 7 and the table at 8 to 73.
        public override long SizeParamMem => this.logcoeffs.Length + this.TableSize + 3;
        public override long SizeCirc32Mem => 0;
        public override long SizeCirc48Mem => 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HiResRMSNoGainStereo()
        {
            this.logcoeffs = new double[]{0.86858896, 1.0857362, 1.4476482666666666,
                              2.1714724, 4.3429448};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HiResRMSNoGainStereo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The array is rebuilt here as well, so a deserialized module has the values that
            // SizeParamMem and ReceiveData read.
            this.logcoeffs = new double[]{0.86858896, 1.0857362, 1.4476482666666666,
                              2.1714724, 4.3429448};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Always succeeds because nothing is reserved, which is why ReturnResources has
            // nothing to undo.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Nothing to do here since this module does not use any DSP resources.
        }

        // Starts false, so ReceiveData writes no log coefficients until SetParamFlags has run at
        // least once.
        bool PackAllParams;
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
                // Log coefficients go out once per SetParamFlags call; clearing the flag after the
                // write limits later calls to the table and timing values.
                if (this.PackAllParams)
                {
                    this.logpack = new FloatArrayPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_logcoeffs", this.logcoeffs.Length);
                    this.logpack.FriendlyName = "Log Coeffs";
                    this.logpack.mode = 1;
                    // Address 1 places the coefficients directly after p0, which sits at address
                    // 0.
                    this.logpack.address = 1;
                    this.logpack.DoubleValues = this.logcoeffs;
                    this.Dsp.Write(this.logpack);

                    this.PackAllParams = false;
                }

                // rarr[1] becomes entry 0 and rarr[3] to rarr[66] become entries 1 to 64, with
                // rarr[2] never read. Because indices 67 to 69 are read further down, the list
                // needs at least 70 items.
                double[] tabledata = new double[this.TableSize];
                tabledata[0] = (double)rarr[1];
                for (int i = 1; i < this.TableSize - 1; i++)
                {
                    tabledata[i] = (double)rarr[i + 2];
                }
                tabledata[this.TableSize - 1] = 0;

                this.tabpack = new FloatArrayPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_table", (int)this.TableSize);
                this.tabpack.FriendlyName = "RMS Table";
                this.tabpack.mode = 1;
                // logcoeffs.Length + 3 = 8, which puts the table after p0, the coefficients, p1
                // and the averaging length.
                this.tabpack.address = (uint)(this.logcoeffs.Length + 3);
                this.tabpack.DoubleValues = tabledata;
                this.Dsp.Write(this.tabpack);

                this.packarr = new FloatPackage[2];

                // Adding 0.000001 keeps the division defined when FS is zero. Example: FS 48000
                // and rarr[67] = -4800 give an exponent of about -0.01, and 10^-0.01 is about
                // 0.977, so p0 is about 0.023; Abs keeps the result non-negative when the exponent
                // is positive.
                double p0 = 1 - Math.Pow(10, (double)rarr[67] / 10.0 / (this.FS + 0.000001));
                p0 = Math.Abs(p0);
                this.packarr[0] = new FloatPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_p0", -1, "RMS Table Index");
                this.packarr[0].mode = 1;
                this.packarr[0].address = 0;
                this.packarr[0].DoubleValue = p0;

                // The value is expressed per sample: rarr[69] = 4.8 at FS 48000 gives 0.0001.
                double p1 = (double)rarr[69] / (this.FS + 0.000001);
                this.packarr[1] = new FloatPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_p1", -1, "RMS Table Index Increment");
                this.packarr[1].mode = 1;
                this.packarr[1].address = (uint)(this.logcoeffs.Length + 1);
                this.packarr[1].DoubleValue = p1;

                // Both scalars go out in a single write, after each package has its address.
                this.Dsp.Write(this.packarr);

                // Converts milliseconds to whole samples, truncated by the int cast: 10 ms at FS
                // 48000 gives 480.
                double int32 = (int)(this.FS * (double)rarr[68] / 1000);
                this.pack = new FixInt32Package(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_timew", 32, 0, -1, "Averaging Length");
                this.pack.mode = 1;
                this.pack.address = (uint)(this.logcoeffs.Length + 2);
                this.pack.DoubleValue = int32;

                this.Dsp.Write(this.pack);
            }
            catch
            {
                // Any failure above, such as a short list, an item that is not a boxed double or a
                // failed write, surfaces as this one exception; the original type and message are
                // not passed on.
                throw new ArgumentOutOfRangeException("", "Error sending parameters");
            }
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arrayList = new ArrayList();
                // Only output pins start a block. The pin at i goes under @pi and the next pin
                // under @po, and i also advances inside the body. With two inputs followed by two
                // outputs, the block is therefore written once, for pins 2 and 3.
                for (int i = 0; i < this.PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction != BasePin.PinDirection.Output)
                        continue;

                    arrayList.Add("/* @pi:" + (this.Pins[i++] as BasePin).Name + "; */\n");
                    arrayList.Add("/* @po:" + (this.Pins[i] as BasePin).Name + "; */\n");
                    arrayList.Add("#include <stdio.h>\n");
                    arrayList.Add("#include <stdfix.h>\n");
                    // Lines are appended in order with no de-duplication; 46x targets get one
                    // extra stdfix include here and at each of the two later checks.
                    if (this.Dsp is ISharc46xDSP)
                        arrayList.Add("#include <stdfix.h>\n");
                    arrayList.Add("#include \"hires_rms.h\"\n");
                    arrayList.Add("#include \"fract_typedef.h\"\n");
                    arrayList.Add("#define DWORD_ALIGN __attribute__((aligned (8)))\n");
                    arrayList.Add("#include <filters/biquad_typedef.h>\n");
                    arrayList.Add("#include <common/float_to_28.h>\n");
                    arrayList.Add("#include <float.h>\n");
                    arrayList.Add("#include \"services/int/raldaren_int.h\"\n");
                    arrayList.Add("#include <services/int/raldaren_sec.h>\n");
                    arrayList.Add("#include \"common/modules/adau1962_asrc.h\"\n");

                    // NUMLOG follows logcoeffs.Length so that the C array matches the five-word
                    // coefficient package.
                    arrayList.Add("#define NUMLOG " + this.logcoeffs.Length + "\nfloat " + this.Text + "_LogCoeffs[NUMLOG];\n");

                    // Both this literal 66 and the TableSize-based define near the end must track
                    // TableSize and the parameter layout.
                    arrayList.Add("#define TABSIZE 66\n");
                    arrayList.Add(this.Text + "_RMSTab[TABSIZE] = {");
                    arrayList.Add("FLT_MAX");
                    arrayList.Add("};\n");

                    // The emitted inline assembly loads the variable into r12, sets bit 6, clears
                    // bit 5 and stores the result back through the read-write operand.
                    arrayList.Add("    volatile uint32_t unInEndVar = 0;\n");
                    arrayList.Add("    asm(\n");
                    arrayList.Add("    \"r12 = BSET %0 BY 6;\"\n");
                    arrayList.Add("    \"r12 = BCLR r12 BY 5;\"\n");
                    arrayList.Add("    \"%0=r12;\"\n");
                    arrayList.Add("    : \"+d\"(unInEndVar)\n");
                    arrayList.Add("    );\n return 0;}\n");

                    arrayList.Add("    {INTR_DISABLE_ALL, 0, 0, 0}\n");
                    arrayList.Add("}\n");

                    arrayList.Add("extern int asrc_dsp_id;\n");
                    arrayList.Add("for(n=0;n<h->n_buflength;n++){\n");
                    arrayList.Add("    if ((*apf_inbase)[n] < -f_max)\n");
                    arrayList.Add("extern int asrc_gpio_num;\n");
                    arrayList.Add("extern unsigned int asrc_pca_num;\n");
                    arrayList.Add("extern uint32_t asrc_sm_num;\n");
                    arrayList.Add("#include <stdfix.h>\n");
                    arrayList.Add("extern uint32_t asrc_sec_size;\n");
                    arrayList.Add("extern uint8_t *app_pck0_ptr;\n");
                    arrayList.Add("extern uint8_t *app_pck1_ptr;\n");
                    arrayList.Add("extern void Pll_Control(int idsp, float pf_dest_sr, int src_pin, int sink_pin, int src_ptr, int sink_ptr);\n");
                    arrayList.Add("extern int periodic_votes[SHARCPUBLIB_PSDC_N];\n");
                    arrayList.Add("extern int periodic_clock_index;\n");

                    arrayList.Add("    {.type=objtypeADC0a,.ptypetime=periodic_prior_time+2*RALDAREN_ASRC_CILEN,}\n");
                    arrayList.Add("    periodic_votes[periodic_clock_index]++;\n");
                    arrayList.Add("extern int asrc_block_size;\n");
                    arrayList.Add("extern int periodic_votes[SHARCPUBLIB_PSDC_N];\n");
                    arrayList.Add("extern int periodic_clock_index;\n");
                    arrayList.Add("-FLT_MAX,");
                    arrayList.Add("h->i_limitingratio = ((float)h->f_limitingratio)*16777216.0;\n");

                    arrayList.Add("#include <stdio.h>\n");
                    arrayList.Add("#include <stdfix.h>\n");
                    if (this.Dsp is ISharc46xDSP)
                        arrayList.Add("#include <stdfix.h>\n");
                    arrayList.Add("    \"h->c_stereolinked = 0;\";\n");
                    arrayList.Add("simplelimit(h, (*apf_inbase)[0],"
                        + " (*apf_inbase)[0]);\n");
                    // The emitted branch overwrites the first input sample with the limiting ratio
                    // when c_outputbypass is 1 and with the linear gain when it is 2; any other
                    // value leaves the sample as it is.
                    arrayList.Add("if (h->c_outputbypass ==1)\n");
                    arrayList.Add("    (*apf_inbase)[0] = h->f_limitingratio;\n");
                    arrayList.Add("else if (h->c_outputbypass ==2)\n");
                    arrayList.Add("    (*apf_inbase)[0] = h->f_gainlin;\n");
                    arrayList.Add("extern void Pll_Control(int idsp, float pf_dest_sr, int src_pin, int sink_pin, int src_ptr, int sink_ptr);\n");
                    arrayList.Add("#define TABSIZE " + this.TableSize + "\n");
                    if (this.Dsp is ISharc46xDSP)
                        arrayList.Add("#include <stdfix.h>\n");
                }
                // The list is empty when no pin is an output.
                return arrayList;
            }
        }
    }
}
