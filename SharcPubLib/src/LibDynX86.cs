/*
 * Exposes libdynsharc_x86.dll, loaded from a System subfolder, as ILibDyn by forwarding each Dyn_
 * method to a cdecl P/Invoke export. The path constructor adds the install folder to the Windows
 * DLL search order with SetDllDirectory and records the DLL's full path, which Dyn_CheckFile and
 * Dyn_GetVersionInfo use directly. The exports themselves are bound by the runtime on their first
 * call. Handles are plain ints that the native side issues from dyn_Open and that DLMManager
 * passes back on every call.
 */
namespace SharcPubLib
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;

    public class LibDynX86 : ILibDyn
    {
        /// <summary>
        /// Full path of the linker DLL. It is empty after the default constructor, and relative
        /// when the path constructor could not build an absolute one.
        /// </summary>
        private string sFullPath;

        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_Close(int handle);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetEntryPoint(int handle, string entrypoint);
        /// <summary>
        /// Symbol names arrive as a COM SAFEARRAY of BSTRs and are marshaled into a managed string
        /// array.
        /// </summary>
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetEntryPointSymbols(int handle, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] symbols);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetNoSections(int handle);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetSectionAddress(int handle, int sectionindex, out int address);
        /// <summary>
        /// destination must hold at least maxlnth bytes; DLMManager sizes it to the reported
        /// section length.
        /// </summary>
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetSectionLength(int handle, int sectionindex, out int address);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_GetSectionName(int handle, int sectionindex, int maxlnth, StringBuilder name);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_Open(byte[] contents, int length);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_RelocateNow(int handle);
        [DllImport(@".\System\libdynsharc_x86.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress);
        /// <summary>
        /// Adds a folder to the native DLL search order for this process; passing null restores the
        /// default order.
        /// </summary>
        [DllImport("kernel32", EntryPoint="SetDllDirectory", SetLastError=true)]
        private static extern bool SetDllDirectory(string lpPathName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_Close(int handle)
        {
            return dyn_Close(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr Dyn_CheckFile()
        {
            // LOAD_WITH_ALTERED_SEARCH_PATH makes Windows resolve the DLL's own dependencies from
            // its folder. The result is the module handle, or zero when loading fails.
            return LoadLibraryEx(this.sFullPath, (IntPtr)0, LoadLibraryFlags.LOAD_WITH_ALTERED_SEARCH_PATH);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetEntryPoint(int handle, string entrypoint)
        {
            return dyn_GetEntryPoint(handle, entrypoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetEntryPointSymbols(int handle, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] symbols)
        {
            try
            {
                // Any marshaling or native failure is swallowed and reported as status -1 with
                // null symbols, which DLMManager turns into an empty list.
                return dyn_GetEntryPointSymbols(handle, out symbols);
            }
            catch
            {
            }
            symbols = null;
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetNoSections(int handle)
        {
            return dyn_GetNoSections(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetSectionAddress(int handle, int sectionindex, out int address)
        {
            return dyn_GetSectionAddress(handle, sectionindex, out address);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination)
        {
            return dyn_GetSectionContent(handle, sectionindex, maxlnth, destination);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetSectionLength(int handle, int sectionindex, out int address)
        {
            return dyn_GetSectionLength(handle, sectionindex, out address);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_GetSectionName(int handle, int sectionindex, int maxlnth, StringBuilder name)
        {
            return dyn_GetSectionName(handle, sectionindex, maxlnth, name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Dyn_GetVersionInfo()
        {
            // Reads the file version resource of the DLL at sFullPath rather than asking the
            // native code.
            return ("Sharc-Dyn " + FileVersionInfo.GetVersionInfo(this.sFullPath).FileVersion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_Open(byte[] contents, int length)
        {
            return dyn_Open(contents, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_RelocateNow(int handle)
        {
            return dyn_RelocateNow(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress)
        {
            return dyn_SetSectionAddress(handle, sectionindex, targetaddress);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibDynX86()
        {
            this.sFullPath = string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibDynX86(string path)
        {
            this.sFullPath = string.Empty;
            // When the given folder is named sharc in any case, its parent is used instead, so the
            // DLL is expected at parent\System\libdynsharc_x86.dll.
            if (path != null)
            {
                DirectoryInfo info = new DirectoryInfo(path);
                if (info.Name.ToLower() == "sharc")
                {
                    path = System.IO.Path.GetFullPath(info.Parent.FullName);
                }
            }
            // Set before any export is called, so the later binding of the DllImport methods can
            // search this folder; a null path leaves the default search order.
            SetDllDirectory(path);
            try
            {
                // Combine throws on a null path, so the catch falls back to the relative DLL path.
                this.sFullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, @".\System\libdynsharc_x86.dll"));
            }
            catch
            {
                this.sFullPath = @".\System\libdynsharc_x86.dll";
            }
        }

        [DllImport("kernel32", EntryPoint="LoadLibrary", SetLastError=true)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32", EntryPoint="LoadLibraryEx", SetLastError=true)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, LibDynX86.LoadLibraryFlags dwFlags);

        [DllImport("kernel32", EntryPoint="GetDllDirectory", SetLastError=true)]
        public static extern int GetDllDirectory(int bufsize, StringBuilder buf);

        /// <summary>
        /// Win32 LoadLibraryEx dwFlags values, passed through unchanged.
        /// </summary>
        [Flags]
        private enum LoadLibraryFlags : uint
        {
            DONT_RESOLVE_DLL_REFERENCES = 1,
            LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x10,
            LOAD_LIBRARY_AS_DATAFILE = 2,
            LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x40,
            LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x20,
            LOAD_LIBRARY_SEARCH_USER_DIRS = 0x400,
            LOAD_WITH_ALTERED_SEARCH_PATH = 8
        }
    }
}
