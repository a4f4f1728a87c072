// Stand-in for the host's RALDARENCtrls.Filters: the contracts between the host's filter cells
// (crossover, multiple filter select, parametric EQ select) and the algorithms they hold.
namespace RALDARENCtrls.Filters
{
    /// <summary>Marks two-way crossover algorithms.</summary>
    public interface ICrossover2Way
    {
    }

    /// <summary>Marks three-way crossover algorithms.</summary>
    public interface ICrossover3Way
    {
    }

    /// <summary>Marks crossover filter algorithms (the host's crossover cell).</summary>
    public interface ICrossoverFilterAlg
    {
    }

    /// <summary>Marks filter-select algorithms that take one biquad at a time.</summary>
    public interface IIndividualBiQuad
    {
    }

    /// <summary>Marks parametric EQ algorithms that take one biquad at a time.</summary>
    public interface IIndividualBiQuadPEQ
    {
    }

    /// <summary>Marks algorithms held by the host's multiple filter select cell.</summary>
    public interface IMultipleFilterSelect
    {
    }

    /// <summary>The host's multiple filter select cell as its algorithms see it.</summary>
    public interface IMultipleFilterSelectCell
    {
        /// <summary>How many filters the cell holds.</summary>
        int NumberOfFilters { get; }
        /// <summary>True while the cell is being loaded from a file.</summary>
        bool JustLoaded { get; }
        /// <summary>The filter shown in the cell (0-based).</summary>
        int SelectedFilter { get; }
    }

    /// <summary>Marks parametric EQ algorithms (the host's PEQ select cell).</summary>
    public interface IParamEQ
    {
    }

    /// <summary>The host's parametric EQ select cell as its algorithms see it.</summary>
    public interface IPEQSelectCell
    {
        /// <summary>How many filters the cell holds.</summary>
        int NumberOfFilters { get; }
    }
}
