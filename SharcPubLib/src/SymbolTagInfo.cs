/*
 * Holds the symbol-level attribute tags: two integer values and three flags, all zero or false
 * until set.
 */
namespace SharcPubLib
{
	/// <summary>
	/// Description of SymbolTagInfo.
	/// </summary>
	public class SymbolTagInfo
	{
		public int Tag_Sym_alias;
		public bool Tag_Sym_circ;
		public bool Tag_Sym_comap;
		public bool Tag_Sym_ind_place;
		public int Tag_Sym_byte_units;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SymbolTagInfo()
		{
		}
	}
}
