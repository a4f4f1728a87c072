/*
 * Keeps a polynomial coefficient table in a table control and feeds it to the processor algorithm.
 * When the user edits the curve, PackData rebuilds a list of a marker string followed by every
 * coefficient and sends it. When the point count changes, NumberOfPointsChanged gives each
 * algorithm on the stack the new length. Saved values pass through ControlValues: the
 * deserialization constructor stores the array there, and FinishDeserialize later copies it into
 * the controls, so the controls must exist before that call. Copying takes two calls: one stores
 * the source arrays in the new cell, and the paste call gives each control its own copy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Northwoods.Go;
using System.Windows.Forms;
using System.Runtime.Serialization;

using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Cell;
using SharcPubLib;

namespace SharcPubLib
{
    /// <summary>
    /// The Polynomial module holds a table of polynomial coefficients
    /// and lets the user change them.
    /// </summary>
    [Serializable, Analog.Data.UIable]
    [System.ComponentModel.ToolboxItem(false)]
    [RequiredAlgIntf(typeof(IPolyAlg))]
    [CellFriendlyName("Polynomial")]
    [Obsolete]
    [Category("Basic DSP"), Description("Polynomial"),
    System.Drawing.ToolboxBitmapAttribute(typeof(RALDARENCtrls.Filter), "Icons.FIR.ico"),
    DisplayName("Polynomial Function Implementation.")
    ]
    [Stacking(StackingAttribute.StackDir.eStackHorizontal)]
    public class Polynomial : BaseCell
    {
        /// <summary>
        /// Data packed for sending to the algorithm.
        /// </summary>
        private ArrayList dataarr;

        /// <summary>
        /// Holds saved coefficient arrays until FinishDeserialize or a paste applies them; only
        /// element 0 is ever read, and it is read as a double array.
        /// </summary>
        ArrayList ControlValues;


        /// <summary>
        /// Constructor for a new module instance.
        /// </summary>
        public Polynomial()
        {
            ControlValues = new ArrayList();
            dataarr = new ArrayList();
        }



        /// <summary>
        /// Deserialization constructor. Reads the stored table values,
        /// which are passed to the control in FinishDeserialize.
        /// </summary>
        public Polynomial(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ControlValues = new ArrayList();
            try
            {
                this.dataarr = new ArrayList();
                // Only one array is read under this key, so ControlValues ends with at most one
                // entry. If the read fails, the catch leaves the list empty, and ControlValues[0]
                // then throws inside FinishDeserialize's catch.
                this.ControlValues.Add(info.GetValue("Polynomial.Value", typeof(double[])));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Serialize the object into the file.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            try
            {
                base.GetObjectData(info, context);
                foreach (WeldeLin.Compressor.LookUpTableCTRL ctrl in this.controlarr)
                {
                    // The key matches the one the deserialization constructor reads back.
                    info.AddValue("Polynomial.Value", ctrl.Values);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finish deserialization by passing parameters to sibling controls
        /// </summary>
        public override void FinishDeserialize()
        {
            try
            {
                foreach (WeldeLin.Compressor.LookUpTableCTRL ctrl in this.controlarr)
                {
                    // Every control is given the same restored array instance.
                    ctrl.Values = (double[])ControlValues[0];
                }
                // Tells the algorithms the restored length; this needs a first control, so an
                // empty control list ends in the catch.
                NumberOfPointsChanged(controlarr[0], null);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Create new control for algorithm parameter changes
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            WeldeLin.Compressor.LookUpTableCTRL PolynomialCtrl1 = new WeldeLin.Compressor.LookUpTableCTRL();
            PolynomialCtrl1.SetSpinTextMaximum = 10000;
            PolynomialCtrl1.parent_cellname = this.Text;
            // A fresh table has three coefficients, 1 followed by 0 and 0, so the first send
            // carries three values.
            Double[] NewValues = new double [3];
            NewValues[0]=1;
            PolynomialCtrl1.table_default_val=0;
            for (int i = 1; i < NewValues.Length; i++)
            {
                NewValues[i] = 0;
            }
            PolynomialCtrl1.Values = NewValues;
            PolynomialCtrl1.CurveChanged += new EventHandler(PackData);
            PolynomialCtrl1.NumberOfPointsChanged += new EventHandler(NumberOfPointsChanged);
            // Handlers run in the order they were attached, so on each CurveChanged PackData sends
            // the data before the DefineUI handler runs.
            PolynomialCtrl1.CurveChanged += DefineUI(a, "Polynomial.Value", PolynomialCtrl1,"Values", PolynomialCtrl1.Values);
            return PolynomialCtrl1;
        }

        /// <summary>
        /// Pack the table values for sending to the algorithm.
        /// </summary>
        public override void PackData(Object sender, EventArgs evt)
        {
            // Clearing first keeps the list to one marker plus the current values; for values {1,
            // 0, 0} it becomes "StartOfPolynomial", 1.0, 0.0, 0.0.
            dataarr.Clear();
            dataarr.Add("StartOfPolynomial");
            for (int i = 0; i < ((WeldeLin.Compressor.LookUpTableCTRL)sender).Values.Length; i++)
            {
                dataarr.Add(((WeldeLin.Compressor.LookUpTableCTRL)sender).Values[i]);
            }
            SendData(sender, dataarr);
        }

        public void NumberOfPointsChanged(Object sender, EventArgs evt)
        {
            // The count is then passed to every algorithm on AlgStack; sender must be a
            // LookUpTableCTRL, or the cast throws.
            DisableCommunication();  // so only 1 receives
            foreach (SharcPubLib.IPolyAlg ialg in this.AlgStack)
            {
                ialg.ModifyNumTablePoints(((WeldeLin.Compressor.LookUpTableCTRL)sender).Values.Length);
            }
        }

        public int NumberOfElementsInTable
        {
            get
            {
                // Reads the first control only and throws if controlarr is empty.
                return ((WeldeLin.Compressor.LookUpTableCTRL)controlarr[0]).Values.Length;
            }
        }
        /// <summary>
        /// Copy Cell Specific Attributes.
        /// </summary>
        /// <param name="cellNew"></param>
        /// <param name="bPasting"></param>
        /// <returns></returns>
        protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting)
        {
            if (bPasting)
            {
                // With nothing saved, the method returns false after the snapshot has already been
                // cleared.
                cellNew.TempSnapShot = null;
                if (ControlValues == null || ControlValues.Count == 0)
                {
                    return false;  // means we could not copy
                }

                double[] cv = (double[])ControlValues[0];
                // Copying element by element keeps the new cell's controls from sharing the source
                // array; a saved {2, 0.5} becomes a separate {2, 0.5}.
                double[] newcv = new double[cv.Length];
                for (int i = 0; i < cv.Length; i++)
                {
                    newcv[i] = cv[i];
                }
                foreach (WeldeLin.Compressor.LookUpTableCTRL ctrl in ((Polynomial)cellNew).controlarr)
                {
                    ctrl.Values = newcv;
                }
                
            }
            
            // Without pasting, the new cell receives references to this cell's current arrays in
            // its ControlValues, which is the list the paste branch reads from its own
            // ControlValues.
            if (!bPasting)
            {
                //save current settings in new cell
                ArrayList NewArr = new ArrayList();
                foreach (WeldeLin.Compressor.LookUpTableCTRL ctrl in this.controlarr)
                {
                    NewArr.Add(ctrl.Values);
                }
                ((Polynomial)cellNew).ControlValues = NewArr;
         
            }


            return true;
        }

        public override void CloseChildForms()
        {
            WeldeLin.Compressor.LookUpTableCTRL ctrl=null;
            // Only the first control's editor is closed; the as-cast gives null for any other
            // control type, and then nothing is closed.
            if (controlarr.Count > 0)
            {
                ctrl=controlarr[0] as WeldeLin.Compressor.LookUpTableCTRL;
            }

            if (ctrl != null)
            {
                ctrl.CloseEditor();
            }
        }

        //close if change state
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // For the two sub-hint values below, the first control's editor is closed before the
            // base class applies the change, for undo as well as redo.
            int category = e.SubHint;
            switch (category)
            {
                case 2418:
                    WeldeLin.Compressor.RMSTable myTable = (WeldeLin.Compressor.RMSTable)controlarr[0];
                    myTable.CloseEditor();
                    break;
                case 2432:
                    myTable = (WeldeLin.Compressor.RMSTable)controlarr[0];
                    myTable.CloseEditor();
                    break;
            }
            base.ChangeValue(e, undo);
        }
    }

    /// <summary>The algorithms the polynomial cell takes: told when the table length changes.</summary>
    public interface IPolyAlg
    {
        void ModifyNumTablePoints(int NumFromCell);
    }
}
