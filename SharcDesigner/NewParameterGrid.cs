/*
 * Holds a grid of formula, memory-size, table and multi-parameter rows, turns their formulas into
 * C# source, compiles that source in memory, and uses the compiler's error lines to mark which
 * rows fail. SetVariables must run first. It stores the variable and buffer name lists, builds the
 * combined list whose positions become the variables[k] indexes in parsed formulas, and hands the
 * right list to each row. The dependency queries reparse every row's formula and search for those
 * indexes. VerifyAll and VerifyGridItem keep the latest compile result in a field that Evaluate
 * reads. Add and Insert subscribe the grid to each row's events, so row verify requests, renames
 * and safe-load grouping changes all come back through the grid.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Analog.Logging;

using WeldeLin;
using WeldeLin.CustomGrid;


namespace SharcDesigner
{
	/// <summary>
	/// Rows live in base.items. Every step that maps a compile result back to a row relies on the
	/// row's position in that list matching the N in the generated public_classN.
	/// </summary>
	public class NewParameterGrid : WeldeLin.CustomGrid.MyDataGrid
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backing delegate for ChangesMade. The event accessors swap it atomically, and
		/// OnChangesMade reads it.
		/// </summary>
		private EventHandler fChangesMade = null;

        /// <summary>
        /// Variable names passed to SetVariables, held by reference, with the four built-in names
        /// %B, %W1, %W2 and %V1 appended to them.
        /// </summary>
        private System.Collections.ArrayList variables;
        /// <summary>
        /// Buffer names from SetVariables. Table rows parse against this list alone, so in a table
        /// formula variables[k] means buffer k.
        /// </summary>
        private System.Collections.ArrayList buffers;
        /// <summary>
        /// One SIZE_ name per buffer, in buffer order, rebuilt on every SetVariables call.
        /// </summary>
        private System.Collections.ArrayList buffersize;
        /// <summary>
        /// The variables followed by the SIZE_ names. Parameter and memsize formulas parse against
        /// this list, so the SIZE_ entry of buffer b sits at index variables.Count + b.
        /// </summary>
        private System.Collections.ArrayList combinedlist;

        /// <summary>
        /// Result of the latest compile by VerifyAll or VerifyGridItem. It stays null until one of
        /// them has compiled, and Evaluate reads it.
        /// </summary>
        private System.CodeDom.Compiler.CompilerResults cr;

        /// <summary>
        /// Backing delegates for NameChanged and TableNameChanged, swapped atomically by their
        /// event accessors.
        /// </summary>
        private NameChangeHandler fNameChanged=null;
        private NameChangeHandler fTableNameChanged=null;

		/// <summary>
		/// Starts with empty lists, so dependency queries called before SetVariables return empty
		/// results instead of failing on null. In that state GetNonGrowthParameters lists every
		/// parameter row, because there is nothing to scan for.
		/// </summary>
		public NewParameterGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            variables = new ArrayList();
            buffers = new ArrayList();
            buffersize = new ArrayList();
            combinedlist = new ArrayList();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from a finalizer,
			// and the base grid then releases its own resources.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

        /// <summary>
        /// Handlers are stored without a lock. Each accessor builds the new delegate from a
        /// snapshot of the field and keeps it only if the field still holds that snapshot.
        /// </summary>
        public event EventHandler ChangesMade 
        { 
            add 
            {
                    EventHandler currentChangesMade=fChangesMade;
                    EventHandler newChangesMade;

                    // CompareExchange returns the value it found in the field. If another thread
                    // changed the field after the snapshot, that value differs from the new
                    // delegate, becomes the next snapshot, and the combine is retried.
                    do
                    {
                        newChangesMade=(EventHandler)System.Delegate.Combine(currentChangesMade,value);
                        currentChangesMade=System.Threading.Interlocked.CompareExchange(ref fChangesMade,newChangesMade,currentChangesMade);
                    }
                    while(currentChangesMade!=newChangesMade);
            }
            remove
            {
                    EventHandler currentChangesMade=fChangesMade;
                    EventHandler newChangesMade;

                    do
                    {
                        // Delegate.Remove drops the last occurrence of the handler and yields null
                        // once none remain. Removing a handler that was never added leaves the
                        // field unchanged.
                        newChangesMade=(EventHandler)System.Delegate.Remove(currentChangesMade,value);
                        currentChangesMade=System.Threading.Interlocked.CompareExchange(ref fChangesMade,newChangesMade,currentChangesMade);
                    }
                    while(currentChangesMade!=newChangesMade);
            }
        }

        /// <summary>
        /// Raises ChangesMade with empty event args. With no subscribers nothing happens.
        /// </summary>
        protected override void OnChangesMade()
        {
            EventArgs e = new EventArgs();

            if(fChangesMade!=null)
                fChangesMade(this,e);
        }

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

        /// <summary>
        /// Sets the names that formulas may use and pushes them to every row already in the grid.
        /// Rows added later are not handed the list by Add or Insert.
        /// </summary>
        public void SetVariables(ArrayList values, ArrayList buffervalues)
        {
            // The lists are stored, not copied. The built-in names added below therefore also land
            // in the caller's values list, and later edits by the caller change what the grid
            // sees.
            variables = values;
            buffers = buffervalues;

            //build the new buffer size grid value
            buffersize = new ArrayList();
            // Each element must be a string; otherwise the foreach cast throws
            // InvalidCastException.
            foreach (string bufname in buffervalues)
            {
                buffersize.Add("SIZE_" + bufname);
            }

            // The Contains checks keep repeated calls from appending the built-in names twice.
            // Unless the caller already supplied them, they always sit after the caller's own
            // names.
            if (!variables.Contains("%B")) variables.Add("%B");
            if (!variables.Contains("%W1")) variables.Add("%W1");
            if (!variables.Contains("%W2")) variables.Add("%W2");
            if (!variables.Contains("%V1")) variables.Add("%V1");

            {
                // Example: values [a, b] and buffers [x, y] give variables [a, b, %B, %W1, %W2,
                // %V1] and combinedlist [a, b, %B, %W1, %W2, %V1, SIZE_x, SIZE_y]. SIZE_y is then
                // index 7, which is 6 + 1. Parameter and memsize rows receive this combined list,
                // while table rows receive buffers alone.
                combinedlist = new ArrayList();
                combinedlist.AddRange(variables);
                combinedlist.AddRange(buffersize);

                // now loop through grid and set the variables values for each IEE
                foreach (MyDataGridItem item in this.Items)
                {
                    // test all parameters
                    if (item is NewParameterGridItem)
                    {
                        ((NewParameterGridItem)item).Variables = combinedlist;
                    }

                    // test all memsizes
                    if (item is NewMemSizeGridItem)
                    {
                        ((NewMemSizeGridItem)item).Variables = combinedlist;
                    }

                    // test all tables
                    if (item is NewTableParameterGridItem)
                    {
                        ((NewTableParameterGridItem)item).Variables = buffers;
                    }

                }
            }
        }

        /// <summary>
        /// Maps each variable name, the built-in ones included, to the names of the parameter and
        /// memsize rows whose formulas use it. Table rows are left out because they parse against
        /// buffers. Every row is reparsed once per variable, so the cost grows with variables times
        /// rows. Dictionary.Add throws ArgumentException if the same variable name appears twice in
        /// variables.
        /// </summary>
        public Dictionary<string, List<string>> GetVariableDependencies()
        {
            Dictionary<string, List<string>> listparas = new Dictionary<string, List<string>>();

            // get dependencies between all variables
            for (int varindex = 0; varindex < variables.Count; varindex++)
            {
                // A variable that no row uses still gets an entry, with an empty list.
                List<string> list = new List<string>();

                // now loop through all grid items and populate depending parameter list
                foreach (MyDataGridItem item in base.items)
                {
                    // test  parameters
                    if (item is NewParameterGridItem)
                    {
                        NewParameterGridItem param = (NewParameterGridItem)item;

                        // Code-mode rows hold statements rather than one expression, so their
                        // names are only substituted, not parsed as an equation.
                        String arithmetic = null;
                        // verify function
                        if (!param.CodeMode)
                            arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);
                        else
                            // replace all parameters
                            arithmetic = DumbFunctionParser.ReplaceVariables(param.Code, this.combinedlist);

                        // The closing bracket is part of the search text, so looking for index 1
                        // does not match variables[10]. The index equals the variable's position
                        // in combinedlist, because variables come first there.
                        if (arithmetic.IndexOf("variables[" + varindex.ToString() + "]") >= 0)
                            list.Add(param.ParameterName);

                    }

                    // test all memsizes
                    if (item is NewMemSizeGridItem)
                    {
                        NewMemSizeGridItem param = (NewMemSizeGridItem)item;

                        String arithmetic = null;

                        // Memsize rows have no code mode and are always parsed as an equation.
                        arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);

                        if (arithmetic.IndexOf("variables[" + varindex.ToString() + "]") >= 0)
                            list.Add(param.ParameterName);

                    }
                }
                // Keys follow variables order. SIZE_ entries of combinedlist are never keys here;
                // GetBufferDependencies covers them.
                listparas.Add((string)this.variables[varindex], list);
            }

            return listparas;
        }

        /// <summary>
        /// Lists the parameter rows whose formula uses no name from combinedlist other than %B,
        /// %W1, %W2 and %V1. Memsize and table rows are never listed.
        /// </summary>
        public List<string> GetNonGrowthParameters()
        {
            List<string> list = new List<string>();

            // check all grid items
            foreach (MyDataGridItem item in base.items)
            {
                // test  parameters
                if (item is NewParameterGridItem)
                {
                    // Set once the formula is found to use any name other than the four built-in
                    // ones.
                    bool isMemSizeParam = false;

                    // Scans variables and SIZE_ names alike. Example: with combinedlist [a, %B,
                    // %W1, %W2, %V1, SIZE_x], a formula parsed to variables[1]*2 uses only %B and
                    // is listed, while one containing variables[5] is not.
                    for (int i = 0; i < combinedlist.Count; i++)
                    {
                        // do not scan for those parameters
                        if ((string)this.combinedlist[i] != "%B" &
                            (string)this.combinedlist[i] != "%W1" &
                            (string)this.combinedlist[i] != "%W2" &
                            (string)this.combinedlist[i] != "%V1")
                        {
                            NewParameterGridItem param = (NewParameterGridItem)item;

                            String arithmetic = null;

                            // The formula is reparsed for each list entry checked, until the first
                            // match ends the scan.
                            if (!param.CodeMode)
                                arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);
                            else
                                // replace all parameters
                                arithmetic = DumbFunctionParser.ReplaceVariables(param.Code, this.combinedlist);


                            if (arithmetic.IndexOf("variables[" + i.ToString() + "]") >= 0)
                            {
                                isMemSizeParam = true;
                                break;
                            }
                        }

                    }
                    if (!isMemSizeParam)
                        list.Add(((Field)(NewParameterGridItem)item).Name);
                }

            }

            return list;
        }

        /// <summary>
        /// Maps each buffer name to the rows that use it. Parameter and memsize rows use a buffer
        /// through its SIZE_ name. Table rows use the buffer name directly. This assumes variables
        /// still has the count it had when SetVariables built combinedlist.
        /// </summary>
        public Dictionary<string, List<string>> GetBufferDependencies()
        {
            Dictionary<string, List<string>> listparas = new Dictionary<string, List<string>>();

            // get dependencies between all buffers
            for (int bufindex = 0; bufindex < buffers.Count; bufindex++)
            {
                List<string> list = new List<string>();

                // now loop through all grid items and populate depending parameter list
                foreach (MyDataGridItem item in base.items)
                {
                    // test  parameters
                    if (item is NewParameterGridItem)
                    {
                        NewParameterGridItem param = (NewParameterGridItem)item;

                        String arithmetic = null;
                        // verify function
                        if (!param.CodeMode)
                            arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);
                        else
                            // replace all parameters
                            arithmetic = DumbFunctionParser.ReplaceVariables(param.Code, this.combinedlist);

                        // Example: with six variables, buffer index 1 is searched as variables[7],
                        // the position of its SIZE_ name in combinedlist.
                        if (arithmetic.IndexOf("variables[" + (this.variables.Count + bufindex).ToString() + "]") >= 0)
                            list.Add(param.ParameterName);

                    }
                    // test  parameters
                    if (item is NewTableParameterGridItem)
                    {
                        NewTableParameterGridItem param = (NewTableParameterGridItem)item;

                        String arithmetic = null;
                        // verify function
                        if (!param.CodeMode)
                            arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.buffers);
                        else
                            // replace all parameters
                            arithmetic = DumbFunctionParser.ReplaceVariables(param.Code, this.buffers);

                        if (arithmetic.IndexOf("variables[" + bufindex.ToString() + "]") >= 0)
                            list.Add(param.ParameterName);

                    }
                    // test all memsizes
                    if (item is NewMemSizeGridItem)
                    {
                        NewMemSizeGridItem param = (NewMemSizeGridItem)item;

                        String arithmetic = null;

                        arithmetic = DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);

                        if (arithmetic.IndexOf("variables[" + (this.variables.Count + bufindex).ToString() + "]") >= 0)
                            list.Add(param.ParameterName);

                    }
                }
                // A buffer no row uses still gets an empty list. Two buffers with the same name
                // make Dictionary.Add throw ArgumentException.
                listparas.Add((string)this.buffers[bufindex], list);
            }

            return listparas;
        }

        /// <summary>
        /// Recompiles the whole grid only if some row is unverified. It then marks failing rows, or
        /// on success marks every row verified. The return value is true when all rows were already
        /// verified or the compile succeeded.
        /// </summary>
        public bool VerifyAll()
        {
            bool OK = true;

            // One line count per row that writes an entry, in row order. GetItemNumber walks these
            // counts to map a compiler error line back to a row position.
            System.Collections.ArrayList errorlinecount = new ArrayList();

            // check first for unverified items
            foreach (MyDataGridItem item in items)
            {
                // test  parameters
                if (item is NewParameterGridItem)
                {
                    NewParameterGridItem param = (NewParameterGridItem)item;
                    if (!param.Verified)
                    {
                        // One unverified row is enough to trigger a recompile of everything, so
                        // the scan stops there.
                        OK = false;
                        break;
                    }

                }

                // test all tables
                if (item is NewTableParameterGridItem)
                {
                    NewTableParameterGridItem param = (NewTableParameterGridItem)item;
                    if (!param.Verified)
                    {
                        OK = false;
                        break;
                    }

                }

                // test all memsizes
                if (item is NewMemSizeGridItem)
                {
                    NewMemSizeGridItem param = (NewMemSizeGridItem)item;
                    if (!param.Verified)
                    {
                        OK = false;
                        break;
                    }

                }
            }

            // if not all items were verified, point them out, 
            // and go through the compilation process just to update the blue indicators
            if (!OK) 
            {
                // compile the code to see what's wrong
                Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();
                System.CodeDom.Compiler.CompilerParameters compilerparams = new System.CodeDom.Compiler.CompilerParameters();

                // The output is an in-memory library, which Evaluate later loads classes from; no
                // executable is produced.
                compilerparams.GenerateInMemory = true;
                compilerparams.GenerateExecutable = false;
                compilerparams.ReferencedAssemblies.Add("System.dll");
                compilerparams.ReferencedAssemblies.Add("System.Data.dll");
                compilerparams.ReferencedAssemblies.Add(typeof(SigmaMessageBox).Assembly.Location);
                compilerparams.ReferencedAssemblies.Add("System.Xml.dll");
                compilerparams.ReferencedAssemblies.Add("System.Drawing.dll");

                // Header of the generated source. It takes seven lines before the first row's
                // class, and every row class is placed in namespace SHARC, which Evaluate uses in
                // its type names.
                String code = "using System;\n" +
                    "using System.Data;\n" +
                    "using Analog.Logging;\n" +
                    "using System.Xml;\n" +
                    "using System.Drawing;\n" +
                    "namespace SHARC\n" +
                    "{\n";

                int i = 0;
                foreach (MyDataGridItem item in this.items)
                {
                    // test function parameter
                    if (item is NewParameterGridItem)
                    {
                        NewParameterGridItem param = (NewParameterGridItem)item;
                        // The class suffix is the row's index in items, not a running count, so
                        // Evaluate's index argument is a grid row position.
                        i = this.items.IndexOf(param);

                        if (!param.CodeMode)
                        {
                            String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);

                            // A formula beginning with readparameter produces no class. The row is
                            // flagged as an indirect address and counts zero lines, so no error
                            // line can map to it.
                            if (!param.Function.StartsWith("readparameter"))
                            {
                                code += "public class public_class" + i.ToString() + "\n" +
                                    "{\n" +
                                    "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                                    "}\n" +
                                    "}\n\n";
                                param.IsIndirectAddress = false;
                                // Every expression row is counted as eight lines of generated
                                // source.
                                errorlinecount.Add(8);
                            }
                            else
                            {
                                param.IsIndirectAddress = true;
                                errorlinecount.Add(0);
                            }
                        }
                        else
                        {
                            // replace all parameters
                            String arithmetic = WeldeLin.DumbFunctionParser.ReplaceVariables(param.Code, this.combinedlist);

                            // turn to code
                            code += "public class public_class" + i.ToString() + "\n" +
                                "{\n" +
                                "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + arithmetic + "\n}\n" +
                                "}\n\n";
                            // Code-mode rows are always flagged as indirect addresses. Their count
                            // is seven wrapper lines plus the lines of the substituted code. For
                            // example, code with two lines splits into 2 parts and counts 9 lines.
                            param.IsIndirectAddress = true;
                            errorlinecount.Add(7 + arithmetic.Split('\n').Length);

                        }
                    }

                    // test memsize
                    if (item is NewMemSizeGridItem)
                    {
                        NewMemSizeGridItem param = (NewMemSizeGridItem)item;
                        i = this.items.IndexOf(param);

                        // Memsize rows have no indirect-address flag to set, but they follow the
                        // same readparameter rule and the same line counts.
                        String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(param.Function, this.combinedlist);

                        if (!param.Function.StartsWith("readparameter"))
                        {
                            code += "public class public_class" + i.ToString() + "\n" +
                                "{\n" +
                                "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                                "}\n" +
                                "}\n\n";
                            errorlinecount.Add(8);
                        }
                        else
                        {
                            errorlinecount.Add(0);
                        }
                    }

                    // test function parameter
                    if (item is NewTableParameterGridItem)
                    {
                        NewTableParameterGridItem param = (NewTableParameterGridItem)item;
                        i = this.items.IndexOf(param);

                        if (!param.CodeMode)
                        {
                            // Table rows parse against buffers, so their variables[k] indexes
                            // refer to buffers, unlike parameter and memsize rows.
                            String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(param.Function, this.buffers);

                            if (!param.Function.StartsWith("readparameter"))
                            {
                                code += "public class public_class" + i.ToString() + "\n" +
                                    "{\n" +
                                    "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                                    "}\n" +
                                    "}\n\n";
                                param.IsIndirectAddress = false;
                                errorlinecount.Add(8);
                            }
                            else
                            {
                                param.IsIndirectAddress = true;
                                errorlinecount.Add(0);
                            }
                        }
                        else
                        {
                            // replace all parameters
                            String arithmetic = WeldeLin.DumbFunctionParser.ReplaceVariables(param.Code, this.buffers);

                            // turn to code
                            code += "public class public_class" + i.ToString() + "\n" +
                                "{\n" +
                                "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + arithmetic + "\n}\n" +
                                "}\n\n";
                            param.IsIndirectAddress = true;
                            errorlinecount.Add(7 + arithmetic.Split('\n').Length);

                        }
                    }

                    if (item is NewMultiParameterGridItem)
                    {
                        // Multi-parameter rows add a class named after their position whose
                        // function returns 1, eight lines like an expression row.
                        code += "public class public_class" + this.items.IndexOf(item) + "\n{\npublic double public_function" + this.items.IndexOf(item) + "(double[] variables)\n{\nreturn 1;\n}\n}\n\n";
                        errorlinecount.Add(8);
                    }
                }

                // Stored in cr, which replaces the compile that Evaluate used before.
                cr = provider.CompileAssemblyFromSource(compilerparams, code + "}\n");

                // now update all grid items with their status
                if (cr.Errors.HasErrors)
                {
                    // first clear line errors
                    foreach (MyDataGridItem item in this.items)
                    {
                        // test  parameters
                        if (item is NewParameterGridItem)
                        {
                            NewParameterGridItem param = (NewParameterGridItem)item;
                            // Every row is reset to Status 1 first, so only rows with errors in
                            // this compile end up with Status 2.
                            param.Status = 1;
                        }

                        // test all tables
                        if (item is NewTableParameterGridItem)
                        {
                            NewTableParameterGridItem param = (NewTableParameterGridItem)item;
                            param.Status = 1;
                        }

                        // test all memsizes
                        if (item is NewMemSizeGridItem)
                        {
                            NewMemSizeGridItem param = (NewMemSizeGridItem)item;
                            param.Status = 1;
                        }
                    }

                    // now update grid items with error states
                    foreach (CompilerError e in cr.Errors)
                    {
                        // now get erroneous line number
                        int lineno = GetItemNumber(errorlinecount, e.Line);

                        // Warnings are ignored. Each error gives the row whose counted line range
                        // holds it Status 2, and several errors in one row set it again.
                        if (!e.IsWarning)
                        {
                            if (base.items[lineno] is NewParameterGridItem) ((NewParameterGridItem)base.items[lineno]).Status = 2;
                            if (base.items[lineno] is NewTableParameterGridItem) ((NewTableParameterGridItem)base.items[lineno]).Status = 2;
                            if (base.items[lineno] is NewMemSizeGridItem) ((NewMemSizeGridItem)base.items[lineno]).Status = 2;
                        }
                    }

                    // Verified flags are left as they were on this path, so the next VerifyAll
                    // call compiles again.
                    SigmaMessageBox.Show("Compilation error. See validation indicators on the left.", "Verification Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                else
                {
                    foreach (MyDataGridItem item in items)
                    {
                        // test  parameters
                        if (item is NewParameterGridItem)
                        {
                            NewParameterGridItem param = (NewParameterGridItem)item;
                            // A clean compile marks every row verified, including rows that never
                            // changed, and resets every status to 1.
                            param.Verified = true;
                            param.Status = 1;
                        }

                        // test all tables
                        if (item is NewTableParameterGridItem)
                        {
                            NewTableParameterGridItem param = (NewTableParameterGridItem)item;
                            param.Verified = true;
                            param.Status = 1;
                        }

                        // test all memsizes
                        if (item is NewMemSizeGridItem)
                        {
                            NewMemSizeGridItem param = (NewMemSizeGridItem)item;
                            param.Verified = true;
                            param.Status = 1;
                        }
                    }

                    return true;

                }
            }
            else
                this.Invalidate();

            // Reached without compiling only when every row was already verified. In that case cr
            // keeps the earlier result and the grid is just repainted.
            return true;

        }

        // compile and verify an individual function involved
        public bool VerifyGridItem(int gridindex)
        {
            // Compiles the rows of the whole grid as one source, but only the row at gridindex has
            // its Status and Verified changed. As in VerifyAll, code-mode parameter and table rows
            // add their code and its line count. The method returns false when the compile has
            // any error, even one that maps to another row.
            System.Collections.ArrayList errorlinecount = new ArrayList();

            // compile the code to see what's wrong
            Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();
            System.CodeDom.Compiler.CompilerParameters param = new System.CodeDom.Compiler.CompilerParameters();

            param.GenerateInMemory = true;
            param.GenerateExecutable = false;
            param.ReferencedAssemblies.Add("System.dll");
            param.ReferencedAssemblies.Add("System.Data.dll");
            param.ReferencedAssemblies.Add(typeof(SigmaMessageBox).Assembly.Location);
            param.ReferencedAssemblies.Add("System.Xml.dll");
            param.ReferencedAssemblies.Add("System.Drawing.dll");

            // Same seven-line header as in VerifyAll, so the eight-line counts per expression row
            // line up the same way.
            String code = "using System;\n" +
                "using System.Data;\n" +
                "using Analog.Logging;\n" +
                "using System.Xml;\n" +
                "using System.Drawing;\n" +
                "namespace SHARC\n" +
                "{\n";

            // go through all grid items
            int i = 0;
            foreach (MyDataGridItem item in this.items)
            {
                // test function parameter
                if (item is NewParameterGridItem)
                {
                    NewParameterGridItem griditem = (NewParameterGridItem)item;
                    // As in VerifyAll, the class suffix is the row's position in items.
                    i = this.items.IndexOf(griditem);

                    if (!griditem.CodeMode)
                    {
                        String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(griditem.Function, this.combinedlist);

                        // A readparameter formula is flagged as an indirect address and counts
                        // zero lines, so compiler errors never map to it.
                        if (!griditem.Function.StartsWith("readparameter"))
                        {
                            code += "public class public_class" + i.ToString() + "\n" +
                                "{\n" +
                                "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                                "}\n" +
                                "}\n\n";
                            griditem.IsIndirectAddress = false;
                            errorlinecount.Add(8);
                        }
                        else
                        {
                            griditem.IsIndirectAddress = true;
                            errorlinecount.Add(0);
                        }
                    }
                    else
                    {
                        String arithmetic = WeldeLin.DumbFunctionParser.ReplaceVariables(griditem.Code, this.combinedlist);

                        code += "public class public_class" + i.ToString() + "\n" +
                            "{\n" +
                            "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + arithmetic + "\n}\n" +
                            "}\n\n";
                        griditem.IsIndirectAddress = true;
                        errorlinecount.Add(7 + arithmetic.Split('\n').Length);
                    }
                }

                // test memsize
                if (item is NewMemSizeGridItem)
                {
                    NewMemSizeGridItem griditem = (NewMemSizeGridItem)item;
                    i = this.items.IndexOf(griditem);

                    String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(griditem.Function, this.combinedlist);

                    if (!griditem.Function.StartsWith("readparameter"))
                    {
                        code += "public class public_class" + i.ToString() + "\n" +
                            "{\n" +
                            "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                            "}\n" +
                            "}\n\n";
                        errorlinecount.Add(8);
                    }
                    else
                    {
                        errorlinecount.Add(0);
                    }
                }

                // test function parameter
                if (item is NewTableParameterGridItem)
                {
                    NewTableParameterGridItem griditem = (NewTableParameterGridItem)item;
                    i = this.items.IndexOf(griditem);

                    if (!griditem.CodeMode)
                    {
                        String arithmetic = WeldeLin.DumbFunctionParser.ParseEquation(griditem.Function, this.buffers);

                        if (!griditem.Function.StartsWith("readparameter"))
                        {
                            code += "public class public_class" + i.ToString() + "\n" +
                                "{\n" +
                                "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + "return " + arithmetic + ";\n" +
                                "}\n" +
                                "}\n\n";
                            griditem.IsIndirectAddress = false;
                            errorlinecount.Add(8);
                        }
                        else
                        {
                            griditem.IsIndirectAddress = true;
                            errorlinecount.Add(0);
                        }
                    }
                    else
                    {
                        String arithmetic = WeldeLin.DumbFunctionParser.ReplaceVariables(griditem.Code, this.buffers);

                        code += "public class public_class" + i.ToString() + "\n" +
                            "{\n" +
                            "public double public_function" + i.ToString() + "(double[] variables)\n" + "{\n" + arithmetic + "\n}\n" +
                            "}\n\n";
                        griditem.IsIndirectAddress = true;
                        errorlinecount.Add(7 + arithmetic.Split('\n').Length);
                    }
                }

                // Multi-parameter rows add the same class as in VerifyAll and count eight
                // lines.
                if (item is NewMultiParameterGridItem)
                {
                    code += "public class public_class" + this.items.IndexOf(item) + "\n{\npublic double public_function" + this.items.IndexOf(item) + "(double[] variables)\n{\nreturn 1;\n}\n}\n\n";
                    errorlinecount.Add(8);
                }

            }

            // Stored in cr, so Evaluate afterwards uses this compile. Before the errors are read,
            // the target row is set to Status 1 and verified. Any target that is neither a
            // parameter nor a memsize row is handled as a table row.
            cr = provider.CompileAssemblyFromSource(param, code + "}\n");

            // now update all grid items with their status
            if ((MyDataGridItem)items[gridindex] is NewParameterGridItem)
            {
                ((NewParameterGridItem)items[gridindex]).Status = 1;
                ((NewParameterGridItem)items[gridindex]).Verified = true;
            }
            else if ((MyDataGridItem)items[gridindex] is NewMemSizeGridItem)
            {
                ((NewMemSizeGridItem)items[gridindex]).Status = 1;
                ((NewMemSizeGridItem)items[gridindex]).Verified = true;
            }
            else
            {
                ((NewTableParameterGridItem)items[gridindex]).Status = 1;
                ((NewTableParameterGridItem)items[gridindex]).Verified = true;
            }

            // now update grid items with error states
            if (cr.Errors.HasErrors)
            {
                // Only errors whose line maps to gridindex turn the target to Status 2 and
                // unverified. Errors in other rows leave those rows untouched.
                foreach (CompilerError e in cr.Errors)
                {
                    // now get erroneous line number
                    int lineno = GetItemNumber(errorlinecount, e.Line);

                    // GetItemNumber gives a line past the counted total to the last row.
                    if (lineno == gridindex)
                    {
                        if ((MyDataGridItem)items[gridindex] is NewParameterGridItem)
                        {
                            ((NewParameterGridItem)base.items[lineno]).Status = 2;
                            ((NewParameterGridItem)base.items[lineno]).Verified = false;
                        }
                        else if ((MyDataGridItem)items[gridindex] is NewMemSizeGridItem)
                        {
                            ((NewMemSizeGridItem)base.items[lineno]).Status = 2;
                            ((NewMemSizeGridItem)base.items[lineno]).Verified = false;
                        }
                        else if ((MyDataGridItem)items[gridindex] is NewTableParameterGridItem)
                        {
                            ((NewTableParameterGridItem)base.items[lineno]).Status = 2;
                            ((NewTableParameterGridItem)base.items[lineno]).Verified = false;
                        }
                    }
                }
                return false;
            }

            return true;
        }

        private int GetItemNumber(System.Collections.ArrayList list, int line)
        {
            int curr = 7; // the header lines come before the first row
            for (int i = 0; i < list.Count; i++)
            {

                curr += (int)list[i];

                // A row counted as zero lines is never returned. The total does not grow at that
                // row, so any line up to that total already matched an earlier row.
                if (line <= curr)
                    return i;
            }
            // A line beyond the sum of all counts is the closing brace that follows the last row
            // (where an unclosed block is reported), so it is the last row's; -1 with no rows.
            return list.Count - 1;
        }

        /// <summary>
        /// Runs compiled code for the row at grid position index, with values as the argument. It
        /// returns 0 when the last compile reported anything (Errors also holds warnings) or when
        /// no class exists for that row, as with readparameter rows. cr must be set by VerifyAll or
        /// VerifyGridItem first, since it is null before any compile.
        /// </summary>
        public double Evaluate(double[] values, int index)
        {
            String objname;
            Type tempobj;

            objname = "SHARC.public_class" + index.ToString();

            if (cr.Errors.Count == 0 && cr.CompiledAssembly != null)
            {
                tempobj = cr.CompiledAssembly.GetType(objname);


                if (tempobj != null)
                {
                    Object t = cr.CompiledAssembly.CreateInstance(objname);
                    // A new instance is created on every call. The member is invoked by reflection
                    // with values as its only argument, and the boxed result is unboxed as double,
                    // so any other return type would throw InvalidCastException.
                    Object ret = tempobj.InvokeMember("public_function" + index.ToString(), BindingFlags.InvokeMethod, null, t, new Object[] { values });

                    return (double)ret;

                }
            }
            return (double)0;
        }

        #region INHERITED MEMBERS

        /// <summary>
        /// Subscribes the grid to the new row's events after the base add, and returns the base
        /// index unchanged. Any row that is not a parameter, memsize or multi-parameter row is
        /// handled as a table row. Multi-parameter renames go out as TableNameChanged, while
        /// parameter and table renames go out as NameChanged.
        /// </summary>
        public override int Add(MyDataGridItem value)
        {
            int add = base.Add(value);

            if (value is NewParameterGridItem)
            {
                ((NewParameterGridItem)value).VerifyRequested += new EventHandler(NewParameterGrid_VerifyRequested);
                ((NewParameterGridItem)value).NameChanged += new NameChangeHandler(NewParameterGrid_NameChanged);
                ((NewParameterGridItem)value).GroupingChanged += new EventHandler(NewParameterGrid_GroupingChanged);
            }
            else if (value is NewMemSizeGridItem)
            {
                ((NewMemSizeGridItem)value).VerifyRequested += new EventHandler(NewMemSizeGrid_VerifyRequested);
            }
            else if (value is NewMultiParameterGridItem)
            {
                ((NewMultiParameterGridItem)value).NameChanged += new NameChangeHandler(NewMultiParameterGrid_NameChanged);
            }
            else
            {
                ((NewTableParameterGridItem)value).VerifyRequested += new EventHandler(NewTableParameterGrid_VerifyRequested);
                ((NewTableParameterGridItem)value).NameChanged += new NameChangeHandler(NewTableParameterGrid_NameChanged);
            }
            return add;
        }

        /// <summary>
        /// Builds or clears a safe-load group starting at the sender row, depending on whether the
        /// sender is now a group leader. It walks only the rows directly after the sender and stops
        /// at the first row that does not fit.
        /// </summary>
        private void NewParameterGrid_GroupingChanged(object sender, EventArgs e)
        {
            // Stays 0 until the sender row is met, then holds one more than the number of
            // following rows handled. Reaching 5 caps a group at the leader plus four members.
            int cnt = 0;  // state machine
            NewParameterGridItem leader = (NewParameterGridItem)sender;
            // Read once, so the whole walk either builds a group or clears one.
            bool lead = leader.SLGroupLeader;

            // Rows before the sender are passed over, and the row equal to the sender starts the
            // count at 1.
            foreach (MyDataGridItem parameter in base.Items)
            {
                if (cnt > 0)
                {
                    // A row that is not a parameter row also ends the walk.
                    if (!(parameter is NewParameterGridItem) || cnt == 5)  // five items only
                        break;
                    NewParameterGridItem nparameter = (NewParameterGridItem)parameter;
                    if (lead)
                    {
                        // Building stops at the first row that is not safe-load, leads its own
                        // group, or differs from the leader in IsFloat; the XOR is true exactly
                        // when the two flags differ. Example: a leader at row 3 with rows 4 to 8
                        // all eligible marks rows 4, 5, 6 and 7, then stops with cnt at 5.
                        if (!nparameter.IsSafeLoad || nparameter.SLGroupLeader ||
                            nparameter.IsFloat ^ leader.IsFloat)
                            break;
                        nparameter.SLGroupMember = true;
                        cnt++;
                    }
                    else
                    {
                        // Clearing stops at the first row that is not a member, so only the
                        // consecutive members after the sender are released.
                        if (!nparameter.SLGroupMember)
                            break;
                        nparameter.SLGroupMember = false;  // clear follower
                        cnt++;
                    }
                }
                else if (parameter == leader)
                    cnt = 1;
            }
        }

        /// <summary>
        /// Makes the same subscriptions as Add, each after the row is placed at index. Any row of
        /// another type is again handled as a table row.
        /// </summary>
        public override void Insert(MyDataGridItem value, int index)
        {
            if (value is NewParameterGridItem)
            {
                base.Insert(value, index);
                ((NewParameterGridItem)value).VerifyRequested += new EventHandler(NewParameterGrid_VerifyRequested);
                ((NewParameterGridItem)value).NameChanged += new NameChangeHandler(NewParameterGrid_NameChanged);
                ((NewParameterGridItem)value).GroupingChanged += new EventHandler(NewParameterGrid_GroupingChanged);
            }
            else if (value is NewMemSizeGridItem)
            {
                base.Insert(value, index);
                ((NewMemSizeGridItem)value).VerifyRequested += new EventHandler(NewMemSizeGrid_VerifyRequested);
            }
            else if (value is NewMultiParameterGridItem)
            {
                base.Insert(value, index);
                ((NewMultiParameterGridItem)value).NameChanged += new NameChangeHandler(NewMultiParameterGrid_NameChanged);
            }
            else
            {
                base.Insert(value, index);
                ((NewTableParameterGridItem)value).VerifyRequested += new EventHandler(NewTableParameterGrid_VerifyRequested);
                ((NewTableParameterGridItem)value).NameChanged += new NameChangeHandler(NewTableParameterGrid_NameChanged);
            }

        }

        /// <summary>
        /// Verifies only the sending row, looked up by its current position in items.
        /// </summary>
        private void NewParameterGrid_VerifyRequested(object sender, EventArgs e)
        {
            VerifyGridItem(items.IndexOf(sender as NewParameterGridItem));
        }

        private void NewTableParameterGrid_VerifyRequested(object sender, EventArgs e)
        {
            VerifyGridItem(items.IndexOf(sender as NewTableParameterGridItem));

        }

        private void NewMemSizeGrid_VerifyRequested(object sender, EventArgs e)
        {
            VerifyGridItem(items.IndexOf(sender as NewMemSizeGridItem));

        }

        /// <summary>
        /// Same snapshot-and-retry pattern as ChangesMade, applied to fNameChanged.
        /// </summary>
        public event NameChangeHandler NameChanged
        {
            add
            {
                    NameChangeHandler existingHandler=fNameChanged;

                    NameChangeHandler combinedHandler;

                    do
                    {
                        combinedHandler=(NameChangeHandler)System.Delegate.Combine(existingHandler,value);
                        existingHandler=System.Threading.Interlocked.CompareExchange(ref fNameChanged,combinedHandler,existingHandler);
                    }
                    while(existingHandler!=combinedHandler);
            }
            remove
            {
                    NameChangeHandler existingHandler=fNameChanged;
                    NameChangeHandler combinedHandler;

                    do
                    {
                        combinedHandler=(NameChangeHandler)System.Delegate.Remove(existingHandler,value);
                        existingHandler=System.Threading.Interlocked.CompareExchange(ref fNameChanged,combinedHandler,existingHandler);
                    }
                    while(existingHandler!=combinedHandler);
            }

        }

        /// <summary>
        /// Passes on the row as sender, so handlers can tell which row was renamed. Nothing happens
        /// when there are no subscribers.
        /// </summary>
        protected virtual void OnNameChanged(object sender, string oldname, string newname)
        {
            if(fNameChanged!=null)
                fNameChanged(sender,oldname,newname);
        }

        /// <summary>
        /// Same snapshot-and-retry pattern, applied to fTableNameChanged.
        /// </summary>
        public event NameChangeHandler TableNameChanged
        {
            add
            {
                    NameChangeHandler existingHandler=fTableNameChanged;
                    NameChangeHandler combinedHandler;

                    do
                    {
                        combinedHandler=(NameChangeHandler)System.Delegate.Combine(existingHandler,value);
                        existingHandler=System.Threading.Interlocked.CompareExchange(ref fTableNameChanged,combinedHandler,existingHandler);
                    }
                    while(existingHandler!=combinedHandler);
            }
            remove
            {
                    NameChangeHandler existingHandler=fTableNameChanged;
                    NameChangeHandler combinedHandler;

                    do
                    {
                        combinedHandler=(NameChangeHandler)System.Delegate.Remove(existingHandler,value);
                        existingHandler=System.Threading.Interlocked.CompareExchange(ref fTableNameChanged,combinedHandler,existingHandler);
                    }
                    while(existingHandler!=combinedHandler);
            }

        }

        /// <summary>
        /// Raised only for multi-parameter row renames. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnTableNameChanged(object sender, string oldname, string newname)
        {
            if(fTableNameChanged!=null)
                fTableNameChanged(sender,oldname,newname);
        }


        /// <summary>
        /// Parameter row renames are forwarded unchanged as NameChanged.
        /// </summary>
        private void NewParameterGrid_NameChanged(object sender, string oldname, string newname)
        {
            OnNameChanged(sender,oldname,newname);
        }

        /// <summary>
        /// Table row renames also go out through NameChanged, not TableNameChanged.
        /// </summary>
        private void NewTableParameterGrid_NameChanged(object sender, string oldname, string newname)
        {
            OnNameChanged(sender,oldname,newname);
        }

        /// <summary>
        /// Only multi-parameter row renames are raised as TableNameChanged.
        /// </summary>
        private void NewMultiParameterGrid_NameChanged(object sender, string oldname, string newname)
        {
            OnTableNameChanged(sender,oldname,newname);
        }
        #endregion
    }
}
