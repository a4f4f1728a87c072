/*
 * Builds a small dynamic-module image with SharcObject and checks each DLMManager reader against
 * it: process and init entry offsets, the padded Code_A length, Code_A relocated through a
 * section-address table, global entry points, parameter bytes and the version word.
 */
using System.Collections;
using SharcPubLib;
using SharcToolchain;
using Xunit;

namespace SharcTests.SharcPubLib
{
    public class DlmManagerTests
    {
        [Fact]
        public void Places_relocates_and_reads_a_dlm_image_on_the_stand_in_library()
        {
            // A module image: process entry at Code_A word 1 calling a helper in Code_B, one
            // version word and three parameter words.
            var dlm = new SharcObject();
            var codeA = dlm.AddSection("Code_A", true, 6);
            codeA.AddWord(0);
            // A call word whose address field the relocation at word 1 fills with Helper's
            // address.
            codeA.AddWord(0x060000000000);
            codeA.AddRelocation(1, "Helper", 11);
            dlm.AddSymbol("HYPE9_L2CGain", codeA, 1, 1, true, SymbolKind.Function);
            var codeB = dlm.AddSection("Code_B", true, 6);
            codeB.AddWord(0);
            dlm.AddSymbol("Helper", codeB, 0, 1, true, SymbolKind.Function);
            dlm.AddSection("Version", false, 5).AddInt32(0x21000000);
            var param = dlm.AddSection("Param", false, 5);
            param.AddInt32(7);
            param.AddInt32(-1);
            byte[] image = dlm.ToBytes();
            // Section load addresses; relocation resolves Helper to Code_B's 0x93c4e.
            var table = new Hashtable { { "Code_A", 0x90100 }, { "Code_B", 0x93c4e }, { "Param", 0xc0000 } };
            var manager = new DLMManager();

            Assert.False(manager.CheckLibrary());
            Assert.Equal(1, manager.GetBProcessEntryPointOffset(image, false));
            // The image declares no init entry, and the reader returns -1 for that.
            Assert.Equal(-1, manager.GetInitEntryPointOffset(image, false));
            Assert.Equal(4, manager.GetSectionLengthCodeA(image, false));   // 2 words padded to 4
            // Word 1 is the call 0x06 with Helper's 0x093c4e in its low bytes; both sides are
            // compared after RearrangeData's byte order.
            byte[] linked = { 0, 0, 0, 0, 0, 0, 0x06, 0, 0, 0x09, 0x3c, 0x4e };
            Assert.Equal(new ELFObjFileManager().RearrangeData(linked), manager.GetCodeSectionData(image, table, false, "Code_A"));
            Assert.Equal(0x93c4eu, manager.GetGlobalEntryPoints(image, table)["Helper"]);
            // The values 7 and -1 come out as 32-bit words, most significant byte first.
            Assert.Equal(new byte[] { 0, 0, 0, 7, 0xff, 0xff, 0xff, 0xff }, manager.GetParamData(image, table));
            Assert.Equal(0x21000000u, manager.GetVersionInfo(image, table));
        }
    }
}
