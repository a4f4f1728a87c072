using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class ModuleLibraryTests
    {
        static DlbCtrl LoadSsg(string ssg)
        {
            var pane = new DlbCtrl();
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
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                DlbCtrl pane = LoadSsg(Path.Combine(dir, "Gain.SSG"));
                var list = DesignerProject.Field<ListBox>(pane, "lbExtModules");
                Assert.Equal(new object[] { "Gain   :  SA " }, new List<object>(list.Items.Cast()).ToArray());

                list.SelectedIndex = 0;

                Assert.Equal("Gain", pane.SelectedModule);
                Assert.Equal(new[] { 0 }, pane.IPPinType);
                Assert.Equal(new[] { 2 }, pane.OPPinType);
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
                DesignerProject.Call(pane, "AddSelectedLibrarytoList", lib);
                DesignerProject.Call(pane, "AddSelectedLibrarytoList", lib);
                var libs = DesignerProject.Field<ListBox>(pane, "lbSharedLibs");
                Assert.Equal(new object[] { "gain" }, new List<object>(libs.Items.Cast()).ToArray());
                libs.SelectedIndex = 0;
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

    static class ListItems
    {
        public static IEnumerable<object> Cast(this ListBox.ObjectCollection items)
        {
            foreach (object o in items)
                yield return o;
        }
    }
}
