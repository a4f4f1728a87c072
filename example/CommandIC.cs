// The host's part for the SHARC IC jobs of SharcPubLib: the toolbox list, one algorithm on
// an IC, and the IC jobs. Each command is a few lines over the plug-in's own classes; the host's
// document, cell and hardware driver are the stand-ins of stubs/BaseLib.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.Logging;

namespace SharcHostExample
{
    /// <summary>The host's generic cell: holds the algorithms it is given.</summary>
    [Serializable]
    class HostCell : BaseCell
    {
    }

    /// <summary>The host's capture window: keeps every package written to the IC.</summary>
    class CaptureDriver : HWDriver
    {
        /// <summary>
        /// Collects packages until a caller clears it. The commands clear the list after each
        /// print, so each printout belongs to a single step.
        /// </summary>
        public readonly List<Package> Written = new List<Package>();

        /// <summary>
        /// Reports success for every package without sending anything, so algorithms carry on as if
        /// the IC had accepted the write.
        /// </summary>
        public override bool Write(Package pack)
        {
            Written.Add(pack);
            return true;
        }

        /// <summary>
        /// Reads through this driver get no reply (null), so any read-back must go through the
        /// board driver that Connect installs.
        /// </summary>
        public override PackageReturn Read(Package pack) => null;
    }

    /// <summary>
    /// Shared helpers (design setup, placing, compiling, printing, playing the user at menus and
    /// dialogs) and the IC commands built on them. Every command first makes a design with
    /// NewDesign, then places algorithms with Place or CompileDesign.
    /// </summary>
    static class CommandIC
    {
        /// <summary>
        /// The assembly of the SHARC algorithms. Together with the cells' assembly it is searched
        /// by name for classes in every command.
        /// </summary>
        public static readonly Assembly Plugin = typeof(SharcPubLib.BaseSharcAlgorithm).Assembly;
        /// <summary>The classes of the plug-ins the host loads: SharcPubLib and SharcExtCtrls.</summary>
        public static Type[] PluginTypes() => Plugin.GetTypes().Concat(CommandExtCells.Plugin.GetTypes()).ToArray();
        /// <summary>
        /// The seven frequencies in hertz at which the alg command evaluates a transfer function.
        /// Each becomes one magnitude in its printout.
        /// </summary>
        static readonly double[] TFFreqs = { 20, 100, 250, 1000, 3000, 10000, 20000 };

        /// <summary>Finds a class of the plug-in by its name.</summary>
        public static Type PluginType(string name) =>
            PluginTypes().FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no class " + name);

        /// <summary>A document in a fresh folder with an IC of the given family on it (213xx or 214xx).</summary>
        public static (Document doc, BaseIC ic) NewDesign(string family, string folder = null)
        {
            // Dialogs are suppressed so that message boxes raised while building or compiling do
            // not stop a run that has no user.
            SigmaMessageBox.SuppressDialogs = true;
            // Without a folder argument, each design gets its own temporary folder named from the
            // first 8 hex digits of a new Guid, for example sharc-host-1a2b3c4d.
            folder = folder ?? Path.Combine(Path.GetTempPath(), "sharc-host-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            Document doc = new Document(Path.Combine(folder, "Demo.dsp")) { Output = Console.Out };
            // Any family other than "214xx" gives a SharcDSP, so an unknown family string falls
            // back to the 213xx IC.
            Type icType = PluginType(family == "214xx" ? "Sharc46xDSP" : "SharcDSP");
            // The true argument lets Activator use a non-public parameterless constructor.
            BaseIC ic = (BaseIC)Activator.CreateInstance(icType, true);
            ic.Name = "IC1";
            ic.Text = "IC 1";
            // The IC gets its document before it is added to it.
            ic._doc = doc;
            doc.Add(ic);
            // The host keeps the IC's whole parameter memory as the download image.
            ic.Paramdata.values = new byte[((IProgramableIC)ic).MaxParameterMemory * ic.ParamWordLengthInBytes];
            return (doc, ic);
        }

        /// <summary>
        /// Puts an algorithm in a new cell on the IC, as the host does when a block is dropped: the
        /// host's cell, else the plug-in's own cell, that requires one of the algorithm's interfaces
        /// (RequiredAlgIntf), else the generic one.
        /// </summary>
        public static BaseAlgorithm Place(Document doc, BaseIC ic, Type algType, string name)
        {
            // Host types come before plug-in types, so a host cell wins over a plug-in cell for
            // the same interface. A type without RequiredAlgIntf gives null, and the comparison
            // with true makes it no match. If nothing matches, the generic HostCell is used. For
            // example, an algorithm implementing IFIRAlg lands in HostFIRCell.
            Type cellType = typeof(HostCell).Assembly.GetTypes().Concat(PluginTypes()).FirstOrDefault(c => typeof(BaseCell).IsAssignableFrom(c)
                && c.GetCustomAttribute<RequiredAlgIntfAttribute>()?.Interfaces.Any(x => x.IsAssignableFrom(algType)) == true) ?? typeof(HostCell);
            BaseCell cell = (BaseCell)Activator.CreateInstance(cellType);
            cell.Text = name;
            doc.Add(cell);
            // Adding the algorithm under the IC's name binds it to that IC, so its packages are
            // later written through that IC's driver.
            BaseAlgorithm alg = cell.AddAlgorithm(algType, ic.Name);
            alg.Text = name;
            return alg;
        }

        /// <summary>Runs one step of a job and prints the error it ends with, if any.</summary>
        public static void Step(string what, Action step)
        {
            // Every exception is caught and printed, so one failing step does not end the command.
            // The steps after it still run.
            try
            {
                step();
            }
            catch (Exception e)
            {
                // Reflection calls (MethodInfo.Invoke, DynamicInvoke) wrap the real error in
                // TargetInvocationException. The inner exception is shown instead, so the message
                // names the algorithm's own failure.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("{0}: {1}: {2}", what, inner.GetType().Name, inner.Message);
            }
        }

        /// <summary>A command-line value as the cell would hand it: true/false a bool, 3i an int, a number a double, text otherwise.</summary>
        static object Value(string s) =>
            bool.TryParse(s, out bool b) ? b
            : s.EndsWith("i") && int.TryParse(s.TrimEnd('i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n
            : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : s;

        /// <summary>The values as an array of the given element type (double[] for a double[] parameter).</summary>
        static Array TypedArray(Type element, List<string> vals)
        {
            // Each string goes through Value and then ChangeType to the element type. For
            // double[], "3i" becomes the int 3 and then 3.0, and "0.25" stays 0.25.
            Array a = Array.CreateInstance(element, vals.Count);
            for (int k = 0; k < vals.Count; k++)
                a.SetValue(Convert.ChangeType(Value(vals[k]), element, CultureInfo.InvariantCulture), k);
            return a;
        }

        /// <summary>
        /// Prints each package as 32-bit big-endian words with a decoded value. The four bytes 3F
        /// 40 00 00 print as 3F400000. Because of integer division, any bytes past the last full
        /// group of four are not shown.
        /// </summary>
        public static void PrintPackages(IEnumerable<Package> packs)
        {
            foreach (Package p in packs)
            {
                string words = string.Join(" ", Enumerable.Range(0, p.values.Length / 4)
                    .Select(i => ((uint)(p.values[4 * i] << 24 | p.values[4 * i + 1] << 16 | p.values[4 * i + 2] << 8 | p.values[4 * i + 3])).ToString("X8")));
                // Only the four float and fixed-point package types get a decoded value, printed
                // in G6 format. Other packages show their words alone.
                string dbl = p is FloatPackage f ? " = " + f.DoubleValue.ToString("G6", CultureInfo.InvariantCulture)
                    : p is FixInt32Package x ? " = " + x.DoubleValue.ToString("G6", CultureInfo.InvariantCulture)
                    : p is FloatArrayPackage fa ? " = " + string.Join(", ", fa.DoubleValues.Select(v => v.ToString("G6", CultureInfo.InvariantCulture)))
                    : p is FixInt32ArrayPackage xa ? " = " + string.Join(", ", xa.DoubleValues.Select(v => v.ToString("G6", CultureInfo.InvariantCulture)))
                    : "";
                // Each line shows the parameter name, the friendly name, the address in hex, the
                // words and the decoded value, if any.
                Console.WriteLine("  {0} [{1}] @0x{2:X}: {3}{4}", p.parameterName, p.FriendlyName, p.address, words, dbl);
            }
        }

        /// <summary>
        /// Chains the algorithms (Class or Class=v1,v2 to hand values to ReceiveData; any other
        /// name=answer picks that item of the IC's menu) on one IC, each one's free outputs wired
        /// to the next one's inputs, reserves their resources and compiles: block algorithms go to
        /// ReceiveOrderedBlockAlgorithms, the others to Compile.
        /// Once compiled, the values are handed again, so they land at the linked addresses.
        /// </summary>
        public static (Document doc, BaseIC ic, List<BaseAlgorithm> algs, bool failed) CompileDesign(string[] args)
        {
            // Only the first argument can choose the family. A "213xx" or "214xx" anywhere else is
            // simply dropped by the filter in the loop.
            string family = args.Length > 0 && (args[0] == "213xx" || args[0] == "214xx") ? args[0] : "213xx";
            var (doc, ic) = NewDesign(family);
            // The tool path is normalised to end with exactly one directory separator, whether or
            // not the base directory already had one.
            doc.SHARCToolPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            doc.DYNDLLPath = AppDomain.CurrentDomain.BaseDirectory;
            List<BaseAlgorithm> algs = new List<BaseAlgorithm>();
            // A multicast delegate that collects one value-handing action per algorithm given with
            // values, so all of them can be replayed after compiling.
            Action received = null;
            foreach (string a in args.Where(a => a != "213xx" && a != "214xx"))
            {
                string[] parts = a.Split('=');
                // A name that is not a plug-in class is first tried as an IC menu item. If the
                // menu has such an item, the argument is consumed here. Otherwise PluginType at
                // the next line throws for the unknown name.
                if (!PluginTypes().Any(t => t.Name == parts[0]) && PickMenu(ic, parts[0], parts.Length > 1 ? parts[1] : "")) continue;
                // Names number the algorithms by their place in the chain. The third class given,
                // X, becomes X3.
                BaseAlgorithm alg = Place(doc, ic, PluginType(parts[0]), parts[0] + (algs.Count + 1));
                if (algs.Count > 0)
                {
                    // the user wires the free outputs to the inputs in order; a streaming algorithm's inputs
                    // left get the last output too (in a block design the IC puts open pins on its null link)
                    List<BasePin> from = algs.Last().Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Output && p.LinksCount == 0).ToList();
                    // Inputs are taken in pin order. The outputs come from the previous algorithm
                    // only, and only those not yet linked.
                    List<BasePin> to = alg.Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Input).ToList();
                    // With 2 free outputs and 3 inputs, a streaming algorithm gets inputs 0, 1 and
                    // 2 from outputs 0, 1 and 1, because Math.Min repeats the last output. A block
                    // algorithm stops at i = 2 and leaves the third input open. With no free
                    // outputs, nothing is linked.
                    for (int i = 0; i < to.Count && from.Count > 0 && (i < from.Count || !(alg is IBlockAlg)); i++) doc.Add(new BaseLink(from[Math.Min(i, from.Count - 1)], to[i]));
                }
                // The values after '=' are split at commas and each is converted by Value. This
                // lambda reads parts[1], so it is only run when the argument contains '='.
                Action receive = () => Step(parts[0] + ".ReceiveData", () => alg.ReceiveData(new ArrayList(parts[1].Split(',').Select(Value).ToArray()), 0));
                // The values are handed once while still in design mode, and the same action is
                // kept for the second pass after compiling.
                if (parts.Length > 1) { receive(); received += receive; }
                algs.Add(alg);
            }
            // Design mode is left before linking and compiling. The Alg command flips it back
            // around its code printout.
            DspSystem.DesignMode = 0;   // the host leaves design mode to link and compile
            ((IBlockIC)ic).ReceiveOrderedBlockAlgorithms(new ArrayList(algs.Where(x => x is IBlockAlg).ToArray()));
            // Non-block algorithms are compiled after the block list has been handed over. The
            // returned flag is used as the failure result for the rest of the run.
            bool failed = ((IProgramableIC)ic).Compile(new ArrayList(algs.Where(x => !(x is IBlockAlg)).ToArray()));
            // Replayed only when the flag is false, so the values are written again once compiling
            // has assigned their addresses.
            if (!failed) received?.Invoke();   // the host hands each cell's values again, now to the linked addresses
            return (doc, ic, algs, failed);
        }

        /// <summary>
        /// Plays the user at the IC's context menu: picks the item of that text, if there is one,
        /// and types the answer into the prompt it opens (Xvfb).
        /// </summary>
        static bool PickMenu(BaseIC ic, string item, string answer)
        {
            // A fresh view, used only so its MenuShowing event can capture the menu that the IC
            // builds in OnContextClick.
            Northwoods.Go.GoView view = new Northwoods.Go.GoView();
            Northwoods.Go.GoContextMenu menu = null;
            view.MenuShowing += (m, pt) => menu = m;
            ic.OnContextClick(new Northwoods.Go.GoInputEventArgs(), view);
            // pick is null when no menu was shown or no top-level item has exactly that text. The
            // caller then treats the argument as an algorithm class.
            System.Windows.Forms.MenuItem pick = menu?.MenuItems.Cast<System.Windows.Forms.MenuItem>().FirstOrDefault(m => m.Text == item);
            if (pick == null) return false;
            // The timer is started before the click, because the item opens a modal prompt and
            // PerformClick does not return until that prompt closes. The modal loop still runs
            // timer ticks, so a tick types the answer and presses the accept button.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The open modal forms are copied with ToList first, because accepting a prompt
                // closes it and changes OpenForms during the loop.
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    Console.WriteLine("prompt \"{0}\": {1}", f.Text, answer);
                    f.Controls.OfType<System.Windows.Forms.TextBox>().First().Text = answer;
                    f.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            pick.PerformClick();
            timer.Stop();
            return true;
        }

        /// <summary>
        /// Compiles the chain given on the command line, then prints the sizes of the images and
        /// every file that compiling left in the design folder.
        /// </summary>
        [Command("compile", "[213xx|214xx] [\"IC menu item=answer\"] <Class[=values]>...  chain algorithms on an IC and compile (easm21k stand-in)")]
        static int Compile(string[] args)
        {
            var (doc, ic, algs, failed) = CompileDesign(args);
            Console.WriteLine("Compile {0}; program {1} bytes, parameters {2} bytes, other packages {3}",
                failed ? "failed" : "succeeded", ic.Programdata?.values.Length, ic.Paramdata?.values.Length, ic.OtherPacks.Count);
            string folder = Path.GetDirectoryName(doc.FileName);
            // All files in the design folder and below, in sorted order. The Substring strips the
            // folder and its separator, so paths print relative to the folder.
            foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
                Console.WriteLine("  {0} ({1} bytes)", f.Substring(folder.Length + 1), new FileInfo(f).Length);
            // The exit code is 1 when compiling reported failure and 0 otherwise.
            return failed ? 1 : 0;
        }

        /// <summary>Prints the frames the board took since the given count, with the chip they went to.</summary>
        public static void PrintFrames(USBiBoard board, int from)
        {
            // Starts at the given frame index, so a caller that saved the frame count before a
            // step sees only that step's frames.
            for (int i = from; i < board.Frames.Count; i++)
            {
                var f = board.Frames[i];
                // At most the first 12 words of a frame are shown, followed by "..." when the
                // frame is longer.
                Console.WriteLine("  chip {0}{1}: {2} words: {3}", f.chip, f.checksumOk ? "" : " (bad frame)", f.words.Length,
                    string.Join(" ", f.words.Take(12).Select(w => w.ToString("X8"))) + (f.words.Length > 12 ? " ..." : ""));
            }
        }

        /// <summary>Connects the IC to the board stand-in through the plug-in's USBi driver, as the host's hardware link does.</summary>
        public static USBiBoard Connect(BaseIC ic)
        {
            // Connect returns the board so callers can inspect the frames and boot bytes that the
            // new driver sends to it.
            USBiBoard board = USBiBoard.Default;
            ic.Driver = (USBiHWDriver)Activator.CreateInstance(PluginType("RALDAREN_SHARC_USBi"));
            return board;
        }

        [Command("boot", "<file.ldr> [debug option] [214xx]  boot the board from a loader file (BootTargetIC)")]
        static int Boot(string[] args)
        {
            var (doc, ic) = NewDesign(args.Contains("214xx") ? "214xx" : "213xx");
            USBiBoard board = Connect(ic);
            // The option is used only when the second argument is an integer. "boot a.ldr 2"
            // passes {2}, while "boot a.ldr 214xx" passes null and only selects the family.
            ArrayList bootArgs = args.Length > 1 && int.TryParse(args[1], out int opt) ? new ArrayList { opt } : null;
            Console.WriteLine("BootTargetIC({0}): {1}", args[0], ic.BootTargetIC(args[0], bootArgs));
            // The bytes are copied out once after booting. The printout shows their total count
            // and the first 16 in hex.
            byte[] sent = board.BootBytes.ToArray();
            Console.WriteLine("board took {0} boot bytes in {1} transfers; first bytes: {2}", sent.Length, board.BootTransfers,
                BitConverter.ToString(sent.Take(16).ToArray()));
            return 0;
        }

        /// <summary>
        /// Compiles, then downloads and sends the parameters twice, before and after switching the
        /// master bypass on. Each stage prints only the frames it added.
        /// </summary>
        [Command("download", "[213xx|214xx] <Class[=values]>...  compile, then DownLoad, SendParameterInfo and master bypass to the board")]
        static int Download(string[] args)
        {
            var (doc, ic, algs, failed) = CompileDesign(args);
            if (failed) return 1;
            // The IC's forms are requested before connecting, as the host does once the IC sits on
            // the schematic.
            ic.GetICForms();    // the host shows the IC's settings forms once the IC is on the schematic
            USBiBoard board = Connect(ic);
            Console.WriteLine("DownLoad: {0}", ic.DownLoad());
            PrintFrames(board, 0);
            // The frame count is saved before each stage, so PrintFrames lists only the frames
            // added by that stage.
            int n = board.Frames.Count;
            ic.SendParameterInfo();
            Console.WriteLine("SendParameterInfo:");
            PrintFrames(board, n);
            n = board.Frames.Count;
            // Switches the bypass on through the IC's control properties. The next
            // SendParameterInfo then carries the changed setting to the board.
            Console.WriteLine("master bypass: {0}", ic.UpdateICControlProperties(SharcPubLib.SharcConstants.EMBypass, true));
            ic.SendParameterInfo();
            PrintFrames(board, n);
            Console.WriteLine("board: {0} words loaded, {1} memory words", board.LoadedWords, board.Memory.Count);
            return 0;
        }

        /// <summary>
        /// Loads symbols into the IC's table through its own reflected fields, then reads the same
        /// file directly for comparison.
        /// </summary>
        [Command("symbols", "<file.xml>  load symbol addresses from the XML the IC's Load Symbols reads")]
        static int Symbols(string[] args)
        {
            var (doc, ic) = NewDesign("213xx");
            // what the Load Symbols menu does after its file dialog
            typeof(SharcPubLib.BaseSharcIC).GetField("_xmlfilename", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ic, args[0]);
            ((SharcPubLib.BaseSharcIC)ic).FillSymbolAddressTable(new[] { ic.Name });
            // The IC's private symbol table, read after FillSymbolAddressTable to count the
            // entries it took from the file.
            Hashtable table = (Hashtable)typeof(SharcPubLib.BaseSharcIC).GetField("htXMLSymbolAddr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ic);
            Console.WriteLine("IsFeatureAvailable: {0}; symbol table: {1} entries", ic.IsFeatureAvailable(""), table.Count);
            // A separate reader over the same file. Its symbol list and loader name show what the
            // file holds for this IC, independent of the IC's table.
            SharcPubLib.SS4SHXML xml = new SharcPubLib.SS4SHXML(args[0]);
            Console.WriteLine("the file holds for {0}: readXml {1}, {2} symbols, loader {3}", ic.Name, xml.readXml(ic.Name),
                xml.oICInfo.symbols.Count, xml.oICInfo.ldr?.LDRFileName ?? "none");
            foreach (var sym in xml.oICInfo.symbols)
                Console.WriteLine("  {0} {1}", sym.name, sym.address);
            return 0;
        }

        /// <summary>
        /// Reads back through the buttons of the IC's form, with the board connected. Each read
        /// runs in Step, so a failed read is printed and the next one still runs.
        /// </summary>
        [Command("readback", "[hex address]  download a schematic, then read status, load, version and memory back through DataReady (Xvfb)")]
        static int ReadBack(string[] args)
        {
            var (doc, ic, algs, failed) = CompileDesign(new[] { "PCMxFeedBkAlgoBlk=4096" });
            SharcPubLib.BaseSharcIC sic = (SharcPubLib.BaseSharcIC)ic;
            // The first of the IC's forms is the one whose read buttons and memory box are used
            // below.
            System.Windows.Forms.Form form = ic.GetICForms()[0];
            USBiBoard board = Connect(ic);
            ic.DownLoad();
            form.Show();
            // Looks up non-public instance fields declared on the form's base type by name, so the
            // read controls are found on that base class.
            Func<string, object> field = n => form.GetType().BaseType.GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            ((System.Windows.Forms.CheckBox)field("cbReadBack")).Checked = true;     // back channel on
            board.Log = Console.Out;
            Step("Read MIPS", () => ((System.Windows.Forms.Button)field("btnMIPS")).PerformClick());
            Console.WriteLine("load: {0} MIPS, peak {1}", sic._mipsValue, sic._peakmipsValue);
            Step("Read Version", () => ((System.Windows.Forms.Button)field("btnVersion")).PerformClick());
            Console.WriteLine("version: {0}", sic._versionInfo);
            // a value the algorithm writes (as its cell would), then read back from its address
            FloatPackage probe = new FloatPackage(algs[0], ic, algs[0].Text + "_probe") { DoubleValue = 0.75 };
            // The probe is written at address 2. Without an argument, the memory read uses that
            // address, formatted as hex "2".
            probe.address = 2;
            ic.Write(probe);
            // The argument is passed as text to the memory address box, so any hex address can be
            // read instead of the probe's.
            string at = args.Length > 0 ? args[0] : probe.address.ToString("X");
            Console.WriteLine("wrote 0.75 (0x3F400000) at 0x{0:X}", probe.address);
            ((System.Windows.Forms.TextBox)field("tbMemoryAddr")).Text = at;
            Step("Read Memory", () => ((System.Windows.Forms.Button)field("btnMemory")).PerformClick());
            // Each element of the IC's memory value is converted with Convert.ToByte and printed
            // as dash-separated hex.
            Console.WriteLine("memory at 0x{0}: {1}", at,
                BitConverter.ToString(sic._memValue.Cast<object>().Select(Convert.ToByte).ToArray()));
            Step("ReadTargetStatus", () => Console.WriteLine("status: {0}", ic.ReadTargetStatus("Status")));
            form.Close();
            return 0;
        }

        /// <summary>
        /// Prints a menu tree, with each submenu indented two more spaces and its checked or
        /// disabled state marked.
        /// </summary>
        static void PrintMenu(System.Windows.Forms.Menu.MenuItemCollection items, string indent)
        {
            foreach (System.Windows.Forms.MenuItem m in items)
            {
                Console.WriteLine("{0}{1}{2}{3}", indent, m.Text, m.Checked ? " (checked)" : "", m.Enabled ? "" : " (disabled)");
                PrintMenu(m.MenuItems, indent + "  ");
            }
        }

        /// <summary>
        /// Prints child controls in tab order with their current value, recursing into each
        /// control's own controls.
        /// </summary>
        static void PrintControls(System.Windows.Forms.Control parent, string indent)
        {
            foreach (System.Windows.Forms.Control c in parent.Controls.Cast<System.Windows.Forms.Control>().OrderBy(c => c.TabIndex))
            {
                // Check boxes and radio buttons show their state, number boxes their value, and
                // combo boxes "selected of count". Other controls show their text.
                string value = c is System.Windows.Forms.CheckBox cb ? cb.Checked.ToString()
                    : c is System.Windows.Forms.RadioButton rb ? rb.Checked.ToString()
                    : c is System.Windows.Forms.NumericUpDown nud ? nud.Value.ToString()
                    : c is System.Windows.Forms.ComboBox combo ? Convert.ToString(combo.SelectedItem) + " of " + combo.Items.Count
                    : c.Text;
                // Hidden controls without children are not printed, but the recursion below still
                // visits every control's children.
                if (c.Visible || c.Controls.Count > 0)
                    Console.WriteLine("{0}{1} {2}: {3}", indent, c.GetType().Name, c.Name, value);
                PrintControls(c, indent + "  ");
            }
        }

        [Command("icform", "[213xx|214xx]  the IC's register form and context menu in a window (Xvfb)")]
        static int ICForm(string[] args)
        {
            // Shows the IC's register form owned by a schematic window, then walks its context
            // menu and the register window it opens.
            var (doc, ic) = NewDesign(args.Contains("214xx") ? "214xx" : "213xx");
            // the host's schematic window, with the view the IC's panel sits in
            System.Windows.Forms.Form host = new System.Windows.Forms.Form { Text = doc.FileName };
            Northwoods.Go.GoView view = new Northwoods.Go.GoView { Dock = System.Windows.Forms.DockStyle.Fill };
            host.Controls.Add(view);
            // The view is given to the IC as its panel, so the IC's menus and windows have a
            // surface on the schematic window.
            ic.panelCtrl = view;
            host.Show();
            System.Windows.Forms.Form form = ic.GetICForms()[0];
            form.Show(host);
            // Processes pending messages so the form is laid out and its controls exist before
            // they are printed.
            System.Windows.Forms.Application.DoEvents();
            Console.WriteLine("{0} \"{1}\" ({2} controls):", form.GetType().Name, form.Text, form.Controls.Count);
            PrintControls(form, "  ");

            Northwoods.Go.GoContextMenu menu = null;
            view.MenuShowing += (m, pt) => menu = m;
            Console.WriteLine("context menu (OnContextClick = {0}):", ic.OnContextClick(new Northwoods.Go.GoInputEventArgs { ViewPoint = new System.Drawing.Point(20, 20) }, view));
            PrintMenu(menu.MenuItems, "  ");
            // The debug submenu is found as the first top-level item with exactly five subitems.
            // Its fifth subitem is then clicked.
            System.Windows.Forms.MenuItem debug = menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().First(m => m.MenuItems.Count == 5);
            debug.MenuItems[4].PerformClick();
            // The menu is shown again so the handler captures a newly built menu that reflects the
            // choice just made. The search below uses that new menu.
            ic.OnContextClick(new Northwoods.Go.GoInputEventArgs(), view);
            Console.WriteLine("after choosing {0} > {1}:", debug.Text, debug.MenuItems[4].Text);
            PrintMenu(menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().First(m => m.MenuItems.Count == 5).MenuItems, "  ");
            // Clicks the first top-level item that has no subitems, then pumps messages so the
            // register window it opens appears.
            menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().First(m => m.MenuItems.Count == 0).PerformClick();   // Read Address Map
            System.Windows.Forms.Application.DoEvents();
            // regwin may still be null if no window opened, so it is only printed and closed when
            // present.
            Console.WriteLine("register window: {0}", ic.regwin?.Text);
            ic.regwin?.Close();
            form.Close();
            host.Close();
            return 0;
        }

        /// <summary>The algorithm classes a cell can take: those implementing the interfaces its RequiredAlgIntf names.</summary>
        public static Type[] AlgorithmsFor(Type cellType)
        {
            // Unlike Place, which accepts any one interface, this requires an algorithm to
            // implement all the interfaces the cell names. A cell without the attribute gets an
            // empty list.
            RequiredAlgIntfAttribute req = cellType.GetCustomAttribute<RequiredAlgIntfAttribute>();
            return PluginTypes().Where(t => !t.IsAbstract && typeof(BaseAlgorithm).IsAssignableFrom(t)
                && AlgFriendlyName.GetAttr(t) != null && req != null && req.Interfaces.All(i => i.IsAssignableFrom(t))).ToArray();
        }

        [Command("cell", "<Cell> [Algorithm] [214xx] [Control=value...]  a cell's panel in a window; each control change prints the packages (Xvfb)")]
        static int Cell(string[] args)
        {
            // Arguments containing '=' are control settings. Except removes them from the
            // positional list and also collapses any duplicate positional arguments.
            string[] settings = args.Where(a => a.Contains("=")).ToArray();     // controls the user sets, by name
            args = args.Except(settings).ToArray();
            var (doc, ic) = NewDesign(args.Contains("214xx") ? "214xx" : "213xx");
            CaptureDriver capture = new CaptureDriver();
            ic.Driver = capture;
            // The first positional argument names the cell class. A second one names the
            // algorithm, unless it is the family word.
            Type cellType = PluginType(args[0]);
            Type[] candidates = AlgorithmsFor(cellType);
            Console.WriteLine("{0} takes: {1}", cellType.Name, string.Join(", ", candidates.Select(t => t.Name)));
            // Without an algorithm name, the first candidate is used. If the cell takes no
            // algorithm, First throws.
            Type algType = args.Length > 1 && args[1] != "214xx" ? PluginType(args[1]) : candidates.First();
            BaseCell cell = (BaseCell)Activator.CreateInstance(cellType);
            cell.Text = cellType.Name + "1";
            doc.Add(cell);
            // a cell that adds its own algorithm (AddAlgorithmDefault) is placed that way
            if (cellType.GetMethod("AddAlgorithmDefault").DeclaringType != typeof(BaseCell)) cell.AddAlgorithmDefault();
            else cell.AddAlgorithm(algType, ic.Name);
            // The first algorithm in the stack is the one the panel controls, whether
            // AddAlgorithmDefault or AddAlgorithm added it.
            BaseAlgorithm alg = cell.AlgStack[0];
            Console.WriteLine("{0} with {1}: {2} pins", cell.Text, alg.GetType().Name, alg.PinCount);
            // Shows what placing the algorithm wrote, then clears the list so each later step
            // prints only its own packages.
            PrintPackages(capture.Written);
            capture.Written.Clear();

            System.Windows.Forms.Form window = new System.Windows.Forms.Form { Text = cell.Text, AutoSize = true };
            window.Controls.Add(cell.AlgorithmPanelControl);
            // AutoSize on both the form and the panel lets the window grow to the whole panel
            // before the controls are printed.
            cell.AlgorithmPanelControl.AutoSize = true;
            window.Show();
            System.Windows.Forms.Application.DoEvents();
            Console.WriteLine("panel:");
            PrintControls(cell.AlgorithmPanelControl, "  ");
            foreach (string s in settings)
            {
                // "Gain=3" sets the control named Gain to 3 through CommandExtCells.Set. An
                // unknown name or control kind is printed by Step.
                Step("set " + s, () => CommandExtCells.Set(cell.AlgorithmPanelControl, s.Split('=')[0], s.Split('=')[1]));
                Console.WriteLine("after setting {0}:", s);
                PrintPackages(capture.Written);
                capture.Written.Clear();
            }
            // change each control once, as a user would, and print what the algorithm writes
            foreach (System.Windows.Forms.Control c in cell.controlarr.Cast<System.Windows.Forms.Control>().Take(settings.Length > 0 ? 0 : 3))
            {
                // The automatic changes run only when no settings were given, and then on at most
                // the first three controls of controlarr.
                Step("change " + c.GetType().Name, () => ChangeControl(c));
                System.Windows.Forms.Application.DoEvents();
                Console.WriteLine("after changing {0} {1}: active pins {2}", c.GetType().Name, c.Text,
                    string.Join(" ", alg.Pins.Cast<BasePin>().Select(p => p.Active ? "1" : "0")));
                PrintPackages(capture.Written);
                capture.Written.Clear();
            }
            Northwoods.Go.GoView view = new Northwoods.Go.GoView();
            Northwoods.Go.GoContextMenu menu = null;
            view.MenuShowing += (m, pt) => menu = m;
            // The menu is printed only when OnContextClick reports that it showed one, so menu has
            // been set by the handler.
            if (cell.OnContextClick(new Northwoods.Go.GoInputEventArgs(), view))
            {
                Console.WriteLine("context menu:");
                PrintMenu(menu.MenuItems, "  ");
                // Submenus are flattened one level, and a top-level item with no subitems stands
                // for itself. The first enabled item that is not a separator is chosen.
                System.Windows.Forms.MenuItem pick = menu.MenuItems.Cast<System.Windows.Forms.MenuItem>()
                    .SelectMany(m => m.MenuItems.Count > 0 ? m.MenuItems.Cast<System.Windows.Forms.MenuItem>() : new[] { m }).FirstOrDefault(m => m.Enabled && m.Text != "-");
                if (pick != null)
                {
                    // The dialog answerer starts before the click, because the menu item may open
                    // a modal dialog that would block PerformClick.
                    AcceptDialogs();
                    Step(pick.Text, pick.PerformClick);
                    // The last algorithm in the stack is taken, since the menu action may have
                    // added a new one that now holds the pins.
                    alg = cell.AlgStack[cell.AlgStack.Count - 1];
                    Console.WriteLine("after {0}: pins {1}", pick.Text, string.Join(" ", alg.Pins.Cast<BasePin>().Select(p => p.Direction + "/" + p.Signal + "/" + p.Data)));
                }
            }
            Console.WriteLine("code:");
            // Code is enumerated inside Step, so an error part-way through is printed after the
            // lines already shown.
            Step("Code", () => { foreach (object line in alg.Code) Console.WriteLine("  " + line); });
            window.Close();
            return 0;
        }

        /// <summary>Plays the user at any dialog that opens: prints its fields and answers Yes.</summary>
        static void AcceptDialogs()
        {
            // This timer is not stopped here. It keeps answering every modal dialog for as long as
            // messages are pumped during the rest of the command.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    Console.WriteLine("dialog {0} \"{1}\": {2}", f.GetType().Name, f.Text,
                        string.Join(", ", f.Controls.Cast<System.Windows.Forms.Control>().OfType<System.Windows.Forms.TextBox>().Select(t => t.Text)));
                    // Setting DialogResult on a modal form closes it and returns Yes to the code
                    // that opened it.
                    f.DialogResult = System.Windows.Forms.DialogResult.Yes;
                }
            };
            timer.Start();
        }

        /// <summary>One user change of a control: toggles a tick box, picks the next list entry, or steps a number box or slider.</summary>
        static void ChangeControl(System.Windows.Forms.Control c)
        {
            // A control that only wraps a combo box is changed through that inner combo box.
            System.Windows.Forms.Control inner = c.Controls.Cast<System.Windows.Forms.Control>().FirstOrDefault(x => x is System.Windows.Forms.ComboBox);
            // The order of the checks matters. A CheckBox is handled before the reflection check
            // for any Checked property. A combo box moves to the next entry and wraps, so 3
            // entries at index 2 go to 0, and index -1 goes to 0.
            if (c is System.Windows.Forms.CheckBox cb) cb.Checked = !cb.Checked;
            else if (c is System.Windows.Forms.ComboBox combo && combo.Items.Count > 0) combo.SelectedIndex = (combo.SelectedIndex + 1) % combo.Items.Count;
            else if (inner is System.Windows.Forms.ComboBox ic && ic.Items.Count > 0) ic.SelectedIndex = (ic.SelectedIndex + 1) % ic.Items.Count;
            else if (c.GetType().GetProperty("Checked") is PropertyInfo p) p.SetValue(c, !(bool)p.GetValue(c));
            else if (c is System.Windows.Forms.NumericUpDown n) n.Value = Math.Min(n.Maximum, n.Value + n.Increment);
            else if (c is WeldeLin.MyTableCtrl t) CommandExtCells.EditTable(t, t.Values.Select((v, i) => i == 1 ? 0.5 : v).ToArray());
            else if (c is System.Windows.Forms.TrackBar bar) bar.Value = bar.Value - bar.LargeChange >= bar.Minimum ? bar.Value - bar.LargeChange : bar.Value + bar.LargeChange;
            else foreach (System.Windows.Forms.Control part in c.Controls) ChangeControl(part);   // a panel: each of its controls
        }

        /// <summary>
        /// Runs a module image through DLMManager's queries: section lengths, entry points, placed
        /// code, parameter data and version. The table maps each section name to the base address
        /// used for placing.
        /// </summary>
        [Command("dlm", "<image.doj>  a dynamic module image through DLMManager on the libdynsharc stand-in")]
        static int Dlm(string[] args)
        {
            byte[] image = File.ReadAllBytes(args[0]);
            var dlm = new SharcPubLib.DLMManager(AppDomain.CurrentDomain.BaseDirectory);
            var table = new Hashtable { { "Code_A", 0x90100 }, { "Code_B", 0x93c4e }, { "Param", 0xc0000 } };
            Console.WriteLine("library missing: {0}; version {1}", dlm.CheckLibrary(), dlm.GetDYNVersion());
            Console.WriteLine("Code_A {0} words, Code_B {1} words", dlm.GetSectionLengthCodeA(image, false), dlm.GetSectionLengthCodeB(image, false));
            Console.WriteLine("process entry offset {0}, init entry offset {1}", dlm.GetProcessEntryPointOffset(image, false), dlm.GetInitEntryPointOffset(image, false));
            foreach (DictionaryEntry e in dlm.GetGlobalEntryPoints(image, table))
                Console.WriteLine("  entry {0} at 0x{1:X}", e.Key, e.Value);
            // A null result from DLMManager prints as an empty value instead of failing.
            Console.WriteLine("Code_A placed: {0}", BitConverter.ToString(dlm.GetCodeSectionData(image, table, false, "Code_A") ?? new byte[0]));
            Console.WriteLine("Param: {0}", BitConverter.ToString(dlm.GetParamData(image, table) ?? new byte[0]));
            Console.WriteLine("module version 0x{0:X8}", dlm.GetVersionInfo(image, table));
            return 0;
        }

        /// <summary>
        /// Opens a table control's editor with its first button, edits one point and saves with the
        /// same button. Every change event the control declares prints its current Values.
        /// </summary>
        [Command("control", "<Control> [points]  a table control of the plug-in in a window: its editor opens, a value is edited and saved (Xvfb)")]
        static int TableControl(string[] args)
        {
            Type t = PluginType(args[0]);
            System.Windows.Forms.Control c = (System.Windows.Forms.Control)(args.Length > 1
                ? Activator.CreateInstance(t, int.Parse(args[1])) : Activator.CreateInstance(t));
            // Only EventHandler-typed events declared on the control's own type are hooked. Each
            // prints the Values property whenever it fires.
            foreach (EventInfo ev in t.GetEvents().Where(ev => ev.EventHandlerType == typeof(EventHandler) && ev.DeclaringType == t))
            {
                string name = ev.Name;
                ev.AddEventHandler(c, new EventHandler((s, e) => Console.WriteLine("{0}: {1}", name,
                    string.Join(" ", ((double[])t.GetProperty("Values").GetValue(c)).Select(v => v.ToString(CultureInfo.InvariantCulture))))));
            }
            System.Windows.Forms.Form window = new System.Windows.Forms.Form { Text = t.Name };
            window.Controls.Add(c);
            window.Show();
            System.Windows.Forms.Button graph = c.Controls.OfType<System.Windows.Forms.Button>().First();
            graph.PerformClick();                                               // opens the table editor
            System.Windows.Forms.Application.DoEvents();
            // The editor is taken as the first open form other than the control's window.
            System.Windows.Forms.Form editor = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().First(f => f != window);
            System.Windows.Forms.DataGridView grid = editor.Controls.OfType<System.Windows.Forms.DataGridView>().First();
            // The row count leaves out the empty new-row line when the grid lets users add rows.
            Console.WriteLine("{0} \"{1}\" with {2} rows", editor.GetType().Name, editor.Text, grid.Rows.Count - (grid.AllowUserToAddRows ? 1 : 0));
            // The value is typed as text, as a user would type it. The editor converts it when
            // saving.
            grid.Rows[1].Cells[0].Value = "0.5";                                 // the user edits the second point
            graph.PerformClick();                                               // saves and closes the editor
            System.Windows.Forms.Application.DoEvents();
            Console.WriteLine("values now: {0}", string.Join(" ", ((double[])t.GetProperty("Values").GetValue(c)).Select(v => v.ToString(CultureInfo.InvariantCulture))));
            window.Close();
            return 0;
        }

        /// <summary>
        /// Lists every concrete plug-in type that is an algorithm with a friendly name, a cell with
        /// a friendly name, or an IC, together with its toolbox icon size.
        /// </summary>
        [Command("list", "                  algorithms, cells and ICs the host's toolbox would offer")]
        static int List(string[] args)
        {
            foreach (Type t in PluginTypes().Where(t => !t.IsAbstract).OrderBy(t => t.Name))
            {
                // Algorithms are tested first, so a type that is both an algorithm and a cell is
                // listed as an algorithm.
                if (typeof(BaseAlgorithm).IsAssignableFrom(t) && AlgFriendlyName.GetAttr(t) != null)
                    Console.WriteLine("algorithm {0,-32} {1,-40} {2}", t.Name, AlgFriendlyName.GetAttr(t).Name, TreeToolBoxAtt.GetAttr(t)?.Path);
                else if (typeof(BaseCell).IsAssignableFrom(t) && t.GetCustomAttribute<CellFriendlyNameAttribute>() != null)
                    Console.WriteLine("cell      {0,-32} {1}", t.Name, t.GetCustomAttribute<CellFriendlyNameAttribute>().Name);
                else if (typeof(BaseIC).IsAssignableFrom(t))
                    Console.WriteLine("ic        {0,-32} {1}", t.Name, t.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description);
                else continue;
                // Reached only for listed types, because continue skips the others. The icon comes
                // from the type's ToolboxBitmap attribute, if it has one.
                System.Drawing.Image icon = t.GetCustomAttribute<System.Drawing.ToolboxBitmapAttribute>()?.GetImage(t);
                if (icon != null) Console.WriteLine("          icon {0}x{1}", icon.Width, icon.Height);
            }
            return 0;
        }

        [Command("alg", "<Class> [values...] [+ReceiveX values...]  one algorithm on a SharcDSP: packages, code, sizes, transfer function")]
        static int Alg(string[] args)
        {
            // The family is 214xx only when it is the second argument. The value list then starts
            // one argument later.
            var (doc, ic) = NewDesign(args.Length > 1 && args[1] == "214xx" ? "214xx" : "213xx");
            CaptureDriver capture = new CaptureDriver();
            ic.Driver = capture;
            Type t = PluginType(args[0]);
            BaseAlgorithm alg = Place(doc, ic, t, args[0] + "1");
            Console.WriteLine("{0} on {1} ({2}): {3} pins, resources reserved on placing", t.Name, ic.Name, ic.GetType().Name, alg.PinCount);

            // values for ReceiveData (Setting=value sets a setting of the host's cell), then "+Method values" groups
            int i = args.Length > 1 && args[1] == "214xx" ? 2 : 1;
            ArrayList data = new ArrayList();
            // Values run up to the first argument that starts with '+'. Everything after that
            // forms the method groups.
            for (; i < args.Length && !args[i].StartsWith("+"); i++)
            {
                string[] kv = args[i].Split('=');
                // Name=value becomes a cell setting only if the cell type has a property of that
                // name. Otherwise the whole argument, "x=1" included, goes through Value into the
                // data list.
                PropertyInfo setting = kv.Length == 2 ? alg.Cell.GetType().GetProperty(kv[0]) : null;
                if (setting != null) setting.SetValue(alg.Cell, Convert.ChangeType(Value(kv[1]), setting.PropertyType, CultureInfo.InvariantCulture));
                else data.Add(Value(args[i]));
            }
            // ReceiveData is called only when at least one value was collected.
            if (data.Count > 0)
            {
                Console.WriteLine("ReceiveData({0}):", string.Join(", ", data.ToArray()));
                Step("ReceiveData", () => alg.ReceiveData(data, 0));
                PrintPackages(capture.Written);
                capture.Written.Clear();
            }
            while (i < args.Length)
            {
                string method = args[i++].Substring(1);
                List<string> vals = new List<string>();
                while (i < args.Length && !args[i].StartsWith("+")) vals.Add(args[i++]);
                // The first public method with that name is used. With overloads, whichever
                // GetMethods lists first is the one called.
                MethodInfo m = t.GetMethods().First(x => x.Name == method);
                ParameterInfo[] ps = m.GetParameters();
                // A single array parameter takes all values, so "1 2" gives double[] {1, 2}. A
                // leading ArrayList takes all but the values needed by the other parameters: for
                // (ArrayList, int) with "1 2 3 0i", the list is {1, 2, 3} and the int is 0.
                // Otherwise each parameter takes vals[k] in order, and a bool is true for any
                // nonzero number.
                object[] call = ps.Length == 1 && ps[0].ParameterType.IsArray
                    ? new object[] { TypedArray(ps[0].ParameterType.GetElementType(), vals) }
                    : ps.Length > 0 && ps[0].ParameterType == typeof(ArrayList) // the list, then the last values for the other parameters
                        ? new object[] { new ArrayList(vals.Take(vals.Count - ps.Length + 1).Select(Value).ToArray()) }.Concat(ps.Skip(1).Select((p, k) =>
                            Convert.ChangeType(Value(vals[vals.Count - ps.Length + 1 + k]), p.ParameterType, CultureInfo.InvariantCulture))).ToArray()
                    : ps.Select((p, k) => p.ParameterType == typeof(bool) ? (object)(Convert.ToDouble(Value(vals[k])) != 0)
                        : Convert.ChangeType(Value(vals[k]), p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Console.WriteLine("{0}({1}):", method, string.Join(", ", vals));
                Step(method, () => m.Invoke(alg, call));
                PrintPackages(capture.Written);
                capture.Written.Clear();
            }

            Console.WriteLine("code:");
            // Design mode is off only while the code is taken and is restored right after, so the
            // steps below run in design mode again.
            DspSystem.DesignMode = 0;   // the host leaves design mode while it takes the code
            Step("Code", () => { foreach (object line in alg.Code) Console.WriteLine("  " + line); });
            DspSystem.DesignMode = 1;
            Console.WriteLine("sizes:");
            // Only long properties whose names start with Size are printed, sorted by name. Each
            // getter runs in Step so a failing size does not hide the others.
            foreach (PropertyInfo p in t.GetProperties().Where(p => p.Name.StartsWith("Size") && p.PropertyType == typeof(long)).OrderBy(p => p.Name))
                Step(p.Name, () => Console.WriteLine("  {0} = {1}", p.Name, p.GetValue(alg)));

            // The transfer function is evaluated only when the algorithm overrides CalculateTF.
            if (t.GetMethod("CalculateTF").DeclaringType != typeof(BaseAlgorithm))
            {
                // Each frequency becomes radians per sample. At an FS of 48000, 1000 Hz gives
                // 2π·1000/48000 ≈ 0.1309.
                double[] w = TFFreqs.Select(f => 2 * Math.PI * f / alg.FS).ToArray();
                foreach (BasePin p in alg.Pins)
                    if (p.Direction == BasePin.PinDirection.Input) p.TFarr = new ComplexArr(w, 0);
                // CalculateTF reads the input pins' arrays and fills the output pins. Only outputs
                // whose TFarr it set are printed.
                Step("CalculateTF", alg.CalculateTF);
                // Magnitudes are printed as 20·log10, so 1 prints as 0.00dB and 0.5 as -6.02dB.
                foreach (BasePin p in alg.Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Output && p.TFarr != null))
                    Console.WriteLine("|H| at {0} Hz on {1}: {2}", string.Join("/", TFFreqs), p.Name,
                        string.Join(" ", p.TFarr.Magnitude.Select(m => (20 * Math.Log10(m)).ToString("0.00", CultureInfo.InvariantCulture) + "dB")));
            }
            return 0;
        }
    }
}

/// <summary>The host's extension point the IC asks (by reflection on the entry assembly) for the SHARC tool chain in use.</summary>
public class MyExtensions
{
    /// <summary>
    /// Returns a fixed name. The extmodule command uses it as the active tool chain when no tool
    /// chain argument is given.
    /// </summary>
    public string GetCurrentToolchain() => "easm21k stand-in";
}
