/*
 * Defines a switch cell that selects one of several multichannel signal paths, with one radio
 * button per path. Each time a button becomes checked, PackData sends a one-hot gain list to the
 * algorithm. The chosen index is saved as StateNum, read back in the deserialization constructor
 * and applied in FinishDeserialize once the buttons exist.
 */
using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.Logging;
using Analog.BaseLib.Algorithm;
using Cell = Analog.BaseLib.Cell;

using System.Collections;
using System.Drawing;

namespace SharcPubLib
{
	[Serializable()]
	[System.ComponentModel.DisplayName ("Allows selecting between a variable number of twelve Signal Paths\nand route them into an twelve channel output.\n")]
	[Cell.CellFriendlyName ("Nx12-")]
	[System.ComponentModel.Category ("Muxes/Demuxes")]
	[System.ComponentModel.Description ("Multi CH Switch Nx12")]
	[System.Drawing.ToolboxBitmap (typeof(Mux12), "Icons.StereoSwitch.ico")]
	[Cell.RequiredAlgIntf (typeof(IMux12))]
	[UIable()]
	[Cell.Stacking( Cell.StackingAttribute.StackDir.VertAndHoriz )]
	public class Mux12 : BaseCell
	{
		/// <summary>
		/// Buffer reused for every send and cleared first.
		/// </summary>
		private ArrayList dataarr;
		/// <summary>
		/// Saved button index, held until FinishDeserialize can apply it.
		/// </summary>
		private int check;


		public Mux12() : base()
		{
			dataarr = new ArrayList ();
		}

		public Mux12( System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context ):base(info, context )
		{
			dataarr = new ArrayList ();
			try
			{
				check = (int) info.GetValue ("StateNum", typeof (System.Int32));
			}
			catch
			{

			}
		}



		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			int i = 0;
			// Stops at the first checked button; if none is checked, i ends at the last index, and
			// with no buttons it stays 0.
			foreach (RadioButton rb in controlarr)
			{
				i = controlarr.IndexOf (rb);
				if (rb.Checked)
					break;
			}
			info.AddValue ("StateNum", i);
		}

		public override void FinishDeserialize()
		{
			try 
			{
				// An index outside controlarr throws and is ignored, so the default selection
				// remains.
				RadioButton rb = (RadioButton) controlarr[check];
				rb.Checked = true;
			}
			catch
			{
			}

		}

		public override System.Windows.Forms.Control CreateAlgCtrl (int a)
		{

			RadioButton button = new RadioButton ();
			if (a == 0)
				button.Checked = true;
			button.Size = new Size (15, 65);
			button.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			button.CheckedChanged += new EventHandler (this.PackData);
			button.CheckedChanged += this.DefineUI(a , "BandWidth", button , "Checked", button.Checked);
	

			return button;
		}

		public override void PackData(object sender, System.EventArgs evt)
		{			
			RadioButton cb = (RadioButton) sender;
				
			// Switching fires CheckedChanged on both the old and the new button, so acting only on
			// the checked one sends once per switch. Example: with three paths and the second
			// checked, the list is 0, 1, 0.
			if (cb.Checked)
			{
				dataarr.Clear ();
				for (int i = 0; i < controlarr.Count; i ++)
				{
					RadioButton t = (RadioButton) controlarr [i];
					if (t.Checked == true)
					{
						dataarr.Add (1d);
					}
					else
					{
						dataarr.Add  (0d);
					}

				}
				SendData (sender, dataarr);
			}
		}
	}

	/// <summary>The algorithms the 12-channel switch cell takes.</summary>
	public interface IMux12
	{
	}
}
