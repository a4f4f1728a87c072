/*
 * The algorithm interface that the DesignSharcVDSP cell requires of its algorithm
 * (RequiredAlgIntf); DesignSharcVDSPAlg implements it.
 */
namespace SharcDesignerVDSP
{
    public interface ISharcDesignerVDSP
    {
    }
}
