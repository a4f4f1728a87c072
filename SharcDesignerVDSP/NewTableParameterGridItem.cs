/*
 * Wraps one row of a parameter-table grid and exposes its child fields through typed properties at
 * fixed positions. The positions are: name text at 0, function field at 1, format at 2, safe-load
 * check box at 3 and point-count text at 4. Some state is held only in the item (code, comment,
 * offset, float flag), while CodeMode and Variables are also pushed into the function field. Child
 * events either call OnChangesMade or are re-raised as item events, and Evaluate runs a compiled
 * formula over an array of values.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Northwoods.Go;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using WeldeLin.CustomGrid;
using System.Reflection;
using Sharc.Components;
using WeldeLin;

namespace SharcDesignerVDSP
{
	/// Defines a subclass of the basic data grid item
	/// Defines the subclass DesignerDataGridItem that suits the Sharc programmer.  Provides
	/// a custom delegate for every child member of the item.
	public class NewTableParameterGridItem :
		WeldeLin.CustomGrid.MyDataGridItem
	{
		/// Private reference to indicate whether the table may be loaded into pm or if it must be dynamically created
		private bool isindirectaddress;
		/// Public interface to indicate whether the table may be loaded into pm or if it must be dynamically created
		public bool IsIndirectAddress
		{
			get
			{
				return isindirectaddress;
			}
			set
			{
				isindirectaddress=value;
			}
		}

		/// Builds the five child fields in the order the properties read them: name, function,
		/// format (a text field for VarType.IF_FLOAT), safe-load box and point count.
		public NewTableParameterGridItem(Control owner, string name, string function, string format, int points)
			: base(owner, name, 24)
		{
			variables = new ArrayList();
			isfloat = (format == VarType.IF_FLOAT);
			TextField child1 = new TextField(this, 150, name, true);
			FunctionField child2 = new FunctionField(this, 100, function, false);
			child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
			child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
			child2.AutoSize = true;
			Field child3;
			if (isfloat)
				child3 = new TextField(this, 60, VarType.DEFAULT_FORMAT, true);
			else
			{
				child3 = new FormatField(this, 60, format, false);
				((FormatField)child3).ValueChanged += new EventHandler(child3_ValueChanged);
			}
			CheckBoxField child4 = new CheckBoxField(this, 40, false, false);
			child4.CheckedChanged += new EventHandler(child4_CheckedChanged);
			TextField child5 = new TextField(this, 80, string.Empty, true);

			ChildFields.Add(child1);
			ChildFields.Add(child2);
			ChildFields.Add(child3);
			ChildFields.Add(child4);
			ChildFields.Add(child5);
			NumberOfPoints = points;
		}

		/// Public interface to access first childfield text
		public string ParameterName
		{
			get
			{
				return ((TextField)ChildFields[0]).Text;
			}
			set
			{
				((TextField)ChildFields[0]).Text=value;
			}
		}
		/// Public interface to the format string
		public string Format
		{
			get
			{
				// Index 2 is read as a TextField when IsFloat is set and as a FormatField
				// otherwise, so IsFloat must agree with the kind of field in place there.
				if (IsFloat)
					return ((TextField)ChildFields[2]).Text;
				else
					return ((FormatField)ChildFields[2]).Format;
			}
			set
			{
				// A value equal to VarType.IF_FLOAT switches the row to float mode, and the passed
				// value itself is not stored; the field gets VarType.DEFAULT_FORMAT instead. Any
				// other value goes to the FormatField before IsFloat is cleared.
				if (value == VarType.IF_FLOAT)
				{
					IsFloat = true;
					// If the num is a floating point exponent, let the user type whatever string they want.
					((TextField)ChildFields[2]).Text = VarType.DEFAULT_FORMAT;
				}
				else
				{
					((FormatField)ChildFields[2]).Format = value;
					IsFloat = false;
				}
			}
		}
		/// Public interface to the check mark
		public bool Verified
		{
			get
			{
				return ((FunctionField)ChildFields[1]).Verified;
			}
			set
			{
				((FunctionField)ChildFields[1]).Verified=value;
			}
		}
		/// Private reference to the table value, needed to allow function structure to have access to table values
		private string code;
		/// Public interface to the handling method
		public string Code
		{
			get
			{
				return code;
			}
			set
			{
				code=value;
			}
		}
		/// Private reference to the code mode flag of the grid item
		private bool codemode;
		/// Public interface to the code mode flag of the grid item
		public bool CodeMode
		{
			get
			{
				return codemode;
			}
			set
			{
				// The flag is kept here and also pushed to the function field so both agree.
				codemode=value;
				((FunctionField)ChildFields[1]).CodeMode=value;
			}
		}

		/// Public interface to the function field text
		public string Function
		{
			get
			{
				return ((FunctionField)ChildFields[1]).Function;
			}
			set
			{
				((FunctionField)ChildFields[1]).Function=value;
			}
		}

		/// Public interface to the number of integers in the format string
		public int FormatInt
		{
			get
			{
				// Always casts to FormatField, whatever IsFloat says.
				return ((FormatField)ChildFields[2]).IntegerWidth;
			}
		}

		/// Public interface to the number of fractionals in the format string
		public int FormatFractional
		{
			get
			{
				return ((FormatField)ChildFields[2]).FractionalWidth;
			}
		}

		/// Public interface to the fourth childfield - safeload checkbox
		public bool IsSafeLoad
		{
			get
			{
				return ((CheckBoxField)ChildFields[3]).Checked;
			}
			set
			{
				((CheckBoxField)ChildFields[3]).Checked=value;
			}
		}

		/// Private reference to the comment string
		private string comment;
		/// Comment is only stored internally; it is never changed through the table gui.
		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment=value;
			}
		}
		/// Private reference to the variable structure rows are dependent on
		private ArrayList variables;
		/// Public interface to the variables structure rows are dependent on
		public ArrayList Variables
		{
			get
			{
				return variables;
			}
			set
			{
				// The same list instance is handed to the function field, so the row and its
				// function field refer to one list.
				variables=value;
				((FunctionField)ChildFields[1]).Variables=variables;
			}
		}
		/// Public interface to the status (checkmark state)
		public int Status
		{
			get
			{
				return ((FunctionField)ChildFields[1]).Status;
			}
			set
			{
				((FunctionField)ChildFields[1]).Status=value;
			}
		}
		/// Private reference to the isfloat boolean flag
		private bool isfloat;

		/// Public interface to the isfloat flag
		public bool IsFloat
		{
			get
			{
				return isfloat;
			}
			set
			{
				// Only the flag changes here; the format field keeps its text, so set Format to
				// switch modes.
				isfloat=value;
			}
		}

		/// Private reference to the parameter offset, needed to use the variables structure
		private int paramoffset;

		/// Public interface to the parameter offset
		public int ParamOffset
		{
			get
			{
				return paramoffset;
			}
			set
			{
				paramoffset=value;
			}
		}
		/// Private reference to the number of points
		private int numberofpoints;

		/// Public interface to the number of points
		public int NumberOfPoints
		{
			get
			{
				return numberofpoints;
			}

			set
			{
				// The count is stored and also shown in column 4 as the number followed by
				// VarType.TABLES_ARRAY_STRING; for example, 64 yields "64" followed by that
				// suffix.
				numberofpoints=value;
				((TextField)ChildFields[4]).Text = value.ToString() + VarType.TABLES_ARRAY_STRING;
			}
		}

		/// Handles the mouse down event of the Function field
		private void child2_MouseDown(object sender, MouseEventArgs e)
		{
		}

		/// Defines the behavior of the MenuItemClicked event
		private void MenuItemClicked(object sender, EventArgs e)
		{
		}

		/// Evaluates variable function as compiled code and returns the result
		public double Evaluate(double[] values, System.CodeDom.Compiler.CompilerResults cr, string comp_class )
		{
			// A compile that reported errors or produced no assembly yields 0.0 rather than an
			// exception.
			if ((cr.Errors.Count == 0) && (cr.CompiledAssembly != null))
			{
				// comp_class must be the full name of a type in the compiled assembly, which is
				// created through its parameterless constructor.
				Type myAssemblyType = cr.CompiledAssembly.GetType(comp_class);
				object myComputer = cr.CompiledAssembly.CreateInstance(comp_class);
				// Evaluate is invoked by name with the values array as its single argument; the
				// boxed result is unboxed straight to double, so the compiled method must return
				// double.
				object result = myAssemblyType.InvokeMember("Evaluate",
					BindingFlags.InvokeMethod, null, myComputer, new object[] {values,} );
				return (double)result;
			}
			return 0.0;
		}

		/// Mark the designer as having changed if the safeload flag changes
		private void child4_CheckedChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}

		/// The verifyrequested event is capsulated and exists only behind the table grid item.
		///Could be a potential bug, but probably not.
		public event EventHandler VerifyRequested;

		/// Call the VerifyRequested function from encapsulated code local to table
		protected virtual void OnVerifyRequested()
		{
			EventArgs e = new EventArgs();
			if (VerifyRequested != null)
				VerifyRequested(this, e);
		}

		/// Call the VerifyRequested function local to this class
		private void child2_VerifyRequested(object sender, EventArgs e)
		{
			// Relays the function field's verify request outward with this item, not the field, as
			// sender.
			OnVerifyRequested();
		}

		/// Defines the behavior of the RightClick event
		private void child2_RightClick(object sender, EventArgs e)
		{
		}

		/// Defines the behavior of the ChildFields FunctionChanged event
		private void child2_FunctionChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}

		/// Defines the functionality of the ValueChanged event
		private void child3_ValueChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}

		/// The namechanged event is capsulated and exists only behind the table grid item.
		///Could be a potential bug, but probably not.
		public event NameChangeHandler NameChanged;

		/// Call the NameChanged function from encapsulated code local to table
		protected virtual void OnNameChanged(object sender, string oldname, string newname)
		{
			// The caller supplies the sender and both names; nothing is raised when no handler is
			// attached.
			if (NameChanged != null)
				NameChanged(sender, oldname, newname);
		}
	}
}
