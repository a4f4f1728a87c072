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
    /// <summary>A box that shows a picture.</summary>
    public class BitmapBox : PictureBox
    {
    }

    /// <summary>
    /// Turns a formula over named values into a C# expression. Each name found in the list becomes
    /// variables[k] (see ArrayName), k its position in the list; a mathematical function name (sin, sqrt, pow, ...)
    /// becomes the System.Math member, pi becomes Math.PI; whole numbers become double literals so
    /// that 1/2 is 0.5; any other text is kept as written. Names may hold letters, digits, '_' and
    /// '%'. With the list [gain, %B], "gain*sqrt(%B)/2" gives "variables[0]*Math.Sqrt(variables[1])/2.0".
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
                    int index = variables == null ? -1 : variables.IndexOf(name);
                    bool member = start > 0 && text[start - 1] == '.';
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

    /// <summary>A channel tick box of an input cell (its text is the channel number).</summary>
    public class InputCtrl : CheckBox
    {
        public InputCtrl()
        {
            AutoSize = true;
        }
    }

    /// <summary>A numeric spin box with a settable upper limit.</summary>
    public class MySpinText : NumericUpDown
    {
        public double SetMax
        {
            get => (double)Maximum;
            set => Maximum = (decimal)value;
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
}
