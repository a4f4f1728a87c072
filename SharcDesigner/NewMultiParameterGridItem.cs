/*
 * A grid row for a table parameter: the name is kept in a field, the title is in field 0, the
 * format is in field 2, and field 3 shows the number of values. Safe-load never applies to it.
 * Pressing the button toggles a TableEditor pop-up. With no editor open, the press opens one just
 * below the row; with an editor open, it saves and closes it. Table edits return through
 * TableChanged, and closing the editor clears the reference so that the next press opens a new
 * one.
 */
using System;
using System.Windows.Forms;
using WeldeLin;
using WeldeLin.CustomGrid;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SharcDesigner
{
	public class NewMultiParameterGridItem:MyDataGridItem
	{
		private string parametername;
		private string title;
		private int numberofpoints;
		private string comment;
		private double[] tablevalues;
		private bool isfloat;
		private int paramoffset;
		private TableEditor tedit;

		/// <summary>
		/// A row for a table of values: its title, an Edit button that opens the table editor,
		/// its format and the number of values.
		/// </summary>
		public NewMultiParameterGridItem(Control owner, string name, string title, string format, double[] values)
			: base(owner, name, 24)
		{
			parametername = name;
			TextField child1 = new TextField(this, 150, title, true);
			ButtonField child2 = new ButtonField(this, 60, "Edit");
			child2.ButtonPressed += new System.EventHandler(child2_ButtonPressed);
			FormatField child3 = new FormatField(this, 60, format, false);
			TextField child4 = new TextField(this, 100, "", true);
			child4.AutoSize = true;
			this.ChildFields.Add(child1);
			this.ChildFields.Add(child2);
			this.ChildFields.Add(child3);
			this.ChildFields.Add(child4);
			this.TitleText = title;
			this.Format = format;
			this.TableValues = values;
		}

		// **** Public Properties ****

		public string ParameterName
		{
			get {return parametername;}
			set {parametername=value;}
		}


		public string TitleText	
		{
			get {return title;}
			set {this.title=value;((TextField)this.ChildFields[0]).Text=value;}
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
			// Works like the single-parameter format: "float" stores the literal text, and any
			// other value sets the fixed-point format and clears float mode.
			set {if (value=="float"){this.IsFloat=true;((TextField)this.ChildFields[2]).Text="float";return;} ((FormatField)this.ChildFields[2]).Format=value;this.IsFloat=false;}
		}

		public int FormatInt
		{
			get {return ((FormatField)(this.ChildFields[2])).IntegerWidth;}
		}

		public bool IsSafeLoad
		{
			// Always reports false, and the setter discards its value.
			get{return false;}
			set{}
		}

		public int FormatFractional
		{
			get {return ((FormatField)(this.ChildFields[2])).FractionalWidth;}
		}

		public int NumberOfPoints
		{
			get {return numberofpoints;}
			// NumberOfPoints and TableValues both write the text of field 3, so the last one set
			// wins; for example, 16 shows "16 Values".
			set {numberofpoints=value;((TextField)this.ChildFields[3]).Text=value.ToString()+" Values";}
		}

		public string Comment
		{
			get{return comment;}
			set{comment=value;}
		}

		public double[] TableValues
		{
			get{return tablevalues;}
			set{tablevalues=value;((TextField)this.ChildFields[3]).Text=value.Length.ToString()+" Values";}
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

		private void child2_ButtonPressed(object sender, System.EventArgs e)
		{
			// Presses are ignored unless the global object state is Ready.
			if (SharcDesigner.Flags.ObjectState==SharcDesigner.Flags.ObjectStates.Ready)
			{
				if (this.tedit==null)
				{
					this.tedit=new TableEditor(this.ParentControl,tablevalues);
					tedit.TableChanged+=new TableEditor.TableChangeHandler(tedit_TableChanged);
					// The row's position is converted to screen coordinates, and the editor is
					// placed directly under the row by adding the row's height to Y.
					System.Drawing.Point loc=this.ParentControl.PointToScreen(this.actuallocation);
					this.tedit.Location=new Point(loc.X,loc.Y+this.size.Height);
					this.tedit.Closed+=new EventHandler(tedit_Closed);
					this.tedit.Text=this.tedit.Text+" - "+this.ParameterName;
					this.tedit.Show();
				}
				else
				{
					try
					{
						// Saves the editor's values and then closes it; any exception from either
						// call is swallowed.
						this.tedit.SaveValues();
						this.tedit.Close();
					}
					catch{}
				}
			}
		}


		// ** Event Handers **

		private void tedit_TableChanged(object sender, double[] values)
		{
			// The editor's array replaces the stored one by direct assignment, so the count text
			// in field 3 is not refreshed here.
			this.tablevalues=values;
			this.OnChangesMade();
		}

		private void tedit_Closed(object sender, System.EventArgs e)
		{
			// Clearing the reference lets the next button press create a new editor.
			this.tedit=null;
		}

		public event NameChangeHandler NameChanged;

		protected virtual void OnNameChanged(object sender,string oldname,string newname)
		{
			if (this.NameChanged!=null)
			{
				this.NameChanged(sender,oldname,newname);
			}
		}




	}
}
