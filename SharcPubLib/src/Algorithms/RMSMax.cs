/*
 * A block-diagram cell whose per-instance control shows one spin value, with each change forwarded
 * as a time constant to the algorithm object for that instance. CreateAlgCtrl builds the control
 * and wires its events. PackData and PackData_tcval both walk from the event sender up to the
 * enclosing RMSMaxCtrl, read its spin value as a double and wrap it in an ArrayList.
 * PackData_tcval relies on controlarr and AlgStack sharing positions, so a control and its
 * algorithm must sit at the same index.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Analog.BaseLib.Cell;
using System.ComponentModel;
using System.Drawing;
namespace SharcPubLib
{
    /// <summary>
    /// Definition of an RMS cell with a time constant.
    /// This cell is allocated a block diagram in the schematic view  
    /// </summary>
    [Serializable]
    [Analog.Data.UIable]
    [Analog.Data.UISerializable]
    [Description("Rms with Tc")]
    [DisplayName("RMS with TC")]
    [Category("Basic DSP")]
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(RALDARENCtrls.CompNoHoldNoDecayNoPost), "Icons.Compressor.ico")]
    [Analog.BaseLib.Cell.RequiredAlgIntfAttribute(new Type[] { typeof(IRMSMax) })]
    [Analog.BaseLib.Cell.CellFriendlyName("RMSWithTC")]
    [Analog.BaseLib.Cell.StackingAttribute(StackingAttribute.StackDir.TopBttmBidirectional)]
    public partial class RMSMax : BaseCell
    {
        public RMSMax()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Constructor for serialization deserialization
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public RMSMax(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            InitializeComponent();
        }

        // No extra work is done after deserialization.
        public override void FinishDeserialize()
        {
        }
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {

            WeldeLin.RMSMaxCtrl myctrl = new WeldeLin.RMSMaxCtrl();
            // Handlers run in the order added, so the delegate returned by DefineUI for instance a
            // runs before PackData_tcval on every change.
            myctrl.mySpinText1.ValueChanged += new EventHandler(DefineUI(a, "mySpinText1", myctrl.mySpinText1, "CurrentValue", myctrl.mySpinText1.CurrentValue).Invoke);
            myctrl.mySpinText1.ValueChanged += new EventHandler(PackData_tcval);
            return myctrl;
        }

        public override void PackData(object sender, EventArgs evt)
        {
            ArrayList RMSArray = new ArrayList();
            System.Windows.Forms.Control myctrl1 = sender as System.Windows.Forms.Control;
            // Climbs the Parent chain so the handler finds the owning RMSMaxCtrl whichever child
            // control raised the event.
            while (!(myctrl1 is WeldeLin.RMSMaxCtrl))
            {
                myctrl1 = myctrl1.Parent;
            }
            double rmsVal = 0;
            rmsVal = Convert.ToDouble(((WeldeLin.RMSMaxCtrl)myctrl1).mySpinText1.CurrentValue);
            RMSArray.Add(rmsVal);
            // Hands the single-value list to the base class's SendData with the owning control.
            SendData(myctrl1, RMSArray);
        }
        public virtual void PackData_tcval(object sender, EventArgs evt)
        {
            ArrayList TCArray = new ArrayList();
            System.Windows.Forms.Control myctrl1 = sender as System.Windows.Forms.Control;

            while (!(myctrl1 is WeldeLin.RMSMaxCtrl))
            {
                myctrl1 = myctrl1.Parent;
            }
            double tcVal = 0;
            tcVal = Convert.ToDouble(((WeldeLin.RMSMaxCtrl)myctrl1).mySpinText1.CurrentValue);
            TCArray.Add(tcVal);
            // The control's position picks the algorithm: the second control created has index 1
            // and is served by AlgStack[1].
            int i = controlarr.IndexOf(myctrl1);
            IRMSMax comp1 = (IRMSMax)AlgStack[i];
            comp1.ReceiveData_tcval(TCArray, 0);
        }
    }

    /// <summary>The contract the RMSMax cell asks of its algorithms: its time constant control's values.</summary>
    public interface IRMSMax
    {
        void ReceiveData_tcval(ArrayList dataarr, int repcount);
    }
}
