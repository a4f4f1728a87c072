// The host's part for the designer cell of SharcDesigner: a DesignSharc cell on the host's
// schematic window (the form named ContainerForm), right-clicked, and its "Show Window" item
// picked. The designer window then runs in the host's message loop; closing it ends the command.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Analog.BaseLib.Cell;
using Northwoods.Go;
using SharcDesigner;

namespace SharcHostExample
{
    static class CommandDesigner
    {
        [Command("designer", "[project.sgui]  the DesignSharc cell's Show Window (optionally opening a project); ends when the window closes")]
        static int Designer(string[] args)
        {
            var host = new Form { Name = "ContainerForm", Text = "Schematic", Size = new Size(400, 300) };
            var view = new GoView { Dock = DockStyle.Fill };
            host.Controls.Add(view);
            var cell = new DesignSharc { Text = "Design1" };
            host.Shown += (s, e) =>
            {
                var click = new Timer { Interval = 300 };
                click.Tick += (s2, e2) =>
                {
                    // The user picks Show Window in the cell's menu, which closes the menu.
                    click.Stop();
                    var menu = (ContextMenu)typeof(BaseCell).GetField("cm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cell);
                    foreach (MenuItem item in menu.MenuItems)
                        if (item.Text == "Show Window")
                            item.PerformClick();
                    typeof(ContextMenu).GetMethod("Hide", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(menu, null);
                    SharcDesignerMain window = cell.DesignWin;
                    Console.WriteLine("designer window \"" + window.Text + "\" shown: " + window.Visible + ", owner " + window.Owner?.Name);
                    window.FormClosed += (s3, e3) => host.Close();
                    if (args.Length > 0)
                        window.Open(Path.GetFullPath(args[0]), true);
                };
                click.Start();
                cell.OnContextClick(new GoInputEventArgs { ViewPoint = new Point(20, 20) }, view);
            };
            Application.Run(host);
            return 0;
        }
    }
}
