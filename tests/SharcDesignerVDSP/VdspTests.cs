/*
 * Tests of the VDSP designer that build a project in a temporary folder with VdspFiles and then
 * either run the program as a separate batch-build process or drive its panes, grid and main
 * window in this process. NewFolder, ReaderAt and LoadLibrary prepare each test's own folder and
 * hand the panes XML already positioned on the element they read. The tests change two things that
 * last for the whole process: the current directory, which opening a project moves, and the
 * formula parser's array name, which some tests set to "i". Dispose puts both back after every
 * test, so no test depends on the order the tests run in.
 */
extern alias vdsp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.ComponentModel.Design;
using Analog.BaseLib.IC;
using SharcPubLib;
using vdsp::SharcDesigner;
using vdsp::SharcDesignerVDSP;
using Xunit;

namespace SharcTests.SharcDesignerVDSP
{
    /// <summary>
    /// The designer sets the formula parser's array name for the whole process (its formulas use
    /// i[n], SharcDesigner's variables[n]), so these tests run on their own, after the others.
    /// </summary>
    [CollectionDefinition("VDSP designer", DisableParallelization = true)]
    public class VdspCollection
    {
    }

    [Collection("VDSP designer")]
    public class VdspTests : IDisposable
    {
        // Opening a project moves the current directory to it, as the program does.
        readonly string startDir = Directory.GetCurrentDirectory();

        /// <summary>
        /// Runs once, before the first test of the class, so SuppressDialogs is already set when
        /// any test opens a project or loads a library.
        /// </summary>
        static VdspTests()
        {
            Analog.Logging.SigmaMessageBox.SuppressDialogs = true;
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so this runs after
        /// every test and resets ArrayName to "variables" even when a test set it to "i".
        /// </summary>
        public void Dispose()
        {
            Directory.SetCurrentDirectory(startDir);
            WeldeLin.DumbFunctionParser.ArrayName = "variables";
        }

        static string NewFolder()
        {
            // The program writes Windows paths; on Mono they resolve only with MONO_IOMAP=all (set
            // by .ci/run), and without it the library pane would ask for the missing .dlb.
            if (Path.DirectorySeparatorChar == '/')
                Assert.Equal("all", Environment.GetEnvironmentVariable("MONO_IOMAP"));
            // The random name gives each test its own folder, so projects, .dlb files and built
            // libraries from different tests never overwrite each other.
            string dir = Path.Combine(Path.GetTempPath(), "vdsp" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static XmlTextReader ReaderAt(string xml, string element)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            // All the work is in the condition: the loop stops with the reader on the first node
            // of that name, ready for LoadData; if the name never appears, Read returns false and
            // the reader is left at the end of the input.
            while (reader.Read() && reader.Name != element)
            {
            }
            return reader;
        }

        /// <summary>The library pane restores the module of a saved project from its .dlb.</summary>
        static DlbCtrl LoadLibrary(string dir)
        {
            VdspFiles.MakeLibraries(dir);
            string stu = File.ReadAllText(VdspFiles.MakeProject(dir, "MyGain"));
            // The pane is given only the project's ADIBRIDGE element, so the current directory is
            // first moved to the project folder, as opening a project does; Dispose moves it back.
            Directory.SetCurrentDirectory(dir);
            DlbCtrl dlb = new DlbCtrl();
            Assert.True(dlb.LoadData(ReaderAt(stu, "ADIBRIDGE"), false));
            return dlb;
        }

        [Fact]
        public void The_batch_build_writes_a_library_that_loads()
        {
            string dir = NewFolder();
            VdspFiles.MakeLibraries(dir);
            string stu = VdspFiles.MakeProject(dir, "MyGain", false);
            // The library goes to an "out" subfolder, so the check below that no UserControl1.ctrl
            // is left can only be about the project folder.
            string dll = Path.Combine(dir, "out", "MyGain.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(dll));

            // The program's start, in its own process (with this one's display and MONO_IOMAP).
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(SharcDesignerMain).Assembly.CodeBase).LocalPath
                + "\" \"" + stu + "\" \"" + dll + "\" false") { UseShellExecute = false };
            // The build runs in its own mono process; WaitForExit returning true means it ended
            // within 120 seconds, before the library is loaded below.
            using (Process batch = Process.Start(start))
                Assert.True(batch.WaitForExit(120000));

            Assembly lib = Assembly.LoadFrom(dll);
            Assert.Equal(typeof(GenericLib.DLL), lib.GetType("Instantiators.MyGain").BaseType);
            Assert.Equal(new[] { "UserControl1.ctrl" }, lib.GetManifestResourceNames());
            // The panel's .ctrl is embedded as the library's only resource and is not left behind
            // as a file in the project folder.
            Assert.False(File.Exists(Path.Combine(dir, "UserControl1.ctrl")));
            BaseSharcAlgorithm alg = (BaseSharcAlgorithm)Activator.CreateInstance(lib.GetType("Instantiators.MyGainAlg"));
            // These sizes match the module's saved memory rows ("16" and "8" in the next test),
            // the two parameters gain and level, and the four code words that the build takes from
            // the module and the shared library.
            Assert.Equal(16, alg.SizeState32Mem);
            Assert.Equal(8, alg.SizeScratchMem);
            Assert.Equal(2, alg.SizeParamMem);
            Assert.Equal(4, alg.ExtModuleCode.Count);
        }

        [Fact]
        public void A_saved_module_is_read_back_from_its_library()
        {
            DlbCtrl dlb = LoadLibrary(NewFolder());

            Assert.True(dlb.ModuleSelected);
            // Once a saved module is restored, the pane is locked to that selection.
            Assert.True(dlb.bSelectionLocked);
            Assert.Equal("Gain", dlb.ModuleProperties.ModuleName);
            Assert.Equal(1, dlb.ModuleProperties.Input);
            Assert.Equal(1, dlb.ModuleProperties.Output);
            Assert.Equal(new[] { "In", "Out" }, dlb.ModuleProperties.PinLabel.Cast<InOutPin>().Select(p => p.Label));
            Assert.Equal(new[] { "gain", "level" }, dlb.ParameterInfo.Cast<ParamInfo>().Select(p => p.Name));
            // These are the six memory size formulas in their saved order, read back as the
            // strings they were saved as.
            Assert.Equal(new[] { "16", "0", "0", "0", "0", "8" }, dlb.MemSizeInfo.Cast<ParamInfo>().Select(p => p.Formula));
        }

        [Fact]
        public void The_build_takes_the_module_code_with_the_shared_library()
        {
            DlbCtrl dlb = LoadLibrary(NewFolder());
            vdsp::SharcDesignerVDSP.DLLBuilderInfo info = new vdsp::SharcDesignerVDSP.DLLBuilderInfo();

            // GetAssemblyInfo fills info through the ref parameter; the empty Hashtable starts it
            // with nothing already collected.
            dlb.GetAssemblyInfo(ref info, new Hashtable());

            // Three words of the module and the one of _mul that its call brings in.
            Assert.Equal(4, info.aCode.Count);
            // The module's single input pin is recorded under this key with the value 1.
            Assert.Equal(1, info.ins_and_outs["[pin]0[in]"]);
            Assert.Equal(new List<string> { "21262" }, info.aDPSs);
        }

        [Fact]
        public void Formulas_are_checked_and_evaluated_with_the_variables()
        {
            DlbCtrl dlb = LoadLibrary(NewFolder());
            ParamCtl pane = new ParamCtl();
            pane.RefreshParameterList(dlb.ParameterInfo, dlb.MemSizeInfo);
            string data = "<ParameterData><Variable name=\"vol\" value=\"0.5\" /><Row name=\"gain\" function=\"vol*\" format=\"float\" safeload=\"False\" leader=\"False\" /></ParameterData>";

            pane.LoadData(ReaderAt(data, "ParameterData"));
            // "vol*" has no right operand, so checking all equations fails.
            Assert.False(pane.VerifyAllEquations());

            pane.LoadData(ReaderAt(data.Replace("vol*", "vol*3"), "ParameterData"));
            Assert.True(pane.VerifyAllEquations());
            List<Package> packs = pane.GetAllParameterPackages(false);
            // With vol at 0.5, gain = vol*3 gives 1.5; the second package, level, goes to address
            // 1.
            Assert.Equal(1.5, ((FloatPackage)packs[0]).DoubleValue);
            Assert.Equal(1u, packs[1].address);
            // Only gain uses vol, so it is the only row listed under that variable.
            Assert.Equal(new List<string> { "gain" }, pane.GetVariableDependencies()["vol"]);
            // The loaded data has no memory rows, so the scratch size is still the library's "8".
            Assert.Equal("8", pane.GetMemorySize("Scratch DM Memory"));

            // The grid also takes a memory size row through Add, and checks it beside two table
            // rows; an error marks the row it is in.
            NewParameterGrid grid = new NewParameterGrid();
            // vol is the one variable and there are no buffers, so the formulas may name vol but
            // not any buffer.
            grid.SetVariables(new ArrayList { "vol" }, new ArrayList());
            NewParameterGridItem gain = new NewParameterGridItem(grid, "gain", "vol*", "float");
            NewMemSizeGridItem scratch = new NewMemSizeGridItem(grid, "Scratch DM Memory", "vol*8");
            grid.Add(gain);
            grid.Add(scratch);
            grid.Add(new NewMultiParameterGridItem(grid, "t1", null, new double[] { 1, 2 }, "float"));
            grid.Add(new NewMultiParameterGridItem(grid, "t2", null, new double[] { 3, 4 }, "float"));
            Assert.False(grid.VerifyAll());
            // Status 2 marks gain, the row with the error; the memory row "vol*8" checks and gets
            // 1, and the two table rows do not stop the check.
            Assert.Equal(new[] { 2, 1 }, new[] { gain.Status, scratch.Status });
            // Once the only faulty formula is fixed, the whole grid verifies.
            gain.Function = "vol*3";
            Assert.True(grid.VerifyAll());
        }

        /// <summary>A table row in code mode names the buffers, as its formula does.</summary>
        [Fact]
        public void A_table_row_in_code_mode_is_checked_over_the_buffers()
        {
            WeldeLin.DumbFunctionParser.ArrayName = "i";
            NewParameterGrid grid = new NewParameterGrid();
            // buf is passed in the second list, the buffers, so code that names it compiles.
            grid.SetVariables(new ArrayList { "vol" }, new ArrayList { "buf" });
            NewTableParameterGridItem table = new NewTableParameterGridItem(grid, "t", "0", "float", 2);
            table.Code = "return buf * 2;";
            table.CodeMode = true;
            grid.Add(table);

            Assert.True(grid.VerifyAll());
            // With 5 as the one input value, buf * 2 gives 10.
            Assert.Equal(10.0, grid.Evaluate(new double[] { 5 }, 0));
        }

        /// <summary>
        /// Checking one row after a code-mode row: an error marks the checked row, and once it
        /// compiles the code-mode row still evaluates from that compile.
        /// </summary>
        [Fact]
        public void A_single_row_check_after_a_code_mode_row_marks_that_row_and_keeps_the_code()
        {
            WeldeLin.DumbFunctionParser.ArrayName = "i";
            NewParameterGrid grid = new NewParameterGrid();
            grid.SetVariables(new ArrayList { "vol" }, new ArrayList());
            NewParameterGridItem coded = new NewParameterGridItem(grid, "coded", "0", "float");
            coded.Code = "double twice = vol * 2;\nreturn twice + vol;";
            coded.CodeMode = true;
            NewParameterGridItem gain = new NewParameterGridItem(grid, "gain", "vol*", "float");
            grid.Add(coded);
            grid.Add(gain);

            // Only the row at index 1, gain, is checked, and it fails on "vol*".
            Assert.False(grid.VerifyGridItem(1));
            Assert.Equal(2, gain.Status);
            Assert.False(gain.Verified);

            gain.Function = "vol*3";
            Assert.True(grid.VerifyGridItem(1));
            // Row 0 still runs its code: with vol as 2, twice is 4 and it returns 4 + 2 = 6.
            Assert.Equal(6.0, grid.Evaluate(new double[] { 2, 1, 1, 1 }, 0));
        }

        /// <summary>
        /// An unterminated comment in the last row's formula is reported at the end of the source
        /// after every row's lines: it marks that row.
        /// </summary>
        [Fact]
        public void An_unterminated_comment_in_the_last_row_marks_that_row()
        {
            WeldeLin.DumbFunctionParser.ArrayName = "i";
            NewParameterGrid grid = new NewParameterGrid();
            grid.SetVariables(new ArrayList { "vol" }, new ArrayList());
            NewParameterGridItem gain = new NewParameterGridItem(grid, "gain", "vol", "float");
            NewParameterGridItem level = new NewParameterGridItem(grid, "level", "0.25 /* level", "float");
            grid.Add(gain);
            grid.Add(level);

            Assert.False(grid.VerifyAll());

            // gain checks and gets 1, while level, the row holding the open comment, gets 2.
            Assert.Equal(new[] { 1, 2 }, new[] { gain.Status, level.Status });
        }

        /// <summary>An assigned slider in a panel inside a group box keeps its assignment when the project opens.</summary>
        [Fact]
        public void A_slider_in_a_panel_inside_a_group_box_keeps_its_assignment()
        {
            string stu = VdspRunTimeTests.MakeRunTimeProject(NewFolder(), "Nested");
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(stu);
            XmlNode slider = doc.SelectSingleNode("//Object[@name='myHSlider1']");
            XmlElement box = doc.CreateElement("Object"), panel = doc.CreateElement("Object");
            box.SetAttribute("type", "SharcDesignerVDSP.MyGroupBox, SharcDesignerVDSP");
            box.SetAttribute("name", "myGroupBox1");
            panel.SetAttribute("type", "SharcDesignerVDSP.MyPanel, SharcDesignerVDSP");
            panel.SetAttribute("name", "myPanel1");
            // The group box takes the slider's place in its parent, and the slider then moves into
            // a panel inside the box, so it ends up two levels below where it was.
            slider.ParentNode.ReplaceChild(box, slider);
            box.AppendChild(panel).AppendChild(slider);
            doc.Save(stu);

            SharcDesignerMain window = new SharcDesignerMain();
            window.Open(stu, false);

            // The one mapping that comes back still points at vol, the run-time control
            // MakeRunTimeProject assigned to the slider.
            Assert.Equal("vol", Assert.Single(window.GetControlMapping())._rtControlName);
        }

        /// <summary>A right click with one tray component (not a control) selected shows the surface's menu.</summary>
        [Fact]
        public void The_menu_shows_with_a_tray_component_selected()
        {
            SharcDesignerMain window = new SharcDesignerMain();
            window.Show();
            // The main window keeps its design surface in a private field, so the test reads it
            // through reflection.
            var surface = (vdsp::SharcDesignerVDSP.DesignSurfaceExt)typeof(SharcDesignerMain)
                .GetField("surface", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            IDesignerHost host = surface.GetIDesignerHost();
            bool shown = SharcTests.SharcDesigner.DesignerProject.MenuShowsWithATrayComponentSelected(host);
            // The window is hidden before the assertion, so it is hidden whether the check passes
            // or fails.
            window.Hide();

            Assert.True(shown);
        }

        [Fact]
        public void A_saved_project_loads_back_with_its_section_map()
        {
            string dir = NewFolder();
            VdspFiles.MakeLibraries(dir);
            string stu = VdspFiles.MakeProject(dir, "MyGain");
            string first = Path.Combine(dir, "first.stu");
            // The project is copied to first.stu, and every open and save after this works on the
            // copy.
            File.Copy(stu, first);

            SharcDesignerMain window = new SharcDesignerMain();
            window.Open(first, false);
            window.Save(false);
            string saved = File.ReadAllText(first);
            SharcDesignerMain again = new SharcDesignerMain();
            again.Open(first, false);
            again.Save(false);

            // The second open and save writes exactly the same text as the first, so nothing in
            // the saved project is lost or changed on loading.
            Assert.Equal(saved, File.ReadAllText(first));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(saved);
            Assert.Equal("Gain", doc.SelectSingleNode("//ADIBRIDGE/algorithm").InnerText);
            Assert.Equal("shared", doc.SelectSingleNode("//ADIBRIDGE/sharedlibfile").InnerText);
            Assert.Equal("MyGain", doc.SelectSingleNode("//CellInfo/name").InnerText);
            Assert.Equal("vol*2", doc.SelectSingleNode("//ParameterData/Row[@name='gain']/@function").Value);
            // The code section map is also written to the saved project and read back from it.
            Assert.Equal("1", doc.SelectSingleNode("//CodeSectionInfo/SectionPosition").InnerText);
        }
    }
}
