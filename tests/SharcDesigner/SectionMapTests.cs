/*
 * Checks SectionMapDlg's code-section mapping: selecting a row and clicking button1 changes that
 * section's entry, SaveSectionInfo writes the mapping, and OpenSectionInfo on a fresh dialog reads
 * the same values back, both directly and through a project saved and reopened.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class SectionMapTests
    {
        /// <summary>A code section's mapping toggles between its two blocks and is saved and read back.</summary>
        [Fact]
        public void A_toggled_section_mapping_is_saved_and_read_back()
        {
            var dlg = new SectionMapDlg();
            // The first list holds seg_pmco and seg_ext, the second seg_dmda; the mapping checked
            // below covers the first list's sections.
            dlg.RefillMapList(new List<ArrayList> { new ArrayList { "seg_pmco", "seg_ext" }, new ArrayList { "seg_dmda" } });
            dlg.Show();
            var list = DesignerProject.Field<System.Windows.Forms.ListView>(dlg, "lvCodeSection");
            // Only row 1 (seg_ext) is selected before the click, so seg_ext ends at 1 while
            // seg_pmco stays 0.
            list.Items[1].Selected = true;
            DesignerProject.Call(dlg, "button1_Click", null, null);
            dlg.Close();

            Assert.Equal(0, dlg.CodeSectionMapping["seg_pmco"]);
            Assert.Equal(1, dlg.CodeSectionMapping["seg_ext"]);

            // Disposing the writer flushes it. MoveToContent then puts the reader on the root
            // element before OpenSectionInfo reads it, and a new dialog ensures the values come
            // from the XML alone.
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                dlg.SaveSectionInfo(writer);
            var reader = new XmlTextReader(new StringReader(text.ToString()));
            reader.MoveToContent();
            var reopened = new SectionMapDlg();
            reopened.OpenSectionInfo(reader);
            Assert.Equal(1, reopened.CodeSectionMapping["seg_ext"]);
            Assert.Equal(0, reopened.CodeSectionMapping["seg_pmco"]);
        }

        /// <summary>A section mapped to core 1 in the window is saved with the project and reopens as 1.</summary>
        [Fact]
        public void A_section_mapping_is_kept_in_the_project()
        {
            Analog.Logging.SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var main = new SharcDesignerMain();
                main.Open(Path.Combine(dir, "Gain.sgui"), false);
                var dlg = DesignerProject.Field<SectionMapDlg>(main, "dlg");
                // Fills the dialog from the opened project first; row 0 is seg_pmco, which reads
                // back as 1 after the save and reopen.
                DesignerProject.Call(main, "FillSectionMap");
                dlg.Show();
                DesignerProject.Field<System.Windows.Forms.ListView>(dlg, "lvCodeSection").Items[0].Selected = true;
                DesignerProject.Call(dlg, "button1_Click", null, null);
                dlg.Hide();
                main.Save(false);

                var reopened = new SharcDesignerMain();
                reopened.Open(Path.Combine(dir, "Gain.sgui"), false);
                Assert.Equal(1, DesignerProject.Field<SectionMapDlg>(reopened, "dlg").CodeSectionMapping["seg_pmco"]);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
