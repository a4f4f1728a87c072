using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analog.BaseLib;
using Analog.BaseLib.Cell;
using Analog.Logging;
using SharcPubLib;
using SharcToolchain;
using Xunit;

namespace SharcTests.SharcPubLib
{
    // External modules: the build BuildExternalModule runs for the tool chain, and the IC's
    // external-module linker it rests on (BaseSharcIC.FormExternalModuleCode).
    public class ExtModuleTests
    {
        static (Document doc, SharcDSP ic) Design()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sharc-ext-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var doc = new Document(Path.Combine(folder, "Demo.dsp"));
            var ic = new SharcDSP { Name = "IC1", _doc = doc };
            doc.Add(ic);
            return (doc, ic);
        }

        [Fact]
        public void BuildExternalModule_links_each_library_module_and_relocates_it_to_the_external_code_area()
        {
            // BlockGain loads table Tab and calls Scale, in a library as elfar writes it.
            var obj = new SharcObject();
            var code = obj.AddSection("seg_pmco", true, 6);
            code.AddWord(0);
            code.AddRelocation(0, "Tab", 12);
            code.AddWord(0x060000000000);
            code.AddRelocation(1, "Scale", 11);
            code.AddWord(0);
            obj.AddSymbol("BlockGain", code, 0, 2, true, SymbolKind.Function);
            obj.AddSymbol("Scale", code, 2, 1, true, SymbolKind.Function);
            var data = obj.AddSection("seg_dmda", false, 5);
            data.AddInt32(5);
            obj.AddSymbol("Tab", data, 0, 1, true, SymbolKind.Object);
            var (doc, ic) = Design();
            string dlb = Path.ChangeExtension(doc.FileName, ".dlb"), output = Path.ChangeExtension(doc.FileName, ".ext");
            SharcArchive.Save(dlb, new KeyValuePair<string, byte[]>("gain.doj", obj.ToBytes()));
            doc.ActiveToolChain = "RR";

            Assert.True(ic.BuildExternalModule(dlb, output));
            string[] lines = File.ReadAllLines(output).Select(l => l.Trim()).ToArray();
            Assert.Contains("entry BlockGain 0x00090100", lines);
            // the table address 0xC0000 and the call to Scale at 0x90102, in the IC's byte order
            Assert.Equal(new[] { "Code_A 0x00090100 4 words", "000C00000102", "000006000009" }, lines.SkipWhile(l => !l.StartsWith("Code_A")).Take(3));
            Assert.Equal(new[] { "Table 0x000C0000 1 words", "00000005" }, lines.SkipWhile(l => !l.StartsWith("Table")));

            doc.ActiveToolChain = "easm21k";    // any other tool chain builds a dynamic module: a library is none
            Assert.False(ic.BuildExternalModule(dlb, output));
        }

        // Two modules of two words each; the relocation records are in the versioned layout.
        class ExtA : BaseSharcAlgorithm, ISharcExt
        {
            public override long SizeState32Mem => 0;
            public override long SizeState48Mem => 0;
            public override long SizeParamMem => 0;
            public override long SizeCirc32Mem => 0;
            public override long SizeCirc48Mem => 0;
            public override long ExtModuleVer => 1;
            public override ArrayList ExtModuleCode => new ArrayList { "000000000000", "000000000000" };
            public override long SizeTableMem => 3;
            public override ArrayList GlobalStateBuff => new ArrayList { 1, 6, "a", 6 };
            // word 0 points into the table; word 1 into code block B, plus 2
            public override ArrayList GlobalRelInfo => new ArrayList { 1, 0, 0, 1, 1, 1, 0, 1, 0, 1, 2, '\u00E2' };
        }

        class ExtB : ExtA
        {
            public override ArrayList GlobalStateBuff => new ArrayList { 1, 4, "st", 4 };
            // word 0 points into the table, word 1 at state buffer st
            public override ArrayList GlobalRelInfo => new ArrayList { 1, 0, 0, 0, 1, 0, 1, "st", 0 };
        }

        [Fact]
        public void External_modules_follow_one_another_and_get_table_code_state_and_constant_relocations()
        {
            var (doc, ic) = Design();
            ic._bufferAddress = 0x4000;

            byte[] code = ic.FormExternalModuleCode(new ArrayList { new ExtA(), new ExtB() }, 0x1000, 0x2000, 0x3000, 0);

            // The address field of word 0 is stored in bytes 0-3, that of word 1 in bytes 10, 11, 4, 5.
            // B's table follows A's three words rounded up to four; st follows A's state buffer a.
            Assert.Equal(new byte[] { 0, 0, 0x30, 0, 0x20, 0x02, 0, 0, 0, 0, 0, 0,
                                      0, 0, 0x30, 0x04, 0x40, 0x06, 0, 0, 0, 0, 0, 0 }, code);
        }

        class ExtDlm : ExtA
        {
            public static byte[] Image;
            public override ArrayList DLM => new ArrayList(Image.Select(b => b.ToString()).ToArray());
        }

        [Fact]
        public void A_dynamic_module_is_placed_at_the_external_code_addresses()
        {
            // Code_A calls Helper in Code_B.
            var dlm = new SharcObject();
            var codeA = dlm.AddSection("Code_A", true, 6);
            codeA.AddWord(0);
            codeA.AddWord(0x060000000000);
            codeA.AddRelocation(1, "Helper", 11);
            dlm.AddSymbol("HYPE9_L2CGain", codeA, 0, 2, true, SymbolKind.Function);
            var codeB = dlm.AddSection("Code_B", true, 6);
            codeB.AddWord(0);
            dlm.AddSymbol("Helper", codeB, 0, 1, true, SymbolKind.Function);
            ExtDlm.Image = dlm.ToBytes();
            var (doc, ic) = Design();

            byte[] code = ic.FormExternalModuleCode(new ArrayList { new ExtDlm() }, 0x1000, 0x2000, 0x3000, 0);

            Assert.Equal(new ELFObjFileManager().RearrangeData(new byte[] { 0, 0, 0, 0, 0, 0, 0x06, 0, 0, 0, 0x20, 0 }), code);
        }

        [Serializable]
        class HostCell : BaseCell
        {
        }

        [Fact]
        public void Plugin_audit_runs_in_debug_mode_only_and_lists_a_module_without_dlm_image_as_not_supported()
        {
            SigmaMessageBox.SuppressDialogs = true;
            var (doc, ic) = Design();
            var cell = new HostCell();
            doc.Add(cell);
            var alg = (ExtA)cell.AddAlgorithm(typeof(ExtA), ic.Name);

            ic.CheckPlugInCompatibility(new List<string>());
            Assert.False(alg.bCorruptSerInfo);      // DEBUG is off: nothing is audited
            // the dialog's summary comes as a message box, which prints with dialogs suppressed
            TextWriter console = Console.Out;
            var shown = new StringWriter();
            Console.SetOut(shown);
            try
            {
                ic.DEBUG = true;
                ic.CheckPlugInCompatibility(new List<string>());
            }
            finally
            {
                Console.SetOut(console);
            }
            // module (the cell's description: none), plug-in file, saved and loaded version
            Assert.Contains("  SharcTests.dll  n/a  Not supported", shown.ToString());
        }
    }
}
