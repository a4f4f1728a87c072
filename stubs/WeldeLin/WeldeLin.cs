// Stand-in for the host's WeldeLin namespace: host controls and maths, the members the project
// calls. DumbFunctionParser turns the designers' parameter formulas into C# text for real.
using System;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WeldeLin
{
    /// <summary>
    /// A small picture button of the basic DSP cells: it shows the picture named BitmapName, a
    /// manifest resource of the assembly that names it (the cell's), or a blank face when there is
    /// no picture of that name.
    /// </summary>
    public class BasicDSP : Button
    {
        private string bitmapName = "";

        public string BitmapName
        {
            get => bitmapName;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                bitmapName = value ?? "";
                System.IO.Stream s = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(bitmapName);
                Image = s != null ? new Bitmap(s) : null;
            }
        }
    }

    /// <summary>A box that shows a picture.</summary>
    public class BitmapBox : PictureBox
    {
    }

    /// <summary>The delay cell's control: the longest delay (samples) to choose in ComboB.</summary>
    public class Delay : UserControl
    {
        public ComboBox ComboB = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };

        public Delay()
        {
            for (int n = 16; n <= 16384; n *= 2)
                ComboB.Items.Add(n);
            ComboB.SelectedItem = 1024;
            Controls.Add(ComboB);
            Size = new Size(84, 24);
        }
    }

    /// <summary>
    /// Turns a formula over named values into a C# expression. Each name found in the list becomes
    /// variables[k] (see ArrayName), k its position in the list; an entry that opens a parenthesis
    /// ("sizeof(buf") stands for its text up to the closing one ("sizeof(buf)"). A mathematical
    /// function name (sin, sqrt, pow, ...) becomes the System.Math member, pi becomes Math.PI; whole
    /// numbers become double literals so that 1/2 is 0.5; any other text is kept as written. Names
    /// may hold letters, digits, '_' and '%'. With the list [gain, %B, sizeof(buf], "gain*sqrt(%B)/2"
    /// gives "variables[0]*Math.Sqrt(variables[1])/2.0" and "sizeof(buf)/8" gives "variables[2]/8.0".
    /// </summary>
    public static class DumbFunctionParser
    {
        private static readonly string[] MathNames =
        {
            "Abs", "Acos", "Asin", "Atan", "Atan2", "Ceiling", "Cos", "Cosh", "Exp", "Floor", "Log", "Log10",
            "Max", "Min", "Pow", "Round", "Sign", "Sin", "Sinh", "Sqrt", "Tan", "Tanh",
        };

        /// <summary>
        /// The name of the value array in the output: "variables" by default; the VDSP designer's
        /// formulas take their values as i[k] and set it to "i".
        /// </summary>
        public static string ArrayName = "variables";

        public static string ParseEquation(string function, ArrayList variables)
        {
            return Replace(function, variables, true);
        }

        /// <summary>Replaces the listed names in a piece of code by variables[k] and changes nothing else.</summary>
        public static string ReplaceVariables(string code, ArrayList variables)
        {
            return Replace(code, variables, false);
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '%';
        }

        private static string Replace(string text, ArrayList variables, bool equation)
        {
            var sb = new StringBuilder();
            text = text ?? "";
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int start = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                        i++;
                    if (i + 1 < text.Length && (text[i] == 'e' || text[i] == 'E') && (char.IsDigit(text[i + 1]) || text[i + 1] == '+' || text[i + 1] == '-'))
                        i += 2;
                    while (i < text.Length && char.IsLetterOrDigit(text[i]))
                        i++;
                    string number = text.Substring(start, i - start);
                    bool whole = true;
                    foreach (char d in number)
                        whole &= char.IsDigit(d);
                    sb.Append(equation && whole ? number + ".0" : number);
                }
                else if (IsNameChar(c))
                {
                    int start = i;
                    while (i < text.Length && IsNameChar(text[i]))
                        i++;
                    string name = text.Substring(start, i - start);
                    bool member = start > 0 && text[start - 1] == '.';
                    int close = i < text.Length && text[i] == '(' && !member ? text.IndexOf(')', i) : -1;
                    if (close > i && variables != null && variables.Contains(text.Substring(start, close - start)))
                    {
                        name = text.Substring(start, close - start);
                        i = close + 1;
                    }
                    int index = variables == null ? -1 : variables.IndexOf(name);
                    if (index >= 0 && !member)
                        sb.Append(ArrayName + "[" + index.ToString(CultureInfo.InvariantCulture) + "]");
                    else if (equation && !member)
                        sb.Append(MathName(name));
                    else
                        sb.Append(name);
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        private static string MathName(string name)
        {
            if (string.Equals(name, "pi", StringComparison.OrdinalIgnoreCase))
                return "Math.PI";
            if (string.Equals(name, "ceil", StringComparison.OrdinalIgnoreCase))
                return "Math.Ceiling";
            foreach (string m in MathNames)
                if (string.Equals(name, m, StringComparison.OrdinalIgnoreCase))
                    return "Math." + m;
            return name;
        }
    }

    /// <summary>
    /// One second-order section, H(z) = (B0 + B1 z^-1 + B2 z^-2) / (1 + A1 z^-1 + A2 z^-2). The
    /// algorithms write B0, B1, B2 and the negated A1, A2 to the IC.
    /// </summary>
    [Serializable]
    public class FilterCoefficients
    {
        public double B0 = 1, B1, B2, A1, A2;
    }

    /// <summary>
    /// The filter designs the host's cells use, as second-order sections (FilterCoefficients, in
    /// the sign convention written there) on the bilinear transform with the cut-off prewarped:
    /// the biquad cookbook formulas for peaking, shelving, low/high/all pass, and Butterworth,
    /// Bessel and Chebyshev (type I) prototypes. Frequencies are in Hz, boosts and gains in dB;
    /// the gain scales the numerator.
    /// </summary>
    public static class FilterMath
    {
        private static FilterCoefficients Section(double b0, double b1, double b2, double a0, double a1, double a2, double gain)
        {
            double g = Math.Pow(10, gain / 20) / a0;
            return new FilterCoefficients { B0 = b0 * g, B1 = b1 * g, B2 = b2 * g, A1 = a1 / a0, A2 = a2 / a0 };
        }

        /// <summary>Peaking EQ: boost dB at freq with quality Q.</summary>
        public static FilterCoefficients Peaking(double boost, double freq, double Q, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, alpha = Math.Sin(w) / (2 * Q), A = Math.Pow(10, boost / 40);
            return Section(1 + alpha * A, -2 * Math.Cos(w), 1 - alpha * A, 1 + alpha / A, -2 * Math.Cos(w), 1 - alpha / A, gain);
        }

        /// <summary>Peaking EQ of Db at Fc with quality Q, unity gain elsewhere.</summary>
        public static FilterCoefficients PeakingFilter(double Fc, double Q, double Db, double FS)
        {
            return Peaking(Db, Fc, Q, 0, FS);
        }

        /// <summary>Low shelf: boost dB below freq, shelf slope S (1 is the steepest monotonic).</summary>
        public static FilterCoefficients LowShelf(double boost, double freq, double S, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, c = Math.Cos(w), A = Math.Pow(10, boost / 40);
            double beta = 2 * Math.Sqrt(A) * Math.Sin(w) / 2 * Math.Sqrt((A + 1 / A) * (1 / S - 1) + 2);
            return Section(A * ((A + 1) - (A - 1) * c + beta), 2 * A * ((A - 1) - (A + 1) * c), A * ((A + 1) - (A - 1) * c - beta),
                (A + 1) + (A - 1) * c + beta, -2 * ((A - 1) + (A + 1) * c), (A + 1) + (A - 1) * c - beta, gain);
        }

        /// <summary>High shelf: boost dB above freq, shelf slope S.</summary>
        public static FilterCoefficients HighShelf(double boost, double freq, double S, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, c = Math.Cos(w), A = Math.Pow(10, boost / 40);
            double beta = 2 * Math.Sqrt(A) * Math.Sin(w) / 2 * Math.Sqrt((A + 1 / A) * (1 / S - 1) + 2);
            return Section(A * ((A + 1) + (A - 1) * c + beta), -2 * A * ((A - 1) + (A + 1) * c), A * ((A + 1) + (A - 1) * c - beta),
                (A + 1) - (A - 1) * c + beta, 2 * ((A - 1) - (A + 1) * c), (A + 1) - (A - 1) * c - beta, gain);
        }

        /// <summary>Second-order low pass with natural frequency freq and quality Q.</summary>
        public static FilterCoefficients GeneralLowPass(double freq, double Q, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, c = Math.Cos(w), alpha = Math.Sin(w) / (2 * Q);
            return Section((1 - c) / 2, 1 - c, (1 - c) / 2, 1 + alpha, -2 * c, 1 - alpha, gain);
        }

        /// <summary>Second-order high pass with natural frequency freq and quality Q.</summary>
        public static FilterCoefficients GeneralHighPass(double freq, double Q, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, c = Math.Cos(w), alpha = Math.Sin(w) / (2 * Q);
            return Section((1 + c) / 2, -(1 + c), (1 + c) / 2, 1 + alpha, -2 * c, 1 - alpha, gain);
        }

        /// <summary>Second-order all pass at freq with quality Q.</summary>
        public static FilterCoefficients AllPass(double freq, double Q, double gain, double FS)
        {
            double w = 2 * Math.PI * freq / FS, c = Math.Cos(w), alpha = Math.Sin(w) / (2 * Q);
            return Section(1 - alpha, -2 * c, 1 + alpha, 1 + alpha, -2 * c, 1 - alpha, gain);
        }

        public static FilterCoefficients ButterWorthLowPass(double freq, double gain, double FS)
        {
            return GeneralLowPass(freq, Math.Sqrt(0.5), gain, FS);
        }

        public static FilterCoefficients ButterWorthHighPass(double freq, double gain, double FS)
        {
            return GeneralHighPass(freq, Math.Sqrt(0.5), gain, FS);
        }

        /// <summary>
        /// Section stage (0-based) of a Butterworth low pass of the given order: the pole pairs
        /// from the highest Q down; for an odd order the last stage is the real pole (first order).
        /// </summary>
        public static FilterCoefficients ButterWorthLowPassHigherOrder(double freq, double gain, double FS, int order, int stage)
        {
            double phi = Math.PI * (order - 1 - 2 * stage) / (2.0 * order);
            if (phi <= 0)
                return ButterFirstOrderFilter(freq, FirstOrderType.LowPass, gain, FS);
            return GeneralLowPass(freq, 1 / (2 * Math.Cos(phi)), gain, FS);
        }

        public static FilterCoefficients ButterWorthHighPassHigherOrder(double freq, double gain, double FS, int order, int stage)
        {
            double phi = Math.PI * (order - 1 - 2 * stage) / (2.0 * order);
            if (phi <= 0)
                return ButterFirstOrderFilter(freq, FirstOrderType.HighPass, gain, FS);
            return GeneralHighPass(freq, 1 / (2 * Math.Cos(phi)), gain, FS);
        }

        // Second-order Bessel: 3/(s^2+3s+3) has its -3 dB point at 1.36165, so a cut-off fc puts
        // the poles at fc*sqrt(3)/1.36165 with Q = 1/sqrt(3).
        private const double BesselScale = 1.7320508075688772 / 1.3616541287161306;

        public static FilterCoefficients BesselLowPass(double freq, double gain, double FS)
        {
            return GeneralLowPass(freq * BesselScale, 1 / Math.Sqrt(3), gain, FS);
        }

        public static FilterCoefficients BesselHighPass(double freq, double gain, double FS)
        {
            return GeneralHighPass(freq / BesselScale, 1 / Math.Sqrt(3), gain, FS);
        }

        // Second-order Chebyshev type I with ripple dB: the pole pair of the prototype whose ripple
        // band ends at 1, and the passband peaks at 0 dB (DC at -ripple).
        private static void Chebyshev(double ripple, out double w0, out double Q, out double dc)
        {
            double eps = Math.Sqrt(Math.Pow(10, ripple / 10) - 1), v = Asinh(1 / eps) / 2;
            double re = Math.Sinh(v) * Math.Sin(Math.PI / 4), im = Math.Cosh(v) * Math.Cos(Math.PI / 4);
            w0 = Math.Sqrt(re * re + im * im);
            Q = w0 / (2 * re);
            dc = 20 * Math.Log10(1 / Math.Sqrt(1 + eps * eps));
        }

        private static double Asinh(double x) => Math.Log(x + Math.Sqrt(x * x + 1));

        public static FilterCoefficients ChebyshevLowPass(double freq, double gain, double ripple, double FS)
        {
            Chebyshev(ripple, out double w0, out double Q, out double dc);
            return GeneralLowPass(freq * w0, Q, gain + dc, FS);
        }

        public static FilterCoefficients ChebyshevHighPass(double freq, double gain, double ripple, double FS)
        {
            Chebyshev(ripple, out double w0, out double Q, out double dc);
            return GeneralHighPass(freq / w0, Q, gain + dc, FS);
        }

        /// <summary>First-order low or high pass (Butterworth, bilinear) as a section with B2 = A2 = 0.</summary>
        public static FilterCoefficients ButterFirstOrderFilter(double freq, FirstOrderType type, double gain, double FS)
        {
            FirstOrderCoefficients f = FirstOrderFilter(freq, type, gain, FS);
            return new FilterCoefficients { B0 = f.B0, B1 = f.B1, A1 = -f.A1 };
        }

        /// <summary>
        /// Two first-order sections (frequency, type and gain each) in one second-order section;
        /// a section whose enable flag is false is left out.
        /// </summary>
        public static FilterCoefficients ButterFirstOrderFilters(double freq1, FirstOrderType type1, double freq2, FirstOrderType type2,
            double gain1, double gain2, bool enable1, bool enable2, double FS)
        {
            FilterCoefficients one = enable1 ? ButterFirstOrderFilter(freq1, type1, gain1, FS) : new FilterCoefficients();
            FilterCoefficients two = enable2 ? ButterFirstOrderFilter(freq2, type2, gain2, FS) : new FilterCoefficients();
            return new FilterCoefficients
            {
                B0 = one.B0 * two.B0, B1 = one.B0 * two.B1 + one.B1 * two.B0, B2 = one.B1 * two.B1,
                A1 = one.A1 + two.A1, A2 = one.A1 * two.A1,
            };
        }

        public static FilterCoefficients FirstOrderFilters(double freq1, FirstOrderType type1, double freq2, FirstOrderType type2,
            double gain1, double gain2, bool enable1, bool enable2, double FS)
        {
            return ButterFirstOrderFilters(freq1, type1, freq2, type2, gain1, gain2, enable1, enable2, FS);
        }

        /// <summary>First-order low, high or all pass at freq (bilinear, prewarped), gain in dB.</summary>
        public static FirstOrderCoefficients FirstOrderFilter(double freq, FirstOrderType type, double gain, double FS)
        {
            double k = Math.Tan(Math.PI * freq / FS), a1 = (k - 1) / (k + 1), g = Math.Pow(10, gain / 20);
            FirstOrderCoefficients f = new FirstOrderCoefficients { A1 = -a1 };
            if (type == FirstOrderType.LowPass) { f.B0 = g * k / (1 + k); f.B1 = f.B0; }
            else if (type == FirstOrderType.HighPass) { f.B0 = g / (1 + k); f.B1 = -f.B0; }
            else { f.B0 = g * a1; f.B1 = g; }
            return f;
        }
    }

    /// <summary>
    /// One first-order section as the IC runs it: y[n] = B0 x[n] + B1 x[n-1] + A1 y[n-1], that is
    /// H(z) = (B0 + B1 z^-1) / (1 - A1 z^-1).
    /// </summary>
    [Serializable]
    public class FirstOrderCoefficients
    {
        public double B0 = 1, B1, A1;
    }

    /// <summary>The kind of a first-order section.</summary>
    public enum FirstOrderType { LowPass, HighPass, Allpass }

    /// <summary>The flanger cell's control: the longest delay (samples) of the sweep to choose in ComboB.</summary>
    public class FlangeCtrl : Delay
    {
    }

    /// <summary>A channel tick box of an input cell (its text is the channel number).</summary>
    public class InputCtrl : CheckBox
    {
        public InputCtrl()
        {
            AutoSize = true;
        }
    }

    /// <summary>A numeric spin box whose value can also be read and set as a double.</summary>
    public class MyNumericUpDown : NumericUpDown
    {
        public double ValueDouble
        {
            get => (double)Value;
            set => Value = (decimal)value;
        }
    }

    /// <summary>
    /// The volume slider: a track bar from MinimumY to MaximumY dB in Resolution steps a dB, and a
    /// Linear box. Value is the setting in dB, or as a linear gain while LinearSelected.
    /// </summary>
    public class MySliderSimple : UserControl
    {
        private readonly TrackBar bar = new TrackBar { Orientation = Orientation.Vertical, Height = 120, TickStyle = TickStyle.BottomRight };
        private readonly CheckBox linear = new CheckBox { Text = "Linear", AutoSize = true, Visible = false };
        private readonly Label label = new Label { AutoSize = true };
        private double min = -80, max = 0;
        private int resolution = 1;

        public event EventHandler YValueChanged, MaxChanged, MinChanged, ResolutionChanged, LinearSelectChanged;

        public bool MajorTicks, MinorTicks, ShowLabels;

        public MySliderSimple()
        {
            label.Top = bar.Bottom;
            linear.Top = label.Bottom + 4;
            Controls.Add(bar);
            Controls.Add(label);
            Controls.Add(linear);
            Size = new Size(70, linear.Bottom + 4);
            SetRange();
            bar.ValueChanged += (s, e) => { ShowValue(); YValueChanged?.Invoke(this, EventArgs.Empty); };
            linear.CheckedChanged += (s, e) => { ShowValue(); LinearSelectChanged?.Invoke(this, EventArgs.Empty); };
        }

        public bool LinearEnabled
        {
            get => linear.Visible;
            set => linear.Visible = value;
        }

        public bool LinearSelected
        {
            get => linear.Checked;
            set => linear.Checked = value;
        }

        public double MaximumY
        {
            get => max;
            set { max = value; SetRange(); MaxChanged?.Invoke(this, EventArgs.Empty); }
        }

        public double MinimumY
        {
            get => min;
            set { min = value; SetRange(); MinChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Steps a dB.</summary>
        public int Resolution
        {
            get => resolution;
            set { resolution = Math.Max(1, value); SetRange(); ResolutionChanged?.Invoke(this, EventArgs.Empty); }
        }

        public double Value
        {
            get
            {
                double db = (double)bar.Value / resolution;
                return LinearSelected ? Math.Pow(10, db / 20) : db;
            }
            set
            {
                double db = LinearSelected ? 20 * Math.Log10(value) : value;
                bar.Value = (int)Math.Round(Math.Max(min, Math.Min(max, db)) * resolution);
            }
        }

        private void SetRange()
        {
            bar.Minimum = (int)Math.Round(Math.Min(min, max) * resolution);
            bar.Maximum = (int)Math.Round(Math.Max(min, max) * resolution);
            bar.TickFrequency = resolution * 10;
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, bar.Value));
            ShowValue();
        }

        private void ShowValue()
        {
            label.Text = LinearSelected ? Value.ToString("0.000", CultureInfo.InvariantCulture)
                : Value.ToString("0.0", CultureInfo.InvariantCulture) + " dB";
        }
    }

    /// <summary>A numeric spin box with a settable upper limit.</summary>
    public class MySpinText : NumericUpDown
    {
        /// <summary>The number shown, as a double.</summary>
        public double CurrentValue
        {
            get => (double)Value;
            set => Value = (decimal)value;
        }

        public double SetMax
        {
            get => (double)Maximum;
            set => Maximum = (decimal)value;
        }
    }

    /// <summary>The NxM mixer cell's control: a picture to click for the settings window.</summary>
    public class NxMCellCtrl : UserControl
    {
        public BitmapBox bitmapBox1 = new BitmapBox { Size = new Size(40, 40), BorderStyle = BorderStyle.FixedSingle };

        public NxMCellCtrl()
        {
            Controls.Add(bitmapBox1);
            Size = new Size(44, 44);
        }
    }

    /// <summary>
    /// One input-to-output gain of a cross mixer: Value is the gain in dB (also shown as TextValue),
    /// Gain the linear factor, Muted_Gain_Minimum the dB level taken as muted.
    /// </summary>
    public class OneChanXMixerCtrl : UserControl
    {
        private readonly NumericUpDown box = new NumericUpDown { Minimum = -100, Maximum = 24, DecimalPlaces = 1, Width = 54 };
        private bool suspended;

        public event EventHandler ValueChanged;

        public OneChanXMixerCtrl()
        {
            box.ValueChanged += (s, e) => { if (!suspended) ValueChanged?.Invoke(this, e); };
            Controls.Add(box);
        }

        public double Value
        {
            get => (double)box.Value;
            set => box.Value = (decimal)Math.Max(-100, Math.Min(24, value));
        }

        public double TextValue
        {
            get => Value;
            set => Value = value;
        }

        public double Gain => Math.Pow(10.0, Value / 20.0);

        public double Muted_Gain_Minimum { get; set; } = -100;

        /// <summary>While true, changes raise no ValueChanged.</summary>
        public void SuspendUpdate(bool suspend)
        {
            suspended = suspend;
        }
    }

    /// <summary>The RMS cell's control: one spin box for the time constant (dB per second).</summary>
    public class RMSMaxCtrl : UserControl
    {
        public MySpinText mySpinText1 = new MySpinText { Minimum = -1000, Maximum = 1000, DecimalPlaces = 2, Width = 70 };

        public RMSMaxCtrl()
        {
            Controls.Add(mySpinText1);
            Size = new System.Drawing.Size(mySpinText1.Width, mySpinText1.Height);
        }
    }

    /// <summary>
    /// A window that edits a table of numbers, one per row. SaveValues hands the edited table to
    /// TableChanged; OK saves and closes.
    /// </summary>
    public class TableEditor : Form
    {
        private readonly DataGridView grid = new DataGridView();

        public TableEditor(Control owner, double[] values)
        {
            Text = "Table Editor";
            StartPosition = FormStartPosition.Manual;
            Size = new System.Drawing.Size(240, 320);
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("Value", "Value");
            foreach (double v in values ?? new double[0])
                grid.Rows.Add(v.ToString(CultureInfo.InvariantCulture));
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) => { SaveValues(); Close(); };
            Controls.Add(grid);
            Controls.Add(ok);
            if (owner != null && owner.FindForm() != null)
                Owner = owner.FindForm();
        }

        public delegate void TableChangeHandler(object sender, double[] values);

        public event TableChangeHandler TableChanged;

        /// <summary>Reads the table back; a cell that is not a number reads as 0.</summary>
        public void SaveValues()
        {
            grid.EndEdit();
            var values = new double[grid.Rows.Count];
            for (int r = 0; r < values.Length; r++)
                double.TryParse(Convert.ToString(grid.Rows[r].Cells[0].Value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out values[r]);
            TableChanged?.Invoke(this, values);
        }
    }

    /// <summary>The voltage-controlled delay cell's control: the longest delay (samples) to choose in ComboB.</summary>
    public class VoltageDelay : Delay
    {
    }
}
