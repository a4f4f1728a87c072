/*
 * Defines a cell that interleaves several mono inputs into one multichannel output. It has no
 * adjustable parameters, so its control is only a picture, PackData sends nothing, and saving adds
 * no state beyond the base cell.
 */
using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.Logging;
using Analog.BaseLib.Algorithm;
using Cell = Analog.BaseLib.Cell;

namespace SharcPubLib
{
	/// <summary>
	/// Interleaves multiple mono input signals into a multi channel output.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.Description ("Mono to Interleaved")]
	[System.ComponentModel.DisplayName ("Allows multiple mono input signals to be interleaved to get a multi channel output")]
	[Cell.CellFriendlyName ("Interleave")]
	[System.ComponentModel.Category ("RALDAREN Algorithms")]
	[UIable ()]
	[System.Drawing.ToolboxBitmap (typeof(Mono2Mult), "Icons.MonotoStereo.ico")]
	[Cell.RequiredAlgIntf (typeof(IMono2Mult))]
	[UISerializable()]
	[Cell.Stacking( Cell.StackingAttribute.StackDir.VertAndHoriz )]
	[System.ComponentModel.ToolboxItem(false)]
	public class Mono2Mult : BaseCell
	{
		#region constructions, and Initializations
		public Mono2Mult()
		{
		}

		/// <summary>
		/// Deserialization constructor; the cell has no fields of its own, so the base class
		/// restores everything.
		/// </summary>
		public Mono2Mult( System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context ):base(info, context )
		{
		}
		#endregion

		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl (int a)
		{
			System.Reflection.Assembly assembly;
			assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The resource name carries the assembly's namespace prefix; if no such resource
			// exists the stream is null and the Bitmap constructor throws.
			System.IO.Stream stream = assembly.GetManifestResourceStream ("SharcPubLib.Icons.StereoToMono.bmp");
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap (stream);

			PictureBox pb = new PictureBox();
			pb.Image = bmp;
			pb.Height = 25;
			pb.Width = 30; 
			return pb;
		}

		protected override void GrowReduceAlgorithm (object sender, System.EventArgs e)
		{
			base.GrowReduceAlgorithm (sender, e);
		}

		public override void PackData(object sender, System.EventArgs evt)
		{
		}
	}

	/// <summary>The algorithms the mono to multichannel cell takes.</summary>
	public interface IMono2Mult
	{
	}
}
