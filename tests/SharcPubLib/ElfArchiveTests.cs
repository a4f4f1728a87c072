/*
 * Writes SharcObject modules into .dlb archives with SharcArchive, then checks what
 * ELFObjFileManager reads back: whether a file is an archive, the module names under a prefix, the
 * machine type of the member holding a symbol, a symbol's 32-bit words, and a function from a
 * later member extracted with its calls linked.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SharcPubLib;
using SharcToolchain;
using Xunit;

namespace SharcTests.SharcPubLib
{
    public class ElfArchiveTests
    {
        /// <summary>
        /// Pairs an archive member name with that object's serialized bytes.
        /// </summary>
        static KeyValuePair<string, byte[]> Member(string name, SharcObject obj) =>
            new KeyValuePair<string, byte[]>(name, obj.ToBytes());

        [Fact]
        public void Reads_modules_a_symbol_and_the_machine_type_of_a_dlb()
        {
            // A 2146x module: two code words, its pin types as 40-bit data words.
            var gain = new SharcObject { Machine = 0x87 };
            var code = gain.AddSection("seg_pmco", true, 6);
            code.AddWord(0);
            code.AddWord(0);
            gain.AddSymbol("BlockGain", code, 0, 2, true, SymbolKind.Function);
            var data = gain.AddSection("seg_dmda", false, 5);
            data.AddInt32(2);
            data.AddInt32(-7);
            gain.AddSymbol("~IPPinType~Gain", data, 0, 2, true, SymbolKind.Object);
            // A second member with a name longer than the 16-character header field.
            var mixer = new SharcObject();
            var mixerCode = mixer.AddSection("seg_pmco", true, 6);
            mixerCode.AddWord(0);
            mixer.AddSymbol("BlockMixer", mixerCode, 0, 1, true, SymbolKind.Function);
            mixer.AddSymbol("BlockLocal", mixerCode, 0, 1, false, SymbolKind.Function);

            // The .doj holds one bare object, so it serves as the non-archive case.
            string dlb = Path.GetTempFileName(), doj = Path.GetTempFileName();
            SharcArchive.Save(dlb, Member("gain.doj", gain), Member("mixer_with_long_name.doj", mixer));
            gain.Save(doj);
            var elf = new ELFObjFileManager();

            Assert.True(elf.IsArchieveFile(dlb));
            Assert.False(elf.IsArchieveFile(doj));
            // Only global functions count: the "Block" prefix is stripped from BlockGain and
            // BlockMixer, and the local BlockLocal is left out.
            Assert.Equal(new ArrayList { "Gain", "Mixer" }, elf.ReadModuleList(dlb, "Block"));
            Assert.Equal(0x87, elf.GetMachineType(dlb, "BlockGain"));
            // The mixer sets no Machine, so 0x25 here is the value SharcObject writes by default.
            Assert.Equal(0x25, elf.GetMachineType(dlb, "BlockMixer"));
            // The symbol's two data words come back as signed integers, -7 included.
            Assert.Equal(new[] { 2, -7 }, elf.ExtractInt32Buffer(dlb, "~IPPinType~Gain"));
            File.Delete(dlb);
            File.Delete(doj);
        }

        [Fact]
        public void A_function_of_a_later_member_is_extracted_with_its_calls_linked()
        {
            var gain = new SharcObject();
            var gainCode = gain.AddSection("seg_pmco", true, 6);
            gainCode.AddWord(0);
            gain.AddSymbol("BlockGain", gainCode, 0, 1, true, SymbolKind.Function);
            // BlockMixer, in the second member, calls Helper from its first word.
            var mixer = new SharcObject();
            var mixerCode = mixer.AddSection("seg_pmco", true, 6);
            // The call word; the relocation below fills its address field with Helper's resolved
            // address.
            mixerCode.AddWord(0x060000000000);
            mixerCode.AddRelocation(0, "Helper", 11);
            mixerCode.AddWord(0);
            mixer.AddSymbol("BlockMixer", mixerCode, 0, 2, true, SymbolKind.Function);
            string dlb = Path.GetTempFileName();
            SharcArchive.Save(dlb, Member("gain.doj", gain), Member("mixer.doj", mixer));

            // The name and offset lists pair up by position, so Helper is given offset 8; the
            // other list is left empty.
            byte[] data = new ELFObjFileManager().ExtractFunction(dlb, "BlockMixer",
                new ArrayList { "Helper" }, new ArrayList { 8 }, new ArrayList(), 0).data;

            // a relative call to Helper: the function's 2 words, padded to 4, then Helper's offset 8
            Assert.Equal(new byte[] { 7, 0, 0, 0, 0, 12, 0, 0, 0, 0, 0, 0 }, data);
            File.Delete(dlb);
        }
    }
}
