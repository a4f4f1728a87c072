/*
 * Checks each parameter row's formula by wrapping it in a small C# method and compiling every row
 * together in memory, then maps each compiler error's line back to a grid row to flag it.
 * SetVariables must run first: it builds the combined name list whose positions are the n searched
 * for as i[n] in parsed formulas, and it hands that list to the rows. The dependency queries
 * re-parse every row against the same list and search the text. The last compile result is kept
 * for Evaluate, and each added row's events are wired to re-verify it, forward renames and extend
 * safe-load groups.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using WeldeLin;
using WeldeLin.CustomGrid;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing.Design;
using Analog.Logging;

namespace SharcDesignerVDSP
{
	/// <summary>
	/// Summary description for NewParameterGrid.
	/// </summary>
	public class NewParameterGrid : MyDataGrid
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public event EventHandler ChangesMade;
		/// <summary>
		/// Raised when a parameter or table row is renamed.
		/// </summary>
		public event NameChangeHandler NameChanged;
		/// <summary>
		/// Raised when a multi-parameter row is renamed.
		/// </summary>
		public event NameChangeHandler TableNameChanged;

		/// <summary>
		/// Holds the caller's own list after SetVariables, so the U, V and W added there are added
		/// to the caller's list too.
		/// </summary>
		private ArrayList variables;
		private ArrayList buffers;
		/// <summary>
		/// One entry per buffer, in buffer order, each being the buffer name with a "sizeof("
		/// prefix.
		/// </summary>
		private ArrayList buffersize;
		/// <summary>
		/// Variables followed by the buffersize entries; a name's position here is the n that
		/// formulas use as i[n]. With five variables, buffer 0's size entry sits at position 5.
		/// </summary>
		private ArrayList combinedlist;
		/// <summary>
		/// Results of the most recent compile by VerifyAll or VerifyGridItem, read by Evaluate;
		/// null until one of them has run.
		/// </summary>
		private CompilerResults cr;

		/// <summary>
		/// Initalizes a NewParameterGrid object
		/// </summary>
		public NewParameterGrid()
		{
			// Empty lists let the dependency queries return empty results before SetVariables is
			// called.
			variables = new ArrayList();
			buffers = new ArrayList();
			buffersize = new ArrayList();
			combinedlist = new ArrayList();
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Raises the <see cref="ChangesMade"/> event
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void OnChangesMade()
		{
			EventArgs e = new EventArgs(); 

			if(ChangesMade != null)
			{
				ChangesMade(this, e);
			}
		}

		/// <summary>
		/// Sets the names formulas may use and pushes the resulting lists to every row; the indices
		/// used by the query and verify methods depend on this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void SetVariables(ArrayList values, ArrayList buffervalues)
		{
			variables = values;
			buffers = buffervalues;

			// Rebuilt rather than appended, so sizes from an earlier call are dropped.
			buffersize = new ArrayList();

			foreach (string s in buffervalues)
			{
				buffersize.Add("sizeof(" + s);
			}

			// U, V and W are always present and follow the caller's names. Names already in the
			// list are not added again, so their positions stay unchanged.
			if (!variables.Contains("U"))
			{
				variables.Add("U");
			}
			if (!variables.Contains("V"))
			{
				variables.Add("V");
			}
			if (!variables.Contains("W"))
			{
				variables.Add("W");
			}

			// The order matters: buffer size entries must follow all variables, so buffer j's size
			// is at variables.Count + j.
			combinedlist = new ArrayList();
			combinedlist.AddRange(variables);
			combinedlist.AddRange(buffersize);

			// Parameter and memory-size rows get the combined list while table rows get only the
			// buffers, matching the lists each kind is parsed against below.
			foreach (MyDataGridItem item in this.Items)
			{
				if (item is NewParameterGridItem)
				{
					((NewParameterGridItem)item).Variables = combinedlist;
				}
				if (item is NewMemSizeGridItem)
				{
					((NewMemSizeGridItem)item).Variables = combinedlist;
				}
				if (item is NewTableParameterGridItem)
				{
					((NewTableParameterGridItem)item).Variables = buffers;
				}
			}
		}

		/// <summary>
		/// Maps each variable name to the parameter and memory-size rows whose parsed formula
		/// mentions it. Table rows are not checked here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public Dictionary<string, List<string>> GetVariableDependencies()
		{
			Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
			for (int j = 0; j < variables.Count; j++)
			{
				List<string> newlist = new List<string>();
				foreach (MyDataGridItem item in this.Items)
				{
					if (item is NewParameterGridItem)
					{
						NewParameterGridItem gi = (NewParameterGridItem)item;

						string ss = null;
						if (!gi.CodeMode)
						{
							ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);
						}
						else
						{
							ss = DumbFunctionParser.ReplaceVariables(gi.Code, combinedlist);
						}


						// A match on "i[1]" does not also hit "i[10]", because the closing bracket
						// is part of the search text.
						if (ss.IndexOf("i[" + j.ToString() + "]") >= 0)
						{
							newlist.Add(gi.ParameterName);
						}
					}
					if (item is NewMemSizeGridItem)
					{
						NewMemSizeGridItem gi = (NewMemSizeGridItem)item;

						string ss = null;

						ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);

						if (ss.IndexOf("i[" + j.ToString() + "]") >= 0)
						{
							newlist.Add(gi.ParameterName);
						}
					}
				}
				// Keys follow the variables list, so a name listed twice makes Dictionary.Add
				// throw.
				dict.Add((string)variables[j], newlist);
			}
			return dict;
		}

		/// <summary>
		/// Lists the parameter rows whose formula uses none of the combined names except U, V and
		/// W.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public List<string> GetNonGrowthParameters()
		{
			List<string> list = new List<string>();
			foreach (MyDataGridItem item in this.Items)
			{
				if (item is NewParameterGridItem)
				{
					bool hasU = false;
					for (int j = 0; j < combinedlist.Count; j++)
					{
						// Skips positions holding U, V or W, so a row using only those still
						// counts.
						if ((string)combinedlist[j] != "U" && (string)combinedlist[j] != "V" && (string)combinedlist[j] != "W")
						{
							NewParameterGridItem gi = (NewParameterGridItem)item;

							string ss = null;
							if (!gi.CodeMode)
							{
								ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);
							}
							else
							{
								ss = DumbFunctionParser.ReplaceVariables(gi.Code, combinedlist);
							}

							if (ss.IndexOf("i[" + j.ToString() + "]") >= 0)
							{
								hasU = true;
								break;
							}
						}
					}
					if (!hasU)
					{
						// Uses the row's Name, whereas the dependency maps use ParameterName.
						list.Add(((NewParameterGridItem)item).Name);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Maps each buffer name to the rows that use it. Parameter and memory-size rows are
		/// searched for its size entry in the combined list. Table rows are searched for the buffer
		/// itself in the buffer-only list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public Dictionary<string, List<string>> GetBufferDependencies()
		{
			Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
			for (int j = 0; j < buffers.Count; j++)
			{
				List<string> newlist = new List<string>();
				foreach (MyDataGridItem item in this.Items)
				{
					if (item is NewParameterGridItem)
					{
						NewParameterGridItem gi = (NewParameterGridItem)item;

						string ss = null;
						if (!gi.CodeMode)
						{
							ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);
						}
						else
						{
							ss = DumbFunctionParser.ReplaceVariables(gi.Code, combinedlist);
						}
						
						// The size entry's index is offset by the variable count: with variables
						// a, b, U, V, W and buffers x, y, buffer y is searched as "i[6]".
						if (ss.IndexOf("i[" + (variables.Count + j).ToString() + "]") >= 0)
						{
							newlist.Add(gi.ParameterName);
						}
					}
					if (item is NewTableParameterGridItem)
					{
						NewTableParameterGridItem gi = (NewTableParameterGridItem)item;

						string ss = null;
						if (!gi.CodeMode)
						{
							ss = DumbFunctionParser.ParseEquation(gi.Function, buffers);
						}
						else
						{
							ss = DumbFunctionParser.ReplaceVariables(gi.Code, buffers);
						}
						
						// Table rows were parsed against buffers alone, so buffer j appears as
						// i[j] with no offset.
						if (ss.IndexOf("i[" + j.ToString() + "]") >= 0)
						{
							newlist.Add(gi.ParameterName);
						}
					}
					if (item is NewMemSizeGridItem)
					{
						NewMemSizeGridItem gi = (NewMemSizeGridItem)item;

						string ss = null;

						ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);

						if (ss.IndexOf("i[" + (variables.Count + j).ToString() + "]") >= 0)
						{
							newlist.Add(gi.ParameterName);
						}
					}
				}
				dict.Add((string)buffers[j], newlist);
			}
			return dict;
		}

		/// <summary>
		/// Compiles every row only when some row is not yet verified, marks rows with errors and
		/// reports; returns true when nothing needed compiling or the compile had no errors.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public bool VerifyAll()
		{
			bool bCorrect = true;

			ArrayList linenum = new ArrayList();

			// Stops at the first unverified row, since one is enough to require a full compile.
			foreach (MyDataGridItem item in Items)
			{
				if (item is NewParameterGridItem)
				{
					NewParameterGridItem gi = (NewParameterGridItem)item;

					if (!gi.Verified)
					{
						bCorrect = false;
						break;
					}
				}
				if (item is NewTableParameterGridItem)
				{
					NewTableParameterGridItem gi = (NewTableParameterGridItem)item;

					if (!gi.Verified)
					{
						bCorrect = false;
						break;
					}
				}
				if (item is NewMemSizeGridItem)
				{
					NewMemSizeGridItem gi = (NewMemSizeGridItem)item;

					if (!gi.Verified)
					{
						bCorrect = false;
						break;
					}
				}
			}

			if (!bCorrect)
			{

				// One in-memory library holds a method per row, so a single compile checks all
				// rows at once.
				CSharpCodeProvider cscp = new CSharpCodeProvider();
				CompilerParameters cp = new CompilerParameters();
				cp.GenerateInMemory = true;
				cp.GenerateExecutable = false;
				cp.ReferencedAssemblies.Add("System.dll");
				cp.ReferencedAssemblies.Add("System.Core.dll");
				cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
				cp.ReferencedAssemblies.Add("System.Drawing.dll");

				// Shared using lines placed before every row's code.
				string code = @"using System;using System.Collections.Generic;
					using System.Runtime.InteropServices;
					using System.Reflection;
					using System.Threading;
					using System.Diagnostics;
					using System.IO;
 using System.Windows.Forms;
using System.Drawing;
";
				int current = 0;

				foreach (MyDataGridItem item in Items)
				{
					if (item is NewParameterGridItem)
					{
						NewParameterGridItem gi = (NewParameterGridItem)item;
						// Each namespace and class is numbered by the row's index in Items;
						// Evaluate finds a row's method by that number.
						current = Items.IndexOf(gi);
						if (!gi.CodeMode)
						{
							string ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);

							// A function starting with "CODE" emits no source and is flagged as an
							// indirect address.
							if (!gi.Function.StartsWith("CODE"))
							{
								code = code + @"namespace testnamespace" + 
									current.ToString() + @"{
							public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
								gi.IsIndirectAddress = false;
								// linenum gets exactly one count per row in Items order; these
								// counts are what GetItemNumber sums to find a row from an error
								// line.
								linenum.Add(4);
							}
							else
							{
								gi.IsIndirectAddress = true;
								linenum.Add(0);
							}
						}
						else
						{
							// In code mode the row's text becomes the whole method body, so its
							// line count adds to the row's share.
							string ss = DumbFunctionParser.ReplaceVariables(gi.Code, combinedlist);
							code = code + @"namespace testnamespace" + 
								current.ToString() + @"{
							public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{" + ss + @"}}}
				";
							gi.IsIndirectAddress = true;
							linenum.Add(2 + ss.Split('\n').Length);
						}
					}
					if (item is NewMemSizeGridItem)
					{
						NewMemSizeGridItem gi = (NewMemSizeGridItem)item;
						current = Items.IndexOf(gi);
						string ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);
						if (!gi.Function.StartsWith("CODE"))
						{
							code = code + @"namespace testnamespace" + 
								current.ToString() + @"{
							public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
							linenum.Add(4);
						}
						else
						{
							linenum.Add(0);
						}
					}
					if (item is NewTableParameterGridItem)
					{
						NewTableParameterGridItem gi = (NewTableParameterGridItem)item;
						current = Items.IndexOf(gi);
						if (!gi.CodeMode)
						{
							string ss = DumbFunctionParser.ParseEquation(gi.Function, buffers);

							if (!gi.Function.StartsWith("CODE"))
							{
								code = code + @"namespace testnamespace" + 
									current.ToString() + @"{
							public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
								gi.IsIndirectAddress = false;
								linenum.Add(4);
							}
							else
							{
								gi.IsIndirectAddress = true;
								linenum.Add(0);
							}
						}
						else
						{
							string ss = DumbFunctionParser.ReplaceVariables(gi.Code, buffers);
							code = code + @"namespace testnamespace" + 
								current.ToString() + @"{
							public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{" + ss + @"}}}
				";
							gi.IsIndirectAddress = true;
							linenum.Add(2 + ss.Split('\n').Length);
						}
					}
					// Multi-parameter rows add a placeholder method, numbered like the other rows.
					if (item is NewMultiParameterGridItem)
					{
						current = Items.IndexOf(item);
						code += @"namespace testnamespace" + current.ToString() + @" {
				public class testclass" + current.ToString() + @" {
				public double testequation(double[] i){return 0;}}}
";
						linenum.Add(3);
					}
				}

				this.cr = cscp.CompileAssemblyFromSource(cp, new string[] { code});

				// Errors include warnings, so HasErrors decides failure, and warnings below are
				// skipped.
				if (cr.Errors.HasErrors)
				{
					// Every checkable row is first reset to status 1 so only rows with real errors
					// end up at 2.
					foreach (MyDataGridItem item in Items)
					{
						if (item is NewParameterGridItem)
						{
							NewParameterGridItem gi = (NewParameterGridItem)item;
							gi.Status = 1;
						}
						if (item is NewTableParameterGridItem)
						{
							NewTableParameterGridItem gi = (NewTableParameterGridItem)item;
							gi.Status = 1;
						}
						if (item is NewMemSizeGridItem)
						{
							NewMemSizeGridItem gi = (NewMemSizeGridItem)item;
							gi.Status = 1;
						}
					}

					foreach (CompilerError ce in cr.Errors)
					{
						// Maps the error's source line to a row index through the summed line
						// counts.
						int currenterr = GetItemNumber(linenum,ce.Line);
						
						if (!ce.IsWarning)
						{
							if (Items[currenterr] is NewParameterGridItem)
							{
								((NewParameterGridItem)Items[currenterr]).Status = 2;
							}
							if (Items[currenterr] is NewTableParameterGridItem)
							{
								((NewTableParameterGridItem)Items[currenterr]).Status = 2;
							}
							if (Items[currenterr] is NewMemSizeGridItem)
							{
								((NewMemSizeGridItem)Items[currenterr]).Status = 2;
							}
						}
					}
					// On failure the user is warned and the rows keep their previous Verified
					// values.
					SigmaMessageBox.Show("There are problems in the parameter tab.  If you have variables they need to be defined.  Remember that all variables start with either i[number], wherein number is the number in the variables tab, or V[number], wherein number is the number in the buffer tab.",
						"SHARC Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				else
				{
					// On success every checkable row is marked verified with status 1.
					foreach (MyDataGridItem item in Items)
					{
						if (item is NewParameterGridItem)
						{
							NewParameterGridItem gi = (NewParameterGridItem)item;
							gi.Verified = true;
							gi.Status = 1;
						}
						if (item is NewTableParameterGridItem)
						{
							NewTableParameterGridItem gi = (NewTableParameterGridItem)item;
							gi.Verified = true;
							gi.Status = 1;
						}
						if (item is NewMemSizeGridItem)
						{
							NewMemSizeGridItem gi = (NewMemSizeGridItem)item;
							gi.Verified = true;
							gi.Status = 1;
						}
					}

					return true;
				}
			}

			// Reached only when every row was already verified; the grid is redrawn without
			// compiling.
			this.Invalidate();

			return true;

		}

		#region Initial comp of single item
		/// <summary>
		/// Compiles all rows but updates only the row at gridindex: it is set verified with status
		/// 1 first, then status 2 and unverified if an error maps to it. Code-mode parameter and
		/// table rows add their code and line counts as in VerifyAll. Returns false when the
		/// compile has any error, even one in another row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public bool VerifyGridItem(int gridindex)
		{
			ArrayList linenum = new ArrayList();

			CSharpCodeProvider cscp = new CSharpCodeProvider();
			CompilerParameters cp = new CompilerParameters();
			cp.GenerateInMemory = true;
			cp.GenerateExecutable = false;
			cp.ReferencedAssemblies.Add("System.dll");
			cp.ReferencedAssemblies.Add("System.Core.dll");
			cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
			cp.ReferencedAssemblies.Add("System.Drawing.dll");

			string code = @"using System;using System.Collections.Generic;
					using System.Runtime.InteropServices;
					using System.Reflection;
					using System.Threading;
					using System.Diagnostics;
					using System.IO;
 using System.Windows.Forms;
using System.Drawing;
";
			int current = 0;

			foreach (MyDataGridItem item in Items)
			{
				if (item is NewParameterGridItem)
				{
					NewParameterGridItem gi = (NewParameterGridItem)item;
					current = Items.IndexOf(gi);
					if (!gi.CodeMode)
					{
						string ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);

						if (!gi.Function.StartsWith("CODE"))
						{
							code = code + @"namespace testnamespace" + 
								current.ToString() + @"{
						public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
							gi.IsIndirectAddress = false;
							linenum.Add(4);
						}
						else
						{
							gi.IsIndirectAddress = true;
							linenum.Add(0);
						}
					}
					else
					{
						string ss = DumbFunctionParser.ReplaceVariables(gi.Code, combinedlist);
						code = code + @"namespace testnamespace" + 
							current.ToString() + @"{
						public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{" + ss + @"}}}
				";
						gi.IsIndirectAddress = true;
						linenum.Add(2 + ss.Split('\n').Length);
					}
				}
				if (item is NewMemSizeGridItem)
				{
					NewMemSizeGridItem gi = (NewMemSizeGridItem)item;
					current = Items.IndexOf(gi);
					string ss = DumbFunctionParser.ParseEquation(gi.Function, combinedlist);
					if (!gi.Function.StartsWith("CODE"))
					{
						code = code + @"namespace testnamespace" + 
							current.ToString() + @"{
						public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
						linenum.Add(4);
					}
					else
					{
						linenum.Add(0);
					}
				}
				if (item is NewTableParameterGridItem)
				{
					NewTableParameterGridItem gi = (NewTableParameterGridItem)item;
					current = Items.IndexOf(gi);
					if (!gi.CodeMode)
					{
						string ss = DumbFunctionParser.ParseEquation(gi.Function, buffers);

						if (!gi.Function.StartsWith("CODE"))
						{
							code = code + @"namespace testnamespace" + 
								current.ToString() + @"{
						public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{
				        return (double)(" + ss + @");}}}
				";
							gi.IsIndirectAddress = false;
							linenum.Add(4);
						}
						else
						{
							gi.IsIndirectAddress = true;
							linenum.Add(0);
						}
					}
					else
					{
						string ss = DumbFunctionParser.ReplaceVariables(gi.Code, buffers);
						code = code + @"namespace testnamespace" + 
							current.ToString() + @"{
						public class testclass"+ current.ToString() + @" {
				        public double testequation(double[] i)" + @"{" + ss + @"}}}
				";
						gi.IsIndirectAddress = true;
						linenum.Add(2 + ss.Split('\n').Length);
					}
				}
				if (item is NewMultiParameterGridItem)
				{
					current = Items.IndexOf(item);
					code += @"namespace testnamespace" + current.ToString() + @" {
				public class testclass" + current.ToString() + @" {
				public double testequation(double[] i){return 0;}}}
";
					linenum.Add(3);
				}
			}

			this.cr = cscp.CompileAssemblyFromSource(cp, new string[] { code});


			// Any row that is neither a parameter nor a memory-size row is treated as a table row.
			if (items[gridindex] is NewParameterGridItem)
			{
				((NewParameterGridItem)items[gridindex]).Status = 1;
				((NewParameterGridItem)items[gridindex]).Verified = true;
			}
			else if (items[gridindex] is NewMemSizeGridItem)
			{
				((NewMemSizeGridItem)items[gridindex]).Status = 1;
				((NewMemSizeGridItem)items[gridindex]).Verified = true;
			}
			else
			{
				((NewTableParameterGridItem)items[gridindex]).Status = 1;
				((NewTableParameterGridItem)items[gridindex]).Verified = true;
			}

			if (cr.Errors.HasErrors)
			{
				foreach (CompilerError ce in cr.Errors)
				{
					int currenterr = GetItemNumber(linenum,ce.Line);
					// Errors mapped to other rows are ignored here; they only make the method
					// return false.
					if (currenterr == gridindex)
					{
						if (items[gridindex] is NewParameterGridItem)
						{
							((NewParameterGridItem)items[currenterr]).Status = 2;
							((NewParameterGridItem)items[currenterr]).Verified = false;
						}
						else if (items[gridindex] is NewMemSizeGridItem)
						{
							((NewMemSizeGridItem)items[currenterr]).Status = 2;
							((NewMemSizeGridItem)items[currenterr]).Verified = false;
						}
						else if (items[gridindex] is NewTableParameterGridItem)
						{
							((NewTableParameterGridItem)items[currenterr]).Status = 2;
							((NewTableParameterGridItem)items[currenterr]).Verified = false;
						}
					}
				}
				return false;
			}
			else
			{
				return true;
			}
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)] private int GetItemNumber(ArrayList list, int line)
		{
			// The eight shared using lines come before the first row's code.
			int numlines = 8;
			for(int j = 0; j < list.Count; j++)
			{
				numlines += (int)list[j];

				if (line <= numlines) 
				{
					return j;
				}
			}

			// A line beyond the sum of all counts is the end of the source after the last row
			// (where an unterminated comment is reported), so it is the last row's.
			return list.Count - 1;
		}


		/// <summary>
		/// Runs the compiled method for the row at index with values as its i array, returning 0
		/// when there is no usable compiled type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public double Evaluate(double[] values, int index)
		{
			string className = "testnamespace" + index.ToString() + ".testclass" + index.ToString();
			Type cgenType;
			// Errors.Count includes warnings, so any warning also yields 0. Requires a prior
			// compile to have set cr.
			if (cr.Errors.Count == 0 && this.cr.CompiledAssembly != null)
			{
				cgenType = cr.CompiledAssembly.GetType(className);

				if (cgenType != null)
				{
					// A new instance is created on each call, and the result is unboxed as a
					// double.
					object obj = cr.CompiledAssembly.CreateInstance(className);

					object o = cgenType.InvokeMember("testequation",
						System.Reflection.BindingFlags.InvokeMethod,
						null, obj, new object[]{values});

					return (double)o;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Adds a row and subscribes to its events. Parameter rows get verify, rename and grouping
		/// handlers; memory-size rows get re-verification; multi-parameter rows get a table-rename
		/// handler; any other row is cast as a table row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override int Add(MyDataGridItem value)
		{
			int x = base.Add (value);
			if (value is NewParameterGridItem)
			{
			((NewParameterGridItem)value).VerifyRequested += new EventHandler(NewParameterGrid_VerifyRequested);
			((NewParameterGridItem)value).NameChanged +=new NameChangeHandler(NewParameterGrid_NameChanged);
			((NewParameterGridItem)value).GroupingChanged += new EventHandler(NewParameterGrid_GroupingChanged);
			} else if (value is NewMemSizeGridItem) {
				((NewMemSizeGridItem)value).VerifyRequested += new EventHandler(NewMemSizeGrid_VerifyRequested);
			} else if (value is NewMultiParameterGridItem) {
					((NewMultiParameterGridItem)value).NameChanged +=new NameChangeHandler(NewMultiParameterGrid_NameChanged);
			} else {
				((NewTableParameterGridItem)value).VerifyRequested += new EventHandler(NewTableParameterGrid_VerifyRequested);
				((NewTableParameterGridItem)value).NameChanged += new NameChangeHandler(NewTableParameterGrid_NameChanged);
			}
			return x;
		}

		/// <summary>
		/// When a parameter row is made a safe-load group leader, it marks the rows right after it
		/// as members. When it is no longer a leader, it clears those members. At most four rows
		/// follow the leader.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void NewParameterGrid_GroupingChanged(object sender, EventArgs e)
		{
			int j = 0;

			NewParameterGridItem gi = (NewParameterGridItem)sender;

			bool Leader = gi.SLGroupLeader;

			foreach (MyDataGridItem item in base.Items)
			{
				// j is 0 until the sender is found, then counts the sender plus the rows handled
				// so far.
				if (j > 0)
				{
					// j reaches 5 after four rows are handled, ending the group. Example: a leader
					// followed by six matching rows marks the next four.
					if (item is NewParameterGridItem && j != 5)
					{
						NewParameterGridItem i = (NewParameterGridItem)item;
						if (Leader)
						{
							// A follower joins only if it is safe-load, not itself a leader and
							// has the same IsFloat value as the leader; the first row that fails
							// ends the group.
							if (i.IsSafeLoad && !i.SLGroupLeader && !(i.IsFloat ^ gi.IsFloat))
							{
								i.SLGroupMember = true;
								j++;
							}
							else
							{
								break;
							}
						} else {
							// Clearing stops at the first row that is not a member, so only the
							// consecutive run after the sender is cleared.
							if (i.SLGroupMember)
							{
								i.SLGroupMember = false;
								j++;
							}
							else
							{
								break;
							}
						}

					} else {
						break;
					}
				} else if (item == gi)
				{
					j = 1;
				}
			}
		}

		/// <summary>
		/// Inserts a row and subscribes like Add.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override void Insert(MyDataGridItem value, int index)
		{
			base.Insert (value, index);

			if (value is NewParameterGridItem)
			{
				((NewParameterGridItem)value).VerifyRequested += new EventHandler(NewParameterGrid_VerifyRequested);
				((NewParameterGridItem)value).NameChanged +=new NameChangeHandler(NewParameterGrid_NameChanged);
				((NewParameterGridItem)value).GroupingChanged += new EventHandler(NewParameterGrid_GroupingChanged);
			}
			else if (value is NewMemSizeGridItem)
			{
				((NewMemSizeGridItem)value).VerifyRequested += new EventHandler(NewMemSizeGrid_VerifyRequested);
			}
			else if (value is NewMultiParameterGridItem) {
				((NewMultiParameterGridItem)value).NameChanged +=new NameChangeHandler(NewMultiParameterGrid_NameChanged);
			}
			else
			{
				((NewTableParameterGridItem)value).VerifyRequested += new EventHandler(NewTableParameterGrid_VerifyRequested);
				((NewTableParameterGridItem)value).NameChanged += new NameChangeHandler(NewTableParameterGrid_NameChanged);
			}
		}



		[MethodImpl(MethodImplOptions.NoInlining)] private void NewParameterGrid_VerifyRequested(object sender, EventArgs e)
		{
			// Re-verifies the row that asked; IndexOf gives -1 if the sender is not in the grid.
			VerifyGridItem(items.IndexOf(sender as NewParameterGridItem));
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void NewTableParameterGrid_VerifyRequested(object sender, EventArgs e)
		{
			VerifyGridItem(items.IndexOf(sender as NewTableParameterGridItem));
		}


		[MethodImpl(MethodImplOptions.NoInlining)] private void NewMemSizeGrid_VerifyRequested(object sender, EventArgs e)
		{
			VerifyGridItem(items.IndexOf(sender as NewMemSizeGridItem));
		}

		/// <summary>
		/// Raised only when a handler is attached; forwards the row as sender with its old and new
		/// names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] protected virtual void OnNameChanged(object sender, string oldname, string newname)
		{
			// Check for empty or no event hander
			if (NameChanged != null)
			{
				NameChanged(sender, oldname, newname);
			}				
		}

		[MethodImpl(MethodImplOptions.NoInlining)] protected virtual void OnTableNameChanged(object sender, string oldname, string newname)
		{
			// Check for empty or no event hander
			if (TableNameChanged != null)
			{
				TableNameChanged(sender, oldname, newname);
			}				
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void NewParameterGrid_NameChanged(object sender, string oldname, string newname)
		{
			OnNameChanged(sender, oldname, newname);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]private void NewTableParameterGrid_NameChanged(object sender, string oldname, string newname)
		{
			// Table row renames go to NameChanged, the same event as parameter rows.
			OnNameChanged(sender, oldname, newname);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void NewMultiParameterGrid_NameChanged(object sender, string oldname, string newname)
		{
			// Only multi-parameter row renames reach TableNameChanged.
			OnTableNameChanged(sender, oldname, newname);
		}

	}
}
