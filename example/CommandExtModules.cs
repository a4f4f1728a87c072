// The host's part for the external-module jobs of SharcPubLib: building an external
// module for the IC's tool chain, the external module cell with its algorithm, and the plug-in
// compatibility audit the host runs in debug mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcHostExample
{
    static class CommandExtModules
    {
        [Command("extmodule", "<module library or DLM image> [tool chain]  BuildExternalModule (RR... or other), the External Module cell, plug-in audit (Xvfb)")]
        static int ExtModule(string[] args)
        {
            var (doc, ic) = CommandIC.NewDesign("213xx");
            CaptureDriver capture = new CaptureDriver();
            ic.Driver = capture;
            doc.DYNDLLPath = AppDomain.CurrentDomain.BaseDirectory;
            // the host's active tool chain: as given, else the one the host reports
            doc.ActiveToolChain = args.Length > 1 ? args[1] : new MyExtensions().GetCurrentToolchain();
            string output = Path.Combine(Path.GetDirectoryName(doc.FileName), Path.GetFileNameWithoutExtension(args[0]) + ".ext");
            Console.WriteLine("BuildExternalModule({0}, {1}) with tool chain \"{2}\": {3}", args[0], output, doc.ActiveToolChain,
                ic.BuildExternalModule(Path.GetFullPath(args[0]), output));
            if (File.Exists(output))
                foreach (string line in File.ReadAllLines(output))
                    Console.WriteLine("  " + line);

            // the External Module cell, its algorithm the one the cell requires (IExt)
            Type algType = CommandIC.AlgorithmsFor(CommandIC.PluginType("ExtModCell")).FirstOrDefault();
            if (algType == null)
                Console.WriteLine("ExtModCell: no algorithm with IExt in the build");
            else
                Cell(doc, ic, capture, algType, File.Exists(output) ? output : args[0]);

            // the host runs the audit after loading a schematic, in debug mode only
            foreach (Type t in CommandIC.Plugin.GetTypes().Where(t => !t.IsAbstract && typeof(SharcPubLib.ISharcExt).IsAssignableFrom(t)
                && typeof(BaseAlgorithm).IsAssignableFrom(t) && AlgFriendlyName.GetAttr(t) != null))
                CommandIC.Place(doc, ic, t, t.Name + "1");
            ic.DEBUG = true;
            Console.WriteLine("CheckPlugInCompatibility (DEBUG on):");
            ic.CheckPlugInCompatibility(new List<string> { CommandIC.Plugin.FullName });
            return 0;
        }

        /// <summary>The cell's panel in a window; the user loads the module library and picks a module.</summary>
        static void Cell(Document doc, BaseIC ic, CaptureDriver capture, Type algType, string library)
        {
            BaseCell cell = (BaseCell)Activator.CreateInstance(CommandIC.PluginType("ExtModCell"));
            cell.Text = "ExtModule1";
            doc.Add(cell);
            BaseAlgorithm alg = cell.AddAlgorithm(algType, ic.Name);
            Console.WriteLine("{0} with {1}: pins active {2}", cell.Text, algType.Name, string.Join(" ", alg.Pins.Cast<BasePin>().Select(p => p.Active ? "1" : "0")));
            System.Windows.Forms.Form window = new System.Windows.Forms.Form { Text = cell.Text, AutoSize = true };
            window.Controls.Add(cell.AlgorithmPanelControl);
            window.Show();
            System.Windows.Forms.Control ctl = (System.Windows.Forms.Control)cell.controlarr[0];
            // what Load does once the user has chosen the file: the path, LoadFile, the module list
            Type ctlType = ctl.GetType();
            ctlType.GetProperty("ObjectFile").SetValue(ctl, library.ToCharArray());
            ((MulticastDelegate)ctlType.GetField("LoadFile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctl))?.DynamicInvoke(ctl, EventArgs.Empty);
            ctlType.GetMethod("FillModuleList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctl, null);
            System.Windows.Forms.ComboBox list = ctl.Controls.OfType<System.Windows.Forms.ComboBox>().First();
            Console.WriteLine("module library {0}: modules offered: {1}", new string((char[])ctlType.GetProperty("ObjectFile").GetValue(ctl)),
                list.Items.Count == 0 ? "none" : string.Join(", ", list.Items.Cast<object>()));
            if (list.Items.Count > 0)
            {
                CommandIC.Step("select " + list.Items[0], () => list.SelectedIndex = 0);
                Console.WriteLine("after selecting {0}: pins active {1}, {2} parameter values", list.Items[0],
                    string.Join(" ", alg.Pins.Cast<BasePin>().Select(p => p.Active ? "1" : "0")), ((double[])ctlType.GetProperty("Values").GetValue(ctl)).Length);
                CommandIC.PrintPackages(capture.Written);
                capture.Written.Clear();
            }
            window.Close();
        }
    }
}
