/*
 * A design-tool cell whose only visible control is a small picture loaded from an image embedded
 * in the executing assembly. Its class attributes require an algorithm that implements IAbsMax.
 * FinishDeserialize and PackData are empty, so this cell forwards no data to the algorithm after
 * creation or deserialization.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using SharcPubLib;
using Analog.BaseLib;
using Analog.Data;
using Analog.BaseLib.Cell;
using WeldeLin;
using System.Reflection;


namespace SharcPubLib
{
    /// <summary>
    /// Displays the absolute maximum value of a signal
    /// </summary>
    [	 
        ToolboxItem(false),
        Description("AbsMax"),
        StackingAttribute(StackingAttribute.StackDir.Right),
		DisplayName("AbsMax with Reset"),
        ToolboxBitmap(typeof(AbsMaxCell), "Icons.absgrt.ico"),
		CellFriendlyName("AbsMax"),
		RequiredAlgIntfAttribute(typeof(RALDARENCtrls.IAbsMax)), 
        UIable(),
        UISerializable()
    ]
    [Category("Basic DSP")]
    [Serializable()]
    public class AbsMaxCell : BaseCell
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AbsMaxCell() : base(){}
        
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public AbsMaxCell(SerializationInfo info, StreamingContext context) : base(info, context)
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
            // The resource is looked up by its full manifest name. GetManifestResourceStream
            // returns null when no resource matches, and the Bitmap constructor then throws.
            Assembly ass = Assembly.GetExecutingAssembly();
            Stream str = ass.GetManifestResourceStream("sccDSP.Icons.imsele.tif");
            // The stream is left open because a GDI+ Bitmap built from a stream needs that stream
            // for the bitmap's whole lifetime.
            Bitmap bitmap = new Bitmap(str);
            PictureBox pb = new PictureBox();
            pb.Image = bitmap;
            // The picture box gets a fixed 23 by 17 pixel size, whatever device number is passed.
            pb.Height = 17;
            pb.Width = 23;
            return pb;
        }

        /// <summary>
        /// Overrides BaseCell method.
        /// </summary>
        /// <param name="sender">Control that triggered the event.</param>
        /// <param name="args">Null</param>
        public override void PackData ( object sender, EventArgs args)
        {}
    }
}
