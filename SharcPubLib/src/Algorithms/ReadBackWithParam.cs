/*
 * Links a read-back block's Windows Forms controls to its DSP algorithms, pairing each
 * ReadBackCtrlWithParameter in controlarr with the algorithm at the same position in AlgStack.
 * CreateAlgCtrl builds and wires each control, and AddAlgorithm refreshes every sample list
 * through DropDown and then styles the last control for the chip family. SampleChanged moves the
 * algorithm's resource reservation to the chosen sample. PackData and PackDataForceCapture send a
 * control's settings through SendData, and RenderData writes the value that comes back into the
 * first control of the sending algorithm. GetObjectData saves per-control settings, and
 * FinishDeserialize reapplies values from savedcontrolarr and then clears it. Nearly every entry
 * point first calls ProtectionHelper.IsActive with its own key.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using Analog.Data;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;

using RALDARENCtrls;
using SharcPubLib;
using WeldeLin;

#endregion

namespace SharcPubLib
{
    /// <summary>
    /// A cell whose settings live in ReadBackCtrlWithParameter controls; the attribute list
    /// requires its algorithms to offer IReadBackWithParam, which DropDown and SampleChanged cast
    /// to.
    /// </summary>
    [Serializable]
    [System.Drawing.ToolboxBitmap(typeof(RALDARENCtrls.Surround), "Icons.ReadBack.ico")]
    [UIable]
    [CellFriendlyName("Generic ReadBack")]
    [StackingAttribute(StackingAttribute.StackDir.StackDev)]
    [RequiredAlgIntfAttribute(new Type[] { typeof(IReadBackWithParam) })]
    [Description("DSP Readback - Generic")]
    [DisplayName("Reads specific sample value back\nfrom the DSP at any point in a\nblock schematic design. ")]
    [ToolboxItem(false)]
    [Category("Basic DSP")]
    public class ReadBackWithParam : BaseCell
    {
        // Flat list consumed by index in FinishDeserialize: per control, one double, then a bool
        // only for floating-point chips, then the int sample index; set to null once consumed.
        ArrayList savedcontrolarr;

        // Runs ModuleBootstrap.Initialize before any other member of this cell is used.
        [MethodImpl(MethodImplOptions.NoInlining)] public ReadBackWithParam() { ModuleBootstrap.Initialize(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Nothing beyond the caller's own entries is written unless IsActive returns true for
            // this key.
            if (ProtectionHelper.IsActive(2872))
            {
                base.GetObjectData(info, context);
                // Any failure stops writing partway; entries already added stay and no exception
                // reaches the caller.
                try
                {
                    // The count comes first so a reader knows how many indexed key sets follow.
                    info.AddValue(ProtectionHelper.GetString(311246), controlarr.Count);
                    foreach (ReadBackCtrlWithParameter ctrl in controlarr)
                    {
                        // Keys are a base string plus the control's position, so the second
                        // control's entries end in "1"; IndexOf scans the list on every call.
                        info.AddValue(ProtectionHelper.GetString(312430) + controlarr.IndexOf(ctrl).ToString(), ctrl.numericTextBox1.Value);
                        info.AddValue(ProtectionHelper.GetString(312448) + controlarr.IndexOf(ctrl).ToString(), ctrl.radioButton1.Checked);
                        // The combo box holds boxed ints, so the selected sample index is stored
                        // as an int, or 0 when nothing is selected.
                        info.AddValue(ProtectionHelper.GetString(311270) + controlarr.IndexOf(ctrl).ToString(), ctrl.ComboBox.SelectedItem != null ? (int)ctrl.ComboBox.SelectedItem : 0);
                    }
                }
                catch
                { }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FinishDeserialize()
        {
            // Unlike GetObjectData, this returns when IsActive is true, so restoring happens only
            // when it reports false.
            if (ProtectionHelper.IsActive(2876)) return;

            // A bad cast or a short savedcontrolarr silently stops restoring the remaining
            // controls, but the list is still cleared below.
            try
            {
                // Single read cursor into savedcontrolarr shared by all controls, so every branch
                // must consume exactly its control's entries in order.
                int i = 0;
                foreach (ReadBackCtrlWithParameter ctrl in controlarr)
                {
                    ((BaseAlgorithm)AlgStack[0]).Dsp.GetInterfaceType();
                    // The chip family is always taken from the first algorithm's Dsp, whichever
                    // control is being restored.
                    if (((BaseAlgorithm)AlgStack[0]).Dsp is RALDARENCtrls.IDspSigmaCode2ndto3rd)
                    {
                        ctrl.ChipType = ProtectionHelper.GetString(312458);
                        ctrl.newButton1.ButtonDark = Color.MediumSeaGreen;
                        ctrl.newButton1.ButtonLight = Color.LightGreen;
                        // The second box is derived from the saved first value so the pair adds up
                        // to 28; a saved 5 gives 23.
                        ctrl.numericTextBox2.Value = 28 - (double)savedcontrolarr[i++];
                    }
                    else if (((BaseAlgorithm)AlgStack[0]).Dsp is RALDARENCtrls.IDspSigma3IC)
                    {
                        ctrl.ChipType = ProtectionHelper.GetString(312478);
                        ctrl.newButton1.ButtonDark = Color.MediumSeaGreen;
                        ctrl.newButton1.ButtonLight = Color.LightGreen;
                        // Same derivation with a total of 32.
                        ctrl.numericTextBox2.Value = 32 - (double)savedcontrolarr[i++];
                    }
                    else if (((BaseAlgorithm)AlgStack[0]) is RALDARENCtrls.IDspFloatingPoint)
                    {
                        // This test checks the algorithm object itself rather than its Dsp for the
                        // floating-point interface.
                        ctrl.ChipType = ProtectionHelper.GetString(312498);
                        // Both boxes are capped at 32 before values are set, so a restored value
                        // of up to 32 fits.
                        ctrl.numericTextBox1.Maximum = 32;
                        ctrl.numericTextBox2.Maximum = 32;
                        ctrl.newButton1.ButtonDark = Color.MediumSlateBlue;
                        ctrl.newButton1.ButtonLight = Color.LightBlue;
                        // Reads the entry without advancing the cursor; the next line reads the
                        // same entry, so a saved 5 gives 5 and 27, the same pair AddAlgorithm
                        // defaults to.
                        ctrl.numericTextBox1.Value = (double)savedcontrolarr[i];
                        ctrl.numericTextBox2.Value = 32 - (double)savedcontrolarr[i++];
                        // Both boxes are locked and greyed out, so the user can't change the
                        // floating-point split.
                        ctrl.numericTextBox1.Enabled = false;
                        ctrl.numericTextBox2.Enabled = false;
                        ctrl.numericTextBox1.BackColor = Color.Gray;
                        ctrl.numericTextBox2.BackColor = Color.Gray;
                        // Only this branch consumes a saved bool for the radio buttons; the others
                        // leave radioButton1 as it was.
                        ctrl.radioButton1.Checked = (bool)savedcontrolarr[i++];
                    }
                    else
                    {
                        // Default chip family: the pair adds up to 24, so a saved 1 gives 23.
                        ctrl.numericTextBox2.Value = 24 - (double)savedcontrolarr[i++];
                    }

                    // This keeps one of the two radio buttons selected; IsDouble and PackData read
                    // them.
                    if (!ctrl.radioButton1.Checked)
                    {
                        ctrl.radioButton2.Checked = true;
                    }

                    // The combo box items are ints, so assigning a boxed int selects the matching
                    // sample.
                    ctrl.ComboBox.SelectedItem = (int)savedcontrolarr[i++];
                }
            }
            catch
            { }

            // Dropping the list means a second call fails inside the try and restores nothing.
            savedcontrolarr = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BaseAlgorithm AddAlgorithm(System.Type tAlg, string sDspName)
        {
            BaseAlgorithm BaseAlg = null;

            // When IsActive is true for this key, no algorithm is added and null is returned.
            if (!ProtectionHelper.IsActive(2880))
            {
                BaseAlg = base.AddAlgorithm(tAlg, sDspName);

                for (int i = 0; i < controlarr.Count; i++)
                {
                    // Every control's sample list is rebuilt, not just the new one, so all of them
                    // reflect the current block size.
                    DropDown(controlarr[i], new EventArgs());
                }

                // A clipboard copy skips the chip styling and defaults below, leaving the copied
                // control's settings in place.
                if (!IsClipboardCopy)
                {
                    // Styling always goes to the last control in controlarr, with the colors and
                    // chip type depending on the family of the returned algorithm's Dsp.
                    if (BaseAlg.Dsp is RALDARENCtrls.IDspSigmaCode2ndto3rd)
                    {
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).ChipType = ProtectionHelper.GetString(312458);
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonDark = Color.MediumSeaGreen;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonLight = Color.LightGreen;
                    }
                    else if (BaseAlg.Dsp is RALDARENCtrls.IDspSigma3IC)
                    {
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).ChipType = ProtectionHelper.GetString(312478);
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonDark = Color.MediumSeaGreen;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonLight = Color.LightGreen;
                    }
                    else if (BaseAlg is IDspFloatingPoint)
                    {
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).ChipType = ProtectionHelper.GetString(312498);
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox1.Maximum = 32;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox2.Maximum = 32;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox1.Value = 5;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox2.Value = 27;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox1.Enabled = false;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox2.Enabled = false;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox1.BackColor = Color.Gray;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).numericTextBox2.BackColor = Color.Gray;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonDark = Color.MediumSlateBlue;
                        ((ReadBackCtrlWithParameter)controlarr[controlarr.Count - 1]).newButton1.ButtonLight = Color.LightBlue;
                    }
                }
            }

            // Null when the protection check blocked the add.
            return BaseAlg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            // Each new control gets its events wired here; the cell's handlers find the control
            // again by its position in controlarr.
            ReadBackCtrlWithParameter c = new ReadBackCtrlWithParameter();
            c.DropDown += new EventHandler(this.DropDown);
            c.SampleChanged += new EventHandler(this.SampleChanged);
            // Starting bound for the sample list; DropDown later replaces it with the algorithm's
            // block size.
            c.MaxSampleValue = 64;

            // The handler from DefineUI is attached before the index is set, so the first
            // selection passes through it.
            c.ComboBox.SelectedIndexChanged += this.DefineUI(a, ProtectionHelper.GetString(311280), c.ComboBox, ProtectionHelper.GetString(311302), c.ComboBox.SelectedIndex);

            // Assigning index 0 needs the combo box to already hold items at this point.
            c.ComboBox.SelectedIndex = 0;
            // A value request sends data through PackDataForceCapture, not PackData.
            c.RequestValue += new EventHandler(PackDataForceCapture);

            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DropDown(object sender, EventArgs evt)
        {
            // The sample list is rebuilt only when IsActive returns false for this key.
            if (ProtectionHelper.IsActive(2884))
            {
                return;
            }
            else
            {
                // This assumes the sender is a ReadBackCtrlWithParameter; an empty or missing list
                // means there is nothing to keep.
                System.Windows.Forms.ComboBox myCmb = (sender as ReadBackCtrlWithParameter).ComboBox;
                if (myCmb == null || myCmb.Items.Count <= 0) return;

                // The current sample is remembered as a value, not a position, so it can be
                // reselected after the list is rebuilt; with no selection it falls back to 0.
                int selectedIndex = 0;
                if (myCmb.SelectedItem != null)
                {
                    selectedIndex = (int)myCmb.SelectedItem;
                }

                // If the sender isn't found in controlarr, the index stays 0 and the first
                // algorithm is used.
                int ctrlIndex = 0;
                int j = 0;
                for (j = 0; j < controlarr.Count; j++)
                {
                    if (controlarr[j] as ReadBackCtrlWithParameter == sender)
                    {
                        ctrlIndex = j;
                        break;
                    }
                }

                // With no algorithm yet there is no block size to read.
                if (AlgStack.Count == 0) return;

                BaseAlgorithm algDev = AlgStack[ctrlIndex] as BaseAlgorithm;
                if (algDev != null && algDev.Dsp != null && myCmb != null)
                {
                    ReadBackCtrlWithParameter ctrl = controlarr[ctrlIndex] as ReadBackCtrlWithParameter;

                    // The items are cleared before MaxSampleValue is set from the block size, so
                    // the list reflects only the current size.
                    ctrl.ComboBox.Items.Clear();

                    ctrl.MaxSampleValue = ((IReadBackWithParam)algDev).GetBlockSize();

                    // The earlier sample is reselected by value once the list holds the new range.
                    ctrl.ComboBox.SelectedItem = selectedIndex;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SampleChanged(object sender, EventArgs evt)
        {
            // The reservation is moved only when IsActive returns true for this key.
            if (ProtectionHelper.IsActive(2888))
            {
                int iCtrl = -1;
                for (int i = 0; i < controlarr.Count; i++)
                {
                    if ((ReadBackCtrlWithParameter)controlarr[i] == sender)
                    {
                        iCtrl = i;
                        break;
                    }
                }

                // Quit when no algorithm exists or the sender isn't one of this cell's controls.
                if (AlgStack.Count == 0 || iCtrl == -1)
                    return;

                BaseAlgorithm algDev = (BaseAlgorithm)AlgStack[iCtrl];
                // The algorithm's resources are given back before the new sample reserves its own.
                algDev.ReturnResources();

                // The chosen sample is taken as the combo box's int item, or 0 when nothing is
                // selected.
                System.Windows.Forms.ComboBox myCmb = (sender as ReadBackCtrlWithParameter).ComboBox;
                int selectedIndex = 0;
                if (myCmb.SelectedItem != null)
                {
                    selectedIndex = (int)myCmb.SelectedItem;
                }

                IReadBackWithParam algDevNew = (IReadBackWithParam)AlgStack[iCtrl];
                algDevNew.ReserveResources(selectedIndex);

                // Communication is turned off once the reservation has changed.
                DisableCommunication();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PackData(object sender, EventArgs evt)
        {
            // Nothing is sent when IsActive is true for this key.
            if (ProtectionHelper.IsActive(2892))
                return;

            // Packed order: the two box values, a mode string, a capture flag and the sample
            // index.
            ArrayList arr = new ArrayList();
            // The double is turned into text and parsed as int, so a value with a fractional part
            // would throw FormatException.
            arr.Add(int.Parse(((ReadBackCtrlWithParameter)sender).numericTextBox1.Value.ToString()));
            arr.Add(int.Parse(((ReadBackCtrlWithParameter)sender).numericTextBox2.Value.ToString()));

            // Mode string: the first one when radioButton1 is checked, a second one otherwise.
            if (((ReadBackCtrlWithParameter)sender).radioButton1.Checked)
                arr.Add(ProtectionHelper.GetString(312448));
            else
                arr.Add(ProtectionHelper.GetString(312512));
            // This flag is true here and false in PackDataForceCapture; it is the only difference
            // between the two lists.
            arr.Add(true);

            // A null SelectedItem makes this unboxing throw before anything is sent.
            arr.Add((int)((ReadBackCtrlWithParameter)sender).ComboBox.SelectedItem);

            SendData(sender, arr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PackDataForceCapture(object sender, EventArgs evt)
        {
            // Runs only when IsActive is true for its key, the opposite of PackData's guard; it is
            // reached through the control's RequestValue event.
            if (ProtectionHelper.IsActive(2896))
            {
                ArrayList arr = new ArrayList();
                arr.Add(int.Parse(((ReadBackCtrlWithParameter)sender).numericTextBox1.Value.ToString()));
                arr.Add(int.Parse(((ReadBackCtrlWithParameter)sender).numericTextBox2.Value.ToString()));

                if (((ReadBackCtrlWithParameter)sender).radioButton1.Checked)
                    arr.Add(ProtectionHelper.GetString(312448));
                else
                    arr.Add(ProtectionHelper.GetString(312512));
                arr.Add(false);

                arr.Add((int)((ReadBackCtrlWithParameter)sender).ComboBox.SelectedItem);

                SendData(sender, arr);
            }
        }

        // Only the first control's radio button is read; an empty controlarr throws.
        public bool IsDouble { [MethodImpl(MethodImplOptions.NoInlining)]get { return ((ReadBackCtrlWithParameter)controlarr[0]).radioButton2.Checked; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderData(object sender, PackageReturn package)
        {
            // Nothing is rendered when IsActive is true for this key.
            if (ProtectionHelper.IsActive(2900))
                return;

            if (package == null) return;

            // The sender must be the algorithm whose first control shows the result.
            BaseAlgorithm algDev = sender as BaseAlgorithm;
            if (algDev == null) return;

            // Decimal mode reads ReturnData as double[]; byte mode reads ReturnBytes.
            bool isDouble = ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).radioButton2.Checked;

            if (isDouble)
            {
                // The label shows the first value formatted with a fixed format string, and the
                // tooltip shows the unformatted value.
                double[] values = package.ReturnData as double[];
                if (values != null && values.Length > 0)
                {
                    ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2.Text = values[0].ToString(ProtectionHelper.GetString(312528));
                    ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).toolTip1.SetToolTip(((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2, values[0].ToString());
                }
            }
            else
            {
                // ReturnBytes may be a byte[] directly or an object[] whose first element is the
                // byte[].
                byte[] values = package.ReturnBytes as byte[];
                if (values == null)
                {
                    object[] objs = package.ReturnBytes as object[];
                    if (objs != null && objs.Length > 0)
                    {
                        values = objs[0] as byte[];
                    }
                }

                // At least three bytes are needed; the first three branches read indexes 0 to 3,
                // and the last reads only 0 to 2.
                if (values != null && values.Length > 2)
                {
                    // Each chip family gets its own byte format and separator, and the
                    // floating-point branch uses a different separator for its tooltip than for
                    // its label; the Sigma3IC test reads the first algorithm in AlgStack rather
                    // than the sender.
                    if (algDev.Dsp is RALDARENCtrls.IDspSigmaCode2ndto3rd)
                    {
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2.Text = values[0].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[1].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[2].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[3].ToString(ProtectionHelper.GetString(312536));
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).toolTip1.SetToolTip(((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2, values[0].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[1].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[2].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[3].ToString(ProtectionHelper.GetString(312536)));
                    }
                    else if (((BaseAlgorithm)AlgStack[0]).Dsp is RALDARENCtrls.IDspSigma3IC)
                    {
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2.Text = values[0].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[1].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[2].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[3].ToString(ProtectionHelper.GetString(312550));
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).toolTip1.SetToolTip(((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2, values[0].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[1].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[2].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312558) + values[3].ToString(ProtectionHelper.GetString(312550)));
                    }
                    else if (algDev is IDspFloatingPoint)
                    {
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2.Text = values[0].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312564) + values[1].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312564) + values[2].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312564) + values[3].ToString(ProtectionHelper.GetString(312550));
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).toolTip1.SetToolTip(((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2, values[0].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312542) + values[1].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312542) + values[2].ToString(ProtectionHelper.GetString(312550)) + ProtectionHelper.GetString(312542) + values[3].ToString(ProtectionHelper.GetString(312550)));
                    }
                    else
                    {
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2.Text = values[0].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[1].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[2].ToString(ProtectionHelper.GetString(312536));
                        ((ReadBackCtrlWithParameter)algDev.algcontrols[0]).toolTip1.SetToolTip(((ReadBackCtrlWithParameter)algDev.algcontrols[0]).returnnumber2, values[0].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[1].ToString(ProtectionHelper.GetString(312536)) + ProtectionHelper.GetString(312542) + values[2].ToString(ProtectionHelper.GetString(312536)));
                    }
                }
            }
        }
    }

    /// <summary>The algorithms the read-back cell with a parameter takes: block size and the reservation for a selected sample.</summary>
    public interface IReadBackWithParam
    {
        int GetBlockSize();

        bool ReserveResources(int a);
    }
}
