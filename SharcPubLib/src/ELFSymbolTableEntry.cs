/*
 * Holds one 32-bit ELF symbol table entry. st_bind and st_type keep separately the binding and
 * type that ELF packs into st_info, and st_symbol and st_section hold resolved names.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ELFSymbolTableEntry.
	/// </summary>
	public class ELFSymbolTableEntry
	{
		public UInt32 st_name;
		public UInt32 st_value;
		public UInt32 st_size;
		public char st_info;
		public SymbolBind st_bind;
		public SymbolType st_type;
		public char st_other;
		public UInt16 st_shndx;
		// new addition
		public string st_symbol;
		public string st_section;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFSymbolTableEntry()
		{
		}
	}
}
