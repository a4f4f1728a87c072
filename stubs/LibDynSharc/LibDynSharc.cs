/*
 * Stand-in for the native libdynsharc library (System\libdynsharc_x86.dll / _x64.dll), the
 * dynamic linker that DLMManager drives through ILibDyn; LibDynFactory hands it out where the
 * native library cannot load. A DLM image here is a SHARC ELF object as the toolchain stand-in
 * writes it (SharcElf): its sections are the module's loadable parts (Code_A, Code_B, Param,
 * Version, ...), its global defined symbols the entry points. The work is done for real: sections
 * get the addresses set on them (0 until then), relocation patches each referring word with the
 * symbol's address (section address + value + addend; TypeB: 24 bits in bytes 3-5, TypeC and
 * TypeE0: 32 bits in bytes 2-5, TypeD: 32 bits in bytes 0-3; the PC-relative types need no
 * patch), and an undefined symbol fails the relocation. Code sections are handed out as they are
 * stored; data sections as the 32-bit words the DSP's data memory holds (each word's first four
 * bytes). Status 0 means success, -1 failure; Dyn_Open gives handle 0 when the image is not an
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SharcPubLib;

namespace SharcToolchain
{
    public class LibDynSharc : ILibDyn
    {
        class Image
        {
            public SharcObject Object;
            public long[] Address;
            public byte[][] Content;
        }

        readonly Dictionary<int, Image> images = new Dictionary<int, Image>();
        int lastHandle;

        SharcSection Section(int handle, int index, out Image image) =>
            images.TryGetValue(handle, out image) && index >= 0 && index < image.Object.Sections.Count
                ? image.Object.Sections[index] : null;

        /// <summary>The words of a section: code as stored, data cut to its 32-bit words.</summary>
        static byte[] View(SharcSection section, byte[] data) => section.Code || section.WordBytes == 4 ? data
            : Enumerable.Range(0, data.Length / section.WordBytes).SelectMany(w => data.Skip(w * section.WordBytes).Take(4)).ToArray();

        public int Dyn_Open(byte[] contents, int length)
        {
            SharcObject obj;
            try
            {
                obj = SharcObject.Read(contents.Take(length).ToArray());
            }
            catch (Exception)
            {
                return 0;
            }
            images[++lastHandle] = new Image
            {
                Object = obj,
                Address = new long[obj.Sections.Count],
                Content = obj.Sections.Select(s => View(s, s.Data.ToArray())).ToArray()
            };
            return lastHandle;
        }

        public int Dyn_Close(int handle) => images.Remove(handle) ? 0 : -1;

        public int Dyn_GetNoSections(int handle) => images.TryGetValue(handle, out Image image) ? image.Object.Sections.Count : -1;

        public int Dyn_GetSectionName(int handle, int sectionindex, int maxlnth, StringBuilder name)
        {
            SharcSection section = Section(handle, sectionindex, out _);
            if (section == null)
                return -1;
            name.Append(section.Name.Substring(0, Math.Min(section.Name.Length, maxlnth - 1)));
            return 0;
        }

        public int Dyn_GetSectionAddress(int handle, int sectionindex, out int address)
        {
            bool found = Section(handle, sectionindex, out Image image) != null;
            address = found ? (int)image.Address[sectionindex] : 0;
            return found ? 0 : -1;
        }

        public int Dyn_GetSectionLength(int handle, int sectionindex, out int address)
        {
            bool found = Section(handle, sectionindex, out Image image) != null;
            address = found ? image.Content[sectionindex].Length : 0;
            return found ? 0 : -1;
        }

        public int Dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress)
        {
            if (Section(handle, sectionindex, out Image image) == null)
                return -1;
            image.Address[sectionindex] = targetaddress;
            return 0;
        }

        public int Dyn_RelocateNow(int handle)
        {
            if (!images.TryGetValue(handle, out Image image))
                return -1;
            var sections = image.Object.Sections;
            for (int i = 0; i < sections.Count; i++)
            {
                byte[] data = sections[i].Data.ToArray();
                foreach (SharcRelocation r in sections[i].Relocations)
                {
                    SharcSymbol symbol = image.Object.Find(r.Symbol);
                    if (symbol?.Section == null)
                        return -1;
                    long value = image.Address[sections.IndexOf(symbol.Section)] + symbol.Value + r.Addend;
                    // The bytes of the word that hold the address, most significant first.
                    int first, count;
                    switch (r.Type)
                    {
                        case 11: first = 3; count = 3; break;
                        case 12: case 224: first = 2; count = 4; break;
                        case 13: first = 0; count = 4; break;
                        default: continue;
                    }
                    int at = (int)r.Offset * sections[i].WordBytes + first;
                    for (int b = 0; b < count; b++)
                        data[at + b] = (byte)(value >> (8 * (count - 1 - b)));
                }
                image.Content[i] = View(sections[i], data);
            }
            return 0;
        }

        public int Dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination)
        {
            if (Section(handle, sectionindex, out Image image) == null)
                return -1;
            byte[] content = image.Content[sectionindex];
            Array.Copy(content, destination, Math.Min(Math.Min(maxlnth, destination.Length), content.Length));
            return 0;
        }

        IEnumerable<SharcSymbol> EntryPoints(Image image) => image.Object.Symbols.Where(s => s.Global && s.Section != null);

        public int Dyn_GetEntryPoint(int handle, string entrypoint)
        {
            if (!images.TryGetValue(handle, out Image image))
                return 0;
            SharcSymbol symbol = EntryPoints(image).FirstOrDefault(s => s.Name == entrypoint);
            return symbol == null ? 0 : (int)(image.Address[image.Object.Sections.IndexOf(symbol.Section)] + symbol.Value);
        }

        public int Dyn_GetEntryPointSymbols(int handle, out string[] symbols)
        {
            symbols = images.TryGetValue(handle, out Image image) ? EntryPoints(image).Select(s => s.Name).ToArray() : null;
            return symbols == null ? -1 : 0;
        }

        /// <summary>The managed library is always loaded: the handle of its module.</summary>
        public IntPtr Dyn_CheckFile() => Marshal.GetHINSTANCE(typeof(LibDynSharc).Module);

        public string Dyn_GetVersionInfo() => "Sharc-Dyn " + typeof(LibDynSharc).Assembly.GetName().Version + " (managed stand-in)";
    }
}
