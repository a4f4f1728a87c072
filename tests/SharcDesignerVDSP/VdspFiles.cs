/*
 * Writes the input files the VDSP designer tests load. MakeLibraries builds gain.dlb, whose object
 * has a three-word code section calling _mul and a data section of tilde-named symbols describing
 * the Gain module, and shared.dlb, which defines _mul. MakeProject then writes a .stu for that
 * module, reading gain.dlb's time stamp, so it must run after MakeLibraries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SharcToolchain;

namespace SharcTests.SharcDesignerVDSP
{
    /// <summary>
    /// Input files made here: a .dlb with one frame module "Gain" (one input, one output, two
    /// parameters "gain" (float) and "level" (fixed 5.27), state and scratch sizes) whose code
    /// calls "_mul" from a shared library, and a .stu project that selects it.
    /// </summary>
    static class VdspFiles
    {
        /// <summary>
        /// The new symbol starts at the section's current word count and spans one entry per value;
        /// the values are appended right after, so each call's symbol begins where the previous
        /// call's values end.
        /// </summary>
        static void Ints(SharcObject obj, SharcSection data, string name, params int[] values)
        {
            obj.AddSymbol(name, data, (uint)data.WordCount, (uint)values.Length, true, SymbolKind.Object);
            foreach (int v in values)
                data.AddInt32(v);
        }

        /// <summary>
        /// Sixteen ints: the name's characters from slot 0 (the name fits in slots 0–11) and four
        /// fields in slots 12–15. For example, ParamRecord("level", 1, 1, 5, 27) gives l,e,v,e,l,
        /// then zeros through slot 11, then 1, 1, 5, 27.
        /// </summary>
        static int[] ParamRecord(string name, int offset, int tableSize, int intBits, int fracBits)
        {
            int[] record = new int[16];
            for (int i = 0; i < name.Length; i++)
                record[i] = name[i];
            record[12] = offset;
            record[13] = tableSize;
            record[14] = intBits;
            record[15] = fracBits;
            return record;
        }

        /// <summary>
        /// Pairs an archive member name with the object's serialized bytes.
        /// </summary>
        static KeyValuePair<string, byte[]> Member(string name, SharcObject obj) =>
            new KeyValuePair<string, byte[]>(name, obj.ToBytes());

        /// <summary>Writes gain.dlb and shared.dlb into dir; returns the path of gain.dlb.</summary>
        public static string MakeLibraries(string dir)
        {
            var gain = new SharcObject();
            var code = gain.AddSection("seg_pmco", true, 6);
            code.AddWord(0x0F7100000001);
            code.AddWord(0x063E00000000);
            // Ties word 1 to the symbol _mul, which only shared.dlb defines, so this module needs
            // that library.
            code.AddRelocation(1, "_mul", 11);
            code.AddWord(0x0A3E00000000);
            gain.AddSymbol("AlgorithmGain", code, 0, 3, true, SymbolKind.Function);
            var data = gain.AddSection("seg_dmda", false, 5);
            Ints(gain, data, "~IPPinType~Gain", 1);
            Ints(gain, data, "~OPPinType~Gain", 1);
            Ints(gain, data, "~SIZEParamMem~Gain", 2);
            Ints(gain, data, "~SIZEStateMem~Gain", 16);
            Ints(gain, data, "~SIZEStateBMem~Gain", 0);
            Ints(gain, data, "~SIZEStateCMem~Gain", 0);
            Ints(gain, data, "~SIZEExtPreStateMem~Gain", 0);
            Ints(gain, data, "~SIZEScratchPMMem~Gain", 0);
            Ints(gain, data, "~SIZEScratchDMMem~Gain", 8);
            // Two records concatenated into 32 ints: gain at offset 0 with 0.0 bits, and level at
            // offset 1 with 5 + 27 = 32 bits, matching the project's 5.27 format.
            Ints(gain, data, "~PARAMINFO~Gain", ParamRecord("gain", 0, 1, 0, 0).Concat(ParamRecord("level", 1, 1, 5, 27)).ToArray());
            Ints(gain, data, "~growthinfo~Gain", 0, 0, 0, 0, 0);
            Ints(gain, data, "~PARAMARrAGETYPEVAR~Gain", 0);
            Ints(gain, data, "~PinLabelScheme~Gain", 0);

            var shared = new SharcObject();
            var mul = shared.AddSection("seg_pmco", true, 6);
            mul.AddWord(0x0A3E00000000);
            shared.AddSymbol("_mul", mul, 0, 1, true, SymbolKind.Function);

            string path = Path.Combine(dir, "gain.dlb");
            SharcArchive.Save(path, Member("gain.doj", gain));
            SharcArchive.Save(Path.Combine(dir, "shared.dlb"), Member("mul.doj", shared));
            return path;
        }

        /// <summary>
        /// Writes a project for the Gain module of gain.dlb (in the same folder) with shared.dlb,
        /// a cell named cellName, a run-time parameter "vol" = 0.5 and the formula vol*2 for
        /// "gain" (or no run-time parameter and the formula 2), and code section seg_pmco on core 1.
        /// </summary>
        public static string MakeProject(string dir, string cellName, bool runTimeParameter = true)
        {
            // The first 12 characters of gain.dlb's time stamp go into DLBTimeStamp, so the
            // project matches the archive that was just written.
            char[] ts = new global::SharcPubLib.ELFObjFileManager().ReadArchieveTS(Path.Combine(dir, "gain.dlb"));
            string stu = Path.Combine(dir, cellName + ".stu");
            // With a run-time parameter, gain's formula vol*2 gives 0.5 × 2 = 1; without one it is
            // the constant 2. The 16 and 8 memory rows match ~SIZEStateMem~Gain and
            // ~SIZEScratchDMMem~Gain.
            File.WriteAllText(stu, @"<?xml version=""1.0"" standalone=""no""?>
<STUdioDocument>
  <ADIBRIDGE>
    <algorithm>Gain</algorithm>
    <DLBname>gain</DLBname>
    <DLBdirectory>\</DLBdirectory>
    <DLBTimeStamp>" + new string(ts, 0, 12) + @"</DLBTimeStamp>
    <sharedlibcount>1</sharedlibcount>
    <sharedlibfile>shared</sharedlibfile>
    <pinlabelcount>2</pinlabelcount>
    <pinlabel>In</pinlabel>
    <pinlabel>Out</pinlabel>
    <BlockAlgo>False</BlockAlgo>
  </ADIBRIDGE>
  <CellInfo>
    <name>" + cellName + @"</name>
    <userFriendlyName>My Gain</userFriendlyName>
    <description>A gain</description>
    <tooltip>gain</tooltip>
    <toolboxCategory>Test</toolboxCategory>
    <treetoolboxCategory></treetoolboxCategory>
    <algfriendlyName>" + cellName + @"(VDSP)</algfriendlyName>
    <stackType>NONE</stackType>
    <precision>SINGLE</precision>
  </CellInfo>
  <Configuration><Object type=""System.Windows.Forms.UserControl, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" name=""UserControl1""><Property name=""Size"">150, 150</Property></Object></Configuration>
  <AssignmentList>
    <Count>0</Count>
  </AssignmentList>
  <ParameterData>
" + (runTimeParameter ? @"    <Variable name=""vol"" value=""0.5"" />
    <Row name=""gain"" function=""vol*2""" : @"    <Row name=""gain"" function=""2""") + @" format=""float"" safeload=""False"" leader=""False"" />
    <Row name=""level"" function=""0.25"" format=""5.27"" safeload=""False"" leader=""False"" />
    <Row name=""Internal State Memory"" function=""16"" />
    <Row name=""Scratch DM Memory"" function=""8"" />
  </ParameterData>
  <CodeSectionInfo>
    <FunctionsCount>1</FunctionsCount>
    <FunctionName>seg_pmco</FunctionName>
    <SectionPosition>1</SectionPosition>
  </CodeSectionInfo>
</STUdioDocument>
");
            return stu;
        }
    }

}
