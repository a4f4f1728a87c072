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
            var main = new SharcDesignerMain();
            main.Open(project, false);
            typeof(SharcDesignerMain).GetField("currentdir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, saveAs);
            main.Save(false);
            return File.ReadAllText(saveAs);
        }

        /// <summary>SD2: a saved project loads back with the same module, labels, settings, panel, assignments and parameters.</summary>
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
    }
}
