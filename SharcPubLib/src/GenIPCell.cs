/*
 * Runs a schematic input cell. Each channel has a BSIPCtrl that pairs a tick box with a pick-list
 * of resources taken from the IGenericInput algorithm. Ticking a channel turns its pin on or off
 * and claims or frees that channel's entry in the IDSPSharcIC InputsTicked table. Ticking also
 * reports the highest active pin to the algorithm. A pick-list change is sent with SendData as the
 * resource text plus the channel number. The fields saveditem, selectedin and usedin carry
 * settings through saving and copy/paste until FinishDeserialize or the paste branch of
 * copyCellAttributes applies them and sets them back to null.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.Serialization;

using Northwoods.Go;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Cell;
using RALDARENCtrls;

using SharcPubLib;
using SharcPubLib.Control;

namespace SharcPubLib
{
		// A plugin that defines a cell. 

	[Serializable]
	[Analog.BaseLib.Cell.StackingAttribute(StackingAttribute.StackDir.VS)]
	[Analog.Data.UIable]
	[Category("IO"), 
	Description("Signal Input"),
	DisplayName("I/P"), 
	ToolboxItem(false),
	ToolboxBitmap(typeof(ICInput), "Icons.inputcell.ico"),
	Analog.BaseLib.Cell.CellFriendlyName("Signal I/P"), 
	Analog.BaseLib.Cell.RequiredAlgIntfAttribute(new Type[] { typeof(IGenericInput) })] 
	public class GenIPCell : BaseCell 
	{
		// Per-channel pick-list text waiting to be restored after a load or copy; it is null once
		// applied.
		protected ArrayList saveditem;
		// Indexes of ticked channels, and of channels marked used in InputsTicked, waiting
		// alongside saveditem.
		protected ArrayList selectedin , usedin;
		protected ArrayList dataarr;

		public GenIPCell() : base()
		{
		}

		// The first missing key ends reading in the catch, so that field and the ones after it
		// stay null.
		public GenIPCell(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			try 
			{
				saveditem = (ArrayList)info.GetValue("saveditem",typeof(ArrayList));
				selectedin = (ArrayList)info.GetValue("selectedin",typeof(ArrayList));
				usedin = (ArrayList)info.GetValue("usedin",typeof(ArrayList));
			} 
			catch 
			{
			}
		}
		
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			base.GetObjectData(info, context);
			// Unapplied loaded text wins, so saving before FinishDeserialize keeps what was
			// loaded; otherwise the selection of each of the first RepCount controls is read.
			ArrayList tmpCtrlData = new ArrayList();
			if (saveditem!=null)
			{
				foreach (object obj in saveditem)
					tmpCtrlData.Add(obj);
			}
			else if (controlarr.Count != 0) 
			{
				for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
				{
					tmpCtrlData.Add(((BSIPCtrl)(controlarr[i])).SelectedItem.ToString());
				}
			}
			info.AddValue("saveditem", tmpCtrlData);		

				// With a live DSP, each channel's tick and InputsTicked flag are read; without
				// one, the pending selectedin list is written to both keys, so every ticked
				// channel is also stored as used.
				ArrayList tmpselectedin = new ArrayList();
			{   
					ArrayList tmpusedin = new ArrayList();
		{   
	     		int i;
				if (AlgStack.Count > 0 && (AlgStack[0] as BaseAlgorithm).Dsp != null)
				{
					for(i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
					{
						if (((BSIPCtrl)(controlarr[i])).Checked)
							tmpselectedin.Add(i);
						
						if (((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used)
							tmpusedin.Add(i);
					}
				}
				else 
				{
					if (selectedin != null)
					{
						foreach (int j in selectedin)
						{
							tmpselectedin.Add(j);
							tmpusedin.Add(j);
						}
					}
				}
				info.AddValue("selectedin", tmpselectedin);			
				info.AddValue("usedin", tmpusedin);	
				}
				}
		}

		// this function is called in the base cell where we finish
		// deserialization. We reinitialize the dropdown control from the
		// this ctrl - save key, saveddata.  
		public override void FinishDeserialize() 
		{

			// Exceptions are swallowed, so a failure stops restoring at that point and leaves
			// later channels as they were created.
			try 
			{				
				// Fill the controls with the available resources and the saved data.
				
				if (AlgorithmPanelControl.Controls.Count != 0) 
				{
					// Every channel's list receives the full available-resource list before its
					// saved text is selected.
					ArrayList tmpitems = ((IGenericInput)AlgStack[0]).GetAvailableResources(); 
					for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
					{
						foreach (object temp in tmpitems)
							((BSIPCtrl)(controlarr[i])).Items.Add(temp);
						((IGenericInput)AlgStack[0]).MakenonschematicloadFalse(false);
						((BSIPCtrl)(controlarr[i])).SelectedItem = (string)saveditem[i];
					}
				}
				
				// Ticks and pin activity follow selectedin, and ticked channels are marked used in
				// InputsTicked so the restored channels hold their inputs.
				for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
				{
					if (selectedin.Contains(i))
					{
						((BSIPCtrl)(controlarr[i])).Checked = true;
						((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[i]).Active = true;
					}
					else 
					{
						((BSIPCtrl)(controlarr[i])).Checked = false;
						((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[i]).Active = false;
					}
					
					if (selectedin.Contains(i))
						((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = true;
				}
				
				// Clearing the pending lists makes later saves and copies read the live controls.
				selectedin = null;
				usedin = null; 
				saveditem = null;
			} 
			catch 
			{
			}
		}

		// Creates the algorithm control . 
		public override System.Windows.Forms.Control CreateAlgCtrl(int index) 
		{
            BSIPCtrl t; 

			// If the chain is in an slave section then just return a disabled control. There is no need for a
			// working control in this cell. This is a simple way of doing it.
			if (false == AlgorithmPanelControl.Visible) 
				return t = new BSIPCtrl{ Enabled=false};	

            // The caption is the channel number; t_CheckedChanged, UpdateControl and PackData2
            // parse Text back into the index, so it must stay numeric.
            t = new BSIPCtrl();
            t.Text = index.ToString();

            // The first two channels are activated by default
            if (index == 0 || index == 1)
            {
                t.Checked = true;
            }

            t.CheckedChanged += new EventHandler(t_CheckedChanged);

            // Pick-list changes go to the model through PackData2, and PopulateList refills the
            // list through UpdateControl.
            t.SelectionChanged += new EventHandler(PackData2);
            t.PopulateList += new EventHandler(UpdateControl);
            t.CheckedChanged += DefineUI(index, "CheckedChanged", t, "Checked", t.Checked);
            t.ComboB.SelectedIndexChanged += DefineUI(index, "SelectedIndexChanged", t.ComboB, "SelectedIndex", t.ComboB.SelectedIndex);
			return t; 
		}
		
		
		// Event Handlers that manipulate the control and updates the underlying algorithm. Note that any 
		// object "m" created here in this class such as a dropdown need to be hooked up here
		public void t_CheckedChanged(object sender, EventArgs evt) 
		{
            if(((BSIPCtrl)(controlarr[controlarr.IndexOf(sender)])).Enabled == false) return;	// We dont do anything when the bit selector is disabled

			// If the algorithm reports the input unavailable, the tick is cleared with this
			// handler unhooked, so the change does not re-enter it.
			if (!(AlgStack[0] as IGenericInput).IsInputAvailable(controlarr.IndexOf(sender)))
			{
				((BSIPCtrl)sender).CheckedChanged -= new EventHandler(t_CheckedChanged);
				((BSIPCtrl)sender).Checked = false;
				((BSIPCtrl)sender).CheckedChanged += new EventHandler(t_CheckedChanged);
			}
			
			// The channel index comes from the control's caption, not from its position in
			// controlarr.
			int index = int.Parse(((BSIPCtrl)sender).Text); 

			// Unticking frees the InputsTicked entry only if the pin was active, deactivates the
			// pin and removes the first link attached to it from the document.
			if (((BSIPCtrl)sender).Checked == false)
			{
				if (((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]).Active)
                    ((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[index].used = false;	 // Clear resource in the channel
				((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]).Active = false;
				if ((((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]) as GoPort).LinksCount > 0)
				{
                    GoPortLinkEnumerator e = (((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]) as GoPort).Links;
                    e.MoveNext();
                    IGoLink link = e.Current;
                    Document.Remove(link as GoObject);
				}
			}
			else 
			{
				((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]).Active = true;
			}

			// A channel whose entry is already marked used is forced unticked with its pin off,
			// again without re-entering; only a tick that survives this claims the entry below.
			if (((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[index].used)
			{
				((BSIPCtrl)(controlarr[index])).CheckedChanged -= new EventHandler(t_CheckedChanged);
				((BSIPCtrl)(controlarr[index])).Checked = false;
                ((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[index]).Active = false;
				((BSIPCtrl)(controlarr[index])).CheckedChanged += new EventHandler(t_CheckedChanged);
			}

            // The algorithm is then told the one-based position of the highest active pin.
            if (((BSIPCtrl)sender).Checked)
				((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[index].used = true;

            (AlgStack[0] as IGenericInput).UpdateLastActiveChannel(LastActiveChannelIndex());
		}

		
		public override BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
		{
			BaseAlgorithm algATemp = base.AddAlgorithm(tAlg, sDspName);

			// Clipboard copies and cells without controls return before the per-channel refresh.
			if (controlarr.Count == 0 || IsClipboardCopy)
				return algATemp;

			if(AlgStack.Count > 0 && (AlgStack[0] as BaseAlgorithm).Dsp != null)
            {
				// Each channel's list is refilled, its selection reassigned and its tick
				// re-checked against InputsTicked.
				for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
				{
				    UpdateControl(controlarr[i], new EventArgs());
					((BSIPCtrl)(controlarr[i])).SelectedItem = ((BSIPCtrl)(controlarr[i])).SelectedItem;
					// Once the first algorithm is in, a ticked channel holds this cell's own claim;
					// it is released so the used test in t_CheckedChanged meets only another
					// cell's, and the tick claims it again.
					if (AlgStack.Count > 1 && ((BSIPCtrl)(controlarr[i])).Checked)
						((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;

				 t_CheckedChanged(((BSIPCtrl)(controlarr[i])),  new EventArgs());
				}
            }
			return algATemp;
		}

		protected override void GrowReduceAlgorithm(Object sender, EventArgs e)
		{
			// After the base resizes the stack, every channel's tick is re-run, so pin activity
			// and InputsTicked match the new channel count.
			base.GrowReduceAlgorithm(sender, e); 
            if (AlgStack.Count > 0 && (AlgStack[0] as BaseAlgorithm).Dsp != null)
			{
				for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
				{
					// A ticked channel holds this cell's own claim, released as in AddAlgorithm.
					if (((BSIPCtrl)(controlarr[i])).Checked)
						((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;
					t_CheckedChanged(((BSIPCtrl)(controlarr[i])),  new EventArgs());
				}
			}
		}

		// GenIP should only replace wit a GenIP
		protected override bool changeICTypeCheck(Type icCurrent, Type icTarget)
		{
			return icCurrent == icTarget;
		}


		// Scans pins from the last one down and returns the one-based position of the highest
		// active pin, or 0 if none is active; e.g. with pins 0 and 2 active out of four, the scan
		// stops at ii=3 and returns 3.
		private int LastActiveChannelIndex()
		{
			int iRv=0;

			for(int ii=(AlgStack[0] as BaseAlgorithm).Pins.Count; ii>0; ii--)
			{
				if(((BasePin)(AlgStack[0] as BaseAlgorithm).Pins[ii-1]).Active == true)
				{
					iRv = ii;
					break;
				}
			}

			return iRv;
		}

		// Updates the control in the cell.
		public void UpdateControl(object sender, EventArgs evt)
		{
			// A list whose first entry is "IN" is left untouched.
			if (((BSIPCtrl)sender).Items.Count>0 && (string)((BSIPCtrl)sender).Items[0] == "IN")
				return;

			ArrayList t = (AlgStack[0] as IGenericInput).GetAvailableResources();

			int i =int.Parse(((BSIPCtrl)sender).Text); 

			// need to know what is in the control.
			Object objStore = ((BSIPCtrl)controlarr[i]).SelectedItem;

			// Clear the list 
			((BSIPCtrl)controlarr[i]).Items.Clear(); 
			// The current selection is kept as the first entry; each available resource is
			// appended unless it is equal to that selection.
			if (objStore != null && (string)objStore != "")
				((BSIPCtrl)controlarr[i]).Items.Add(objStore); 
			
			string max = "";
            foreach (object t1 in t) 
			{
				if (t1.ToString().Length > max.Length)
					max = t1.ToString();
				
				if (!Equals(t1, objStore)) 
					((BSIPCtrl)controlarr[i]).Items.Add(t1);								
			}

			// Grab control
			BSIPCtrl m = controlarr[i] as BSIPCtrl;
			
			// With no prior selection the first entry is chosen, so the list must not be empty.
			if (objStore != null) 
				m.SelectedItem = (string) objStore;
			else
				m.SelectedItem = (string)((BSIPCtrl)controlarr[i]).Items[0];
		}

		// Left empty; selection changes go through PackData2.
		public override void PackData(object sender, EventArgs evt)
		{
		}

		// Sends a two-item list, the selected resource text and then the channel number parsed
		// from Text, then calls DisableCommunication.
		public void PackData2(object sender, EventArgs evt)
		{ 
			dataarr = new ArrayList();
			dataarr.Add(((BSIPCtrl)sender).SelectedItem.ToString());

			dataarr.Add(int.Parse(((BSIPCtrl)sender).Text));

			SendData(sender, dataarr); 

			DisableCommunication();
		}

		// On copy, the pending lists are filled on cellNew. On paste, this cell's pending lists
		// are applied to cellNew's controls, and then cellNew's lists are cleared.
		protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting)
		{
			int iNumAlg = AlgStack.Count;
				
			// Cells with different algorithm counts are not copied, and false is returned.
			if (cellNew.AlgStack.Count != iNumAlg)
				return false;

			if (bPasting == true)
			{
				// Pasting without pending lists returns false.
				if (selectedin == null)
					return false;
				if (saveditem == null)
					return false;
                for (int i = 0; i < cellNew.controlarr.Count; i++)
				{
					// Unticked channels also have their pin turned off; ticked channels only have
					// the box set.
					if (selectedin.Contains(i))
						(cellNew.controlarr[i] as BSIPCtrl).Checked = true;
					else
					{
                        (cellNew.controlarr[i] as BSIPCtrl).Checked = false;
                        ((BasePin)(cellNew.AlgStack[0] as BaseAlgorithm).Pins[i]).Active = false;
					}
                    (cellNew.controlarr[i] as BSIPCtrl).SelectedItem = saveditem[i].ToString();
				}
                (cellNew as GenIPCell).selectedin = null;
                (cellNew as GenIPCell).saveditem = null;
			}
			else if (AlgStack.Count != 0)
            {
				ArrayList temp = new ArrayList();
				ArrayList data = new ArrayList(); 
                (cellNew as GenIPCell).selectedin = temp;
                (cellNew as GenIPCell).saveditem = data;
		for(int i=0; i<(AlgStack[0] as BaseAlgorithm).RepCount; i++)
		{ 
				if ((controlarr[i] as BSIPCtrl).Checked == true)
					temp.Add(i);
				// Copying releases the source's InputsTicked claim for each ticked channel, so the
				// pasted ticks are not forced off as already used.
				if (((BSIPCtrl)(controlarr[i])).Checked == true && ((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used == true)
					((AlgStack[0] as BaseAlgorithm).Dsp as IDSPSharcIC).InputsTicked()[i].used = false;
				data.Add(((BSIPCtrl)(controlarr[i])).SelectedItem.ToString());
			
    	}
            }
			
			return true;
		}
	}
}
