// The host's part for the designer cell of SharcDesignerVDSP (002): a DesignSharcVDSP cell on the
// host's algorithm editor (the form named frmAlgorithmEditor_new), right-clicked, and its "Show
// Designer" item picked. The designer window then runs in the host's message loop; closing it
// ends the command.
extern alias vdsp;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Northwoods.Go;
using vdsp::SharcDesignerVDSP;

namespace SharcHostExample
{
    static class CommandDesignerVDSP
    {
        [Command("designer-vdsp", "[project.stu]  the DesignSharcVDSP cell's Show Designer (optionally opening a project); ends when the window closes")]
        static int DesignerVdsp(string[] args)
        {
            var host = new Form { Name = "frmAlgorithmEditor_new", Text = "Algorithm editor", Size = new Size(400, 300) };
            var view = new GoView { Dock = DockStyle.Fill };
            host.Controls.Add(view);
            var cell = new DesignSharcVDSP { Text = "SharcDesign1" };
            GoContextMenu menu = null;
            view.MenuShowing += (m, pt) => menu = m;
            host.Shown += (s, e) =>
            {
                cell.OnContextClick(new GoInputEventArgs { ViewPoint = new Point(20, 20) }, view);
                foreach (MenuItem item in menu.MenuItems)
                {
                    Console.WriteLine("menu item: " + item.Text);
                    if (item.Text == "Show Designer")
                        item.PerformClick();
                }
                SharcDesignerMain window = cell.DesignWin;
                Console.WriteLine("designer window \"" + window.Text + "\" shown: " + window.Visible + ", owner " + window.Owner?.Name);
                window.FormClosed += (s2, e2) => host.Close();
                if (args.Length > 0)
                {
                    window.Open(Path.GetFullPath(args[0]), true);
                    Console.WriteLine("opened: " + window.Text);
                }
            };
            Application.Run(host);
            return 0;
        }
    }
}
