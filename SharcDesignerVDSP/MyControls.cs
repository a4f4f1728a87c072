/*
 * The designer's own controls for the control panel: the control assignment manager binds
 * run-time parameters only to these types (by full name) and looks for bindable controls inside
 * the grouping ones. The designer's toolbox offers them besides the standard controls. A built
 * cell binds an assigned control (its event and property "All") by adding its listener to All,
 * which the control raises on each change.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    public class MyButton : Button
    {
        public GenericLib.RegulatorListener All;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            All?.Invoke(this, e);
        }
    }

    public class MyGroupBox : GroupBox
    {
    }

    public class MyHSlider : HScrollBar
    {
        public GenericLib.RegulatorListener All;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            All?.Invoke(this, e);
        }
    }

    public class MyLabel : Label
    {
        public GenericLib.RegulatorListener All;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            All?.Invoke(this, e);
        }
    }

    public class MyPanel : Panel
    {
    }

    public class MyVSlider : VScrollBar
    {
        public GenericLib.RegulatorListener All;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            All?.Invoke(this, e);
        }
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
