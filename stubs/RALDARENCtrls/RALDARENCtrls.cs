// Stand-in for the host's RALDARENCtrls: host cells, cell/algorithm interfaces and EQAlg.
using System;

namespace RALDARENCtrls
{
    /// <summary>One hardware channel of an IC: its 1-based number and whether a block holds it.</summary>
    public struct SpecificHardware
    {
        public int number;
        public bool used;
    }
}
