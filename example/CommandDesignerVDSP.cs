// The host's part for the designer cell of SharcDesignerVDSP: a DesignSharcVDSP cell on the
// host's algorithm editor (the form named frmAlgorithmEditor_new), right-clicked, and its "Show
// Designer" item picked. The designer window then runs in the host's message loop; closing it
// ends the command. And a cell of a library it built, as the host loads one.
extern alias vdsp;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GenericLib;
using Northwoods.Go;
using vdsp::SharcDesignerVDSP;

namespace SharcHostExample
{
    /// <summary>
    /// Two commands that drive the VDSP designer's cells the way the host does. designer-vdsp opens
    /// the designer window from a cell's context menu. vdspcell loads a built cell library, gives
    /// its panel an algorithm and moves its scroll bars.
    /// </summary>
    static class CommandDesignerVDSP
    {
        [Command("designer-vdsp", "[project.stu]  the DesignSharcVDSP cell's Show Designer (optionally opening a project); ends when the window closes")]
        static int DesignerVdsp(string[] args)
        {
            var host = new Form { Name = "frmAlgorithmEditor_new", Text = "Algorithm editor", Size = new Size(400, 300) };
            var view = new GoView { Dock = DockStyle.Fill };
            host.Controls.Add(view);
            var cell = new DesignSharcVDSP { Text = "SharcDesign1" };
            // Set by the MenuShowing handler below when the cell's OnContextClick shows its menu
            // through the view. The loop at the menu items relies on that handler having run
            // during that call.
            GoContextMenu menu = null;
            view.MenuShowing += (m, pt) => menu = m;
            // The clicks run in Shown, so the host form already exists on screen and has the name
            // the cell looks for when it opens its window.
            host.Shown += (s, e) =>
            {
                cell.OnContextClick(new GoInputEventArgs { ViewPoint = new Point(20, 20) }, view);
                foreach (MenuItem item in menu.MenuItems)
                {
                    Console.WriteLine("menu item: " + item.Text);
                    if (item.Text == "Show Designer")
                        item.PerformClick();
                }
                // DesignWin is read only after Show Designer has been clicked, because that click
                // is what creates and shows the window.
                SharcDesignerMain window = cell.DesignWin;
                Console.WriteLine("designer window \"" + window.Text + "\" shown: " + window.Visible + ", owner " + window.Owner?.Name);
                // Closing the designer closes the host form. That ends Application.Run below, so
                // the command returns 0.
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

        [Command("vdspcell", "<library.dll> [control=value...]  a cell the VDSP designer built: its panel, its algorithm on a SharcDSP; each control set prints the packages (Xvfb)")]
        static int VdspCell(string[] args)
        {
            Assembly lib = Assembly.LoadFrom(Path.GetFullPath(args[0]));
            // Creates an instance of the first type in the library that can be assigned to DLL. If
            // there is none, First throws and the command stops.
            DLL cell = (DLL)Activator.CreateInstance(lib.GetTypes().First(t => typeof(DLL).IsAssignableFrom(t)));
            cell.ValueChanged += name => Console.WriteLine("  value changed: " + name);
            var (doc, ic) = CommandIC.NewDesign("213xx");
            CaptureDriver capture = new CaptureDriver();
            ic.Driver = capture;
            var alg = CommandIC.Place(doc, ic, lib.GetTypes().First(t => typeof(SharcPubLib.BaseSharcAlgorithm).IsAssignableFrom(t)), "Cell1");
            // the host hands the cell's proxy its algorithm and asks for the panel
            object proxy = cell.GetType().GetField("m_proxy").GetValue(cell);
            ((IList)proxy.GetType().GetField("Algorithms").GetValue(proxy)).Add(alg);
            // FixedControls is built only after the algorithm has been added to the proxy's
            // Algorithms list, so the panel is created with the algorithm already present.
            cell.FixedControls = cell.iCellFixedConfigure(new FixedArgument());
            Control panel = (Control)cell.FixedControls;
            Form window = new Form { Text = cell.GetType().Name };
            window.Controls.Add(panel);
            window.Show();
            // An empty value list is sent with index 1 before any control moves. This captures
            // what the algorithm writes by itself.
            alg.ReceiveData(new ArrayList(), 1);
            Console.WriteLine("{0} with {1}; written:", cell.GetType().Name, alg.GetType().Name);
            CommandIC.PrintPackages(capture.Written);
            foreach (string s in args.Skip(1))
            {
                // Cleared for each setting, so the printout below shows only the packages that
                // this one scroll-bar change wrote.
                capture.Written.Clear();
                // "Gain=12" gives the field name Gain and the value 12. Only the first two parts
                // are used, and the value is parsed with the current culture.
                string[] set = s.Split('=');
                Console.WriteLine("set " + s + ":");
                // The name must be a public field of the panel that holds a ScrollBar. Setting
                // Value raises the control's own change handling, as a drag by the user would.
                CommandIC.Step("set " + s, () => ((ScrollBar)panel.GetType().GetField(set[0]).GetValue(panel)).Value = int.Parse(set[1]));
                CommandIC.PrintPackages(capture.Written);
            }
            window.Close();
            return 0;
        }
    }
}
