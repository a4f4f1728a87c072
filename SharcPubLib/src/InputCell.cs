/*
 * Implements the audio input block: one checkbox per channel, each tied by index to an output pin
 * of the first algorithm on the stack and to a used flag in that algorithm's DSP input list.
 * t_CheckedChanged is the one place where a checkbox, its pin's Active state and the DSP used flag
 * are brought into line. AddAlgorithm and GrowReduceAlgorithm run it again over every channel. The
 * checked set travels through selectedin: copyCellAttributes fills it on copy and applies it on
 * paste, and the serialization constructor fills it for FinishDeserialize to apply. LayoutPins
 * puts input pins on the left edge and lines each output pin up with its checkbox.
 */
namespace SharcPubLib
{
    using RALDARENCtrls;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.Cell;
    using Analog.BaseLib.Pin;
    using WeldeLin;
    using Northwoods.Go;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// The required IInSh interface is what t_CheckedChanged and AddAlgorithm cast AlgStack[0] to,
    /// for IsInputAvailable and UpdateLastActiveChannel.
    /// </summary>
    [Serializable, RequiredAlgIntf(new Type[] { typeof(IInSh) }), ToolboxItem(false), DisplayName("Audio Input"), Category("IO"), CellFriendlyName("Audio Input"), Stacking, Description("Audio Input"), ToolboxBitmap(typeof(ICInput), "Icons.inputcell.ico")]
    public class InputCell : BaseCell
    {
        // Boxed int channel indexes of checked boxes. It is set only between a copy and its paste,
        // or between deserialization and FinishDeserialize, and is null otherwise.
        protected ArrayList selectedin;
        // Channel indexes read back from the stream; FinishDeserialize sets it to null again.
        protected ArrayList usedin;

        public InputCell()
        {
        }

        // Reads both index lists under the same keys that GetObjectData writes. If a key is
        // missing, the exception is swallowed and the field keeps its null value, which the paste
        // and FinishDeserialize paths then meet.
        public InputCell(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            try
            {
                this.selectedin = (ArrayList)info.GetValue("?06:F<6ZJ/6L(5H*I~,G", typeof(ArrayList));
                this.usedin = (ArrayList)info.GetValue("1\x000b%\x0005\u007f~\x0004*\u0017", typeof(ArrayList));
            }
            catch
            {
            }
        }

        // Changing the IC type is allowed only when the target is the same type.
        protected override bool changeICTypeCheck(Type icCurrent, Type icTarget) => 
            (icCurrent == icTarget);

        protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting)
        {
            // Source and copy must have the same number of stacked algorithms, because every later
            // step pairs them by index.
            int cells = base.AlgStack.Count;
            if (cellNew.AlgStack.Count != cells)
            {
                return false;
            }
            // On copy, each new algorithm gets output pins added until its pin setup can match the
            // source, while Initializing holds back layout work.
            if (!bPasting)
            {
                cellNew.Initializing = true;
                for (int i = 0; i < cells; i++)
                {
                    BaseAlgorithm algPrev = base.AlgStack[i] as BaseAlgorithm;
                    BaseAlgorithm algNew = cellNew.AlgStack[i] as BaseAlgorithm;
                    int iOutputPinsPrev = algPrev.GetCurrentOutputPins;
                    if (algNew.GetCurrentOutputPins != iOutputPinsPrev)
                    {
                        BasePin.PinDirection dir = BasePin.PinDirection.Output;
                        // Pin names come out as "Input<PartID>(<CellIndex>):<PinCount>". For
                        // example, PartID 7 and CellIndex 0 give "Input7(0):3" when the pin count
                        // after AddPin is 3.
                        string sName = "Input" + cellNew.PartID + "(" + algNew.CellIndex.ToString();
                        // Adds the pins the new algorithm lacks, up to iOutputPinsPrev.
                        for (int n = algNew.GetCurrentOutputPins; n < iOutputPinsPrev; n++)
                        {
                            BasePin pin = algNew.MakePin(dir, BasePin.PinSignal.sTypeAnalog, BasePin.PinData.dTypeAudio);
                            algNew.AddPin(pin);
                            pin.Name = sName + "):" + algNew.PinCount.ToString();
                        }
                    }
                }
                cellNew.Initializing = false;
            }
            // Pasting reads selectedin from this cell, which the earlier copy step stored on it;
            // without that list the paste fails.
            if (bPasting)
            {
                if (this.selectedin == null)
                {
                    return false;
                }
                // Unchecked channels also have their pin made inactive; checked ones get their pin
                // state through the CheckedChanged handler.
                for (int i = 0; i < cellNew.controlarr.Count; i++)
                {
                    if (this.selectedin.Contains(i))
                    {
                        (cellNew.controlarr[i] as InputCtrl).Checked = true;
                        continue;
                    }
                    (cellNew.controlarr[i] as InputCtrl).Checked = false;
                    ((cellNew.AlgStack[0] as BaseAlgorithm).Pins[i] as BasePin).Active = false;
                }
                (cellNew as InputCell).selectedin = null;
            }
            else
            {
                if (base.AlgStack.Count == 0)
                {
                    return true;
                }
                // The copy gets its own list of the checked indexes. For example, boxes 0 and 2
                // checked out of four give [0, 2].
                ArrayList selected = new ArrayList();
                (cellNew as InputCell).selectedin = selected;
                for (int i = 0; i < (base.AlgStack[0] as BaseAlgorithm).RepCount; i++)
                {
                    if ((controlarr[i] as InputCtrl).Checked)
                    {
                        selected.Add(i);
                    }
                    // Clears the DSP used flag of each checked channel on this cell. If the copy
                    // shares this DSP, its boxes can then be checked on paste without the used
                    // test in t_CheckedChanged clearing them again.
                    if (((InputCtrl)controlarr[i]).Checked && ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used)
                    {
                        ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;
                    }
                }
            }
            return true;
        }

        // The checkbox text holds the channel number, and t_CheckedChanged parses that text back
        // into the pin index, so it must stay a plain integer.
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            InputCtrl ctrl = new InputCtrl {
                Text = a.ToString()
            };
            // Channels 0 and 1 start checked, so a new block begins as a stereo pair.
            if ((a == 0) || (a == 1))
            {
                ctrl.Checked = true;
            }
            // The handler is attached after the default check, so setting Checked here does not
            // run it before an algorithm exists.
            ctrl.CheckedChanged += new EventHandler(this.t_CheckedChanged);
            return ctrl;
        }

        // Returns the 1-based position of the highest active pin, or 0 when none is active. For
        // example, with four pins where only pin 2 is active, the scan from the end stops at i = 3
        // and returns 3.
        private int LastActiveChannelIndex()
        {
            var lac = 0;
            for (int i = (base.AlgStack[0] as BaseAlgorithm).Pins.Count; i > 0; i--)
            {
                if (((base.AlgStack[0] as BaseAlgorithm).Pins[i - 1] as BasePin).Active)
                {
                    lac = i;
                    break;
                }
            }
            return lac;
        }

        public override BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
        {
            BaseAlgorithm algorithm = base.AddAlgorithm(tAlg, sDspName);
            // Runs the checkbox handler once per channel so that pins and DSP used flags match the
            // boxes. Returns null when the first algorithm has no DSP.
            if ((base.AlgStack.Count > 0) && (base.AlgStack[0] as BaseAlgorithm).Dsp != null)
            {
                for (int i = 0; i < (base.AlgStack[0] as BaseAlgorithm).RepCount; i++)
                {
                    // Once the first algorithm is in, a checked box holds this cell's own claim;
                    // it is released so the used test in t_CheckedChanged meets only another
                    // cell's, and the box claims it again.
                    if (base.AlgStack.Count > 1 && ((InputCtrl)controlarr[i]).Checked)
                        ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;
                    this.t_CheckedChanged(controlarr[i] as InputCtrl, new EventArgs());
                }
                return algorithm;
            }
            return null;
        }

        // Stacks pins down from fSrc. An output pin that has a checkbox at the same index is moved
        // to that checkbox's vertical center instead, and later pins carry on stacking from there.
        protected override float LayoutAlgPins(BaseAlgorithm algCalc, BasePin.PinDirection dirCalc, PointF ptSrc, float fSrc)
        {
            for (int i = 0; i < algCalc.Pins.Count; i++)
            {
                BasePin pin = algCalc.Pins[i] as BasePin;
                if (pin.Direction == dirCalc)
                {
                    if (dirCalc == BasePin.PinDirection.Input)
                    {
                        pin.SetSpotLocation(GoObject.TopRight, new PointF(ptSrc.X - ctrlsToPinsGap, ptSrc.Y + fSrc));
                        fSrc += pin.Height;
                    }
                    else
                    {
                        if (controlarr.Count > i)
                        {
                            WeldeLin.InputCtrl ctrl = controlarr[i] as WeldeLin.InputCtrl;
                            // ctrl.Height / 2 is integer division. A checkbox at Y 40 with height
                            // 21 and an 8-high pin gives 40 + 10 - 4 = 46.
                            fSrc = (ctrl.Location.Y + (ctrl.Height / 2)) - (pin.Height / 2f);
                        }
                        pin.SetSpotLocation(GoObject.TopLeft, new PointF((ptSrc.X - ctrlsToPinsGap) + 4f, ptSrc.Y + fSrc));
                        fSrc += pin.Height;
                    }
                }
            }
            return fSrc;
        }

        // Spaces input pins evenly over the panel height and aligns output pins with their
        // checkboxes. pinn counts pins already placed and is returned so the next algorithm
        // continues the sequence.
        protected override int LayoutAlgPins2(BaseAlgorithm algCalc, BasePin.PinDirection dirCalc, PointF ptSrc, int pinn, int inpinn, int outpinn)
        {
            for (int i = 0; i < algCalc.Pins.Count; i++)
            {
                float fSrc;
                BasePin pin = algCalc.Pins[i] as BasePin;
                if (pin.Direction == dirCalc)
                {
                    var avheight = (float)(base.AlgorithmPanel.Height);
                    if (dirCalc == BasePin.PinDirection.Input)
                    {
                        // The k-th of N inputs lands at height * k / (N + 1). With a 100-high
                        // panel and 3 inputs, that gives 25, 50 and 75.
                        fSrc = (avheight * (1 + pinn++)) / (inpinn + 1);
                        pin.SetSpotLocation(GoObject.TopRight, new PointF(ptSrc.X - ctrlsToPinsGap, ptSrc.Y + fSrc));
                    }
                    else
                    {
                        // Output pins past the last checkbox fall back to the same even spacing,
                        // using outpinn.
                        if (controlarr.Count > i)
                        {
                            WeldeLin.InputCtrl ctrl = controlarr[i] as WeldeLin.InputCtrl;
                            fSrc = (ctrl.Location.Y + (ctrl.Height / 2)) - (pin.Height / 2f);
                            pinn++;
                        }
                        else
                        {
                            fSrc = (avheight * (1 + pinn++)) / (outpinn + 1);
                        }
                        pin.SetSpotLocation(GoObject.TopLeft, new PointF(ptSrc.X + ctrlsToPinsGap, ptSrc.Y + fSrc));
                    }
                }
            }
            return pinn;
        }

        // After the channel count changes, every channel is checked again so new pins and the used
        // flags follow the boxes.
        protected override void GrowReduceAlgorithm(object sender, EventArgs e)
        {
            base.GrowReduceAlgorithm(sender, e);
            if ((base.AlgStack.Count > 0) && (base.AlgStack[0] as BaseAlgorithm).Dsp != null)
            {
                for (int i = 0; i < (base.AlgStack[0] as BaseAlgorithm).RepCount; i++)
                {
                    // A checked box holds this cell's own claim, released as in AddAlgorithm.
                    if (((InputCtrl)controlarr[i]).Checked)
                        ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;
                    this.t_CheckedChanged(controlarr[i] as InputCtrl, new EventArgs());
                }
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            try
            {
                base.GetObjectData(info, context);
                ArrayList selected = new ArrayList();
                ArrayList used = new ArrayList();
                // With a live DSP, the saved lists come from the actual checkbox states and used
                // flags.
                if ((base.AlgStack.Count > 0) && (base.AlgStack[0] as BaseAlgorithm).Dsp != null)
                {
                    for (int i = 0; i < (base.AlgStack[0] as BaseAlgorithm).RepCount; i++)
                    {
                        if (((InputCtrl)controlarr[i]).Checked)
                        {
                            selected.Add(i);
                        }
                        if (((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used)
                        {
                            used.Add(i);
                        }
                    }
                }
                else if (this.selectedin != null)
                {
                    // Without a DSP, the pending selectedin list is written as both the selected
                    // and the used list.
                    foreach (int number in this.selectedin)
                    {
                        selected.Add(number);
                        used.Add(number);
                    }
                }
                info.AddValue("?06:F<6ZJ/6L(5H*I~,G", selected);
                info.AddValue("1\x000b%\x0005\u007f~\x0004*\u0017", used);
            }
            catch
            {
            }
        }

        // Applies the restored selection to the boxes, pins and DSP used flags. It needs AlgStack,
        // controlarr and the DSP to be in place already; any exception, including a null
        // selectedin, is swallowed.
        public override void FinishDeserialize()
        {
            try
            {
                for (int i = 0; i < (base.AlgStack[0] as BaseAlgorithm).RepCount; i++)
                {
                    if (this.selectedin.Contains(i))
                    {
                        ((InputCtrl)controlarr[i]).Checked = true;
                        ((base.AlgStack[0] as BaseAlgorithm).Pins[i] as BasePin).Active = true;
                    }
                    else
                    {
                        ((InputCtrl)controlarr[i]).Checked = false;
                        ((base.AlgStack[0] as BaseAlgorithm).Pins[i] as BasePin).Active = false;
                    }
                    if (this.selectedin.Contains(i))
                    {
                        ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = true;
                    }
                }
                // Dropping the lists makes later saves take the live-state branch of
                // GetObjectData.
                this.selectedin = null;
                this.usedin = null;
            }
            catch
            {
            }
        }

        public override void LayoutPins(BaseCell.LayoutPinEnumType LayoutType, int inputp, int outputp)
        {
            // Initializing guards against running again while pins and bounds are being moved, and
            // also holds back other work tied to that flag.
            if (!base.Initializing)
            {
                base.Initializing = true;
                GoObject goAlg = null;
                goAlg = base._pnlAlg;
                if (goAlg != null)
                {
                    // The panel is first reset to the minimum icon size. The last step then grows
                    // its height to fit the checkboxes.
                    SizeF minSize = this.MinimumIconSize;
                    goAlg.Bounds = new RectangleF(goAlg.Left, goAlg.Top, minSize.Width, minSize.Height);
                    this.rect.Bounds = goAlg.Bounds;
                }
                if (base.UserObject != null)
                {
                    PointF ptSrc = new PointF(0f, 0f);
                    if (goAlg != null)
                    {
                        ptSrc.X = goAlg.Left;
                        ptSrc.Y = goAlg.Top;
                    }
                    else
                    {
                        ptSrc.X = base.Left;
                    }
                    float spaceUsed = 0f;
                    float spaceUsed2 = 0f;
                    int iInPinn = 0;
                    int iOutPinn = 0;
                    // Input pins go along the panel's left edge. EquallySpaced chains fSrc from
                    // one algorithm to the next; the other layout passes a running pin count.
                    foreach (BaseAlgorithm algCalc in base._arAlgStack)
                    {
                        if (LayoutType == BaseCell.LayoutPinEnumType.LayoutPinEnumEquallySpaced)
                        {
                            spaceUsed = this.LayoutAlgPins(algCalc, BasePin.PinDirection.Input, ptSrc, spaceUsed);
                        }
                        else
                        {
                            iInPinn = this.LayoutAlgPins2(algCalc, BasePin.PinDirection.Input, ptSrc, iInPinn, inputp, outputp);
                        }
                    }
                    // Output pins start one unit inside the right edge.
                    ptSrc = new PointF(0f, 0f);
                    if (goAlg != null)
                    {
                        ptSrc.X = (goAlg.Right - 1f);
                        ptSrc.Y = goAlg.Top;
                    }
                    else
                    {
                        ptSrc.X = base.Right - 1f;
                    }
                    foreach (BaseAlgorithm algCalc in base._arAlgStack)
                    {
                        if (LayoutType == BaseCell.LayoutPinEnumType.LayoutPinEnumEquallySpaced)
                        {
                            spaceUsed2 = this.LayoutAlgPins(algCalc, BasePin.PinDirection.Output, ptSrc, spaceUsed2);
                        }
                        else
                        {
                            iOutPinn = this.LayoutAlgPins2(algCalc, BasePin.PinDirection.Output, ptSrc, iOutPinn, inputp, outputp);
                        }
                    }
                    // The panel height becomes the bottom of the last checkbox plus 2.
                    if (controlarr.Count > 0)
                    {
                        goAlg.Height = (float)(controlarr[controlarr.Count - 1] as System.Windows.Forms.Control).Bottom + 2f;
                    }
                }
                base.Initializing = false;
            }
        }

        // Brings checkbox n, pin n and DSP input n into line. n is parsed from the checkbox text,
        // not taken from its list position.
        public void t_CheckedChanged(object sender, EventArgs evt)
        {
            // If the algorithm reports the input as unavailable, the box is cleared with the
            // handler detached, so this does not run again from inside itself.
            if (!((IInSh)base.AlgStack[0]).IsInputAvailable(this.controlarr.IndexOf(sender)))
            {
                ((InputCtrl)sender).CheckedChanged -= new EventHandler(this.t_CheckedChanged);
                ((InputCtrl)sender).Checked = false;
                ((InputCtrl)sender).CheckedChanged += new EventHandler(this.t_CheckedChanged);
            }
            int n = int.Parse(((InputCtrl)sender).Text);
            if (!((InputCtrl)sender).Checked)
            {
                if (((base.AlgStack[0] as BaseAlgorithm).Pins[n] as BasePin).Active)
                {
                    ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[n].used = false;
                }
                ((base.AlgStack[0] as BaseAlgorithm).Pins[n] as BasePin).Active = false;
                // Unchecking removes only the first link attached to the pin.
                if (((base.AlgStack[0] as BaseAlgorithm).Pins[n] as GoPort).LinksCount > 0)
                {
                    GoPortLinkEnumerator enumerator = ((base.AlgStack[0] as BaseAlgorithm).Pins[n] as GoPort).Links;
                    enumerator.MoveNext();
                    IGoLink link = enumerator.Current;
                    base.Document.Remove((GoObject)link);
                }
            }
            else
            {
                ((base.AlgStack[0] as BaseAlgorithm).Pins[n] as BasePin).Active = true;
            }
            // If the DSP still marks channel n as used at this point, the box and pin are turned
            // off without raising the event again.
            if (((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[n].used)
            {
                ((InputCtrl)controlarr[n]).CheckedChanged -= t_CheckedChanged;
                ((InputCtrl)controlarr[n]).Checked = false;
                (((BaseAlgorithm)base.AlgStack[0]).Pins[n] as BasePin).Active = false;
                ((InputCtrl)controlarr[n]).CheckedChanged += t_CheckedChanged;
            }
            // A box that is still checked claims the channel. The last active pin count is then
            // passed to the algorithm.
            if (((InputCtrl)sender).Checked)
            {
                ((base.AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[n].used = true;
            }
            (base.AlgStack[0] as IInSh).UpdateLastActiveChannel(LastActiveChannelIndex());
        }

        // Sends an empty data list, because this block has no parameters of its own to send.
        public override void PackData(object sender, EventArgs evt)
        {
            ArrayList data = new ArrayList();
            this.SendData(sender, data);
        }
    }
}
