/*
 * Drives a native dynamic linker through ILibDyn to pull download data out of a module image
 * passed in as a byte array. Every public query runs the same cycle on the single hDLMHandle
 * field. It opens the image, assigns addresses to named sections from a table, places the LOCAL_
 * and LocalIO sections, relocates, runs one lookup and then closes. Entry-point offsets are
 * measured from the Code_A base of a default address table, and code sections are byte-reordered
 * by RearrangeData before they are returned. Because every helper reads the shared handle, calls
 * on one instance must not overlap, and the private per-handle helpers only work between
 * OpenHandleAndRelocate and CloseHandle.
 */
namespace SharcPubLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class DLMManager
    {
        private string dllPath;
        /// <summary>
        /// Native handle from Dyn_Open; zero means the last open failed. Each open overwrites it,
        /// so only one image is open at a time.
        /// </summary>
        private int hDLMHandle;
        /// <summary>
        /// Source of the ILibDyn wrapper that every native call goes through.
        /// </summary>
        private LibDynFactory library;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DLMManager()
        {
            this.dllPath = string.Empty;
            this.library = new LibDynFactory();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DLMManager(string path)
        {
            this.dllPath = string.Empty;
            this.dllPath = path;
            this.library = new LibDynFactory(this.dllPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Releases the handle from the latest open; the status from Dyn_Close is ignored.
            this.library.GetLibDyn().Dyn_Close(this.hDLMHandle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckLibrary()
        {
            // True when Dyn_CheckFile returns a null module handle, which LibDynX86 gives when
            // LoadLibraryEx cannot load the linker library.
            return this.library.GetLibDyn().Dyn_CheckFile() == IntPtr.Zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ExtractCodeSection(string sectionname, bool isVisa)
        {
            // Needs an open, relocated handle; a missing section stays null and is not reordered.
            byte[] bytes = this.ExtractSection(sectionname);
            if (bytes != null)
            {
                bytes = this.RearrangeData(bytes, isVisa);
            }
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ExtractDataSection(byte[] aDLMData, Hashtable hAddressTable, string sectionname)
        {
            byte[] bytes = null;
            // Opens, relocates and closes around one section read, so the caller needs no handle;
            // a failed open or relocation returns null.
            if (this.OpenHandleAndRelocate(aDLMData, hAddressTable))
            {
                bytes = this.ExtractSection(sectionname);
                this.CloseHandle();
            }
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ExtractSection(string sectionname)
        {
            byte[] bytes = null;
            // A name that matches no section gives null rather than an empty array.
            int index = this.GetSectionIndex(sectionname);
            if (index != -1)
            {
                bytes = this.GetSectionContent(index);
            }
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FindEntryPointOffsetFromPrefix(byte[] aDLMData, string prefix, bool bIsVISA)
        {
            // Stays -1 when no symbol matches or none of the matches has a nonzero address.
            int offset = -1;
            Hashtable htAddressTable = this.GetDefaultAddressTable(bIsVISA);
            // The symbol list and each address lookup open and relocate the image separately, so
            // the image is relocated once plus once per matching symbol.
            ArrayList list = this.GetEntryPointList(aDLMData, htAddressTable);
            if (list != null)
            {
                // The loop does not stop at the first match, so the last matching symbol with a
                // nonzero address decides the result.
                foreach (string str in list)
                {
                    if (str.StartsWith(prefix))
                    {
                        int entryPointAddress = this.GetEntryPointAddress(aDLMData, htAddressTable, str);
                        if (entryPointAddress == 0)
                        {
                            continue;
                        }
                        try
                        {
                            // Offset from the Code_A base: with the VISA table (Code_A 0x124300),
                            // a symbol at 0x124350 yields 0x50.
                            offset = entryPointAddress - ((int)htAddressTable["Code_A"]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return offset;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetCodeSectionLength(byte[] aDLMData, bool bIsVISA, string sectionname)
        {
            Hashtable defaultAddressTable = this.GetDefaultAddressTable(bIsVISA);
            // -1 comes back when the image will not open or has no such section. It skips the
            // padding, and integer division truncates it to 0, so failure reads as a zero length.
            int sectionLength = this.GetSectionLength(aDLMData, sectionname, defaultAddressTable);
            // Padding matches RearrangeData: up to a multiple of 8 bytes for VISA and of 24 bytes
            // otherwise, applied only when the length is not already a multiple of 8.
            if (((sectionLength % 8) != 0) && (sectionLength > 0))
            {
                if (bIsVISA)
                {
                    sectionLength += 8 - (sectionLength % 8);
                }
                else
                {
                    sectionLength += 0x18 - (sectionLength % 0x18);
                }
            }
            // The padded byte count becomes a count of 6-byte groups for non-VISA and 2-byte
            // groups for VISA, the group sizes RearrangeData swaps. For example, 13 VISA bytes pad
            // to 16 and give 8, and 30 non-VISA bytes pad to 48 and give 8.
            if (!bIsVISA)
            {
                return (sectionLength / 6);
            }
            return (sectionLength / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetEntryPointAddress(string sEntryPointSymbol)
        {
            // Needs an open, relocated handle; the native result is returned as is, and callers
            // treat 0 as not found.
            return this.library.GetLibDyn().Dyn_GetEntryPoint(this.hDLMHandle, sEntryPointSymbol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetEntryPointAddress(byte[] aDLMData, Hashtable htAddressTable, string entrypoint)
        {
            int address = 0;
            if (this.OpenHandleAndRelocate(aDLMData, htAddressTable))
            {
                address = this.GetEntryPointAddress(entrypoint);
                this.CloseHandle();
            }
            return address;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList GetEntryPointList()
        {
            ArrayList list = new ArrayList();
            string[] symbols = null;
            // Native 0 means success. Any other status, including the -1 LibDynX86 returns when
            // marshaling throws, leaves an empty list rather than null.
            if (this.library.GetLibDyn().Dyn_GetEntryPointSymbols(this.hDLMHandle, out symbols) == 0)
            {
                list = new ArrayList(symbols);
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList GetEntryPointList(byte[] aDLMData, Hashtable htTab)
        {
            // null here means the image could not be opened and relocated, unlike the empty list
            // for a failed symbol query.
            ArrayList list = null;
            if (this.OpenHandleAndRelocate(aDLMData, htTab))
            {
                list = this.GetEntryPointList();
                this.CloseHandle();
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Hashtable GetDefaultAddressTable(bool bIsVisa)
        {
            // Fixed load addresses keyed by section name, where only the two code bases depend on
            // bIsVisa. Values are boxed ints, which SetSectionAddress(Hashtable) and
            // FindEntryPointOffsetFromPrefix unbox with an int cast.
            Hashtable hashtable = new Hashtable();
            if (bIsVisa)
            {
                hashtable.Add("Code_A", 0x124300);
                hashtable.Add("Code_B", 0x600000);
            }
            else
            {
                hashtable.Add("Code_A", 0x90100);
                hashtable.Add("Code_B", 0x93c4e);
            }
            hashtable.Add("Param", 0xc0000);
            return hashtable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetNumberofSections()
        {
            return this.library.GetLibDyn().Dyn_GetNoSections(this.hDLMHandle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSectionIndex(string sectionname)
        {
            int matchIndex = -1;
            int numberofSections = this.GetNumberofSections();
            // Linear scan with an exact, case-sensitive comparison; the first matching index wins
            // and -1 means no match.
            for (int i = 0; i < numberofSections; i++)
            {
                if (this.GetSectionName(i) == sectionname)
                {
                    matchIndex = i;
                    break;
                }
            }
            return matchIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSectionLength(int index)
        {
            int address = 0;
            // The native status is ignored, so only the out value is returned.
            this.library.GetLibDyn().Dyn_GetSectionLength(this.hDLMHandle, index, out address);
            return address;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSectionLength(string sectionname)
        {
            // -1 marks a missing section.
            int length = -1;
            int sectionIndex = this.GetSectionIndex(sectionname);
            if (sectionIndex != -1)
            {
                length = this.GetSectionLength(sectionIndex);
            }
            return length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSectionLength(byte[] aDLMData, string sSectionName, Hashtable htTab)
        {
            int length = -1;
            if (this.OpenHandleAndRelocate(aDLMData, htTab))
            {
                length = this.GetSectionLength(sSectionName);
                this.CloseHandle();
            }
            return length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSectionName(int index)
        {
            StringBuilder name = new StringBuilder("");
            try
            {
                // Any exception from the native call is swallowed, leaving the builder unfilled so
                // GetSectionIndex simply finds no match at this index.
                this.library.GetLibDyn().Dyn_GetSectionName(this.hDLMHandle, index, 0x200, name);
            }
            catch
            {
            }
            return name.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetSectionContent(int index)
        {
            int length = this.GetSectionLength(index);
            return this.GetSectionContent(index, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetSectionContent(int index, int length)
        {
            // The buffer is sized to the length the linker reports for this index.
            byte[] destination = new byte[length];
            this.library.GetLibDyn().Dyn_GetSectionContent(this.hDLMHandle, index, length, destination);
            return destination;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool OpenHandle(byte[] aDLMData)
        {
            bool opened = false;
            // The whole image is passed with its length; a zero handle is taken as failure.
            this.hDLMHandle = this.library.GetLibDyn().Dyn_Open(aDLMData, aDLMData.Length);
            if (this.hDLMHandle != 0)
            {
                opened = true;
            }
            return opened;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool OpenHandleAndRelocate(byte[] aDLMData, Hashtable hAddressTable)
        {
            // Order matters: addresses must be set on the open handle before relocation, the
            // caller's table first and then the fixed LOCAL_ and LocalIO placements. The first
            // failing step returns false and the rest are skipped.
            if (!this.OpenHandle(aDLMData))
            {
                return false;
            }
            if (!this.SetSectionAddress(hAddressTable))
            {
                this.CloseHandle();
                return false;
            }
            if (!this.SetAddressForDefaultSections())
            {
                this.CloseHandle();
                return false;
            }
            if (!this.Relocate())
            {
                this.CloseHandle();
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Relocate()
        {
            bool relocated = false;
            // Native status 0 means the relocation succeeded.
            if (this.library.GetLibDyn().Dyn_RelocateNow(this.hDLMHandle) == 0)
            {
                relocated = true;
            }
            return relocated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetProcessEntryPointOffset(byte[] aDLMData, bool bIsVISA)
        {
            // The prefix is matched with StartsWith against the exported symbol names.
            return this.FindEntryPointOffsetFromPrefix(aDLMData, "LtK^LQCL", bIsVISA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBProcessEntryPointOffset(byte[] aDLMData, bool bIsVISA)
        {
            return this.FindEntryPointOffsetFromPrefix(aDLMData, "HYPE9_L2C", bIsVISA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList GetEntryPoints(byte[] aDLMData, bool bIsVISA)
        {
            // Symbols are listed after relocating with the default table for the chosen variant;
            // null means the image could not be opened and relocated.
            Hashtable htTab = this.GetDefaultAddressTable(bIsVISA);
            return this.GetEntryPointList(aDLMData, htTab);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInitEntryPointOffset(byte[] aDLMData, bool bIsVISA)
        {
            return this.FindEntryPointOffsetFromPrefix(aDLMData, "8UZ2<d8a", bIsVISA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetParamData(byte[] aDLMData, Hashtable htAddressTable)
        {
            // Uses the caller's table rather than the defaults, so Param lands wherever
            // htAddressTable places it.
            return this.ExtractDataSection(aDLMData, htAddressTable, "Param");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetCodeSectionData(byte[] aDLMData, Hashtable hAddressTable, bool isvisa, string sectionname)
        {
            byte[] buffer = null;
            // Unlike GetParamData, the caller names the section, and its bytes go through
            // RearrangeData before the handle is closed.
            if (this.OpenHandleAndRelocate(aDLMData, hAddressTable))
            {
                buffer = this.ExtractCodeSection(sectionname, isvisa);
                this.CloseHandle();
            }
            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSectionLengthCodeA(byte[] aDLMData, bool bIsVISA)
        {
            return this.GetCodeSectionLength(aDLMData, bIsVISA, "Code_A");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSectionLengthCodeB(byte[] aDLMData, bool bIsVISA)
        {
            return this.GetCodeSectionLength(aDLMData, bIsVISA, "Code_B");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hashtable GetGlobalEntryPoints(byte[] aDLMData, Hashtable htAddressTable)
        {
            Hashtable hashtable = new Hashtable();
            // Symbols with the prefixes used by GetBProcessEntryPointOffset and
            // GetInitEntryPointOffset are left out, and those with address 0 are skipped.
            ArrayList list = this.GetEntryPointList(aDLMData, htAddressTable);
            if (list != null)
            {
                foreach (string str in list)
                {
                    if (!str.StartsWith("HYPE9_L2C") && !str.StartsWith("8UZ2<d8a"))
                    {
                        int entryPointAddress = this.GetEntryPointAddress(aDLMData, htAddressTable, str);
                        if (entryPointAddress == 0)
                        {
                            continue;
                        }
                        // Hashtable.Add throws if the native list repeats a symbol name. The
                        // address is stored as uint.
                        hashtable.Add(str, (uint)entryPointAddress);
                    }
                }
            }
            return hashtable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetVersionInfo(byte[] aDLMData, Hashtable htAddressTable)
        {
            uint version = 0;
            byte[] buffer = this.ExtractDataSection(aDLMData, htAddressTable, "Version");
            if ((buffer != null) && (buffer.Length >= 4))
            {
                // Reversing the whole buffer and then reading the first four bytes on a
                // little-endian host yields the last four bytes read big-endian, so [01 02 03 04]
                // becomes 0x01020304. A missing section, or one shorter than 4 bytes, gives 0.
                Array.Reverse(buffer, 0, buffer.Length);
                version = BitConverter.ToUInt32(buffer, 0);
            }
            return version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDYNVersion()
        {
            return this.library.GetLibDyn().Dyn_GetVersionInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetAddressForDefaultSections()
        {
            // Fixed addresses for these two sections; a section the image lacks is skipped and
            // counts as success.
            if (!this.SetSectionAddress("LOCAL_", 0xc2028))
            {
                return false;
            }
            if (!this.SetSectionAddress("LocalIO", 0xc2128))
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] RearrangeData(byte[] aSource, bool isVISA)
        {
            byte[] aDest;
            // null passes straight through.
            if (aSource == null)
            {
                return aSource;
            }
            // Buffers that are already a multiple of 8 keep their length. Others are padded, and
            // the added bytes start out zero.
            if (aSource.Length % 8 == 0)
            {
                aDest = new byte[aSource.Length];
            }
            else if (isVISA)
            {
                aDest = new byte[aSource.Length + (8 - (aSource.Length % 8))];
            }
            else
            {
                aDest = new byte[aSource.Length + (0x18 - (aSource.Length % 0x18))];
            }
            if (isVISA)
            {
                // VISA: swap the bytes of each pair, then fill the padding with pairs of 1 and 0.
                int index = 0;
                while (index < aSource.Length)
                {
                    aDest[index] = aSource[index + 1];
                    aDest[index + 1] = aSource[index];
                    index += 2;
                }
                for (index = aSource.Length; index < aDest.Length; index += 2)
                {
                    aDest[index] = 1;
                    aDest[index + 1] = 0;
                }
            }
            else
            {
                // Non-VISA: reverse the order of each 6-byte group; padding stays zero.
                for (int i = 0; i <= aSource.Length - 1; i += 6)
                {
                    aDest[i] = aSource[i + 5];
                    aDest[i + 5] = aSource[i];
                    aDest[i + 1] = aSource[i + 4];
                    aDest[i + 4] = aSource[i + 1];
                    aDest[i + 2] = aSource[i + 3];
                    aDest[i + 3] = aSource[i + 2];
                }
            }
            // Both variants finish by reversing each 4-byte group. For VISA source bytes A B C D,
            // the pair swap gives B A D C and this step gives C D A B, so the two 16-bit halves of
            // each 4-byte group trade places.
            for (int j = 0; j <= aDest.Length - 1; j += 4)
            {
                byte held = aDest[j];
                aDest[j] = aDest[j + 3];
                aDest[j + 3] = held;
                held = aDest[j + 1];
                aDest[j + 1] = aDest[j + 2];
                aDest[j + 2] = held;
            }
            return aDest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetSectionAddress(int index, int address)
        {
            bool ok = false;
            // The address is widened to long for the native call; status 0 means success.
            if (this.library.GetLibDyn().Dyn_SetSectionAddress(this.hDLMHandle, index, (long)address) == 0)
            {
                ok = true;
            }
            return ok;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetSectionAddress(string sectionname, int address)
        {
            // Starts true, so naming a section the image lacks is not a failure.
            bool ok = true;
            int sectionIndex = this.GetSectionIndex(sectionname);
            if (sectionIndex != -1)
            {
                ok = this.SetSectionAddress(sectionIndex, address);
            }
            return ok;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetSectionAddress(Hashtable hAddressTable)
        {
            bool allOk = true;
            foreach (DictionaryEntry entry in hAddressTable)
            {
                // &= keeps going after a failure, so every entry is still applied, and the result
                // is false if any entry failed. Keys must be strings and values boxed ints, and
                // Hashtable applies them in no set order.
                allOk &= this.SetSectionAddress((string)entry.Key, (int)entry.Value);
            }
            return allOk;
        }
    }
}
