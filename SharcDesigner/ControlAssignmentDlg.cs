/*
 * Lets the user bind each event of one UI control to a realtime parameter and a UI setting name,
 * and returns the result in AssignmentMap. setControlEvents fills a hidden combo with every
 * candidate event for the control's runtime type and copies only the parameter events into the
 * visible combo. The selection handlers then edit the selected AlgControlEventData object in
 * place, and the OK handler collects all of them into a new map. ctrlClrLocked is shared by two
 * handlers so that clearing the list highlight does not also erase a stored parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SharcDesigner
{
	public class ControlAssignmentDlg : Form
	{
		/// <summary>
		/// True only while controlCombo_SelectedIndexChanged clears the parameter list, so the
		/// deselect events it raises do not null the newly selected event's _rtControlName.
		/// </summary>
		private bool ctrlClrLocked;

		/// <summary>
		/// Its order must match the rows of settingsList, because a name found here is selected in
		/// settingsList by the same index.
		/// </summary>
		private List<string> UINames;

		/// <summary>
		/// A stored _rtControlName that is not in this list is dropped when its event is shown.
		/// </summary>
		private List<string> _rtParams;

		/// <summary>
		/// Read by rtParamList_SelectedIndexChanged to keep one parameter on one event, and
		/// replaced as a whole on OK. If the user cancels, it keeps whatever it held before.
		/// </summary>
		public Dictionary<string, AlgControlEventData> AssignmentMap;

		private IContainer components = null;

		private GroupBox groupBox1;

		private Button applyButton;

		private Button cancelButton;

		private GroupBox groupBox2;

		private GroupBox groupBox3;

		private Label label1;

		private TextBox settingNameEdit;

		private ListView rtParamList;

		private ListView settingsList;

		private ColumnHeader columnHeader2;

		private ColumnHeader columnHeader1;

		private ComboBox controlCombo;

		private ComboBox controlComboTemp;

		/// <summary>
		/// Offers the events of uiControl (named ctrlName) and the parameters of rtParams that no
		/// other control uses; stored assignments of this control replace the fresh entries of
		/// their events. uiNames are the settings names already in use.
		/// </summary>
		public ControlAssignmentDlg(Control uiControl, string ctrlName, List<string> rtParams, Dictionary<string, AlgControlEventData> assignments, List<string> usedRtParams, List<string> uiNames)
		{
			InitializeComponent();
			_rtParams = new List<string>();
			foreach (string p in rtParams ?? new List<string>())
				if (!usedRtParams.Contains(p))
				{
					_rtParams.Add(p);
					rtParamList.Items.Add(p);
				}
			UINames = new List<string>(uiNames);
			foreach (string n in UINames)
				settingsList.Items.Add(n);
			AssignmentMap = assignments;
			setControlEvents(uiControl, ctrlName);
			AlgControlEventData stored;
			for (int i = 0; assignments != null && i < controlComboTemp.Items.Count; i++)
				if (assignments.TryGetValue(controlComboTemp.Items[i].ToString(), out stored))
					controlComboTemp.Items[i] = stored;
			for (int i = 0; assignments != null && i < controlCombo.Items.Count; i++)
				if (assignments.TryGetValue(controlCombo.Items[i].ToString(), out stored))
					controlCombo.Items[i] = stored;
			if (controlCombo.Items.Count > 0)
				controlCombo.SelectedIndex = 0;
			else
				controlCombo_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Matches the control's full runtime type name exactly, so a subclass of a listed type
		/// gets no events, and an unlisted type leaves both combos unchanged. Example: a CheckBox
		/// named "cb1" adds one Click/Checked entry with the setting name "cb1 - State".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void setControlEvents(Control uiControl, string ctrlName)
		{
            string uiControl_type = uiControl.GetType().FullName;
			int firstNew = controlComboTemp.Items.Count;
			switch (uiControl_type)
			{
			case "SciChart.Charting.Visuals.SciChartSurface":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "PixelSizeChanged";
				temp0._propertyName = "GRAPH_INIT_TIME_IN_SEC";
				temp0._uiDataName = ctrlName + " - Init from History (in sec)";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "PixelSizeChanged";
				temp0._propertyName = "GRAPH_X_SCALE_IN_SEC";
				temp0._uiDataName = ctrlName + " - X_Scale (in sec)";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "SharcSciChartDLL.SharcSciChartSurface":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "MimimumZoomChanged";
				temp0._propertyName = "GRAPH_INIT_TIME_IN_SEC";
				temp0._uiDataName = ctrlName + " - Init from History (in sec)";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "MimimumZoomChanged";
				temp0._propertyName = "GRAPH_X_SCALE_IN_SEC";
				temp0._uiDataName = ctrlName + " - X_Scale (in sec)";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "System.Windows.Forms.CheckBox":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "Click";
				temp0._propertyName = "Checked";
				temp0._uiDataName = ctrlName + " - State";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "System.Windows.Forms.RadioButton":
			case "Infragistics.Win.UltraWinToolbars.StateButtonTool":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "CheckChanged";
				temp0._propertyName = "Checked";
				temp0._uiDataName = ctrlName + " - State";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "System.Windows.Forms.TextBox":
			case "System.Windows.Forms.ComboBox":
			case "Infragistics.Win.UltraWinGrid.UltraCombo":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "TextChanged";
				temp0._propertyName = "Text";
				temp0._uiDataName = ctrlName + " - Text";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "System.Windows.Forms.TrackBar":
			case "System.Windows.Forms.NumericUpDown":
			case "Infragistics.Win.UltraWinEditors.UltraNumericEditor":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "ValueChanged";
				temp0._propertyName = "Value";
				temp0._uiDataName = ctrlName + " - Value";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "Infragistics.Win.UltraWinGrid.UltraGrid":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterRowUpdate";
				temp0._propertyName = "Rows";
				temp0._uiDataName = ctrlName + " - Rows Count";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterCellUpdate";
				temp0._propertyName = "Cells";
				temp0._uiDataName = ctrlName + " - Cells Count";
				temp0._rtControlName = null;
				// Entries flagged false stay only in the hidden combo. They never get a parameter,
				// but they are still returned on OK.
				temp0._isParamEvent = false;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterRowCollapsed";
				temp0._propertyName = "Rows";
				temp0._uiDataName = ctrlName + " - Rows Collapsed Count";
				temp0._rtControlName = null;
				temp0._isParamEvent = false;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterRowExpanded";
				temp0._propertyName = "Rows";
				temp0._uiDataName = ctrlName + " - Rows Expanded Count";
				temp0._rtControlName = null;
				temp0._isParamEvent = false;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "Infragistics.Win.UltraWinChart.UltraChart":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterDataBind";
				temp0._propertyName = "Visible";
				temp0._uiDataName = ctrlName + " - Visible";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "AfterChartCleared";
				temp0._propertyName = "Visible";
				temp0._uiDataName = ctrlName + " - Series Count";
				temp0._rtControlName = null;
				temp0._isParamEvent = false;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit":
			case "CustomControls.CtlTextBox":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "TextChanged";
				temp0._propertyName = "Text";
				temp0._uiDataName = ctrlName + " - Text";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			case "Infragistics.Win.UltraWinEditors.UltraComboEditor":
			{
				AlgControlEventData temp0 = new AlgControlEventData();
				temp0._controlName = ctrlName;
				temp0._controlTypeName = uiControl_type;
				temp0._eventName = "ValueChanged";
				temp0._propertyName = "Value";
				temp0._uiDataName = ctrlName + " - Value";
				temp0._rtControlName = null;
				controlComboTemp.Items.Add(temp0);
				break;
			}
			}
			// Walks the entries just added to the hidden combo and shows only the parameter events
			// to the user.
			for (int i = firstNew; i < controlComboTemp.Items.Count; i++)
			{
				if ((controlComboTemp.Items[i] as AlgControlEventData)._isParamEvent)
				{
					controlCombo.Items.Add(controlComboTemp.Items[i]);
				}
			}
		}

		/// <summary>
		/// Clears both list selections and the name box, then restores them from the newly chosen
		/// event. If nothing is chosen, all three editors are disabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void controlCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			AlgControlEventData hWEvent = controlCombo.SelectedItem as AlgControlEventData;
			for (int i = 0; i < settingsList.Items.Count; i++)
			{
				settingsList.Items[i].Selected = false;
			}
			// Without the lock, each deselection below would reach
			// rtParamList_SelectedIndexChanged with an empty selection and erase the event's
			// stored parameter.
			ctrlClrLocked = true;
			for (int i = 0; i < rtParamList.Items.Count; i++)
			{
				rtParamList.Items[i].Selected = false;
			}
			ctrlClrLocked = false;
			// Blanking the box fires settingNameEdit_TextChanged, which finds no settings row
			// selected and writes the event's current _uiDataName back into the box.
			settingNameEdit.Text = "";
			if (hWEvent != null)
			{
				settingsList.Enabled = true;
				rtParamList.Enabled = true;
				settingNameEdit.Enabled = true;
				if (hWEvent._uiDataName != null)
				{
					if (!UINames.Contains(hWEvent._uiDataName))
					{
						settingNameEdit.Text = hWEvent._uiDataName;
					}
					else
					{
						// Selecting the row fires settingsList_SelectedIndexChanged, which copies
						// the row text into the box and the event.
						settingsList.Items[UINames.IndexOf(hWEvent._uiDataName)].Selected = true;
					}
				}
				if (hWEvent._rtControlName != null)
				{
					if (_rtParams.Contains(hWEvent._rtControlName))
					{
						for (int i = 0; i < rtParamList.Items.Count; i++)
						{
							if (rtParamList.Items[i].Text == hWEvent._rtControlName)
							{
								rtParamList.Items[i].Selected = true;
							}
						}
					}
					else
					{
						hWEvent._rtControlName = null;
					}
				}
			}
			else
			{
				settingsList.Enabled = false;
				rtParamList.Enabled = false;
				settingNameEdit.Enabled = false;
			}
		}

		/// <summary>
		/// A selection change first fires with nothing selected. That pass is ignored, so
		/// deselecting never clears the event's setting name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void settingsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (settingsList.SelectedItems.Count == 0)
			{
				return;
			}
			AlgControlEventData hWEvent = controlCombo.SelectedItem as AlgControlEventData;
			if (hWEvent != null)
			{
				settingNameEdit.Text = settingsList.SelectedItems[0].Text;
				hWEvent._uiDataName = settingsList.SelectedItems[0].Text;
			}
		}

		/// <summary>
		/// An empty selection means the event loses its parameter, unless the lock shows the
		/// clearing came from switching events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void rtParamList_SelectedIndexChanged(object sender, EventArgs e)
		{
			AlgControlEventData hWEvent = controlCombo.SelectedItem as AlgControlEventData;
			if (rtParamList.SelectedItems.Count == 0)
			{
				if (hWEvent != null && !ctrlClrLocked)
				{
					hWEvent._rtControlName = null;
				}
			}
			else if (hWEvent != null)
			{
				if (AssignmentMap != null)
				{
					// Entries are compared by reference, so the event's own entry does not block
					// it. Any other entry already holding this parameter name causes a rejection.
					foreach (KeyValuePair<string, AlgControlEventData> item in AssignmentMap)
					{
						if (!ReferenceEquals(item.Value, hWEvent) && item.Value._rtControlName == rtParamList.SelectedItems[0].Text)
						{
							// Deselecting re-enters this handler with an empty selection and an
							// unlocked flag, so the rejected pick also leaves this event with no
							// parameter.
							rtParamList.Items[rtParamList.SelectedItems[0].Index].Selected = false;
							return;
						}
					}
				}
				hWEvent._rtControlName = rtParamList.SelectedItems[0].Text;
			}
		}

		/// <summary>
		/// A non-empty box renames the event's setting. When the box is emptied, the name falls
		/// back to the selected settings row, or else to the old name, and is written back. So the
		/// box does not stay empty while an event with a name is selected.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void settingNameEdit_TextChanged(object sender, EventArgs e)
		{
			AlgControlEventData hWEvent = controlCombo.SelectedItem as AlgControlEventData;
			if (hWEvent != null)
			{
				if (settingNameEdit.Text != string.Empty)
				{
					hWEvent._uiDataName = settingNameEdit.Text;
					return;
				}
				if (settingsList.SelectedItems.Count != 0)
				{
					hWEvent._uiDataName = settingsList.SelectedItems[0].Text;
				}
				// This assignment re-enters the handler with non-empty text, which just stores the
				// same name again. The caret is then moved to the end of the restored text.
				settingNameEdit.Text = hWEvent._uiDataName;
				settingNameEdit.SelectionStart = settingNameEdit.Text.Length;
			}
		}

		/// <summary>
		/// Builds a fresh map keyed by each entry's ToString(). Dictionary.Add throws if two
		/// entries give the same key. Setting DialogResult closes the modal dialog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void applyButton_Click(object sender, EventArgs e)
		{
			AssignmentMap = new Dictionary<string, AlgControlEventData>();
			for (int i = 0; i < controlCombo.Items.Count; i++)
			{
				AlgControlEventData temp = controlCombo.Items[i] as AlgControlEventData;
				AssignmentMap.Add(temp.ToString(), temp);
			}
			for (int i = 0; i < controlComboTemp.Items.Count; i++)
			{
				AlgControlEventData temp = controlComboTemp.Items[i] as AlgControlEventData;
				if (!temp._isParamEvent)
				{
					// Entries that are not parameter events never appear in controlCombo, so they
					// are added from the hidden combo to avoid missing or duplicate keys.
					AssignmentMap.Add(temp.ToString(), temp);
				}
			}
			base.DialogResult = DialogResult.OK;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Closes the dialog without touching AssignmentMap.
			base.DialogResult = DialogResult.Cancel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only on an explicit Dispose, not from the
			// finalizer path.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both lists have MultiSelect off, so SelectedItems[0] is always the only selection the
		/// handlers need to read. HideSelection is off, so the restored highlights stay visible
		/// when focus moves to another control. controlComboTemp is hidden and serves only as
		/// storage for all candidate events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.controlCombo = new System.Windows.Forms.ComboBox();
			this.applyButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rtParamList = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.settingsList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.settingNameEdit = new System.Windows.Forms.TextBox();
			this.controlComboTemp = new System.Windows.Forms.ComboBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.controlCombo);
			this.groupBox1.Location = new System.Drawing.Point(11, 9);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(217, 51);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Default Control";
			this.controlCombo.FormattingEnabled = true;
			this.controlCombo.Location = new System.Drawing.Point(6, 19);
			this.controlCombo.Name = "controlCombo";
			this.controlCombo.Size = new System.Drawing.Size(205, 21);
			this.controlCombo.TabIndex = 4;
			this.controlCombo.SelectedIndexChanged += new System.EventHandler(controlCombo_SelectedIndexChanged);
			this.applyButton.Location = new System.Drawing.Point(147, 264);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(75, 23);
			this.applyButton.TabIndex = 2;
			this.applyButton.Text = "OK";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(applyButton_Click);
			this.cancelButton.Location = new System.Drawing.Point(228, 264);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(cancelButton_Click);
			this.groupBox2.Controls.Add(this.rtParamList);
			this.groupBox2.Location = new System.Drawing.Point(11, 70);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(143, 188);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "S-Algorithm SDK Parameters";
			this.rtParamList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[1] { this.columnHeader2 });
			this.rtParamList.FullRowSelect = true;
			this.rtParamList.GridLines = true;
			this.rtParamList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.rtParamList.HideSelection = false;
			this.rtParamList.Location = new System.Drawing.Point(6, 19);
			this.rtParamList.MultiSelect = false;
			this.rtParamList.Name = "rtParamList";
			this.rtParamList.Size = new System.Drawing.Size(130, 158);
			this.rtParamList.TabIndex = 4;
			this.rtParamList.UseCompatibleStateImageBehavior = false;
			this.rtParamList.View = System.Windows.Forms.View.Details;
			this.rtParamList.SelectedIndexChanged += new System.EventHandler(rtParamList_SelectedIndexChanged);
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 107;
			this.groupBox3.Controls.Add(this.settingsList);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.settingNameEdit);
			this.groupBox3.Location = new System.Drawing.Point(160, 70);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(143, 188);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "UI Settings Definition";
			this.settingsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[1] { this.columnHeader1 });
			this.settingsList.FullRowSelect = true;
			this.settingsList.GridLines = true;
			this.settingsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.settingsList.HideSelection = false;
			this.settingsList.Location = new System.Drawing.Point(7, 19);
			this.settingsList.MultiSelect = false;
			this.settingsList.Name = "settingsList";
			this.settingsList.Size = new System.Drawing.Size(130, 117);
			this.settingsList.TabIndex = 4;
			this.settingsList.UseCompatibleStateImageBehavior = false;
			this.settingsList.View = System.Windows.Forms.View.Details;
			this.settingsList.SelectedIndexChanged += new System.EventHandler(settingsList_SelectedIndexChanged);
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 109;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 139);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Settings Name";
			this.settingNameEdit.Location = new System.Drawing.Point(7, 157);
			this.settingNameEdit.Name = "settingNameEdit";
			this.settingNameEdit.Size = new System.Drawing.Size(130, 20);
			this.settingNameEdit.TabIndex = 1;
			this.settingNameEdit.TextChanged += new System.EventHandler(settingNameEdit_TextChanged);
			this.controlComboTemp.FormattingEnabled = true;
			this.controlComboTemp.Location = new System.Drawing.Point(247, 28);
			this.controlComboTemp.Name = "controlComboTemp";
			this.controlComboTemp.Size = new System.Drawing.Size(40, 21);
			this.controlComboTemp.TabIndex = 4;
			this.controlComboTemp.Visible = false;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(314, 293);
			base.Controls.Add(this.controlComboTemp);
			base.Controls.Add(this.cancelButton);
			base.Controls.Add(this.applyButton);
			base.Controls.Add(this.groupBox3);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ControlAssignmentDlg";
			base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UI Data To Realtime Parameter Assignment";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
