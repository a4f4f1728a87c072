/*
 * Defines a grid row for a named variable: a text cell for the name at position 0 and a numeric
 * cell for the value at position 1. The constructor adds the cells in that order, and the getters
 * depend on it. An edit to the value raises ValueChanged and then ChangesMade. An edit to the name
 * raises NameChanged with the name taken at the last mouse press, then ChangesMade.
 */
using System;
using System.Windows.Forms;

using WeldeLin;
using WeldeLin.CustomGrid;

namespace SharcDesigner
{
    #region VariableGridItem Class
    public class NewVariableGridItem : WeldeLin.CustomGrid.MyDataGridItem
    {

        public string ParameterName
        {
            get { return ((TextField)ChildFields[0]).Text; }
        }

        /// <summary>
        /// This always reports true, and assignments to it are ignored.
        /// </summary>
        public bool RuntimeControl { get { return true; } set { } }

        public double Value
        {
            get { return ((NumericField)ChildFields[1]).Value; }
        }

        /// <summary>
        /// Holds the name as it was when the name cell was last pressed, and becomes the old name
        /// in NameChanged. It stays null until the first mouse press.
        /// </summary>
        string tempText;

        public NewVariableGridItem(Control owner, string name, double val): 
            base(owner, name, 24)
        {
            
            TextField v1 = new TextField(this, 100, name, false);
            v1.MouseDown += new MouseEventHandler(child1_MouseDown);
            v1.TextChanged += new EventHandler(child1_TextChanged);
            v1.AutoSize = true;

            NumericField v2 = new NumericField(this, 100, val, false);
            v2.ValueChanged += new EventHandler(child2_ValueChanged);

            // The cells must be added in this order, because ParameterName reads index 0 and Value
            // reads index 1.
            ChildFields.Add(v1);
            ChildFields.Add(v2);
        }

        /// <summary>
        /// The name is captured before the edit starts, so a later TextChanged can report both the
        /// old and the new name.
        /// </summary>
        private void child1_MouseDown(object sender, MouseEventArgs e)
        {
            tempText = ParameterName;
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
        #region NameChanged Event
        public event NameChangeHandler NameChanged;
        protected virtual void OnNameChanged(object sender, string oldname, string newname)
        {
            if (NameChanged != null)
                NameChanged(sender, oldname, newname);
        }
        #endregion
        #region VerifyRequested Event
        public event EventHandler VerifyRequested;
        protected virtual void OnVerifyRequested()
        {
            EventArgs e = new EventArgs();
            if (VerifyRequested != null)
                VerifyRequested(this, e);
        }
        #endregion
        #region ValueChanged Event Handler
        /// <summary>
        /// ValueChanged is raised before ChangesMade, so value listeners run first.
        /// </summary>
        private void child2_ValueChanged(object sender, System.EventArgs e)
        {
            OnValueChanged();
            OnChangesMade();
        }

        /// <summary>
        /// This fires on every text change. Each one reports the name from the last mouse press as
        /// the old name, so after typing "ab" over "x" both events carry "x" as the old name.
        /// </summary>
        private void child1_TextChanged(object sender, EventArgs e)
        {
            OnNameChanged(this, tempText, (sender as TextField).Text);
            OnChangesMade();
        }
        #endregion
    }
    #endregion
}
