/*
 * Checks FormExternalModuleCode on one-member archives. A data word relocated against another
 * table must end up holding that table's offset within the module table, and a module whose call
 * cannot be resolved in any library gets neither code nor table.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SharcPubLib;
using SharcToolchain;
using Xunit;

namespace SharcTests.SharcPubLib
{
    public class ElfRelocationTests
    {
        [Fact]
        public void External_module_table_holds_the_offset_of_the_table_it_points_to()
        {
            // BlockGain loads table tab1, whose second word points at tab2 (a TypeD relocation).
            var obj = new SharcObject();
            var code = obj.AddSection("seg_pmco", true, 6);
            code.AddWord(0);
            // Code word 0 refers to tab1, so tab1's data is pulled into the module table.
            code.AddRelocation(0, "tab1", 12);
            code.AddWord(0);
            obj.AddSymbol("BlockGain", code, 0, 1, true, SymbolKind.Function);
            obj.AddSymbol("BlockGainInit", code, 1, 1, true, SymbolKind.Function);
            var data = obj.AddSection("seg_dmda", false, 5);
            data.AddInt32(11);
            data.AddInt32(0);
            // Data word 1 refers to tab2, which sits at word 2 of the same section.
            data.AddRelocation(1, "tab2", 13);
            data.AddInt32(22);
            obj.AddSymbol("tab1", data, 0, 2, false, SymbolKind.Object);
            obj.AddSymbol("tab2", data, 2, 1, false, SymbolKind.Object);
            string dlb = Path.GetTempFileName();
            SharcArchive.Save(dlb, new KeyValuePair<string, byte[]>("gain.doj", obj.ToBytes()));

            // An empty Hashtable is passed, so only the archive supplies symbols.
            ExtModuleInfo module = new ELFObjFileManager().FormExternalModuleCode(
                new List<string> { dlb }, new List<string> { "BlockGain", "BlockGainInit" }, new Hashtable());

            // Word 1 becomes 2, tab2's position within the module table, while 11 and 22 are
            // copied unchanged.
            Assert.Equal(new[] { 11, 2, 22 }, module.moduleTable);
            File.Delete(dlb);
        }

        [Fact]
        public void A_module_calling_a_function_no_library_defines_gets_no_code()
        {
            // BlockGain calls Missing, which the library does not hold.
            var obj = new SharcObject();
            var code = obj.AddSection("seg_pmco", true, 6);
            code.AddWord(0x060000000000);
            code.AddRelocation(0, "Missing", 11);
            obj.AddSymbol("BlockGain", code, 0, 1, true, SymbolKind.Function);
            string dlb = Path.GetTempFileName();
            SharcArchive.Save(dlb, new KeyValuePair<string, byte[]>("gain.doj", obj.ToBytes()));

            ExtModuleInfo module = new ELFObjFileManager().FormExternalModuleCode(
                new List<string> { dlb }, new List<string> { "BlockGain", "[section]Gain" }, new Hashtable());

            // Both results are null, rather than code left with an unresolved call.
            Assert.Null(module.moduleCode);
            Assert.Null(module.moduleTable);
            File.Delete(dlb);
        }
    }
}
