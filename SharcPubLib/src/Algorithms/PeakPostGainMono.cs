/*
 * Loads a mono peak block's parameters into DSP parameter memory and generates its assembly
 * routine. The host calls SetParamFlags to arm a one-time write of the fixed log coefficients.
 * ReceiveData then turns the incoming value list into four things: a log table, a linear attack
 * gain, a threshold scaled by the sample rate and an attack length in samples. It writes each of
 * these to a fixed offset. The Code property builds the declarations and routine text on its own,
 * and the Size properties report the memory those writes and declarations take up.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
    [Serializable]
    [PinNameAtt(new string[]{"Input"}, new string[]{"Output"})]
    [Pins(1, 1)]
    [AlgFriendlyName("Peak Mono (Post Gain)")]
    [TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Mono.No Ext Detector Input")]

    public class PeakPostGainMono : BaseSharcAlgorithm, IPeakingComp, ISharcDSP, ISharc46xDSP
    {
        // Fixed at 34 entries. ReceiveData fills 33 of them from input and zeroes the last, and
        // both SizeParamMem and the emitted table declaration use this value.
        private uint TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (34); }
        }

        // Set by SetParamFlags and cleared once the coefficients are written, so they are sent
        // once per arming rather than on every ReceiveData call.
        private bool PackAllParams;
        private double[] logcoeffs;
        private FloatPackage[] packarr;
        private FixInt32Package pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PeakPostGainMono():base()
        {
            // Both constructors assign the same five constants, so a deserialized block has them
            // too.
            logcoeffs = new double[]{0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PeakPostGainMono(SerializationInfo info, StreamingContext context):base(info, context)
        {
            logcoeffs = new double[]{0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
        }

        // Two 32-bit state words. No 48-bit or circular memory is requested.
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return(2); }
        }
        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return(0); }
        }

        // Five coefficients, 34 table entries and three scalars give 42 parameter words, which
        // matches the offsets ReceiveData writes to.
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return(logcoeffs.Length + TableSize + 3); }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return(0); }
        }
        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return(0); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Always reports success without reserving anything, and ReturnResources does nothing
            // to match.
            return (true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            // Only arms the next ReceiveData to also send logcoeffs. Nothing is written here.
            PackAllParams = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if(PackAllParams)
                {
                    // Start with the logcoeffs.
                    logpack = new FloatArrayPackage(this, Dsp, Text + ".peakgr_logcoeffs_", logcoeffs.Length);
                    logpack.FriendlyName = ".peakgr_logcoeffs_";
                    logpack.mode = 1;
                    // The coefficients occupy offsets 0 to 4. The threshold, attack index and
                    // attack gain follow at 5, 6 and 7, and the table starts at 8.
                    logpack.address = (0);
                    logpack.DoubleValues = logcoeffs;
                    Dsp.Write(logpack);
                    PackAllParams = false;
                }

                double[] logformat = new double[(int)TableSize];
                int j;

                // rarr[0] to rarr[32] fill the table and the final slot is forced to 0.0. The
                // scalar settings come from rarr[33] to rarr[35], so rarr needs at least 36
                // entries.
                for (j = 0; j < (int)TableSize - 1; j ++)
                    logformat[j] = (double)rarr[j];
                logformat[(int)TableSize-1] = 0.0;

                tabpack = new FloatArrayPackage(this,Dsp,Text + ".peakgr_logtable_", (int)TableSize);
                tabpack.FriendlyName = ".peakgr_logtable_";
                tabpack.mode = 1;
                tabpack.address = (uint)(logcoeffs.Length + 3);
                tabpack.DoubleValues = logformat;
                Dsp.Write(tabpack);

                packarr = new FloatPackage[2];
                // Converts decibels to a linear factor. For example, -6 dB gives 10^(-0.3), about
                // 0.501.
                double attackgain = (double)Math.Pow(10.0,(double)rarr[33]/20.0);
                packarr[0] = new FloatPackage(this, Dsp,Text + ".peakgr_attackgain_",-1,".peakgr_attackgain_");
                packarr[0].mode = 1;
                packarr[0].address = (uint)(logcoeffs.Length + 2);
                packarr[0].DoubleValue = attackgain;

                // The threshold value is divided by the sample rate, and the tiny offset keeps the
                // division finite if FS is zero.
                double thresh_lvl = (double)rarr[35] / (FS+0.000001);
                packarr[1] = new FloatPackage(this, Dsp,Text + ".peakgr_thresh_",-1,".peakgr_thresh_");
                packarr[1].mode = 1;
                packarr[1].address = (uint)(logcoeffs.Length + 0);
                packarr[1].DoubleValue = thresh_lvl;
                // The attack gain and the threshold are sent together in a single write.
                Dsp.Write(packarr);

                // Milliseconds become a whole number of samples, truncated toward zero. For
                // example, 5 ms at 48000 Hz gives 240.
                double attacktimeindex = (int)(FS * (double)rarr[34]/1000.0);
                pack = new FixInt32Package(this, Dsp, Text + ".peakgr_attackindex_",32,0,-1,".peakgr_attackindex_");
                pack.mode = 1;
                pack.address = (uint)(logcoeffs.Length + 1);
                pack.DoubleValue = attacktimeindex;
                Dsp.Write(pack);
            }
            catch
            {
                // Any failure, including a missing or non-double rarr entry, is replaced by this
                // exception, and the original cause is dropped.
                throw new ArgumentOutOfRangeException("", "Unable to write to the DSP.");
            }
            
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList str;

                str = new ArrayList();
                // Only input pins produce text. With the single declared input pin, the property
                // emits one import, the data declarations and one routine labelled with the
                // block's Text and ending in rts.
                for (int i = 0; i < PinCount; i ++)
                {
                    if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        str.Add(".IMPORT " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");

                        str.Add(".SECTION/DM data1;");
                        str.Add(".VAR attack_gain_peak;");
                        str.Add(".VAR attack_index_peak;");
                        str.Add(".ALIGN 2;");

                        str.Add(".SECTION/PM data1;");
                        str.Add(".VAR comp_threshold_peak;");
                        // The coefficient array is initialized from a data file named after the
                        // block's Text, and its length follows logcoeffs.
                        str.Add(".VAR logcoeffs_peak[" + logcoeffs.Length + "] = \"IC_Initialize\\" + Text + ".dat\";");

                        str.Add(".SECTION/CODE program;");
                        str.Add(Text + ":");
                        str.Add("m9=dm(i3,3);				             /* r=7000,  NN=66536, NO=42,   NI=0 */");
                        str.Add("m10=dm(i3,2);				             /* r=255, GZ=-42,   m=0,    Lc=0 */");
                        str.Add("m11=dm(i3,1);				             /* T=4.75e-05, iT=0 */");
                        str.Add("l3=dm(i3,0);                            /* EQcirc */");

                        str.Add("m13=dm(peakgr_rect);			        /* rect value for dyn range dominance */");

                        str.Add("f12=pm(comp_threshold_peak);				/* new threshold level threshold_level_in */");
                        str.Add("f16=dm(peakdatain_l);			            /* new input data value datamanin = r1 */");

                        str.Add("r4=dm(peakdatain_l_prev);");
                        str.Add("dm(peakdatain_l_prev)=f16;");

                        str.Add("f12=f12-f1;			                    /* (pretarget)=(threshold)-(log(1))*/");

                        str.Add("m12=pm(logcoeffs_peak+0); /* compare threshold F12 */");
                        str.Add("if gt f12=f1+f12;");

                        str.Add("f0=abs f16;");
                        str.Add("r0=r4-r1+pass m12;");

                        str.Add("if lt m12=m12+1;");
                        str.Add("f4=pm(logtable_peak+39+r0);");

                        str.Add("nop;");
                        str.Add("f4=f4+f1;");

                        str.Add("f8=float m12;			                /* conversion of index to float */");
                        str.Add("f4=f4+f8;			                    /* log TABLE + 34 + r13 ==> logarithmierter peak ! */");

                        str.Add("rts;");

                        str.Add(".SECTION/PM data1;");
                        // The table length comes from TableSize, so it matches the block that
                        // ReceiveData writes.
                        str.Add(".VAR logtable_peak[" + TableSize + "];");

                        str.Add(".SECTION/DM data1;");
                        str.Add(".VAR peakgr_rect;");
                        str.Add(".VAR peakgr_peaktarget;");
                        str.Add(".VAR peakdatain_l;");
                        str.Add(".VAR peakdataout_l;");
                        str.Add(".VAR peakdatain_l_prev;");
                        str.Add(".global peakdatain_l;");
                    }
                }

                return str;
            }
        }

    }
}
