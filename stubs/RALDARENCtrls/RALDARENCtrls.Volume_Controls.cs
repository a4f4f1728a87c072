// Stand-in for the host's RALDARENCtrls.Volume_Controls: the small step-size windows that the slew
// gain blocks open from their context menu. Each holds one number box; typing a number raises the
// box's ValueChanged, which the block answers by writing the new step size to the IC.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace RALDARENCtrls.Volume_Controls
{
    /// <summary>The step size in dB (an exponent of 2), edited in exponentNumTxtBx.</summary>
    public class DBVol : Form
    {
        public NumTextBox exponentNumTxtBx = new NumTextBox();

        public DBVol(double stepsize)
        {
            Text = "Step Size (dB)";
            exponentNumTxtBx.SetInitialValue = stepsize;
            exponentNumTxtBx.Dock = DockStyle.Top;
            Controls.Add(exponentNumTxtBx);
            ClientSize = new System.Drawing.Size(160, exponentNumTxtBx.Height);
        }
    }

    /// <summary>The linear step size, edited in stepsizenumerictextbox.</summary>
    public class Form1 : Form
    {
        public NumTextBox stepsizenumerictextbox = new NumTextBox();

        public Form1(double stepsize)
        {
            Text = "Step Size";
            stepsizenumerictextbox.Value = stepsize;
            stepsizenumerictextbox.Dock = DockStyle.Top;
            Controls.Add(stepsizenumerictextbox);
            ClientSize = new System.Drawing.Size(160, stepsizenumerictextbox.Height);
        }
    }

    /// <summary>A text box holding one number: ValueChanged is raised when the text reads as a new number.</summary>
    public class NumTextBox : TextBox
    {
        private double value;

        public event EventHandler ValueChanged;

        public double Value
        {
            get => value;
            set
            {
                this.value = value;
                Text = value.ToString("G6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The number shown (the value the window started with until the user types another).</summary>
        public double SetInitialValue
        {
            get => value;
            set => Value = value;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) && v != value)
            {
                value = v;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
