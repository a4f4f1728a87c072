/*
 * Wraps the native relocation library for 64-bit processes behind ILibDyn: each public Dyn_ method
 * forwards its arguments unchanged to the matching dyn_ export and returns that export's integer
 * result. A caller passes a module image to Dyn_Open and gets a handle back. The caller then uses
 * that handle with the section, entry point and relocation calls, and releases it with Dyn_Close.
 * The constructor registers the library's base folder with SetDllDirectory and records the
 * library's full path. Dyn_CheckFile and Dyn_GetVersionInfo use that path to probe the file
 * directly rather than through the P/Invoke bindings.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace SharcPubLib
{
	public class LibDynX64 : ILibDyn
	{
  		/// <summary>
  		/// Each export is bound on its first call, so a directory set by the constructor is already
  		/// in place when a call through this instance loads the library.
  		/// </summary>
  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_Open(byte[] contents, int length);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_Close(int handle);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetSectionName(int handle, int sectionindex, int maxlnth, System.Text.StringBuilder name);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetSectionAddress(int handle, int sectionindex, out int address);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetSectionLength(int handle, int sectionindex, out int address);

  		/// <summary>
  		/// The target address is passed as a long, while addresses read back through
  		/// dyn_GetSectionAddress come as int.
  		/// </summary>
  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_RelocateNow(int handle);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination);
		
		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetEntryPoint(int handle, string entrypoint);

  		/// <summary>
  		/// The symbols come back as a COM SAFEARRAY of BSTR strings, which the marshaller turns
  		/// into a managed string array.
  		/// </summary>
  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetEntryPointSymbols(int handle, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] symbols);

  		[DllImport(@".\System\libdynsharc_x64.dll", CallingConvention = CallingConvention.Cdecl)]
  		public static extern int dyn_GetNoSections(int handle);
		
		[Flags]
		private enum LoadLibraryFlags : uint
		{
			DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
			LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
			LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
			LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
			LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
			LOAD_LIBRARY_SEARCH_USER_DIRS = 0x00000400,
			LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008
		}

		[DllImport("kernel32", SetLastError=true)]
		private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, LoadLibraryFlags dwFlags);

		[DllImport("kernel32", SetLastError=true)]
		private static extern IntPtr LoadLibrary(string lpFileName);
		
		[DllImport("kernel32", SetLastError=true)]
		private static extern bool SetDllDirectory(string lpPathName);
		
		[DllImport("kernel32", SetLastError=true)]
		public static extern int GetDllDirectory(int bufsize, System.Text.StringBuilder buf);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_Open(byte[] contents, int length)
		{
			return dyn_Open(contents, length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_Close(int handle) 
		{
			return dyn_Close(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetSectionName(int handle, int sectionindex, int maxlnth, System.Text.StringBuilder name)
		{
			return dyn_GetSectionName(handle, sectionindex, maxlnth, name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetSectionAddress(int handle, int sectionindex, out int address)
		{
			return dyn_GetSectionAddress(handle, sectionindex, out address);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetSectionLength(int handle, int sectionindex, out int address)
		{
			return dyn_GetSectionLength(handle, sectionindex, out address);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress)
		{
			return dyn_SetSectionAddress(handle, sectionindex, targetaddress);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_RelocateNow(int handle)
		{
			return dyn_RelocateNow(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination)
		{
			return dyn_GetSectionContent(handle, sectionindex, maxlnth, destination);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetEntryPoint(int handle, string entrypoint)
		{
			return dyn_GetEntryPoint(handle, entrypoint);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetEntryPointSymbols(int handle, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] symbols)
		{
			// Any exception from the call, such as a marshalling failure, is swallowed here. In
			// that case symbols becomes null and -1 is returned, so callers must check the result
			// before touching the array.
			try
			{
				return dyn_GetEntryPointSymbols(handle, out symbols);
			}
			catch
			{
				symbols = null;
				return -1;
			}			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Dyn_GetNoSections(int handle)
		{
			return dyn_GetNoSections(handle);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPtr Dyn_CheckFile()
		{
			// LOAD_WITH_ALTERED_SEARCH_PATH makes Windows search for the library's own
			// dependencies next to the library rather than next to the application. The handle is
			// IntPtr.Zero when loading fails, and this method never frees it.
			IntPtr hMod = LoadLibraryEx(sFullPath, IntPtr.Zero, LoadLibraryFlags.LOAD_WITH_ALTERED_SEARCH_PATH);
			
			return hMod;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Dyn_GetVersionInfo()
		{
			// Throws FileNotFoundException when no file exists at sFullPath, since nothing here
			// catches it.
			FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(sFullPath);
			return $"DLL Version: {myFileVersionInfo.FileVersion}";
		}
		
		/// <summary>
		/// Full path of the native library, set by the path constructor and read by Dyn_CheckFile
		/// and Dyn_GetVersionInfo.
		/// </summary>
		private string sFullPath;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LibDynX64()
		{
			sFullPath = string.Empty;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LibDynX64(string path)
		{
			sFullPath = string.Empty;
			
			if (!string.IsNullOrEmpty(path))
			{
				DirectoryInfo di = new DirectoryInfo(path);
				// A last folder named x64, in any letter case, is replaced by its parent. For
				// example, "C:\App\x64" becomes "C:\App", and the library is then expected at
				// "C:\App\System\libdynsharc_x64.dll".
				if (di.Name.ToLower() == "x64")
				{
					path = Path.GetFullPath(di.Parent.FullName);
				}
			}
			
			// Also runs for a null or empty path, which is passed on to SetDllDirectory unchanged.
			SetDllDirectory(path);
			
			try
			{
				// An empty path combines to a relative path that GetFullPath resolves against the
				// current directory. A null path makes Path.Combine throw and invalid characters
				// make GetFullPath throw, and both cases land in the fallback below.
				sFullPath = Path.GetFullPath(Path.Combine(path, @".\System\libdynsharc_x64.dll"));
			}
			catch
			{
				// The fallback keeps the bare relative path, so later file probes resolve it
				// against the current directory.
				sFullPath = @".\System\libdynsharc_x64.dll";
			}
		}

	}
}
