using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class ProjectFileTests
    {
        static string OpenAndSave(string project, string saveAs)
        {
            return OpenAndSave(new SharcDesignerMain(), project, saveAs);
        }

        static string OpenAndSave(SharcDesignerMain main, string project, string saveAs)
        {
            main.Open(project, false);
            typeof(SharcDesignerMain).GetField("currentdir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, saveAs);
            main.Save(false);
            return File.ReadAllText(saveAs);
        }

        /// <summary>A saved project loads back with the same module, labels, settings, panel, assignments and parameters.</summary>
        [Fact]
        public void A_saved_project_loads_back_the_same()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                string first = OpenAndSave(Path.Combine(dir, "Gain.sgui"), Path.Combine(dir, "Saved.sgui"));
                string second = OpenAndSave(Path.Combine(dir, "Saved.sgui"), Path.Combine(dir, "Again.sgui"));

                Assert.Equal(first, second);
                Assert.Contains("<SelectedModule>Gain</SelectedModule>", first);
                Assert.Contains("<PinLabelName>Left</PinLabelName>", first);
                Assert.Contains("<CellName>GainCell</CellName>", first);
                Assert.Contains("name=\"numericUpDown1\"", first);
                Assert.Contains("<RealTimeName>Gain</RealTimeName>", first);
                Assert.Contains("Function=\"pow(10, Gain/20)\"", first);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// A project saved next to its SSG stores the SSG's folder as a single backslash; it opens
        /// with its module from the SSG beside it (a file dialog to locate the SSG is cancelled).
        /// </summary>
        [Fact]
        public void A_project_saved_next_to_its_SSG_opens_with_its_module()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string project = Path.Combine(dir, "Gain.sgui");
            File.WriteAllText(project, File.ReadAllText(project).Replace("<Path>.</Path>", @"<Path>\</Path>"));
            string cwd = Directory.GetCurrentDirectory();
            var cancel = new Timer { Interval = 200 };
            cancel.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    dialog.Close();
            };
            try
            {
                var main = new SharcDesignerMain();
                cancel.Start();
                main.Open(project, false);
                cancel.Stop();

                var pane = DesignerProject.Field<DlbCtrl>(main, "frmModuleSelection");
                Assert.Equal("Gain", pane.SelectedModule);
                Assert.True(DesignerProject.Field<bool>(pane, "bSelectionLocked"));
            }
            finally
            {
                cancel.Stop();
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// A project of the older layout: its module comes from a library (saved without the
        /// .dlb extension) in the given folder, with the library's time stamp and no extra libraries.
        /// </summary>
        static string OldLayoutProject(string dir)
        {
            string project = Path.Combine(dir, "Old.sgui");
            File.WriteAllText(project,
@"<?xml version=""1.0""?>
<ADISGTXml>
  <IADSPAM>
    <SelectedModule>Gain</SelectedModule>
    <SourceObjectFile>gain</SourceObjectFile>
    <SourceObjectPath>" + dir + @"</SourceObjectPath>
    <TimeStamp>000000000000</TimeStamp>
    <ExtraLibraries>
      <LibraryCount>0</LibraryCount>
      <CoreCount>0</CoreCount>
      <BlockProcessing>False</BlockProcessing>
    </ExtraLibraries>
  </IADSPAM>
</ADISGTXml>");
            return project;
        }

        /// <summary>The module pane's part of a project file, read as the designer's LoadData hands it over.</summary>
        static bool LoadModulePart(DlbCtrl pane, string project)
        {
            using (var reader = new XmlTextReader(project))
            {
                while (reader.Read() && reader.Name != "IADSPAM")
                {
                }
                return pane.LoadData(reader, false);
            }
        }

        /// <summary>After the pane is cleared (a new project), an older-layout project still loads and locks its module.</summary>
        [Fact]
        public void An_old_layout_project_loads_its_module_after_the_pane_is_cleared()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var pane = new DlbCtrl();
                pane.ClearAll();

                Assert.True(LoadModulePart(pane, OldLayoutProject(dir)));

                Assert.Equal("Gain", pane.SelectedModule);
                Assert.True(DesignerProject.Field<bool>(pane, "bSelectionLocked"));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>An older-layout project whose library file is not an archive fails to load, listing no modules.</summary>
        [Fact]
        public void An_old_layout_project_whose_library_is_not_an_archive_fails_to_load()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            File.WriteAllText(Path.Combine(dir, "gain.dlb"), "not an archive");
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var pane = new DlbCtrl();

                Assert.False(LoadModulePart(pane, OldLayoutProject(dir)));

                Assert.Empty(DesignerProject.Field<ListBox>(pane, "lbExtModules").Items);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>A project opened in a window that held one with larger growth counts keeps its own counts.</summary>
        [Fact]
        public void A_project_opened_after_one_with_larger_growth_counts_keeps_its_own()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                string gain = Path.Combine(dir, "Gain.sgui"), big = Path.Combine(dir, "Big.sgui");
                string text = File.ReadAllText(gain);
                File.WriteAllText(big, text.Replace("Growth_Count>1<", "Growth_Count>8<"));
                File.WriteAllText(gain, text.Replace("Max_Growth_Count>1<", "Max_Growth_Count>4<").Replace("Min_Growth_Count>1<", "Min_Growth_Count>2<"));
                var main = new SharcDesignerMain();
                main.Open(big, false);

                string saved = OpenAndSave(main, gain, Path.Combine(dir, "Saved.sgui"));

                Assert.Contains("<Growth_Max_Growth_Count>4</Growth_Max_Growth_Count>", saved);
                Assert.Contains("<Growth_Min_Growth_Count>2</Growth_Min_Growth_Count>", saved);
                Assert.Contains("<Growth_2DGrowth_Max_Growth_Count>4</Growth_2DGrowth_Max_Growth_Count>", saved);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
