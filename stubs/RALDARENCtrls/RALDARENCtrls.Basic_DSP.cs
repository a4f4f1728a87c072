// Stand-in for the host's RALDARENCtrls.Basic_DSP: interfaces of the basic arithmetic blocks.
namespace RALDARENCtrls.Basic_DSP
{
    /// <summary>Marks signal adder algorithms.</summary>
    public interface IAdderAlg
    {
    }

    /// <summary>Marks signal subtractor algorithms.</summary>
    public interface ISubAlg
    {
    }
}
