using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    /// <summary>
    /// Dialog to assign a runtime parameter to a UI control (slider)
    /// </summary>
    public partial class ControlAssignmentDlg : Form
    {
    }
}
