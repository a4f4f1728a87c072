/*
 * Lays out a small panel holding an Enable check box above a coefficient table of five values that
 * start at 0, 0, 1, 0, 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WeldeLin
{
	public class CustomDesignerControl_302355086 : System.Windows.Forms.UserControl
	{
		public MyTableCtrl myTableCtrl1;
		public System.Windows.Forms.CheckBox Enable;


		public CustomDesignerControl_302355086()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.myTableCtrl1 = new MyTableCtrl();
			this.Enable = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// myTableCtrl1
			// 
			this.myTableCtrl1.ButtonText = "Coefficients";
			this.myTableCtrl1.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.myTableCtrl1.Location = new System.Drawing.Point(0, 22);
			this.myTableCtrl1.ModifySize = false;
			this.myTableCtrl1.Name = "myTableCtrl1";
			this.myTableCtrl1.NumValues = 5;
			this.myTableCtrl1.Size = new System.Drawing.Size(66, 25);
			this.myTableCtrl1.TabIndex = 1;
			this.myTableCtrl1.Values = new double[] {
                                                        0,
                                                        0,
                                                        1,
                                                        0,
                                                        0};
			// 
			// Enable			
			// 
			this.Enable.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.Enable.Location = new System.Drawing.Point(5, 0);
			this.Enable.Name = "Enable";
			this.Enable.Size = new System.Drawing.Size(59, 18);
			this.Enable.TabIndex = 0;
			this.Enable.Text = "Enable";
			this.Enable.UseCompatibleTextRendering = true;
			this.Enable.UseVisualStyleBackColor = true;
			
			this.Controls.Add(this.myTableCtrl1);
			this.Controls.Add(this.Enable);
			this.Name = "CustomDesignerControl_302355086";			
			this.Size = new System.Drawing.Size(67, 50);
			this.ResumeLayout(false);
		}
	}
}
