/*
 * Represents one single-parameter row in the design grid, kept as child fields in this order: 0
 * name, 1 formula, 2 format, 3 safe-load box and 4 group-leader box. Name, formula, format and
 * check states live in those child fields. Code, comment, offset, and the float and
 * indirect-address flags are plain values stored on the row. The check-box handlers keep the two
 * boxes consistent: clearing safe-load clears leadership, and making a row leader turns safe-load
 * on. Formula verify requests and edits are passed up as VerifyRequested and OnChangesMade, and
 * Evaluate runs a compiled formula class.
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
	public class NewParameterGridItem : MyDataGridItem
	{
		#region private vars
		private bool isindirectaddress;
		private string code;
		private bool codemode;
		private string comment;
		private ArrayList variables;
		private bool isfloat;
		private int paramoffset;
		#endregion

		/// <summary>
		/// Builds the five child fields in the order the properties read them; a format of
		/// "float" puts a text field in slot 2, any other format a format field.
		/// </summary>
		public NewParameterGridItem(Control owner, string name, string function, string format)
			: base(owner, name, 24)
		{
			variables = new ArrayList();
			isfloat = (format == "float");
			TextField child1 = new TextField(this, 150, name, true);
			FunctionField child2 = new FunctionField(this, 100, function, false);
			child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
			child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
			child2.AutoSize = true;
			Field child3;
			if (isfloat)
				child3 = new TextField(this, 60, format, true);
			else
			{
				child3 = new FormatField(this, 60, format, false);
				((FormatField)child3).ValueChanged += new EventHandler(child3_ValueChanged);
			}
			CheckBoxField child4 = new CheckBoxField(this, 40, false, false);
			child4.CheckedChanged += new EventHandler(child4_CheckedChanged);
			CheckBoxField child5 = new CheckBoxField(this, 40, false, false);
			child5.CheckedChanged += new EventHandler(child5_CheckedChanged);

			base.ChildFields.Add(child1);
			base.ChildFields.Add(child2);
			base.ChildFields.Add(child3);
			base.ChildFields.Add(child4);
			base.ChildFields.Add(child5);
		}

		public bool IsIndirectAddress
		{
			get
			{
				return isindirectaddress;
			}
			set
			{
				isindirectaddress = value;
			}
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

		/// <summary>
		/// Child field 2 is read as a text field when IsFloat is set and as a format field
		/// otherwise, so IsFloat must agree with what that slot holds.
		/// </summary>
		public string Format
		{
			get
			{
				if (IsFloat)
				{
					return ((TextField)base.ChildFields[2]).Text;
				}
				else return ((FormatField)base.ChildFields[2]).Format;				
			}
			set 
			{
				// Only the exact string "float" marks a floating-point parameter; any other string
				// goes to the format field and clears IsFloat.
				if (value == "float")
				{
					IsFloat = true;
					((TextField)base.ChildFields[2]).Text = "float";
				}
				else
				{
					((FormatField)base.ChildFields[2]).Format = value;
					IsFloat = false;
				}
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

		public bool SLGroupLeader
		{
			get
			{
				return ((CheckBoxField)base.ChildFields[4]).Checked; 
			}
			set
			{
				((CheckBoxField)base.ChildFields[4]).Checked = value;
			}
		}


		/// <summary>
		/// A group member cannot lead, so its leader box is disabled; joining the group also locks
		/// the safe-load box, and leaving unlocks it. The getter infers membership from the
		/// disabled leader box alone.
		/// </summary>
		public bool SLGroupMember
		{
			get
			{
				return !((CheckBoxField)base.ChildFields[4]).Enabled;
			}
			set
			{
				((CheckBoxField)base.ChildFields[4]).Enabled = !value;
				if (value)
				{
					SLLocked = true;
				}
				else
				{
					SLLocked = false;
				}
			}
		}

		/// <summary>
		/// Locking is expressed only as the safe-load box being disabled; its checked state is left
		/// as it is.
		/// </summary>
		public bool SLLocked
		{
			get
			{
				return !((CheckBoxField)base.ChildFields[3]).Enabled;
			}
			set
			{
				((CheckBoxField)base.ChildFields[3]).Enabled = !value;
			}
		}

		public string Code
		{
			get
			{
				return code;
			}
			set
			{
				code = value;
			}
		}

		/// <summary>
		/// The mode is stored here and also copied to the formula cell.
		/// </summary>
		public bool CodeMode
		{
			get
			{
				return codemode;
			}
			set
			{
				codemode = value;
				((FunctionField)base.ChildFields[1]).CodeMode = value;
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
		/// Both width getters read child field 2 as a format field, so they apply to non-float
		/// parameters.
		/// </summary>
		public int FormatInt
		{
			get
			{
				return ((FormatField)base.ChildFields[2]).IntegerWidth;
			}
		}

		public int FormatFractional
		{
			get
			{
				return ((FormatField)base.ChildFields[2]).FractionalWidth;
			}
		}

		public bool IsSafeLoad
		{
			get
			{
				return ((CheckBoxField)base.ChildFields[3]).Checked;
			}
			set
			{
				((CheckBoxField)base.ChildFields[3]).Checked = value;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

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

		public bool IsFloat
		{
			get
			{
				return isfloat;
			}
			set
			{
				isfloat = value;
			}
		}
		public int ParamOffset
		{
			get
			{
				return paramoffset;
			}
			set
			{
				paramoffset = value;
			}
		
		}
		#region event handlers


		private void child2_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void MenuItemClicked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Returns 0 when compilation failed or gave no assembly. Otherwise it returns the result
		/// of eval on a new comp_class instance, called with the whole values array, and that
		/// result must be a double.
		/// </summary>
		public double Evaluate(double [] values, CompilerResults cr, string comp_class)
		{
            if (cr.Errors.Count == 0 && cr.CompiledAssembly != null)
			{
				Type type = cr.CompiledAssembly.GetType(comp_class);
				object o = cr.CompiledAssembly.CreateInstance(comp_class);
				object [] arglist = new object[] {values};
				object ret = type.InvokeMember("eval",
					BindingFlags.InvokeMethod, null, o,
					arglist);
				return (double)ret; 
			}
			return 0;
		}

		/// <summary>
		/// Clearing safe-load also drops group leadership, since a leader must be safe-load.
		/// OnChangesMade runs first, before leadership is cleared.
		/// </summary>
		private void child4_CheckedChanged(object sender, EventArgs e)
		{
			OnChangesMade();
			if (!IsSafeLoad)
				SLGroupLeader = false;
		}
		public event EventHandler GroupingChanged;

		/// <summary>
		/// Listeners hear of the grouping change before a new leader is forced to safe-load.
		/// </summary>
		private void child5_CheckedChanged(object sender, EventArgs e)
		{
			if (GroupingChanged != null)
				GroupingChanged(this, new EventArgs());
			if (SLGroupLeader)
				IsSafeLoad = true;
		}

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

		private void child2_RightClick(object sender, EventArgs e)
		{
		}

		private void child2_FunctionChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}

		private void child3_ValueChanged(object sender, EventArgs e)
		{
			OnChangesMade();
		}

		/// <summary>
		/// Raised through OnNameChanged with the old and new names.
		/// </summary>
		public event NameChangeHandler NameChanged;

		protected virtual void OnNameChanged(object sender, string oldname, string newname)
		{
			if (NameChanged != null)
			{
				NameChanged(sender, oldname, newname);
			}
		}

		#endregion
	}
}
