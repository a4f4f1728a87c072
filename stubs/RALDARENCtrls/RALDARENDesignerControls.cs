// Stand-in for the host's RALDARENDesignerControls namespace: RALDARENDesignerDock, whose assembly
// the designers' type resolution searches for designer control types.
using System.Windows.Forms;

namespace RALDARENDesignerControls
{
    public class RALDARENDesignerDock : UserControl
    {
    }
}
