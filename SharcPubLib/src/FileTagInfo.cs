/*
 * Holds the file-level attribute tags (CPU name, architecture, processor, silicon revision and
 * file version), all unset until assigned.
 */
namespace SharcPubLib
{
	/// <summary>
	/// Description of FileTagInfo.
	/// </summary>
	public class FileTagInfo
	{
		public string Tag_CPU_name;
		public Tag_CPU_arch Tag_CPU_arch;
		public Tag_CPU_proc Tag_CPU_proc;
		public Tag_CPU_silicon_revision Tag_CPU_silicon_revision;
		public Tag_File_version Tag_File_version;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FileTagInfo()
		{
		}
	}
}
