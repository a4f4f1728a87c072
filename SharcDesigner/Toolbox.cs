/*
 * The designer's toolbox: a list of the controls that can be put on the control panel, offered to
 * the design surface as its IToolboxService. Double-clicking an entry puts a new control of that
 * kind on the panel of DesignerHost (below the controls already there); dragging an entry onto the
 * panel, or selecting it and clicking the panel, lets the surface's designer place it. Other
 * programs add their own controls through AddToolboxItem.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace SharcDesigner
{
    /// <summary>
    /// Keeps a ListBox whose first entry is the plain string Pointer and whose other entries are
    /// ToolboxItem objects, and answers every IToolboxService query from that one list. Category
    /// and host arguments are ignored, so every overload reads or changes the same list, and
    /// creator registration does nothing. A double-click runs AddToPanel, which places the new
    /// controls on DesignerHost's root control in one designer transaction. A left-button drag
    /// wraps the selected item with SerializeToolboxItem, and DeserializeToolboxItem unwraps it.
    /// DesignerHost must be set before anything can be added.
    /// </summary>
    public class Toolbox : UserControl, IToolboxService
    {
        /// <summary>
        /// This entry is not a ToolboxItem, so while it is selected GetSelectedToolboxItem returns
        /// null, which means there is no control to place.
        /// </summary>
        private const string Pointer = "Pointer";
        private readonly ListBox list = new ListBox();

        public Toolbox()
        {
            list.Dock = DockStyle.Fill;
            // With IntegralHeight off, the docked list fills its whole height instead of shrinking
            // to fit whole rows.
            list.IntegralHeight = false;
            list.Items.Add(Pointer);
            foreach (Type type in new[]
            {
                typeof(Button), typeof(CheckBox), typeof(ComboBox), typeof(DomainUpDown), typeof(GroupBox), typeof(Label),
                typeof(LinkLabel), typeof(ListBox), typeof(NumericUpDown), typeof(Panel), typeof(PictureBox), typeof(RadioButton),
                typeof(TextBox), typeof(TrackBar),
            })
                list.Items.Add(new ToolboxItem(type));
            list.SelectedIndex = 0;
            list.DoubleClick += List_DoubleClick;
            list.MouseMove += List_MouseMove;
            Controls.Add(list);
        }

        /// <summary>The host of the design surface that new controls go to.</summary>
        public IDesignerHost DesignerHost { get; set; }

        public string FilePath { get; set; }

        public string SelectedCategory { get; set; }

        /// <summary>
        /// An empty set, because categories are ignored throughout.
        /// </summary>
        public CategoryNameCollection CategoryNames => new CategoryNameCollection(new string[0]);

        /// <summary>Puts a new control of the item's kind on the panel, under the last control, and selects it.</summary>
        public IComponent[] AddToPanel(ToolboxItem item)
        {
            Control root = DesignerHost?.RootComponent as Control;
            // A missing host, a root that is not a Control, or a double-click on Pointer (null
            // item) all return null without changes.
            if (root == null || item == null)
                return null;
            // The creation, move and reparenting are grouped into one designer action; if an
            // exception skips Commit, disposing the transaction cancels it.
            using (DesignerTransaction transaction = DesignerHost.CreateTransaction("Add " + item.DisplayName))
            {
                IComponent[] created = item.CreateComponents(DesignerHost);
                // The start is 8 pixels below the lowest existing control: controls ending at 40
                // and 75 give y = 83, and an empty panel gives 8.
                int y = 8;
                foreach (Control c in root.Controls)
                    y = Math.Max(y, c.Bottom + 8);
                foreach (IComponent component in created)
                    if (component is Control control && control.Parent == null)
                    {
                        // Setting these through property descriptors, not directly, lets the
                        // designer raise change notifications for them.
                        TypeDescriptor.GetProperties(control)["Location"].SetValue(control, new Point(8, y));
                        TypeDescriptor.GetProperties(control)["Parent"].SetValue(control, root);
                        // Each further created control goes 8 pixels below the one just placed.
                        y = control.Bottom + 8;
                    }
                transaction.Commit();
                ((ISelectionService)DesignerHost.GetService(typeof(ISelectionService)))?.SetSelectedComponents(created);
                return created;
            }
        }

        private void List_DoubleClick(object sender, EventArgs e)
        {
            AddToPanel(list.SelectedItem as ToolboxItem);
        }

        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            // Pointer is a string, so it never starts a drag; DoDragDrop returns only when the
            // drag ends.
            if (e.Button == MouseButtons.Left && list.SelectedItem is ToolboxItem item)
                list.DoDragDrop(SerializeToolboxItem(item), DragDropEffects.Copy);
        }

        /// <summary>
        /// Creators are not stored, so the RemoveCreator overloads have nothing to remove.
        /// </summary>
        public void AddCreator(ToolboxItemCreatorCallback creator, string format) { }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host) { }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host) => AddToolboxItem(toolboxItem);

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host) => AddToolboxItem(toolboxItem);

        public void AddToolboxItem(ToolboxItem toolboxItem) => list.Items.Add(toolboxItem);

        public void AddToolboxItem(ToolboxItem toolboxItem, string category) => AddToolboxItem(toolboxItem);

        /// <summary>
        /// Anything that is not an IDataObject holding a ToolboxItem, including null, gives null.
        /// </summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject) =>
            (serializedObject as IDataObject)?.GetData(typeof(ToolboxItem)) as ToolboxItem;

        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host) => DeserializeToolboxItem(serializedObject);

        public ToolboxItem GetSelectedToolboxItem() => list.SelectedItem as ToolboxItem;

        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) => GetSelectedToolboxItem();

        public ToolboxItemCollection GetToolboxItems()
        {
            var items = new ArrayList();
            // The Pointer string is skipped, so the collection holds only real items.
            foreach (object o in list.Items)
                if (o is ToolboxItem)
                    items.Add(o);
            return new ToolboxItemCollection((ToolboxItem[])items.ToArray(typeof(ToolboxItem)));
        }

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host) => GetToolboxItems();

        public ToolboxItemCollection GetToolboxItems(string category) => GetToolboxItems();

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) => GetToolboxItems();

        /// <summary>
        /// The host and filter attributes are not used; support means only that a ToolboxItem can
        /// be unpacked.
        /// </summary>
        public bool IsSupported(object serializedObject, IDesignerHost host) => DeserializeToolboxItem(serializedObject) != null;

        public bool IsSupported(object serializedObject, ICollection filterAttributes) => DeserializeToolboxItem(serializedObject) != null;

        public bool IsToolboxItem(object serializedObject) => DeserializeToolboxItem(serializedObject) != null;

        public bool IsToolboxItem(object serializedObject, IDesignerHost host) => IsToolboxItem(serializedObject);

        void IToolboxService.Refresh() => list.Refresh();

        public void RemoveCreator(string format) { }

        public void RemoveCreator(string format, IDesignerHost host) { }

        public void RemoveToolboxItem(ToolboxItem toolboxItem) => list.Items.Remove(toolboxItem);

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category) => RemoveToolboxItem(toolboxItem);

        /// <summary>After the surface placed the selected control, the pointer is selected again.</summary>
        public void SelectedToolboxItemUsed() => list.SelectedIndex = 0;

        /// <summary>
        /// The format name is the ToolboxItem type's full name, which is the name
        /// GetData(typeof(ToolboxItem)) looks up in DeserializeToolboxItem.
        /// </summary>
        public object SerializeToolboxItem(ToolboxItem toolboxItem) => new DataObject(typeof(ToolboxItem).FullName, toolboxItem);

        /// <summary>
        /// Returning false leaves the cursor to the design surface.
        /// </summary>
        public bool SetCursor() => false;

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            // A null item means selecting Pointer, so nothing is placed on the next click.
            if (toolboxItem == null)
                list.SelectedIndex = 0;
            else
                list.SelectedItem = toolboxItem;
        }
    }
}
