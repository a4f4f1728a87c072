/*
 * Provides the per-channel max-hold block as a cell with no settings. Each algorithm gets a 24 by
 * 24 BasicDSP button that draws the bitmap named Max. PackData still calls SendData, but with an
 * empty parameter list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
// RALDAREN namespaces
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;

using WeldeLin ;

namespace SharcPubLib
{
	[StackingAttribute(StackingAttribute.StackDir.Vert)]
	[UISerializable()]
	[UIable()]
	[CellFriendlyName("MaxHold")]
	[Description("Max Value Hold")]
	[DisplayName("Holds the maximum sample value in a channel")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(MaxCell),"Icons.ValHold.ico")]
	[Serializable()]
	[Category("Basic DSP")]
	[RequiredAlgIntf(typeof(IChMaxHold))]
	public class ChMaxHoldCell : BaseCell
	{
		public ChMaxHoldCell() : base()
		{

		}

		public ChMaxHoldCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		public override void FinishDeserialize()
		{

		}



		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{
			BasicDSP button = new BasicDSP();
			button.Size = new System.Drawing.Size(24,24);
			// The name picks the image the button draws.
			button.BitmapName = "Max";
			return button;
		}
		public override void PackData(object sender, EventArgs args)
		{
			// The list stays empty because the block has no parameters, but SendData still runs
			// for the sender.
			ArrayList parray = new ArrayList();
			SendData(sender,parray);
		}

	}

	/// <summary>The contract ChMaxHoldCell asks of its algorithms (per-channel maximum hold).</summary>
	public interface IChMaxHold
	{
	}
}
