/*
 * Defines a grid row for a bounded control. Its cells are the name, minimum, maximum and step as
 * numeric cells, then the live control value at position 4. Each edit to the minimum, maximum or
 * step cell is copied onto the matching limit of the control cell, so the limits follow the
 * numbers the user types. Every edit reports ChangesMade, and a change to the value also raises
 * ValueChanged first.
 */
using System;
using System.Windows.Forms;

using WeldeLin;
using WeldeLin.CustomGrid;

namespace SharcDesigner
{
    #region ControlGridItem Class
    public class NewControlGridItem : WeldeLin.CustomGrid.MyDataGridItem
    {
        /// <summary>
        /// A row for one run-time parameter: its name, minimum, maximum and step, then its value
        /// kept within them. Editing the name also reports a change.
        /// </summary>
        public NewControlGridItem(Control owner, string name, double minimum, double maximum, double step, double value)
            : base(owner, name, 24)
        {
            TextField child1 = new TextField(this, 100, name, false);
            child1.TextChanged += (s, e) => { Name = ParameterName; OnChangesMade(); };
            NumericField child2 = new NumericField(this, 60, minimum, false);
            child2.ValueChanged += new EventHandler(child2_ValueChanged);
            NumericField child3 = new NumericField(this, 60, maximum, false);
            child3.ValueChanged += new EventHandler(child3_ValueChanged);
            NumericField child4 = new NumericField(this, 60, step, false);
            child4.ValueChanged += new EventHandler(child4_ValueChanged);
            NumericControlField child5 = new NumericControlField(this, 80, value, minimum, maximum, step);
            child5.ValueChanged += new EventHandler(child5_ValueChanged);
            ChildFields.Add(child1);
            ChildFields.Add(child2);
            ChildFields.Add(child3);
            ChildFields.Add(child4);
            ChildFields.Add(child5);
        }


        public string ParameterName
        {
            get { return ((TextField)ChildFields[0]).Text; }
            set { ((TextField)ChildFields[0]).Text = value; }
        }
        /// <summary>
        /// Setting this writes only the cell. The control cell's Minimum is updated only by the
        /// cell's change handler.
        /// </summary>
        public double Minimum
        {
            get { return ((NumericField)ChildFields[1]).Value; }
            set { ((NumericField)ChildFields[1]).Value = value; }
        }
        public double Maximum
        {
            get { return ((NumericField)ChildFields[2]).Value; }
            set { ((NumericField)ChildFields[2]).Value = value; }
        }
        public double Step
        {
            get { return ((NumericField)ChildFields[3]).Value; }
            set { ((NumericField)ChildFields[3]).Value = value; }
        }
        public double Value
        {
            get { return ((NumericControlField)ChildFields[4]).Value; }
            set { ((NumericControlField)ChildFields[4]).Value = value; }
        }

        #region ValueChanged Event
        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged()
        {
            EventArgs e = new EventArgs();
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        #endregion

        private void child5_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            OnChangesMade();
        }

        /// <summary>
        /// Copies the new minimum onto the control cell, so typing -10 here makes -10 that cell's
        /// Minimum. The maximum and step handlers below do the same for Maximum and Increment.
        /// </summary>
        private void child2_ValueChanged(object sender, EventArgs e)
        {
            ((NumericControlField)ChildFields[4]).Minimum = ((NumericField)sender).Value;
            OnChangesMade();
        }
        private void child3_ValueChanged(object sender, EventArgs e)
        {
            ((NumericControlField)ChildFields[4]).Maximum = ((NumericField)sender).Value;
            OnChangesMade();
        }
        private void child4_ValueChanged(object sender, EventArgs e)
        {
            ((NumericControlField)ChildFields[4]).Increment = ((NumericField)sender).Value;
            OnChangesMade();
        }
    }
    #endregion
}
