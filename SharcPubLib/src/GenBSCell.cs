/*
 * Manages a bitstream input cell whose single drop-down lists the input resources reported by the
 * first algorithm and sends the chosen one to it. The drop-down raises PopulateList to refill
 * itself through UpdateControl, and SelectionChanged to send through PackData2. PackData2 keeps
 * the last sent value in dataarr and sends again only on a change. The selection survives
 * serialization in saveditem, which FinishDeserialize puts back into the list and then clears.
 */
using System;
using System.Collections;	
using System.ComponentModel;	// Design classes
using System.Drawing;   
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;

using SharcPubLib.Control;

namespace SharcPubLib
{

    [Serializable()]
    [Analog.Data.UIable()]

    [Analog.BaseLib.Cell.CellFriendlyName("Bitstream")]
    [System.ComponentModel.Description("Bitstream I/P")]
    [DisplayName("Generic Bitstream Input")]
    [ToolboxBitmap(typeof(RALDARENCtrls.ICInput), "Icons.inputcell.ico")]
    [ToolboxItem(false)]

    [Analog.BaseLib.Cell.RequiredAlgIntfAttribute(new Type[] { typeof(IGenBSInput) })]
    [Analog.BaseLib.Cell.Stacking(Analog.BaseLib.Cell.StackingAttribute.StackDir.Horizontal)]
    [System.ComponentModel.Category("IO")]

    public class GenBSCell : BaseCell
    {
        // Selection loaded by deserialization, kept until FinishDeserialize restores it.
        protected Object saveditem;
        // One-element list holding the last selection sent; it stays null until the first send.
        protected ArrayList dataarr;
        /// <summary>
        /// Constructor
        /// </summary>
        public GenBSCell()
            : base()
        {
        }


        public GenBSCell(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // A missing entry leaves saveditem null, because the exception is swallowed.
                saveditem = info.GetValue("saveditem", typeof(object));
            }
            catch
            {
            }
        }


        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // A selection not yet restored takes priority over the drop-down, so saving right
            // after loading keeps it.
            object item = null;
            if (saveditem != null)
                item = saveditem;
            else
                if (controlarr.Count > 0)
                item = ((GenBSIPCtl)controlarr[0]).SelectedItem;

            info.AddValue("saveditem", item);
        }

        /// <summary>
        /// Callback from Protocol . deserialized object has the current value, 
        /// current configuration is read fresh from dsp
        /// resources moved to controlled collection outside core resource list
        /// in order to expose this (filtered by isactive collection and dsp) 
        /// </summary>
        public override void FinishDeserialize()
        {
            try
            {
                // The saved item is added before it is selected, because the list may not hold it
                // yet.
                if (AlgorithmPanelControl.Controls.Count > 0)
                {
                    ((GenBSIPCtl)controlarr[0]).Items.Add(saveditem);
                    ((GenBSIPCtl)controlarr[0]).SelectedItem = (String)saveditem;
                }
                saveditem = null;
            }
            catch
            {
            }
        }



        /// <summary>
        /// This function is repetedly called everytime the number of pin changes, 
        /// on copy and paste and copying and grow/shring
        /// need to recreate as required
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            // Every other method uses only controlarr[0], so only the first control created takes
            // part.
            GenBSIPCtl i = new GenBSIPCtl();
            i.SelectionChanged += new EventHandler(PackData2);
            // call back when app. populates i list 
            i.PopulateList += new EventHandler(UpdateControl);
            return i;
        }

        /// <summary>
        /// Adds the algorithm and refreshes the resource selection
        /// </summary>
        /// <param name="tAlg"></param>
        /// <param name="sDspName"></param>
        /// <returns></returns>
        public override BaseAlgorithm AddAlgorithm(System.Type tAlg, string sDspName)
        {
            BaseAlgorithm b = base.AddAlgorithm(tAlg, sDspName);
            // Clipboard copies, and cells without a control, skip the refresh and the send.
            if (this.controlarr.Count == 0 || this.IsClipboardCopy)
                return b;

            // After the refill, the current selection is reassigned and PackData2 then pushes it
            // to the algorithm.
            UpdateControl(controlarr[0], new EventArgs());
            // update current selection 
            ((GenBSIPCtl)controlarr[0]).SelectedItem = ((GenBSIPCtl)controlarr[0]).SelectedItem;
            // force algorithm to  update current selection 
            PackData2(controlarr[0], new EventArgs());
            return b;
        }

        // Refills the drop-down. The current selection goes first, then every reported resource
        // that is not equal to it. With no selection, the first item is chosen.
        public void UpdateControl(object sender, EventArgs evt)
        {
            if (DesignMode)
                return;

            System.Collections.ArrayList a = ((IGenBSInput)AlgStack[0]).GetAvailableResources();
            object cur = ((GenBSIPCtl)controlarr[0]).SelectedItem;
            ((GenBSIPCtl)controlarr[0]).Items.Clear();
            if (cur != null && (string)cur != "")
                ((GenBSIPCtl)controlarr[0]).Items.Add(cur);

            String l_longest = "";
            foreach (object o in a)
            {
                if (o.ToString().Length > l_longest.Length)
                    l_longest = o.ToString();

                // Compares values, so a resource equal to the selection is skipped.
                if (!Equals(o, cur))
                    ((GenBSIPCtl)controlarr[0]).Items.Add(o);
            }

            GenBSIPCtl c = controlarr[0] as GenBSIPCtl;
            if (cur != null)
                c.SelectedItem = (string)cur;
            else if (c.Items.Count > 0)
                c.SelectedItem = (string)((GenBSIPCtl)controlarr[0]).Items[0];
        }



        /// <summary>
        /// There is no cell-specific interface 
        /// the cell interface common to all alg needs to be defined
        /// </summary>
        public override void PackData(object sender, EventArgs evt)
        {
        }

        // Sends the selected item to the algorithm as a one-string list. The first call always
        // sends. Later calls send only when the selection differs from the last sent string, and
        // then replace it. DisableCommunication follows every send.
        public void PackData2(object sender, EventArgs evt)
        {
            if (DesignMode)
                return;

            if (dataarr == null)
            {
                dataarr = new ArrayList();
                dataarr.Add(((GenBSIPCtl)sender).SelectedItem.ToString());
                SendData(sender, dataarr);
                DisableCommunication();
                return;
            }

            if ((String)dataarr[0] != ((GenBSIPCtl)sender).SelectedItem)
            {
                dataarr.Clear();
                dataarr.Add(((GenBSIPCtl)sender).SelectedItem.ToString());
                SendData(sender, dataarr);
                DisableCommunication();
            }
        }
    }
}
