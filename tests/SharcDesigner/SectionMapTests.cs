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
        /// <summary>SD8: a code section's mapping toggles between its two blocks and is saved and read back.</summary>
        [Fact]
        public void A_toggled_section_mapping_is_saved_and_read_back()
        {
            var dlg = new SectionMapDlg();
            dlg.RefillMapList(new List<ArrayList> { new ArrayList { "seg_pmco", "seg_ext" }, new ArrayList { "seg_dmda" } });
            dlg.Show();
            var list = DesignerProject.Field<System.Windows.Forms.ListView>(dlg, "lvCodeSection");
            list.Items[1].Selected = true;
            DesignerProject.Call(dlg, "button1_Click", null, null);
            dlg.Close();

            Assert.Equal(0, dlg.CodeSectionMapping["seg_pmco"]);
            Assert.Equal(1, dlg.CodeSectionMapping["seg_ext"]);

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
    }
}
