/*
 * The designer's own controls for the control panel: the control assignment manager binds
 * run-time parameters only to these types (by full name) and looks for bindable controls inside
 * the grouping ones. The designer's toolbox offers them besides the standard controls.
 */
using System;
using System.Drawing.Design;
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

    /// <summary>
    /// The toolbox of both designers, with this designer's own controls added.
    /// </summary>
    public class Toolbox : SharcDesigner.Toolbox
    {
        public Toolbox()
        {
            foreach (Type t in new Type[] { typeof(MyButton), typeof(MyGroupBox), typeof(MyHSlider), typeof(MyLabel), typeof(MyPanel), typeof(MyVSlider) })
                AddToolboxItem(new ToolboxItem(t));
        }
    }
}
