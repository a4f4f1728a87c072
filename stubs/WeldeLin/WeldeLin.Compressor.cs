// Stand-in for the host's WeldeLin.Compressor controls: the table editor window and the
// look-up-table control that opens it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WeldeLin.Compressor
{
    /// <summary>A button that opens a TableEditorRMS on its values, with a spin box for the point count.</summary>
    public class LookUpTableCTRL : RMSTable
    {
        protected Button Graph = new Button { Text = "Table", Location = new Point(0, 0), Size = new Size(60, 22) };
        protected MySpinText mySpinText1 = new MySpinText { Location = new Point(64, 0), Width = 50, Minimum = 2, Maximum = 1024 };
        protected TableEditorRMS editor;
        private double[] values;
        protected bool hasDb;

        /// <summary>Raised when the user changes the number of points of the table.</summary>
        public event EventHandler NumberOfPointsChanged;

        public event EventHandler CurveChanged;

        /// <summary>The name of the cell that owns the table (the editor's caption).</summary>
        public string parent_cellname = "";

        /// <summary>The value new points of the table start with.</summary>
        public double table_default_val;

        public LookUpTableCTRL() : this(33)
        {
        }

        public LookUpTableCTRL(bool _has_db) : this(33)
        {
            hasDb = _has_db;
        }

        public LookUpTableCTRL(int numberofpoints)
        {
            values = new double[numberofpoints];
            mySpinText1.Value = numberofpoints;
            mySpinText1.ValueChanged += (s, e) => NumValues = (int)mySpinText1.Value;
            Graph.Click += Graph_Click;
            Controls.Add(Graph);
            Controls.Add(mySpinText1);
            Size = new Size(120, 24);
        }

        public double[] Values
        {
            get => values;
            set => values = value;
        }

        public int NumValues
        {
            get => values.Length;
            set
            {
                if (value == values.Length) return;
                int was = values.Length;
                Array.Resize(ref values, value);
                for (int i = was; i < value; i++)
                    values[i] = table_default_val;
                if (mySpinText1.Value != value) mySpinText1.Value = Math.Min(mySpinText1.Maximum, value);
                NumberOfPointsChanged?.Invoke(this, EventArgs.Empty);
                OnCurveChanged();
            }
        }

        /// <summary>The largest number of points the point-count box accepts.</summary>
        public int SetSpinTextMaximum
        {
            set => mySpinText1.Maximum = value;
        }

        /// <summary>Closes the table's editor window, if open.</summary>
        public override void CloseEditor()
        {
            editor?.Close();
        }

        protected virtual void OnCurveChanged()
        {
            CurveChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Graph_Click(object sender, EventArgs e)
        {
            if (editor == null)
            {
                editor = new TableEditorRMS(values, this);
                editor.TableChanged += (s, v, n) => { values = v; OnCurveChanged(); };
                editor.Closed += (s, a) => editor = null;
                editor.Show();
            }
            else
            {
                editor.SaveValues();
                editor.Close();
            }
        }
    }

    /// <summary>A table control with an editor window (the base of the host's table controls).</summary>
    public class RMSTable : UserControl
    {
        /// <summary>Closes the table's editor window, if open.</summary>
        public virtual void CloseEditor()
        {
        }
    }

    /// <summary>A window with a grid of the table's values; SaveValues hands them back through TableChanged.</summary>
    public class TableEditorRMS : Form
    {
        public delegate void TableChangeHandler(object sender, double[] vals, int numValues);

        public event TableChangeHandler TableChanged;

        public CheckBox dB_ckbx = new CheckBox { Text = "dB", Visible = false, Dock = DockStyle.Top };
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };

        public TableEditorRMS(double[] values, Control owner)
        {
            Text = "Table";
            StartPosition = FormStartPosition.Manual;
            Size = new Size(220, 300);
            grid.Columns.Add("Value", "Value");
            foreach (double v in values)
                grid.Rows.Add(v);
            Controls.Add(grid);
            Controls.Add(dB_ckbx);
        }

        /// <summary>Reads the grid back and raises TableChanged with the values and their count.</summary>
        public void SaveValues()
        {
            System.Collections.Generic.List<double> vals = new System.Collections.Generic.List<double>();
            foreach (DataGridViewRow r in grid.Rows)
            {
                if (r.IsNewRow) continue;
                double.TryParse(Convert.ToString(r.Cells[0].Value), out double d);
                vals.Add(d);
            }
            TableChanged?.Invoke(this, vals.ToArray(), vals.Count);
        }
    }
}
