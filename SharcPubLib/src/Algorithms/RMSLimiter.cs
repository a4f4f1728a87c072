/*
 * Drives a single-channel RMS limiter. ReceiveData recognizes one of three property names in the
 * incoming list and writes the matching value to one of three parameter words at addresses 0, 1
 * and 2. MakePin forces constant data on pins created while two or three pins exist. The Code
 * property emits the limiter's C processing block once per output pin, and no processor resources
 * are reserved.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;
using SharcPubLib;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    [AlgFriendlyName("RMS Limiter"), Pins(1, 3), PinNameAtt(new string[] { "Input Signal" }, 
        new string[] { "Output Signal", "Limiter Active/Inactive", "Limiting Ratio" }), TreeToolBoxAtt("RMS")]
    [Serializable]
    public class RMSLimiter : BaseSharcAlgorithm, RALDARENCtrls.IlimiterAlg, ISharcDSP, ISharc46xDSP
    {
        // Two 32-bit state words; the three parameter words cover addresses 0 to 2, the only ones
        // ReceiveData writes.
        public override long SizeState32Mem => 2;
        public override long SizeState48Mem => 0;
        public override long SizeParamMem => 3;
        public override long SizeCirc32Mem => 0;
        public override long SizeCirc48Mem => 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSLimiter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSLimiter(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Always succeeds because nothing is reserved, so ReturnResources has nothing to undo.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Nothing to do here since this module does not use any DSP resources.
        }

        // Each ReceiveData call reuses this field, so only the most recently written package is
        // kept.
        private FloatPackage package;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The caller's requested data kind is replaced by CONSTANT when PinCount is 2 or 3; at
            // any other count it passes through unchanged.
            if ((this.PinCount == 2) || (this.PinCount == 3))
            {
                data = BasePin.PinData.CONSTANT;
            }
            return base.MakePin(dir, signal, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // rarr[0] names the property and rarr[1] holds its value. The suffix selects
                // exactly one write, and an unrecognized suffix writes nothing.
                string property = rarr[0].ToString();
                if (property.EndsWith(".attacktimemsint"))
                {
                    double attack = (double)rarr[1];
                    // Stored as a magnitude, so a negative attack value reaches address 0 as
                    // positive.
                    attack = Math.Abs(attack);
                    this.package = new FloatPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_p0", -1, "RMS Table Index");
                    this.package.mode = 1;
                    this.package.address = 0;
                    this.package.DoubleValue = attack;
                    this.Dsp.Write(this.package);
                }
                else if (property.EndsWith(".thresholddB"))
                {
                    // Example: rarr[1] = -1 gives an exponent of -0.1, so about 0.794 goes to
                    // address 1.
                    double thresh = Math.Pow(10, (double)rarr[1] / 10);
                    this.package = new FloatPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSNoGainStereo_p1", -1, "RMS Table Index Increment");
                    this.package.mode = 1;
                    this.package.address = 1;
                    this.package.DoubleValue = thresh;
                    this.Dsp.Write(this.package);
                }
                else if (property.EndsWith(".avetimedbfsint"))
                {
                    // The value is sent to address 2 without any conversion.
                    double timectsave = (double)rarr[1];
                    this.package = new FloatPackage(this, this.Dsp, this.Text + ".SharcModules_HiResRMSLimiter_timectsave", -1, "ContSave Update Time (s)");
                    this.package.mode = 1;
                    this.package.address = 2;
                    this.package.DoubleValue = timectsave;
                    this.Dsp.Write(this.package);
                }
            }
            catch
            {
                // Any failure, including a missing list item or a value that is not a boxed
                // double, is reported as this single exception.
                throw new ArgumentOutOfRangeException("", "Error sending parameters");
            }
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arrayList = new ArrayList();
                // Every output pin gets its own copy of the block, each headed by that pin's name,
                // so the three outputs declared in Pins(1, 3) yield three copies.
                for (int i = 0; i < this.PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction != BasePin.PinDirection.Output)
                        continue;

                    arrayList.Add("/* @pi:" + (this.Pins[i] as BasePin).Name + "; */\n");
                    arrayList.Add("#include \"hires_rms.h\"\n");
                    arrayList.Add("#include \"fract_typedef.h\"\n");
                    arrayList.Add("#define DWORD_ALIGN __attribute__((aligned (8)))\n");
                    arrayList.Add("#define GAINHISTSIZE 8\n");

                    arrayList.Add("int n;\n");
                    arrayList.Add("float f_dest;\n");
                    arrayList.Add("float f_max = FLT_MIN;\n");
                    // The emitted loop finds the largest sample magnitude in the buffer, starting
                    // from FLT_MIN and checking both signs.
                    arrayList.Add("for(n=0;n<h->n_buflength;n++){\n");
                    arrayList.Add("    if ((*apf_inbase)[n] < -f_max)\n");
                    arrayList.Add("        f_max = -(*apf_inbase)[n];\n");
                    arrayList.Add("    if ((*apf_inbase)[n] > f_max)\n");
                    arrayList.Add("        f_max = (*apf_inbase)[n];\n");
                    arrayList.Add("  }\n");

                    // The gain stays at 1 while the threshold exceeds the peak; otherwise it is
                    // threshold divided by peak, so threshold 0.5 and peak 2 give 0.25.
                    arrayList.Add("f_dest = (h->f_threshold > f_max ? "
                        + "1 : h->f_threshold/f_max);\n");
                    // The gain is multiplied by 16777216 and stored in an eight-slot ring, whose
                    // index n_count wraps to 0 on reaching GAINHISTSIZE.
                    arrayList.Add("h->i_gainhistory[h->n_count] = f_dest*16777216;\n");
                    arrayList.Add("h->n_count++;\n");
                    arrayList.Add("if (h->n_count>=GAINHISTSIZE)\nh->n_count=0;\n");
                    arrayList.Add("f_dest = 0;\n");
                    arrayList.Add("for (n=0;n<GAINHISTSIZE;n++){\n");
                    arrayList.Add("    f_dest += h->i_gainhistory[n];\n");
                    arrayList.Add("if (++h->n_count>=GAINHISTSIZE)\nh->n_count=0;\n");
                    arrayList.Add("f_dest /= GAINHISTSIZE;\n");
                    arrayList.Add("f_dest /= 16777216;\n");

                    // The emitted table entry is the reciprocal of f_atk multiplied by 16777216
                    // when f_atk exceeds n_filterlowerbound; otherwise it is the lower bound
                    // itself.
                    arrayList.Add("h->i_dobj_table[dobj_IIR_RATIO_H] = (h->f_atk>h->n_filterlowerbound) ? (int)((float)((1.0/h->f_atk)*16777216.0))" +
                        " : h->n_filterlowerbound;\n");
                    // The three smoothing coefficients are written only when c_smoothedlimit is
                    // nonzero.
                    arrayList.Add("if (h->c_smoothedlimit){\n");
                    arrayList.Add("    h->i_dobj_table[dobj_BQ_IIR_B0] = (int)(RATIO_TAU(h->f_atk, h->d_samplerate)*8);\n");
                    arrayList.Add("    h->i_dobj_table[dobj_BQ_IIR_B1] = FIX16_ONE - RATIO_TAU(h->f_atk, h->d_samplerate)*8;\n");
                    arrayList.Add("    h->i_dobj_table[dobj_BQ_IIR_A1] = h->f_limitingratio*8;\n");
                    arrayList.Add("}\n");

                    arrayList.Add("}\n\n");
                }

                // The list is empty when no pin is an output.
                return arrayList;
            }
        }
    }
}
