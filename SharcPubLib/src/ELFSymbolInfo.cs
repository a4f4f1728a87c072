/*
 * Ties a symbol to the object file and archive it came from, along with its offset, symbol entry
 * and relocation entry.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ELFSymbolInfo.
	/// </summary>
	public class ELFSymbolInfo
	{
		public string ob_symbolstr;
		public string ob_objectfile;
		public string ob_archive;
		public UInt32 ob_offset;
		public ELFSymbolTableEntry ob_symbol;
		public ELFRelocationEntry ob_relocate;
		public bool ob_swc;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFSymbolInfo()
		{
			// Both constructors create empty symbol and relocation entries, so ob_symbol and
			// ob_relocate are never null after construction, while ob_swc stays false.
			ob_symbolstr = string.Empty;
			ob_objectfile = string.Empty;
			ob_archive = string.Empty;
			ob_offset = 0;
			ob_symbol = new ELFSymbolTableEntry();
			ob_relocate = new ELFRelocationEntry();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFSymbolInfo(string functionname, SymbolBind bind, SymbolType type)
		{
			// The function name is stored both in ob_symbolstr and in the entry's st_symbol.
			ob_symbolstr = functionname;
			ob_objectfile = string.Empty;
			ob_archive = string.Empty;
			ob_offset = 0;
			ob_symbol = new ELFSymbolTableEntry();
			ob_symbol.st_bind = bind;
			ob_symbol.st_type = type;
			ob_symbol.st_symbol = functionname;
			ob_relocate = new ELFRelocationEntry();
		}
	}
}
