// Stand-in for the part of the host's RALDARENCtrls namespace that sits in BaseLib.dll: the
// interfaces of SharcPubLib's base algorithm. The VDSP designer's generated libraries derive from
// that algorithm and are compiled against BaseLib.dll, not RALDARENCtrls.dll (see
// stubs/RALDARENCtrls for the rest of the namespace).
namespace RALDARENCtrls
{
    /// <summary>Marks algorithms that compute in floating point.</summary>
    public interface IDspFloatingPoint
    {
    }
}
