/*
 * The designer's own controls for the control panel: the control assignment manager binds
 * run-time parameters only to these types (by full name) and looks for bindable controls inside
 * the grouping ones. The main window adds them to the toolbox.
 */
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    public class MyButton : Button
    {
    }

    public class MyGroupBox : GroupBox
    {
    }

    public class MyHSlider : HScrollBar
    {
    }

    public class MyLabel : Label
    {
    }

    public class MyPanel : Panel
    {
    }

    public class MyVSlider : VScrollBar
    {
    }
}
