using System.IO;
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
