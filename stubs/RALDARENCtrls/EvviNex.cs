// Stand-in for the host's EvviNex namespace (in RALDARENCtrls): interfaces of the summation blocks.
namespace EvviNex
{
    /// <summary>Marks sum-of-squares algorithms.</summary>
    public interface ISqSummation
    {
    }

    /// <summary>Marks summation algorithms.</summary>
    public interface ISummation
    {
    }
}
