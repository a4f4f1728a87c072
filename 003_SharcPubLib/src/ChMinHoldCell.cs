/*
 * Provides the per-channel min-hold block as a cell with no settings. Each algorithm gets a 24 by
 * 24 BasicDSP button that draws the bitmap named Min. PackData still calls SendData, but with an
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
using Analog.ObjModel;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;

using Ctrls = Analog.Controls;
using RALDARENCtrls = Analog.Controls.Ctrls;
using WeldeLin ;

namespace SharcPubLib
{
	[StackingAttribute(StackingAttribute.StackDir.Vert)]
	[UISerializable()]
	[UIable()]
	[CellFriendlyName("MinHold")]
	[Description("Min Value Hold")]
	[DisplayName("Holds the minimum sample value in a channel")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(MaxCell),"Icons.ValHold.ico")]
	[Serializable()]
	[Category("Basic DSP")]
	[RequiredAlgIntf(typeof(IChMinHold))]
	public class ChMinHoldCell : BaseCell
	{
		public ChMinHoldCell() : base()
		{

		}

		public ChMinHoldCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		public override void FinishDeserialize()
		{

		}



		public override Control CreateAlgCtrl(int algId)
		{
			BasicDSP button = new BasicDSP();
			button.Size = new System.Drawing.Size(24,24);
			// The name picks the image the button draws.
			button.BitmapName = "Min";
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
}
