/*
 * Builds one panel for each repetition of the biquad cell and forwards every edit on it to the
 * matching filter algorithm. CreateAlgCtrl wires the coefficient table and the on/off box so that
 * each change runs the handler returned by DefineUI and then a packing handler. Each packer climbs
 * from the changed child control to its panel and builds the list enable, count, coefficients. It
 * then maps the panel's position in controlarr to an algorithm in AlgStack plus a repetition
 * index, and calls the matching IBiquad receive method. PackData builds the same list but hands it
 * to SendData.
 */
using System;
using System.ComponentModel;
using System.Collections;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using System.Runtime.Serialization;

using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;

using SharcPubLib;

namespace SharcExtCtrls
{
	/// <summary>
	/// Cell that applies a biquad filter to a block of data.
	/// </summary>
	/// 
	[Serializable()]
	[ToolboxBitmap(typeof(ExtModCell), "Icons.ext.ico")]
	[Category("SHARC Audio Toolbox"),DisplayName("Apply Biquad for a block of data"),Description("Biquad")]
	[CellFriendlyName("Biquad"), RequiredAlgIntf(typeof(IBiquad)), ToolboxItem (false)]
	[Stacking(Analog.BaseLib.Cell.StackingAttribute.StackDir.Forward)]
	[UIable, UISerializable]
	public class Biquad : BaseCell
	{
		public Biquad():base(){
		}
		
		
		public Biquad(SerializationInfo info, StreamingContext context):base(info, context){
		}

		
		public override void FinishDeserialize()
		{
		}

		/// <summary>
		/// Event handlers run in the order they are added, so on every change the DefineUI handler
		/// runs before the packer.
		/// </summary>
		public override System.Windows.Forms.Control CreateAlgCtrl(int rep)
		{
			WeldeLin.CustomDesignerControl_302355086 userCtrl = new WeldeLin.CustomDesignerControl_302355086();
			userCtrl.myTableCtrl1.CurveChanged += new System.EventHandler(DefineUI(rep, "Coeffs_Biq", userCtrl.myTableCtrl1,"Values", userCtrl.myTableCtrl1.Values));
			userCtrl.myTableCtrl1.CurveChanged += new System.EventHandler(PackData_userbuf1);
			userCtrl.Enable.CheckedChanged += new System.EventHandler(DefineUI(rep, "Enable_Checked", userCtrl.Enable,"Checked", userCtrl.Enable.Checked));
			userCtrl.Enable.CheckedChanged += new System.EventHandler(PackData_uservar1);
			return (System.Windows.Forms.Control)userCtrl;
		}

			
		/// <summary>
		/// Create one arraylist to contain parameter information, and send it to
		/// the alg instance.
		/// </summary>
		public override void PackData(Object sender, EventArgs evt)
		{
			ArrayList arrparam = new ArrayList();

			// The sender is a child of the panel, so Parent links are followed up to the panel
			// that holds both the table and the check box.
			Control cTemp = sender as Control;
			
			// to find the CustomDesignerControl
			while( ! (cTemp is WeldeLin.CustomDesignerControl_302355086) )
				cTemp = cTemp.Parent;

			double nEnable = 0.0;
			double[] arrValues = new double[1] ;
			arrValues = ((WeldeLin.CustomDesignerControl_302355086)cTemp).myTableCtrl1.Values;
			// Checked becomes 1.0 or 0.0. With the default table and the box checked, the list is
			// 1.0, 5, 0, 0, 1, 0, 0, and the count is added as an int rather than a double.
			nEnable = Convert.ToDouble(((WeldeLin.CustomDesignerControl_302355086)cTemp).Enable.Checked);
			arrparam.Add(nEnable);
			arrparam.Add(arrValues.Length);
			arrparam.AddRange(arrValues);
			// SendData gets the panel itself, not the child control that raised the event.
			SendData(cTemp, arrparam);
		}

		/// <summary>
		/// Create one arraylist to contain parameter information, and send it to alg.
		/// event is coefficient table CurveChanged.
		/// </summary>
		public virtual void PackData_userbuf1(Object sender, EventArgs evt)
		{
			ArrayList arrparam = new ArrayList();
			Control cTemp = sender as Control;
			while( ! (cTemp is WeldeLin.CustomDesignerControl_302355086) )
				cTemp = cTemp.Parent;

			double nEnable = 0.0;
			double[] arrValues = new double[5] ;
			arrValues = ((WeldeLin.CustomDesignerControl_302355086)cTemp).myTableCtrl1.Values;
			nEnable = Convert.ToDouble(((WeldeLin.CustomDesignerControl_302355086)cTemp).Enable.Checked);
			arrparam.Add(nEnable);
			arrparam.Add(arrValues.Length);
			arrparam.AddRange(arrValues);

			// This is the panel's position among all of this cell's panels; the loop turns it into
			// an algorithm index and a repetition within that algorithm.
			int i = controlarr.IndexOf(cTemp);
            int endindex = 0, j, algCount;
            
			for(j = 0; j < this.AlgStack.Count; j++)
			{
				// Each algorithm covers RepCount panels, or one panel when a single control drives
				// all its copies or when reading the count throws.
				algCount = 1;
                try
                {
					algCount = (int)((BaseAlgorithm)this.AlgStack[j]).RepCount;
					if (((BaseAlgorithm)this.AlgStack[j]).RepAttr.RepeatControl == RepeaterAttribute.RepeaterControl.OneCtrMultAlg)
						algCount = 1;					
                }
				catch{}

				// Example: with RepCount 3 then 2 and panel index 4, the first pass leaves i at 1,
				// and the second picks algorithm 1 with repetition 1.
				if(i < algCount)
				{
					endindex = j;
					break;
				}
				else
					i -= algCount;
			}
		
			IBiquad ialg = (IBiquad)this.AlgStack[endindex];
			// By this point i has been reduced to the repetition within the chosen algorithm.
			ialg.ReceiveData_userbuf1(arrparam, i);
		}

		/// <summary>
		/// Create one arraylist to contain parameter information, and send it to alg.
		/// event is enable checkbox
		/// </summary>
		public virtual void PackData_uservar1(Object sender, EventArgs evt)
		{
			ArrayList arrparam = new ArrayList();
			Control cTemp = sender as Control;
			while( ! (cTemp is WeldeLin.CustomDesignerControl_302355086) )
				cTemp = cTemp.Parent;

			double nEnable = 0.0;
			double[] arrValues = new double[5] ;
			arrValues = ((WeldeLin.CustomDesignerControl_302355086)cTemp).myTableCtrl1.Values;
			nEnable = Convert.ToDouble(((WeldeLin.CustomDesignerControl_302355086)cTemp).Enable.Checked);
			// The check box sends the same full list as the table, so either event delivers the
			// whole filter state.
			arrparam.Add(nEnable);
			arrparam.Add(arrValues.Length);
			arrparam.AddRange(arrValues);


			// This uses the same mapping as PackData_userbuf1; only the receiving method differs.
			int i = controlarr.IndexOf(cTemp);
            int endindex = 0, j, algCount;
            
			for(j = 0; j < this.AlgStack.Count; j++)
			{
				algCount = 1;
                try
                {
					algCount = (int)((BaseAlgorithm)this.AlgStack[j]).RepCount;
					if (((BaseAlgorithm)this.AlgStack[j]).RepAttr.RepeatControl == RepeaterAttribute.RepeaterControl.OneCtrMultAlg)
						algCount = 1;					
                }
				catch{}

				if(i < algCount)
				{
					endindex = j;
					break;
				}
				else
					i -= algCount;
			}
		
			IBiquad ialg = (IBiquad)this.AlgStack[endindex];
			ialg.ReceiveData_uservar1(arrparam, i);
		}
   }
}
