/*
 * Lets the user pick one sample position out of a block and sends that position to the DSP as a
 * single integer, using one SampleSelection combo per algorithm. The combo's range comes from the
 * first algorithm's block size. AddAlgorithm and each drop-down call DropDown, which reloads the
 * combo and tries to keep the old choice. Selections are saved as numbered integers, held in
 * savedcontrolarr by the deserializing constructor, and written back to the combos in
 * FinishDeserialize, which needs the controls to exist already.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
// RALDAREN namespaces
using Analog.Data;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;

using WeldeLin;

namespace SharcPubLib
{
	[StackingAttribute(StackingAttribute.StackDir.Vert)]
	[UIable()]
	[Description(MODULENAME)]
	[CellFriendlyName(MODULENAME)]
	[DisplayName("Parse specific sample value back\nfrom a block of samples\nand pass to output. ")]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(RALDARENCtrls.Surround),"Icons.ValHold.ico")]
	[Serializable()]
	[RequiredAlgIntf(typeof(IBlockSampleSelect))]
	[Category("Basic DSP")]
	public class BlockSampleSelect : BaseCell
	{
		private const String MODULENAME = "Control Parse";

		/// <summary>
		/// Holds the restored selections in control order, but only between deserialization and
		/// FinishDeserialize; it is null at all other times.
		/// </summary>
		private System.Collections.ArrayList savedcontrolarr;
		public BlockSampleSelect() : base()
		{
		}

		public BlockSampleSelect(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			savedcontrolarr = new ArrayList();// always have internal array
			// the saved array
			try
			{
				// The count and the values are read under the keys GetObjectData writes, for
				// example CNTRLARRSIZE of 2 followed by CNTRLARR0 and CNTRLARR1. Any read failure
				// is swallowed, and the values already read are kept.
				int nArraySize = (int)info.GetDouble("CNTRLARRSIZE");

				for (int i = 0; i < nArraySize; i++)
				{
					savedcontrolarr.Add(info.GetInt32("CNTRLARR"+i.ToString()));
				}
			}
			catch {}

		}
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("CNTRLARRSIZE",controlarr.Count);
				foreach (SampleSelection block in controlarr)
				{
					info.AddValue("CNTRLARR"+controlarr.IndexOf(block).ToString(),(int)block.ComboBox.SelectedItem);
				}
			}
			catch {}
		}

		public override void FinishDeserialize()
		{
			try
			{
				int ncnt = 0;
				foreach (SampleSelection seg in controlarr)
				{
					// Values are applied by position. If fewer values were saved than there are
					// controls, the exception is swallowed and the remaining combos keep their
					// current selection.
					seg.ComboBox.SelectedItem = (int)savedcontrolarr[ncnt++];
				}
			}
			catch {}
			savedcontrolarr = null;
		}


		// add the raldaren dsp library that supports this class
		public override Analog.BaseLib.Algorithm.BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
		{

		BaseAlgorithm result = base.AddAlgorithm (tAlg, sDspName);

			// always set the max values
			for ( int i = 0; i < controlarr.Count ; i++ )
			{
				DropDown( controlarr[i], new EventArgs() );
			}


			return result;
		}


		public override System.Windows.Forms.Control CreateAlgCtrl(int algId)
		{
			SampleSelection sampleselect = null;
			sampleselect = new SampleSelection();
			sampleselect.DropDown += new EventHandler(DropDown);
			sampleselect.SampleChanged += new EventHandler(ForcePackData);
			// This is only the starting range; DropDown replaces it with the algorithm's block
			// size.
			sampleselect.MaxSampleValue = 64;



			sampleselect.ComboBox.SelectedIndexChanged += DefineUI(algId,"SampleChanged", sampleselect.ComboBox, "SelectedIndex", sampleselect.ComboBox.SelectedIndex);


			sampleselect.ComboBox.SelectedIndex = 0;


			return sampleselect;

		}

		public void DropDown(object sender, EventArgs evt)
		{
			// if it's not a valid combo return
			ComboBox cb = (sender as SampleSelection).ComboBox;

			if ( cb == null ) return;

			if ( cb.Items.Count <= 0 )
			{
				return;
			}

			// The choice is captured here because Items.Clear below resets the combo's selection.
			int nSelectedSample = 0;
			if ( cb.SelectedItem != null )
			{
				nSelectedSample = (int)cb.SelectedItem;
			}

				int nFoundIdx = 0;
				int iAlgIdx = 0;
				// Finds the sender's position in controlarr. If the sender is not found, the first
				// control is the one updated.
				for ( iAlgIdx = 0 ; iAlgIdx < controlarr.Count ; iAlgIdx++ )
				{
					if ( controlarr[iAlgIdx] as SampleSelection == sender )
					{
						nFoundIdx = iAlgIdx;
						break;
					}
				}



			// Only the first algorithm's block size is used, and nothing changes while no
			// algorithm is attached.
			if ( AlgStack.Count == 0 ) return;

			BaseAlgorithm alg = AlgStack[0] as BaseAlgorithm;


			if ( alg  != null  && alg.Dsp != null )
			{
				// copy internal state here

				SampleSelection seg = controlarr[nFoundIdx] as SampleSelection;

				seg.ComboBox.Items.Clear();

				// get the best block length
				seg.MaxSampleValue = (alg as IBlockSampleSelect).GetBlockSize();

				// attempt to put back old selected index
				seg.ComboBox.SelectedItem = nSelectedSample;


			}


		}
		public override void PackData(object sender, EventArgs evt)
		{
			ArrayList controlSegments = new ArrayList();

			// Sends a one-element list holding the selected sample number, for example [5] when
			// sample 5 is selected.
			controlSegments.Add((int)((SampleSelection)sender).ComboBox.SelectedItem);

			// pack it up
			SendData(sender,controlSegments);
		}

		public void ForcePackData(object sender, EventArgs evt)
		{
			ArrayList controlSegments = new ArrayList();

			controlSegments.Add((int)((SampleSelection)sender).ComboBox.SelectedItem);

			// pack it up
			SendData(sender,controlSegments);

		}



	}

	/// <summary>The algorithms the sample-select cell takes: the block size bounds the sample index.</summary>
	public interface IBlockSampleSelect
	{
		int GetBlockSize();
	}
}
