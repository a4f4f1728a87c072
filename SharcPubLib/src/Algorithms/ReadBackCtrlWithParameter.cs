/*
 * The control of the read-back cell with a parameter (ReadBackWithParam): the sample to read
 * (the combo box of SampleSelection), the number format (two bit counts, integer or fixed point
 * by the two radio buttons), a button that asks for a value (RequestValue) and the field that
 * shows the value read back.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SharcPubLib
{
	public class ReadBackCtrlWithParameter : SampleSelection
	{
		public string ChipType = "";
		public NumericTextBox numericTextBox1 = new NumericTextBox { Value = 5, Left = 66, Width = 30 };
		public NumericTextBox numericTextBox2 = new NumericTextBox { Value = 23, Left = 98, Width = 30 };
		public RadioButton radioButton1 = new RadioButton { Text = "Int", Checked = true, Top = 26, Width = 44 };
		public RadioButton radioButton2 = new RadioButton { Text = "Fixed", Left = 46, Top = 26, Width = 56 };
		public NewButton newButton1 = new NewButton { Text = "Read", Left = 130, Width = 44 };
		public Label returnnumber2 = new Label { Top = 50, Width = 174 };
		public ToolTip toolTip1 = new ToolTip();
		public event EventHandler RequestValue;

		public ReadBackCtrlWithParameter()
		{
			newButton1.Click += (s, e) => RequestValue?.Invoke(this, e);
			Controls.AddRange(new System.Windows.Forms.Control[] { numericTextBox1, numericTextBox2, radioButton1, radioButton2, newButton1, returnnumber2 });
			Size = new Size(176, 72);
		}

		/// <summary>A text box holding one number, limited to Maximum.</summary>
		public class NumericTextBox : TextBox
		{
			public double Maximum = double.MaxValue;

			public double Value
			{
				get
				{
					double v;
					return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? Math.Min(v, Maximum) : 0;
				}
				set { Text = Math.Min(value, Maximum).ToString(CultureInfo.InvariantCulture); }
			}
		}

		/// <summary>A button drawn in two shades, dark and light.</summary>
		public class NewButton : Button
		{
			public Color ButtonDark
			{
				get { return ForeColor; }
				set { ForeColor = value; }
			}

			public Color ButtonLight
			{
				get { return BackColor; }
				set { BackColor = value; }
			}
		}
	}
}
