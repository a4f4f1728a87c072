// Stand-in for the host's Analog.BaseLib namespace: the document interface the host's schematic
// document implements (IDesignDoc) and the IC metadata marker.
using System;
using System.Collections.Generic;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Undo;

namespace Analog.BaseLib
{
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
}
