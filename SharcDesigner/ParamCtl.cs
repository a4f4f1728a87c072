/*
 * The parameter pane ("Binding"): the run-time parameters of the cell (name, range, step and
 * default value), its run-time buffers (name and size), and one formula row per module parameter
 * and memory size in a NewParameterGrid. Formulas are written over the run-time parameter names,
 * the built-in names of the grid and SIZE_ plus a buffer name. GetAssemblyInfo hands the build
 * the run-time parameters and buffers, which rows depend on which of them, one package per
 * module parameter (its formula evaluated at the default values) and the memory sizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Analog.BaseLib.IC;
using Analog.Logging;
using WeldeLin.CustomGrid;

namespace SharcDesigner
{
    /// <summary>
    /// Keeps three grids in step: run-time parameter rows and buffer rows on the left tabs, and
    /// formula rows in paramGrid, where module parameters and tables are inserted at the top while
    /// memory-size rows and hand-made tables are appended at the end. Every change to the left
    /// grids goes through RefreshVariables, which hands the formula rows the current names and
    /// clears their verified flags when those names change. RefreshParameterList has to run before
    /// LoadData, because saved parameter, table and memory-size entries are applied only to rows
    /// that already exist under the same name. GetAssemblyInfo evaluates each row by its grid index
    /// against DefaultValues, whose order must match the names SetRowVariables hands out.
    /// </summary>
    public class ParamCtl : UserControl
    {
        private readonly NewParameterGrid paramGrid = new NewParameterGrid();
        private readonly MyDataGrid rtParamGrid = new MyDataGrid();
        private readonly MyDataGrid bufferGrid = new MyDataGrid();
        private readonly TabControl rtTabs = new TabControl();
        /// <summary>
        /// Names of the memory sizes that currently have a row; the MemSize setter replaces the
        /// whole list rather than editing it.
        /// </summary>
        private ArrayList memSize = new ArrayList();
        /// <summary>
        /// Filled by RefreshParameterList with the TableInfo of each table parameter, in parameter
        /// order.
        /// </summary>
        private ArrayList tables = new ArrayList();
        /// <summary>
        /// Names bound to controls, as last handed in by SetActiveRTParams; RemoveSelected refuses
        /// to drop a run-time parameter listed here.
        /// </summary>
        private ArrayList activeRTParams = new ArrayList();
        /// <summary>
        /// Parameter and buffer names seen at the last RefreshVariables, compared in order to
        /// decide whether formula rows must be verified again.
        /// </summary>
        private List<string> knownNames = new List<string>();

        public ParamCtl()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            // The suffix is the run-time row count plus one, so with two rows the new name is
            // Param3; a new parameter gets range 0 to 1, step 0.1 and value 0.
            AddButton(buttons, "Add Parameter", (s, e) => AddRunTimeParameter("Param" + (rtParamGrid.Items.Count + 1), 0, 1, 0.1, 0));
            AddButton(buttons, "Add Buffer", (s, e) => AddBuffer("Buffer" + (bufferGrid.Items.Count + 1), 1));
            // The count covers every row of the formula grid, memory-size rows included, so with
            // six memory-size rows and nothing else the first table is Table7; it starts as float
            // with four zero values.
            AddButton(buttons, "Add Table", (s, e) => AddTable("Table" + (paramGrid.Items.Count + 1), "float", new double[] { 0, 0, 0, 0 }));
            AddButton(buttons, "Remove", (s, e) => RemoveSelected());
            AddButton(buttons, "Verify", (s, e) => VerifyAllEquations());
            var rtParamPage = new TabPage("Run-Time Parameters");
            rtParamGrid.Dock = DockStyle.Fill;
            rtParamPage.Controls.Add(rtParamGrid);
            var bufferPage = new TabPage("Run-Time Buffers");
            bufferGrid.Dock = DockStyle.Fill;
            bufferPage.Controls.Add(bufferGrid);
            rtTabs.TabPages.Add(rtParamPage);
            rtTabs.TabPages.Add(bufferPage);
            rtTabs.Dock = DockStyle.Left;
            rtTabs.Width = 300;
            paramGrid.Dock = DockStyle.Fill;
            // WinForms docks the last-added control first, so the buttons take the top, the tabs
            // the left edge, the splitter sits just right of them and the grid fills what is left;
            // changing the order of these Adds changes the layout.
            Controls.Add(paramGrid);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(rtTabs);
            Controls.Add(buttons);
            paramGrid.ChangesMade += (s, e) => OnChangesMade();
            // The grid starts with no run-time names until rows are added.
            paramGrid.SetVariables(new ArrayList(), new ArrayList());
        }

        /// <summary>Raised for every edit in the pane.</summary>
        public event EventHandler ChangesMade;

        /// <summary>Raised to learn which run-time parameters are bound to controls (answered by SetActiveRTParams).</summary>
        public event EventHandler UpdateActiveRTParamList;

        /// <summary>The memory sizes that get a formula row; null means the ones the build reads.</summary>
        public ArrayList MemSize
        {
            get { return memSize; }
            set
            {
                // Iterates over a copy because rows are removed from the live collection; only
                // memory-size rows go, so parameter and table rows stay.
                foreach (MyDataGridItem row in new ArrayList(paramGrid.Items))
                    if (row is NewMemSizeGridItem)
                        paramGrid.Remove(row);
                // Passing null restores the default six names; a paramMem row exists only when the
                // caller's list names it, and names outside the GetAssemblyInfo switch get a row
                // whose value is never stored.
                memSize = value ?? new ArrayList { "stateMem", "stateBMem", "stateCMem", "extPreStateMem", "scratchDMMem", "scratchPMMem" };
                // New rows start with formula 0 and are appended after every existing row.
                foreach (string name in memSize)
                    AddRow(new NewMemSizeGridItem(paramGrid, name, "0"));
            }
        }

        /// <summary>The TableInfo of each table parameter of the module.</summary>
        public ArrayList Tables
        {
            get { return tables; }
            // Null is stored as an empty list so readers never see null; RefreshParameterList
            // replaces this list anyway.
            set { tables = value ?? new ArrayList(); }
        }

        public List<string> ActiveRunTimeParams
        {
            get
            {
                var list = new List<string>();
                // Every row is cast to NewControlGridItem, which holds because this class adds
                // only such rows to rtParamGrid.
                foreach (NewControlGridItem row in rtParamGrid.Items)
                    list.Add(row.ParameterName);
                return list;
            }
        }

        public List<string> ActiveRunTimeBuffers
        {
            get
            {
                var list = new List<string>();
                foreach (NewVariableGridItem row in bufferGrid.Items)
                    list.Add(row.ParameterName);
                return list;
            }
        }

        public NewParameterGrid Grid => paramGrid;

        public NewControlGridItem AddRunTimeParameter(string name, double minimum, double maximum, double step, double value)
        {
            var row = new NewControlGridItem(rtParamGrid, name, minimum, maximum, step, value);
            // Edits of the row, such as a rename, refresh the names the formula rows may use
            // before the pane reports the change.
            row.ChangesMade += (s, e) => { RefreshVariables(); OnChangesMade(); };
            rtParamGrid.Add(row);
            // The refresh comes before the change event, so listeners see formula rows that
            // already know the new name.
            RefreshVariables();
            OnChangesMade();
            return row;
        }

        public NewVariableGridItem AddBuffer(string name, double size)
        {
            var row = new NewVariableGridItem(bufferGrid, name, size);
            row.ChangesMade += (s, e) => { RefreshVariables(); OnChangesMade(); };
            bufferGrid.Add(row);
            RefreshVariables();
            OnChangesMade();
            return row;
        }

        public NewMultiParameterGridItem AddTable(string name, string format, double[] values)
        {
            // Hand-made tables are appended at the end of the grid and get no variable list from
            // SetRowVariables.
            var row = new NewMultiParameterGridItem(paramGrid, name, name, format, values);
            AddRow(row);
            OnChangesMade();
            return row;
        }

        /// <summary>Makes one row per module parameter (a table row for a table); memory-size rows stay.</summary>
        public void RefreshParameterList(ArrayList paramInfo)
        {
            // Copies the items so rows can be removed while looping; everything except memory-size
            // rows goes, hand-made tables included.
            foreach (MyDataGridItem row in new ArrayList(paramGrid.Items))
                if (!(row is NewMemSizeGridItem))
                    paramGrid.Remove(row);
            tables = new ArrayList();
            int insert = 0;
            foreach (ParamInfo info in paramInfo ?? new ArrayList())
            {
                // Fixed-point formats are written as integer bits, a dot and fraction bits, so 8
                // and 24 give "8.24"; the invariant culture keeps the dot in every locale.
                string format = info.IsFloat ? "float" : info.IntBits.ToString(CultureInfo.InvariantCulture) + "." + info.DecBits.ToString(CultureInfo.InvariantCulture);
                MyDataGridItem row;
                if (info.IsTable)
                {
                    tables.Add(info.TblInfo);
                    // Float tables get "%f" because that is the literal the table row's Format
                    // setter recognises; every table's formula starts at 0.
                    var table = new NewTableParameterGridItem(paramGrid, info.Name, "0", info.IsFloat ? "%f" : format, info.TblInfo.Points);
                    table.ParamOffset = info.ParamOffset;
                    row = table;
                }
                else
                {
                    // An empty formula becomes 0 so the row starts with something that can be
                    // evaluated.
                    var param = new NewParameterGridItem(paramGrid, info.Name, info.Formula == string.Empty ? "0" : info.Formula, format);
                    param.ParamOffset = info.ParamOffset;
                    row = param;
                }
                // Inserting at a running index keeps rows in paramInfo order, above the
                // memory-size rows and any appended rows.
                paramGrid.Insert(row, insert++);
                SetRowVariables(row);
            }
        }

        public void SetActiveRTParams(ArrayList activeParams)
        {
            // Null becomes an empty list, so the Contains check in RemoveSelected never meets
            // null.
            activeRTParams = activeParams ?? new ArrayList();
        }

        public bool VerifyAllEquations()
        {
            return paramGrid.VerifyAll();
        }

        /// <summary>Cut, Copy, Paste, Select All and Delete act on the text box that has the focus in this pane.</summary>
        public void PerformAction(string action)
        {
            // Searches the whole control tree depth-first, so a box inside a grid cell counts too;
            // with no focused box every action is ignored.
            TextBox box = FindFocusedBox(this);
            if (box == null)
                return;
            // An action name outside these five does nothing.
            switch (action)
            {
                case "Cut": box.Cut(); break;
                case "Copy": box.Copy(); break;
                case "Paste": box.Paste(); break;
                case "Select All": box.SelectAll(); break;
                case "Delete":
                    // With nothing selected and the caret before the end, one character to the
                    // right is selected first, as the Delete key does: in "abc" with the caret at
                    // 1, "b" goes; at the end of the text nothing changes.
                    if (box.SelectionLength == 0 && box.SelectionStart < box.TextLength)
                        box.SelectionLength = 1;
                    box.SelectedText = string.Empty;
                    break;
            }
        }

        public void ClearAll()
        {
            rtParamGrid.Clear();
            bufferGrid.Clear();
            // Parameter and hand-made table rows go; memory-size rows are kept and only their
            // formulas reset.
            foreach (MyDataGridItem row in new ArrayList(paramGrid.Items))
                if (!(row is NewMemSizeGridItem))
                    paramGrid.Remove(row);
            // Only memory-size rows remain at this point, so the cast holds.
            foreach (MyDataGridItem row in paramGrid.Items)
                ((NewMemSizeGridItem)row).Function = "0";
            tables = new ArrayList();
            activeRTParams = new ArrayList();
            // When the previous name list was not empty, this clears every formula row's verified
            // flag, since the names changed.
            RefreshVariables();
        }

        /// <summary>
        /// Fills the run-time parameters and buffers, their dependencies, the parameter packages
        /// and the memory sizes of info. The formulas must have been verified (VerifyAllEquations).
        /// </summary>
        public bool GetAssemblyInfo(ref DLLBuilderInfo info)
        {
            try
            {
                // A repeated name keeps the later row's value, because the indexer overwrites.
                info.rtParameters = new Dictionary<string, double>();
                foreach (NewControlGridItem row in rtParamGrid.Items)
                    info.rtParameters[row.ParameterName] = row.Value;
                info.rtBuffers = new Dictionary<string, double>();
                foreach (NewVariableGridItem row in bufferGrid.Items)
                    info.rtBuffers[row.ParameterName] = row.Value;
                info.rtParamDependencies = new Dictionary<string, List<string>>();
                info.rtSizeParamDependencies = new Dictionary<string, List<string>>();
                info.rtBufferDependencies = new Dictionary<string, List<string>>();
                info.rtSizeBufferDependencies = new Dictionary<string, List<string>>();
                // Each dependency map is split into formula rows and memory-size rows.
                Split(paramGrid.GetVariableDependencies(), info.rtParamDependencies, info.rtSizeParamDependencies);
                Split(paramGrid.GetBufferDependencies(), info.rtBufferDependencies, info.rtSizeBufferDependencies);

                // Every formula is evaluated with each run-time parameter at its Value, the
                // built-in names at 1 and each buffer at its size.
                double[] values = DefaultValues();
                List<string> nonGrowth = paramGrid.GetNonGrowthParameters();
                info.aParamPacks = new List<Package>();
                // Safe-load group number carried from row to row: 0 means no group, otherwise it
                // is the leader's index plus one.
                int group = 0;
                for (int i = 0; i < paramGrid.Items.Count; i++)
                {
                    object row = paramGrid.Items[i];
                    Package pack = null;
                    if (row is NewParameterGridItem param)
                    {
                        // The grid evaluates by row index, so i must stay the position in
                        // paramGrid.Items.
                        double v = paramGrid.Evaluate(values, i);
                        if (param.IsFloat)
                            pack = new FloatPackage(this, null, param.ParameterName) { DoubleValue = v };
                        else
                            pack = new FixInt32Package(this, null, param.ParameterName, param.FormatInt, param.FormatFractional, 1, param.ParameterName) { DoubleValue = v };
                        // An indirect-address parameter carries its formula text instead of the
                        // number.
                        pack.data = param.IsIndirectAddress ? (object)param.Function : v;
                        // Rows named in the grid's non-growth list are marked static.
                        pack.isstatic = nonGrowth.Contains(param.ParameterName);
                        // Example: a leader at index 2 sets group 3, a following member keeps 3,
                        // and the next row that is neither resets it to 0; a leader at index 0
                        // gets 1, which is why one is added.
                        if (param.SLGroupLeader)
                            group = i + 1;
                        else if (!param.SLGroupMember)
                            group = 0;
                        // The group number reaches deviceAddress only when the row is safe-loaded;
                        // other rows get 0.
                        pack.deviceAddress = param.IsSafeLoad ? group : 0;
                    }
                    else if (row is NewTableParameterGridItem table)
                    {
                        double v = paramGrid.Evaluate(values, i);
                        // A table gets one value copied into every point: 4 points and a value of
                        // 0.5 give [0.5, 0.5, 0.5, 0.5]; zero points give an empty array.
                        double[] points = new double[table.NumberOfPoints];
                        for (int p = 0; p < points.Length; p++)
                            points[p] = v;
                        pack = ArrayPackage(table.ParameterName, table.IsFloat, table.FormatInt, table.FormatFractional, points);
                    }
                    else if (row is NewMultiParameterGridItem multi)
                        pack = ArrayPackage(multi.ParameterName, multi.IsFloat, multi.FormatInt, multi.FormatFractional, multi.TableValues ?? new double[0]);
                    else if (row is NewMemSizeGridItem mem)
                    {
                        // The evaluated size becomes invariant text, so 256 becomes "256"; names
                        // outside this switch are evaluated but not stored, and memory-size rows
                        // add no package.
                        string size = paramGrid.Evaluate(values, i).ToString(CultureInfo.InvariantCulture);
                        switch (mem.ParameterName)
                        {
                            case "stateMem": info.stateMem = size; break;
                            case "stateBMem": info.stateBMem = size; break;
                            case "stateCMem": info.stateCMem = size; break;
                            case "extPreStateMem": info.extPreStateMem = size; break;
                            case "scratchDMMem": info.scratchDMMem = size; break;
                            case "scratchPMMem": info.scratchPMMem = size; break;
                            case "paramMem": info.paramMem = size; break;
                        }
                    }
                    if (pack != null)
                        info.aParamPacks.Add(pack);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed cast or evaluation, shows a message and returns
                // false; fields already filled in info stay as they were set.
                SigmaMessageBox.Show("Could not evaluate the parameters: " + ex.Message, "Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>Writes the pane as a ParameterControl element: run-time parameters, buffers and every formula row.</summary>
        public void Save(XmlTextWriter f)
        {
            f.WriteStartElement("ParameterControl");
            foreach (NewControlGridItem row in rtParamGrid.Items)
            {
                f.WriteStartElement("RunTimeParameter");
                f.WriteAttributeString("Name", row.ParameterName);
                // Numbers are written with the invariant culture so Number can read them back in
                // any locale.
                f.WriteAttributeString("Minimum", Text(row.Minimum));
                f.WriteAttributeString("Maximum", Text(row.Maximum));
                f.WriteAttributeString("Step", Text(row.Step));
                f.WriteAttributeString("Value", Text(row.Value));
                f.WriteEndElement();
            }
            foreach (NewVariableGridItem row in bufferGrid.Items)
            {
                f.WriteStartElement("RunTimeBuffer");
                f.WriteAttributeString("Name", row.ParameterName);
                f.WriteAttributeString("Size", Text(row.Value));
                f.WriteEndElement();
            }
            foreach (object row in paramGrid.Items)
            {
                if (row is NewParameterGridItem p)
                {
                    f.WriteStartElement("Parameter");
                    f.WriteAttributeString("Name", p.ParameterName);
                    f.WriteAttributeString("Function", p.Function);
                    f.WriteAttributeString("Format", p.Format);
                    // bool.ToString writes True or False, which bool.Parse in LoadData accepts.
                    f.WriteAttributeString("SafeLoad", p.IsSafeLoad.ToString());
                    f.WriteAttributeString("GroupLeader", p.SLGroupLeader.ToString());
                    f.WriteAttributeString("CodeMode", p.CodeMode.ToString());
                    // A null code or comment is written as an empty attribute.
                    f.WriteAttributeString("Code", p.Code ?? string.Empty);
                    f.WriteAttributeString("Comment", p.Comment ?? string.Empty);
                }
                else if (row is NewTableParameterGridItem t)
                {
                    f.WriteStartElement("Table");
                    f.WriteAttributeString("Name", t.ParameterName);
                    f.WriteAttributeString("Function", t.Function);
                    f.WriteAttributeString("Format", t.Format);
                    f.WriteAttributeString("SafeLoad", t.IsSafeLoad.ToString());
                    // LoadData does not read Points back; the count comes from the row made by
                    // RefreshParameterList.
                    f.WriteAttributeString("Points", t.NumberOfPoints.ToString(CultureInfo.InvariantCulture));
                }
                else if (row is NewMultiParameterGridItem m)
                {
                    f.WriteStartElement("MultiParameter");
                    f.WriteAttributeString("Name", m.ParameterName);
                    f.WriteAttributeString("Format", m.Format);
                    // Values are joined with single spaces, so [0, 0.5] is written "0 0.5"; a
                    // missing array is written as an empty string.
                    f.WriteAttributeString("Values", string.Join(" ", Array.ConvertAll(m.TableValues ?? new double[0], Text)));
                }
                else
                {
                    // Any row that is not one of the three types above is taken to be a
                    // memory-size row.
                    var s = (NewMemSizeGridItem)row;
                    f.WriteStartElement("MemSize");
                    f.WriteAttributeString("Name", s.ParameterName);
                    f.WriteAttributeString("Function", s.Function);
                }
                // Each branch opens its own element, and this one call closes it.
                f.WriteEndElement();
            }
            f.WriteEndElement();
        }

        /// <summary>
        /// Reads a ParameterControl element written by Save; the reader stands on its start tag.
        /// Rows of the module's parameters are matched by name; tables added by hand come back as new rows.
        /// </summary>
        public void LoadData(XmlTextReader reader)
        {
            var doc = new XmlDocument();
            // ReadSubtree limits loading to this element; once the subtree reader is disposed, the
            // outer reader sits on the element's end tag.
            using (XmlReader subtree = reader.ReadSubtree())
                doc.Load(subtree);
            // Only the run-time grids are cleared; formula rows are kept and updated in place.
            rtParamGrid.Clear();
            bufferGrid.Clear();
            foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                string name = e.GetAttribute("Name");
                switch (e.Name)
                {
                    case "RunTimeParameter":
                        // Each added row refreshes the names and raises ChangesMade, so a load
                        // raises it once per run-time parameter and buffer; a missing or malformed
                        // attribute makes Number or bool.Parse throw, and LoadData lets the
                        // exception through.
                        AddRunTimeParameter(name, Number(e, "Minimum"), Number(e, "Maximum"), Number(e, "Step"), Number(e, "Value"));
                        break;
                    case "RunTimeBuffer":
                        AddBuffer(name, Number(e, "Size"));
                        break;
                    case "Parameter":
                        // An entry whose name matches no parameter row is skipped.
                        if (Row(name) is NewParameterGridItem p)
                        {
                            p.Function = e.GetAttribute("Function");
                            // Format goes before the flags: "float" switches the row to float
                            // mode, and any other text is taken as a fixed-point format.
                            p.Format = e.GetAttribute("Format");
                            p.IsSafeLoad = bool.Parse(e.GetAttribute("SafeLoad"));
                            // Leader is set after safe-load; taking leadership forces safe-load
                            // on, while clearing safe-load afterwards would drop the leader again.
                            p.SLGroupLeader = bool.Parse(e.GetAttribute("GroupLeader"));
                            p.Code = e.GetAttribute("Code");
                            p.CodeMode = bool.Parse(e.GetAttribute("CodeMode"));
                            p.Comment = e.GetAttribute("Comment");
                        }
                        break;
                    case "Table":
                        if (Row(name) is NewTableParameterGridItem t)
                        {
                            t.Function = e.GetAttribute("Function");
                            t.Format = e.GetAttribute("Format");
                            t.IsSafeLoad = bool.Parse(e.GetAttribute("SafeLoad"));
                        }
                        break;
                    case "MultiParameter":
                        // Empty entries are dropped, so an empty Values attribute gives a table
                        // with no values.
                        string[] values = e.GetAttribute("Values").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Hand-made tables are always added as new rows, at the end of the grid.
                        AddTable(name, e.GetAttribute("Format"), Array.ConvertAll(values, v => double.Parse(v, CultureInfo.InvariantCulture)));
                        break;
                    case "MemSize":
                        if (Row(name) is NewMemSizeGridItem s)
                            s.Function = e.GetAttribute("Function");
                        break;
                }
            }
            // A final refresh also runs when the file has no run-time rows, so the formula rows
            // see the cleared name lists.
            RefreshVariables();
        }

        protected virtual void OnChangesMade()
        {
            ChangesMade?.Invoke(this, EventArgs.Empty);
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            parent.Controls.Add(button);
        }

        private void AddRow(MyDataGridItem row)
        {
            // Rows are appended here; RefreshParameterList inserts module parameters above them
            // instead.
            paramGrid.Add(row);
            SetRowVariables(row);
        }

        private static Package ArrayPackage(string name, bool isFloat, int intBits, int fracBits, double[] values)
        {
            Package pack;
            // Float tables use FloatArrayPackage; others use a fixed-point array with the given
            // integer and fraction bits.
            if (isFloat)
                pack = new FloatArrayPackage(null, null, name, values.Length) { DoubleValues = values };
            else
                pack = new FixInt32ArrayPackage(null, null, name, intBits, fracBits, values.Length) { DoubleValues = values };
            // The data field holds the point count as text: four values give "4".
            pack.data = values.Length.ToString(CultureInfo.InvariantCulture);
            return pack;
        }

        /// <summary>
        /// The values of the names a formula may use, in the grid's order: the run-time parameters
        /// at their default value, the built-in names (1 each), then each buffer's size.
        /// </summary>
        private double[] DefaultValues()
        {
            var values = new List<double>();
            foreach (NewControlGridItem row in rtParamGrid.Items)
                values.Add(row.Value);
            // One value for each of the four built-in names that SetRowVariables places after the
            // run-time parameters.
            values.AddRange(new double[] { 1, 1, 1, 1 });
            foreach (NewVariableGridItem row in bufferGrid.Items)
                values.Add(row.Value);
            // Example: parameter Gain at 0.5 and buffer Delay of size 64 give [0.5, 1, 1, 1, 1,
            // 64], lined up with Gain, %B, %W1, %W2, %V1, SIZE_Delay.
            return values.ToArray();
        }

        private static TextBox FindFocusedBox(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // The first focused box in control order wins; a match at this level is returned
                // before its children are searched.
                if (c is TextBox box && box.Focused)
                    return box;
                TextBox inner = FindFocusedBox(c);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static double Number(XmlElement e, string attribute)
        {
            // An absent attribute reads as empty text, which double.Parse rejects with an
            // exception.
            return double.Parse(e.GetAttribute(attribute), CultureInfo.InvariantCulture);
        }

        /// <summary>Hands the grid the current names; when they changed, every formula row must be verified again.</summary>
        private void RefreshVariables()
        {
            var names = new ArrayList(ActiveRunTimeParams);
            var buffers = new ArrayList(ActiveRunTimeBuffers);
            var all = new List<string>(ActiveRunTimeParams);
            all.AddRange(ActiveRunTimeBuffers);
            paramGrid.SetVariables(names, buffers);
            // Every row gets a fresh list, even when the names are unchanged.
            foreach (MyDataGridItem row in paramGrid.Items)
                SetRowVariables(row);
            // Comparing the joined text is order-sensitive: renaming, reordering, adding or
            // removing a name counts as a change, but a change of value or size alone does not.
            if (string.Join("\n", all) == string.Join("\n", knownNames))
                return;
            knownNames = all;
            // Hand-made table rows are left as they are.
            foreach (object row in paramGrid.Items)
            {
                if (row is NewParameterGridItem p) p.Verified = false;
                if (row is NewTableParameterGridItem t) t.Verified = false;
                if (row is NewMemSizeGridItem s) s.Verified = false;
            }
        }

        /// <summary>Removes the selected run-time parameter, buffer or hand-made table; a parameter bound to a control stays.</summary>
        private void RemoveSelected()
        {
            // ContainsFocus requires the user to be working in that grid, so a selection in a grid
            // without focus is not removed.
            if (rtTabs.SelectedIndex == 0 && rtParamGrid.SelectedItem is NewControlGridItem rt && rtParamGrid.ContainsFocus)
            {
                // Listeners are expected to answer through SetActiveRTParams before the check
                // below; with no listener, the last list handed in is used.
                UpdateActiveRTParamList?.Invoke(this, EventArgs.Empty);
                if (activeRTParams.Contains(rt.ParameterName))
                {
                    SigmaMessageBox.Show(rt.ParameterName + " is assigned to a control.", "Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                rtParamGrid.Remove(rt);
            }
            else if (rtTabs.SelectedIndex == 1 && bufferGrid.SelectedItem != null && bufferGrid.ContainsFocus)
                bufferGrid.Remove(bufferGrid.SelectedItem);
            else if (paramGrid.SelectedItem is NewMultiParameterGridItem table)
                paramGrid.Remove(table);
            else
                return;
            // Reached only after a removal; buffers and hand-made tables go without the binding
            // check that run-time parameters get.
            RefreshVariables();
            OnChangesMade();
        }

        /// <summary>Splits each name's dependent rows into the formula rows and the memory-size rows.</summary>
        private void Split(Dictionary<string, List<string>> dependencies, Dictionary<string, List<string>> rows, Dictionary<string, List<string>> sizes)
        {
            foreach (KeyValuePair<string, List<string>> d in dependencies)
            {
                // Names not found in the grid are not memory-size rows, so they land in the
                // formula list; for example, ["p1", "stateMem"] splits into ["p1"] and
                // ["stateMem"].
                rows[d.Key] = d.Value.FindAll(n => !(Row(n) is NewMemSizeGridItem));
                sizes[d.Key] = d.Value.FindAll(n => Row(n) is NewMemSizeGridItem);
            }
        }

        private MyDataGridItem Row(string name)
        {
            // Returns the first row whose Name matches, or null, scanning linearly on each call.
            foreach (MyDataGridItem row in paramGrid.Items)
                if (row.Name == name)
                    return row;
            return null;
        }

        /// <summary>Table rows use the buffer names, the other rows every name (as SetVariables gives them).</summary>
        private void SetRowVariables(MyDataGridItem row)
        {
            // The built-in names follow the run-time parameters and precede the SIZE_ names,
            // matching the order of DefaultValues; a buffer Delay appears as SIZE_Delay.
            var combined = new ArrayList(ActiveRunTimeParams) { "%B", "%W1", "%W2", "%V1" };
            foreach (string buffer in ActiveRunTimeBuffers)
                combined.Add("SIZE_" + buffer);
            // A new list per call matters because the Variables setter shares the list with the
            // row's function field.
            if (row is NewParameterGridItem p) p.Variables = combined;
            if (row is NewMemSizeGridItem s) s.Variables = combined;
            // Table rows see plain buffer names without the SIZE_ prefix; hand-made tables get
            // nothing.
            if (row is NewTableParameterGridItem t) t.Variables = new ArrayList(ActiveRunTimeBuffers);
        }

        private static string Text(double value)
        {
            // Invariant text such as 0.1 rather than 0,1 keeps saved files readable by Number in
            // any locale.
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
