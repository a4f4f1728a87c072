// The host's cells for the 003 part 3 algorithms that read their cell: the lookup tables and the
// polynomial (how long the table is), the delays and the flanger (the longest delay, held by the
// cell's first control) and the chimes (how many points). `alg` drops an algorithm into the cell
// that requires one of its interfaces; Setting=value on its command line sets these settings.
using System;
using Analog.BaseLib.Cell;
using RALDARENCtrls;

namespace SharcHostExample
{
    /// <summary>The host's lookup-table cell: the number of values of its table.</summary>
    [Serializable, RequiredAlgIntf(typeof(ILookupTable))]
    class HostLUTCell : TableLookupElements
    {
    }

    /// <summary>The host's two-dimensional lookup-table cell: X by Y values.</summary>
    [Serializable, RequiredAlgIntf(typeof(I2DLookupTable))]
    class HostLUT2DCell : TableLookupElements2D
    {
    }

    /// <summary>The host's polynomial cell: the number of coefficients.</summary>
    [Serializable, RequiredAlgIntf(typeof(SharcPubLib.IPolyAlg))]
    class HostPolynomialCell : Polynomial
    {
    }

    /// <summary>The host's sample delay cell: its control holds the longest delay (WeldeLin.Delay).</summary>
    [Serializable, RequiredAlgIntf(typeof(IMultipleCtrlDelayAlg))]
    class HostDelayCell : HostCell
    {
        public override System.Windows.Forms.Control CreateAlgCtrl(int a) => new WeldeLin.Delay();
    }

    /// <summary>The host's voltage-controlled delay cell (WeldeLin.VoltageDelay).</summary>
    [Serializable, RequiredAlgIntf(typeof(IVoltageControlledDelayAlg))]
    class HostVoltageDelayCell : HostCell
    {
        public override System.Windows.Forms.Control CreateAlgCtrl(int a) => new WeldeLin.VoltageDelay();
    }

    /// <summary>The host's flanger cell (WeldeLin.FlangeCtrl).</summary>
    [Serializable, RequiredAlgIntf(typeof(IFlange))]
    class HostFlangeCell : HostCell
    {
        public override System.Windows.Forms.Control CreateAlgCtrl(int a) => new WeldeLin.FlangeCtrl();
    }

    /// <summary>The host's chime cells: the number of points of the envelope and of the gain table.</summary>
    [Serializable, RequiredAlgIntf(new[] { typeof(IIndividualChime), typeof(IChimeVCO), typeof(IChimeWGain) })]
    class HostChimeCell : HostCell, IChimeCell, IChimeWGainGUI
    {
        public int NumberOfPoints { get; set; } = 4;
        public int NumberOfFreqPoints { get; set; } = 4;
        public int NumberOfGainPoints { get; set; } = 4;
    }
}
