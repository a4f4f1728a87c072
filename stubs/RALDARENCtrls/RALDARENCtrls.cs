// Stand-in for the host's RALDARENCtrls: host cells, cell/algorithm interfaces and EQAlg.
using System;
using Analog.BaseLib.Cell;

namespace RALDARENCtrls
{
    /// <summary>The host's audio input cell (its toolbox icon is shared by the input cells).</summary>
    [Serializable]
    public class ICInput : BaseCell
    {
    }

    /// <summary>A hardware controller block (feedback controllers in memory).</summary>
    public interface IController
    {
    }

    /// <summary>Marks algorithms that compute in floating point.</summary>
    public interface IDspFloatingPoint
    {
    }

    /// <summary>Marks feedback algorithms (their output is read back as an input).</summary>
    public interface IFeedback
    {
    }

    /// <summary>Marks feedback algorithms of any IC family.</summary>
    public interface IGeneralFeedback
    {
    }

    /// <summary>Marks algorithms that take a hardware output channel.</summary>
    public interface IOutputResources
    {
    }

    /// <summary>Marks algorithms allowed on every IC family.</summary>
    public interface ISystemAllAlg
    {
    }

    /// <summary>The host's audio output cell (its toolbox icon is shared by the output cells).</summary>
    [Serializable]
    public class OutputCell : BaseCell
    {
    }

    /// <summary>One hardware channel of an IC: its 1-based number and whether a block holds it.</summary>
    [Serializable]
    public struct SpecificHardware
    {
        public int number;
        public bool used;
    }
}
