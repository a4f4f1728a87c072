/*
 * Gives each algorithm of a multi-channel volume block its own slider, running from -80 to 0 dB,
 * and sends that slider's gain to the DSP. Value changes and linear-mode changes go first to the
 * DefineUI handlers and then to PackData. PackData turns a dB reading into a linear factor unless
 * the slider is already in linear mode. ControlValues carries slider values from copy to paste:
 * copying stores every slider value in the new cell, and pasting sets all of the new cell's
 * sliders to the first stored value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.Collections;
// RALDAREN namespaces
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;

using WeldeLin;

namespace SharcPubLib
{
	[StackingAttribute(StackingAttribute.StackDir.Vert)]
	[UISerializable()]
	[UIable()]
	[CellFriendlyName("Multiple Vol")]
	[Description("Multiple Volume Control")]
	[DisplayName("Multiple Control Slewed Volume with Growth.")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(RALDARENCtrls.SingleSWSlider),"Icons.HorzGainCtrl.ico")]
	[Serializable()]
	[RequiredAlgIntf(typeof(IMultCtrlVol))]
	[Category("Volume Controls")]

	public class MultCtrlVolCell : BaseCell
	{
		/// <summary>
		/// Holds slider values copied from another cell. It starts empty for new and deserialized
		/// cells, so pasting one of those copies no values.
		/// </summary>
		private System.Collections.ArrayList ControlValues;
		public MultCtrlVolCell() : base()
		{
			ControlValues = new System.Collections.ArrayList();
		}

		public MultCtrlVolCell(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			ControlValues = new System.Collections.ArrayList();
		}
		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{
			WeldeLin.MySliderSimple volumeControl = null;
			volumeControl = new WeldeLin.MySliderSimple();
			volumeControl.LinearEnabled = true;
			volumeControl.MajorTicks = true;
			volumeControl.MaximumY = 0.0;
			volumeControl.MinimumY = -80.0;
			volumeControl.MinorTicks = true;
			volumeControl.ShowLabels = true;
			volumeControl.Resolution = 40;
			volumeControl.YValueChanged += new
				EventHandler(DefineUI(algId,"OnGainChanged", volumeControl, "Value", volumeControl.Value));
			volumeControl.MaxChanged += new
				EventHandler(DefineUI(algId,"OnMaxDBChanged", volumeControl, "Max Db", volumeControl.MaximumY));
			volumeControl.MinChanged += new
				EventHandler(DefineUI(algId,"OnMinDBChanged", volumeControl, "Min Db", volumeControl.MinimumY));
			volumeControl.ResolutionChanged += new
				EventHandler(DefineUI(algId,"OnResolution", volumeControl, "Ticks per Db", volumeControl.Resolution));
			volumeControl.LinearSelectChanged += new
				EventHandler(DefineUI(algId,"OnMinMaxDb", volumeControl, "Linear Display", volumeControl.LinearSelected));

			// Attached after the DefineUI handlers, so on each change those handlers run before
			// the gain is sent.
			volumeControl.YValueChanged += new EventHandler(PackData);
			volumeControl.LinearSelectChanged += new EventHandler(PackData);

			return volumeControl;
		}

		public override void PackData(object sender, EventArgs evt)
		{
			ArrayList gainVals = new ArrayList();

			double dbValue = ((WeldeLin.MySliderSimple)sender).Value;

			if ( ((WeldeLin.MySliderSimple)sender).LinearSelected == false )
			{
				// Converts dB to amplitude as 10^(dB/20): -20 dB gives 0.1, -6 dB gives about
				// 0.501, and 0 dB gives 1.0.
				dbValue = Math.Pow(10, (dbValue/20.0));
			}

			gainVals.Add(dbValue);

			// pack it up
			SendData(sender,gainVals);
		}
		protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting)
		{
			if ( bPasting == true )
			{
				cellNew.TempSnapShot = null;
				// Pasting with no stored values reports failure and leaves the new sliders
				// unchanged.
				if ( this.ControlValues == null || this.ControlValues.Count == 0 ) return false;

				double dVol = (double)ControlValues[0];

				// Every slider of the new cell gets the first copied value, so per-channel
				// differences are not carried over. For example, copying -10 and -30 pastes -10 on
				// every channel.
				foreach ( WeldeLin.MySliderSimple control in ((MultCtrlVolCell)cellNew).controlarr )
				{
					control.Value = dVol;
				}

			}
			else
			{
				ArrayList arr = new ArrayList();
				foreach ( WeldeLin.MySliderSimple control in this.controlarr )
				{
					arr.Add(control.Value);
				}

				((MultCtrlVolCell)cellNew).ControlValues = arr;
			}

			return true;
		}
	}

	/// <summary>The contract MultCtrlVolCell asks of its algorithms (one slewed gain a slider).</summary>
	public interface IMultCtrlVol
	{
	}
}
