/*
 * Drives a one-input, one-output peak dynamics block on the DSP by laying out a 41-word parameter
 * block and filling it. SetParamFlags arms a one-shot flag, so the next ReceiveData also writes
 * the five fixed log coefficients. Every ReceiveData call then rewrites the gain table, the time
 * value and the hold count from the incoming list. Parameter addresses are offsets from the block
 * start: coefficients at 0 to 4, time value at 5, hold count at 6 and table at 7 to 40, matching
 * SizeParamMem. The Code property emits an assembly block for each input pin, embedding the same
 * coefficient count and table size.
 */
namespace SharcPubLib
{
    using RALDARENCtrls;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// The Pins and PinNameAtt attributes give the block exactly one input and one output, so Code
    /// emits its assembly block once.
    /// </summary>
    [Serializable, AlgFriendlyName("Peak Mono (No Post Gain)"), TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.No Ext Detector Input"), PinNameAtt(new string[] { "Input" }, new string[] { "Output" }), Pins(1, 1)]
    public class PeakNoGainMono : BaseSharcAlgorithm, IPeakingCompNGMono, ISharcDSP, ISharc46xDSP
    {
        // Set by SetParamFlags and cleared after the coefficients are written, so they go to the
        // DSP once per arming rather than on every ReceiveData call.
        private bool PackAllParams;
        // Fixed five-entry table written at parameter offset 0; its Length also fixes the offsets
        // of every other parameter and is embedded in the generated code.
        private double[] logcoeffs;
        // Each package field holds the last package built in ReceiveData; new packages are created
        // on every call.
        private FloatPackage packarr;
        private FixInt32Package pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PeakNoGainMono()
        {
            eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
            // Both constructors assign the same constants, so an instance restored through the
            // serialization constructor also has them, whatever the base constructor reads.
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PeakNoGainMono(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm.f1tu9b1zQsHHs();
            this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // When this guard call returns true, the method writes nothing.
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(1540))
            {
                try
                {
                    // Runs only after SetParamFlags; the flag is cleared only after Write returns,
                    // so a failing write leaves it set for the next call.
                    if (this.PackAllParams)
                    {
                        this.logpack = new FloatArrayPackage(this, base.Dsp, base.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2038), this.logcoeffs.Length);
                        this.logpack.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2048);
                        this.logpack.mode = 1;
                        this.logpack.address = 0;
                        this.logpack.DoubleValues = this.logcoeffs;
                        base.Dsp.Write(this.logpack);
                        this.PackAllParams = false;
                    }
                    // Entries 0 to 32 of rarr fill the first 33 table slots and the last slot is
                    // forced to 0.0, giving the 34-point curve; rarr needs at least 35 entries,
                    // since indexes 33 and 34 are read below.
                    double[] doubleValues = new double[this.TableSize];
                    for (int i = 0; i < (this.TableSize - 1); i++)
                    {
                        doubleValues[i] = (double) rarr[i];
                    }
                    doubleValues[this.TableSize - 1] = 0.0;
                    this.tabpack = new FloatArrayPackage(this, base.Dsp, base.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(93910), (int) this.TableSize);
                    this.tabpack.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(93920);
                    this.tabpack.mode = 1;
                    // The table starts after the five coefficients and the two scalars, at offset
                    // 7.
                    this.tabpack.address = (uint) (this.logcoeffs.Length + 2);
                    this.tabpack.DoubleValues = doubleValues;
                    base.Dsp.Write(this.tabpack);
                    // Divides rarr[34] by the sample rate; the added 1E-06 keeps the divisor
                    // nonzero when FS is 0. For example, 1.0 at FS 48000 gives about 2.083e-5.
                    double num1 = ((double) rarr[0x22]) / (base.FS + 1E-06);
                    this.packarr = new FloatPackage(this, base.Dsp, base.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78752), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78752));
                    this.packarr.mode = 1;
                    this.packarr.address = (uint) this.logcoeffs.Length;
                    this.packarr.DoubleValue = num1;
                    base.Dsp.Write(this.packarr);
                    // Converts rarr[33] from milliseconds to a whole sample count, truncating
                    // toward zero: 10 at FS 48000 gives 480, and 10.01 gives 480.48, stored as
                    // 480.
                    double doubleValue = (int) ((base.FS * ((double) rarr[0x21])) / 1000.0);
                    this.pack = new FixInt32Package(this, base.Dsp, base.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78780), 0x20, 0, -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(78780));
                    this.pack.mode = 1;
                    this.pack.address = (uint) (this.logcoeffs.Length + 1);
                    this.pack.DoubleValue = doubleValue;
                    base.Dsp.Write(this.pack);
                }
                catch
                {
                    // Any failure above, such as a list that is too short, a non-double entry or a
                    // failing Write, is rethrown as ArgumentOutOfRangeException with a fixed
                    // message; packages already written before the failure stay on the DSP.
                    throw new ArgumentOutOfRangeException(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(7), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15904));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Claims no resources and always succeeds; ReturnResources correspondingly releases
            // nothing.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            // Arms the one-shot coefficient write performed by the next ReceiveData.
            this.PackAllParams = true;
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stays null when the guard call returns true, so callers get null rather than an
                // empty list.
                ArrayList list = null;
                if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(1544))
                {
                    list = new ArrayList();
                    for (int i = 0; i < base.PinCount; i++)
                    {
                        // Only input pins produce code; with one input pin declared, this block
                        // runs once.
                        if (((BasePin) base.Pins[i]).Direction == BasePin.PinDirection.Input)
                        {
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39894) + ((BasePin) base.Pins[i]).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184240));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184262));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2584));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2614));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184344));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184456));
                            // Splices the coefficient count (5) and the block's Text into this
                            // line; changing the length of logcoeffs changes both this value and
                            // the parameter offsets used in ReceiveData.
                            string[] textArray1 = new string[] { eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2862), this.logcoeffs.Length.ToString(), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2882), base.Text, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(2896) };
                            list.Add(string.Concat(textArray1));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184564));
                            list.Add(base.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184586));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(3124));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(3194));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94834));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94856));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184706));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94898));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94930));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(94952));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95136));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96318));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96430));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96524));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79712));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79740));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95456));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(79768));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95500));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5268));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95598));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95702));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184724));
                            // Embeds TableSize (34) in the generated code, so the assembly and the
                            // 34 values written by ReceiveData stay the same size.
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35282) + this.TableSize.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(6224));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(7018));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(95888));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184816));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184924));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184948));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(96122));
                            list.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39996));
                        }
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
                // Sets 34 points; ReceiveData fills 33 of them from rarr and zeroes the last.
                return 0x22;
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The block needs no circular buffer memory of either width.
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
                // 5 coefficients + 34 table entries + time value + hold count = 41 words; the
                // highest offset ReceiveData writes is 40.
                return this.logcoeffs.Length + this.TableSize + 2L;
            }
        }

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reserves two 32-bit state words for the running code; nothing in this class
                // writes them.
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
