/*
 * Provides the inverse square root block, which has no settings. Its only control is a 24 by 24
 * picture loaded from a GIF embedded in this assembly. Nothing is serialized, FinishDeserialize
 * has nothing to restore, and PackData sends nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.IO;
using System.Reflection;

// RALDAREN namespaces
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;


namespace SharcPubLib
{
	[StackingAttribute(StackingAttribute.StackDir.Horz)]
	[UISerializable()]
	[UIable()]
	[CellFriendlyName("InvSqrt")]
	[Description("Inverse Square Root")]
	[DisplayName("Invers Square Root Operation")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(InvSqrtCell),"Icons.isqrt.ico")]

	[Obsolete]
	[Serializable()]
	[Category("Basic DSP")]
	[RequiredAlgIntf(typeof(IInvSqrt))]
	public class InvSqrtCell : BaseCell
	{
		public InvSqrtCell() : base()
		{

		}

		public InvSqrtCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{

			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// The name must match the embedded resource exactly; otherwise no stream comes back
			// and building the bitmap fails.
			Stream myStream = myAssembly.GetManifestResourceStream("Cell.Util.Modules.InvSqrt.gif");
			Bitmap myBmp = new Bitmap(myStream);
			PictureBox myPictureBox = new PictureBox();
			myPictureBox.Image = (Image)myBmp;
			myPictureBox.Height = 24;
			myPictureBox.Width = 24;
			return myPictureBox;

		}

		/// <summary>
		/// Left empty because the block has no parameters to send to the DSP.
		/// </summary>
		public override void PackData(object sender, EventArgs args)
		{
		}


	}

	/// <summary>The algorithms the inverse square root cell takes.</summary>
	public interface IInvSqrt
	{
	}
}
