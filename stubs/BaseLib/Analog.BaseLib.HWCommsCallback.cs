// Stand-in for the host's Analog.BaseLib.HWCommsCallback: how a read reply reaches an IC.
using Analog.BaseLib.IC;

namespace Analog.BaseLib.HWCommsCallback
{
    /// <summary>Implemented by ICs that take read-back replies.</summary>
    public interface IReadCallback
    {
        void DataReady(PackageReturn pack);
    }
}
