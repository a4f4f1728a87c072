/*
 * Manages links between controls on a designed form and real-time parameters or buffers, plus a
 * grid row that holds a size formula. ControlAssignmentManager keys every assignment set by the
 * designer site name of its control. The assignment dialog fills these sets, VerifyAssignments
 * drops sets whose control is gone, and Save/Load write and read them as nested XML elements, each
 * preceded by a Size count. SetParameters must run before AssignmentDialog, because the dialog
 * receives the stored parameter and buffer lists. NewMemSizeGridItem pairs a name field with a
 * function field, forwards their events as its own and runs a compiled formula through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.CodeDom.Compiler;
using System.Reflection;
using WeldeLin.CustomGrid;

namespace SharcDesigner
{
    public partial class DLLBuilder
    {
        /// <summary>
        /// char.IsNumber accepts any Unicode numeric character, such as superscripts, fractions and
        /// non-Latin digits, not only '0' to '9'.
        /// </summary>
        static bool IsNumberChar(char character) { return char.IsNumber(character); }
    }

    /// <summary>
    /// Class to handle the assingment of control properties and events to Alg parameters and Buffers
    /// </summary>
    class ControlAssignmentManager
    {
        /// ====
        /// === Private variables
        /// ====
        private IDesignerHost _ihost;                           // IDesigner host
        /// <summary>
        /// Stays null until SetParameters runs, and is handed to the dialog for every control that
        /// is not a table control.
        /// </summary>
        private List<string> _realTimeParamList;                // List of real time parameters
        /// <summary>
        /// Stays null until SetParameters runs, and is handed to the dialog only for MyTableCtrl
        /// and MyLookUpTableCTRL controls.
        /// </summary>
        private List<string> _realTimeBufferList;               // List of real time buffers
        // Map used to verify assignments to real time parameters
        private Dictionary<string, AlgControlEventData> _realTimeParamMap;              // <control_name, (control_name, event_name, param_name)>

        // Map used to save and load assignments
        // <control_name, <event_key_name, (control_name, control_type, event_name, param_name, rt_param, ui_data)>
        private Dictionary<string, Dictionary<string, AlgControlEventData>> _ctrlAssignments;       

        /// ====
        /// === Constructor to initialize object
        /// ====
        public ControlAssignmentManager(IDesignerHost ihost)
        {
            // Both maps start empty, and every later method resolves control names through _ihost,
            // so it must be non-null.
            _realTimeParamMap = new Dictionary<string,AlgControlEventData>();
            _ctrlAssignments = new Dictionary<string,Dictionary<string,AlgControlEventData>>();
            _ihost = ihost;
        }

        /// <summary>
        /// Check if control type is a group boxes
        /// </summary>
        /// <param name="type">control type</param>
        /// <returns>yes/no</returns>
        public bool IsGroupControlType(Type type)
        {
            // Matches the exact full type name, so a class derived from GroupBox, Panel or
            // TabControl returns false.
            switch (type.FullName)
            {
                case "System.Windows.Forms.GroupBox":
                case "System.Windows.Forms.Panel":
                case "System.Windows.Forms.TabControl":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check if control type is in the list of assignable control types
        /// </summary>
        /// <param name="type">control type</param>
        /// <returns>yes/no</returns>
        public bool IsAssignableControlType(Type type)
        {
            // Matches by exact full name, so a subclass of TextBox or of any listed control is not
            // assignable, and neither are containers.
            switch (type.FullName)
            {
                case "System.Windows.Forms.Button":
                case "System.Windows.Forms.CheckBox":
                case "System.Windows.Forms.ComboBox":
                case "System.Windows.Forms.DomainUpDown":
                case "System.Windows.Forms.LinkLabel":
                case "System.Windows.Forms.ListBox":
                case "System.Windows.Forms.NumericUpDown":
                case "System.Windows.Forms.RadioButton":
                case "System.Windows.Forms.TextBox":
                case "WeldeLin.RALDARENSlider":
                case "WeldeLin.RALDARENProgressBar":
                case "WeldeLin.MyTableCtrl":
                case "WeldeLin.Compressor.MyLookUpTableCTRL":
                case "WeldeLin.RALDARENSpectrumPlot":
                case "WeldeLin.CustomGrid.MyDataGrid":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the control assignment parameters.
        /// </summary>
        /// <param name="realTimeParamList">The real time parameter list.</param>
        /// <param name="realTimeBufferList">The real time buffer list.</param>
        public void SetParameters(List<string> realTimeParamList, List<string> realTimeBufferList)
        {
            // Keeps references to the caller's lists, so later edits to those lists are seen by
            // AssignmentDialog.
            _realTimeParamList = realTimeParamList;
            _realTimeBufferList = realTimeBufferList;

            // Remove the old real time parameters in the new parameter set
            List<string> removeKeys = new List<string>();
            // Records names that are already mapped, so their existing entries and data survive
            // the update.
            List<string> usedKeys = new List<string>();
            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            foreach (KeyValuePair<string, AlgControlEventData> kvp in _realTimeParamMap)
            {
                if (!realTimeParamList.Contains(kvp.Key))
                {
                    removeKeys.Add(kvp.Key);
                }
                else
                {
                    usedKeys.Add(kvp.Key);
                }
            }

            // Example: with the map holding {A, B} and a new list of {B, C}, A is removed here, B
            // keeps its data and C is added below with an empty entry.
            for (int i = 0; i < removeKeys.Count; i++)
            {
                _realTimeParamMap.Remove(removeKeys[i]);
            }

            // Add the new real time parameters
            foreach (string name in realTimeParamList)
            {
                if (!usedKeys.Contains(name))
                {
                    // If a name appears twice in the list and was not already mapped, the second
                    // Add throws ArgumentException.
                    _realTimeParamMap.Add(name, new AlgControlEventData());
                }
            }
        }

        /// <summary>
        /// Gets the control assignment.
        /// </summary>
        /// <param name="ctrl">The CTRL.</param>
        /// <returns></returns>
        public List<AlgControlEventData> GetControlAssignment(Control ctrl)
        {
            // The result is null when the host has no designer for the control, and an empty list
            // when nothing is assigned or the stored dictionary is null.
            List<AlgControlEventData> ctrlAssignmentList = null;
            if (_ihost.GetDesigner(ctrl) != null)
            {
                ctrlAssignmentList = new List<AlgControlEventData>();
                // Get the designer name
                string dsgnrName = _ihost.GetDesigner(ctrl).Component.Site.Name;
                if (_ctrlAssignments.ContainsKey(dsgnrName))
                {
                    Dictionary<string, AlgControlEventData> ctrlDictionary = _ctrlAssignments[dsgnrName];
                    if (ctrlDictionary == null)
                        return ctrlAssignmentList;
                    foreach (KeyValuePair<string, AlgControlEventData> keyvalpair in ctrlDictionary)
                    {
                        // Entries come back in the dictionary's enumeration order, one per
                        // assigned event or property.
                        ctrlAssignmentList.Add(keyvalpair.Value);
                    }
                }
            }
            return ctrlAssignmentList;
        }

        /// <summary>
        /// Gets the control list.
        /// </summary>
        /// <returns>List of controls</returns>
        public List<Control> GetControlList()
        {
            // Cast root component as control
            Control parentControl = _ihost.RootComponent as Control;

            // Return null if the object is null
            if (parentControl == null)
                return null;

            // Get recursive control list from root control
            List<Control> ctrlList = GetRecursiveControlList(parentControl);
            // Containers are still walked through by the recursive search, but only assignable
            // types are kept here.
            List<Control> ctrlTypeList = new List<Control>();
            // Add to control type list if it is valid control type
            foreach (Control ctrl in ctrlList)
            {
                if (IsAssignableControlType(ctrl.GetType()))
                    ctrlTypeList.Add(ctrl);
            }
            return ctrlTypeList;
        }

        /// <summary>
        /// Gets the recursive control list.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <returns></returns>
        private List<Control> GetRecursiveControlList(Control parentControl)
        {
            // Initialize local variables
            List<Control> recursiveControlList = new List<Control>();

            // Loop through all the controls within the control collection
            foreach (Control ctrl in parentControl.Controls)
            {
                // Add control
                recursiveControlList.Add(ctrl);
                // Get controls within the control
                recursiveControlList.AddRange(GetRecursiveControlList(ctrl));
            }

            // The walk is depth-first pre-order: each control comes right before its own
            // descendants, so controls nested inside group boxes or tabs are included.
            return recursiveControlList;
        }

        /// <summary>
        /// Removes assignment sets whose designer name no longer belongs to an assignable control
        /// under the root; for example, sets for button1 and slider2 with only button1 left on the
        /// form keep only button1.
        /// </summary>
        public void VerifyAssignments()
        {
            // Any exception, such as GetDesigner returning null, is swallowed; since removal only
            // happens after all names are collected, such a failure leaves the map unchanged.
            try
            {
                List<Control> controlList = GetControlList();
                if (controlList == null)
                    return;

                List<string> remainingDesignerList = new List<string>();

                // add controls to list
                foreach (Control control in controlList)
                {
                    // Get the designer name
                    string dsgnrName = _ihost.GetDesigner(control).Component.Site.Name;
                    remainingDesignerList.Add(dsgnrName);
                }

                // remove assignments of designer names that are not used
                {
                    // create lists of keys to remove
                    List<string> removeAssignmentList = new List<string>();

                    // create removeAssignmentList from _ctrlAssignments for invalid control names
                    foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in _ctrlAssignments)
                    {
                        // A control that still exists but whose type is not assignable is also
                        // missing from this list, so its assignments are dropped.
                        if (!remainingDesignerList.Contains(kvp.Key))
                        {
                            removeAssignmentList.Add(kvp.Key);
                        }
                    }

                    // remove keys in removeAssignmentList from _ctrlAssignments
                    foreach (string key in removeAssignmentList)
                    {
                        _ctrlAssignments.Remove(key);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the assignment dialog for one control and, on OK, replaces that control's whole
        /// assignment set with the dialog's AssignmentMap.
        /// </summary>
        public void AssignmentDialog(Control ctrl)
        {
            // Get the designer name
            Dictionary<string, AlgControlEventData> ctrlDictionary = null;
            string dsgnrName = _ihost.GetDesigner(ctrl).Component.Site.Name;
            if (_ctrlAssignments.ContainsKey(dsgnrName))
            {
                ctrlDictionary = _ctrlAssignments[dsgnrName];
            }

            // Show Dialog
            List<string> listEventData = new List<string>();
            List<string> listUiData = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in _ctrlAssignments)
            {
                // This control's own entries are skipped so that its current choices do not count
                // as taken.
                if(kvp.Key == dsgnrName)
                    continue;

                foreach (KeyValuePair<string, AlgControlEventData> kvp_1 in kvp.Value)
                {
                    if (kvp_1.Value._rtControlName != null)
                        listEventData.Add(kvp_1.Value._rtControlName);
                    if (kvp_1.Value._uiDataName != null)
                        listUiData.Add(kvp_1.Value._uiDataName);
                }
            }

            ControlAssignmentDlg assignDlg = null;
            // Unlike the type-name checks, the is test also matches subclasses of the two table
            // controls.
            if (ctrl is WeldeLin.MyTableCtrl || ctrl is WeldeLin.Compressor.MyLookUpTableCTRL)
            {
                assignDlg = new ControlAssignmentDlg(ctrl, dsgnrName, _realTimeBufferList, ctrlDictionary, listEventData, listUiData);
            }
            else
            {
                assignDlg = new ControlAssignmentDlg(ctrl, dsgnrName, _realTimeParamList, ctrlDictionary, listEventData, listUiData);
            }
            // The dialog is modal; any result other than OK leaves _ctrlAssignments untouched.
            DialogResult dlgReslt = assignDlg.ShowDialog();
            if (dlgReslt == DialogResult.OK)
            {
                // A null value here means no entry was found for this name, so a new key is added
                // instead of replaced.
                if (ctrlDictionary == null)
                {
                    _ctrlAssignments.Add(dsgnrName, assignDlg.AssignmentMap);
                }
                else
                {
                    _ctrlAssignments[dsgnrName] = assignDlg.AssignmentMap;
                }
            }
            assignDlg.Dispose();
        }

        /// <summary>
        /// Writes ControlAssignments containing a Size count, then one element per designer name
        /// (used as the element name) with its own Size and one EventData per assignment; Load
        /// depends on this exact order.
        /// </summary>
        public void Save(XmlTextWriter f)
        {
            f.WriteStartElement("ControlAssignments");
            f.WriteStartElement("Size");
            f.WriteValue(_ctrlAssignments.Count);
            f.WriteEndElement();
            foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in _ctrlAssignments)
            {
                f.WriteStartElement(kvp.Key);
                f.WriteStartElement("Size");
                f.WriteValue(kvp.Value.Count);
                f.WriteEndElement();
                foreach (KeyValuePair<string, AlgControlEventData> kvp_1 in kvp.Value)
                {
                    f.WriteStartElement("EventData");
                    f.WriteElementString("ControlName", kvp_1.Value._controlName);
                    f.WriteElementString("ControlTypeName", kvp_1.Value._controlTypeName);
                    f.WriteElementString("EventName", kvp_1.Value._eventName);
                    f.WriteElementString("PropertyName", kvp_1.Value._propertyName);
                    f.WriteElementString("RealTimeName", kvp_1.Value._rtControlName);
                    f.WriteElementString("UIDataName", kvp_1.Value._uiDataName);
                    f.WriteEndElement();
                }
                f.WriteEndElement();
            }
            f.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds _ctrlAssignments from the layout written by Save; every Read steps exactly one
        /// node, so the sequence only lines up when the XML has no extra whitespace, comment or
        /// attribute nodes between elements.
        /// </summary>
        public void Load(XmlTextReader reader)
        {
            Dictionary<string, Dictionary<string, AlgControlEventData>> previous = new Dictionary<string, Dictionary<string, AlgControlEventData>>(_ctrlAssignments);
            try
            {
                // Read form data
                reader.Read();  // Read Control Assignment heading
                reader.Read();  // Read Size heading
                // The designer count is read before the map is cleared, so a failure while reading
                // the header keeps the old assignments.
                int cnt_dsgnr = reader.ReadElementContentAsInt("Size", "");

                // After this point a failure puts the assignments held before the load back and
                // passes the exception on.
                _ctrlAssignments.Clear();
                // Maps the site names of every Control in the container, not only assignable ones,
                // so saved sets for controls that no longer exist can be skipped.
                Dictionary<string, Control> controlListDict = new Dictionary<string, Control>();
                foreach (IComponent icomp in _ihost.Container.Components)
                {
                    if (icomp is Control)
                    {
                        Control ctrl = icomp as Control;
                        controlListDict.Add(_ihost.GetDesigner(ctrl).Component.Site.Name, ctrl);
                    }
                }

                for (int i = 0; i < cnt_dsgnr; i++)
                {
                    // Read Designer name
                    reader.Read();
                    // MoveToElement puts the reader back on the element node if it sits on an
                    // attribute, so Name holds the designer name.
                    reader.MoveToElement();
                    string dsgnr_name = reader.Name;
                    reader.Read();

                    Dictionary<string, AlgControlEventData> ctrlAssignmentDictionary = null;
                    // Sets for unknown controls get no dictionary, but their event data below is
                    // still read so the reader stays in step.
                    if (controlListDict.ContainsKey(dsgnr_name))
                    {
                        ctrlAssignmentDictionary = new Dictionary<string, AlgControlEventData>();
                        _ctrlAssignments.Add(dsgnr_name, ctrlAssignmentDictionary);
                    }

                    reader.Read();
                    int cnt_ctrl = reader.ReadElementContentAsInt("Size", "");
                    for (int j = 0; j < cnt_ctrl; j++)
                    {
                        reader.Read();

                        reader.MoveToElement();
                        // A node other than EventData is only stepped over and is still counted
                        // toward cnt_ctrl.
                        if (reader.Name == "EventData")
                        {
                            reader.Read();
                            reader.MoveToElement();
                            reader.Read();
                            AlgControlEventData ctrlAssignment = new AlgControlEventData();
                            ctrlAssignment._controlName = reader.ReadElementString("ControlName");
                            ctrlAssignment._controlTypeName = reader.ReadElementString("ControlTypeName");
                            ctrlAssignment._eventName = reader.ReadElementString("EventName");
                            ctrlAssignment._propertyName = reader.ReadElementString("PropertyName");
                            ctrlAssignment._rtControlName = reader.ReadElementString("RealTimeName");
                            ctrlAssignment._uiDataName = reader.ReadElementString("UIDataName");
                            reader.Read();
                            reader.MoveToElement();
                            reader.Read();

                            // Entries are keyed by their ToString(); two entries with equal
                            // strings make Add throw, and the catch then ends the load.
                            if (ctrlAssignmentDictionary != null)
                                ctrlAssignmentDictionary.Add(ctrlAssignment.ToString(), ctrlAssignment);
                        }
                    }
                    reader.Read();
                    reader.MoveToElement();
                    reader.Read();
                }
                // Pruning again narrows the loaded sets to assignable controls in the form tree,
                // because the check above accepted any Control component.
                VerifyAssignments();
            }
            catch
            {
                _ctrlAssignments = previous;
                throw;
            }
        }
    }

    /// <summary>
    /// Properties reach the child fields by index, so ChildFields[0] must stay the TextField and
    /// ChildFields[1] the FunctionField, as added in the constructor.
    /// </summary>
    public class NewMemSizeGridItem : MyDataGridItem
    {
        /// <summary>
        /// The constructor's empty list is held only here; the FunctionField receives a list only
        /// through the Variables setter.
        /// </summary>
        private ArrayList variables;

        public string ParameterName
        {
            get { return ((TextField)(ChildFields[0])).Text; }
            set { ((TextField)(ChildFields[0])).Text = value; }
        }
        public bool Verified
        {
            get { return ((FunctionField)(ChildFields[1])).Verified; }
            set { ((FunctionField)(ChildFields[1])).Verified = value; }
        }
        public string Function
        {
            get { return ((FunctionField)(ChildFields[1])).Function; }
            set { ((FunctionField)(ChildFields[1])).Function = value; }
        }
        public ArrayList Variables
        {
            get { return variables; }
            set
            {
                variables = value;
                ((FunctionField)(ChildFields[1])).Variables = variables;
            }
        }
        public int Status
        {
            get { return ((FunctionField)(ChildFields[1])).Status; }
            set { ((FunctionField)(ChildFields[1])).Status = value; }
        }

        /// <summary>
        /// The row is 24 high, with a 150-wide name field and a 100-wide function field that sizes
        /// itself and does not start editing on its own.
        /// </summary>
        public NewMemSizeGridItem(Control owner, string name, string function)
            : base(owner, name, 24)
        {
            variables = new ArrayList();
            TextField child1 = new TextField(this, 150, name, true);
            FunctionField child2 = new FunctionField(this, 100, function, false);
            child2.AutoStartEdit = false;

            // The child's verify and change events are rewired to the row, so subscribers only
            // need to attach to the row.
            child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
            child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
            child2.AutoSize = true;

            ChildFields.Add(child1);
            ChildFields.Add(child2);
        }

        /// <summary>
        /// Runs the public member main of comp_class with values as its single argument, for
        /// example a main that sums its inputs gives 5.0 for {2, 3}; 0.0 also stands for a failed
        /// compile, so it cannot be told apart from a real zero result.
        /// </summary>
        public double Evaluate(double[] values, CompilerResults cr, string comp_class)
        {
            // Return zero if compile fails or assembly is null
            if (cr.Errors.Count != 0 || cr.CompiledAssembly == null)
                return 0.0;

            // Get the compiler object
            Type compType = cr.CompiledAssembly.GetType(comp_class);
            // comp_class must be the full type name; CreateInstance needs a public parameterless
            // constructor, and GetType returns null for an unknown name, which makes the call
            // below throw.
            object compObj = cr.CompiledAssembly.CreateInstance(comp_class);
            // Exceptions thrown inside main arrive wrapped in TargetInvocationException.
            object retObj = compType.InvokeMember("main", BindingFlags.InvokeMethod, null, compObj, new object[] { values });
            // The unboxing cast needs a boxed double exactly; a main that returns an int or float
            // throws InvalidCastException.
            return (double)retObj;
        }

        /// <summary>
        /// Raised when the function field asks for verification; the sender is this row, not the
        /// field.
        /// </summary>
        public event EventHandler VerifyRequested;
        protected virtual void OnVerifyRequested()
        {
            EventArgs e = new EventArgs();
            // Raise the event it there are subscribers attached
            if (VerifyRequested != null)
                VerifyRequested(this, e);
        }
        private void child2_VerifyRequested(object sender, EventArgs e)
        {
            OnVerifyRequested();
        }
        /// <summary>
        /// Formula edits are reported through the base class's OnChangesMade, not through a
        /// separate event.
        /// </summary>
        private void child2_FunctionChanged(object sender, EventArgs e)
        {
            OnChangesMade();
        }
    }
}
