// Stand-in for Infragistics.Win (not served by any registry): the appearance object that the
// designers' toolbar tools carry. Its image is shown on the tool's menu item when it is a picture.
namespace Infragistics.Win
{
    public class Appearance
    {
        public object Image;
    }
}
