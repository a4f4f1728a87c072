/*
 * Stand-in for the SHARC toolchain's object format: writes and reads the 32-bit little-endian ELF
 * objects (.doj/.o) and the ar-style .dlb archives that SharcPubLib's ELFObjFileManager reads. It
 * is written from that reader, not from the toolchain's documents, so it holds what the reader
 * uses:
 * - Section contents are words, each stored most significant byte first: 6 bytes for 48-bit code
 *   or data (section flag 0x8), 5 for 40-bit data (flag 0x10), 2 for short-word code (flag
 *   0x20000000) and 4 for 32-bit data (no width flag). A 32-bit value sits in a word's first four
 *   bytes. sh_entsize carries the word size. Symbol values and sizes and relocation offsets count
 *   words, not bytes.
 * - One string table holds both section and symbol names (the reader takes both from the
 *   e_shstrndx table). Relocations are Elf32_Rela records, r_info = symbol index << 8 | type.
 *   Code sections always get their relocation section, even an empty one.
 * - An archive is "!<arch>\n" and member headers of 60 characters or more with no padding
 *   between members: a name ending in '/' and blank-padded to 16 characters (longer names to a
 *   multiple of 4), date, uid, gid, octal mode, decimal size and "`\n". The first member, "/", is
 *   the symbol index (big-endian count, member offsets, names); the reader skips it and takes
 *   only its date as the library's timestamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SharcToolchain
{
    /// <summary>ELF symbol types as the reader's SymbolType numbers them.</summary>
    public enum SymbolKind { NoType = 0, Object = 1, Function = 2 }

    /// <summary>One symbol: Section null means undefined (an external reference).</summary>
    public class SharcSymbol
    {
        public string Name;
        public SharcSection Section;
        public uint Value;
        public uint Size;
        public bool Global;
        public SymbolKind Kind;
    }

    /// <summary>One relocation: the word at Offset refers to Symbol. Type is the reader's
    /// RelocationType number (11 = TypeB, a 24-bit address in bytes 3-5 of a call or jump; 12 =
    /// TypeC, 32 bits in bytes 2-5; 13 = TypeD, 32 bits in bytes 0-3 of a data word).</summary>
    public class SharcRelocation
    {
        public uint Offset;
        public string Symbol;
        public byte Type;
        public uint Addend;
    }

    public class SharcSection
    {
        public readonly string Name;
        public readonly bool Code;
        public readonly int WordBytes;
        public readonly List<byte> Data = new List<byte>();
        public readonly List<SharcRelocation> Relocations = new List<SharcRelocation>();

        public SharcSection(string name, bool code, int wordBytes)
        {
            Name = name;
            Code = code;
            WordBytes = wordBytes;
        }

        public int WordCount => Data.Count / WordBytes;

        /// <summary>Section flags: allocated, executable or writable, and the word width flag.</summary>
        public uint Flags => (Code ? 0x6u : 0x3u)
            | (WordBytes == 2 ? 0x20000000u : WordBytes == 5 ? 0x10u : WordBytes == 6 ? 0x8u : 0u);

        /// <summary>Appends one word holding the low WordBytes * 8 bits of value.</summary>
        public void AddWord(ulong value)
        {
            for (int i = WordBytes - 1; i >= 0; i--)
                Data.Add((byte)(value >> (8 * i)));
        }

        /// <summary>Appends one data word whose first four bytes hold value.</summary>
        public void AddInt32(int value) => AddWord((ulong)(uint)value << (8 * (WordBytes - 4)));

        public void AddRelocation(uint wordOffset, string symbol, byte type, uint addend = 0) =>
            Relocations.Add(new SharcRelocation { Offset = wordOffset, Symbol = symbol, Type = type, Addend = addend });
    }

    public class SharcObject
    {
        /// <summary>e_machine: 0x25 for the 2126x/2136x/2137x families, 0x87 for 2146x and later.</summary>
        public ushort Machine = 0x25;
        public readonly List<SharcSection> Sections = new List<SharcSection>();
        public readonly List<SharcSymbol> Symbols = new List<SharcSymbol>();

        public SharcSection AddSection(string name, bool code, int wordBytes)
        {
            var section = new SharcSection(name, code, wordBytes);
            Sections.Add(section);
            return section;
        }

        public SharcSymbol AddSymbol(string name, SharcSection section, uint value, uint size, bool global, SymbolKind kind)
        {
            var symbol = new SharcSymbol { Name = name, Section = section, Value = value, Size = size, Global = global, Kind = kind };
            Symbols.Add(symbol);
            return symbol;
        }

        public SharcSymbol Find(string name) =>
            Symbols.FirstOrDefault(s => s.Name == name && s.Section != null) ?? Symbols.FirstOrDefault(s => s.Name == name);

        public byte[] ToBytes()
        {
            // A relocation against a name the object does not define makes it an external symbol.
            foreach (var r in Sections.SelectMany(s => s.Relocations))
                if (Find(r.Symbol) == null)
                    AddSymbol(r.Symbol, null, 0, 0, true, SymbolKind.NoType);
            var order = new List<SharcSymbol> { null };
            order.AddRange(Symbols.Where(s => !s.Global));
            order.AddRange(Symbols.Where(s => s.Global));

            var names = new MemoryStream();
            var nameOffsets = new Dictionary<string, uint>();
            Func<string, uint> name = n =>
            {
                if (!nameOffsets.TryGetValue(n, out uint at))
                {
                    nameOffsets[n] = at = (uint)names.Length;
                    byte[] b = Encoding.ASCII.GetBytes(n);
                    names.Write(b, 0, b.Length);
                    names.WriteByte(0);
                }
                return at;
            };
            name("");

            // Section table: null, the content sections, their relocations, the symbols, the names.
            int symtabIndex = 1 + Sections.Count + Sections.Count(s => s.Code || s.Relocations.Count > 0);
            var headers = new List<uint[]> { new uint[10] };
            var contents = new List<byte[]> { null };
            foreach (var s in Sections)
            {
                headers.Add(new uint[] { name(s.Name), 1, s.Flags, 0, 0, (uint)s.Data.Count, 0, 0, 4, (uint)s.WordBytes });
                contents.Add(s.Data.ToArray());
            }
            for (int i = 0; i < Sections.Count; i++)
            {
                var s = Sections[i];
                if (!s.Code && s.Relocations.Count == 0)
                    continue;
                var rela = new BinaryWriter(new MemoryStream());
                foreach (var r in s.Relocations)
                {
                    rela.Write(r.Offset);
                    rela.Write((uint)order.IndexOf(Find(r.Symbol)) << 8 | r.Type);
                    rela.Write(r.Addend);
                }
                headers.Add(new uint[] { name(".rela" + s.Name), 4, 0, 0, 0, 0, (uint)symtabIndex, (uint)(i + 1), 4, 12 });
                contents.Add(((MemoryStream)rela.BaseStream).ToArray());
            }
            var symtab = new BinaryWriter(new MemoryStream());
            foreach (var s in order)
            {
                symtab.Write(s == null ? 0 : name(s.Name));
                symtab.Write(s == null ? 0 : s.Value);
                symtab.Write(s == null ? 0 : s.Size);
                symtab.Write(s == null ? (byte)0 : (byte)((s.Global ? 0x10 : 0) | (int)s.Kind));
                symtab.Write((byte)0);
                symtab.Write((ushort)(s?.Section == null ? 0 : Sections.IndexOf(s.Section) + 1));
            }
            headers.Add(new uint[] { name(".symtab"), 2, 0, 0, 0, 0, (uint)(symtabIndex + 1), (uint)order.Count(s => s == null || !s.Global), 4, 16 });
            contents.Add(((MemoryStream)symtab.BaseStream).ToArray());
            headers.Add(new uint[] { name(".strtab"), 3, 0, 0, 0, 0, 0, 0, 1, 0 });
            contents.Add(names.ToArray());

            var file = new MemoryStream();
            var w = new BinaryWriter(file);
            w.Write(new byte[52]);
            for (int i = 1; i < headers.Count; i++)
            {
                while (file.Length % 4 != 0)
                    w.Write((byte)0);
                headers[i][4] = (uint)file.Length;
                headers[i][5] = (uint)contents[i].Length;
                w.Write(contents[i]);
            }
            while (file.Length % 4 != 0)
                w.Write((byte)0);
            uint shoff = (uint)file.Length;
            foreach (var h in headers)
                foreach (uint field in h)
                    w.Write(field);

            file.Position = 0;
            w.Write(new byte[] { 0x7f, (byte)'E', (byte)'L', (byte)'F', 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            w.Write((ushort)1);                   // e_type: relocatable
            w.Write(Machine);
            w.Write(1u);                          // e_version
            w.Write(0u);                          // e_entry
            w.Write(0u);                          // e_phoff
            w.Write(shoff);
            w.Write(0u);                          // e_flags
            w.Write((ushort)52);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)40);
            w.Write((ushort)headers.Count);
            w.Write((ushort)(headers.Count - 1)); // e_shstrndx: the one string table
            return file.ToArray();
        }

        public void Save(string path) => File.WriteAllBytes(path, ToBytes());

        /// <summary>Reads back an object written as above (the DLM images the libdyn stand-in opens).</summary>
        public static SharcObject Read(byte[] image)
        {
            var r = new BinaryReader(new MemoryStream(image));
            if (image.Length < 52 || image[0] != 0x7f || image[1] != 'E' || image[2] != 'L' || image[3] != 'F' || image[5] != 1)
                throw new InvalidDataException("Not a little-endian ELF object.");
            r.BaseStream.Position = 18;
            var obj = new SharcObject { Machine = r.ReadUInt16() };
            r.BaseStream.Position = 32;
            uint shoff = r.ReadUInt32();
            r.BaseStream.Position = 46;
            int shentsize = r.ReadUInt16(), shnum = r.ReadUInt16(), shstrndx = r.ReadUInt16();
            var h = new uint[shnum][];
            for (int i = 0; i < shnum; i++)
            {
                r.BaseStream.Position = shoff + i * shentsize;
                h[i] = Enumerable.Range(0, 10).Select(_ => r.ReadUInt32()).ToArray();
            }
            Func<int, byte[]> content = i => image.Skip((int)h[i][4]).Take((int)h[i][5]).ToArray();
            byte[] strings = content(shstrndx);
            Func<uint, string> text = at =>
            {
                int end = Array.IndexOf(strings, (byte)0, (int)at);
                return Encoding.ASCII.GetString(strings, (int)at, end - (int)at);
            };

            var byIndex = new SharcSection[shnum];
            for (int i = 0; i < shnum; i++)
            {
                if (h[i][1] != 1)
                    continue;
                uint flags = h[i][2];
                int width = h[i][9] != 0 ? (int)h[i][9] : (flags & 0x20000000) != 0 ? 2 : (flags & 0x10) != 0 ? 5 : 6;
                byIndex[i] = obj.AddSection(text(h[i][0]), (flags & 0x4) != 0, width);
                byIndex[i].Data.AddRange(content(i));
            }
            var symbols = new List<SharcSymbol>();
            for (int i = 0; i < shnum; i++)
            {
                if (h[i][1] != 2)
                    continue;
                var s = new BinaryReader(new MemoryStream(content(i)));
                for (int n = 0; n < h[i][5] / 16; n++)
                {
                    uint nameAt = s.ReadUInt32(), value = s.ReadUInt32(), size = s.ReadUInt32();
                    byte info = s.ReadByte();
                    s.ReadByte();
                    int shndx = s.ReadUInt16();
                    var symbol = new SharcSymbol { Name = text(nameAt), Value = value, Size = size, Global = (info >> 4) != 0,
                        Kind = (SymbolKind)(info & 0xf), Section = shndx < shnum ? byIndex[shndx] : null };
                    symbols.Add(symbol);
                    if (n > 0)
                        obj.Symbols.Add(symbol);
                }
            }
            for (int i = 0; i < shnum; i++)
            {
                if (h[i][1] != 4 || byIndex[h[i][7]] == null)
                    continue;
                var s = new BinaryReader(new MemoryStream(content(i)));
                for (int n = 0; n < h[i][5] / 12; n++)
                {
                    uint offset = s.ReadUInt32(), info = s.ReadUInt32(), addend = s.ReadUInt32();
                    byIndex[h[i][7]].AddRelocation(offset, symbols[(int)(info >> 8)].Name, (byte)info, addend);
                }
            }
            return obj;
        }
    }

    /// <summary>Stand-in for the toolchain's archiver: builds a .dlb from named object files.</summary>
    public static class SharcArchive
    {
        public static byte[] Build(IList<KeyValuePair<string, byte[]>> members, DateTime time)
        {
            string date = ((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            Func<string, int, string> header = (name, size) =>
            {
                name += "/";
                int width = name.Length <= 16 ? 16 : (name.Length + 3) / 4 * 4;
                return name.PadRight(width) + date.PadRight(12) + "0".PadRight(6) + "0".PadRight(6)
                    + "100644".PadRight(8) + size.ToString().PadRight(10) + "`\n";
            };

            // Symbol index: the global symbols each member defines, with the offset of its header.
            var defined = members.Select(m => SharcObject.Read(m.Value).Symbols
                .Where(s => s.Global && s.Section != null).Select(s => s.Name).ToList()).ToList();
            int indexSize = 4 + defined.Sum(d => d.Sum(n => 4 + Encoding.ASCII.GetByteCount(n) + 1));
            int offset = 8 + header("", indexSize).Length + indexSize;
            var index = new MemoryStream();
            Action<int> bigEndian = v => index.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            bigEndian(defined.Sum(d => d.Count));
            var names = new List<byte>();
            for (int i = 0; i < members.Count; i++)
            {
                foreach (string n in defined[i])
                {
                    bigEndian(offset);
                    names.AddRange(Encoding.ASCII.GetBytes(n + "\0"));
                }
                offset += header(members[i].Key, members[i].Value.Length).Length + members[i].Value.Length;
            }
            index.Write(names.ToArray(), 0, names.Count);

            var file = new MemoryStream();
            Action<string, byte[]> add = (name, data) =>
            {
                byte[] h = Encoding.ASCII.GetBytes(header(name, data.Length));
                file.Write(h, 0, h.Length);
                file.Write(data, 0, data.Length);
            };
            file.Write(Encoding.ASCII.GetBytes("!<arch>\n"), 0, 8);
            add("", index.ToArray());
            foreach (var m in members)
                add(m.Key, m.Value);
            return file.ToArray();
        }

        public static void Save(string path, params KeyValuePair<string, byte[]>[] members) =>
            File.WriteAllBytes(path, Build(members, DateTime.Now));
    }
}
