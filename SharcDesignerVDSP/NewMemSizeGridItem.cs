/*
 * Represents one memory-size row in the design grid: a name cell and a formula cell. The formula's
 * verified flag, status and variable list are read straight from the formula cell rather than
 * stored on the row. Verify requests from the formula cell are passed on as this row's own
 * VerifyRequested event, and formula edits go through OnChangesMade. Evaluate runs an already
 * compiled formula class against an array of values.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.Reflection;

using WeldeLin;
using WeldeLin.CustomGrid;

namespace SharcDesignerVDSP
{
	public class NewMemSizeGridItem : MyDataGridItem
	{
		private ArrayList variables;
		public NewMemSizeGridItem(Control owner, string name, string function)
			: base(owner, name, 24)
		{
			// The list starts empty and reaches the formula cell only when the Variables setter is
			// used.
			variables = new ArrayList();
			TextField child1 = new TextField(this, 150, name, true);
			FunctionField child2 = new FunctionField(this, 100, function, false);
			child2.AutoStartEdit = false;
			child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
			child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
			child2.AutoSize = true;

			base.ChildFields.Add(child1);
			base.ChildFields.Add(child2);
		}

		public string ParameterName
		{
			get 
			{
				return ((TextField)base.ChildFields[0]).Text; 
			}
			set 
			{
				((TextField)base.ChildFields[0]).Text = value;
			}
		}

		public bool Verified
		{
			get 
			{
				return ((FunctionField)base.ChildFields[1]).Verified; 
			}
			set 
			{
				((FunctionField)base.ChildFields[1]).Verified = value;
			}
		}

		public string Function
		{
			get 
			{
				return ((FunctionField)base.ChildFields[1]).Function; 
			}
			set 
			{
				((FunctionField)base.ChildFields[1]).Function = value;
			}
		}

		/// <summary>
		/// Setting stores the list here and also passes it to the formula cell; the getter returns
		/// only the stored list.
		/// </summary>
		public System.Collections.ArrayList Variables
		{
			get
			{
				return variables;
			}
			set
			{
				variables = value;
				((FunctionField)base.ChildFields[1]).Variables = variables;
			}
		}

		public int Status
		{
			get
			{
				return ((FunctionField)base.ChildFields[1]).Status;
			}
			set
			{
				((FunctionField)base.ChildFields[1]).Status = value;
			}
		}

		public double Evaluate(double [] values, CompilerResults cr, string comp_class)
		{
            // Returns 0 when compilation reported any error or produced no assembly, so a result
            // of 0 can also mean failure.
            if (cr.Errors.Count == 0 && cr.CompiledAssembly != null)
			{

				Type type = cr.CompiledAssembly.GetType(comp_class);
				// A new instance of comp_class is created on every call, and eval receives the
				// whole values array as its single argument.
				object o = cr.CompiledAssembly.CreateInstance(comp_class);
				object [] arglist = new object[] {values};
				object ret = type.InvokeMember("eval",
					BindingFlags.InvokeMethod, null, o,
					arglist);
				// eval must return a double, or this unboxing cast throws.
				return (double)ret; 
			}
			return 0;
		}

		#region eventhandlers



		public event EventHandler VerifyRequested;

		protected virtual void OnVerifyRequested()
		{
			EventArgs e = new EventArgs();
			if (VerifyRequested != null)
			{
				VerifyRequested(this, e);
			}
		}

		private void child2_VerifyRequested(object sender, EventArgs e)
		{
			OnVerifyRequested();
		}

		private void child2_FunctionChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}
		#endregion

	}
}
