/*
 * A design-tool cell showing a 24 by 24 icon control, tied by its attributes to algorithms that
 * implement IChAbsMaxHold. CreateAlgCtrl builds the control. PackData, which receives the
 * triggering control as sender, forwards that sender to SendData with an empty list. Nothing needs
 * restoring after deserialization.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using SharcPubLib;
using Analog.BaseLib;
using Analog.Data;
using Analog.BaseLib.Cell;
using WeldeLin;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    /// <summary>
    /// Summary description for ChAbsMaxHoldCell.
    /// </summary>
    [
        ToolboxBitmap(typeof(MaxCell), "Icons.ValHold.ico"),
        ToolboxItem(false),
        Description("AbsMax Value Hold"),
		DisplayName("Holds the absolute maximum sample value in a channel"),
        StackingAttribute(StackingAttribute.StackDir.Down),
		CellFriendlyName("AbsMaxHold"),
		RequiredAlgIntfAttribute(typeof(IChAbsMaxHold)), 
        UIable(),
        UISerializable()
    ]
    [Category("Basic DSP")]
    [Serializable()]
    public class ChAbsMaxHoldCell : BaseCell
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ChAbsMaxHoldCell() : base(){}
        
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public ChAbsMaxHoldCell(SerializationInfo info, StreamingContext context) : base(info, context)
        {	
        }
        
        /// <summary>
        /// Used to perform any actions required after deserialization.
        /// </summary>
        public override void FinishDeserialize()
        {}

        /// <summary>
        /// Creates the control associated with this cell.
        /// </summary>
        /// <param name="iDeviceNum"></param>
        public override System.Windows.Forms.Control CreateAlgCtrl (int iDeviceNum)
        {
            // This only hands BasicDSP the manifest resource name of the image as a string, so the
            // image is loaded inside BasicDSP rather than here.
            BasicDSP bdm = new BasicDSP();
            bdm.Size = new Size(24, 24);
            bdm.BitmapName = "sccDSP.Icons.valhold01.tif";
            return bdm;
        }

        /// <summary>
        /// Overrides BaseCell method.
        /// </summary>
        /// <param name="sender">Control that triggered the event.</param>
        /// <param name="args">Unused.</param>
        public override void PackData ( object sender, EventArgs args)
        {
            // A new, empty list is built on each call, so SendData always receives a collection
            // with no values rather than null.
            ArrayList icnt = new ArrayList();
            SendData ( sender, icnt);
        }
    }

    /// <summary>The contract ChAbsMaxHoldCell asks of its algorithms (per-channel absolute maximum hold).</summary>
    public interface IChAbsMaxHold
    {
    }
}
