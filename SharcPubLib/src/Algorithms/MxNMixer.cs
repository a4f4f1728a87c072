/*
 * Defines a mixer cell that combines 2 to 16 inputs into one output, with a gain per input edited
 * in a single table control. The table's value count follows the algorithm's coefficient count. It
 * is synced again after the base class grows or shrinks the algorithm and after the user sets a
 * new input count from the context menu. PackData sends the whole table to the algorithm on every
 * edit. nInputPins carries the input count through saving and through copy and paste, where the
 * copied count is applied to the pasted cell's algorithm.
 */
using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.Logging;
using Analog.BaseLib.Algorithm;
using Northwoods.Go;
using WeldeLin;
using Cell = Analog.BaseLib.Cell;

using System.Collections;
using Microsoft.VisualBasic;

namespace SharcPubLib
{
	[System.Serializable]
	[Cell.CellFriendlyName ("MxMixer")]
	[System.ComponentModel.Description ("Cross Mixer (Variable Inputs)")]
	[System.ComponentModel.DisplayName ("Allows M input signals to be mixed together with variable gain settings down to one output signal.")]
	[System.Drawing.ToolboxBitmap (typeof(RALDARENCtrls.MultipleCtrlMixer), "Icons.MultCtrlMixer.ico")]
	[System.ComponentModel.Category ("Mixers/Splitters")]
	[Cell.RequiredAlgIntf (typeof(IMxN))]
	[UIable()]
	[Cell.Stacking( Cell.StackingAttribute.StackDir.Vert )]
	[UISerializable()]
	[System.ComponentModel.ToolboxItem(false)]
	public class MxNMixer : BaseCell
	{
		/// <summary>
		/// Input count that is saved; it is filled from the algorithm when the cell is copied and
		/// applied to the algorithm when it is pasted.
		/// </summary>
		public int nInputPins;

		#region constructions, and Initializations

		public MxNMixer() 
		{}

		public MxNMixer( System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context ) : base( info, context )
		{
			// GetObjectData writes this key; a saved stream without it makes GetValue throw.
			nInputPins = (int)info.GetValue( "nInputPins", typeof( System.Int32 ) );
		}

		#endregion
	
		#region BaseCell abstract and virtual overrides
		public override void FinishDeserialize()
		{
		}

		public override System.Windows.Forms.Control CreateAlgCtrl (int a)
		{
			MyTableCtrl td = new MyTableCtrl ();
			td.ButtonText = "";
			// Starts with two values; GrowReduceAlgorithm and GrowInput replace this with the
			// algorithm's coefficient count.
			td.NumValues = 2;
			td.Size = new System.Drawing.Size (50, 20);
			td.CurveChanged += this.DefineUI(a, "BandWidth", td, "Values", td.Values ).Invoke;
			td.CurveChanged += new EventHandler (this.PackData);

			return td;
		}

		protected override void GrowReduceAlgorithm (object sender, System.EventArgs e)
		{
			base.GrowReduceAlgorithm (sender, e);
			MyTableCtrl mtc = controlarr[0] as MyTableCtrl;
			// Resizes the first table to the coefficient count after the base class has changed
			// the algorithm stack.
			mtc.NumValues = ((AlgStack[0] as IMxN).GetNumOfCoeffs); 
		}

		protected override bool CreateContextMenu (GoInputEventArgs evt, GoView view)
		{
			return base.CreateContextMenu (evt, view);
		}

		protected override void AlgorithmSpecificMenuItems ()
		{
			base.AlgorithmSpecificMenuItems ();
			cm.MenuItems.Add ("-");
			cm.MenuItems.Add (new System.Windows.Forms.MenuItem ("Grow Number of Inputs", new EventHandler (GrowInput)));
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				base.GetObjectData( info, context );
				info.AddValue( "nInputPins", nInputPins );
			}
			catch
			{
				throw;
			}
		}
		#endregion
	
		#region user respons to UI and exchange with DSP and UI Control activity
		private void GrowInput (object sender, System.EventArgs arg)
		{
			if ( IsOKtoChangeIOconfig () )
			{
				// The input count can change only while the algorithm has a single repetition;
				// otherwise a message explains why.
				if ((AlgStack[0] as BaseAlgorithm).RepCount == 1)
				{
					string p = Microsoft.VisualBasic.Interaction.InputBox ("New number of inputs (2 to 16)? " , "Input Number of Inputs", "", 200, 200);
					// An empty string means the dialog was cancelled or left blank, and nothing
					// changes.
					if ( p.Length != 0 )
					{
						// Example: entering 20 gives 16 and entering 1 gives 2. For non-numeric
						// text, int.Parse throws before anything changes and the catch ignores it.
						try
						{
							// force number to be in range
							int temp = Math.Max (Math.Min (int.Parse (p), 16), 2);
							DisableCommunication ();
							(AlgStack[0] as IMxN).SetInputPins (temp);
							MyTableCtrl mtc = controlarr[0] as MyTableCtrl;
							mtc.NumValues = ((AlgStack[0] as IMxN).GetNumOfCoeffs); 
						}
						catch
						{
						}
					}
				}
				else
				{
					SigmaMessageBox.Show ("Cell is being used by Graph as a mixer, hence Inputs cannot change.", "Note", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
		
		public override void PackData(object sender, System.EventArgs evt)
		{		
			ArrayList datarr = new ArrayList ();
			System.Windows.Forms.Control ctrl = sender as System.Windows.Forms.Control;
			// The table's values are copied into the list in order, one per coefficient.
			double[] temp = (ctrl as MyTableCtrl).Values;
			datarr.AddRange (temp);
			SendData ((object) ctrl, datarr);		
		}
		#endregion

		#region cell copy and paste support
		protected override bool copyCellAttributes (BaseCell cellNew, bool bPasting)
		{
			// On paste, the saved count is applied to the new cell's algorithm before its image is
			// refreshed; on copy, the count is taken from this cell's live algorithm.
			if (bPasting)
			{
				(cellNew.AlgStack[0] as IMxN).SetInputPins (nInputPins);
				cellNew.FinishDeserializeAndUpdateImage ();
			}
			else
			{
				(cellNew as MxNMixer).nInputPins = (AlgStack[0] as BaseAlgorithm).GetCurrentInputPins;
			}

			// default to true, meaning no further processing required
			return true;			
		}
		#endregion
	}

	/// <summary>The algorithms the MxNMixer cell takes: the gain count of its table and a settable input count.</summary>
	public interface IMxN
	{
		int GetNumOfCoeffs { get; }

		void SetInputPins(int n);
	}
}
