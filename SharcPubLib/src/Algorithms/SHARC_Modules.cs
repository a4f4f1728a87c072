/*
 * Three processing blocks turn designer settings into chip writes, frequency responses and
 * assembly text. The mixer keeps a list of per-instance gains: ReserveResources grows it,
 * ReturnResources shrinks it, and ReceiveData sets an entry's gain. ReceiveData converts the value
 * to fixed point, writes it to the DSP and then calls CalculateTF. CalculateTF mixes the input
 * responses with every instance's gain and pushes the result to the output pins. Each Code getter
 * walks the pins and builds a list of assembly lines from Dgt() fragments, pin names, indices and
 * block sizes. The two multichannel blocks keep no data and no memory and differ mainly in how
 * BlockSize scales with RepCount.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;

namespace SharcPubLib
{
    /// <summary>
    /// The mixer's pin layout is set by CalculateTF: outputs are Pins[0..7], and instance cc owns
    /// inputs 8*(cc+1) to 8*(cc+1)+7. With one instance, inputs are pins 8 to 15; a second instance
    /// adds pins 16 to 23.
    /// </summary>
    [Serializable]
    [PinNameAtt(new string[] { "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input", "Input" }, new string[] { "Mixer Output", "Mixer Output", "Mixer Output", "Mixer Output", "Mixer Output", "Mixer Output", "Mixer Output", "Mixer Output" })]
    [TreeToolBoxAtt("Mixers.Multiple Control.No Slew (Standard).8 Ch")]
    [PinsAttribute(8, 8)]
    [AlgFriendlyName("8 Ch Multiple Ctrl Mixer (Standard)")]
    public class MultCtrlMixer8Ch : BaseSharcAlgorithm, IMultipleCtrlMixerAlg, ISharcDSP, ISharc46xDSP
    {

        // Holds one AlgDataStructure per instance, indexed by repcount. It stays in step with
        // RepCount only while every ReserveResources call is paired with a ReturnResources call.
        ArrayList gendataarr;

        // The package built on the most recent ReceiveData call; each call replaces it.
        FloatPackage pack;
        // Per-instance record whose gain is the truncated fixed-point value, so the computed
        // response uses the number actually written to the chip.
        class AlgDataStructure
        {
            public double gain;
        }

        // Scratch and accumulator arrays for CalculateTF, rebuilt on every call: data holds copies
        // of the input responses, result holds the per-output sums, and state holds a multiplier
        // array.
        ComplexArr[] data;
        ComplexArr[] result;
        ComplexArr state;

        #region Properties

        // All state and circular memory sizes are zero because the mixer keeps no per-sample
        // history.
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        // One parameter word per instance, which matches pack.address = repcount in ReceiveData.
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return RepCount; }
        }


        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        #endregion
        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MultCtrlMixer8Ch()
        {
            // Starts empty, so gains exist only for instances reserved after construction.
            gendataarr = new ArrayList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MultCtrlMixer8Ch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

            // Deserialization also starts with an empty list; no gains are restored here, so
            // entries appear again only through ReserveResources.
            gendataarr = new ArrayList();

        }
        #endregion

        #region Algorithm Stuff
        // Adds one zero-gain entry for the next instance; the argument is ignored and the call
        // always succeeds.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {

            AlgDataStructure obj = new AlgDataStructure();
            gendataarr.Add(obj);

            return true;

        }


        // Removes the newest instance's entry (last in, first out), so at least one entry must
        // have been reserved.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {

            gendataarr.RemoveAt(gendataarr.Count - 1);

        }

        // dataarr[0] must be a boxed double, and repcount picks the instance. The lookup runs
        // outside the try, so an out-of-range repcount reaches the caller. Any exception inside
        // the try is passed on to the caller. Because the gain is stored after Dsp.Write, a failing
        // write leaves the previous gain in memory and skips CalculateTF.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            AlgDataStructure InstanceState = (AlgDataStructure)gendataarr[repcount];

            try
            {
                // The package name joins Text, a fixed fragment and repcount, which gives each
                // instance of this block its own package.
                pack = new FloatPackage(this, this.Dsp, Text + 720.Dgt() + repcount.ToString(), repcount, 720.Dgt());
                // get the value from the gui
                pack.DoubleValue = (double)dataarr[0];
                // set the mode in the package to mode for direct data transfer
                pack.mode = 1;
                // set the address
                pack.address = (uint)repcount;
                //write it to DSP
                Dsp.Write(pack);
                // overwrite the value with the fixedpoint converted value
                InstanceState.gain = pack.TruncatedValue;

                // Recomputes the response over all instances, not only the one that changed.
                CalculateTF();

            }

            catch
            {

                throw;

            }

        }

        // Each output pin p receives the sum over instances cc of state times gain[cc] times the
        // response on input pin 8*(cc+1)+p. For example, with two instances and gains 0.5 and 2,
        // output 3 is built from pin 11 scaled by 0.5 plus pin 19 scaled by 2. Input pins with no
        // response add nothing.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            result = null;
            AlgDataStructure instancestate;
            int pincount = 8;
            data = new ComplexArr[pincount];
            result = new ComplexArr[pincount];
            // RepCount must not exceed gendataarr.Count, or the cast lookup below throws.
            for (int cc = 0; cc < RepCount; cc++)
            {

                instancestate = (AlgDataStructure)gendataarr[cc];
                for (int pinn = 0; pinn < pincount; pinn++)
                {
                    if (((BasePin)Pins[pincount * (cc + 1) + pinn]).TFarr != null)
                    {
                        data[pinn] = new ComplexArr(((BasePin)Pins[pincount * (cc + 1) + pinn]).TFarr.WArr);
                        data[pinn] = data[pinn] + ((BasePin)Pins[pincount * (cc + 1) + pinn]).TFarr;
                        // The first contributing instance creates the accumulator on that pin's
                        // own frequency grid, and later instances add onto it.
                        if (result[pinn] == null)
                            result[pinn] = new ComplexArr(data[pinn].WArr);
                        state = new ComplexArr(data[pinn].WArr, 0);
                        result[pinn] = result[pinn] + state * instancestate.gain * data[pinn];
                    }
                }

            }


            // Only outputs that received at least one input response are updated and forwarded
            // downstream. The others keep their previous response.
            for (int pinn = 0; pinn < pincount; pinn++)
            {
                if (result[pinn] != null)
                {
                    ((BasePin)Pins[pinn]).TFarr = result[pinn];
                    ((BasePin)Pins[pinn]).SendToOpposedPin();
                }
            }

        }
        #endregion
        #region Code

        // Scans pins in order and skips outputs. On each input pin it reads that pin and the next
        // seven in one step, emitting eight lines that each wrap a pin name. Fixed lines follow:
        // one set for the first group, another set for later groups, and a separator only between
        // groups. With 16 pins, the group is read at i = 8 and ends at i = 15; since 15+1 equals
        // PinCount, no separator is added, and i++ ends the loop.
        public override ArrayList Code
        {

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList sl = new ArrayList();

                bool firstGroup = true;
                int i = 0;
                while (i < PinCount)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {

                        // Each Pins[i++] uses the current pin and then advances, so these eight
                        // lines consume eight consecutive pins.
                        sl.Add(182.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(53322.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(216.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(53356.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(52436.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(53390.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        sl.Add(52914.Dgt() + (Pins[i++] as BasePin).Name + 1668.Dgt());
                        // No increment here, so i stays on the group's last pin for the i + 1
                        // check and for the increment at the bottom of the loop.
                        sl.Add(53424.Dgt() + (Pins[i] as BasePin).Name + 1668.Dgt());


                        sl.Add(4280.Dgt());
                        sl.Add(5268.Dgt());
                        // On ISharc46xDSP targets the same line is emitted twice.
                        if (Dsp is ISharc46xDSP)
                            sl.Add(5268.Dgt());

                        // firstGroup is true only for the first input group, which picks the opening
                        // sequence. Every later group gets the continuing sequence.
                        if (firstGroup)
                        {
                            firstGroup = false;
                            sl.Add(154426.Dgt());
                            sl.Add(171028.Dgt());
                            sl.Add(171060.Dgt());
                            sl.Add(171092.Dgt());
                            sl.Add(171124.Dgt());
                        }
                        else
                        {
                            sl.Add(83744.Dgt());
                            sl.Add(171236.Dgt());
                            sl.Add(171298.Dgt());
                            sl.Add(171360.Dgt());
                            sl.Add(171426.Dgt());
                        }

                        // Adds the separator only when more pins follow. For example, with 24 pins
                        // the first group ends at i = 15, so a separator is emitted before the
                        // group at pins 16 to 23.
                        if (i + 1 != PinCount)
                        {
                            sl.Add(5206.Dgt());
                            sl.Add(5268.Dgt());
                            if (Dsp is ISharc46xDSP)
                                sl.Add(5268.Dgt());
                        }
                    }
                    i++;
                }


                // Closing lines emitted once after all groups, again with the extra line for
                // ISharc46xDSP.
                sl.Add(171542.Dgt());
                sl.Add(171712.Dgt());
                sl.Add(171794.Dgt());
                sl.Add(171878.Dgt());
                sl.Add(5206.Dgt());
                sl.Add(5268.Dgt());
                if (Dsp is ISharc46xDSP)
                    sl.Add(5268.Dgt());
                return sl;
            }
        }
        #endregion
    }

    /// <summary>
    /// Stateless block: no memory, nothing reserved, and incoming data is ignored. Its output only
    /// affects the generated code and the block size it reports.
    /// </summary>
    [Serializable]
    [PinNameAtt(new string[] { "Mono Input", "Mono Input" }, new string[] { "Multi channel Output" })]
    [PinsAttribute(1, 1)]
    [AlgFriendlyName("Mono to Multichannel")]
    [TreeToolBoxAtt("Multi Channel")]
    public class Mono2MultAlg : BaseSharcAlgorithm, IMono2Mult, ISharcDSP, ISharc46xDSP, IBlockAlg
    {

        #region Properties
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        #endregion

        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mono2MultAlg()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mono2MultAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
        #endregion

        #region Algorithm stuff
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            return true;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {

            //nothing to do here

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {

            //nothing to do here

        }

        // Reports the combined size of RepCount mono blocks. For example, a base of 64 with
        // RepCount 4 reads back as 256. The setter stores the value unscaled, so a value read back
        // differs from the value set unless RepCount is 1.
        public override int BlockSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return base.BlockSize * (int)RepCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                base.BlockSize = value;
            }
        }



        #endregion
        #region Code



        // Pin 0 is never visited because the loop starts at 1. Each input pin n gets its own run
        // of lines that carry n, offset n-1, stride RepCount, the per-channel count and a label
        // built from Text and n, so the labels never repeat within one block.
        public override ArrayList Code
        {

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {

                ArrayList sl = new ArrayList();

                int n = 1;
                while (n < PinCount)
                {
                    if ((Pins[n] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        sl.Add(4012.Dgt());
                        sl.Add(11564.Dgt() + n.ToString() + 11614.Dgt());

                        sl.Add(4188.Dgt());
                        sl.Add(4342.Dgt());
                        sl.Add(4092.Dgt());
                        sl.Add(4518.Dgt());

                        // The offset is n-1 and the stride is RepCount. With RepCount 4, input pin
                        // 2 gets offset 1 and stride 4.
                        sl.Add(171962.Dgt() + (n - 1).ToString() + 742.Dgt());
                        sl.Add(4518.Dgt());
                        sl.Add(171962.Dgt() + RepCount.ToString() + 742.Dgt());

                        // Divides the scaled BlockSize back down to one channel's count, e.g. 256
                        // / 4 = 64. RepCount must be nonzero here.
                        sl.Add(4700.Dgt() + (BlockSize / (int)RepCount).ToString() + 2882.Dgt() + Text + 54212.Dgt() + n + 8138.Dgt());
                        sl.Add(11662.Dgt());
                        // Closes the labelled section using the same Text and n that opened it on
                        // the line above.
                        sl.Add(Text + 54212.Dgt() + n + 172006.Dgt());
                    }
                    n++;
                }

                return sl;
            }

        }
        #endregion
    }

    /// <summary>
    /// Stateless counterpart that splits a multichannel buffer. It emits one run of lines per
    /// output pin and reports a per-channel block size.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Multichannel to Mono")]
    [TreeToolBoxAtt("Multi Channel")]
    [PinNameAtt(new string[] { "Multichannel Input" }, new string[] { "Mono Out", "Mono Out" })]
    [PinsAttribute(1, 1)]
    public class Mult2MonoAlg : BaseSharcAlgorithm, IMult2Mono, ISharcDSP, ISharc46xDSP, IBlockAlg
    {

        #region Properties

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        #endregion
        #region Constructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mult2MonoAlg()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mult2MonoAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
        #region Algorithm Stuff
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {

            //nothing to do here

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {

            //nothing to do here

        }

        // Divides the stored size by RepCount with integer division. For example, a base of 256
        // with RepCount 4 gives 64, and 250 with RepCount 4 gives 62. RepCount must be nonzero.
        public override int BlockSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return base.BlockSize / (int)RepCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                base.BlockSize = value;
            }
        }
        #endregion
        #region Code
        // Mirrors the Mono2MultAlg loop but selects output pins, starting at pin 1. It emits the
        // same offset n-1 and stride RepCount, with the fixed lines in a different order.
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {

                ArrayList sl = new ArrayList();


                int n = 1;
                while (n < PinCount)
                {
                    if ((Pins[n] as BasePin).Direction == BasePin.PinDirection.Output)
                    {

                        sl.Add(4012.Dgt());
                        sl.Add(4092.Dgt());
                        sl.Add(4188.Dgt());
                        sl.Add(4342.Dgt());
                        sl.Add(11564.Dgt() + n.ToString() + 11614.Dgt());
                        sl.Add(4518.Dgt());

                        sl.Add(171962.Dgt() + (n - 1).ToString() + 742.Dgt());
                        sl.Add(4188.Dgt());
                        sl.Add(171962.Dgt() + RepCount.ToString() + 742.Dgt());

                        // BlockSize is already per channel here, so it is emitted without the
                        // division that Mono2MultAlg applies.
                        sl.Add(4700.Dgt() + BlockSize.ToString() + 2882.Dgt() + Text + 54212.Dgt() + n + 8138.Dgt());
                        sl.Add(172120.Dgt());
                        sl.Add(Text + 54212.Dgt() + n + 172214.Dgt());
                    }
                    n++;
                }

                return sl;
            }
        }
        #endregion
    }
}
