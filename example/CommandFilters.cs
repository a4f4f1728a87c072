// The host's filter cells for the filter, FIR, crossover and tone algorithms (SharcPubLib/src/Algorithms): what
// the algorithms ask their cell (table size, filter count, selected filter, index steps) and the
// EQ cells' Invert check box, kept as UI data through DefineUI. `alg` drops an algorithm into the
// cell that requires one of its interfaces; Setting=value on its command line sets these settings.
using System;
using System.Windows.Forms;
using Analog.BaseLib.Cell;
using Analog.Data;
using RALDARENCtrls;
using RALDARENCtrls.Filters;

namespace SharcHostExample
{
    /// <summary>The host's EQ cell: an Invert flag per repeat (UI data "Invert", as its check box keeps it).</summary>
    [Serializable, RequiredAlgIntf(new[] { typeof(IEQ), typeof(IMultiEQ), typeof(IFirst) })]
    class HostEQCell : HostCell
    {
        public override Control CreateAlgCtrl(int a)
        {
            DefineUInoBinding(a, "Invert", Invert);
            return null;
        }

        private bool invert;

        /// <summary>Sets (or clears) the Invert flag of every repeat of the cell.</summary>
        public bool Invert
        {
            get => invert;
            set
            {
                invert = value;
                for (int r = 0; r < AlgStack[0].RepCount; r++)
                    ((IUIData)UIs.GetUIRep(r)["Invert"]).Data = value;
            }
        }
    }

    /// <summary>The host's FIR cell: the number of taps of its table.</summary>
    [Serializable, RequiredAlgIntf(typeof(IFIRAlg))]
    class HostFIRCell : HostCell, IFIR
    {
        public int NumberOfElementsInTable { get; set; } = 8;
    }

    /// <summary>The host's multiple filter select cell: how many filters, which one is shown.</summary>
    [Serializable, RequiredAlgIntf(typeof(IMultipleFilterSelect))]
    class HostFilterSelectCell : HostCell, IMultipleFilterSelectCell
    {
        public int NumberOfFilters { get; set; } = 2;
        public bool JustLoaded { get; set; }
        public int SelectedFilter { get; set; }
    }

    /// <summary>The host's parametric EQ select cell: how many filters.</summary>
    [Serializable, RequiredAlgIntf(typeof(IParamEQ))]
    class HostPEQCell : HostCell, IPEQSelectCell
    {
        public int NumberOfFilters { get; set; } = 2;
    }

    /// <summary>The host's tone cells with index lookup tables: how many steps the index runs over.</summary>
    [Serializable, RequiredAlgIntf(new[] { typeof(IParamToneIndex), typeof(IParamToneIndexwStep) })]
    class HostToneCell : HostCell, IParamToneCell, IXOverLkUpSlwCell
    {
        public int GetNumberOfSteps { get; set; } = 5;
    }
}
