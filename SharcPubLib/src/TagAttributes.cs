/*
 * Holds the tags read from one attributes section: format version, section length, vendor name,
 * and the file, symbol and per-section tag sets.
 */
using System;
using System.Collections.Generic;

namespace SharcPubLib
{
	/// <summary>
	/// TAG Attribute structure.
	/// </summary>
	public class TagAttributes
	{
		public byte 	Tag_Attr_format_version;
		public UInt32	Tag_Attr_section_length;	
		public string	Tag_Attr_vendor_name;
		public FileTagInfo Tag_Attr_file_tags;
		public SymbolTagInfo Tag_Attr_symbol_tags;
		public List<SectionTagInfo> Tag_Attr_section_tags;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TagAttributes()
		{
			// Only the section list is created here; the file and symbol tags stay null until
			// assigned.
			this.Tag_Attr_section_tags = new List<SectionTagInfo>();
		}
	}
}
