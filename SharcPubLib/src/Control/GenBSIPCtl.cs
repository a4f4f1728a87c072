/*
 * Wraps a drop-down list with a caption so a host can offer a choice of modules. The host fills
 * the list through the Items setter or FillModuleList. If the list is still empty when it is
 * clicked, the control raises PopulateList so the host can fill it on demand. Each change of
 * selection in the inner list is passed on as SelectionChanged, with this control as the sender.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SharcPubLib.Control
{
	/// <summary>
	/// GenBSIPCtl control offers a drop-down list for selecting a module
	/// </summary>
	public class GenBSIPCtl : System.Windows.Forms.UserControl 
	{
		/// <summary>
		/// Class constructor
		/// </summary>
		public GenBSIPCtl() 
		{
			// Initialize Visual Studio.NET Form built controls
			InitializeComponent();
		}

		#region Form & Class General Data Members

		// Required designer variable.
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// The DropDownList style means the user can pick only an item that is already in the list,
		/// never type free text.
		/// </summary>
		private System.Windows.Forms.ComboBox dd_list;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dd_list = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// dd_list
			// 
			this.dd_list.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dd_list.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.dd_list.FormattingEnabled = true;
			this.dd_list.Location = new System.Drawing.Point(5, 20);
			this.dd_list.Name = "dd_list";
			this.dd_list.Size = new System.Drawing.Size(95, 21);
			this.dd_list.TabIndex = 0;
			this.dd_list.SelectedIndexChanged += new System.EventHandler(this.OnSelectedModuleChanged);
			this.dd_list.Click += new System.EventHandler(this.dd_list_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F);
			this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label1.Location = new System.Drawing.Point(5, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 12);
			this.label1.TabIndex = 3;
			this.label1.Text = "Select Module";
			// 
			// GenBSIPCtl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dd_list);
			this.Name = "GenBSIPCtl";
			this.Size = new System.Drawing.Size(105, 45);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Returns the Items member of the internal combobox 
		/// </summary>
		public System.Windows.Forms.ComboBox.ObjectCollection Items 
		{
			get
			{
				return dd_list.Items;
			}
			set
			{
				dd_list.Items.Clear();
				for(int i=0;i<value.Count;i++)
				{
					dd_list.Items.Add(value[i]);
				}
			}
		}
		/// <summary>
		/// Returns or Sets the selected item of the internal combobox 
		/// </summary>
		public string SelectedItem 
		{
			// Items are cast to string here, so the list must hold strings. A null is returned
			// when nothing is selected, and an item of any other type throws InvalidCastException.
			get
			{
				return (string)dd_list.SelectedItem;
			}
			set
			{
				dd_list.SelectedItem = value;
			}
		}

		public event System.EventHandler SelectionChanged;
		public event System.EventHandler PopulateList;


		#endregion

		#region Private Functions

		private void OnSelectedModuleChanged(object sender, EventArgs e)
		{
			if(SelectionChanged != null)
			{			
				// Route pulse to client
				SelectionChanged(this, e);
			}
		}

		#endregion

		/// <summary>
		/// Replaces the whole contents with the elements of aModuleList, kept in their order. An
		/// empty list leaves the drop-down empty, so the next click raises PopulateList again.
		/// </summary>
		public void FillModuleList(ArrayList aModuleList)
		{
			dd_list.Items.Clear();

			for(int i=0;i<aModuleList.Count;i++)
			{
				dd_list.Items.Add(aModuleList[i]);
			}
		}

		/// <summary>
		/// PopulateList is raised only while the list has no items. Once the host has added
		/// anything, later clicks raise nothing.
		/// </summary>
		private void dd_list_Click(object sender, System.EventArgs e)
		{
			if(PopulateList != null)
			{
				// Route pulse to client
				if(dd_list.Items.Count == 0)
				{
					PopulateList(this,e);
				}
			}
		}
	}
}
