// The host's part for the SharcExtCtrls cells in the `cell` command: the user's hand on
// their panels. A control found by name in the panel is set the way a user sets it: a tick box
// ticked or cleared, a number typed, a table edited in the editor window its button opens.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WeldeLin;

namespace SharcHostExample
{
    static class CommandExtCells
    {
        /// <summary>The cells' assembly, beside SharcPubLib in the host's plug-in folder.</summary>
        public static readonly Assembly Plugin = typeof(SharcExtCtrls.Biquad).Assembly;

        /// <summary>Sets the control named name in root: 1 or 0 for a tick box, a number, or a table "v1,v2,...".</summary>
        public static void Set(Control root, string name, string value)
        {
            Control c = root.Controls.Find(name, true).FirstOrDefault() ?? throw new ArgumentException("no control " + name);
            if (c is CheckBox cb) cb.Checked = double.Parse(value, CultureInfo.InvariantCulture) != 0;
            else if (c is NumericUpDown n) n.Value = decimal.Parse(value, CultureInfo.InvariantCulture);
            else if (c is MyTableCtrl t) EditTable(t, value.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
            else throw new ArgumentException("cannot set a " + c.GetType().Name);
        }

        /// <summary>Opens the table's editor with its button, types the values over its first rows and saves with the button.</summary>
        public static void EditTable(MyTableCtrl table, double[] values)
        {
            Button button = table.Controls.OfType<Button>().First();
            button.PerformClick();
            Application.DoEvents();
            DataGridView grid = Application.OpenForms.OfType<WeldeLin.Compressor.TableEditorRMS>().First().Controls.OfType<DataGridView>().First();
            for (int i = 0; i < values.Length; i++)
                grid.Rows[i].Cells[0].Value = values[i];
            button.PerformClick();
            Application.DoEvents();
        }
    }
}
