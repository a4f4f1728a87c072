namespace WeldeLin
{
	/// <summary>
	/// Summary description for CustomDesignerControl_397384337.
	/// </summary>
	public class CustomDesignerControl_397384337 : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Label label1;
		public MyTableCtrl myTableCtrl1;
		public System.Windows.Forms.CheckBox checkBox1;
		public MyNumericUpDown myNumericUpDown1;
	
		public CustomDesignerControl_397384337()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.myTableCtrl1 = new MyTableCtrl();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.myNumericUpDown1 = new MyNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.myNumericUpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label1.Location = new System.Drawing.Point(0, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 20);
			this.label1.TabIndex = 3;
			this.label1.Text = "Stages";
			this.label1.UseCompatibleTextRendering = true;
			// 
			// myTableCtrl1
			// 
			this.myTableCtrl1.ButtonText = "Coefficients";
			this.myTableCtrl1.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.myTableCtrl1.Location = new System.Drawing.Point(3, 29);
			this.myTableCtrl1.ModifySize = false;
			this.myTableCtrl1.Name = "myTableCtrl1";
			this.myTableCtrl1.NumValues = 40;
			this.myTableCtrl1.Size = new System.Drawing.Size(88, 25);
			this.myTableCtrl1.TabIndex = 2;
			this.myTableCtrl1.Values = new double[] {
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0,
        0,
        0,
        1,
        0,
        0};
			// 
			// checkBox1
			// 
			this.checkBox1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.checkBox1.Location = new System.Drawing.Point(3, 56);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(63, 24);
			this.checkBox1.TabIndex = 1;
			this.checkBox1.Text = "Enable";
			this.checkBox1.UseCompatibleTextRendering = true;
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// myNumericUpDown1
			// 
			this.myNumericUpDown1.Location = new System.Drawing.Point(45, 3);
			this.myNumericUpDown1.Maximum = new decimal(new int[] {
        8,
        0,
        0,
        0});
			this.myNumericUpDown1.Minimum = new decimal(new int[] {
        2,
        0,
        0,
        0});
			this.myNumericUpDown1.Name = "myNumericUpDown1";
			this.myNumericUpDown1.Size = new System.Drawing.Size(43, 20);
			this.myNumericUpDown1.TabIndex = 0;
			this.myNumericUpDown1.Value = new decimal(new int[] {
        2,
        0,
        0,
        0});
			this.myNumericUpDown1.ValueDouble = 2;
			// 
			// CustomDesignerControl_397384337
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.myTableCtrl1);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.myNumericUpDown1);
			this.Name = "CustomDesignerControl_397384337";
			this.Size = new System.Drawing.Size(94, 80);
			((System.ComponentModel.ISupportInitialize)(this.myNumericUpDown1)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
