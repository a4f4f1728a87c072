/*
 * Keeps the bindings between designer controls and real-time parameters or buffers, keyed by each
 * control's designer site name, and keeps them in step with the layout. SetParameters supplies the
 * parameter and buffer names that AssignmentDialog offers, and the dialog's result replaces the
 * control's entry in the assignment map. GetControlList gathers bindable controls from the root
 * component and its grouping controls, and VerifyAssignments uses that list to drop entries whose
 * control is gone. Save writes the map as nested XML with element counts, and Load reads that same
 * layout back, keeps only controls still in the designer container, then runs VerifyAssignments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using SharcDesignerVDSP;
using System.Xml;

namespace SharcDesignerVDSP
{
    class ControlAssignmentManager
    {
        /// <summary>
        /// Used to reach the root component, the component container and each control's designer,
        /// whose site name is the key for every assignment.
        /// </summary>
        private IDesignerHost _ihost = null;
        // Real-time parameter list
        private List<string> _realTimeParamList;
        //Key = ParameterName; Value = AlgControlEventData
        private Dictionary<string, AlgControlEventData> _realTimeParamMap = new Dictionary<string, AlgControlEventData>();
        /// <summary>
        /// Buffer names that AssignmentDialog offers to table controls instead of the parameter
        /// list; only SetParameters assigns it, so it is null until that runs.
        /// </summary>
        private List<string> _realTimeBufferList;
        // Key = ControlName; Value = Dictionary<string, AlgControlEventData)
        // Key[0] = ParameterName; Value[0] = {ControlName, EventName, PropertyName}
        private Dictionary<string, Dictionary<string, AlgControlEventData>> _ctrlAssignments = new Dictionary< string, Dictionary<string, AlgControlEventData>>();

        /// <summary>
        /// The parameter and buffer lists stay null until SetParameters is called.
        /// </summary>
        public ControlAssignmentManager(IDesignerHost ihost)
        {
            _ihost = ihost;
        }

        /// <summary>
        /// Determines if a control-type is a grouping control
        /// </summary>
        /// <param name="type">Type of control</param>
        /// <returns>True if the control is a grouping control</returns>
        public bool IsGroupControlType(Type type)
        {
            // Matches on the full type name, so only these exact types count; a subclass of one of
            // them has a different full name and is not treated as a grouping control.
            string name = type.FullName;
            switch (name)
            {
                case "SharcDesignerVDSP.MyGroupBox":
                case "SharcDesignerVDSP.MyPanel":
                case "SharcDesignerVDSP.MyForm":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if a control of a given type can have event-property bindings
        /// </summary>
        /// <param name="type">Type of control</param>
        /// <returns>True if the control can have event-property bindings</returns>
        public bool IsAssignableControlType(Type type)
        {
            // As in IsGroupControlType, exact full names are compared; the last entry sits in
            // another namespace, so the namespace is part of the match.
            string name = type.FullName;

            switch (name)
            {
                case "SharcDesignerVDSP.MyLabel":
                case "SharcDesignerVDSP.MyButton":
                case "SharcDesignerVDSP.MyPictureBox":
                case "SharcDesignerVDSP.MyPictureMap":
                case "SharcDesignerVDSP.MyAutoLabel":
                case "SharcDesignerVDSP.MyHSlider":
                case "SharcDesignerVDSP.MyVSlider":
                case "SharcDesignerVDSP.MyKnobControl":
                case "SharcDesignerVDSP.MyPopupSelector":
                case "SharcDesignerVDSP.MyToggleSwitchControl":
                case "SharcDesignerVDSP.MyPushButtonControl":
                case "SharcDesignerVDSP.MyPlotControl":
                case "SharcDesignerVDSP.MyLCD":
                case "SharcDesignerVDSP.MyListBoxCtrl":
                case "SharcDesignerVDSP.MyTableCtrl":
                case "WeldeLin.Compressor.MyLookUpTableCTRL":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets the lists of available real-time parameters.
        /// </summary>
        /// <param name="realTimeParamList">List of real-time parameter names</param>
        /// <param name="realTimeBufferList">List of real-time buffer names</param>
        public void SetParameters(List<string> realTimeParamList, List<string> realTimeBufferList)
        {
            _realTimeParamList = realTimeParamList;
            _realTimeBufferList = realTimeBufferList;

            // Keys are first sorted into rem and save because removing from _realTimeParamMap
            // while enumerating it would throw. Example: map keys {A, B} and new list {B, C} give
            // rem = {A} and save = {B}; A is removed, B keeps its existing data and C gets a fresh
            // AlgControlEventData.
            List<string> rem = new List<string>();
            List<string> save = new List<string>();
            foreach (KeyValuePair<string, AlgControlEventData> kvp in _realTimeParamMap)
            {
                if (!realTimeParamList.Contains(kvp.Key))
                {
                    rem.Add(kvp.Key);
                }
                else
                {
                    save.Add(kvp.Key);
                }
            }
            for (int i = 0; i < rem.Count; i++)
            {
                _realTimeParamMap.Remove(rem[i]);
            }
            // Each listed name not already kept is added with Add, which throws if the list
            // repeats such a name, so the incoming list is expected to hold distinct names.
            foreach (string s in realTimeParamList)
            {
                if (!save.Contains(s))
                {
                    _realTimeParamMap.Add(s, new AlgControlEventData());
                }
            }
        }

        /// <summary>
        /// Returns a control's assigned bindings.
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <returns>List of event bindings.  An empty list is returned if the control does not have bindings.</returns>
        public List<AlgControlEventData> GetControlAssignment(Control ctrl)
        {
            List<AlgControlEventData> list = new List<AlgControlEventData>();
            // The lookup uses the control's designer site name, not the Control object, matching
            // the keys that Save writes and Load reads back.
            string name = _ihost.GetDesigner(ctrl).Component.Site.Name;
            if (this._ctrlAssignments.ContainsKey(name))
            {
                Dictionary<string, AlgControlEventData> map = this._ctrlAssignments[name];
                // A stored null map is treated like a missing entry and yields the empty list.
                if (map == null)
                {
                    return list;
                }
                // Only the binding values are returned; the inner keys are dropped.
                foreach (KeyValuePair<string, AlgControlEventData> kvp in map)
                {
                    list.Add(kvp.Value);
                }
            }

            return list;
        }

        /// <summary>
        /// Get a list of controls from the current project that
        /// can have event-property bindings.
        /// </summary>
        /// <returns>List of controls</returns>
        public List<Control> GetControlList()
        {
            bool more = false;
            // Get the list of bindable controls
            List<Control> ctrls = new List<Control>();
            // Without a Control as root component there is nothing to search, and null is returned
            // rather than an empty list; VerifyAssignments checks for this.
            Control c = _ihost.RootComponent as Control;
            if (c == null)
                return null;
            // Every direct child of the root is taken whatever its type, so the result can include
            // top-level controls that are neither bindable nor grouping.
            foreach (Control ctrl in c.Controls)
            {
                ctrls.Add(ctrl);
                more = true;
            }

            // Must recursively search within grouping controls too.
            while (more)
            {
                more = false;
                // cnt is captured before the pass so controls appended during it are scanned on
                // the next pass; only bindable and grouping children are appended and the Contains
                // check keeps repeats out, so a pass that adds nothing ends the loop.
                int cnt = ctrls.Count;
                for (int ii = 0; ii < cnt; ii++)
                {
                    if (IsGroupControlType(ctrls[ii].GetType()))
                    {
                        foreach (Control ctrl in ctrls[ii].Controls)
                        {
                            if ((IsAssignableControlType(ctrl.GetType()) || IsGroupControlType(ctrl.GetType())) && !ctrls.Contains(ctrl))
                            {
                                ctrls.Add(ctrl);
                                more = true;
                            }
                        }
                    }
                }
            }

            return ctrls;
        }

        /// <summary>
        /// Removes incorrect or unused control assignments
        /// </summary>
        public void VerifyAssignments()
        {
            try
            {
                List<Control> bindableControlList = this.GetControlList();
                if (bindableControlList == null)
                    return;

                // Make sure all assigned controls still exist
                {
                    // Site names are collected because assignment keys are site names, not Control
                    // references.
                    List<string> ccNames = new List<string>();
                    foreach (Control ctrl in bindableControlList)
                    {
                        string name = _ihost.GetDesigner(ctrl).Component.Site.Name;
                        ccNames.Add(name);
                    }

                    // Stale keys are gathered first and removed after the loop, since removing
                    // from the dictionary while enumerating it would throw.
                    List<string> rem = new List<string>();
                    foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in this._ctrlAssignments)
                    {
                        if (!ccNames.Contains(kvp.Key))
                        {
                            rem.Add(kvp.Key);
                        }
                    }

                    foreach (string s in rem)
                    {
                        this._ctrlAssignments.Remove(s);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Invoke the dialog for binding events ("editing") on control
        /// </summary>
        /// <param name="ctrl">Control to edit</param>
        public void AssignmentDialog(Control ctrl)
        {
            // Find an assignment for this control
            Dictionary<string, AlgControlEventData> map = null;
            // The existing map, if any, is handed to the dialog so it starts from the current
            // bindings; map stays null when the control has no entry.
            string name = _ihost.GetDesigner(ctrl).Component.Site.Name;
            if(_ctrlAssignments.ContainsKey(name))
            {
                map = _ctrlAssignments[name];
            }

            // Build a list of control-names that are already assigned to event-property parings
            List<string> takenControlList = new List<string>();
            List<string> takenUiDataList = new List<string>();
            // Bindings of every other control are collected so the dialog can see which real-time
            // controls and UI data names are already in use; this control's own entry is skipped,
            // so its current choices are not counted as taken.
            foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in this._ctrlAssignments)
            {
                if (kvp.Key != name)
                {
                    foreach (KeyValuePair<string, AlgControlEventData> kvpEvent in kvp.Value)
                    {
                        if (kvpEvent.Value._rtControlName != null)
                            takenControlList.Add(kvpEvent.Value._rtControlName);

                        if (kvpEvent.Value._uiDataName != null)
                            takenUiDataList.Add(kvpEvent.Value._uiDataName);
                    }
                }
            }

            // Invoke the dialog
            ControlAssignmentDlg cad = null;
            // Table controls are offered the buffer names, every other control the parameter
            // names.
            if (ctrl is WeldeLin.MyTableCtrl || ctrl is WeldeLin.Compressor.MyLookUpTableCTRL)
            {
                cad = new ControlAssignmentDlg(ctrl, name, _realTimeBufferList, map, takenControlList, takenUiDataList);
            }
            else
            {
                cad = new ControlAssignmentDlg(ctrl, name, _realTimeParamList, map, takenControlList, takenUiDataList);
            }
            DialogResult dr = cad.ShowDialog();
            // Only OK changes state; on cancel the assignments stay as they were. On OK the
            // dialog's map either creates the entry or replaces the previous map as a whole.
            if (dr == DialogResult.OK)
            {
                if(map == null)
                {
                    _ctrlAssignments.Add(name, cad.AssignmentMap);
                }
                else
                {
                    _ctrlAssignments[name] = cad.AssignmentMap;
                }
            }
            cad.Dispose();
        }

        /// <summary>
        /// Save control bindings
        /// </summary>
        /// <param name="f">XML writer</param>
        public void Save(XmlTextWriter f)
        {
            // AssignmentList holds a Count, then one element per control named after its site
            // name, each with its own Count and one AlgControlEventData element per binding
            // holding six strings. Load walks exactly this order, so names and sequence here must
            // change together with it.
            f.WriteStartElement("AssignmentList");      // Start ControlAssignment element
            f.WriteStartElement("Count");               // Start Count element
            f.WriteValue(_ctrlAssignments.Count);      // Write the size of the Dictionary
            f.WriteEndElement();                        // End Count element
            {
                foreach (KeyValuePair<string, Dictionary<string, AlgControlEventData>> kvp in _ctrlAssignments)
                {
                    // The site name itself becomes the element name, which is how Load recovers
                    // the control key.
                    f.WriteStartElement(kvp.Key);       // Start AssignmentMap element
                    {
                        f.WriteStartElement("Count");                   // Start Count element
                        f.WriteValue(kvp.Value.Count);                  // Write the size of the Dictionary
                        f.WriteEndElement();                            // End Count element
                        foreach (KeyValuePair<string, AlgControlEventData> kvpMap in kvp.Value)
                        {
                            f.WriteStartElement("AlgControlEventData"); // Start AlgControlAssignment
                            {
                                // _controlName is stored under the ParameterName tag, and Load
                                // reads that tag back into the same field.
                                f.WriteElementString("ParameterName", kvpMap.Value._controlName);
                                f.WriteElementString("ControlType", kvpMap.Value._controlTypeName);
                                f.WriteElementString("EventName", kvpMap.Value._eventName);
                                f.WriteElementString("PropertyName", kvpMap.Value._propertyName);
                                f.WriteElementString("RtControl", kvpMap.Value._rtControlName);
                                f.WriteElementString("UIData", kvpMap.Value._uiDataName);
                            }
                            f.WriteEndElement();                        // End AlgControlEventData
                        }
                    }
                    f.WriteEndElement();                                // End AssignmentMap element
                }
            }
            f.WriteEndElement();                                        // End ControlAssignment element
        }

        /// <summary>
        /// Load control bindings
        /// </summary>
        /// <param name="reader">XML reader</param>
        public void Load(XmlTextReader reader)
        {
            Dictionary<string, Dictionary<string, AlgControlEventData>> previous = new Dictionary<string, Dictionary<string, AlgControlEventData>>(_ctrlAssignments);
            try
            {
                // Reading is positional: each Read and MoveToElement call steps over a node that
                // Save is expected to have produced, so the sequence of calls must match that
                // layout node for node.
                reader.Read();      // Read FuncEvent
                reader.Read();      // Read ADSP-21369

                // The outer Count gives how many control elements follow; if it cannot be read,
                // the exception skips the Clear and the current assignments stay intact.
                int itemCount = reader.ReadElementContentAsInt("Count", "");
                _ctrlAssignments.Clear();

                // Site names of every Control in the designer container, so entries for controls
                // deleted from the layout can be recognised and skipped.
                Dictionary<string, Control> desComponents = new Dictionary<string, Control>();
                foreach (System.ComponentModel.IComponent c in _ihost.Container.Components)
                {
                    if (c is System.Windows.Forms.Control)
                    {
                        Control ctrl = c as Control;
                        desComponents.Add(_ihost.GetDesigner(ctrl).Component.Site.Name, ctrl);
                    }
                }

                for (int i = 0; i < itemCount; i++)
                {
                    reader.Read();
                    reader.MoveToElement();
                    // The element name is the control's site name as written by Save.
                    string controlName = reader.Name;
                    reader.Read();
                    // For a control not in the container eventsForControl stays null; its bindings
                    // are still read so the reader advances, but they are discarded.
                    Dictionary<string, AlgControlEventData> eventsForControl = null;
                    if (desComponents.ContainsKey(controlName))
                    {
                        // Component is still in the layout, so create a list for it
                        eventsForControl = new Dictionary<string, AlgControlEventData>();
                        this._ctrlAssignments.Add(controlName, eventsForControl);
                    }
                    reader.Read();
                    int mapCount = reader.ReadElementContentAsInt("Count", "");
                    for (int jj = 0; jj < mapCount; jj++)
                    {
                        reader.Read();
                        reader.MoveToElement();
                        if (reader.Name == "AlgControlEventData")
                        {
                            reader.Read();
                            reader.MoveToElement();
                            reader.Read();

                            AlgControlEventData ctrlData = new AlgControlEventData();

                            // The six strings are read in the order Save wrote them;
                            // ReadElementString checks each element name, so a file with a
                            // different order throws.
                            ctrlData._controlName = reader.ReadElementString("ParameterName");      // Read ParameterName
                            ctrlData._controlTypeName = reader.ReadElementString("ControlType");    // Read ControlType
                            ctrlData._eventName = reader.ReadElementString("EventName");
                            ctrlData._propertyName = reader.ReadElementString("PropertyName");
                            ctrlData._rtControlName = reader.ReadElementString("RtControl");
                            ctrlData._uiDataName = reader.ReadElementString("UIData");

                            reader.Read();                                // Read </AlgControlEventData>
                            reader.MoveToElement();
                            reader.Read();

                            if (eventsForControl != null)
                            {
                                // Keyed by the binding's ToString result; Add throws if two
                                // bindings of one control give the same string.
                                eventsForControl.Add(ctrlData.ToString(), ctrlData);
                            }
                            
                        }
                    }

                    reader.Read();
                    reader.MoveToElement();
                    reader.Read();
                }
                // Runs after loading to drop entries for controls that exist in the container but
                // are not in the bindable control list.
                VerifyAssignments();
            }
            catch
            {
                _ctrlAssignments = previous;
                throw;
            }
        }
    }
}
