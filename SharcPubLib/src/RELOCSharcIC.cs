/*
 * The external-module builders that BaseSharcIC.BuildExternalModule looks up by name and
 * constructs for the document's tool chain: RELOCSharcIC_RR for a tool chain whose name starts
 * with "RR", RELOCSharcIC_FR for any other. Each does its whole build in its constructor and
 * throws when nothing can be built, which BuildExternalModule turns into false. Both relocate the
 * modules of their input to where a SHARC IC (SharcDSP) places external modules: code block A at
 * its code address, code block B at its code B address, tables at its table address and state
 * buffers at its buffer address (the same addresses DLMManager uses by default), and write the
 * result to output as text: each module's entry points, then each placed block as address and
 * words in hex, one word a line. bBlockModules picks the block-processing modules (true, as
 * BuildExternalModule asks) or the sample-processing ones.
 * RR: input is a SHARC object or library holding modules under the names the module designer
 * reads (Block<name> or Algorithm<name>, the init code at [section]<name>). Each module is linked
 * with its dependants by ELFObjFileManager.FormExternalModuleCode and placed and patched by the
 * IC's own external-module linker (BaseSharcIC.FormExternalModuleCode: RelLinkInfo and the table,
 * code and state relocations), as the IC does when it compiles such a module.
 * FR: input is a dynamic module (DLM) image, which DLMManager places and relocates through the
 * dynamic linker library in dynDLLPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharcPubLib
{
    /// <summary>What both builders share: the IC whose addresses they relocate to, and the output text.</summary>
    public abstract class RELOCSharcIC
    {
        /// <summary>A SHARC IC with its default memory map; its linker places the RR modules.</summary>
        internal readonly SharcDSP ic = new SharcDSP();
        protected readonly List<string> lines = new List<string>();

        protected RELOCSharcIC(string input)
        {
            lines.Add("External modules of " + Path.GetFileName(input) + ", placed for " + ic.GetType().Name);
        }

        protected void AddEntry(string kind, string name, long address)
        {
            lines.Add(string.Format("  {0} {1} 0x{2:X8}", kind, name, address));
        }

        /// <summary>A placed block: its address and size, then one word a line.</summary>
        protected void AddBlock(string name, long address, byte[] bytes, int wordBytes)
        {
            int words = bytes == null ? 0 : bytes.Length / wordBytes;
            lines.Add(string.Format("  {0} 0x{1:X8} {2} words", name, address, words));
            for (int i = 0; i < words; i++)
                lines.Add("    " + BitConverter.ToString(bytes, i * wordBytes, wordBytes).Replace("-", ""));
        }
    }

    /// <summary>Builds the modules of a SHARC object or library with the IC's relocation records.</summary>
    public class RELOCSharcIC_RR : RELOCSharcIC
    {
        /// <summary>One module of the library as the IC's linker takes an external module.</summary>
        class Module : BaseSharcAlgorithm, ISharcExt
        {
            readonly ExtModuleInfo info;

            public Module(ExtModuleInfo info)
            {
                this.info = info;
                ExtModuleInitOffset = info.nInitCodeOffset;
            }

            public override long SizeState32Mem => 0;
            public override long SizeState48Mem => 0;
            public override long SizeParamMem => 0;
            public override long SizeCirc32Mem => 0;
            public override long SizeCirc48Mem => 0;
            public override long SizeTableMem => info.moduleTable == null ? 0 : info.moduleTable.Length;
            // the relocation records below are in the layout of the versioned modules
            public override long ExtModuleVer => 1;
            public override ArrayList ExtModuleCode => Words(info.moduleCode);
            public override ArrayList ExtModuleCodeBlockB => Words(info.moduleCodeB);

            /// <summary>Table, code, state and constant relocations, each list after its record count.</summary>
            public override ArrayList GlobalRelInfo
            {
                get
                {
                    ArrayList rel = new ArrayList();
                    Add(rel, info.gblTblRelInfo, 2);
                    Add(rel, info.gblCodeRelInfo, 2);
                    Add(rel, info.gblDataRelInfo, 3);
                    Add(rel, info.gblConstRelInfo, 4);
                    return rel;
                }
            }

            /// <summary>The state buffers the module names: their count and total size, then name and size of each.</summary>
            public override ArrayList GlobalStateBuff
            {
                get
                {
                    ArrayList buff = new ArrayList { info.gblDataBuffList.Count, info.gblDataBuffOfst[info.gblDataBuffList.Count] };
                    for (int i = 0; i < info.gblDataBuffList.Count; i++)
                    {
                        buff.Add(info.gblDataBuffList[i]);
                        buff.Add((int)info.gblDataBuffOfst[i + 1] - (int)info.gblDataBuffOfst[i]);
                    }
                    return buff;
                }
            }

            int WordBytes => info.isSWC ? 2 : 6;

            /// <summary>The code as the IC's linker reads it: one hex string a word, most significant byte first.</summary>
            ArrayList Words(byte[] code)
            {
                ArrayList words = new ArrayList();
                for (int i = 0; code != null && i + WordBytes <= code.Length; i += WordBytes)
                    words.Add(BitConverter.ToString(code, i, WordBytes).Replace("-", ""));
                return words;
            }

            /// <summary>Numbers as ints (the linker unboxes them so), operator characters as they are.</summary>
            static void Add(ArrayList rel, ArrayList records, int width)
            {
                rel.Add(records == null ? 0 : records.Count / width);
                if (records != null)
                    foreach (object o in records)
                        rel.Add(o is char || o is string ? o : (object)Convert.ToInt32(o));
            }
        }

        public RELOCSharcIC_RR(string input, string output, bool bBlockModules) : base(input)
        {
            ELFObjFileManager elf = new ELFObjFileManager();
            List<string> libs = new List<string> { input };
            string prefix = bBlockModules ? "Block" : "Algorithm";
            ArrayList names = elf.ReadModuleList(input, prefix);
            if (names.Count == 0)
                throw new InvalidDataException("no " + prefix + " modules in " + input);
            uint codeA = (uint)ic._codeAddress, codeB = (uint)ic._codeBAddress, table = (uint)ic._tableAddress;
            foreach (string name in names)
            {
                // a module without init code has no [section] function; the linker then finds none
                List<string> functions = new List<string> { prefix + name, "[section]" + name };
                List<string> unresolved = elf.GetUnresolvedDependencies(libs, functions);
                if (unresolved.Count > 0)
                    throw new InvalidDataException(name + " needs " + string.Join(", ", unresolved.ToArray()));
                ExtModuleInfo info = elf.FormExternalModuleCode(libs, functions, new Hashtable());
                ArrayList modules = new ArrayList { new Module(info) };
                ic._visaEnabled = info.isSWC;
                byte[] blockA = ic.FormExternalModuleCode(modules, codeA, codeB, table, 0);
                byte[] blockB = ic.FormExternalModuleCode(modules, codeA, codeB, table, 1);

                lines.Add("Module " + name + (bBlockModules ? " (block" : " (sample") + (info.isSWC ? ", short words)" : ")"));
                ArrayList offsets = ic.GetExtModuleOffset(modules);
                AddEntry("entry", prefix + name, codeA + (int)offsets[0]);
                if (offsets.Count > 1)
                    AddEntry("init", "[section]" + name, codeA + (int)offsets[1]);
                AddBlock("Code_A", codeA, blockA, info.isSWC ? 2 : 6);
                AddBlock("Code_B", codeB, blockB, info.isSWC ? 2 : 6);
                AddBlock("Table", table, info.moduleTable == null ? null
                    : info.moduleTable.SelectMany(w => BitConverter.GetBytes(w).Reverse()).ToArray(), 4);
            }
            File.WriteAllLines(output, lines.ToArray());
        }
    }

    /// <summary>Builds a dynamic module (DLM) image with the dynamic linker library.</summary>
    public class RELOCSharcIC_FR : RELOCSharcIC
    {
        public RELOCSharcIC_FR(string input, string output, bool bBlockModules, string dynDLLPath) : base(input)
        {
            byte[] image = File.ReadAllBytes(input);
            DLMManager dlm = new DLMManager(dynDLLPath);
            // true when the linker library cannot be loaded
            if (dlm.CheckLibrary())
                throw new FileNotFoundException("no dynamic module linker in " + dynDLLPath);
            bool visa = ic._visaEnabled;
            Hashtable addresses = new Hashtable { { "Code_A", ic._codeAddress }, { "Code_B", ic._codeBAddress }, { "Param", ic._tableAddress } };
            byte[] blockA = dlm.GetCodeSectionData(image, addresses, visa, "Code_A");
            int entry = bBlockModules ? dlm.GetBProcessEntryPointOffset(image, visa) : dlm.GetProcessEntryPointOffset(image, visa);
            if (blockA == null || entry < 0)
                throw new InvalidDataException(input + " is no dynamic module with a " + (bBlockModules ? "block" : "sample") + " process entry");
            string name = Path.GetFileNameWithoutExtension(input);

            lines.Add("Module " + name + (bBlockModules ? " (block" : " (sample") + string.Format(", dynamic, version 0x{0:X8})", dlm.GetVersionInfo(image, addresses)));
            AddEntry("entry", name, ic._codeAddress + entry);
            int init = dlm.GetInitEntryPointOffset(image, visa);
            if (init >= 0)
                AddEntry("init", name, ic._codeAddress + init);
            foreach (DictionaryEntry global in dlm.GetGlobalEntryPoints(image, addresses))
                AddEntry("global", (string)global.Key, (uint)global.Value);
            AddBlock("Code_A", ic._codeAddress, blockA, visa ? 2 : 6);
            AddBlock("Code_B", ic._codeBAddress, dlm.GetCodeSectionData(image, addresses, visa, "Code_B"), visa ? 2 : 6);
            AddBlock("Param", ic._tableAddress, dlm.GetParamData(image, addresses), 4);
            File.WriteAllLines(output, lines.ToArray());
        }
    }
}
