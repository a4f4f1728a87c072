/*
 * Extends LookUpTableCTRL, exposing the position, size and text of its Graph button and the
 * position of its mySpinText1 spin box. It adds a ModifySize switch that decides whether the table
 * editor may change the point count. Every constructor sets that switch to true and adds a Click
 * handler to Graph. When the button is clicked and an editor exists, the handler subscribes to the
 * editor's TableChanged and shows its dB check box. Each table change copies the editor's values
 * into the control and then raises OnCurveChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WeldeLin.Compressor
{
    /// <summary>
    /// These attributes make the designer list this control as "Table" in the SigmaStudioControls
    /// category.
    /// </summary>
    [DesignerCategory("SigmaStudioControls"), DisplayName("Table")]
    public class MyLookUpTableCTRL : LookUpTableCTRL
    {
        bool _modifySize;
        /// <summary>
        /// Constructor that uses the default value for the number of points.
        /// </summary>
        public MyLookUpTableCTRL()
            : base()
        {
            _modifySize = true;
            // Added after the base constructor has run, so this handler fires after any Click
            // handlers the base attached there.
            this.Graph.Click += new EventHandler(Graph_Click_New);
        }
        /// <summary>
        /// Constructor that uses the default value for the number of points.
        /// </summary>
        /// <param name="_has_db"></param>
        public MyLookUpTableCTRL(bool _has_db)
            : base(_has_db)
        {
            _modifySize = true;
            this.Graph.Click += new EventHandler(Graph_Click_New);
        }
        /// <summary>
        /// Constructor that allows for arbitrarily settings the number of points.
        /// </summary>
        /// <param name="numberofpoints"></param>
        public MyLookUpTableCTRL(int numberofpoints)
            : base(numberofpoints)
        {
            _modifySize = true;
            this.Graph.Click += new EventHandler(Graph_Click_New);
        }

        public string ButtonText
        {
            get
            {
                return this.Graph.Text;
            }
            set
            {
                this.Graph.Text = value;
            }
        }
        public Point SizeBoxPosition
        {
            get
            {
                return this.mySpinText1.Location;
            }
            set
            {
                this.mySpinText1.Location = value;
            }
        }
        public Point ButtonPosition
        {
            get
            {
                return this.Graph.Location;
            }
            set
            {
                this.Graph.Location = value;
            }
        }
        public bool ModifySize
        {
            get
            {
                return _modifySize;
            }
            set
            {
                _modifySize = value;
                // The spin box is enabled only while ModifySize is true, so the user cannot edit
                // the point count when it is false.
                if (_modifySize)
                    this.mySpinText1.Enabled = true;
                else
                    this.mySpinText1.Enabled = false;
            }
        }
        public bool ButtonAutoSize
        {
            get
            {
                return this.Graph.AutoSize;
            }
            set
            {
                this.Graph.AutoSize = value;
            }
        }
        /// <summary>
        /// Keeps the spin box maximum at or above the current point count. With NumValues at 33,
        /// assigning 16 stores 33, and the getter raises a smaller stored maximum before returning
        /// it.
        /// </summary>
        public int SpinTextMax
        {
            get
            {
                if (this.mySpinText1.SetMax < this.NumValues)
                    this.mySpinText1.SetMax = this.NumValues;

                return (int)this.mySpinText1.SetMax;
            }
            set
            {
                this.mySpinText1.SetMax = Math.Max(value, this.NumValues);
            }
        }
        public Size ButtonSize
        {
            get
            {
                return this.Graph.Size;
            }
            set
            {
                this.Graph.Size = value;
            }
        }
        /// <summary>
        /// Always reads true and ignores assignments. It is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public bool DB_Enabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        private void Graph_Click_New(object sender, EventArgs e)
        {
            // If no editor is open, nothing is subscribed.
            if (editor == null) return;

            editor.TableChanged += new TableEditorRMS.TableChangeHandler(editor_TableChanged_New);
            editor.dB_ckbx.Visible = true;
        }
        private void editor_Closed_New(object sender, EventArgs e)
        {
            editor = null;
        }
        private void editor_Closing_New(object sender, CancelEventArgs e)
        {
            editor.SaveValues();
        }
        /// <summary>
        /// The values are stored before the count. When ModifySize is false, the count passed in by
        /// the editor is ignored and NumValues keeps its current value.
        /// </summary>
        private void editor_TableChanged_New(object sender, double[] vals, int numValues)
        {
            Values = vals;
            if (_modifySize)
            {
                this.NumValues = numValues;
            }
            else
            {
                NumValues = this.NumValues;
            }
            OnCurveChanged();
        }
    }
}
