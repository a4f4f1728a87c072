// The host's cell for the running average algorithm (SharcPubLib/src/Algorithms): the longest average the cell
// allows (MaxN). `alg` drops an algorithm into the cell that requires one of its interfaces;
// Setting=value on its command line sets the cell's settings. (The gain envelopes go to the host's
// chime cell of CommandAlgorithms3.cs, which holds their breakpoint counts.)
using System;
using Analog.BaseLib.Cell;
using RALDARENCtrls;

namespace SharcHostExample
{
    /// <summary>The host's running average cell: the longest average it allows its algorithm.</summary>
    [Serializable, RequiredAlgIntf(typeof(IRunningAvg))]
    class HostRunningAvgCell : HostCell, IMaxN
    {
        public int MaxN { get; set; } = 100;

        public int GetMaxNValue() => MaxN;
    }
}
