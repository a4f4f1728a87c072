// Stand-in for the host's RALDARENCtrls.Compressor.Peak_NoPost: the interface its full-range peak
// compressor cell (without post gain) asks of its algorithms.
namespace RALDARENCtrls.Compressor.Peak_NoPost
{
    /// <summary>Marks full-range peak compressors without gain.</summary>
    public interface IPeakingCompNGFullRange
    {
    }
}
