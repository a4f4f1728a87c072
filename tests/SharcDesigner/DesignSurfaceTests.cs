using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class DesignSurfaceTests
    {
        /// <summary>Toolbox drops are placed on the panel and undone by the Undo key, a copied control is pasted as a second one, Redo puts an undone toolbox drop back on the panel, and drops work beside a NumericUpDown.</summary>
        [Fact]
        public void Copied_controls_are_pasted_and_undone_drops_redone()
        {
            SigmaMessageBox.SuppressDialogs = true;
            var main = new SharcDesignerMain();
            var surface = DesignerProject.Field<DesignSurfaceExt>(main, "surface");
            var toolbox = DesignerProject.Field<Toolbox>(main, "toolbox1");
            var panel = (Control)surface.GetIDesignerHost().RootComponent;

            toolbox.AddToPanel(new ToolboxItem(typeof(Button)));
            DesignerProject.Call(main, "PerformAction", "Copy");
            DesignerProject.Call(main, "PerformAction", "Paste");
            Assert.Equal(2, panel.Controls.Count);

            toolbox.AddToPanel(new ToolboxItem(typeof(TextBox)));
            Assert.True(surface.IsModified);
            DesignerProject.Call(main, "ProcessShortcuts", "Undo");
            Assert.Equal(2, panel.Controls.Count);
            DesignerProject.Call(main, "ProcessShortcuts", "Redo");
            Assert.IsType<TextBox>(panel.Controls[2]);
            Assert.Same(panel, panel.Controls[2].Parent);

            toolbox.AddToPanel(new ToolboxItem(typeof(NumericUpDown)));
            toolbox.AddToPanel(new ToolboxItem(typeof(Label)));
            Assert.Equal(5, panel.Controls.Count);
        }

        /// <summary>A right click with one tray component (not a control) selected shows the surface's menu.</summary>
        [Fact]
        public void The_menu_shows_with_a_tray_component_selected()
        {
            SigmaMessageBox.SuppressDialogs = true;
            var main = new SharcDesignerMain();
            main.Show();
            IDesignerHost host = DesignerProject.Field<DesignSurfaceExt>(main, "surface").GetIDesignerHost();
            bool shown = DesignerProject.MenuShowsWithATrayComponentSelected(host);
            main.Hide();

            Assert.True(shown);
        }

        /// <summary>The toolbar's Select All and Delete reach the focused box of the library properties pane.</summary>
        [Fact]
        public void Edit_keys_reach_the_focused_box_of_the_properties_pane()
        {
            var form = new Form();
            var pane = new CellBuilderDlg { Dock = DockStyle.Fill };
            form.Controls.Add(pane);
            form.Show();
            var box = DesignerProject.Field<TextBox>(pane, "tbName");
            box.Text = "Gain";
            box.Focus();
            Application.DoEvents();

            pane.PerformAction("Select All");
            pane.PerformAction("Delete");

            Assert.Equal("", box.Text);
            form.Close();
        }
    }
}
