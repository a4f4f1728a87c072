/*
 * The algorithm interface of the DesignSharc cell: the cell asks for an algorithm that implements
 * it (RequiredAlgIntf), and DesignSharcAlg does.
 */
namespace SharcDesigner
{
    public interface ISharcDesigner
    {
    }
}
