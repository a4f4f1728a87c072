/*
 * Schematic cell that hosts an external algorithm module through an ExtModuleCtl. CreateAlgCtrl
 * builds the control and wires its module, size and parameter events both to this cell's handlers
 * and to bindings that pass the values on. Choosing a module loads it into the IExt algorithm,
 * sizes and fills the parameter array and activates the pins, while editing parameters packs them
 * into dataarr and sends them. Until a module is chosen, deserialization and AddAlgorithm keep the
 * pins inactive.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.Data;
using static PslibStrObf;

namespace SharcPubLib
{
	/// <summary>
	/// Cell hosting an external algorithm module.
	/// </summary>
	[Serializable]
	[UIable]
	[UISerializable]
	[StackingAttribute(0), Description("External Algorithm")]
	[RequiredAlgIntfAttribute(new Type[] { typeof(IExt) })]
	[ToolboxBitmap(typeof(SharcPubLib.ExtModCell), "Icons.ext.ico")]
	[DisplayName("External Module")]
	[CellFriendlyName("ExtModule")]
	[ToolboxItem(false)]
	[CategoryAttribute("RALDAREN Algorithms")]
	[Obsolete]
	public partial class ExtModCell : BaseCell
	{
        /// <summary>
		/// Temporary container for data sent between the controller and the cell.
		/// </summary>
		private ArrayList dataarr;
        /// <summary>
        /// Reference to the internal control used to find an external algortihm.
        /// </summary>
        private SharcPubLib.Control.ExtModuleCtl te;

		// Both constructors create dataarr, since PackData clears and fills it and would throw on
		// null.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtModCell():base()
		{
		    //Initialize the Data Array holder
		    dataarr = new ArrayList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtModCell(SerializationInfo info, StreamingContext context) : base(info, context) {
		    //Initialize the Data Array holder
		    dataarr = new ArrayList();
		}

		/// <summary>
		/// Gets the name of the selected object file.
		/// </summary>
		/// <value>The object file.</value>
		public string ObjectFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the first control in controlarr is read; with no controls the loop body
				// never runs and null is returned.
				foreach(SharcPubLib.Control.ExtModuleCtl te in controlarr)
				{
					return new string(te.ObjectFile);
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the selected algorithm from the a special device driver module, such as the PM.dlm on a
		/// blackfin processor.
		/// </summary>
		/// <value>The selected module.</value>
		public string SelectedModule
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Same first-control rule as ObjectFile; FinishDeserialize and AddAlgorithm treat
				// the resulting null as no module selected.
				foreach(SharcPubLib.Control.ExtModuleCtl te in controlarr)
				{
					return new string(te.SelectedModule);
				}

				return null;
			}
		}

		/// <summary>
		/// After the cell is created, redraw it to sync with the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FinishDeserialize()
		{
			// Any exception inside is caught and ignored, so a failure leaves the pins as they
			// were deserialized.
			try
			{
				// If no module is selected, set the pins to inactive
				if(this.SelectedModule == null)
				{
					// Only the first algorithm in the stack has its pins deactivated.
					for (int i = 0; i < ((BaseAlgorithm)this.AlgStack[0]).Pins.Count; ++i)
					{
						((BasePin)((BaseAlgorithm)this.AlgStack[0]).Pins[i]).Active = false;
					}
				}
			}
			catch(Exception) {}
		}

		/// <summary>
		/// This cell does not support <see cref="TransactorCell"/> interaction, and thus overrides this
		/// method to have no action.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGrowReduceMenu()
		{
		}

		/// <summary>
		/// Implementation of <see cref="TransactorCell.CreateAlgCtrl"/>.
		/// </summary>
		/// <param name="a">the index of the algorithm to create the control for.</param>
		/// <returns>a control bound for algorithm interaction.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override System.Windows.Forms.Control CreateAlgCtrl(int a)
		{
			//Define the control
			te = new SharcPubLib.Control.ExtModuleCtl();

			//Set the parent cell name
			te.parent_cellname = ((Northwoods.Go.GoNode)this).Text;

			//Hook up the value changed events
			te.ModuleChanged += new System.EventHandler(this.SelectedValueChanged);
			// Events run handlers in subscription order, so these cell handlers, added before the
			// DefineUI handlers below, run first; SelectedValueChanged therefore updates the
			// algorithm and the control before the binding for the same event runs.
			te.NumberOfPointsChanged += new System.EventHandler(this.NumberOfPointsChanged);
			te.ParamsChanged += new System.EventHandler(this.PackData);

      // chars is an empty one-element buffer handed to DefineUInoBinding, and the uis array built
      // from it is reused for UIsAddDataChanged below.
      char[] chars= new char[1];
      IUIData[] uis=new IUIData[1];

	    //Make sure the algorithm has the same data as the control
	    uis[0] =  this.DefineUInoBinding(a, pslib_StrObf(41138), chars);

      // When created from the toolbox the chars are empty while the control displays "-" for null;
      // the handler below takes care of this.
      te.LoadFile += ((IUIBindable) uis[0]).Bind( te, pslib_StrObf(41150));

      // set the up the ext control to communicate to the underlying BF SPI module
	    te.ModuleChanged += DefineUI(a, pslib_StrObf(41174), te, pslib_StrObf(41190),te.SelectedModule);
      // The control's current NumValues and Values are passed when these handlers are built.
      te.NumberOfPointsChanged += DefineUI(a,  pslib_StrObf(41222), te,    pslib_StrObf(41234),te.NumValues);
      te.ParamsChanged += DefineUI(a, pslib_StrObf(41256), te,   pslib_StrObf(41284),te.Values);

			//Do an initial check of the data in the chip when it is initially created to ensure the
			//control is properly synched.
			UIsAddDataChanged(new System.EventHandler(UpdateModuleList), uis);
			// The te field is overwritten on every call, so SelectedValueChanged always acts on
			// the most recently created control.
			return te;
		}

		/// <summary>
		/// Collects the data from the interaction control, packs it into an array list and
		/// then sends it to the DSP.  It uses the SendData command to do this.
		/// </summary>
		/// <param name="sender">the control from which the data is coming (important for handling
		/// multichannel.</param>
		/// <param name="evt">the event triggering the action.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PackData(object sender, System.EventArgs evt)
		{
			//Clear out the current data in the array list
			dataarr.Clear();

			//Move the parameter values into the array list
			for (int i = 0; i < ((SharcPubLib.Control.ExtModuleCtl)sender).Values.Length; ++i)
			{
                // sender must be an ExtModuleCtl or the cast throws; dataarr is cleared and
                // refilled on every call, so SendData receives the same list object each time.
                dataarr.Add(((SharcPubLib.Control.ExtModuleCtl)sender).Values[i]);
			}

			//Send the data and implement the newly created array list
			SendData(sender, dataarr);
		}

		/// <summary>
		/// Update the module list after this event.
		/// </summary>
		/// <param name="sender">The object from which the update is coming.</param>
		/// <param name="e">The values associated with this event.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateModuleList(object sender, System.EventArgs e)
		{
			// Every control gets a refreshed list, but the condition reads ObjectFile, which is
			// the first control's file, for all of them.
			foreach(SharcPubLib.Control.ExtModuleCtl te in controlarr)
			{
				// The module list is fetched from the IExt algorithm only when the object file
				// differs from the pslib_StrObf(41300) string.
				if (this.ObjectFile != pslib_StrObf(41300))
						te.ModuleList = (AlgStack[0] as IExt).GetAvailableResources();
			}

		}

		/// <summary>
		/// Handler for the NumValue changed event.
		/// </summary>
		/// <param name="sender">the sender.</param>
		/// <param name="e">The associated values.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void NumberOfPointsChanged(object sender, System.EventArgs e)
		{
			// Communication is turned off before the size binding for the same event runs, since
			// that handler was added later in CreateAlgCtrl.
			this.DisableCommunication();
		}

		/// <summary>
		/// Event handler for the selected value of the module.
		/// </summary>
		/// <param name="sender">the value of the object selected.</param>
		/// <param name="e">The eventargs associated with this event.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectedValueChanged(object sender, System.EventArgs e)
		{
			//Ensure that the device does not hang while communicating a new data size
			this.DisableCommunication();

			//Set the DLC file for the external module and set the parameter memory
			((AlgStack[0] as IExt)).ChangeAlgorithm(this.SelectedModule);
			// NumValues is read after ChangeAlgorithm, so it matches the new module's parameter
			// memory size.
			te.NumValues = (AlgStack[0] as IExt).SizeParameterMem;

			// An existing ParamBuffer is handed to the control as is; otherwise a zero-filled
			// array of NumValues doubles is used, e.g. 4 gives {0,0,0,0}.
			if ((AlgStack[0] as IExt).ParamBuffer != null)
				te.Values = (AlgStack[0] as IExt).ParamBuffer;
			else
				te.Values = new double[te.NumValues];
			//Set the pins for the module to active
			for (int i = 0; i < ((BaseAlgorithm)this.AlgStack[0]).Pins.Count; ++i)
			{
				((BasePin)((BaseAlgorithm)this.AlgStack[0]).Pins[i]).Active = true;
			}
		}

		/// <summary>
		/// Overrides the add algorithm command to also ensure that the DLM has been selected and that the
		/// pins are inactive.
		/// </summary>
		/// <param name="tAlg">The type of the algorithm to add.</param>
		/// <param name="sDspName">The instance name of the algorithm.</param>
		/// <returns>The BaseAlgorithm added.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
		{
			//Add the algorithm first
			BaseAlgorithm b = base.AddAlgorithm(tAlg, sDspName);

			//Loop through the pins for the newly created algorithm if the IExt interface was not
			//defined.
			for (int i = 0; i < b.PinCount; ++i)
			{
				// With | both comparisons are evaluated; a null module compares unequal to the
				// string without throwing, and the check is repeated for every pin. Pins are only
				// deactivated here, never activated.
				if (this.SelectedModule == null | this.SelectedModule == pslib_StrObf(41300))
				{
					(b.Pins[i] as BasePin).Active = false;
				}
			}

			// Pins stay inactive until SelectedValueChanged activates them.
			return b;
		}

		/// <summary>
		/// Overrides the close child forms to also close the form for the IExt algorithm.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CloseChildForms()
		{
			//Close the form
			if (this.controlarr.Count != 0)
				((Control.ExtModuleCtl)this.controlarr[0]).CloseEditor();

			//Go through the life cycle
			base.CloseChildForms();
		}
	}
}
