/*
 * What a designer window asks of its design surface through the interface: the designer host,
 * the loader, the surface commands (DoAction), the root control's name, the modified state and
 * the control-to-parameter assignments.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace SharcDesigner
{
    public interface IDesignSurfaceExt
    {
        BasicDesignerLoader Loader { get; }

        bool IsModified { get; }

        string RootControlName { get; }

        void DoAction(string command);

        IDesignerHost GetIDesignerHost();

        void LoadAssignments(XmlTextReader reader);

        void SetControlParameters(List<string> realTimeParamList, List<string> realTimeBufferList);
    }
}
