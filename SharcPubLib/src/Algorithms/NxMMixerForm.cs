/*
 * The settings window of the NxM mixer cell: NxMMixerCell fills it with a table of one gain
 * control per input and output pair and shows it beside the cell. The window grows with the
 * table.
 */
using System.Windows.Forms;

namespace SharcPubLib
{
	public class NxMMixerForm : Form
	{
		public NxMMixerForm()
		{
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
		}
	}
}
