/*
 * Represents a multi-point table row: a title cell, a format cell and a cell showing the point
 * count, with the table values kept as an array on the row. A button press toggles a TableEditor
 * window: the first press opens it under the row, and the next saves and closes it. The editor's
 * change event replaces the array, and its close event clears the editor reference. Safe-load does
 * not apply to these rows, so IsSafeLoad always returns false and ignores writes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeldeLin;
using WeldeLin.CustomGrid;

namespace SharcDesignerVDSP
{
	public class NewMultiParameterGridItem : MyDataGridItem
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
		/// Builds the title, the button that opens the table editor, the format and the point
		/// count, in the order the properties read them.
		/// </summary>
		public NewMultiParameterGridItem(Control owner, string name, string title, double[] values, string format)
			: base(owner, name, 24)
		{
			parametername = name;
			this.title = title ?? name;
			tablevalues = values;
			numberofpoints = values.Length;
			isfloat = (format == "float");
			TextField child1 = new TextField(this, 150, this.title, true);
			ButtonField child2 = new ButtonField(this, 60, "Table");
			child2.ButtonPressed += new EventHandler(child2_ButtonPressed);
			Field child3;
			if (isfloat)
				child3 = new TextField(this, 60, format, true);
			else
				child3 = new FormatField(this, 60, format, false);
			TextField child4 = new TextField(this, 80, values.Length.ToString() + " point", true);
			child4.AutoSize = true;

			base.ChildFields.Add(child1);
			base.ChildFields.Add(child2);
			base.ChildFields.Add(child3);
			base.ChildFields.Add(child4);
		}

		#region properties

		/// <summary>
		/// Kept apart from the title shown in cell 0; the editor's caption uses this name.
		/// </summary>
		public string ParameterName
		{
			get
			{
				return parametername;
			}
			set
			{
				parametername = value;
			}
		}
		public string TitleText
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
				((TextField)base.ChildFields[0]).Text = value;
			}
		}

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

		public int FormatInt
		{
			get
			{
				return ((FormatField)base.ChildFields[2]).IntegerWidth;
			}
		}

		public bool IsSafeLoad
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public int FormatFractional
		{
			get
			{
				return ((FormatField)base.ChildFields[2]).FractionalWidth;
			}
		}

		/// <summary>
		/// Only the count and its "N point" label change; the value array is not resized.
		/// </summary>
		public int NumberOfPoints
		{
			get
			{
				return numberofpoints;
			}
			set
			{
				numberofpoints = value;
				((TextField)base.ChildFields[3]).Text = value.ToString() + " point";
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
		
		/// <summary>
		/// The label follows the array length, so a 64-value array shows "64 point"; the
		/// numberofpoints field is not updated.
		/// </summary>
		public double[] TableValues
		{
			get
			{
				return tablevalues;
			}
			set
			{
				tablevalues = value;
				((TextField)base.ChildFields[3]).Text = value.Length.ToString() + " point";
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
		#endregion
		#region event handlers

		private void child2_ButtonPressed(object sender, EventArgs e)
		{
			// tedit is null only while no editor is open, which makes this handler a toggle.
			if (tedit == null)
			{
				tedit = new TableEditor(base.ParentControl, tablevalues);
				tedit.TableChanged += new TableEditor.TableChangeHandler(tedit_TableChanged);
				// Converts the row's position to screen coordinates and moves it down by the row
				// height, so the window opens just below the row.
				Point location = base.ParentControl.PointToScreen(actuallocation);
				tedit.Location = new Point(location.X, location.Y + size.Height);
				tedit.Closed += new EventHandler(tedit_Closed);
				tedit.Text = tedit.Text + " - " + this.ParameterName;
				tedit.Show();
			}
			else
			{
				// Values are saved before the window closes; any exception from either step is
				// ignored.
				try
				{
					tedit.SaveValues();
					tedit.Close();
				}
				catch {}
			}
		}

		private void tedit_TableChanged(object sender, double[] values)
		{
			// The editor's array replaces the row's own, but the point-count label is not
			// refreshed here.
			tablevalues = values;
			this.OnChangesMade();
		}

		private void tedit_Closed(object sender, EventArgs e)
		{
			// Clearing the reference lets the next button press open a fresh editor.
			tedit = null;
		}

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
