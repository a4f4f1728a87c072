/*
 * Converts the framework's control values into the parameter memory image of a stereo RMS dynamics
 * block whose level comes from a separate detector input, and produces the preprocessor defines
 * for its DSP code. ReceiveData builds float and fixed-point packages at fixed parameter addresses
 * and writes them through Dsp. The five log coefficients go out only on the call after
 * SetParamFlags has raised PackAllParams. The Size properties report the footprint that this
 * layout fills, and Code walks the input pins to emit defines for stereo and mono inputs. Both
 * constructors must set logcoeffs before anything reads it.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;
using System.Runtime.CompilerServices;

// Disable missing XML comment warning
#pragma warning disable 1591

namespace SharcPubLib {
    /// <summary>
    /// This algorithm applies gain according to a defined compression curve.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("RMS Stereo Ext Input - Full Range")]
    [PinNameAtt(new string[] {
            "Ch1 Input",
            "Ch 2 Input",
            "RMS Control Input"}, new string[] {
                "Ch1 Output",
                "Ch2 Output"})]
    [TreeToolBoxAtt("RMS.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Stereo.Ext Detector Input")]
    [PinsAttribute(3, 2)]
    public class RMSFullRangeExtIPStereo : BaseSharcAlgorithm, RALDARENCtrls.ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
    {
        // SetParamFlags raises this and ReceiveData clears it after writing the log coefficients.
        // It starts false, so those coefficients are sent only after SetParamFlags has run at
        // least once.
        protected bool PackAllParams;
        /// <summary>
        /// gets the number of entries in the attack/release look up table
        /// </summary>
        protected uint TableSize
        {
            // Fixed at 40. It sizes the gain table in ReceiveData, its share of SizeParamMem and
            // the _DeC_ArrayLength define.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 40; }
        }
        // Holds the release coefficient at address 0 and the threshold at address 6, and is
        // rebuilt on every ReceiveData call.
        private FloatPackage[] packarr;
        // Holds the sample offset as a 32-bit fixed-point word at address 7.
        private FixInt32Package pack;
        // Holds the 40-entry table at addresses 8 to 47.
        private FloatArrayPackage tabpack;
        // Five fixed values written at addresses 1 to 5. Their count decides where the threshold,
        // the offset and the table land.
        protected double[] logcoeffs;
        /// <summary>
        /// returns the 32 bit Memory size to be reserved for this algorithm.
        /// </summary>
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reserves three words of 32-bit state.
                return 3;
            }
        }
        /// <summary>
        /// returns the 48 bit Memory size to be reserved for this algorithm.
        /// </summary>
        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// returns the Param Memory size to be reserved for this algorithm.
        /// </summary>
        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Worked: 5 log coefficients + 40 table entries + 3 single words (release,
                // threshold, sample offset) = 48 words, which matches the highest address, 47,
                // that ReceiveData uses.
                return logcoeffs.Length + TableSize + 3L;
            }
        }
        // Created only when PackAllParams is set.
        private FloatArrayPackage logpack;
        /// <summary>
        /// returns the Circ32 Memory size to be reserved for this algorithm.
        /// </summary>
        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// returns the Circ48 Memory size to be reserved for this algorithm.
        /// </summary>
        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Initializes the RMSFullRangeExtIPStereo. This algorithm applies gain according to a defined compression curve.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSFullRangeExtIPStereo()
            : 
                base()
        {
            // The deserializing constructor does not run this one, so each constructor assigns the
            // array itself; SizeParamMem and ReceiveData both read its length.
            logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
        }
        /// <summary>
        /// Initializes the RMSFullRangeExtIPStereo with data from the serialization stream
        /// </summary>
        /// <param name="info"> Serialization information </param>
        /// <param name="context"> Streaming context </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSFullRangeExtIPStereo(SerializationInfo info, StreamingContext context)
            : 
                base(info, context)
        {
            // Same values as the default constructor; without this line the array would be null
            // after deserialization.
            logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
        }
        /// <summary>
        /// Reserves DSP resources (Param Ram etc) for this algorithm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Always reports success; nothing is claimed here.
            return true;
        }
        /// <summary>
        /// Returns any reserved  DSP resources (Param Ram etc) used for this algorithm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }
        /// <summary>
        /// Factory method which returns the correct Pin instance based on the direction and signal passed in. Overridden to allow for changing single channel 
        /// pins to stereo pins
        /// </summary>
        /// <param name="dir"> pin direction.  Input or Output </param>
        /// <param name="signal">pin signal.  Analog Audio Signal or Physical Channel</param>
        /// <param name="data">pin data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // With exactly two pins, every pin made is marked stereo, whatever data was requested.
            if((this.PinCount == 2)) {
                data = BasePin.PinData.Stereo;
            }	
            return base.MakePin(dir, signal, data);
        }
        /// <summary>
        /// Sets class level flags when a param value is changed.  written to accomodate running and stopping a DSP core without listing all params that 
        /// my have been changed...this allows the client to set the algorithm params once, and not store the values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            // Only raises the flag; the log coefficients are written on the next ReceiveData.
            this.PackAllParams = true;
        }
        /// <summary>
        /// This method retrieves data from the framework and sends it to the algorithm for packing and then packs the data into the memory buffer so that it is ready to send to the DSP core.
        /// </summary>
        /// <param name="rarr">ArrayList of data from the framework.  Contains all control parameters for the algorithm.</param>
        /// <param name="repcount">denotes the "channel" for multi-channel algorithms.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Any exception inside, including a failed cast or an rarr with too few entries,
            // leaves as the ArgumentOutOfRangeException thrown below. Packages written before the
            // failure stay written.
            try {
                if(PackAllParams) {
                    // Written ahead of the table and the single values, and only once per
                    // SetParamFlags call, because the flag is cleared right after.
                    this.logpack = new Analog.BaseLib.IC.FloatArrayPackage(this, base.Dsp, (this.Text + ".logcoeffs"), logcoeffs.Length);
                    logpack.FriendlyName = "logcoeffs";
                    logpack.mode = 1;
                    logpack.address = 1;
                    logpack.DoubleValues = logcoeffs;
                    this.Dsp.Write(logpack);
                    PackAllParams = false;
                }		
                double[] temparr = new double[TableSize];
                int i;
                // rarr[0] is skipped; rarr entries 1 to 39 fill table slots 0 to 38. Counting the
                // reads below, rarr needs at least 43 entries.
                for(i = 0; (i < (TableSize - 1)); i++) {
                    temparr[i] = (double)rarr[i+1];
                }
                // The last slot is always zero and is never taken from rarr.
                temparr[TableSize-1] = 0.0;
                tabpack = new FloatArrayPackage(this, base.Dsp, (this.Text + ".tabcoeffs"), (int)this.TableSize);
                tabpack.FriendlyName = "tabcoeffs";
                tabpack.mode = 1;
                // 5 + 3 = 8, so the table follows the log coefficients and the three single words
                // and ends at address 47.
                tabpack.address = (uint) logcoeffs.Length+3;
                tabpack.DoubleValues = temparr;
                this.Dsp.Write(tabpack);

                packarr = new FloatPackage[2];
                // Worked at FS 48000 with rarr[40] = -48: the exponent is -48 / 480000 = -0.0001,
                // and 10^-0.0001 ≈ 0.99977, which gives about 0.00023.
                double releasecoeff = 1-Math.Pow(10,((double)rarr[40]/(10*this.FS)));
                // Keeps the coefficient positive whichever sign rarr[40] has.
                releasecoeff = Math.Abs(releasecoeff);
                packarr[0] = new FloatPackage(this, base.Dsp, (this.Text + ".releasecoeff"), -1, "releasecoeff");
                packarr[0].mode = 1;
                packarr[0].address = 0;
                packarr[0].DoubleValue = releasecoeff;
                // rarr[42] divided by the sample rate; for example 96 at FS 48000 gives 0.002.
                double threshold =  (double) rarr[42]/this.FS;
                packarr[1] = new FloatPackage(this, base.Dsp, (this.Text + ".threshold"), -1, ".threshold");
                packarr[1].mode = 1;
                // Address 6, right after the log coefficients at 1 to 5.
                packarr[1].address = (uint) logcoeffs.Length+1;
                packarr[1].DoubleValue = threshold;
                // Both single floats go out in one write call.
                this.Dsp.Write(packarr);
                // rarr[41] is scaled by FS/1000 and truncated toward zero. For example, 10 at FS
                // 48000 gives 480, and 0.03 gives 1 (1.44 truncated).
                double sampleoffset = (int)(this.FS*(double)rarr[41]/1000);
                pack = new FixInt32Package(this, base.Dsp, (this.Text + ".sampleoffset"), 32, 0, -1, ".sampleoffset");
                pack.mode = 1;
                // Address 7, between the threshold and the table.
                pack.address = (uint) logcoeffs.Length+2;
                pack.DoubleValue = sampleoffset;
                this.Dsp.Write(pack);
                
            } catch {
                // The message is the same whatever the cause.
                throw new System.ArgumentOutOfRangeException("", "Tables cannot have more than 1024 points");
            }
        }
        /// <summary>
        /// returns the dsp algorithm code as an arraylist of code.
        /// </summary>
        public override System.Collections.ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                System.Collections.ArrayList arrlist;
                int i;
                int j;
                arrlist = new System.Collections.ArrayList();
                // First pass: every stereo input pin gets the full block of offset and address
                // defines, with the pin name aliased to M0.
                for(i = 0; (i < this.PinCount); i++) {
                    if((((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) 
                                && ((this.Pins[i] as BasePin).Data == BasePin.PinData.Stereo))) {
                        arrlist.Add("#define " + ((this.Pins[i] as BasePin).Name + "\t\t\t M0"));
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _offset2\t\t\t42");
                        arrlist.Add("#endif");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _offset3\t\t\t42");
                        arrlist.Add("#endif");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _offset4\t\t\t42");
                        arrlist.Add("#endif");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _offset5\t\t\t42");
                        arrlist.Add("#endif");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        // Carries logcoeffs.Length, which is 5, followed by this instance's Text.
                        arrlist.Add(string.Concat(new string[] {
                            "#define _LogCoeffsArrayLength\t\t\t",
                            logcoeffs.Length.ToString(),
                            " ",
                            this.Text,
                            ""}));
                        arrlist.Add("#endif");
                        arrlist.Add("#define _offset6\t\t\t42");
                        arrlist.Add("#define " + this.Text + "_offset7\t\t\t0");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _offsetA\t\t\t-1");
                        arrlist.Add("#define _offsetB\t\t\t-1");
                        arrlist.Add("#define _M01_1 1 M0");
                        arrlist.Add("#define _M02_1 1 M1");
                        arrlist.Add("#define _M02_2 1 M3");
                        arrlist.Add("#define _M02_3 2 M3");
                        arrlist.Add("#define _M02_4 3 M3");
                        arrlist.Add("#define _M02_5 4 M3");
                        arrlist.Add("#define _M02_6 5 M3");
                        arrlist.Add("#define _PrevRelaySampleLengthCt\t\t\t5");
                        arrlist.Add("#define _M02_8 8 M3");
                        arrlist.Add("#define _DeC_Step 9 M3");
                        arrlist.Add("#define _DeC_StartAddress 10 M3");
                        arrlist.Add("#define _DeC_EndAddress 47 M3");
                        arrlist.Add("#define _M02_7 0 M0");
                        arrlist.Add("#define _M01_0 6 M0");
                        arrlist.Add("#define _M00_0 7 M0");
                        // Fixed at 40, while _DeC_ArrayLength below follows TableSize; changing
                        // TableSize alone leaves the two different.
                        arrlist.Add("#define _DeC_CircBuffLength\t\t\t40");
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#define _DeC_ArrayLength\t\t\t" + this.TableSize.ToString() + "");
                        // Guarded so that the include define is set only once, however many
                        // instances emit it.
                        arrlist.Add("#ifndef INCLUDE_SharcModules_Mods_RMSFullRange_Ext_48K");
                        arrlist.Add("#define INCLUDE_SharcModules_Mods_RMSFullRange_Ext_48K");
                        arrlist.Add("#endif");
                        arrlist.Add("#endif");
                        arrlist.Add("#endif");
                    }				
                }
                // Second pass, run after all stereo pins: each mono audio input pin gets a
                // MONO_-prefixed alias to M0.
                for(j = 0; (j < this.PinCount); j++) {
                    if((((this.Pins[j] as BasePin).Direction == BasePin.PinDirection.Input) 
                                && ((this.Pins[j] as BasePin).Data == BasePin.PinData.Audio))) {
                        arrlist.Add("#define MONO_" + ((this.Pins[j] as BasePin).Name + "\t\t\t M0"));
                        arrlist.Add("#ifndef STREAMING_MODE");
                        arrlist.Add("#endif");
                    }
                }
                // Output pins and inputs of other data kinds add nothing, so with no matching pins
                // the list is empty.
                return arrlist;
            }
        }
    }

    // Re-enable missing XML comment warning
    #pragma warning restore 1591
}
