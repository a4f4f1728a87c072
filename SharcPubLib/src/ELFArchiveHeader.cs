/*
 * Holds one member header of an ar-style archive: fixed-width text fields taken from the file,
 * plus ar_offset and ar_hsize, which are worked out while parsing. The character fields are kept
 * as raw characters, so whoever reads them must still convert their decimal or octal text into
 * numbers.
 */
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// ELF Header File information structure
	/// </summary>
	public class ELFArchiveHeader
	{
		/// <summary>
		/// ELF Header File name. This member is a 16-character member filed with blanks.
		/// </summary>
		public string ar_name;
		
		/// <summary>
		/// ELF Header File Date. This member is a 12-character modification date written in decimal.
		/// </summary>
		public char[] ar_date;
		
		/// <summary>
		/// ELF Header User ID. This member is a 6-character field written in decimal.
		/// </summary>
		public char[] ar_uid;
		
		/// <summary>
		/// ELF Header Group ID. This member is a 6-character field written in decimal.
		/// </summary>
		public char[] ar_gid;
		
		/// <summary>
		/// ELF Header File mode. This member is an 8-character member written in octal.
		/// </summary>
		public char[] ar_mode;
		
		/// <summary>
		/// ELF Header File size. This member is a 10-character field written in decimal.
		/// </summary>
		public char[] ar_size;
		
		/// <summary>
		///  ELF Header file magic number. The contents of this member are two characters, 0140 and 012.
		/// </summary>
		public char[] ar_fmag;
		
		/// <summary>
		/// ELF offset address. This member is used during parsing of the ELF file depending on the
		/// type of parsing is performed the ar_offset address refers to the file position or 
		/// memory position address.
		/// </summary>
		public int ar_offset;
		
		/// <summary>
		/// ELF Header size. The is the size of the header and is calculated when parsing the ELF file.
		/// </summary>
		public int ar_hsize;
		
		/// <summary>
		/// Constructor for the ELFArchiveHeader
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ELFArchiveHeader()
		{
			// Each array is sized to its fixed field width. Together with the 16-character name
			// the widths add up to 16+12+6+6+8+10+2 = 60 characters, the size of one member
			// header. ar_name is a string and stays null here.
			ar_uid 	= new char[6];
			ar_gid  = new char[6];
			ar_date = new char[12];
			ar_mode = new char[8];
			ar_size = new char[10];
			ar_fmag = new char[2];
		}
	}
}
