/*
 * The control of a sample-select cell (BlockSampleSelect): a combo box listing the sample numbers
 * 0 to MaxSampleValue - 1 of a block. DropDown is raised when the list opens (the cell refills it
 * from the algorithm's block size) and SampleChanged when the user picks a sample.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SharcPubLib
{
	public class SampleSelection : UserControl
	{
		public ComboBox ComboBox = new ComboBox();
		public event EventHandler DropDown;
		public event EventHandler SampleChanged;

		public SampleSelection()
		{
			ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBox.Width = 60;
			ComboBox.DropDown += (s, e) => DropDown?.Invoke(this, e);
			ComboBox.SelectionChangeCommitted += (s, e) => SampleChanged?.Invoke(this, e);
			Controls.Add(ComboBox);
			Size = new Size(64, 24);
		}

		/// <summary>The number of samples to choose from: the list holds 0 to MaxSampleValue - 1.</summary>
		public int MaxSampleValue
		{
			get { return ComboBox.Items.Count; }
			set
			{
				ComboBox.Items.Clear();
				for (int i = 0; i < value; i++)
					ComboBox.Items.Add(i);
			}
		}
	}
}
