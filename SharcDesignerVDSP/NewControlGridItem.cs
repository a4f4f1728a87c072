/*
 * Represents a control row with a name, minimum, maximum, step and a live value control at fixed
 * child positions 0 to 4. Edits to the three limit fields are copied into the value control's
 * Minimum, Maximum and Increment so it stays bounded by them. Edits to the value raise
 * ValueChanged, and every edit also calls OnChangesMade.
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
	public class NewControlGridItem : 
		WeldeLin.CustomGrid.MyDataGridItem
	{
		/// Builds the name, minimum, maximum and step fields and the value control, in the order
		/// the properties read them.
		public NewControlGridItem(Control owner, string name, double minimum, double maximum, double step, double val)
			: base(owner, name, 24)
		{
			TextField child1 = new TextField(this, 100, name, false);
			NumericField child2 = new NumericField(this, 60, minimum, false);
			child2.ValueChanged += new EventHandler(child2_ValueChanged);
			NumericField child3 = new NumericField(this, 60, maximum, false);
			child3.ValueChanged += new EventHandler(child3_ValueChanged);
			NumericField child4 = new NumericField(this, 60, step, false);
			child4.ValueChanged += new EventHandler(child4_ValueChanged);
			NumericControlField child5 = new NumericControlField(this, 100, val, minimum, maximum, step);
			child5.ValueChanged += new EventHandler(child5_ValueChanged);
			child5.AutoSize = true;

			ChildFields.Add(child1);
			ChildFields.Add(child2);
			ChildFields.Add(child3);
			ChildFields.Add(child4);
			ChildFields.Add(child5);
		}

		/// Public interface to the first childfield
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
		/// Public interface to the minimum value
		public double Minimum
		{
			get
			{
				return ((NumericField)ChildFields[1]).Value;
			}
			set
			{
				((NumericField)ChildFields[1]).Value=value;
			}
		}
		/// Public interface to the maximum value
		public double Maximum
		{
			get
			{
				return ((NumericField)ChildFields[2]).Value;
			}
			set
			{
				((NumericField)ChildFields[2]).Value=value;
			}
		}
		/// Public intefrace to the increment value
		public double Step
		{
			get
			{
				return ((NumericField)ChildFields[3]).Value;
			}
			set
			{
				((NumericField)ChildFields[3]).Value=value;
			}
		}
		/// Public interface to the value test
		public double Value
		{
			get
			{
				// Reads from the value control at index 4, not from a NumericField.
				return ((NumericControlField)ChildFields[4]).Value;
			}
			set
			{
				((NumericControlField)ChildFields[4]).Value=value;
			}
		}
		/// Defines the functionality of the valuechanged event
		private void child5_ValueChanged(object sender, EventArgs e)
		{
			// Listeners are told of the new value before the designer is marked changed.
			OnValueChanged();
			OnChangesMade();
		}
		/// Defines the functionality of the minimum field valuechanged event
		private void child2_ValueChanged(object sender, EventArgs e)
		{
			((NumericControlField)ChildFields[4]).Minimum=((NumericField)sender).Value;
			// Runs after the new minimum is copied into the value control, so the designer is
			// marked changed with both in step.
			OnChangesMade();
		}
		/// Defines the functionality of the maximum field valuechanged event
		private void child3_ValueChanged(object sender, EventArgs e)
		{
			((NumericControlField)ChildFields[4]).Maximum=((NumericField)sender).Value;
			// Same pattern as the minimum: copy into the control's Maximum, then mark the change.
			OnChangesMade();
		}
		/// Defines the functionality of the increment valuechanged event
		private void child4_ValueChanged(object sender, EventArgs e)
		{
			((NumericControlField)ChildFields[4]).Increment=((NumericField)sender).Value;
			// The step entry becomes the control's Increment before the change is recorded.
			OnChangesMade();
		}

		/// The valuechange event is capsulated and exists only behind the control grid item.
		///Could be a potential bug, but probably not.
		public event EventHandler ValueChanged;
		/// The OnValueChanged function is capsulated and exists only behind the control grid item.
		///Could be a potential bug, but probably not.
		protected virtual void OnValueChanged()
		{
			// Raised only from child5_ValueChanged, with this item as sender.
			EventArgs e = new EventArgs();
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

	}
}
