// The host's cells for the algorithms of SharcPubLib/src/Algorithms that read their cell: the lookup tables and the
// polynomial (how long the table is), the delays and the flanger (the longest delay, held by the
// cell's first control) and the chimes (how many points). `alg` drops an algorithm into the cell
// that requires one of its interfaces; Setting=value on its command line sets these settings.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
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

    /// <summary>The host's read-back cell: shows the value its algorithm reads back from the IC.</summary>
    [Serializable, RequiredAlgIntf(typeof(IReadBack))]
    class HostReadBackCell : HostCell
    {
        public override void RenderData(object sender, PackageReturn pack)
        {
            Console.WriteLine("RenderData from {0}: {1} = {2}", ((BaseAlgorithm)sender).Text, pack?.Name,
                pack?.ReturnData == null ? "no reply" : string.Join(", ", pack.ReturnData.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>The host's chime cells: the number of points of the envelope and of the gain table.</summary>
    [Serializable, RequiredAlgIntf(new[] { typeof(IIndividualChime), typeof(IChimeVCO), typeof(IChimeWGain) })]
    class HostChimeCell : HostCell, IChimeCell, IChimeWGainGUI
    {
        public int NumberOfPoints { get; set; } = 4;
        public int NumberOfFreqPoints { get; set; } = 4;
        public int NumberOfGainPoints { get; set; } = 4;
    }

    static class CommandAlgorithms3
    {
        [Command("algread", "<Class> [value [request values...]]  a read-back algorithm on an IC wired to the board stand-in: the value is in its parameter word, its cell asks, the reply comes back (ReadCallBack, RenderData)")]
        static int AlgRead(string[] args)
        {
            var (doc, ic) = CommandIC.NewDesign("213xx");
            Analog.BaseLib.Channel.USBiBoard board = CommandIC.Connect(ic);
            BaseAlgorithm alg = CommandIC.Place(doc, ic, CommandIC.PluginType(args[0]), args[0] + "1");
            Console.WriteLine("{0} in {1} on {2}, wired to the board", alg.Text, alg.Cell.GetType().Name, ic.Name);
            // what the DSP program leaves in the block's parameter word
            FloatPackage word = new FloatPackage(alg, ic, alg.Text + "_value") { DoubleValue = args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 0.5 };
            Console.WriteLine("board word {0:X} = {1}: write {2}", word.address, word.DoubleValue, ic.Write(word));
            board.Log = Console.Out;
            // the cell asks its algorithm for the value (its request button), with its settings if any
            ArrayList request = new ArrayList(args.Skip(2).Select(v => v.EndsWith("i") ? (object)int.Parse(v.TrimEnd('i'), CultureInfo.InvariantCulture)
                : double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : v).ToArray());
            CommandIC.Step("ReceiveData", () => alg.ReceiveData(request, 0));
            return 0;
        }
    }
}
