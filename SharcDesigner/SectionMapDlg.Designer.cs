using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;

namespace SharcDesigner
{
	public class SectionMapDlg : Form
	{
		public SectionMapDlg()
		{
			this.htCodeSectionList = new Hashtable();
			this.htDataSectionList = new Hashtable();
			this.alCodeSectList = new ArrayList();
			this.alDataSectList = new ArrayList();
			this.htCodeSectionList = new Hashtable();
			this.htDataSectionList = new Hashtable();
			this.alCodeSectList = new ArrayList();
			this.alDataSectList = new ArrayList();
			this.InitializeComponent();
			this.ReloadList();
		}

		public Hashtable CodeSectionMapping
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.htCodeSectionList;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefillMapList(List<ArrayList> lSectList)
		{
			this.RefillSectionMap(lSectList);
			this.alCodeSectList = lSectList[0];
			this.alDataSectList = lSectList[1];
			this.ReloadList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void clear()
		{
			this.htCodeSectionList = new Hashtable();
			this.htDataSectionList = new Hashtable();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefillSectionMap(List<ArrayList> lSectList)
		{
			foreach (object obj in lSectList[0])
			{
				string item = (string)obj;
				if (this.htCodeSectionList.Contains(item))
				{
					continue;
				}
				this.htCodeSectionList.Add(item, 0);
			}
			foreach (object obj2 in lSectList[1])
			{
				string item2 = (string)obj2;
				if (!this.htDataSectionList.Contains(item2))
				{
					this.htDataSectionList.Add(item2, 0);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button1_Click(object sender, EventArgs e)
		{
			string empty = string.Empty;
			if (this.lvCodeSection.SelectedItems.Count > 0)
			{
				empty = this.lvCodeSection.SelectedItems[0].SubItems[0].Text;
				int num = (int)this.htCodeSectionList[empty];
				num = 1 - num;
				this.htCodeSectionList[empty] = num;
				this.ReloadList();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReloadList()
		{
			string[] items = new string[2];
			this.lvCodeSection.Items.Clear();
			foreach (object obj in this.alCodeSectList)
			{
				string text = (string)obj;
				items[0] = text;
				items[1] = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20812) + this.htCodeSectionList[text].ToString();
				this.lvCodeSection.Items.Add(new ListViewItem(items));
			}
			this.lvDataSection.Items.Clear();
			foreach (object obj2 in this.alDataSectList)
			{
				string text2 = (string)obj2;
				items[0] = text2;
				items[1] = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20812) + this.htDataSectionList[text2].ToString();
				this.lvDataSection.Items.Add(new ListViewItem(items));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSectionInfo(XmlTextWriter f)
		{
			if (this.htCodeSectionList == null || this.htCodeSectionList.Count == 0)
			{
				return;
			}
			f.WriteStartElement(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20830));
			f.WriteElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20858), this.htCodeSectionList.Count.ToString());
			foreach (object obj in this.htCodeSectionList.Keys)
			{
				string localName = (string)obj;
				f.WriteElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20896), localName);
				f.WriteElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20928), this.htCodeSectionList[localName].ToString());
			}
			f.WriteEndElement();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenSectionInfo(XmlTextReader textReader)
		{
			if (textReader.Name != eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20830))
			{
				return;
			}
			textReader.Read();
			this.htCodeSectionList = new Hashtable();
			int num = int.Parse(textReader.ReadElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20858)));
			for (int i = 0; i < num; i++)
			{
				string key = textReader.ReadElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20896));
				int value = int.Parse(textReader.ReadElementString(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20928)));
				this.htCodeSectionList.Add(key, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.btChangeMapping = new Button();
			this.groupBox1 = new GroupBox();
			this.lvCodeSection = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.groupBox2 = new GroupBox();
			this.lvDataSection = new ListView();
			this.columnHeader3 = new ColumnHeader();
			this.columnHeader4 = new ColumnHeader();
			this.btClose = new Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			base.SuspendLayout();
			this.btChangeMapping.Location = new Point(45, 380);
			this.btChangeMapping.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20964);
			this.btChangeMapping.Size = new Size(96, 30);
			this.btChangeMapping.TabIndex = 3;
			this.btChangeMapping.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20998);
			this.btChangeMapping.UseVisualStyleBackColor = true;
			this.btChangeMapping.Click += this.button1_Click;
			this.groupBox1.Controls.Add(this.lvCodeSection);
			this.groupBox1.Location = new Point(25, 25);
			this.groupBox1.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(9296);
			this.groupBox1.Size = new Size(291, 330);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21032);
			this.lvCodeSection.Columns.AddRange(new ColumnHeader[]
			{
				this.columnHeader1,
				this.columnHeader2
			});
			this.lvCodeSection.FullRowSelect = true;
			this.lvCodeSection.GridLines = true;
			this.lvCodeSection.Location = new Point(20, 23);
			this.lvCodeSection.MultiSelect = false;
			this.lvCodeSection.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21062);
			this.lvCodeSection.Size = new Size(250, 290);
			this.lvCodeSection.TabIndex = 3;
			this.lvCodeSection.UseCompatibleStateImageBehavior = false;
			this.lvCodeSection.View = View.Details;
			this.columnHeader1.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21092);
			this.columnHeader1.Width = 150;
			this.columnHeader2.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21110);
			this.columnHeader2.Width = 75;
			this.groupBox2.Controls.Add(this.lvDataSection);
			this.groupBox2.Location = new Point(350, 25);
			this.groupBox2.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(5918);
			this.groupBox2.Size = new Size(291, 330);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21128);
			this.lvDataSection.Columns.AddRange(new ColumnHeader[]
			{
				this.columnHeader3,
				this.columnHeader4
			});
			this.lvDataSection.Enabled = false;
			this.lvDataSection.FullRowSelect = true;
			this.lvDataSection.GridLines = true;
			this.lvDataSection.Location = new Point(20, 23);
			this.lvDataSection.MultiSelect = false;
			this.lvDataSection.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21158);
			this.lvDataSection.Size = new Size(250, 290);
			this.lvDataSection.TabIndex = 4;
			this.lvDataSection.UseCompatibleStateImageBehavior = false;
			this.lvDataSection.View = View.Details;
			this.columnHeader3.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21092);
			this.columnHeader3.Width = 150;
			this.columnHeader4.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21110);
			this.columnHeader4.Width = 75;
			this.btClose.Location = new Point(520, 380);
			this.btClose.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21188);
			this.btClose.Size = new Size(96, 30);
			this.btClose.TabIndex = 6;
			this.btClose.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(68);
			this.btClose.UseVisualStyleBackColor = true;
			this.btClose.Click += this.btClose_Click;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(669, 435);
			base.Controls.Add(this.btClose);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.btChangeMapping);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21206);
			this.Text = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21236);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private IContainer components;

		private Button btChangeMapping;

		private GroupBox groupBox1;

		private ListView lvCodeSection;

		private ColumnHeader columnHeader1;

		private ColumnHeader columnHeader2;

		private Hashtable htCodeSectionList;

		private Hashtable htDataSectionList;

		private GroupBox groupBox2;

		private Button btClose;

		private ArrayList alCodeSectList;

		private ArrayList alDataSectList;

		private ListView lvDataSection;

		private ColumnHeader columnHeader3;

		private ColumnHeader columnHeader4;
	}

}
