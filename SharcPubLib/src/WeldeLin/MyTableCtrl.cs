/*
 * Holds a table of doubles behind a button that toggles an editor window: one click opens a
 * TableEditorRMS on the current array, and the next click saves and closes it. Edits return
 * through editor_TableChanged, which adopts the editor's array and resizes it according to
 * ModifySize. ChangeNumberOfValues is the single resize path behind NumValues and FixedSize, and
 * it raises both change events only when the length differs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using WeldeLin.Compressor;

namespace WeldeLin
{
	/// <summary>
	/// Summary description for MyTableCtrl.
	/// </summary>
	public class MyTableCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button Graph;
		private WeldeLin.Compressor.TableEditorRMS editor;
		private double[] values;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int _numValues;
		private bool _modifySize;

		public MyTableCtrl()
		{
			//
			// Required for Windows Form Designer support
			//
			_numValues = 33;
			InitializeComponent();
			// The table starts as one leading 1.0 followed by zeros, for example 33 points: 1.0,
			// 0.0, …, 0.0.
			values = new double[_numValues];
			for(int count = 0; count < _numValues; count++)
			{
				if(count == 0)
				{
					values[count] = 1.0;
				}
				else
				{
					values[count] = 0.0;
				}
			}
		}

		public MyTableCtrl(int numberofpoints)
		{
			//
			// Required for Windows Form Designer support
			//
			_numValues = 33;
			InitializeComponent();
			_numValues = numberofpoints;
			values = new double[numberofpoints];
			for(int count = 0; count < numberofpoints; count++)
			{
				if(count == 0)
				{
					values[count] = 1.0;
				}else
				{
					values[count] = 0.0;
				}
			}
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

		private void InitializeComponent()
		{
			this.Graph = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Graph
			// 
			this.Graph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Graph.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Graph.Font = new System.Drawing.Font(StringTable.Get(41434), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Graph.Location = new System.Drawing.Point(0, 0);
			this.Graph.Name = StringTable.Get(42706);
			this.Graph.Size = new System.Drawing.Size(60, 25);
			this.Graph.TabIndex = 7;
			this.Graph.Text = StringTable.Get(42720);
			this.Graph.Click += new System.EventHandler(this.Graph_Click);
			// 
			// MyTableCtrl
			// 
			this.Controls.Add(this.Graph);
			this.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.Name = StringTable.Get(42734);
			this.Size = new System.Drawing.Size(60, 25);
			this.ResumeLayout(false);
		}
		#endregion
		public event EventHandler CurveChanged;

		protected virtual void OnCurveChanged()
		{
			EventArgs e = new EventArgs();

			if (CurveChanged != null)
				CurveChanged(this, e);
		}

		public event EventHandler NumberOfPointsChanged;
		protected virtual void OnNumberOfPointsChanged()
		{
			EventArgs e = new EventArgs();

			if (NumberOfPointsChanged != null)
				NumberOfPointsChanged(this, e);
		}

		public double[] Values 
		{
			get
			{
				return values;
			}
			set
			{
				// The caller's array is kept by reference, so later writes to it change this
				// table; the count follows its length without raising any event.
				values = value;
				_numValues = values.Length;
			}
		}

		public int FixedSize
		{
			set
			{
				ChangeNumberOfValues(value);
			}
		}

		public bool ModifySize
		{
			set
			{
				_modifySize = value;
			}
			get
			{
				return _modifySize;
			}
		}

		public int NumValues
		{
			set
			{
				ChangeNumberOfValues(value);
			}
			get
			{
				return _numValues;
			}
		}

		public string ButtonText
		{
			get
			{
				return Graph.Text;
			}
			set
			{
				Graph.Text = value;
			}
		}

		private void Graph_Click(object sender, System.EventArgs e)
		{
			if (editor == null)
			{
				editor = new TableEditorRMS(values, this);
				editor.TableChanged += new TableEditorRMS.TableChangeHandler(editor_TableChanged);
				// Converting (2,2) and subtracting 2 gives the button's top-left in screen
				// coordinates, and adding Graph.Height places the editor just below the button.
				Point pt = Graph.PointToScreen(new Point(2, 2));
				editor.Location = new Point(pt.X - 2, pt.Y - 2 + Graph.Height);
				editor.Closing += new System.ComponentModel.CancelEventHandler(editor_Closing);
				editor.Closed += new EventHandler(editor_Closed);
				editor.TopMost = false;
				System.Windows.Forms.FormCollection c = Application.OpenForms;
				foreach(Form frm in c)
				{
					// The first open form with this name becomes the owner and the search stops;
					// with no match the editor has no owner.
					if(frm.Name == StringTable.Get(42760))
					{
						editor.Owner = frm;
						break;
					}
				}
				editor.Show();
			}
			else
			{
				try
				{
					// Closing raises Closed, which clears the field so the next click opens a new
					// editor; any exception here is swallowed.
					editor.SaveValues();
					editor.Close();
				}catch{}
			}
		}

		public void CloseEditor()
		{
			if(editor != null)
			{
				editor.SaveValues();
				editor.Close();
				editor = null;
			}
		}

		private Point clickpoint; 

		private void Graph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			clickpoint = new Point(e.X, e.Y);
		}


		private void editor_Closed(object sender, EventArgs e)
		{
			editor = null;
		}

		private void editor_TableChanged(object sender, double[] vals, int numValues)
		{
			values = vals;
			// With ModifySize off, resizing to the old _numValues forces the editor's array back
			// to the control's count: an editor returning 40 points when 33 are held is cut to 33.
			if(_modifySize)
			{
				NumValues = numValues;
			}
			else
			{
				NumValues = _numValues;
			}
			// When ChangeNumberOfValues actually resized, it has already raised CurveChanged, so
			// subscribers see it twice.
			OnCurveChanged();
		}

		private void editor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			editor.SaveValues();
		}

		public void ChangeNumberOfValues(int number)
		{
			// Existing values are copied into a fresh array of the new size: shrinking from 33 to
			// 5 keeps the first five, and growing from 5 to 8 appends three zeros.
			if (number != values.Length)
			{
				double[] oldvals = new double[values.Length];
				for(int count = 0; count < values.Length; count++)
				{
					oldvals[count] = values[count];
				}
				values = new double[number];
				for(int count = 0; count < number; count++)
				{
					values[count] = 0.0;
				}
				for(int count = 0; count < Math.Min(values.Length, oldvals.Length); count++)
				{
					values[count] = oldvals[count];
				}
				OnCurveChanged();
				OnNumberOfPointsChanged();
			}
			// Set even when the length already matched, so the count always follows the last
			// request.
			_numValues = number;
		}
	}
}
