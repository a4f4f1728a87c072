/*
 * The parameter pane of the designer. Three tabs: Parameters holds one formula row per parameter
 * of the selected module (a table row for table parameters) followed by one row per memory size,
 * Variables holds the run-time parameters (name and value) and Buffers the run-time buffers (name
 * and size). Formulas use the variable names and sizeof(buffer); the grid checks them by
 * compiling them. The pane hands the build its run-time parameters and buffers, the rows that
 * depend on each of them, the memory size formulas and one package per parameter, and it saves
 * and loads its rows as a ParameterData element of the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Analog.BaseLib.IC;
using WeldeLin.CustomGrid;

namespace SharcDesignerVDSP
{
    public class ParamCtl : UserControl
    {
        /// <summary>
        /// Row labels of the memory sizes, in the order the library pane lists them (state,
        /// state B, state C, extended-precision state, scratch PM, scratch DM); the build asks
        /// for a size by these labels.
        /// </summary>
        private static readonly string[] MemSizeLabels = { "Internal State Memory", "Internal State matrix B Memory",
            "Internal State matrix C Memory", "PreStateExtMem", "Scratch PM Memory", "Scratch DM Memory" };

        private TabControl tabs;
        private NewParameterGrid paramGrid;
        private MyDataGrid variableGrid;
        private MyDataGrid bufferGrid;
        private ArrayList memSize;
        private ArrayList tables;
        private ArrayList mappedParams = new ArrayList();

        public event EventHandler ChangesMade;

        public ParamCtl()
        {
            // The formula rows compile formulas over an array named i (i[n] is variable n).
            WeldeLin.DumbFunctionParser.ArrayName = "i";
            tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            paramGrid = new NewParameterGrid();
            variableGrid = new MyDataGrid();
            bufferGrid = new MyDataGrid();
            AddPage("Parameters", paramGrid, null);
            AddPage("Variables", variableGrid, "Variable");
            AddPage("Buffers", bufferGrid, "Buffer");
            Controls.Add(tabs);
            paramGrid.ChangesMade += new EventHandler(OnChangesMade);
        }

        /// <summary>
        /// A page with its grid and, for the variable and buffer grids, Add and Remove buttons.
        /// </summary>
        private void AddPage(string text, MyDataGrid grid, string rowName)
        {
            TabPage page = new TabPage(text);
            grid.Dock = DockStyle.Fill;
            page.Controls.Add(grid);
            if (rowName != null)
            {
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.Height = 30;
                Button add = new Button();
                add.Text = "Add";
                add.Click += delegate { AddRow(grid, rowName + (grid.Items.Count + 1), grid == variableGrid ? 0 : 1); };
                Button remove = new Button();
                remove.Text = "Remove";
                remove.Click += delegate
                {
                    if (grid.Items.Count > 0)
                    {
                        grid.Remove((MyDataGridItem)grid.Items[grid.Items.Count - 1]);
                        UpdateVariables();
                    }
                };
                buttons.Controls.Add(add);
                buttons.Controls.Add(remove);
                page.Controls.Add(buttons);
            }
            tabs.TabPages.Add(page);
        }

        private void AddRow(MyDataGrid grid, string name, double value)
        {
            NewVariableGridItem item = new NewVariableGridItem(grid, name, value);
            item.NameChanged += delegate { UpdateVariables(); };
            item.ValueChanged += new EventHandler(OnChangesMade);
            grid.Add(item);
            UpdateVariables();
        }

        private void OnChangesMade(object sender, EventArgs e)
        {
            if (ChangesMade != null)
                ChangesMade(this, e);
        }

        /// <summary>
        /// Hands the variable and buffer names to the formula rows; a changed name list makes every
        /// formula unchecked again.
        /// </summary>
        private void UpdateVariables()
        {
            paramGrid.SetVariables(new ArrayList(Names(variableGrid)), new ArrayList(Names(bufferGrid)));
            foreach (MyDataGridItem item in paramGrid.Items)
            {
                if (item is NewParameterGridItem) ((NewParameterGridItem)item).Verified = false;
                if (item is NewTableParameterGridItem) ((NewTableParameterGridItem)item).Verified = false;
                if (item is NewMemSizeGridItem) ((NewMemSizeGridItem)item).Verified = false;
            }
            OnChangesMade(this, EventArgs.Empty);
        }

        private static List<string> Names(MyDataGrid grid)
        {
            List<string> names = new List<string>();
            foreach (NewVariableGridItem item in grid.Items)
                names.Add(item.ParameterName);
            return names;
        }

        private static Dictionary<string, double> Values(MyDataGrid grid)
        {
            Dictionary<string, double> values = new Dictionary<string, double>();
            foreach (NewVariableGridItem item in grid.Items)
                values[item.ParameterName] = item.Value;
            return values;
        }

        #region Properties
        /// <summary>
        /// The memory size entries of the selected module as the library pane read them.
        /// </summary>
        public ArrayList MemSize
        {
            get { return memSize; }
            set { memSize = value; }
        }

        /// <summary>
        /// The table parameters of the selected module.
        /// </summary>
        public ArrayList Tables
        {
            get { return tables; }
            set { tables = value; }
        }

        /// <summary>
        /// The run-time parameters that controls of the design surface can be assigned to.
        /// </summary>
        public List<string> ActiveRunTimeParams
        {
            get { return Names(variableGrid); }
        }

        public List<string> ActiveRunTimeBuffers
        {
            get { return Names(bufferGrid); }
        }
        #endregion

        #region Module
        /// <summary>
        /// Rebuilds the parameter rows from the module's parameter records: a fixed-point record
        /// shows its integer and fractional widths (1.31), a floating one "float", and a table
        /// record its number of points. The memory size rows follow.
        /// </summary>
        public void RefreshParameterList(ArrayList paraminfo, ArrayList memsizeinfo)
        {
            paramGrid.Clear();
            tables = new ArrayList();
            foreach (ParamInfo p in paraminfo)
            {
                string format = p.IsFloat ? "float" : p.IntBits + "." + p.DecBits;
                if (p.IsTable)
                {
                    tables.Add(p.TblInfo);
                    NewTableParameterGridItem t = new NewTableParameterGridItem(paramGrid, p.Name, "0", format, p.TblInfo.Points);
                    t.ParamOffset = p.ParamOffset;
                    paramGrid.Add(t);
                }
                else
                {
                    NewParameterGridItem g = new NewParameterGridItem(paramGrid, p.Name, "0", format);
                    g.ParamOffset = p.ParamOffset;
                    paramGrid.Add(g);
                }
            }
            RefreshMemSizeList(memsizeinfo);
        }

        /// <summary>
        /// Replaces the memory size rows; each starts with the size the library holds (the first
        /// number of "512/128 bytes").
        /// </summary>
        public void RefreshMemSizeList(ArrayList memsizeinfo)
        {
            memSize = memsizeinfo;
            for (int i = paramGrid.Items.Count - 1; i >= 0; i--)
            {
                if (paramGrid.Items[i] is NewMemSizeGridItem)
                    paramGrid.Remove((MyDataGridItem)paramGrid.Items[i]);
            }
            for (int i = 0; i < memsizeinfo.Count && i < MemSizeLabels.Length; i++)
            {
                string size = ((ParamInfo)memsizeinfo[i]).Formula.Split('/', ' ')[0];
                paramGrid.Insert(new NewMemSizeGridItem(paramGrid, MemSizeLabels[i], size), paramGrid.Items.Count);
            }
            UpdateVariables();
        }

        /// <summary>
        /// The formula of the memory size row with this label, or null.
        /// </summary>
        public string GetMemorySize(string label)
        {
            foreach (MyDataGridItem item in paramGrid.Items)
            {
                if (item is NewMemSizeGridItem && ((NewMemSizeGridItem)item).ParameterName == label)
                    return ((NewMemSizeGridItem)item).Function;
            }
            return null;
        }
        #endregion

        #region Build data
        public bool VerifyAllEquations()
        {
            return paramGrid.VerifyAll();
        }

        public Dictionary<string, double> GetRunTimeParameters()
        {
            return Values(variableGrid);
        }

        public Dictionary<string, double> GetRunTimeBuffers()
        {
            return Values(bufferGrid);
        }

        public Dictionary<string, List<string>> GetVariableDependencies()
        {
            return Filter(paramGrid.GetVariableDependencies(), false);
        }

        public Dictionary<string, List<string>> GetBufferDependencies()
        {
            return Filter(paramGrid.GetBufferDependencies(), false);
        }

        public Dictionary<string, List<string>> GetSizeParamDependencies()
        {
            return Filter(paramGrid.GetVariableDependencies(), true);
        }

        public Dictionary<string, List<string>> GetSizeBufferDependencies()
        {
            return Filter(paramGrid.GetBufferDependencies(), true);
        }

        /// <summary>
        /// The grid lists parameter and memory size rows together; this keeps either the memory
        /// size rows or the others.
        /// </summary>
        private static Dictionary<string, List<string>> Filter(Dictionary<string, List<string>> deps, bool sizes)
        {
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            foreach (KeyValuePair<string, List<string>> kvp in deps)
                result[kvp.Key] = kvp.Value.FindAll(name => Array.IndexOf(MemSizeLabels, name) >= 0 == sizes);
            return result;
        }

        /// <summary>
        /// Evaluates every parameter formula with the variables at their values, U, V and W at 1
        /// (one growth step) and each buffer at its size, and makes one package per row at the
        /// parameter's offset: a float or fixed-point package, an array package for a table. A
        /// row of a safe-load group carries the group leader's row number as device address. Each
        /// package's data is its formula as the grid compiles it (C# over i[n]).
        /// Returns null when a formula cannot be evaluated.
        /// </summary>
        public List<Package> GetAllParameterPackages(bool displayErrors)
        {
            // Evaluate reads the grid's last compile, so the formulas are compiled once more.
            if (!paramGrid.VerifyAll() || (paramGrid.Items.Count > 0 && !paramGrid.VerifyGridItem(0)))
                return null;
            List<double> values = new List<double>(GetRunTimeParameters().Values);
            values.AddRange(new double[] { 1, 1, 1 });
            values.AddRange(GetRunTimeBuffers().Values);
            double[] args = values.ToArray();
            // Table formulas are written over the buffers alone.
            double[] bufferArgs = new List<double>(GetRunTimeBuffers().Values).ToArray();

            List<Package> packs = new List<Package>();
            int group = -1;
            for (int i = 0; i < paramGrid.Items.Count; i++)
            {
                try
                {
                    if (paramGrid.Items[i] is NewParameterGridItem)
                    {
                        NewParameterGridItem g = (NewParameterGridItem)paramGrid.Items[i];
                        group = g.SLGroupLeader ? i : (g.SLGroupMember ? group : -1);
                        double v = paramGrid.Evaluate(args, i);
                        Package p;
                        if (g.IsFloat)
                            p = new FloatPackage(null, null, g.ParameterName) { DoubleValue = v };
                        else
                            p = new FixInt32Package(null, null, g.ParameterName, g.FormatInt, g.FormatFractional, 1, g.ParameterName) { DoubleValue = v };
                        p.address = (uint)g.ParamOffset;
                        p.deviceAddress = group;
                        p.data = WeldeLin.DumbFunctionParser.ParseEquation(g.Function, g.Variables);
                        packs.Add(p);
                    }
                    else if (paramGrid.Items[i] is NewTableParameterGridItem)
                    {
                        NewTableParameterGridItem t = (NewTableParameterGridItem)paramGrid.Items[i];
                        double[] table = new double[t.NumberOfPoints];
                        for (int k = 0; k < table.Length; k++)
                            table[k] = paramGrid.Evaluate(bufferArgs, i);
                        Package p;
                        if (t.IsFloat)
                            p = new FloatArrayPackage(null, null, t.ParameterName, table.Length) { DoubleValues = table };
                        else
                            p = new FixInt32ArrayPackage(null, null, t.ParameterName, t.FormatInt, t.FormatFractional, table.Length) { DoubleValues = table };
                        p.address = (uint)t.ParamOffset;
                        p.deviceAddress = -1;
                        p.data = WeldeLin.DumbFunctionParser.ParseEquation(t.Function, t.Variables);
                        packs.Add(p);
                    }
                }
                catch (Exception ex)
                {
                    if (displayErrors)
                        MessageBox.Show(ex.Message, "SHARC Designer");
                    return null;
                }
            }
            return packs;
        }

        /// <summary>
        /// Keeps the run-time parameters that controls of the design surface are mapped to.
        /// </summary>
        public void GetActiveRTParams(ArrayList ctrlParams)
        {
            mappedParams = ctrlParams;
        }
        #endregion

        #region Edit, save and load
        /// <summary>
        /// Cut, Copy, Paste, SelectAll and Delete act on the text box being edited in the pane.
        /// </summary>
        public void PerformAction(string action)
        {
            Control c = this.ActiveControl;
            while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
                c = ((ContainerControl)c).ActiveControl;
            TextBox box = c as TextBox;
            if (box == null || !box.Focused)
                return;
            switch (action)
            {
                case "Cut": box.Cut(); break;
                case "Copy": box.Copy(); break;
                case "Paste": box.Paste(); break;
                case "SelectAll": box.SelectAll(); break;
                case "Delete":
                    if (box.SelectionLength == 0 && box.SelectionStart < box.Text.Length)
                        box.SelectionLength = 1;
                    box.SelectedText = string.Empty;
                    break;
            }
        }

        public void ClearAll()
        {
            paramGrid.Clear();
            variableGrid.Clear();
            bufferGrid.Clear();
            memSize = null;
            tables = null;
            UpdateVariables();
        }

        /// <summary>
        /// Writes the variables, the buffers and every formula row (name, formula, format,
        /// safe-load and group-leader flags).
        /// </summary>
        public void Save(XmlTextWriter f)
        {
            f.WriteStartElement("ParameterData");
            foreach (MyDataGrid grid in new MyDataGrid[] { variableGrid, bufferGrid })
            {
                foreach (NewVariableGridItem item in grid.Items)
                {
                    f.WriteStartElement(grid == variableGrid ? "Variable" : "Buffer");
                    f.WriteAttributeString("name", item.ParameterName);
                    f.WriteAttributeString("value", item.Value.ToString("R", CultureInfo.InvariantCulture));
                    f.WriteEndElement();
                }
            }
            foreach (MyDataGridItem item in paramGrid.Items)
            {
                f.WriteStartElement("Row");
                if (item is NewParameterGridItem)
                {
                    NewParameterGridItem g = (NewParameterGridItem)item;
                    f.WriteAttributeString("name", g.ParameterName);
                    f.WriteAttributeString("function", g.Function);
                    f.WriteAttributeString("format", g.Format);
                    f.WriteAttributeString("safeload", g.IsSafeLoad.ToString());
                    f.WriteAttributeString("leader", g.SLGroupLeader.ToString());
                }
                else if (item is NewTableParameterGridItem)
                {
                    NewTableParameterGridItem t = (NewTableParameterGridItem)item;
                    f.WriteAttributeString("name", t.ParameterName);
                    f.WriteAttributeString("function", t.Function);
                    f.WriteAttributeString("format", t.Format);
                    f.WriteAttributeString("safeload", t.IsSafeLoad.ToString());
                }
                else if (item is NewMemSizeGridItem)
                {
                    f.WriteAttributeString("name", ((NewMemSizeGridItem)item).ParameterName);
                    f.WriteAttributeString("function", ((NewMemSizeGridItem)item).Function);
                }
                f.WriteEndElement();
            }
            f.WriteEndElement();
        }

        /// <summary>
        /// Reads what Save wrote. The rows come from the selected module, so a saved row sets the
        /// formula and flags of the row of the same name.
        /// </summary>
        public void LoadData(XmlTextReader textReader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(textReader.ReadSubtree());
            variableGrid.Clear();
            bufferGrid.Clear();
            foreach (XmlElement e in doc.DocumentElement.ChildNodes)
            {
                if (e.Name == "Variable" || e.Name == "Buffer")
                {
                    AddRow(e.Name == "Variable" ? variableGrid : bufferGrid, e.GetAttribute("name"),
                        double.Parse(e.GetAttribute("value"), CultureInfo.InvariantCulture));
                    continue;
                }
                foreach (MyDataGridItem item in paramGrid.Items)
                {
                    if (item is NewParameterGridItem && ((NewParameterGridItem)item).ParameterName == e.GetAttribute("name"))
                    {
                        NewParameterGridItem g = (NewParameterGridItem)item;
                        g.Function = e.GetAttribute("function");
                        g.IsSafeLoad = bool.Parse(e.GetAttribute("safeload"));
                        g.SLGroupLeader = bool.Parse(e.GetAttribute("leader"));
                        if (!g.IsFloat)
                            g.Format = e.GetAttribute("format");
                    }
                    else if (item is NewTableParameterGridItem && ((NewTableParameterGridItem)item).ParameterName == e.GetAttribute("name"))
                    {
                        ((NewTableParameterGridItem)item).Function = e.GetAttribute("function");
                        ((NewTableParameterGridItem)item).IsSafeLoad = bool.Parse(e.GetAttribute("safeload"));
                    }
                    else if (item is NewMemSizeGridItem && ((NewMemSizeGridItem)item).ParameterName == e.GetAttribute("name"))
                        ((NewMemSizeGridItem)item).Function = e.GetAttribute("function");
                }
            }
            UpdateVariables();
        }
        #endregion
    }
}
