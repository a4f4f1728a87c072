/*
 * Drives the module pane (DlbCtrl) against the folder DesignerProject.Create returns. Each test
 * loads an SSG or opens a project, selects list box entries and checks what the pane then reports
 * for the chosen module. LoadSsg is the common entry point: it fills the module list before any
 * selection is made. Every test saves the working directory and restores it in finally. ListItems
 * turns list contents into arrays the asserts can compare.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;
using SharcToolchain;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class ModuleLibraryTests
    {
        static DlbCtrl LoadSsg(string ssg)
        {
            var pane = new DlbCtrl();
            // The path is written into the private _SelectedXML field by reflection before
            // LoadFromSelectedXML is called, so the loader runs on the file the test chose rather
            // than on whatever the field held.
            typeof(DlbCtrl).GetField("_SelectedXML", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pane, ssg);
            DesignerProject.Call(pane, "LoadFromSelectedXML");
            return pane;
        }

        /// <summary>An SSG lists its modules; picking one reads its pins, parameters and processor from the SSG and the .dlb.</summary>
        [Fact]
        public void Picking_a_module_of_an_SSG_reads_its_pins_parameters_and_processor()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            // Restored in finally, so a directory change made while loading does not carry into
            // the next test in the shared collection.
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                DlbCtrl pane = LoadSsg(Path.Combine(dir, "Gain.SSG"));
                var list = DesignerProject.Field<ListBox>(pane, "lbExtModules");
                // One entry per module, in the pane's format: name, spaces, colon and a suffix.
                // ListItems.Cast turns Items into an array for the comparison.
                Assert.Equal(new object[] { "Gain   :  SA " }, new List<object>(list.Items.Cast()).ToArray());

                // Setting SelectedIndex raises the list box's selection event, and that event is
                // what reads the module; every assert below depends on it.
                list.SelectedIndex = 0;

                Assert.Equal("Gain", pane.SelectedModule);
                Assert.Equal(new[] { 0 }, pane.IPPinType);
                Assert.Equal(new[] { 2 }, pane.OPPinType);
                // Exactly one parameter must be present, typed ParamInfo; its format splits 32
                // bits as 1 integer bit plus 31 fractional bits.
                var param = Assert.IsType<ParamInfo>(Assert.Single(pane.ParameterInfo));
                Assert.Equal(1, param.IntBits);
                Assert.Equal(31, param.DecBits);
                Assert.Equal("ADSP-21375", pane.ProcessorFamily);
                Assert.Equal("gain.dlb", pane.ModuleFile);
                Assert.Equal(2, pane.GetSectionList().Count);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// An SSG with a library module and a DLM module: picking the library module first and then
        /// the DLM module reads the DLM module as a binary image, its file from BinaryImageWrapper.
        /// </summary>
        [Fact]
        public void A_DLM_module_picked_after_a_library_module_is_read_as_an_image()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            // A minimal object with a single one-word section named Code_A, saved as dyn.dlm so
            // that the Dyn module added below has an image file to name.
            var image = new SharcObject();
            image.AddSection("Code_A", true, 6).AddWord(0x0A3E00000000);
            File.WriteAllBytes(Path.Combine(dir, "dyn.dlm"), image.ToBytes());
            string ssg = Path.Combine(dir, "Gain.SSG");
            // Inserts a second Module before the closing BuildSequence tag, so the SSG lists Gain
            // then Dyn. Dyn names dyn.dlm through BinaryImageWrapper and has an input pin and the
            // parameter level, but no output pin.
            File.WriteAllText(ssg, File.ReadAllText(ssg).Replace("</BuildSequence>",
@"  <Module>
    <Name>Dyn</Name>
    <BinaryImageWrapper>dyn.dlm</BinaryImageWrapper>
    <ObjectDirectory>.</ObjectDirectory>
    <BlockProcessingSupport>False</BlockProcessingSupport>
    <IPPin><DataType>32B</DataType><PinType>IP</PinType></IPPin>
    <Parameter><Name>level</Name><Num_Bytes>4</Num_Bytes><Format>1.31</Format></Parameter>
  </Module>
</BuildSequence>"));
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                DlbCtrl pane = LoadSsg(ssg);
                var list = DesignerProject.Field<ListBox>(pane, "lbExtModules");
                Assert.Equal(new object[] { "Gain   :  SA ", "Dyn   :  SA " }, new List<object>(list.Items.Cast()).ToArray());

                // Gain is picked first so that the pane holds a library module's pins and file
                // when Dyn is picked; the asserts after the second pick check what replaced them.
                list.SelectedIndex = 0;
                Assert.False(pane.IsDLM);
                list.SelectedIndex = 1;

                Assert.Equal("Dyn", pane.SelectedModule);
                Assert.True(pane.IsDLM);
                Assert.Equal("dyn.dlm", pane.ModuleFile);
                // Dyn has no output pin: none of Gain's output pins stay listed as its own.
                Assert.Empty(pane.OPPinType);
                Assert.Equal("level", Assert.IsType<ParamInfo>(Assert.Single(pane.ParameterInfo)).Name);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// An SSG whose BuildType is Application loads without error but lists no modules.
        /// </summary>
        [Fact]
        public void An_SSG_that_is_not_a_standalone_filter_is_refused()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<BuildSequence><BuildType>Application</BuildType></BuildSequence>");
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                DlbCtrl pane = LoadSsg(file);
                Assert.Empty(DesignerProject.Field<ListBox>(pane, "lbExtModules").Items);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// An SSG picked with Load Library and refused (not XML) leaves the modules still listed
        /// reading the SSG they came from: picking one reads its pins from there.
        /// </summary>
        [Fact]
        public void Modules_listed_before_a_refused_SSG_still_read_their_own_SSG()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string refused = Path.Combine(dir, "Refused.SSG");
            File.WriteAllText(refused, "not an SSG");
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                DlbCtrl pane = LoadSsg(Path.Combine(dir, "Gain.SSG"));
                // The user types the refused file's name into the file dialog and opens it.
                var pick = new Timer { Interval = 200 };
                // The WinForms timer ticks on the UI thread, and the modal file dialog keeps that
                // thread's messages flowing. This handler therefore runs while
                // LoadXML_Button_Click is still waiting: it types the refused path and presses
                // Open on each modal form.
                pick.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        dialog.Controls.OfType<ComboBox>().ElementAt(1).Text = refused;   // the file name box
                        dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }
                };
                pick.Start();
                // Returns only after the dialog closes, which is why the timer is started before
                // this call and stopped after it.
                DesignerProject.Call(pane, "LoadXML_Button_Click", null, null);
                pick.Stop();
                var list = DesignerProject.Field<ListBox>(pane, "lbExtModules");
                Assert.Equal(new object[] { "Gain   :  SA " }, new List<object>(list.Items.Cast()).ToArray());

                // Output pin type 2 is Gain's, from Gain.SSG. It shows that the entry still reads
                // the SSG the list came from, not Refused.SSG.
                list.SelectedIndex = 0;

                Assert.Equal("Gain", pane.SelectedModule);
                Assert.Equal(new[] { 2 }, pane.OPPinType);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>A loaded project locks its module until the lock is released; libraries are added once and removed by position.</summary>
        [Fact]
        public void A_loaded_module_stays_locked_until_released_and_libraries_are_added_once()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var main = new SharcDesignerMain();
                main.Open(Path.Combine(dir, "Gain.sgui"), false);
                var pane = DesignerProject.Field<DlbCtrl>(main, "frmModuleSelection");
                Assert.True(DesignerProject.Field<bool>(pane, "bSelectionLocked"));
                DesignerProject.Call(pane, "ReleaseLock_Button_Click", null, null);
                Assert.False(DesignerProject.Field<bool>(pane, "bSelectionLocked"));

                string lib = Path.Combine(dir, "gain.dlb");
                // The same library is added twice, yet only one entry appears, shown as the file
                // name without folder or .dlb extension.
                DesignerProject.Call(pane, "AddSelectedLibrarytoList", lib);
                DesignerProject.Call(pane, "AddSelectedLibrarytoList", lib);
                var libs = DesignerProject.Field<ListBox>(pane, "lbSharedLibs");
                Assert.Equal(new object[] { "gain" }, new List<object>(libs.Items.Cast()).ToArray());
                libs.SelectedIndex = 0;
                // Removal goes by the selected index and must empty both the visible list and
                // _sharedliblist, keeping the two in step.
                DesignerProject.Call(pane, "RemoveSelectedLibraryfromList");
                Assert.Empty(libs.Items);
                Assert.Empty(DesignerProject.Field<List<string>>(pane, "_sharedliblist"));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }

    /// <summary>
    /// ObjectCollection is only non-generically enumerable, so LINQ's Cast needs a type argument.
    /// The argument-free Cast calls above resolve here and yield each item as object, in list
    /// order.
    /// </summary>
    static class ListItems
    {
        public static IEnumerable<object> Cast(this ListBox.ObjectCollection items)
        {
            foreach (object o in items)
                yield return o;
        }
    }
}
