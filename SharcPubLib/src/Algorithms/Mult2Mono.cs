/*
 * Provides the de-interleave block, which splits one interleaved input into several mono outputs
 * and has no settings of its own. Its control is a picture 30 wide and 25 high, loaded from an
 * embedded GIF. PackData sends nothing, and growing or shrinking the algorithm is left to the base
 * class.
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
	[StackingAttribute(StackingAttribute.StackDir.Vert)]
	[UISerializable()]
	[UIable()]
	[CellFriendlyName("DeInterleave")]
	[Description("Interleaved to Mono")]
	[DisplayName("Allows an interleaved input signal to be de-interleaved to get multiple mono outputs")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Mult2Mono),"Icons.StereotoMono.ico")]
	[Serializable()]
	[RequiredAlgIntf (typeof( IMult2Mono ))]
	[Category("RALDAREN Algorithms")]

	public class Mult2Mono : BaseCell
	{
		public Mult2Mono() : base()
		{

		}

		public Mult2Mono(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{

			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// The resource name must match the embedded GIF, or no stream comes back and the
			// bitmap cannot be built.
			Stream myStream = myAssembly.GetManifestResourceStream("Cell.Util.Modules.2Mono.gif");
			Bitmap myBmp = new Bitmap(myStream);
			PictureBox myPictureBox = new PictureBox();
			myPictureBox.Image = (Image)myBmp;
			myPictureBox.Height = 25;
			myPictureBox.Width = 30;
			return myPictureBox;

		}
		protected override void GrowReduceAlgorithm(object sender, EventArgs e)
		{
			// Only forwards to the base, so changes to the channel count follow BaseCell's
			// behavior.
			base.GrowReduceAlgorithm (sender, e);
		}

		public override void PackData(object sender, EventArgs evt)
		{
		}


	}

	/// <summary>The algorithms the multichannel to mono cell takes.</summary>
	public interface IMult2Mono
	{
	}
}
