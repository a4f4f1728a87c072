/*
 * Holds a parsed 32-bit ELF file header, whose e_ fields follow the standard layout, along with
 * the section, symbol and archive data attached to it.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ELFHeader.
	/// </summary>
	public class ELFHeader
	{
		public char[] e_ident;
		public UInt16 e_type;
		public UInt16 e_machine;
		public UInt32 e_version;
		public UInt32 e_entry;
		public UInt32 e_phoff;
		public UInt32 e_shoff;
		public UInt32 e_flags;
		public UInt16 e_ehsize;
		public UInt16 e_phentsize;
		public UInt16 e_phnum;
		public UInt16 e_shentsize;
		public UInt16 e_shnum;
		public UInt16 e_shstrndx;
		// addition
		public UInt32 e_hdroffset;
		public ELFSymbolTableEntry[] e_symtab;
		public ELFSectionHeader[] e_secthdr;
		public ELFSectionHeader e_shstrhdr;

		public ELFArchiveHeader e_archeader;
		public string e_archfile;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFHeader()
		{
		}
	}
}
