#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace SharcDesignerVDSP
{
    // ******************************************************************************//


    public partial class ControlAssignmentDlg : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.controlCombo);
            this.groupBox1.Location = new System.Drawing.Point(11, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(217, 51);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "UI Control";
            // 
            // controlCombo
            // 
            this.controlCombo.FormattingEnabled = true;
            this.controlCombo.Location = new System.Drawing.Point(6, 19);
            this.controlCombo.Name = "controlCombo";
            this.controlCombo.Size = new System.Drawing.Size(205, 21);
            this.controlCombo.TabIndex = 4;
            this.controlCombo.SelectedIndexChanged += new System.EventHandler(this.controlCombo_SelectedIndexChanged);
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(147, 264);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 2;
            this.applyButton.Text = "OK";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(228, 264);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rtParamList);
            this.groupBox2.Location = new System.Drawing.Point(11, 70);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(143, 188);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Run Time Parameters";
            // 
            // rtParamList
            // 
            this.rtParamList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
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
            this.rtParamList.SelectedIndexChanged += new System.EventHandler(this.rtParamList_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "";
            this.columnHeader2.Width = 107;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.settingsList);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.settingNameEdit);
            this.groupBox3.Location = new System.Drawing.Point(160, 70);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(143, 188);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "System Settings";
            // 
            // settingsList
            // 
            this.settingsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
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
            this.settingsList.SelectedIndexChanged += new System.EventHandler(this.settingsList_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 109;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 139);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "System Setting";
            // 
            // settingNameEdit
            // 
            this.settingNameEdit.Location = new System.Drawing.Point(7, 157);
            this.settingNameEdit.Name = "settingNameEdit";
            this.settingNameEdit.Size = new System.Drawing.Size(130, 20);
            this.settingNameEdit.TabIndex = 1;
            this.settingNameEdit.TextChanged += new System.EventHandler(this.settingNameEdit_TextChanged);
            // 
            // controlComboTemp
            // 
            this.controlComboTemp.FormattingEnabled = true;
            this.controlComboTemp.Location = new System.Drawing.Point(247, 28);
            this.controlComboTemp.Name = "controlComboTemp";
            this.controlComboTemp.Size = new System.Drawing.Size(40, 21);
            this.controlComboTemp.TabIndex = 4;
            this.controlComboTemp.Visible = false;
            // 
            // ControlAssignmentDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 293);
            this.Controls.Add(this.controlComboTemp);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ControlAssignmentDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Assigned Trigger Event To UI Controls";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        // **********************************************************************//
        private void setControlEvents(Control uiControl, string ctrlName)
        {
            string name = uiControl.GetType().FullName;
            int firstNew = controlComboTemp.Items.Count;

            switch (name)
            {
                case "CustomControls.Knob":
                    {
                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "ValueChanged";
                        data._propertyName = "Value";
                        data._uiDataName = ctrlName + "ValueChanged";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    } break;
                case "CustomControls.Slider":
                    {
                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "ValueChanged";
                        data._propertyName = "Value";
                        data._uiDataName = ctrlName + "ValueChanged";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                    }
                    break;
                case "CustomControls.DrawControl":
                case "CustomControls.DrawControlSpecial":
                    {
                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "SetClicked";
                        data._propertyName = "Draw";
                        data._uiDataName = ctrlName + "Draw";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    }
                    break;
                case "System.Windows.Forms.Button":
                case "System.Windows.Forms.CheckBox":
                case "System.Windows.Forms.RadioButton":
                    {
                        AlgControlEventData data;
                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "Click";
                        data._propertyName = "Push";
                        data._uiDataName = ctrlName + "Push";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "Click";
                        data._propertyName = "Set";
                        data._uiDataName = ctrlName + "Set";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "Click";
                        data._propertyName = "Clear";
                        data._uiDataName = ctrlName + "Clear";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "MouseDown";
                        data._isParamEvent = false;
                        data._propertyName = "PushIfTrue";
                        data._uiDataName = ctrlName + "PushIfTrue";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "MouseUp";
                        data._isParamEvent = false;
                        data._propertyName = "PushIfFalse";
                        data._uiDataName = ctrlName + "PushIfFalse";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "MouseDown";
                        data._isParamEvent = false;
                        data._propertyName = "SetIfTrue";
                        data._uiDataName = ctrlName + "SetIfTrue";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);

                        data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "MouseUp";
                        data._isParamEvent = false;
                        data._propertyName = "ClearIfFalse";
                        data._uiDataName = ctrlName + "ClearIfFalse";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    } break;

                case "System.Windows.Forms.TextBox":
                    {

                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "Validated";
                        data._propertyName = "Value";
                        data._uiDataName = ctrlName + "ValueChanged";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    }
                    break;
                case "System.Windows.Forms.ComboBox":
                case "System.Windows.Forms.NumericUpDown":
                case "System.Windows.Forms.HScrollBar":
                case "System.Windows.Forms.VScrollBar":
                case "System.Windows.Forms.TrackBar":
                    {
                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "ValueChanged";
                        data._propertyName = "Value";
                        data._uiDataName = ctrlName + "ValueChanged";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    } break;
                default:
                    {
                        AlgControlEventData data = new AlgControlEventData();
                        data._controlName = ctrlName;
                        data._controlTypeName = name;
                        data._eventName = "All";
                        data._propertyName = "All";
                        data._uiDataName = ctrlName + "AllUpdate";
                        data._rtControlName = null;
                        controlComboTemp.Items.Add(data);
                    } break;
            }

            for (int i = firstNew; i < controlComboTemp.Items.Count; i++)
            {
                if ((controlComboTemp.Items[i] as AlgControlEventData)._isParamEvent == true)
                    controlCombo.Items.Add(controlComboTemp.Items[i]);
            }
        }

        // **********************************************************************//
        private void controlCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            AlgControlEventData data = controlCombo.SelectedItem as AlgControlEventData;

            for (int i = 0; i < settingsList.Items.Count; i++)
            {
                settingsList.Items[i].Selected = false;
            }

            ctrlClrLocked = true;
            for (int i = 0; i < rtParamList.Items.Count; i++)
            {
                rtParamList.Items[i].Selected = false;
            }
            ctrlClrLocked = false;

            settingNameEdit.Text = "";

            if (data != null)
            {
                settingsList.Enabled = true;
                rtParamList.Enabled = true;
                settingNameEdit.Enabled = true;

                if (data._uiDataName != null)
                {
                    if (!UINames.Contains(data._uiDataName))
                    {
                        settingNameEdit.Text = data._uiDataName;
                    }
                    else
                    {
                        settingsList.Items[UINames.IndexOf(data._uiDataName)].Selected = true;
                    }
                }

                if (data._rtControlName != null)
                {
                    if (_rtParams.Contains(data._rtControlName))
                    {
                        for (int i = 0; i < rtParamList.Items.Count; i++)
                        {
                            if (rtParamList.Items[i].Text == data._rtControlName)
                            {
                                rtParamList.Items[i].Selected = true;
                            }
                        }

                    }
                    else
                    {
                        data._rtControlName = null;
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

        // **********************************************************************//
        private void settingsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection listView = settingsList.SelectedItems;
            if (listView.Count == 0) return;

            AlgControlEventData data = controlCombo.SelectedItem as AlgControlEventData;

            if (data != null)
            {
                settingNameEdit.Text = listView[0].Text;
                data._uiDataName = listView[0].Text;
            }
        }

        // **********************************************************************//
        private void rtParamList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // **********************************************************************//
            AlgControlEventData data = controlCombo.SelectedItem as AlgControlEventData;

            ListView.SelectedListViewItemCollection listView = rtParamList.SelectedItems;

            if (listView.Count == 0)
            {
                if (!ctrlClrLocked)
                    if (data != null) data._rtControlName = null;
                return;
            }

            if (data != null)
            {
                if (AssignmentMap != null)
                {
                    foreach (KeyValuePair<string, AlgControlEventData> entry in AssignmentMap)
                    {
                        if (entry.Value != data)
                        {
                            if (entry.Value._rtControlName == listView[0].Text)
                            {
                                rtParamList.Items[listView[0].Index].Selected = false;
                                return;
                            }
                        }
                    }
                }
                data._rtControlName = listView[0].Text;
            }
            // **********************************************************************//
        }

        // **********************************************************************//
        private void settingNameEdit_TextChanged(object sender, EventArgs e)
        {
            AlgControlEventData data = controlCombo.SelectedItem as AlgControlEventData;

            if (data != null)
            {
                if (settingNameEdit.Text != string.Empty)
                {
                    data._uiDataName = settingNameEdit.Text;
                }
                else
                {
                    ListView.SelectedListViewItemCollection listView = settingsList.SelectedItems;
                    if (listView.Count != 0)
                    {
                        data._uiDataName = listView[0].Text;
                    }

                    settingNameEdit.Text = data._uiDataName;
                    settingNameEdit.SelectionStart = settingNameEdit.Text.Length;
                }
            }
        }

        // **********************************************************************//
        private void applyButton_Click(object sender, EventArgs e)
        {
            AssignmentMap = new Dictionary<string, AlgControlEventData>();
            for (int i = 0; i < controlCombo.Items.Count; i++)
            {
                AlgControlEventData acd = controlCombo.Items[i] as AlgControlEventData;
                AssignmentMap.Add(acd.ToString(), acd);
            }
            for (int i = 0; i < controlComboTemp.Items.Count; i++)
            {
                AlgControlEventData acd = controlComboTemp.Items[i] as AlgControlEventData;
                if (acd._isParamEvent == false)
                {
                    AssignmentMap.Add(acd.ToString(), acd);
                }
            }

            DialogResult = DialogResult.OK;
        }

        // **********************************************************************//
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        // **********************************************************************//
        // Control declarations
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
        private bool ctrlClrLocked = false;

        private List<string> UINames;
        private List<string> _rtParams;

        public Dictionary<string, AlgControlEventData> AssignmentMap;
    }
}
