/*
 * The property grid's binding tab: it lists the bindable properties of the selected control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;

namespace Win32.DesignerSite
{
    public class BindingTab : PropertyTab
    {
        public override string TabName => "Bindings";

        /// <summary>A blank picture (the tab's own picture is not shipped).</summary>
        public override Bitmap Bitmap => new Bitmap(16, 16);

        public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(component, new Attribute[] { BindableAttribute.Yes });
        }
    }
}
