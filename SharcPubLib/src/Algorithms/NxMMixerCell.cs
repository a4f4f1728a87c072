/*
 * Defines a mixer cell that routes N inputs to M outputs, each up to 16, with a gain for every
 * input-output pair. CreateAlgCtrl registers a fixed 16 by 16 grid of UI data entries, four per
 * pair. A click on the cell's bitmap opens a settings window with one control per active pair in a
 * table. Gains are held in dB and converted to linear factors: PackData sends all N×M at once, and
 * packSingleChannel sends one pair when its entry changes. UIsActive marks only the entries inside
 * the current N×M as active.
 */
using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.Logging;
using Analog.BaseLib.Algorithm;
using WeldeLin;
using Cell = Analog.BaseLib.Cell;
using System.Collections;
using RALDARENCtrls;
using System.Drawing;

namespace SharcPubLib
{
	[Serializable()]
	[System.ComponentModel.Description ("NxM - Mixer")]
	[System.ComponentModel.DisplayName ("Mix 'N' inputs to 'M' outputs\nThe number of Inputs and outputs are independent.")]
	[Cell.CellFriendlyName ("NxM Mixer")]
	[System.ComponentModel.Category ("Mixers/Splitters")]
	[System.Drawing.ToolboxBitmap (typeof(RALDARENCtrls.MultipleCtrlMixer), "Icons.NxMMixer.ico")]
	[Cell.RequiredAlgIntf (typeof( INxMMixer16Alg))]
	[UIable()]
	[Cell.Stacking( Cell.StackingAttribute.StackDir.VertAndHoriz )]
	[UISerializable()]
	[System.ComponentModel.ToolboxItem(false)]
	public class NxMMixerCell : BaseCell
	{
		/// <summary>
		/// Upper limit for N and M; it sets how many UI entries are created and the stride used to
		/// index them.
		/// </summary>
		protected readonly int MaxChannels;
		private ArrayList ControlValues;
		/// <summary>
		/// Open settings window, or null when none is open; its Closed handler clears it so the
		/// next click builds a new one.
		/// </summary>
		private NxMMixerForm settingswndw;
		private bool updateValueHandlerAdded;
	
		#region constructions, and Initializations
		public NxMMixerCell() : base()
		{
			MaxChannels = 16;
			ControlValues = new ArrayList ();	
		}
		
		public NxMMixerCell( System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context ) : base( info, context )
		{
			MaxChannels = 16;
			ControlValues = new ArrayList ();	
		}

		#endregion

		#region BaseCell implementations

		public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		public override void FinishDeserialize()
		{
		}
		
		public override System.Windows.Forms.Control CreateAlgCtrl (int a)
		{
			NxMCellCtrl td = new NxMCellCtrl();
			td.bitmapBox1.Click += new EventHandler(CreateSettingsWdw);
			// The control set is being rebuilt, so any open settings window is closed first.
			CloseChildForms();

			for (int j = 0; j < this.MaxChannels; j++)
			{					
				// j is the output and q the input in the suffix j_q, so the nested order puts a
				// pair's four entries at j*64 + q*4 onward, which matches the offset used by
				// PackData and CreateSettingsWdw.
				for (int q = 0; q < this.MaxChannels; q ++)
				{
					string str = j.ToString () + "_" + q.ToString ();
			
					IUIData[] dat = new IUIData[4];
					dat[0] = DefineUInoBinding (q, j,"CC26_In_Gain_in_dB" + str, 6.0);
					dat[1] = DefineUInoBinding (q, j,"CC8A_Gain_Mute_in_dB" + str, (-30.00));
					dat[2] = DefineUInoBinding (q, j, "CC8B_Panning_Control" + str, 36);
					dat[3] = DefineUInoBinding (q, j, "AYS3_XML_CustomName" + str, 0.0);
				
					this.UIsAddDataChanged (new EventHandler (this.packSingleChannel), dat);
				}
			}

			return td;
		}

		#region NxM Settings
		private void CreateSettingsWdw(object sender, EventArgs e)
		{
			if ( ! IsAlgCtrlCreationOK () )
				return;

			// An existing window is only shown and raised, not rebuilt, so a change to N or M
			// appears after it is closed and reopened.
			if (settingswndw != null)
			{
				settingswndw.Show ();
				settingswndw.BringToFront ();
			}
			else
			{
				Cursor currcur = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					// With no algorithm there is nothing to show; the finally block still restores
					// the cursor.
					if( AlgStack.Count == 0)
					{
						 return;
					}
					int nInput = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).NCount;
					int nOutput = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).MCount;
				
					settingswndw = new NxMMixerForm();
					settingswndw.Text = this.Text;
					settingswndw.Closed += new EventHandler (settingswndw_Closed);

					//MxN Parameter Settings
					TableLayoutPanel grid = new TableLayoutPanel();
					grid.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;				
					grid.Size = new System.Drawing.Size (58, 58);//worth changing if 24 channel is taken
					grid.ColumnCount = nOutput;	
					grid.RowCount = nInput;
	
					grid.AutoSize = true;
					grid.SuspendLayout ();
					
					IUIData[] uis = ((IUIGroup) UIs).GetFlatList ();
					for (int out_i = 0; out_i < nOutput; out_i++)
					{											
						grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 58F));
						for (int in_i = 0; in_i < nInput; in_i++)
						{
							// Row styles are added only during the first column pass, so each
							// input row gets exactly one.
							if (out_i == 0)
							{
								grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 64F));
							}

							string mtx_ctrl_index = string.Format ("{0}_{1}",out_i,in_i);
							OneChanXMixerCtrl ctrl = new OneChanXMixerCtrl ();
							ctrl.Value = 0;
							ctrl.ValueChanged += new EventHandler (this.PackData);
							ctrl.Location = new System.Drawing.Point(87, 42);
							ctrl.Size = new System.Drawing.Size (58, 64);
							// The tag out_in names the pair, and t_UpdateValue parses it back; in
							// the panel the output is the column and the input the row.
							ctrl.Tag = mtx_ctrl_index;

							grid.Controls.Add(ctrl ,out_i,in_i); //1st index Col , 2nd Index Row
						}					
					}
					SetChildFormOwner (settingswndw);
					grid.ResumeLayout();
					settingswndw.Controls.Add (grid);					
					for (int out_i = 0; out_i < nOutput; out_i++)
					{						
						for(int in_i = 0; in_i < nInput; in_i++)
						{	
							OneChanXMixerCtrl ctrl = grid.GetControlFromPosition (out_i, in_i) as OneChanXMixerCtrl ;
							ctrl.SendToBack ();
							ctrl.SuspendUpdate(true);
						
							// Example: output 1, input 2 gives 1*16*4 + 2*4 = 72, so that pair's
							// entries are 72 to 75.
							int offset = out_i * MaxChannels*4 + in_i*4;
							ctrl.ValueChanged += uis[offset + 0].Bind (ctrl, "Value");
							ctrl.ValueChanged += uis[offset + 1].Bind (ctrl, "Muted_Gain_Minimum");
							ctrl.ValueChanged += uis[offset + 2].Bind (ctrl, "Gain");
							ctrl.ValueChanged += uis[offset + 3].Bind (ctrl, "TextValue");

							ctrl.SuspendUpdate(false);
						}
					}
					if (!updateValueHandlerAdded)
					{
						UIsAddDataChanged (new EventHandler (this.t_UpdateValue));
						updateValueHandlerAdded = true;
					}
					settingswndw.StartPosition = FormStartPosition.Manual;
					// SetChildFormOwner has set Owner above, so the window opens at the algorithm
					// panel's screen position.
					settingswndw.Location = settingswndw.Owner.PointToScreen(AlgorithmPanelControl.Location);
					// Keeps the window 50 pixels smaller than the primary screen's working area in
					// each direction.
					settingswndw.MaximumSize = new Size
						(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 50,
						System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 50);
					settingswndw.Show ();
				}			
				finally
				{
					Cursor.Current = currcur;
				}
			}
		}

		private void settingswndw_Closed(object sender, EventArgs e)
		{
			 settingswndw = null;
		}
		#endregion

		public override void CloseChildForms ()
		{
			if (settingswndw != null)
				settingswndw.Close ();
		}
		
		private void t_UpdateValue(object sender, EventArgs e)
		{
			Cursor currcur =  System.Windows.Forms.Cursor.Current;
			Cursor.Current = Cursors.WaitCursor ;
			try
			{
				// Example: the tag 3_5 yields outpos 3 and inpos 5.
				OneChanXMixerCtrl senderCtrl = sender as OneChanXMixerCtrl;
				if (senderCtrl == null)
					return;
				string enablestring = senderCtrl.Tag  as string;
				string[] strparts = enablestring.Split (new Char[] {'_'},StringSplitOptions.RemoveEmptyEntries);
				int outpos = int.Parse (strparts[0] );
				int inpos = int.Parse (strparts[1] );
			}
			finally
			{
				Cursor.Current = currcur;
			}
			
		}
		#endregion

		protected override  IUIData[] UIsActive(IUIGroup uisRep)
		{
			// Without an algorithm there is no N or M, so null is returned.
			if (AlgStack.Count == 0)
			{
				return null;
			}
			int nInput = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).NCount;
			int nOutput = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).MCount;
			
			// Everything is deactivated first, so entries outside a reduced N×M stay inactive.
			// Example: N 2 and M 3 leaves six active.
			foreach (IUIData d in uisRep.GetFlatList ())
			{
				d.Active = false;
			}
			int c = 0;
			IUIData[] activeUIs = new IUIData[nInput * nOutput];
			for (int out_i = 0; out_i < nOutput; out_i++)
			{												
				for (int in_i = 0; in_i < nInput; in_i++)
				{	
					string mtx_ctrl_index = string.Format ("{0}_{1}",out_i,in_i);
					
					// Only the fourth entry of each pair, found by name with the out_in suffix, is
					// returned and marked active.
					activeUIs[c++] = uisRep ["AYS3_XML_CustomName" + mtx_ctrl_index] as IUIData;
				}
			}
			foreach (IUIData d in activeUIs)
			{
				d.Active = true;
			}
			return activeUIs;
		}

		public override void PackData(object sender, System.EventArgs evt)
		{
			if ( ! IsAlgCtrlDataTransferOK () )
				return;

			ArrayList datarr = new ArrayList ();
			IUIData[] uis = ((IUIGroup) UIs).GetFlatList ();
			int nInput = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).NCount;
			// The fourth entry of each pair holds dB and is converted to 10^(dB/20): 0 dB gives 1,
			// -20 dB gives 0.1, 6 dB about 2. All inputs of output 0 come first.
			for (int out_i = 0,outCount = (AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).MCount; out_i < outCount; out_i++)
				for (int in_i = 0; in_i < nInput; in_i++)				
					datarr.Add(Math.Pow (10.0, ((double) ((IDataSource) uis[out_i * MaxChannels*4 + in_i*4 + 3]).Data )/20.0)); 
			SendData (sender, datarr);					
		}

		protected void packSingleChannel(object sender, EventArgs evt)
		{
			if ( IsAlgCtrlDataTransferOK () )
			{
				IUIData uid = sender as IUIData;
				IUIGroup uig = UIsGetRep (controlarr[0]) as IUIGroup;
				if (uig == null) return;
				try
				{
					// Only names that start with the prefix leave two numeric parts; 2_5 gives
					// out_index 2 and in_index 5. For the other three entries int.Parse throws and
					// the catch skips the send.
					string strFromUI = ((IDataSource) uid).Name.Replace ("AYS3_XML_CustomName","");
					string [] str_indexes  = strFromUI.Split (new char[]{'_'});
					int out_index = int.Parse (str_indexes[0]);
					int in_index = int.Parse (str_indexes[1]);
			
					// Converts the dB value as PackData does, then passes in_index before
					// out_index.
					double v = Math.Pow (10.0, ((double) ((IDataSource) uid).Data ) / 20.0);
					
					(AlgStack[0] as RALDARENCtrls.INxMMixer16Alg).ReceiveSingleChannel(v, in_index, out_index);
				}				
				catch 
				{
				}	
				
			}
		
		}

		
	}
}
