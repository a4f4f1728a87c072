/*
 * A grid row that reads and writes one parameter's settings through its child fields, addressed by
 * position: 0 holds the name, 1 the function field (formula, verified flag, status, code mode,
 * variables), 2 the number format, 3 the safe-load checkbox and 4 the group-leader checkbox. The
 * code text, comment, float flag and offset are kept in plain fields instead. The checkbox
 * handlers keep the two boxes consistent: clearing safe-load drops leadership, and taking
 * leadership forces safe-load. Evaluate runs a Calculate method from an assembly that was compiled
 * beforehand.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WeldeLin;
using WeldeLin.CustomGrid;
using System.Drawing.Drawing2D;
using System.CodeDom.Compiler;
using System.CodeDom;
using SharcPubLib;

namespace SharcDesigner
{
	public class NewParameterGridItem:MyDataGridItem
	{
		private bool isindirectaddress;
		private string code;
		private bool codemode;
		private string comment;
		private System.Collections.ArrayList variables;
		private bool isfloat;
		private int paramoffset;

		/// <summary>
		/// A row for one module parameter: its name (fixed), its formula, its number format
		/// ("float" or "integer.fraction"), and the safe-load and group-leader boxes.
		/// </summary>
		public NewParameterGridItem(Control owner, string name, string function, string format)
			: base(owner, name, 24)
		{
			variables = new ArrayList();
			TextField child1 = new TextField(this, 150, name, true);
			FunctionField child2 = new FunctionField(this, 150, function, false);
			child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
			child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
			child2.MouseDown += new MouseEventHandler(child2_MouseDown);
			child2.RightClick += new EventHandler(child2_RightClick);
			child2.AutoSize = true;
			FormatField child3 = new FormatField(this, 60, format, false);
			child3.ValueChanged += new EventHandler(child3_ValueChanged);
			CheckBoxField child4 = new CheckBoxField(this, 30, false, false);
			child4.CheckedChanged += new EventHandler(child4_CheckedChanged);
			CheckBoxField child5 = new CheckBoxField(this, 30, false, false);
			child5.CheckedChanged += new EventHandler(child5_CheckedChanged);
			this.ChildFields.Add(child1);
			this.ChildFields.Add(child2);
			this.ChildFields.Add(child3);
			this.ChildFields.Add(child4);
			this.ChildFields.Add(child5);
			this.Format = format;
		}


		// **** Public Properties ****
		public bool IsIndirectAddress
		{
			get {return isindirectaddress;}
			set {isindirectaddress=value;}
		}

		public string ParameterName
		{
			get {return ((TextField)this.ChildFields[0]).Text;}
			set {((TextField)this.ChildFields[0]).Text=value;}
		}

		public string Format
		{
			get {
				if (this.IsFloat)
				{
					return ((TextField)(this.ChildFields[2])).Text;
				}
				else
				{
					return ((FormatField)(this.ChildFields[2])).Format;
				}
			}
			// Setting "float" turns on float mode, writes that literal into field 2 and returns
			// before the fixed-point format is touched. Any other string goes to the format field
			// and clears float mode. The getter reads field 2 as plain text or as a format
			// depending on IsFloat, so the flag must agree with what field 2 holds.
			set {if (value=="float"){this.IsFloat=true;((TextField)this.ChildFields[2]).Text="float";return;} ((FormatField)this.ChildFields[2]).Format=value;this.IsFloat=false;}
		}

		public bool Verified
		{
			get {return ((FunctionField)this.ChildFields[1]).Verified;}
			set {((FunctionField)this.ChildFields[1]).Verified=value;}
		}

		public bool SLGroupLeader
		{
			get {return ((CheckBoxField)(this.ChildFields[4])).Checked;}
			set {((CheckBoxField)this.ChildFields[4]).Checked=value;}
		}

		public bool SLGroupMember
		{
			get {return !((CheckBoxField)this.ChildFields[4]).Enabled;}
			// A group member gets its leader box disabled and its safe-load box locked, and
			// clearing membership unlocks both. Neither state is stored: both are read back from
			// the boxes' Enabled flags.
			set {((CheckBoxField)this.ChildFields[4]).Enabled=!value;if (value){this.SLLocked=true;}else{this.SLLocked=false;}}
		}

		public bool SLLocked
		{
			get {return !((CheckBoxField)this.ChildFields[3]).Enabled;}
			set {((CheckBoxField)this.ChildFields[3]).Enabled=!value;}
		}

		public string Code
		{
			get {return code;}
			set {code=value;}
		}
		public bool CodeMode
		{
			get {return codemode;}
			// The flag is pushed to the function field so that the row and the field agree.
			set {codemode=value;((FunctionField)(this.ChildFields[1])).CodeMode=value;}
		}

		public string Function
		{
			get {return ((FunctionField)(this.ChildFields[1])).Function;}
			set {((FunctionField)(this.ChildFields[1])).Function=value;}
		}

		public int FormatInt
		{
			get {return ((FormatField)(this.ChildFields[2])).IntegerWidth;}
		}

		public int FormatFractional
		{
			get {return ((FormatField)(this.ChildFields[2])).FractionalWidth;}
		}

		public bool IsSafeLoad
		{
			get {return ((CheckBoxField)(this.ChildFields[3])).Checked;}
			set {((CheckBoxField)(this.ChildFields[3])).Checked=value;}
		}

		public string Comment
		{
			get{return comment;}
			set{comment=value;}
		}

		public System.Collections.ArrayList Variables
		{
			get{return variables;}
			// The same list instance is shared with the function field, not copied.
			set{variables=value;((FunctionField)this.ChildFields[1]).Variables=variables;}
		}

		public int Status
		{
			get {return ((FunctionField)(this.ChildFields[1])).Status;}
			set {((FunctionField)this.ChildFields[1]).Status=value;}
		}

		public bool IsFloat
		{
			get{return isfloat;}
			set{isfloat=value;}
		}

		public int ParamOffset
		{
			get{return paramoffset;}
			set{paramoffset=value;}
		}

		// ** Child Field Event Handlers **

		private void child2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void MenuItemClicked(object sender,EventArgs e)
		{
		}

		// ** Misc Functions **

		public double Evaluate(double[] values,CompilerResults cr,string comp_class)
		{
			// The call is made only when compilation produced an assembly without errors; a failed
			// compile gives 0.
			if (cr.Errors.Count==0 && cr.CompiledAssembly!=null)
			{
				Type t = cr.CompiledAssembly.GetType(comp_class);
				object o = cr.CompiledAssembly.CreateInstance(comp_class);
				// Each call creates a new instance and passes the whole array as the single
				// argument to Calculate; the boxed result is unboxed as a double.
				object r = t.InvokeMember("Calculate",System.Reflection.BindingFlags.InvokeMethod,null,o,new object[1]{values});
				return (double)r;
			}
			else
			{
				return 0;
			}
		}


		// ** Event Handers **

		private void child4_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnChangesMade();
			// A leader must be safe-loaded, so switching safe-load off also removes leadership.
			if (this.IsSafeLoad==false)
			{
				this.SLGroupLeader=false;
			}
		}

		public event System.EventHandler GroupingChanged;

		private void child5_CheckedChanged(object sender, System.EventArgs e)
		{
			// Listeners are notified before safe-load is forced on for a new leader.
			if (this.GroupingChanged!=null)
			{
				this.GroupingChanged(this,new EventArgs());
			}
			if (this.SLGroupLeader==true)
			{
				this.IsSafeLoad=true;
			}
		}

		public event System.EventHandler VerifyRequested;

		/// <summary>
		/// Raises VerifyRequested with this row as the sender; the function field's own request
		/// reaches it through child2_VerifyRequested.
		/// </summary>
		protected virtual void OnVerifyRequested()
		{
			System.EventArgs e=new EventArgs();
			if (this.VerifyRequested!=null)
			{
				this.VerifyRequested(this,e);
			}
		}

		private void child2_VerifyRequested(object sender, System.EventArgs e)
		{
			this.OnVerifyRequested();
		}

		private void child2_RightClick(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Formula edits mark the row as changed.
		/// </summary>
		private void child2_FunctionChanged(object sender, System.EventArgs e)
		{
			this.OnChangesMade();
		}

		private void child3_ValueChanged(object sender, System.EventArgs e)
		{
			this.OnChangesMade();
		}

		public event NameChangeHandler NameChanged;

		/// <summary>
		/// The given sender is passed through unchanged, so it need not be this row.
		/// </summary>
		protected virtual void OnNameChanged(object sender,string oldname,string newname)
		{
			if (this.NameChanged!=null)
			{
				this.NameChanged(sender,oldname,newname);
			}
		}




	}
}
