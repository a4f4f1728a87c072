/*
 * Turns values from a flanger control into writes to processor memory, a modelled frequency
 * response and lines of assembly text. ReceiveData converts the delay time to whole samples and
 * writes two float values, the delay and a fixed coefficient table into the 15-word parameter
 * area. It then calls CalculateTF, so the response on each output pin follows the new delay. The
 * maximum delay selected in the control's combo box sets both the circular buffer size and the
 * buffer length written into the emitted code. ReserveResources copies that maximum into the
 * figure GetAvailableResources reports.
 */
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SharcPubLib
{
    /// <summary>
    /// Each repetition owns one input and one output pin, so pin 2*i is the input and pin 2*i+1 the
    /// output of repetition i, the pairing CalculateTF relies on.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Flanger Mono/Stereo")]
    [TreeToolBoxAtt("Effects")]
    [PinsAttribute(1, 1)]
    [PinNameAtt(new string[] { "Input" }, new string[] { "Output" })]
    public class FlangerAlgo : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.IFlange
    {
        // Delay in whole samples, set from the control in ReceiveData and read by CalculateTF; it
        // is 1 until ReceiveData first runs.
        private int delay;

        // Maximum delay captured at the last ReserveResources call; it stays 1 until the first
        // reservation.
        private int currentDelay = 1;

        // Read live from the combo box of the first control each time, so the buffer size and
        // emitted code follow the current selection; the unboxing cast throws if the selected item
        // is null or not a boxed int.
        private int MaxDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)((WeldeLin.FlangeCtrl)this.algcontrols[0]).ComboB.SelectedItem;
            }
        }

        private FloatPackage[] packarr;

        private FixInt32ArrayPackage packsinecos;

        private FixInt32Package pack;

        private ComplexArr data;

        private ComplexArr result;

        private ComplexArr state;

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One 32-bit state word and no 48-bit state words per block.
                return 1;
            }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Covers parameter addresses 0 through 14: the value at 0, the coefficient table
                // from 1, the delay at 13 and the mix complement at 14.
                return 15;
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One extra word per channel beyond the maximum delay, for example RepCount 2 with
                // MaxDelay 1000 gives 2 * 1001 = 2002 words.
                return this.RepCount * (MaxDelay + 1);
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FlangerAlgo()
        {
            this.delay = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FlangerAlgo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The delay is not read from the serialized data, so it stays 1 until ReceiveData runs
            // again.
            this.delay = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializePack(int rep)
        {
            // A new array is built on every call, so the packages from earlier calls are not
            // reused.
            this.packarr = new FloatPackage[2];
            this.packarr[0] = new FloatPackage(this, base.Dsp, base.Text + StringResources.Get(90504), -1, StringResources.Get(90504));
            this.packarr[1] = new FloatPackage(this, base.Dsp, base.Text + StringResources.Get(90514), -1, StringResources.Get(90536));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                this.InitializePack(repcount);
                // Element 2 is written unchanged to address 0, while element 3 is written as its
                // complement, so 0.3 becomes 0.7 at address 14.
                this.packarr[0].DoubleValue = (double)rarr[2];
                this.packarr[0].mode = 1;
                this.packarr[0].address = 0u;
                this.packarr[1].DoubleValue = 1.0 - (double)rarr[3];
                this.packarr[1].mode = 1;
                this.packarr[1].address = 14u;
                // Packages are built for every repetition but written only when repcount is 0, so
                // later repetitions share the memory written by the first.
                if (repcount == 0)
                {
                    base.Dsp.Write(this.packarr);
                }
                // Seconds times sample rate, truncated toward zero: 0.005 s at 48000 Hz gives 240
                // samples, and 0.00001 s gives 0.
                this.delay = (int)((double)rarr[1] * base.FS);
                this.pack = new FixInt32Package(this, base.Dsp, base.Text + StringResources.Get(63656), 32, 0, -1, StringResources.Get(63656));
                this.pack.DoubleValue = (double)this.delay;
                this.pack.mode = 1;
                this.pack.address = 13u;
                if (repcount == 0)
                {
                    base.Dsp.Write(this.pack);
                }
                // Twelve fixed values, identical on every call and independent of the control
                // data, written from address 1.
                double[] doubleValues = new double[]
                {
                    9.90525E-10,
                    1.000000005405412,
                    0.999999896886038,
                    -5.79146566E-07,
                    2.522366004E-06,
                    -0.499985230377752,
                    -0.166690768068261,
                    -0.000150710881045,
                    0.000102362800197,
                    0.04238807490461,
                    0.008161125663074,
                    -0.001623210137139
                };
                this.packsinecos = new FixInt32ArrayPackage(this, base.Dsp, base.Text + StringResources.Get(15862), 2, 30, 12);
                this.packsinecos.DoubleValues = doubleValues;
                this.packsinecos.mode = 1;
                this.packsinecos.address = 1u;
                this.packsinecos.FriendlyName = StringResources.Get(90556);
                if (repcount == 0)
                {
                    base.Dsp.Write(this.packsinecos);
                }
                // Runs last so the modelled response uses the delay just computed.
                this.CalculateTF();
            }
            catch 
            {
                // Any failure, such as a non-double element or a list with fewer than four items,
                // becomes this exception and the original one is dropped; writes already made
                // before the failure stay in place.
                throw new ArgumentOutOfRangeException("", StringResources.Get(15904));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // Repetitions whose input pin has no response yet are skipped, leaving that output
            // pin's response unchanged.
            for (int i = 0; i < (int)this.RepCount; i++)
            {
                if (((BasePin)base.Pins[2 * i]).TFarr != null)
                {
                    // The data, result and state fields are overwritten on each pass, so they hold
                    // only the last repetition's arrays after the loop.
                    this.data = new ComplexArr(((BasePin)base.Pins[2 * i]).TFarr.WArr);
                    this.data += ((BasePin)base.Pins[2 * i]).TFarr;
                    this.result = new ComplexArr(this.data.WArr);
                    // Built on the same frequency grid as the input, using the negated sample
                    // delay.
                    this.state = new ComplexArr(this.data.WArr, (double)(-(double)this.delay));
                    this.result += this.state;
                    ((BasePin)base.Pins[2 * i + 1]).TFarr = this.data * this.result;
                    ((BasePin)base.Pins[2 * i + 1]).SendToOpposedPin();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetFS()
        {
            return base.FS;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetRepCount()
        {
            return (int)this.RepCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAvailableResources()
        {
            // Integer division of a 2000-word budget per channel, less the reserved delay:
            // RepCount 2 and currentDelay 500 give 1000 - 500 = 500, and RepCount 3 gives 666
            // before the subtraction; RepCount 0 throws.
            return 2000 / (int)this.RepCount - this.currentDelay;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int repNum)
        {
            // Always succeeds and only snapshots the current combo box choice for
            // GetAvailableResources.
            this.currentDelay = this.MaxDelay;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReturnResources(int repNum, int sampsUsed)
        {
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The fixed preamble interleaves the block's Text into several lines, so the
                // emitted labels are unique per block instance.
                ArrayList arrayList = default(ArrayList);
                arrayList = new ArrayList();
                arrayList.Add(StringResources.Get(90584));
                arrayList.Add(StringResources.Get(90638));
                arrayList.Add(StringResources.Get(90808));
                arrayList.Add(StringResources.Get(90830));
                arrayList.Add(StringResources.Get(90876));
                arrayList.Add(StringResources.Get(90914));
                arrayList.Add(StringResources.Get(90952));
                arrayList.Add(StringResources.Get(90988));
                arrayList.Add(StringResources.Get(91020));
                arrayList.Add(StringResources.Get(91132));
                arrayList.Add(StringResources.Get(91176));
                arrayList.Add(StringResources.Get(91196));
                arrayList.Add(StringResources.Get(91230));
                arrayList.Add(StringResources.Get(91418) + base.Text + StringResources.Get(91428));
                arrayList.Add(StringResources.Get(91468));
                arrayList.Add(StringResources.Get(91496));
                arrayList.Add(base.Text + StringResources.Get(91542));
                arrayList.Add(StringResources.Get(91590));
                arrayList.Add(StringResources.Get(91716));
                arrayList.Add(StringResources.Get(18350));
                arrayList.Add(StringResources.Get(91752));
                arrayList.Add(StringResources.Get(91864));
                arrayList.Add(StringResources.Get(91910));
                arrayList.Add(StringResources.Get(92022));
                arrayList.Add(StringResources.Get(92068));
                arrayList.Add(StringResources.Get(92100));
                arrayList.Add(StringResources.Get(92144));
                arrayList.Add(StringResources.Get(92268));
                // Some resource lines repeat here by design of the emitted sequence, so order must
                // be kept when editing.
                arrayList.Add(StringResources.Get(92068));
                arrayList.Add(StringResources.Get(92100));
                arrayList.Add(StringResources.Get(92144));
                arrayList.Add(StringResources.Get(92268));
                arrayList.Add(StringResources.Get(92392));
                arrayList.Add(StringResources.Get(92100));
                arrayList.Add(StringResources.Get(92144));
                arrayList.Add(StringResources.Get(92268));
                arrayList.Add(StringResources.Get(92392));
                arrayList.Add(StringResources.Get(92100));
                arrayList.Add(StringResources.Get(92144));
                arrayList.Add(StringResources.Get(92424));
                arrayList.Add(StringResources.Get(92468));
                arrayList.Add(StringResources.Get(92498));
                arrayList.Add(StringResources.Get(92528));
                arrayList.Add(StringResources.Get(18816));
                arrayList.Add(StringResources.Get(18842) + base.Text + StringResources.Get(92572));
                arrayList.Add(StringResources.Get(92602));
                arrayList.Add(StringResources.Get(92646));
                arrayList.Add(StringResources.Get(18966) + base.Text + StringResources.Get(92724));
                arrayList.Add(StringResources.Get(92768));
                arrayList.Add(StringResources.Get(92788));
                arrayList.Add(StringResources.Get(92818));
                arrayList.Add(StringResources.Get(92862));
                arrayList.Add(StringResources.Get(92892));
                arrayList.Add(StringResources.Get(92922));
                arrayList.Add(StringResources.Get(92966));
                arrayList.Add(StringResources.Get(92996));
                arrayList.Add(base.Text + StringResources.Get(93040));
                arrayList.Add(base.Text + StringResources.Get(93088));
                arrayList.Add(StringResources.Get(93204));
                // Only output pins emit a section, one per repetition given one input and one
                // output pin each.
                for (int i = 0; i < base.PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
                    {
                        arrayList.Add(StringResources.Get(182) + (this.Pins[i] as BasePin).Name + StringResources.Get(30));
                        // Uses the same MaxDelay + 1 length as SizeCirc32Mem, so both must change
                        // together.
                        arrayList.Add(StringResources.Get(93324) + (this.MaxDelay + 1).ToString() + StringResources.Get(742));
                        arrayList.Add(StringResources.Get(93338));
                        arrayList.Add(StringResources.Get(93446));
                        arrayList.Add(StringResources.Get(93498));
                        arrayList.Add(StringResources.Get(93612));
                        arrayList.Add(StringResources.Get(93662));
                        arrayList.Add(StringResources.Get(93778));
                        arrayList.Add(StringResources.Get(93802));
                        arrayList.Add(StringResources.Get(93826));
                    }
                }
                return arrayList;
            }
        }
    }
}
