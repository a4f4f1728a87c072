/*
 * Holds one section's attribute tags: memory kind and qualifier, bit size, double size and four
 * flags. TagAttributes keeps one of these per section in its list.
 */
namespace SharcPubLib
{
	/// <summary>
	/// Description of SectionTagInfo.
	/// </summary>
	public class SectionTagInfo
	{
		public Tag_Scn_mem_kind Tag_Scn_mem_kind;
		public Tag_Scn_bit_size	Tag_Scn_bit_size;
		public bool Tag_Scn_dma_only;
		public Tag_Scn_double_size Tag_Scn_double_size;
		public bool Tag_Scn_packed;
		public bool Tag_Scn_comap;
		public bool Tag_Scn_init;
		public Tag_Scn_mem_qual	Tag_Scn_mem_qual;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SectionTagInfo()
		{
		}
	}
}
