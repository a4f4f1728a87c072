// Stand-in for the host's WeldeLin.CustomGrid: the row grid of the designers' parameter panes, on
// plain Windows Forms controls. A grid holds rows (MyDataGridItem); a row holds fields in order
// (ChildFields), each shown by one control placed left to right. Rows report edits through
// ChangesMade, which the grid passes on through its own OnChangesMade.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace WeldeLin.CustomGrid
{
    /// <summary>A field that shows a button; pressing it raises ButtonPressed.</summary>
    public class ButtonField : Field
    {
        public ButtonField(MyDataGridItem item, int width, string text) : base(item, width, new Button { Text = text })
        {
            View.Click += (s, e) => ButtonPressed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ButtonPressed;
    }

    public class CheckBoxField : Field
    {
        public CheckBoxField(MyDataGridItem item, int width, bool value, bool readOnly) : base(item, width, new CheckBox { Checked = value, Enabled = !readOnly })
        {
            Box.CheckedChanged += (s, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CheckedChanged;

        private CheckBox Box => (CheckBox)View;

        public bool Checked
        {
            get { return Box.Checked; }
            set { Box.Checked = value; }
        }
    }

    /// <summary>The kinds of row the grid draws an image for (the stand-in draws none).</summary>
    public static class DataTypeImageFactory
    {
        public enum DataTypes { Variable }
    }

    /// <summary>
    /// One cell of a row: its own control, width and name. A row is itself a field whose children
    /// are its cells.
    /// </summary>
    public class Field
    {
        private bool autoSize;

        protected Field(MyDataGridItem item, int width, Control view)
        {
            Item = item;
            View = view;
            if (view != null)
            {
                view.Width = width;
                view.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            }
        }

        public event MouseEventHandler MouseDown;

        /// <summary>True: the cell takes the width the row leaves over.</summary>
        public bool AutoSize
        {
            get { return autoSize; }
            set { autoSize = value; Item?.LayoutFields(); }
        }

        public virtual bool Enabled
        {
            get { return View.Enabled; }
            set { View.Enabled = value; }
        }

        public string Name { get; set; }

        /// <summary>The row the cell belongs to.</summary>
        public MyDataGridItem Item { get; }

        /// <summary>The control that shows the cell.</summary>
        public Control View { get; protected set; }
    }

    /// <summary>
    /// A formula cell: the formula (or, in code mode, a note that the row holds code), whether it
    /// was verified and its status (0 not checked, 1 correct, 2 in error). Enter asks for
    /// verification; an edit clears Verified and raises FunctionChanged.
    /// </summary>
    public class FunctionField : TextField
    {
        private bool codeMode;
        private int status;
        private bool verified;

        public FunctionField(MyDataGridItem item, int width, string function, bool readOnly) : base(item, width, function, readOnly)
        {
            TextChanged += (s, e) =>
            {
                Verified = false;
                FunctionChanged?.Invoke(this, EventArgs.Empty);
            };
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    VerifyRequested?.Invoke(this, EventArgs.Empty);
            };
            Box.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    RightClick?.Invoke(this, EventArgs.Empty);
            };
            Paint();
        }

        public event EventHandler FunctionChanged;
        public event EventHandler RightClick;
        public event EventHandler VerifyRequested;

        /// <summary>True: editing starts on the first click (the plain text box always edits).</summary>
        public bool AutoStartEdit { get; set; }

        public bool CodeMode
        {
            get { return codeMode; }
            set { codeMode = value; Box.ReadOnly = value || ReadOnly; }
        }

        public string Function
        {
            get { return Text; }
            set { Text = value; }
        }

        public int Status
        {
            get { return status; }
            set { status = value; Paint(); }
        }

        /// <summary>The names the formula may use.</summary>
        public ArrayList Variables { get; set; }

        public bool Verified
        {
            get { return verified; }
            set { verified = value; Paint(); }
        }

        private void Paint()
        {
            Box.BackColor = status == 2 ? Color.MistyRose : verified ? Color.White : Color.LightYellow;
        }
    }

    /// <summary>A fixed-point format cell, written "integer.fraction" (for example "1.31").</summary>
    public class FormatField : TextField
    {
        public FormatField(MyDataGridItem item, int width, string format, bool readOnly) : base(item, width, format, readOnly)
        {
            TextChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;

        public string Format
        {
            get { return Text; }
            set { Text = value; }
        }

        public int IntegerWidth => Part(0);

        public int FractionalWidth => Part(1);

        private int Part(int index)
        {
            string[] parts = (Text ?? "").Split('.');
            int value;
            return parts.Length == 2 && int.TryParse(parts[index], out value) ? value : 0;
        }
    }

    /// <summary>The grid: a scrolling list of rows, one under the other.</summary>
    public class MyDataGrid : UserControl
    {
        protected ArrayList items = new ArrayList();

        public MyDataGrid()
        {
            AutoScroll = true;
            BackColor = SystemColors.Window;
        }

        public ArrayList Items => items;

        /// <summary>The row last clicked, or null.</summary>
        public MyDataGridItem SelectedItem { get; private set; }

        public virtual int Add(MyDataGridItem value)
        {
            Insert(value, items.Count);
            return items.IndexOf(value);
        }

        public virtual void Insert(MyDataGridItem value, int index)
        {
            items.Insert(index, value);
            value.ChangesMade += Item_ChangesMade;
            value.Selected += Item_Selected;
            Controls.Add(value.View);
            LayoutRows();
        }

        public virtual void Remove(MyDataGridItem value)
        {
            if (!items.Contains(value))
                return;
            items.Remove(value);
            value.ChangesMade -= Item_ChangesMade;
            value.Selected -= Item_Selected;
            Controls.Remove(value.View);
            if (SelectedItem == value)
                SelectedItem = null;
            LayoutRows();
        }

        public virtual void Clear()
        {
            foreach (MyDataGridItem item in new ArrayList(items))
                Remove(item);
        }

        protected virtual void OnChangesMade()
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutRows();
        }

        private void LayoutRows()
        {
            int y = AutoScrollPosition.Y;
            foreach (MyDataGridItem item in items)
            {
                item.View.SetBounds(0, y, Math.Max(ClientSize.Width, 100), item.Height);
                item.LayoutFields();
                y += item.Height;
            }
        }

        private void Item_ChangesMade(object sender, EventArgs e)
        {
            OnChangesMade();
        }

        private void Item_Selected(object sender, EventArgs e)
        {
            foreach (MyDataGridItem item in items)
                item.View.BackColor = item == sender ? SystemColors.Highlight : SystemColors.Window;
            SelectedItem = (MyDataGridItem)sender;
        }
    }

    /// <summary>A row of the grid: a name and its cells (ChildFields) in order.</summary>
    public class MyDataGridItem : Field
    {
        protected Point actuallocation;
        protected Size size;

        public MyDataGridItem(Control owner, string name, DataTypeImageFactory.DataTypes type) : this(owner, name, 24)
        {
        }

        public MyDataGridItem(Control owner, string name, int height) : base(null, 0, new Panel())
        {
            ParentControl = owner;
            Name = name;
            size = new Size(0, height);
            View.Height = height;
            View.MouseDown += (s, e) => Selected?.Invoke(this, EventArgs.Empty);
            ChildFields = new FieldList(this);
        }

        public event EventHandler ChangesMade;

        internal event EventHandler Selected;

        public ArrayList ChildFields { get; }

        public int Height => size.Height;

        /// <summary>The control the row was made for (its grid).</summary>
        public Control ParentControl { get; }

        protected virtual void OnChangesMade()
        {
            ChangesMade?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Places the cells left to right; an AutoSize cell takes what is left of the row.</summary>
        internal void LayoutFields()
        {
            actuallocation = View.Location;
            size = new Size(View.Width, size.Height);
            int fixedWidth = 0;
            foreach (Field field in ChildFields)
                if (!field.AutoSize)
                    fixedWidth += field.View.Width;
            int x = 0;
            foreach (Field field in ChildFields)
            {
                int width = field.AutoSize ? Math.Max(View.Width - fixedWidth, 60) : field.View.Width;
                field.View.SetBounds(x, 1, width, Height - 2);
                x += width;
            }
        }

        /// <summary>Adding a cell to the row also shows its control in the row.</summary>
        private class FieldList : ArrayList
        {
            private readonly MyDataGridItem row;

            public FieldList(MyDataGridItem row)
            {
                this.row = row;
            }

            public override int Add(object value)
            {
                int index = base.Add(value);
                Field field = (Field)value;
                field.View.MouseDown += (s, e) => row.Selected?.Invoke(row, EventArgs.Empty);
                row.View.Controls.Add(field.View);
                row.LayoutFields();
                return index;
            }
        }
    }

    /// <summary>Raised when a row's name changes from oldname to newname.</summary>
    public delegate void NameChangeHandler(object sender, string oldname, string newname);

    /// <summary>A value that the user steps between Minimum and Maximum by Increment.</summary>
    public class NumericControlField : Field
    {
        public NumericControlField(MyDataGridItem item, int width, double value, double minimum, double maximum, double increment)
            : base(item, width, new NumericUpDown { DecimalPlaces = 3 })
        {
            Minimum = minimum;
            Maximum = maximum;
            Increment = increment;
            Value = value;
            Box.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;

        private NumericUpDown Box => (NumericUpDown)View;

        public double Increment
        {
            get { return (double)Box.Increment; }
            set { Box.Increment = (decimal)Math.Abs(value); }
        }

        public double Maximum
        {
            get { return (double)Box.Maximum; }
            set { Box.Maximum = (decimal)value; }
        }

        public double Minimum
        {
            get { return (double)Box.Minimum; }
            set { Box.Minimum = (decimal)value; }
        }

        public double Value
        {
            get { return (double)Box.Value; }
            set { Box.Value = Math.Min(Box.Maximum, Math.Max(Box.Minimum, (decimal)value)); }
        }
    }

    /// <summary>A number typed as text; text that does not parse reads as 0.</summary>
    public class NumericField : TextField
    {
        public NumericField(MyDataGridItem item, int width, double value, bool readOnly)
            : base(item, width, value.ToString(CultureInfo.InvariantCulture), readOnly)
        {
            TextChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;

        public double Value
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>A text cell; TextChanged is raised for every change of its text.</summary>
    public class TextField : Field
    {
        public TextField(MyDataGridItem item, int width, string text, bool readOnly)
            : base(item, width, new TextBox { Text = text ?? "", ReadOnly = readOnly, BorderStyle = BorderStyle.FixedSingle })
        {
            ReadOnly = readOnly;
            Box.TextChanged += (s, e) => TextChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler TextChanged;

        public bool ReadOnly { get; }

        public string Text
        {
            get { return Box.Text; }
            set { Box.Text = value ?? ""; }
        }

        protected TextBox Box => (TextBox)View;
    }
}
