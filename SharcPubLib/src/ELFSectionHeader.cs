/*
 * Holds one 32-bit ELF section header plus the section's name, contents, data kind and relocation
 * entries.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ELFSectionHeader.
	/// </summary>
	public class ELFSectionHeader
	{
		public UInt32		sh_name;
		public SectionType	sh_type;
		public UInt32		sh_flags;
		public UInt32		sh_addr;
		public UInt32		sh_offset;
		public UInt32		sh_size;
		public UInt32		sh_link;
		public UInt32		sh_info;
		public UInt32		sh_addralign;
		public UInt32		sh_entsize;
		// new addition
		public string	sh_section;
		public byte[]	sh_data;
		public bool 	sh_swc;
		public SymbolDataLength sh_datatype;
		public ELFRelocationEntry[] sh_relhdr;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFSectionHeader()
		{
		}
	}
}
