/*
 * A fixed-size dialog asks for an output buffer size. The BufferSize setter fills the text box.
 * Accepting with the Yes button or Enter parses the entry into bufferSize, and any entry that
 * fails to parse becomes 2048.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharcPubLib
{
	public class OutputSizeWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int bufferSize;

		public OutputSizeWnd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			bufferSize = 128;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.AcceptsReturn = true;
			this.textBox1.Location = new System.Drawing.Point(88, 56);
			this.textBox1.MaxLength = 6;
			this.textBox1.Name = StringTable.Get(42466);
			this.textBox1.Size = new System.Drawing.Size(120, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = StringTable.Get(42486);
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = StringTable.Get(41828);
			this.label1.Size = new System.Drawing.Size(272, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = StringTable.Get(42498);
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.button1.Location = new System.Drawing.Point(32, 88);
			this.button1.Name = StringTable.Get(42622);
			this.button1.Size = new System.Drawing.Size(104, 32);
			this.button1.TabIndex = 2;
			this.button1.Text = StringTable.Get(42640);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(168, 88);
			this.button2.Name = StringTable.Get(42648);
			this.button2.Size = new System.Drawing.Size(104, 32);
			this.button2.TabIndex = 3;
			this.button2.Text = StringTable.Get(42666);
			// 
			// OutputSizeWnd
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(306, 127);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.Get(42682);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.Get(3990);
			this.ResumeLayout(false);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Empty text, letters or a number too large for int all land in the catch.
				bufferSize = int.Parse(textBox1.Text);
			}
			catch
			{
				bufferSize = 2048;
			}
		}

		private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyData == Keys.Return)
			{
				EventArgs arg = new EventArgs();
				button1_Click(button1, arg);
				// Setting DialogResult closes a dialog shown modally, so Enter acts like the Yes
				// button; the entry is parsed first so the caller reads the new value.
				this.DialogResult = DialogResult.Yes;
			}
		}

		public int BufferSize
		{
			set
			{
				bufferSize = value;
				textBox1.Text = bufferSize.ToString();
			}
			get
			{
				return bufferSize;
			}
		}
	}
}
