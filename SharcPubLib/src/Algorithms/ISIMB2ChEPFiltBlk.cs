/*
 * Converts each channel's per-stage filter settings into normalized biquad coefficients plus one
 * gain per channel, writes them to the processor's parameter memory, and produces the block's
 * assembly lines. ReceiveData loads a whole channel, and for channel 0 also the header of sizes
 * and per-channel stage counts. ReceiveSingleBiQuad updates one stage and its channel's gain in
 * place. Both recompute the shared CascadeFiltCount from numLoops, keep each stage's B0 in
 * gainsfilt so that the channel gain is the product of its stages' B0, and call CalculateTF after
 * writing. The size properties describe the memory this layout needs, and Code emits the program
 * text.
 */
namespace SharcPubLib
{
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using WeldeLin;
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [Serializable, AlgFriendlyName("2Ch ISIMB Filter Float - Extended Precision (Block)")]
    public class ISIMB2ChEPFiltBlk : ISIMB2ChEPFilt, IBlockAlg
    {
        /// <summary>
        /// One gain per channel, the product of the B0 of every stage in that channel; it is
        /// written as the word after the channel's stage coefficients.
        /// </summary>
        private double[] gain;
        /// <summary>
        /// Each stage's B0, stored at channel * 30 + stage, so 16 channels of up to 30 stages fit
        /// in 480 entries; gain is rebuilt from this table whenever a stage changes.
        /// </summary>
        private double[] gainsfilt;
        /// <summary>
        /// Package that ReceiveSingleBiQuad uses to write a channel's gain word on its own.
        /// </summary>
        private FloatPackage pack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISIMB2ChEPFiltBlk()
        {
            // The arrays start zeroed and gendataarr starts empty, yet both receive methods cast
            // gendataarr[channel] to an AlgDataStructure array, so it must hold one such array per
            // channel before they run.
            gain = new double[16];
            gainsfilt = new double[480];
            gendataarr = new ArrayList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISIMB2ChEPFiltBlk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The serialization path builds the same empty tables rather than reading them from
            // info, so gains are correct again only after the channels are resent.
            gain = new double[16];
            gainsfilt = new double[480];
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Four words per stage of the longest cascade, the same value ReceiveData writes to
        /// address 1.
        /// </summary>
        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return MaxCascade * 4u;
            }
        }

        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Two header words, RepCount stage counts, four coefficients per stage and one
                // gain per channel; with RepCount 2 and channels of 3 and 2 stages that is 5 * 4 +
                // 2 + 2 * 2 = 26 words, addresses 0 to 25.
                return TotalFiterCount * 4u + 2u + 2L * this.RepCount;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0L;
            }
        }

        public override long SizeScratchExtPreMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Two words per sample of the block, for example 128 for a block of 64.
                return 2 * this.BlockSize;
            }
        }

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0L;
            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0L;
            }
        }

        /// <summary>
        /// Identity stage: B0 is 1 and the rest are 0, so the stage stores 0, 0, 0, 0 and
        /// contributes a factor of 1 to the channel gain.
        /// </summary>
        private static FilterCoefficients Bypass(FilterCoefficients coef)
        {
            coef.B0 = 1.0;
            coef.B1 = 0.0;
            coef.B2 = 0.0;
            coef.A1 = 0.0;
            coef.A2 = 0.0;
            return coef;
        }

        /// <summary>
        /// Recomputes and writes only stage index of channel rep, then rewrites that channel's gain
        /// word, leaving the other stages in memory as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
        {
            ISIMB2ChEPFilt.AlgDataStructure[] filters = (ISIMB2ChEPFilt.AlgDataStructure[]) gendataarr[rep];
            FilterCoefficients coef = new FilterCoefficients();
            // arr holds the type, then three or four settings, then the enabled flag: six entries
            // for types 0 to 2, which take four settings, and five for the others, so the flag
            // sits at 5 or 4.
            bool enabled = arr.Count == 6 ? (bool) arr[5] : (bool) arr[4];
            // CascadeFiltCount becomes the number of stages in all earlier channels, for example 3
            // for channel 1 when channel 0 has 3 stages; both addresses below depend on it.
            CascadeFiltCount = 0u;
            for (int i = 0; i < rep; i++)
            {
                CascadeFiltCount += (uint) numLoops[i];
            }
            try
            {
                double[] values = new double[4];
                if (enabled)
                {
                    // An enabled stage whose type is outside 0 to 5 keeps the freshly constructed
                    // coef.
                    switch ((int) arr[0])
                    {
                        case 0:
                            coef = FilterMath.Peaking((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;
                        case 1:
                            coef = FilterMath.LowShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;
                        case 2:
                            coef = FilterMath.HighShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], base.FS);
                            break;
                        case 3:
                            coef = FilterMath.GeneralLowPass((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;
                        case 4:
                            coef = FilterMath.GeneralHighPass((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;
                        case 5:
                            coef = FilterMath.PeakingFilter((double) arr[1], (double) arr[2], (double) arr[3], base.FS);
                            break;
                    }
                }
                else
                {
                    coef = Bypass(coef);
                }
                // Feedback terms are stored negated and feedforward terms divided by B0, which
                // moves B0 into the channel gain; B0 2, B1 1, B2 0.5, A1 -0.5, A2 0.25 give -0.25,
                // 0.5, 0.25, 0.5.
                values[0] = -coef.A2;
                values[1] = -coef.A1;
                values[2] = coef.B2 / coef.B0;
                values[3] = coef.B1 / coef.B0;
                // The gain is rebuilt from all numLoops[rep] stored B0 values, so it combines the
                // stage just changed with the values already held for the other stages.
                gain[rep] = 1.0;
                gainsfilt[rep * 30 + index] = coef.B0;
                for (int i = 0; i < (uint) numLoops[rep]; i++)
                {
                    gain[rep] *= gainsfilt[rep * 30 + i];
                }
                filters[index].b2 = coef.B2;
                filters[index].b1 = coef.B1;
                filters[index].b0 = coef.B0;
                filters[index].a2 = coef.A2;
                filters[index].a1 = coef.A1;
                ArrayPack = new FloatArrayPackage(this, base.Dsp, base.Text + EncryptedStrings.Get(54212) + rep.ToString() + index.ToString(), 4);
                ArrayPack.mode = 1;
                // Each earlier channel takes 4 words per stage plus one gain word, hence the +
                // rep; with RepCount 2 and 3 stages in channel 0, stage 1 of channel 1 lands at 2
                // + 2 + 4 * (3 + 1) + 1 = 21.
                ArrayPack.address = (uint) (this.RepCount + 2L + 4L * ((long) CascadeFiltCount + index) + rep);
                ArrayPack.DoubleValues = values;
                base.Dsp.Write(ArrayPack);
                pack = new FloatPackage(this, base.Dsp, base.Text + EncryptedStrings.Get(207306), -1, EncryptedStrings.Get(267770));
                pack.mode = 1;
                // The gain word follows the channel's last stage; for channel 1 with 2 stages in
                // that example it is 2 + 2 + 4 * (3 + 2) + 1 = 25.
                pack.address = (uint) (this.RepCount + 2L + (long) (4u * (CascadeFiltCount + (uint) numLoops[rep])) + rep);
                pack.DoubleValue = gain[rep];
                base.Dsp.Write(pack);
                CalculateTF();
            }
            catch
            {
                // Any failure in the block, such as an entry of the wrong type in arr or a channel
                // or stage index past the tables, is reported as ArgumentOutOfRangeException, and
                // the original exception is dropped.
                throw new ArgumentOutOfRangeException("", EncryptedStrings.Get(15904));
            }
        }

        /// <summary>
        /// Rebuilds every stage of channel repcount from rarr and writes the channel's coefficients
        /// and gain as one array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            ISIMB2ChEPFilt.AlgDataStructure[] filters = (ISIMB2ChEPFilt.AlgDataStructure[]) gendataarr[repcount];
            try
            {
                // The header is written only with channel 0, so channel 0 must be sent for the
                // sizes and stage counts to reach memory.
                if (repcount == 0)
                {
                    FixInt32ArrayPackage loopPack = new FixInt32ArrayPackage(this, base.Dsp, base.Text + EncryptedStrings.Get(228244), 32, 0, (int) this.RepCount);
                    loopPack.FriendlyName = EncryptedStrings.Get(228264);
                    loopPack.DoubleValues = numLoops;
                    loopPack.mode = 1;
                    // Stage counts per channel occupy addresses 2 to RepCount + 1, ahead of the
                    // first coefficient block at RepCount + 2.
                    loopPack.address = 2u;
                    base.Dsp.Write(loopPack);
                    FixInt32Package paramSizePack = new FixInt32Package(this, base.Dsp, base.Text + EncryptedStrings.Get(264636), 32, 0, -1, EncryptedStrings.Get(264658));
                    // This word counts the coefficient words and two words per channel, but not
                    // the two header words that SizeParamMem adds.
                    paramSizePack.DoubleValue = (double) ((long) (TotalFiterCount * 4u) + 2L * this.RepCount);
                    paramSizePack.mode = 1;
                    paramSizePack.address = 0u;
                    base.Dsp.Write(paramSizePack);
                    FixInt32Package stateSizePack = new FixInt32Package(this, base.Dsp, base.Text + EncryptedStrings.Get(264680), 32, 0, -1, EncryptedStrings.Get(264702));
                    stateSizePack.DoubleValue = (double) (MaxCascade * 4u);
                    stateSizePack.mode = 1;
                    stateSizePack.address = 1u;
                    base.Dsp.Write(stateSizePack);
                }
                CascadeFiltCount = 0u;
                for (int i = 0; i < repcount; i++)
                {
                    CascadeFiltCount += (uint) numLoops[i];
                }
                // Four words per stage plus the trailing gain, for example 13 for 3 stages.
                double[] values = new double[4 * (int) numLoops[repcount] + 1];
                FilterCoefficients coef = new FilterCoefficients();
                for (int o = 0; o < numLoops[repcount]; o++)
                {
                    filters[o] = new ISIMB2ChEPFilt.AlgDataStructure();
                    // rarr has eight entries per stage: the type at offset 2, settings at 3 to 6
                    // and the enabled flag at 7; offsets 0 and 1 are not read here.
                    if ((bool) rarr[8 * o + 7])
                    {
                        switch ((int) rarr[8 * o + 2])
                        {
                            case 0:
                                coef = FilterMath.Peaking((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], (double) rarr[8 * o + 6], base.FS);
                                break;
                            case 1:
                                coef = FilterMath.LowShelf((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], (double) rarr[8 * o + 6], base.FS);
                                break;
                            case 2:
                                coef = FilterMath.HighShelf((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], (double) rarr[8 * o + 6], base.FS);
                                break;
                            case 3:
                                coef = FilterMath.GeneralLowPass((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], base.FS);
                                break;
                            case 4:
                                coef = FilterMath.GeneralHighPass((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], base.FS);
                                break;
                            case 5:
                                coef = FilterMath.PeakingFilter((double) rarr[8 * o + 3], (double) rarr[8 * o + 4], (double) rarr[8 * o + 5], base.FS);
                                break;
                        }
                    }
                    else
                    {
                        coef = Bypass(coef);
                    }
                    // Inside the loop the gain uses new B0 values for stages up to o and older
                    // stored values beyond it; the trailing word holds the full product only after
                    // the last stage.
                    gain[repcount] = 1.0;
                    gainsfilt[repcount * 30 + o] = coef.B0;
                    for (int i = 0; i < (uint) numLoops[repcount]; i++)
                    {
                        gain[repcount] *= gainsfilt[repcount * 30 + i];
                    }
                    values[4 * o] = -coef.A2;
                    values[4 * o + 1] = -coef.A1;
                    values[4 * o + 2] = coef.B2 / coef.B0;
                    values[4 * o + 3] = coef.B1 / coef.B0;
                    values[4u * (uint) numLoops[repcount]] = gain[repcount];
                    filters[o].b2 = coef.B2;
                    filters[o].b1 = coef.B1;
                    filters[o].b0 = coef.B0;
                    filters[o].a2 = coef.A2;
                    filters[o].a1 = coef.A1;
                }
                ArrayPack = new FloatArrayPackage(this, base.Dsp, base.Text + EncryptedStrings.Get(54212) + repcount.ToString(), 4 * (int) numLoops[repcount] + 1);
                ArrayPack.FriendlyName = EncryptedStrings.Get(82740) + repcount.ToString();
                ArrayPack.mode = 1;
                // The channel block starts after the earlier channels' stages and their gain
                // words; with RepCount 2 and 3 stages in channel 0, channel 1 starts at 2 + 2 + 12
                // + 1 = 17.
                ArrayPack.address = (uint) (this.RepCount + 2L + (long) (4u * CascadeFiltCount) + repcount);
                ArrayPack.DoubleValues = values;
                base.Dsp.Write(ArrayPack);
                CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", EncryptedStrings.Get(15904));
            }
        }

        /// <summary>
        /// Appends the stored text line for each id, in the order given.
        /// </summary>
        private static void AddLines(ArrayList list, params int[] ids)
        {
            foreach (int id in ids)
            {
                list.Add(EncryptedStrings.Get(id));
            }
        }

        /// <summary>
        /// Program text for the block, one list entry per line, built in a fixed order from stored
        /// lines and this block's values.
        /// </summary>
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                ArrayList list = new ArrayList();
                // These two calls run before the pin check, so they take effect even when no code
                // is emitted.
                SendLoops(_numloops);
                UpdateLoopCount();
                BasePin inputPin = this.Pins[0] as BasePin;
                // Only a float input on the first pin produces code; any other pin setup returns
                // the empty list.
                if (inputPin.Direction != BasePin.PinDirection.Input || inputPin.Data != BasePin.PinData.Float)
                {
                    return list;
                }
                // Index of the last sample, for example 63 for a block of 64; the lines below also
                // insert -(BlockSize - 1), BlockSize and -BlockSize, and base.Text puts this
                // block's name into several lines.
                string lastIndex = (this.BlockSize - 1).ToString();

                AddLines(list, 4012, 4092, 172120, 271784, 11662, 271866, 271948);
                // RepCount is written once into the text, so the emitted code follows the channel
                // count set on the block.
                list.Add(EncryptedStrings.Get(93324) + this.RepCount.ToString() + EncryptedStrings.Get(742));
                AddLines(list, 272066, 228532, 228630, 267962, 267990);
                list.Add(EncryptedStrings.Get(228668) + base.Text + EncryptedStrings.Get(8138));
                AddLines(list, 272190);
                list.Add(base.Text + EncryptedStrings.Get(272222));
                AddLines(list, 268020, 272336, 268136, 176388, 27024, 6792, 46730, 6968, 7018, 272432, 272474, 119582, 6968, 272548, 272634, 272678, 60258, 272756, 272790, 64320, 272840);
                list.Add(EncryptedStrings.Get(268268) + base.Text + EncryptedStrings.Get(268304));
                list.Add(EncryptedStrings.Get(171962) + (-(this.BlockSize - 1)).ToString() + EncryptedStrings.Get(742));
                list.Add(EncryptedStrings.Get(102384) + (-this.BlockSize).ToString() + EncryptedStrings.Get(742));
                AddLines(list, 166894);
                list.Add(EncryptedStrings.Get(6170) + this.BlockSize.ToString() + EncryptedStrings.Get(6224));
                AddLines(list, 140060);
                list.Add(EncryptedStrings.Get(6170) + (-this.BlockSize).ToString() + EncryptedStrings.Get(6224));
                // A run of lines built around lastIndex and base.Text recurs three times from here
                // on, each time with different surrounding lines.
                AddLines(list, 272872, 272960, 273140, 268676, 273306, 268888, 273422, 269032, 273484, 269274, 273630);
                list.Add(EncryptedStrings.Get(4700) + lastIndex + EncryptedStrings.Get(2882) + base.Text + EncryptedStrings.Get(273776));
                AddLines(list, 269434, 273840, 269682, 274066, 269834, 273484, 269274);
                list.Add(base.Text + EncryptedStrings.Get(274218));
                AddLines(list, 270186, 274406, 274496, 81690, 270290);

                AddLines(list, 274594, 272840);
                list.Add(EncryptedStrings.Get(268268) + base.Text + EncryptedStrings.Get(268304));
                AddLines(list, 270382, 274686, 4280);
                list.Add(EncryptedStrings.Get(274756) + base.Text + EncryptedStrings.Get(5580));
                AddLines(list, 274792, 268404, 274890, 274974, 13554, 268676, 275058, 268888, 275144, 7690, 275224);
                list.Add(EncryptedStrings.Get(4700) + lastIndex + EncryptedStrings.Get(2882) + base.Text + EncryptedStrings.Get(275304));
                AddLines(list, 275366, 275516, 269682, 275596, 275688);
                list.Add(base.Text + EncryptedStrings.Get(275764));
                AddLines(list, 270186, 275880, 275938, 68702, 276126);
                list.Add(base.Text + EncryptedStrings.Get(276300));
                AddLines(list, 5206);
                list.Add(base.Text + EncryptedStrings.Get(270592));
                AddLines(list, 46946, 4518, 4012, 100526, 4188, 272872, 272960, 273140, 268676, 273306, 268888, 273422, 269032, 273484, 276426, 273630);
                list.Add(EncryptedStrings.Get(4700) + lastIndex + EncryptedStrings.Get(2882) + base.Text + EncryptedStrings.Get(276670));
                AddLines(list, 269434, 273840, 271050, 276732, 269682, 274066, 269834, 273484, 269274);
                list.Add(base.Text + EncryptedStrings.Get(276768));
                AddLines(list, 270186, 276954, 277038, 277158, 277226, 60302, 277314, 277358, 277410, 277462, 271528, 271600);
                return list;
            }
        }
    }
}
