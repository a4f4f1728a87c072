/*
 * Holds one ELF relocation record with offset, info and addend, plus the resolved symbol name,
 * type, value and absolute offset.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ELFRelocationEntry.
	/// </summary>
	public class ELFRelocationEntry
	{
		public UInt32 rl_offset;
		public UInt32 rl_info;
		public UInt32 rl_addend;
		// new addition
		public string rl_symbol;
		public RelocationType rl_type;
		public UInt32 rl_value;
		public UInt32 rl_absOffset;		
		public string rl_mstrFunc;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFRelocationEntry()
		{
		}
	}
}
