/*
 * Builds a variable row with an editable name and a numeric value, and turns edits into item
 * events. A mouse down on the name records the current name so that the following text change can
 * report the old and new names through NameChanged. Value edits raise ValueChanged. Both paths
 * then call OnChangesMade on the base item.
 */
using System;
using System.Windows.Forms;
using Northwoods.Go;
using System.Xml.Serialization;
using WeldeLin.CustomGrid;

namespace SharcDesignerVDSP
{
	/// Defines a subclass of the basic data grid item
	/// Defines the subclass DesignerDataGridItem that suits the Sharc programmer.  Provides
	/// a custom delegate for every child member of the item.
	public class NewVariableGridItem :
		WeldeLin.CustomGrid.MyDataGridItem
	{
		/// Public accessor for the first childfield text
		public string ParameterName
		{
			get
			{
				return ((TextField)ChildFields[0]).Text;
			}
		}

		/// Defines the runtime control flag
		public bool RuntimeControl
		{
			get
			{
				// Always true; the setter discards whatever is assigned.
				return true;
			}
			set
			{
			}
		}

		/// Temp name string storage
		private string tempText;

		/// Public accessor for the value child field
		public double Value
		{
			get
			{
				return ((NumericField)ChildFields[1]).Value;
			}
		}

		/// Constructor
		public NewVariableGridItem(Control owner, string name, double val) : base(owner, name, DataTypeImageFactory.DataTypes.Variable)
		{

			// Children must be added in this order because ParameterName reads index 0 and Value
			// reads index 1.
			TextField child1 = new TextField(this, 100, name, false);
			child1.MouseDown +=new MouseEventHandler(child1_MouseDown);
			child1.TextChanged +=new EventHandler(child1_TextChanged);
			child1.AutoSize=true;

			NumericField child2 = new NumericField(this, 100, val, false);
			child2.ValueChanged +=new EventHandler(child2_ValueChanged);

			ChildFields.Add(child1);
			ChildFields.Add(child2);
		}


		/// Save the text in the event that it has changed
		private void child1_MouseDown(object sender, MouseEventArgs e)
		{
			// Captures the name before editing; if the text changes with no earlier mouse down,
			// the old name passed on is null, and later edits without a click reuse the last
			// captured name.
			tempText=ParameterName;
		}

		/// The valuechanged event is capsulated and exists only behind the variable grid item.
		///Could be a potential bug, but probably not.
		public event EventHandler ValueChanged;

		/// Call the ValueChanged function from encapsulated code local to variable
		protected virtual void OnValueChanged()
		{
			// Handlers receive this item as sender and new empty event arguments.
			EventArgs e = new EventArgs();
			if (ValueChanged != null)
				ValueChanged(this, e);
		}


		/// The namechanged event is capsulated and exists only behind the variable grid item.
		///Could be a potential bug, but probably not.
		public event NameChangeHandler NameChanged;

		/// Call the NameChanged function from encapsulated code local to variable
		protected virtual void OnNameChanged(object sender, string oldname, string newname)
		{
			if (NameChanged != null)
				NameChanged(sender, oldname, newname);
		}

		/// The verifyrequested event is capsulated and exists only behind the variable grid item.
		///Could be a potential bug, but probably not.
		public event EventHandler VerifyRequested;

		/// Call the VerifyRequested function from encapsulated code local to variable
		protected virtual void OnVerifyRequested()
		{
			EventArgs e = new EventArgs();
			if (VerifyRequested != null)
				VerifyRequested(this, e);
		}
		/// Defines the functionality of the ValueChanged event
		private void child2_ValueChanged(object sender, EventArgs e)
		{
			// ValueChanged listeners are told first, then the designer is marked as changed.
			OnValueChanged();
			OnChangesMade();
		}

		/// Defines the functionality of the NameChanged event
		private void child1_TextChanged(object sender, EventArgs e)
		{
			// Reports tempText as the old name and the field's current text as the new name.
			OnNameChanged(this, tempText, ((TextField)sender).Text);
			OnChangesMade();
		}
	}
}
