/*
 * Lets the user pick a module library file, choose one of its modules, and edit a table of double
 * values in a TableEditorRMS window. Load shows a file dialog, stores the path, raises LoadFile so
 * the host can fill ModuleList, and then copies ModuleList into the drop-down. Picking a module
 * raises ModuleChanged and enables Params, which opens or closes the editor. Edits from the editor
 * replace Values and raise ParamsChanged. ChangeNumberOfValues resizes the table and raises both
 * ParamsChanged and NumberOfPointsChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO; 
using System.Collections;
using WeldeLin.Compressor;

namespace SharcPubLib.Control
{
    public partial class ExtModuleCtl : UserControl
    {
        private string _objectfile;
        private double[] _values;
        /// <summary>
        /// Intended table length; it can differ from _values.Length until OnParamClick reallocates
        /// the array to match.
        /// </summary>
        private int _numValues; 
        /// <summary>
        /// Shown in the editor's title after "Curve Settings for ".
        /// </summary>
        public string parent_cellname;
        /// <summary>
        /// Filled by the host, usually inside a LoadFile handler; FillModuleList copies its items
        /// into the drop-down.
        /// </summary>
        public ArrayList ModuleList; 
        /// <summary>
        /// The number of values for this 
        /// </summary>
        public int NumValues
        {
            get
            {
                return _numValues; 
            }
            // Only stores the count; the Values array is not resized here.
            set
            {
                if (value != _numValues)
                {
                     _numValues = value; 
                }
            }
        }

        /// <summary>
        /// The values for the module 
        /// </summary>
        public double[] Values
        {
            get
            {
                return _values; 
            }
            set
            {
                _values = value; 
            }
        }

        public event EventHandler ModuleChanged;
       /// <summary>
        /// The name of the selected module 
       /// </summary>
        public char[] SelectedModule
        {
            // With nothing selected this returns a one-element array holding '\0' rather than
            // null.
            get
            {
                if (dd_list.SelectedItem != null)
                    return dd_list.SelectedItem.ToString().ToCharArray(); 
                else
                    return new char[1]; 
                
            }
            set
            {
                // A null value is ignored. An empty drop-down is first filled from ModuleList so
                // the name has items to match.
                if(value != null)
                {
                    if(dd_list.Items.Count == 0)
                        FillModuleList(); 
                    dd_list.Text = new string(value); 
                }
            }
        }

        /// <summary>
        /// The name of the object file 
        /// </summary>
        public char[] ObjectFile
        {
            get
            {
                // When no file has been loaded, returns a one-element array holding '\0', as
                // SelectedModule does.
                if (_objectfile != null)
                    return _objectfile.ToCharArray(); 
                else
                    return new char[1]; 
            }
            set
            {
                _objectfile = new string(value);
            }
        }

        public event EventHandler LoadFile; 
        public event EventHandler ParamsChanged;
        public event EventHandler NumberOfPointsChanged; 

        public ExtModuleCtl() 
        {
            _numValues = 10; 
            parent_cellname = "";
            InitializeComponent();
            ModuleList = new ArrayList(); 
            _values = new double[_numValues];
            for (int i = 0; i < _numValues; i++)
            {
                _values[i] = 0.0;
            }           
        }

        /// <summary>
        /// Same setup as the default constructor, but the table length comes from numberofpoints
        /// instead of 10.
        /// </summary>
        public ExtModuleCtl(int numberofpoints)
        {
            _numValues = 10;
            parent_cellname = "";
            InitializeComponent();
            ModuleList = new ArrayList();
            _numValues = numberofpoints;
            _values = new double[_numValues];
            for (int i = 0; i < _numValues; i++)
            {
                _values[i] = 0.0;
            }            
        }

        /// <summary>
        /// this should be called if the extension wishes to support a variable number of curve
        /// points.
        /// </summary>
        public void ChangeNumberOfValues(int number)
        {
            // Example: shrinking 10 to 6 keeps values 0 to 5; growing 6 to 10 keeps 0 to 5 and
            // leaves 6 to 9 at zero. Equal lengths do nothing and raise no events. NumValues is
            // updated to the new count.
            if (number != _values.Length)
            {
                _numValues = number;
                double[] oldvalues = new double[_values.Length];
                // save the old values, but make a new value's array 
                for (int i = 0; i < _values.Length; i++)
                {
                    oldvalues[i] = _values[i]; 
                }

                _values = new double[number];
                for (int i = 0; i < number; i++)
                {
                    _values[i] = 0.0; 
                }
                // copy back over the old values
                for (int i = 0; i < Math.Min(_values.Length, oldvalues.Length); i++)
                {
                    _values[i] = oldvalues[i]; 
                }
                // let the host software know that the curve has changed
                OnCurveChanged();
                // let the editor know it needs to update
                OnNumberOfPointsChanged(); 
            }
        }

        /// <summary>
        /// launch events here to let the host know a change has happened 
        /// </summary>
        protected virtual void OnCurveChanged()            
        {
            EventArgs e = new EventArgs();
            if (ParamsChanged != null)
            {
                ParamsChanged(this, e); 
            }
        }

        //
        //  this event is trapped by ths editor. It helps the editor update itself when the table is changed 
        //  in the calling environment
        //
        protected virtual void OnNumberOfPointsChanged()
        {
            EventArgs e = new EventArgs();
            if (NumberOfPointsChanged != null)
            {
                NumberOfPointsChanged(this, e);
            }
        }
                /// <summary>
        /// This is trapped and passes the new values on in an event 
        /// </summary>
        private void EditorTableChanged(object sender, double[] vals, int numValues)
        {
            // Keeps the editor's array itself, not a copy, together with the count it reports;
            // ParamsChanged then tells the host.
            _values = vals;
            NumValues = numValues;
            OnCurveChanged(); 
        }

        private void OnSelectedModuleChanged(object sender, EventArgs e)
        {
            if (ModuleChanged != null)
            {
                ModuleChanged(this, e);
                // The Params button is only enabled if a ModuleChanged handler is attached when
                // the selection changes.
                b_param.Enabled = true;  
            }
        }

        private void FillModuleList()
        {
            dd_list.Items.Clear(); 
            for (int i = 0; i < ModuleList.Count; i++)
            {
                dd_list.Items.Add(ModuleList[i]);
            }
        }

        private TableEditorRMS teForm;
        private void OnParamClick(object sender, EventArgs e)
        {
            // The same button toggles the editor: with no editor open it builds one, otherwise it
            // saves the values and closes the editor.
            if (teForm == null)
            {
                if (_values != null)
                {
                    // Reallocating discards the old values and gives NumValues zeros, so the
                    // editor always gets an array of NumValues length.
                    if (_values.Length != NumValues)
                    {
                        _values = new double[NumValues]; 
                    }
                }
                else
                    _values = new double[NumValues]; 

                teForm = new TableEditorRMS(_values, this);
                // Converting (2,2) to screen coordinates and subtracting 2 gives the control's
                // top-left corner on screen; adding Height places the editor just below the
                // control.
                Point p = this.PointToScreen(new Point(2, 2));
                teForm.Location = new Point(p.X - 2, p.Y - 2 + this.Height);
                teForm.Closing += new System.ComponentModel.CancelEventHandler(OnEditorClosing);
                // Closed clears teForm, so the next click opens a new editor.
                teForm.Closed += new EventHandler(OnEditorClosed);
                teForm.TableChanged += new TableEditorRMS.TableChangeHandler(EditorTableChanged);
                teForm.Text = "Curve Settings for " + parent_cellname;
                teForm.Show();
            }
            else
            {
                try
                {
                    teForm.SaveValues(); 
                    teForm.Close();
                }
                catch { }            
            }
        }

        private void OnEditorClosed(object sender, EventArgs e)
        {
            teForm = null; 
        }

        private void OnEditorClosing(object sender, CancelEventArgs e)
        {
            // Runs on every close, including one the user starts from the window, so the editor
            // saves its values before it goes away.
            teForm.SaveValues(); 
        }

        /// <summary>
        /// programmatically close the editor window, in case things get out of whack 
        /// </summary>
        public void CloseEditor()
        {
            if (teForm != null)
            {
                try
                {
                    teForm.SaveValues();
                    teForm.Close();
                }
                catch { }
            }
        }

        private void LoadClick(object sender, EventArgs e)
        {
            // The file dialog can change the process's current directory, so the directory is
            // saved here and restored after the dialog whatever the result.
            string olddirec = Directory.GetCurrentDirectory();
            OpenFileDialog aLibDialog = new OpenFileDialog();

            aLibDialog.Title = "Select Module Library";
            aLibDialog.Filter = "DLL|*.dll|All files (*.*)|*.*";
            aLibDialog.InitialDirectory = @"C:\Mic";

            if (aLibDialog.ShowDialog() == DialogResult.OK)
            {
                // The path is stored before LoadFile fires, so a handler can read it through
                // ObjectFile.
                _objectfile = aLibDialog.FileName.ToString();
                if (LoadFile != null)
                {
                    LoadFile(this, e);
                }
                // Runs after LoadFile so that the drop-down shows whatever the host put into
                // ModuleList.
                FillModuleList();
            }
            Directory.SetCurrentDirectory(olddirec);
        }        
    }
}
