/*
 * Provides the min-with-reset block as a cell with no parameters. Its control is a picture 24 wide
 * and 14 high, loaded from an embedded GIF. Serialization keeps only the base state,
 * FinishDeserialize has nothing to restore, and PackData sends nothing.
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
	[CellFriendlyName("Min")]
	[Description("Min")]
	[DisplayName("Min with Reset")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(MinCell),"Icons.less.ico")]
	[Serializable()]
	[Category("Basic DSP")]
	[RequiredAlgIntf(typeof(IMin))]
	public class MinCell : BaseCell
	{
		public MinCell() : base()
		{

		}

		public MinCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{

			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// The resource name must match the embedded GIF exactly, or no stream is returned and
			// the bitmap cannot be built.
			Stream myStream = myAssembly.GetManifestResourceStream("Cell.Util.Modules.Min.gif");
			Bitmap myBmp = new Bitmap(myStream);
			PictureBox myPictureBox = new PictureBox();
			myPictureBox.Image = (Image)myBmp;
			myPictureBox.Height = 14;
			myPictureBox.Width = 24;
			return myPictureBox;

		}

		/// <summary>
		/// Empty because the block has no settings for the DSP.
		/// </summary>
		public override void PackData(object sender, EventArgs args)
		{

		}


	}

	/// <summary>The contract MinCell asks of its algorithms (minimum with reset).</summary>
	public interface IMin
	{
	}
}
