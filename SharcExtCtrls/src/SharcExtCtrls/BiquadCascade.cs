/*
 * Builds the block's settings panel, wires its three controls to handlers, and turns every change
 * into one flat list of doubles for the processing side. CreateAlgCtrl creates a panel and hooks
 * each control's change event to two handlers: first the DefineUI handler, then the matching
 * PackData_ method. Each PackData_ method climbs from the control to its panel and reads all three
 * settings, not just the one that changed. It then maps the panel's position in controlarr to an
 * AlgStack entry and an instance within it, and passes the list to the IBiquadCascade method for
 * that control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.ComponentModel;
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;
using SharcPubLib;
using WeldeLin;

namespace SharcExtCtrls
{
	/// <summary>
	/// The PackData_ handlers below cast AlgStack entries to the interface named in these
	/// attributes, so every entry must implement it.
	/// </summary>
	[Serializable()]
	[UISerializable()]
	[UIable()]
	[ToolboxItemAttribute(false)]
	[CategoryAttribute("SHARC Audio Toolbox")]
	[CellFriendlyNameAttribute("BiquadCascade")]
	[ToolboxBitmap(typeof(ExtModCell), "Icons.ext.ico")]
	[DescriptionAttribute("ZaltaNix")]
	[DisplayNameAttribute("Apply cascaded biquad filter")]
	[RequiredAlgIntfAttribute(
	 typeof(IBiquadCascade)
	 )]
	[Analog.BaseLib.Cell.StackingAttribute(Analog.BaseLib.Cell.StackingAttribute.StackDir.Both)]
	
	public class BiquadCascade : BaseCell
	{
		#region Constructors
		public BiquadCascade()
		{
		}
		#endregion

		#region Serialization constructors

     /// <summary>
     /// Adds no fields of its own, so all saved state is restored by the base constructor.
     /// </summary>
     public BiquadCascade(SerializationInfo info, StreamingContext context)
       : base(info, context)
		{
		}
		#endregion
		
		#region Post-Deserialization handler
		public override void FinishDeserialize()
		{
		}
		#endregion
		
		#region Algorithm UI creation
		#pragma warning disable 219, 168
		/// <summary>
		/// Handlers run in the order they are added, so the DefineUI handler always runs before the
		/// PackData_ handler. The table feeds ReceiveData_userbuf1, the checkbox
		/// ReceiveData_uservar1 and the stage count ReceiveData_uservar2.
		/// </summary>
		public override System.Windows.Forms.Control CreateAlgCtrl(int selAlg)
		{
			WeldeLin.CustomDesignerControl_397384337 pComponent = new WeldeLin.CustomDesignerControl_397384337();

            pComponent.myTableCtrl1.CurveChanged += new System.EventHandler(DefineUI(selAlg, "myTableCtrl1_Values", pComponent.myTableCtrl1, "Values", pComponent.myTableCtrl1.Values).Invoke);
			pComponent.myTableCtrl1.CurveChanged += new System.EventHandler(this.PackData_userbuf1);
			pComponent.checkBox1.CheckedChanged += new System.EventHandler(DefineUI(selAlg, "checkBox1_Checked", pComponent.checkBox1, "Checked", pComponent.checkBox1.Checked).Invoke);
			pComponent.checkBox1.CheckedChanged += new System.EventHandler(this.PackData_uservar1);
			pComponent.myNumericUpDown1.ValueChanged += new System.EventHandler(DefineUI(selAlg, "myNumericUpDown1_Level", pComponent.myNumericUpDown1, "Value", pComponent.myNumericUpDown1.Value).Invoke);
			pComponent.myNumericUpDown1.ValueChanged += new System.EventHandler(this.PackData_uservar2);

			return pComponent;
		}
		#pragma warning restore
		#endregion

		#region Data transfer functions
		/// <summary>
		/// Builds the same list as the PackData_ handlers but passes it to SendData with the panel
		/// rather than to an AlgStack entry.
		/// </summary>
		public override void PackData(Object sender, System.EventArgs evt)
		{
			ArrayList serData = new ArrayList();
			Control senderControl;
			senderControl = sender as Control;
			// The sender must sit inside the panel: the loop climbs through Parent until it
			// reaches one.
			while(!(senderControl is CustomDesignerControl_397384337))
			{
				senderControl = senderControl.Parent;
			}
			double mytableIn = 0;
			double numinsecIn = 2;
			double[] arr = new double[1];
			arr = (senderControl as CustomDesignerControl_397384337).myTableCtrl1.Values;
			mytableIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).checkBox1.Checked);
			// The designer limits this value to 2 through 8.
			numinsecIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).myNumericUpDown1.Value);
		
			serData.Add(mytableIn);
			serData.Add(numinsecIn);
			serData.Add(arr.Length);
			// The list reads [enable, stages, table length, table values...]. For example, enabled
			// with 3 stages and the default 40-value table gives [1, 3, 40, v0 ... v39], which is
			// 43 entries.
			serData.AddRange(arr);
			SendData(senderControl, serData);
		}
		
		public virtual void PackData_userbuf1(Object sender, System.EventArgs evt)
		{
			ArrayList serData = new ArrayList();
			Control senderControl;
			senderControl = sender as Control;
			while(!(senderControl is CustomDesignerControl_397384337))
			{
				senderControl = senderControl.Parent;
			}
			double mytableIn = 0;
			double numinsecIn = 2;
			double[] arr = new double[40];
			arr = (senderControl as CustomDesignerControl_397384337).myTableCtrl1.Values;
			mytableIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).checkBox1.Checked);
			numinsecIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).myNumericUpDown1.Value);
		
			serData.Add(mytableIn);
			serData.Add(numinsecIn);
			serData.Add(arr.Length);
			serData.AddRange(arr);
			// The panel's index in controlarr is a count across all instances of all AlgStack
			// entries. The loop turns it into an entry number and an index within that entry.
			int instanceNum = controlarr.IndexOf(senderControl);
			int algNum = 0;
            for (int i = 0; i < AlgStack.Count; i++)
            {
                int repeatCount = 1;
                try
                {
                    // Each entry covers RepCount instances. If the repeater does not affect it, or
                    // reading these members throws, it counts as one.
                    repeatCount = (int)(((BaseAlgorithm)AlgStack[i]).RepCount);
                    if (((BaseAlgorithm)AlgStack[i]).RepAttr.RepeatControl == RepeaterAttribute.RepeaterControl.Unaffected)
                    {
                        repeatCount = 1;
                    }
                }
                catch
                {
                }
                // Subtracts whole entries until the index fits. For example, with counts [2, 3]
                // and index 3, entry 0 takes 2 and leaves 1. That is below 3, so algNum is 1 and
                // instanceNum is 1. If the index runs past every entry, algNum stays 0 and
                // instanceNum keeps what is left.
                if (instanceNum >= repeatCount)
                {
                    instanceNum -= repeatCount;
                }
                else
                {
                    algNum = i;
                    break;
                }
            }
		    IBiquadCascade tempInterface = (IBiquadCascade)AlgStack[algNum];
			tempInterface.ReceiveData_userbuf1(serData, instanceNum);
		}
		
		/// <summary>
		/// Runs when the checkbox changes and sends the full list, not just the flag, to
		/// ReceiveData_uservar1.
		/// </summary>
		public virtual void PackData_uservar1(Object sender, System.EventArgs evt)
		{
			ArrayList serData = new ArrayList();
			Control senderControl;
			senderControl = sender as Control;
			while(!(senderControl is CustomDesignerControl_397384337))
			{
				senderControl = senderControl.Parent;
			}
			double mytableIn = 0;
			double numinsecIn = 2;
			double[] arr = new double[40];
			arr = (senderControl as CustomDesignerControl_397384337).myTableCtrl1.Values;
			mytableIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).checkBox1.Checked);
			numinsecIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).myNumericUpDown1.Value);
		
			serData.Add(mytableIn);
			serData.Add(numinsecIn);
			serData.Add(arr.Length);
			serData.AddRange(arr);
			int instanceNum = controlarr.IndexOf(senderControl);
			int algNum = 0;
            for (int i = 0; i < AlgStack.Count; i++)
            {
                int repeatCount = 1;
                try
                {
                    repeatCount = (int)(((BaseAlgorithm)AlgStack[i]).RepCount);
                    if (((BaseAlgorithm)AlgStack[i]).RepAttr.RepeatControl == RepeaterAttribute.RepeaterControl.Unaffected)
                    {
                        repeatCount = 1;
                    }
                }
                catch
                {
                }
                if (instanceNum >= repeatCount)
                {
                    instanceNum -= repeatCount;
                }
                else
                {
                    algNum = i;
                    break;
                }
            }
		    IBiquadCascade tempInterface = (IBiquadCascade)AlgStack[algNum];
			tempInterface.ReceiveData_uservar1(serData, instanceNum);
		}
		
		/// <summary>
		/// Runs when the stage count changes and sends the full list to ReceiveData_uservar2. It
		/// maps the instance the same way.
		/// </summary>
		public virtual void PackData_uservar2(Object sender, System.EventArgs evt)
		{
			ArrayList serData = new ArrayList();
			Control senderControl;
			senderControl = sender as Control;
			while(!(senderControl is CustomDesignerControl_397384337))
			{
				senderControl = senderControl.Parent;
			}
			double mytableIn = 0;
			double numinsecIn = 2;
			double[] arr = new double[40];
			arr = (senderControl as CustomDesignerControl_397384337).myTableCtrl1.Values;
			mytableIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).checkBox1.Checked);
			numinsecIn = Convert.ToDouble((senderControl as CustomDesignerControl_397384337).myNumericUpDown1.Value);
		
			serData.Add(mytableIn);
			serData.Add(numinsecIn);
			serData.Add(arr.Length);
			serData.AddRange(arr);
			int instanceNum = controlarr.IndexOf(senderControl);
			int algNum = 0;
            for (int i = 0; i < AlgStack.Count; i++)
            {
                int repeatCount = 1;
                try
                {
                    repeatCount = (int)(((BaseAlgorithm)AlgStack[i]).RepCount);
                    if (((BaseAlgorithm)AlgStack[i]).RepAttr.RepeatControl == RepeaterAttribute.RepeaterControl.Unaffected)
                    {
                        repeatCount = 1;
                    }
                }
                catch
                {
                }
                if (instanceNum >= repeatCount)
                {
                    instanceNum -= repeatCount;
                }
                else
                {
                    algNum = i;
                    break;
                }
            }
		    IBiquadCascade tempInterface = (IBiquadCascade)AlgStack[algNum];
			tempInterface.ReceiveData_uservar2(serData, instanceNum);
		}
		#endregion
  }
}
