/*
 * Runs a schematic output cell with a single drop-down list of PCM output resources taken from the
 * IOutputPCMxResources algorithm. Opening the list refills it through UpdateControl. A committed
 * choice is sent to the model through PackData2 as a one-item list holding the resource text. The
 * saveditem field carries the chosen item through saving and copy/paste and is set back to null
 * once FinishDeserialize or a paste has applied it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization;

using RALDARENCtrls;

using Northwoods.Go;
using Analog.Data;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Cell;
using SharcPubLib;

namespace SharcPubLib
{
		// A plugin that defines a cell. 

		[Serializable]
		[Analog.BaseLib.Cell.StackingAttribute(StackingAttribute.StackDir.VS)]
		[Category("IO")]
		[Analog.BaseLib.Cell.RequiredAlgIntfAttribute(new Type[] { typeof(IOutputPCMxResources) })] 
		[Analog.Data.UIable]
		[DisplayName("Signal PCMx Output"),
		Analog.BaseLib.Cell.CellFriendlyName("PCMx Output"), 
		Description("PCMx Output"),
		ToolboxBitmap(typeof(OutputCell), "Icons.Outputcell.ico"),
		ToolboxItem(false)]
		public class PCMxOutputCell : BaseCell 
		{
			// The selection waiting after a load or copy; it is null once applied.
			protected Object saveditem;
			protected ArrayList dataarr ; //Add Data to Arraylist, so Evaluate knows what to do
			// Holds the state set by SuspendUpdate; a change from true to false triggers one list
			// refresh.
			protected bool _bSuspendUpdate;

			public PCMxOutputCell() : base()
			{
			}


			public PCMxOutputCell(SerializationInfo info, StreamingContext context) : base(info, context) 
			{
				try 
				{
				// A missing key is swallowed, leaving saveditem null.
				saveditem = info.GetValue("saveditem",typeof(Object));
				} 
				catch 
				{
				}
			}
		       
		
			public override void GetObjectData(SerializationInfo info, StreamingContext context) 
			{
				base.GetObjectData(info, context);
				// An unapplied loaded item wins, so saving before FinishDeserialize keeps the
				// loaded choice; otherwise the first panel control's selection is used, or null if
				// the panel is empty.
				Object objTemp = null;
			 		if (saveditem != null)
				 		objTemp = saveditem; 
				    else
				    {
				       if (AlgorithmPanelControl.Controls.Count != 0)
				         objTemp = ((ComboBox)(AlgorithmPanelControl.Controls[0])).SelectedItem;
					}	
				     info.AddValue("saveditem",objTemp);
			}
			// this function is called in the base cell where we finish
			// deserialization. We reinitialize the dropdown control from the
			// this ctrl - save key, saveddata.  
			
			public override void FinishDeserialize() 
			{
				// The saved item is added to the list and selected, and UpdateControl fills in the
				// rest later; exceptions are swallowed.
				try 
				{
					
					// Init the combo box with the saved data.
					if (AlgorithmPanelControl.Controls.Count != 0) 
					{
						((ComboBox)(AlgorithmPanelControl.Controls[0])).Items.Add(saveditem);
						((ComboBox)(AlgorithmPanelControl.Controls[0])).SelectedItem = saveditem;
					}
					saveditem = null;
				} 
				catch 
				{
				}
			}


			// Creates the algorithm control . 

		    public override System.Windows.Forms.Control CreateAlgCtrl(int index) 
		    {
                ComboBox c; 
				// A hidden panel gets a disabled list, which still receives the handlers attached
				// below.
				if (false == AlgorithmPanelControl.Visible) 
				{
					return c = new ComboBox{ Enabled=false};	
				}
				else 
				{
					c = new ComboBox();
					// The font is one point smaller than the label's, and DropDownList allows only
					// listed entries to be chosen.
					float size = Label.Font.Size - 1;
					c.Font = new Font("Arial", size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
					c.DropDownStyle = ComboBoxStyle.DropDownList;
					c.Size = new System.Drawing.Size(45, 17);
				}		
                
				c.DropDown += new EventHandler(UpdateControl);
			
				// Asynchronous Event handler
                c.SelectionChangeCommitted += new EventHandler(PackData2);

                c.SelectionChangeCommitted += DefineUI(index, "SelectionChangeCommitted", c, "SelectedIndex", c.SelectedIndex);
                return c; 
			}
			
			public override BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
			{
				BaseAlgorithm algATemp = base.AddAlgorithm(tAlg, sDspName);

				// Clipboard copies and cells without controls skip the setup below.
				if (controlarr.Count == 0 || IsClipboardCopy)
					return algATemp;

				// Find the alg , call update on it,  
				UpdateControl(controlarr[0], new EventArgs());
				(controlarr[0] as ComboBox).SelectedItem = (controlarr[0] as ComboBox).Items[0];

				// then call PackData2() to init Dsp Chain
				PackData2(controlarr[0], new EventArgs());

				return algATemp;
			}

			// Updates the control in the cell.
			public void UpdateControl(object sender, EventArgs evt)
			{
				ArrayList t = (AlgStack[0] as IOutputPCMxResources).GetAvailableResources();
				 Object objStore = ((ComboBox)controlarr[0]).SelectedItem;

				// Clear the list 
				((ComboBox)controlarr[0]).Items.Clear(); 
				
				// The current choice stays first and is not added again when an equal one is in
				// the fresh list.
				if (objStore != null && (string)objStore != "")
					((ComboBox)controlarr[0]).Items.Add(objStore); 
				
				string max = "";
				foreach (object t1 in t) 
				{
					if (t1.ToString().Length > max.Length)
						max = t1.ToString();

					// avoid choosing the same thing again
					if (!Equals(t1, objStore)) 
						((ComboBox)controlarr[0]).Items.Add(t1);
				}
				
				// Grab control
				ComboBox m = controlarr[0] as ComboBox;

				// IndexOf reselects the kept item; with no prior choice nothing is selected.
				if (objStore != null)
					m.SelectedIndex = m.Items.IndexOf(objStore);
				
				// Resize the control drop down to the size of the string 		
				Graphics g=m.CreateGraphics(); 
				// The width fits the longest resource name plus 30 pixels; e.g. a name measuring
				// 40 pixels gives a width of 70.
				SizeF sz = g.MeasureString(max, m.Font);
				m.Width = (int)sz.Width + 30; 
				g.Dispose();
			}
			
			// Just to keep base happy 
			public override void PackData(object sender, EventArgs evt)
			{
			}

			public void PackData2(object sender, EventArgs evt)
			{ 
				// The first call always sends; later calls send only when dataarr[0] is not the
				// same object as the current selection, and they reuse the list.
				if (dataarr == null)
				{
					dataarr = new ArrayList();
					dataarr.Add(((ComboBox)sender).SelectedItem.ToString());
					SendData(sender, dataarr); 

					DisableCommunication();
				}
				else if (dataarr[0] != ((ComboBox)sender).SelectedItem)
				{
					dataarr.Clear();
					dataarr.Add(((ComboBox)sender).SelectedItem.ToString());
					SendData(sender, dataarr); 

					DisableCommunication();
				}
			}

			protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting)
			{
				// Copying stores the source's selection on the new cell. Pasting selects and sends
				// it only if the target algorithm still lists it as available, and it always
				// clears the pending item.
				if (bPasting == false)					
				{
					if (controlarr.Count > 0)
						(cellNew as PCMxOutputCell).saveditem = (controlarr[0] as ComboBox).SelectedItem;
				}
				else
				{
					PCMxOutputCell cellTarget = cellNew as PCMxOutputCell;
					if (saveditem != null && 
						cellNew.AlgStack.Count > 0)
					{
						ArrayList allCirEntries; 
						allCirEntries = (cellNew.AlgStack[0] as IOutputPCMxResources).GetAvailableResources();
						if (allCirEntries.Contains(saveditem) == true)
						{
							(cellNew.controlarr[0] as ComboBox).SelectedItem = saveditem;
							cellTarget.PackData2(cellTarget.controlarr[0], new EventArgs());
						}
					}
					cellTarget.saveditem = null;
				}
				return true;
			}

		public virtual void SuspendUpdate(bool bSuspend)
        {
			// Only a change from suspended to resumed refreshes the list; every other call just
			// stores the flag.
			if (_bSuspendUpdate == true && bSuspend == false)
			{
				_bSuspendUpdate = bSuspend;
				UpdateControl(controlarr[0], new EventArgs());
			}
			else
			{
				_bSuspendUpdate = bSuspend;
			}
        }


		}
}
