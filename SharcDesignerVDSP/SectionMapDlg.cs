/*
 * Shows a project's code and data sections in two lists, each with the core it is mapped to, and
 * lets the user flip a selected code section between core 0 and core 1. The constructor takes two
 * things for code and two for data: a table from section name to core number, and a list giving
 * display order. ReloadList rebuilds both lists from them. The Change Mapping button edits the
 * code table in place and then redraws. The data list is disabled, so data mappings are shown but
 * never changed here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace SharcDesignerVDSP
{
	public class SectionMapDlg : System.Windows.Forms.Form
	{
		private System.Collections.Hashtable htCodeSectionList;
		private System.Collections.Hashtable htDataSectionList;
		private System.Collections.ArrayList alCodeSectList;
		private System.Collections.ArrayList alDataSectList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btChangeMapping;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListView lvCodeSection;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.ListView lvDataSection;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;

		

		public SectionMapDlg()
		{
            this.htCodeSectionList=new Hashtable();
            this.htDataSectionList = new Hashtable();
            this.alCodeSectList = new ArrayList();
            this.alDataSectList = new ArrayList();

            this.htCodeSectionList = new Hashtable();
            this.htDataSectionList = new Hashtable();
            this.alCodeSectList = new ArrayList();
            this.alDataSectList = new ArrayList();
            InitializeComponent();
            ReloadList();
		}
		/// <summary>
		/// The tables and lists are kept by reference, so a toggle made here changes the caller's
		/// own code table, which is how the new mapping gets back out.
		/// </summary>
		public SectionMapDlg(Hashtable _codesectiontab,ArrayList _codesectlist,Hashtable _datasectiontab,ArrayList _datasectlist)
		{
			this.htCodeSectionList=new Hashtable();
			this.htDataSectionList=new Hashtable();
			this.alCodeSectList=new ArrayList();
			this.alDataSectList=new ArrayList();

			this.htCodeSectionList=new Hashtable();
			this.htDataSectionList=new Hashtable();
			this.alCodeSectList=new ArrayList();
			this.alDataSectList=new ArrayList();
			htCodeSectionList=_codesectiontab;
			htDataSectionList=_datasectiontab;
			alCodeSectList=_codesectlist;
			alDataSectList=_datasectlist;
			InitializeComponent();
			ReloadList();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string selsectname=string.Empty;
			if(lvCodeSection.SelectedItems.Count>0)
			{
				selsectname=lvCodeSection.SelectedItems[0].SubItems[0].Text;
				// The table value is unboxed as an int and replaced by 1 minus itself, so core 0
				// becomes 1 and core 1 becomes 0.
				int changedvalue=(int)htCodeSectionList[selsectname];
				changedvalue=1-changedvalue;
				htCodeSectionList[selsectname]=changedvalue;
				ReloadList();	
			}
			
		}
		/// <summary>
		/// Both lists follow the order of the name lists, and every name there must have an entry
		/// in its table, since that entry is turned into the Processor text such as Core 1.
		/// </summary>
		private void ReloadList()
		{
			string[] sectstring=new string[2];
			lvCodeSection.Items.Clear();
			foreach(string newsect in alCodeSectList)
			{
				sectstring[0]=newsect;
				sectstring[1]="Core " + htCodeSectionList[newsect].ToString();
				lvCodeSection.Items.Add(new ListViewItem(sectstring));
			}
			lvDataSection.Items.Clear();
			foreach(string newdatasect in alDataSectList)
			{
				sectstring[0]=newdatasect;
				sectstring[1]="Core " + htDataSectionList[newdatasect].ToString();
				lvDataSection.Items.Add(new ListViewItem(sectstring));
			}
		}
		private void btClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.btChangeMapping = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lvCodeSection = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lvDataSection = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.btClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btChangeMapping
            // 
            this.btChangeMapping.Location = new System.Drawing.Point(45, 380);
            this.btChangeMapping.Name = "btChangeMapping";
            this.btChangeMapping.Size = new System.Drawing.Size(96, 30);
            this.btChangeMapping.TabIndex = 3;
            this.btChangeMapping.Text = "Change Mapping";
            this.btChangeMapping.UseVisualStyleBackColor = true;
            this.btChangeMapping.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lvCodeSection);
            this.groupBox1.Location = new System.Drawing.Point(25, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(291, 330);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Code Section";
            // 
            // lvCodeSection
            // 
            this.lvCodeSection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvCodeSection.FullRowSelect = true;
            this.lvCodeSection.GridLines = true;
            this.lvCodeSection.Location = new System.Drawing.Point(20, 23);
            this.lvCodeSection.MultiSelect = false;
            this.lvCodeSection.Name = "lvCodeSection";
            this.lvCodeSection.Size = new System.Drawing.Size(250, 290);
            this.lvCodeSection.TabIndex = 3;
            this.lvCodeSection.UseCompatibleStateImageBehavior = false;
            this.lvCodeSection.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Section Name";
            this.columnHeader1.Width = 150;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Processor";
            this.columnHeader2.Width = 75;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lvDataSection);
            this.groupBox2.Location = new System.Drawing.Point(350, 25);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(291, 330);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Data Section";
            // 
            // lvDataSection
            // 
            this.lvDataSection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.lvDataSection.Enabled = false;
            this.lvDataSection.FullRowSelect = true;
            this.lvDataSection.GridLines = true;
            this.lvDataSection.Location = new System.Drawing.Point(20, 23);
            this.lvDataSection.MultiSelect = false;
            this.lvDataSection.Name = "lvDataSection";
            this.lvDataSection.Size = new System.Drawing.Size(250, 290);
            this.lvDataSection.TabIndex = 4;
            this.lvDataSection.UseCompatibleStateImageBehavior = false;
            this.lvDataSection.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Section Name";
            this.columnHeader3.Width = 150;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Processor";
            this.columnHeader4.Width = 75;
            // 
            // btClose
            // 
            this.btClose.Location = new System.Drawing.Point(520, 380);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(96, 30);
            this.btClose.TabIndex = 6;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // SectionMapDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 435);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btChangeMapping);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SectionMapDlg";
            this.Text = "Section Map";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
