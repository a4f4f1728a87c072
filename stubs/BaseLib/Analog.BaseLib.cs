// Stand-in for the host's Analog.BaseLib namespace: the document interface the host's schematic
// document implements (IDesignDoc) and the IC metadata marker.
using System;
using System.Collections.Generic;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Undo;
using Northwoods.Go;

namespace Analog.BaseLib
{
    /// <summary>The host's code generator conventions for generated SHARC code.</summary>
    public static class CG
    {
        /// <summary>What starts a comment line.</summary>
        public const string comment = "// ";
    }

    /// <summary>
    /// The host's schematic document: the cells and ICs of one schematic file, the SHARC tool
    /// settings, the compiler output window (Output) and the undo history.
    /// </summary>
    public class Document : GoDocument, IDesignDoc
    {
        private readonly Dictionary<Type, int> itemCount = new Dictionary<Type, int>();

        /// <summary>Full path of the schematic file.</summary>
        public string FileName;
        /// <summary>Every compiler output line sent to the document.</summary>
        public readonly List<string> CompilerOutput = new List<string>();
        /// <summary>Where compiler output is shown (the host's output window); null shows nothing.</summary>
        public System.IO.TextWriter Output;

        public Document(string fileName)
        {
            FileName = System.IO.Path.GetFullPath(fileName);
            Name = System.IO.Path.GetFileName(fileName);
        }

        public string password { get; set; }
        public string ActiveToolChain { get; set; } = "";
        public string DYNDLLPath { get; set; } = "";
        public string SHARCToolPath { get; set; } = "";
        public string SelectedSHARCTool { get; private set; } = "";
        public UndoHistory UndoHistory { get; } = new UndoHistory();

        public void SetSHARCToolChain(string toolChain)
        {
            SelectedSHARCTool = toolChain + " (" + SHARCToolPath + ")";
        }

        public void SendCompilerOutputText(List<string> lines)
        {
            CompilerOutput.AddRange(lines);
            if (Output != null)
                foreach (string l in lines) Output.WriteLine(l);
        }

        /// <summary>A new item name for the type: its name and a running number.</summary>
        public string NextItemName(Type t)
        {
            itemCount.TryGetValue(t, out int n);
            itemCount[t] = ++n;
            return t.Name + n;
        }

        public string GetGlobalName(BaseCell cell) => cell.Text;

        public object FindObject(string name)
        {
            foreach (GoObject o in this)
                if (o is GoNode n && n.Text == name) return n;
            return null;
        }
    }

    /// <summary>
    /// The host's system state. DesignMode is 1 while the user edits the schematic (control
    /// values reach the blocks, responses are drawn) and 0 while the host links and compiles it
    /// (blocks hand out their code).
    /// </summary>
    public static class DspSystem
    {
        public static int DesignMode = 1;
    }

    /// <summary>Marks an IC whose properties the host's editor shows through a type descriptor.</summary>
    public interface IAddressAbstractMetaData
    {
    }

    /// <summary>The host's schematic document as the plug-ins see it: tool chain, paths, compiler output, undo.</summary>
    public interface IDesignDoc
    {
        /// <summary>Set when the design is protected (evaluation copy); null otherwise.</summary>
        string password { get; }
        string ActiveToolChain { get; set; }
        void SetSHARCToolChain(string toolChain);
        /// <summary>Folder of the dynamic-module library (libdynsharc).</summary>
        string DYNDLLPath { get; }
        /// <summary>Folder of the SHARC tools (easm21k), ending with a separator.</summary>
        string SHARCToolPath { get; }
        string SelectedSHARCTool { get; }
        void SendCompilerOutputText(List<string> lines);
        string NextItemName(Type t);
        UndoHistory UndoHistory { get; }
        string GetGlobalName(BaseCell cell);
        object FindObject(string name);
    }

    /// <summary>Names the host gives the cross mixers' gain tables and gain parameters.</summary>
    public static class Language
    {
        public const string gMxGainScratch = "MxGainScratch";
        public const string gMxParameterName = "_Gain_";
    }

    /// <summary>The tokens of the host's block-code syntax that algorithms join their code from.</summary>
    public static class Syntax
    {
        public const string ABS = "ABS";
        public const string BEOL = "\r\n\t";
        public const string MATH_ADD = " + ";
        public const string MATH_MUL = " * ";
        public const string MATH_SUB = " - ";
        public const string MUX_END = ")";
        public const string MUX_SEP = ", ";
        public const string MUX_START = "MUX(";
        public const string PARENTH_LEFT = "(";
        public const string PARENTH_RIGHT = ")";
        public const string REG_ASSIGN = "REG ";
        public const string SEP = ", ";
    }
}

namespace ExternalModule
{
    /// <summary>Provides external modules to block ICs.</summary>
    public interface IBlockExtModProvider
    {
        /// <summary>Where an external module's code is placed.</summary>
        public enum ExternalModuleType { ModuleAsm_InMemory = 0, ModuleAsm_InExtMem = 1 }
    }
}

namespace Src
{
    /// <summary>The host program's folders.</summary>
    public static class Constants
    {
        /// <summary>Folder of the IC files (loaders, symbol maps) the host ships.</summary>
        /// <summary>Folder of the host's projects.</summary>
        public static string PROJECT_PATH => System.IO.Directory.GetCurrentDirectory();

        public static string IFILES_PATH => System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IFiles");
    }
}
