// Stand-in for the host's Serialization namespace: the DataContract mark of the DLL-defined cells
// that the VDSP designer generates.
using System;

namespace Serialization
{
    /// <summary>Marks a generated cell as saved with the host's document.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataContractAttribute : Attribute
    {
    }
}
