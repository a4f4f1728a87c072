using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace SharcPubLib
{
    /// <summary>
    /// The class keeps no parsed data between calls apart from bIsVISACode; every public method
    /// reopens and reparses the files it is given, so results depend on an earlier call only
    /// through that flag.
    /// </summary>
    public class ELFObjFileManager
    {
        #region Member_Variable

        /// <summary>
        /// Chooses the word size used to turn word offsets into byte offsets: SIZE_ELEMENT_SWC
        /// bytes when true, SIZE_ELEMENT_NWC when false, and also the padding rule in
        /// RearrangeData. ExtractFunction, GetSectionNameList, FormExternalModuleCode,
        /// GetUnresolvedDependencies and GetLabelOffset overwrite it from IsSWC, so a value passed
        /// to the constructor lasts only until one of those runs.
        /// </summary>
        private bool bIsVISACode;
        #endregion
        #region Constants
        /// <summary>
        /// Constants used for parsing ELFObject
        /// </summary>
        private ushort SHN_UNDEF { get { return 0; } }
        /// <summary>
        /// Marker for a start or end word offset that was not found; throughout the class a symbol
        /// counts as located only when neither its start nor its end offset equals this value.
        /// </summary>
        private int OFFSET_UNDEF { get { return -1; } }
        /// <summary>
        /// Bytes per word in a short-word section; word offset 10 starts at byte 20.
        /// </summary>
        private int SIZE_ELEMENT_SWC { get { return 2; } }
        /// <summary>
        /// Bytes per word otherwise; word offset 10 starts at byte 60.
        /// </summary>
        private int SIZE_ELEMENT_NWC { get { return 6; } }
        /// <summary>
        /// Length of the identification array read at the start of every object header.
        /// </summary>
        private int EI_NIDENT { get { return 16; } }
        /// <summary>
        /// Length of the archive magic string checked by IsArchiveFile; the first member header
        /// begins at this byte offset.
        /// </summary>
        private int SIZE_MAGIC_WORD { get { return 8; } }
        /// <summary>
        /// Stride used only by byteArr2Int, which reads four bytes out of every five.
        /// </summary>
        private int SIZE_DATA_WORD { get { return 5; } }
        #endregion

        #region ELFObjFileManager

        /// <summary>
        /// Constructor for the class ELfObjFile Manager
        /// </summary>
        public ELFObjFileManager()
        {
        }

        /// <summary>
        /// Lets a caller preset the word size for methods that do not set bIsVISACode themselves,
        /// such as ExtractInt32Buffer and RearrangeData.
        /// </summary>
        public ELFObjFileManager(bool IsVISA)
        {
            bIsVISACode = IsVISA;
        }

        #endregion

        #region GetArchiveHeaders

        /// <summary>
        /// Gets the archive header for an archive file
        /// </summary>
        /// <param name="fileReader">The stream pointing to the archive file</param>
        /// <returns>A ELFArchiveHeader that uniquely identifies the archive</returns>
        private List<ELFArchiveHeader> GetArchiveHeaders(BinaryReader fileReader)
        {
            List<ELFArchiveHeader> aArchiveHeaders = new List<ELFArchiveHeader>();

            // Member headers follow one another directly, the first one right after the magic
            // string; a file that is not an archive yields an empty list.
            int nIndex = SIZE_MAGIC_WORD;
            if (IsArchiveFile(fileReader))
            {
                // The walk stops only when the next header offset lands exactly on the end of the
                // stream.
                do
                {
                    ELFArchiveHeader aArchiveHeader = ReadArchiveHeader(fileReader, nIndex);
                    aArchiveHeaders.Add(aArchiveHeader);
                    // Each step advances by the member size, parsed from the decimal text in
                    // ar_size, plus the header length; from offset 8 with a 60-byte header and a
                    // size of 1200 the next header starts at 1268.
                    nIndex += (Convert.ToInt32(new string(aArchiveHeader.ar_size)) + aArchiveHeader.ar_hsize);
                } while (nIndex != (int)fileReader.BaseStream.Length);
            }

            return aArchiveHeaders;
        }
        
        
        #endregion

        #region ReadArchiveHeader

        /// <summary>
        /// Reads the archive header of an element inside an archive file
        /// </summary>
        /// <param name="fileReader">The stream pointing to the archive file</param>
        /// <param name="nOffset">The offset where to start reading archive header</param>
        /// <returns>A ELFArchiveHeader that uniquely identifies the archive element</returns>
        private ELFArchiveHeader ReadArchiveHeader(BinaryReader fileReader, int nOffset)
        {
            ELFArchiveHeader DBuff;
            int nSize;
            char cNext;
            char[] ch;

            DBuff = new ELFArchiveHeader();
            fileReader.BaseStream.Seek(nOffset,SeekOrigin.Begin);

            //# read the next char and set back the file location
            //# find out the header size

            DBuff.ar_hsize = (int) fileReader.BaseStream.Position;
            // Counts the name characters up to and including the first '/', then seeks back so the
            // whole name is read again below; for the name 'fir.doj/' the count is 8.
            nSize = 1;

            while ((cNext = fileReader.ReadChar()) != '/')
            {
                nSize++;
            }
            fileReader.BaseStream.Seek((nSize * -1), SeekOrigin.Current);
            // The name field is at least 16 characters, and longer names are padded to a multiple
            // of 4: a count of 8 becomes 16, a count of 19 becomes 20, a count of 20 stays 20.
            nSize = Math.Max(nSize, 16);
            if ((nSize > 16) && (nSize % 4 != 0))
            {
                nSize = nSize + 4 - nSize % 4;
            }

            // ar_name keeps the slash and any padding characters; ob_objectfile values elsewhere
            // are copied from ar_name, so comparisons between them match exactly.
            ch = new char[nSize];
            for (int i = 0; i < nSize; i++)
            {
                ch[i] = fileReader.ReadChar();
            }
            DBuff.ar_name = new string(ch);

            // The fixed fields that follow take 12, 6, 6, 8, 10 and 2 characters, 44 in all.
            // ReadChar uses the reader's default UTF-8 decoding, which consumes one byte per
            // character for ASCII text, and the offsets here count one byte per character.
            for (int i = 0; i < 12; i++)
            {
                DBuff.ar_date[i] = fileReader.ReadChar();
            }
            for (int i = 0; i < 6; i++)
            {
                DBuff.ar_uid[i] = fileReader.ReadChar();
            }
            for (int i = 0; i < 6; i++)
            {
                DBuff.ar_gid[i] = fileReader.ReadChar();
            }
            for (int i = 0; i < 8; i++)
            {
                DBuff.ar_mode[i] = fileReader.ReadChar();
            }

            for (int i = 0; i < 10; i++)
            {
                DBuff.ar_size[i] = fileReader.ReadChar();
            }

            for (int i = 0; i < 2; i++)
            {
                DBuff.ar_fmag[i] = fileReader.ReadChar();
            }

            // ar_offset is where the member's object data starts; ar_hsize becomes the full header
            // length, 60 for a name field of 16 (16 + 44).
            DBuff.ar_offset = (int) fileReader.BaseStream.Position;
            DBuff.ar_hsize = DBuff.ar_offset - DBuff.ar_hsize;

            return DBuff;
        }

        #endregion

        #region IsArchiveFile

        /// <summary>
        /// Checks if the file is an archive file or not
        /// </summary>
        /// <param name="fileReader">The stream pointing to the file to check for achive type</param>
        /// <returns>true or false depending on the type</returns>
        private bool IsArchiveFile(BinaryReader fileReader)
        {
            int nOffset;
            char[] ch;

            // Always rereads from the start of the stream, so it can be called at any point; it
            // leaves the stream just past the first eight characters.
            ch = new char[8];
            nOffset = 0;
            fileReader.BaseStream.Seek(nOffset, SeekOrigin.Begin);
            for (int i = 0; i < 8; i++)
            {
                ch[i] = fileReader.ReadChar();
            }

            // A match with ELFObjFileDescriptions.ELFMAG is what marks the file as an archive
            // here; a plain object file fails this test and is parsed as a single object.
            if (new string(ch) == ELFObjFileDescriptions.ELFMAG)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IsArchiveFile

        /// <summary>
        /// Checks the member file is an achive(.a) file
        /// </summary>
        /// <param name="nFileName">Member file name</param>
        /// <returns>True or false</returns>
        public bool IsArchieveFile(string nFileName)
        {
            bool bRet = false;
            BinaryReader fileReader;

            // A file that cannot be opened reports false instead of throwing, and an empty file
            // reports false without reading any bytes.
            try
            {
                fileReader =
                            new BinaryReader(
                                new FileStream(nFileName, FileMode.Open, FileAccess.Read));
            }
            catch
            {
                return false;
            }

            if (fileReader.BaseStream.Length != 0)
            {
                bRet = IsArchiveFile(fileReader);
            }

            fileReader.Close();
            return bRet;
        }

        #endregion
        #region GetELFHeaders

        /// <summary>
        /// Gets a collection of ELF headers for all the contained ELf objects
        /// Members of the archive have a higher index in the list as compared to member
        /// specified as a command line option to linker. This is to ensure LIFO processing
        /// order is maintained
        /// </summary>
        /// <param name="aLibFiles">String array representing list of library files to parse</param>
        /// <returns>A collection of ELF headers<see cref="ELFHeader"/></returns>
        private ArrayList GetELFHeaders(List<string> aLibFiles)
        {
            ArrayList aELFHeaderList = new ArrayList();

            // Each file contributes one inner List<ELFHeader> at the same index as its name, even
            // when the file is empty, so ExtractElement can pair aMasterHeaderList[i] with
            // aLibFiles[i].
            for (int i = 0; i < aLibFiles.Count; i++)
            {

                List<ELFHeader> aHeaderList = GetELFHeaders(aLibFiles[i]);
                if (aHeaderList != null)
                {
                    aELFHeaderList.Add(aHeaderList);
                }
            }
            return aELFHeaderList;
        }
        #endregion

        #region GetELFHeaders

        /// <summary>
        /// Gets a collection of ELF headers for all the contained ELf objects
        /// </summary>
        /// <param name="sFileName">String representing the name of file to process</param>
        /// <returns>A collection of ELFHeaders<see cref="ELFHeader"/></returns>
        private List<ELFHeader> GetELFHeaders(string sFileName)
        {
             List<ELFHeader> aHeaderList = new List<ELFHeader>();
             // The file is opened with OpenOrCreate and read access; an empty stream yields an
             // empty list.
             BinaryReader oReader =
                        new BinaryReader(
                            new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Read));
             if (oReader.BaseStream.Length != 0)
             {
                 aHeaderList = GetELFHeaders(oReader);
             }

             // Each header is stamped with the file name; ExtractSymbolInfo and ExtractElement
             // compare this e_archfile with ob_archive, while headers read straight from a reader,
             // as in ExtractFunction, carry no such name.
             if (aHeaderList != null)
             {
                 for (int i = 0; i < aHeaderList.Count; i++)
                 {
                     aHeaderList[i].e_archfile = sFileName;
                 }
             }

             oReader.Close();
             return aHeaderList;
        }


        #endregion

        #region GetELFHeaders

        /// <summary>
        /// Gets a collection of ELF headers for all the contained ELf objects
        /// </summary>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <returns>A collection of ELFHeaders<see cref="ELFHeader"/></returns>
        private List<ELFHeader> GetELFHeaders(BinaryReader fileReader)
        {
            List<ELFHeader> aHeaderList = new List<ELFHeader>();
            List<ELFArchiveHeader> aArchiveHeaderList = null;
            // For a plain object count stays 2, so the loop below runs once (i = 1) with no
            // archive header. For an archive it covers members 1 to count-1, so the first member
            // found by GetArchiveHeaders is never parsed as an object.
            int count = 2;
            bool bIsArchive = false;
            if (fileReader.BaseStream.Length == 0)
            {
                return aHeaderList;
            }

            bIsArchive = IsArchiveFile(fileReader);

            if (bIsArchive)
            {
                aArchiveHeaderList = GetArchiveHeaders(fileReader);
                count = aArchiveHeaderList.Count;
            }

            for (int i = 1; i < count; i++)
            {
                ELFHeader oFileHeader;

                if (bIsArchive)
                {
                    oFileHeader = ReadELFHeader(fileReader, aArchiveHeaderList[i]);
                }
                else
                {
                    oFileHeader = ReadELFHeader(fileReader, null);
                }

                if (oFileHeader != null)
                {
                    aHeaderList.Add(oFileHeader);
                }
            }

            return aHeaderList;
        }

        #endregion

        #region ReadELFHeader

        /// <summary>
        /// Gets the ELF Object fileheader information. This includes the header, section headers, and symbol table data
        /// </summary>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <param name="oArchHeader">The archive header for this ELF file if it is part of an archive</param>
        /// <returns>ELF Header information <see cref="ELFHeader"/></returns>
        private ELFHeader ReadELFHeader(BinaryReader fileReader, ELFArchiveHeader oArchHeader)
        {
            ELFHeader oELFHeader = new ELFHeader();
            int nSymSection = 0;

            // Object data starts at 0 for a plain file or at ar_offset inside an archive. Every
            // later seek adds this e_hdroffset, so section offsets, which count from the start of
            // the object, land on the right byte of the archive.
            if (oArchHeader == null)
            {
                fileReader.BaseStream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                fileReader.BaseStream.Seek(oArchHeader.ar_offset, SeekOrigin.Begin);
            }

            oELFHeader.e_hdroffset = (uint)fileReader.BaseStream.Position;
            oELFHeader.e_ident = new char[EI_NIDENT];
            for (int i = 0; i < EI_NIDENT; i++)
            {
                oELFHeader.e_ident[i] = fileReader.ReadChar();
            }

            // When identification byte 5 holds 2, the header is returned with only e_ident and
            // e_hdroffset filled and no sections or symbols, so later lookups see a null e_symtab
            // and a zero e_shnum.
            if (oELFHeader.e_ident[5] == 2)
            {
                return oELFHeader;
            }

            // The fixed fields are read in file order by BinaryReader, which decodes little-endian
            // values; the 16 identification bytes plus these 36 bytes make up the 52-byte header.
            oELFHeader.e_type = (ushort)fileReader.ReadInt16();
            oELFHeader.e_machine = (ushort)fileReader.ReadInt16();
            oELFHeader.e_version = (uint)fileReader.ReadInt32();
            oELFHeader.e_entry = (uint)fileReader.ReadInt32();
            oELFHeader.e_phoff = (uint)fileReader.ReadInt32();
            oELFHeader.e_shoff = (uint)fileReader.ReadInt32();
            oELFHeader.e_flags = (uint)fileReader.ReadInt32();
            oELFHeader.e_ehsize = (ushort)fileReader.ReadInt16();
            oELFHeader.e_phentsize = (ushort)fileReader.ReadInt16();
            oELFHeader.e_phnum = (ushort)fileReader.ReadInt16();
            oELFHeader.e_shentsize = (ushort)fileReader.ReadInt16();
            oELFHeader.e_shnum = (ushort)fileReader.ReadInt16();
            oELFHeader.e_shstrndx = (ushort)fileReader.ReadInt16();
            oELFHeader.e_archeader = oArchHeader;
            // The section-name table header is read and stored before the loop, because
            // ReadSectionHeader resolves every other section's name through e_shstrhdr. While this
            // first call runs, e_shstrhdr is still unset, so this header gets no usable name.
            oELFHeader.e_shstrhdr = ReadSectionHeader(oELFHeader, fileReader, oELFHeader.e_shstrndx);
            oELFHeader.e_secthdr = new ELFSectionHeader[oELFHeader.e_shnum];

            for (int i = 0; i != oELFHeader.e_shnum; i++)
            {
                oELFHeader.e_secthdr[i] = ReadSectionHeader(oELFHeader, fileReader, i);
                if (oELFHeader.e_secthdr[i].sh_type == SectionType.SymbolTable)
                {
                    // If several sections are symbol tables the last one wins. If none is, section
                    // 0 is passed, and ReadSymbolTables returns null because its type test fails.
                    nSymSection = i;
                }
            }

            // Symbols are read before relocations because ReadRelEntry looks up each entry's
            // symbol in e_symtab and fails when the table is absent.
            oELFHeader.e_symtab = ReadSymbolTables(oELFHeader, fileReader, nSymSection);
            for (int i = 0; i != oELFHeader.e_shnum; i++)
            {
                if (oELFHeader.e_secthdr[i].sh_type == SectionType.Relocation)
                {
                    if (oELFHeader.e_secthdr[i].sh_info >= oELFHeader.e_secthdr.Length)
                    {
                        throw new InvalidDataException("Relocation section refers to a section that does not exist.");
                    }
                    // A relocation section's sh_info names the section it patches, and its entries
                    // are hung on that target's sh_relhdr; if two relocation sections name the
                    // same target, the later one replaces the earlier.
                    oELFHeader.e_secthdr[oELFHeader.e_secthdr[i].sh_info].sh_relhdr =
                                                        ReadRelEntry(oELFHeader, fileReader, i);
                }

                // An attribute section whose first section-tag group declares TAG_SCN_MEM_KIND_SW
                // marks every ProgramBits section of this object as short-word with 16-bit data,
                // overriding the choice ReadSectionHeader made from the flags.
                if (oELFHeader.e_secthdr[i].sh_type == SectionType.SHT_RALDAREN_ATTRIBUTES)
                {
                    var section = ExtractSection(oELFHeader, fileReader, i);
                    if (section.sh_data != null)
                    {
                        var attr = ReadAttributeSection(section.sh_data);
                        if (attr.Tag_Attr_section_tags != null && attr.Tag_Attr_section_tags.Count > 0)
                        {
                            for (int j = 0; j != oELFHeader.e_shnum; j++)
                            {
                                if (oELFHeader.e_secthdr[j].sh_type == SectionType.ProgramBits)
                                {
                                    var tag = attr.Tag_Attr_section_tags[0];
                                    if (tag.Tag_Scn_mem_kind == Tag_Scn_mem_kind.TAG_SCN_MEM_KIND_SW)
                                    {
                                        oELFHeader.e_secthdr[j].sh_swc = true;
                                        oELFHeader.e_secthdr[j].sh_datatype = SymbolDataLength.Length16;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return oELFHeader;
        }

        /// <summary>
        /// Parses an attribute section laid out as a format byte, a 32-bit length, a
        /// null-terminated vendor name and then a run of subsections, each a tag byte followed by a
        /// 32-bit size. Only the 'A' format is parsed; any other first byte returns an object with
        /// just the version set.
        /// </summary>
        private TagAttributes ReadAttributeSection(byte[] aSectionData)
        {
            int offset = 0;
            int nAttributeSize = 0;
            TagAttributes oSectionAttributes = new TagAttributes();
            oSectionAttributes.Tag_Attr_format_version = aSectionData[offset++];

            if (oSectionAttributes.Tag_Attr_format_version == 'A')
            {
                // BitConverter reads the length in host byte order.
                oSectionAttributes.Tag_Attr_section_length = BitConverter.ToUInt32(aSectionData, offset);
                offset += 4;
                // Passing offset++ hands ReadNullTerminatedString the current position and moves
                // one byte on; adding the name length then leaves offset just past the terminating
                // zero. A 5-character vendor name starting at 5 leaves offset at 11.
                oSectionAttributes.Tag_Attr_vendor_name = ReadNullTerminatedString(aSectionData, offset++);
                offset += oSectionAttributes.Tag_Attr_vendor_name.Length;
            }
            else
            {
                return oSectionAttributes;
            }

            // The loop is bounded by the length field, counted from the start of the data. A
            // subsection tag that matches neither case consumes only its tag byte, and scanning
            // resumes at the next byte.
            while (offset < oSectionAttributes.Tag_Attr_section_length)
            {
                var sectionType = (TagTypes)aSectionData[offset++];
                switch (sectionType)
                {
                    case TagTypes.Tag_Type_file:
                        // The size field counts the tag byte and its own four bytes, so the tag
                        // contents are size minus 5 bytes; a size of 20 leaves 15 bytes for
                        // ReadFileTags.
                        nAttributeSize = (int)BitConverter.ToUInt32(aSectionData, offset) - 4;
                        offset += 4;
                        nAttributeSize -= 1;
                        oSectionAttributes.Tag_Attr_file_tags = ReadFileTags(aSectionData, offset, nAttributeSize);
                        offset += nAttributeSize;
                        break;
                    case TagTypes.Tag_Type_section:
                        // For a section subsection, offset moves on by the decoded ULEB128 length
                        // plus one and by the four size bytes, while the remaining size loses the
                        // ULEB128 length plus one and one more byte; what is left is read as
                        // section tags.
                        nAttributeSize = (int)BitConverter.ToUInt32(aSectionData, offset) - 4;
                        ULEB128Decode iConust = new ULEB128Decode(aSectionData, offset);
                        offset += (iConust.nLength + 1);
                        nAttributeSize -= (iConust.nLength + 1);
                        offset += 4;
                        nAttributeSize -= 1;

                        var tags = ReadSectionTags(aSectionData, offset, nAttributeSize);
                        // Each section subsection appends one SectionTagInfo; ReadELFHeader only
                        // looks at the first entry of this list.
                        oSectionAttributes.Tag_Attr_section_tags.Add(tags);
                        offset += nAttributeSize;
                        break;
                }
            }

            return oSectionAttributes;
        }

        
        /// <summary>
        /// Returns the ASCII text from the start offset up to, but not including, the first zero
        /// byte. When no zero follows, it returns an empty string, which callers handle as a
        /// zero-length name.
        /// </summary>
        private string ReadNullTerminatedString(byte[] aSectionData, int nStartOffset)
        {
            for (int j = nStartOffset; j < aSectionData.Length; j++)
            {
                if (aSectionData[j] == 0)
                {
                    return Encoding.ASCII.GetString(aSectionData, nStartOffset, j - nStartOffset);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Walks tag and value pairs inside one file subsection until nAttributeSize bytes are
        /// used: Tag_CPU_name carries a null-terminated string, and the other known tags carry a
        /// ULEB128 number whose byte length moves the position on. An unrecognised tag consumes
        /// only its own byte.
        /// </summary>
        private FileTagInfo ReadFileTags(byte[] aSectionData, int nStartOffset, int nAttributeSize)
        {
            var fileTags = new FileTagInfo();

            int offset = 0;
            //nAttributeSize contains file tag size, check for end of it.
            while (offset < nAttributeSize)
            {
                FileTags type = (FileTags)aSectionData[nStartOffset + offset++];
                ULEB128Decode value;

                switch (type)
                {
                    case FileTags.Tag_CPU_name:
                        // Same offset++ pattern as for the vendor name: the position ends just
                        // past the string's terminating zero.
                        fileTags.Tag_CPU_name = ReadNullTerminatedString(aSectionData, nStartOffset + offset++);
                        offset += fileTags.Tag_CPU_name.Length;
                        break;
                    case FileTags.Tag_CPU_arch:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        fileTags.Tag_CPU_arch = (Tag_CPU_arch)value.uiValue;
                        offset += value.nLength;
                        break;
                    case FileTags.Tag_CPU_proc:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        fileTags.Tag_CPU_proc = (Tag_CPU_proc)value.uiValue;
                        offset += value.nLength;
                        break;
                    case FileTags.Tag_CPU_silicon_revision:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        fileTags.Tag_CPU_silicon_revision = (Tag_CPU_silicon_revision)value.uiValue;
                        offset += value.nLength;
                        break;
                    case FileTags.Tag_File_version:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        fileTags.Tag_File_version = (Tag_File_version)value.uiValue;
                        offset += value.nLength;
                        break;
                }
            }

            return fileTags;
        }

        /// <summary>
        /// Works like ReadFileTags over one section subsection: memory kind, bit size, double size
        /// and memory qualifier are ULEB128 numbers, while the DMA-only, packed and comap tags are
        /// a single byte where any non-zero value means true.
        /// </summary>
        private SectionTagInfo ReadSectionTags(byte[] aSectionData, int nStartOffset, int nAttributeSize)
        {
            var sectionTags = new SectionTagInfo();

            int offset = 0;
            //nAttributeSize contains file tag size, check for end of it.
            while (offset < nAttributeSize)
            {
                var type = (SectionTags)aSectionData[nStartOffset + offset++];
                ULEB128Decode value;

                switch (type)
                {
                    case SectionTags.Tag_Scn_mem_kind:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        sectionTags.Tag_Scn_mem_kind = (Tag_Scn_mem_kind)value.uiValue;
                        offset += value.nLength;
                        break;
                    case SectionTags.Tag_Scn_bit_size:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        sectionTags.Tag_Scn_bit_size = (Tag_Scn_bit_size)value.uiValue;
                        offset += value.nLength;
                        break;
                    case SectionTags.Tag_Scn_dma_only:
                        sectionTags.Tag_Scn_dma_only = (aSectionData[nStartOffset + offset++] == 0?0:1)!=0 ;
                        break;
                    case SectionTags.Tag_Scn_double_size:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        sectionTags.Tag_Scn_double_size = (Tag_Scn_double_size)value.uiValue;
                        offset += value.nLength;
                        break;
                    case SectionTags.Tag_Scn_packed:
                        sectionTags.Tag_Scn_packed = (aSectionData[nStartOffset + offset++] == 0 ? 0 : 1) != 0;
                        break;
                    case SectionTags.Tag_Scn_comap:
                        sectionTags.Tag_Scn_comap = (aSectionData[nStartOffset + offset++] == 0 ? 0 : 1) != 0;
                        break;
                    case SectionTags.Tag_Scn_init:
                        sectionTags.Tag_Scn_comap = (aSectionData[nStartOffset + offset++] == 0 ? 0 : 1) != 0;
                        break;
                    case SectionTags.Tag_Scn_mem_qual:
                        value = new ULEB128Decode(aSectionData, nStartOffset + offset);
                        sectionTags.Tag_Scn_mem_qual = (Tag_Scn_mem_qual)value.uiValue;
                        offset += value.nLength;
                        break;
                }


            }

            return sectionTags;

        }

        #endregion

        #region ReadELFSectionHeader

        /// <summary>
        /// Gets the section header information
        /// </summary>
        /// <param name="oELFHeader">The header containing the offset of section headers<see cref="ELFHeader"/></param>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <param name="nSectionID">The id of section header to retrieve</param>
        /// <returns> the section header information <see cref="ELFSectionHeader"/></returns>
        private ELFSectionHeader ReadSectionHeader(ELFHeader oELFHeader,
            BinaryReader fileReader, int nSectionID)
        {
            // Reads one entry of the section header table as ten 32-bit fields, stepping through
            // the table by e_shentsize.
            var oELFSectHeader = new ELFSectionHeader();
            // A header with no section table offset, or one at or above 1044480, yields an empty
            // ELFSectionHeader instead of a seek.
            if (oELFHeader.e_shoff == 0 || oELFHeader.e_shoff >= 1044480)
            {
                return oELFSectHeader;
            }

            // The entry lies at object start + e_shoff + index * e_shentsize; for an object at
            // byte 100 with e_shoff 500 and 40-byte entries, section 3 is read at byte 720.
            fileReader.BaseStream.Seek(((oELFHeader.e_hdroffset + oELFHeader.e_shoff) + (nSectionID * oELFHeader.e_shentsize)), SeekOrigin.Begin);

            oELFSectHeader.sh_name = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_type = (SectionType)fileReader.ReadInt32();
            oELFSectHeader.sh_flags = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_addr = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_offset = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_size = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_link = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_info = (uint)fileReader.ReadInt32();
            oELFSectHeader.sh_addralign = (uint)fileReader.ReadInt32();

            oELFSectHeader.sh_entsize = (uint)fileReader.ReadInt32();

            // Every section starts as Length48, and only ProgramBits sections look at their flags.
            // Bit 0x20000000 marks a short-word section (sh_swc, Length16) and takes precedence
            // over 0x10 (Length40) and 0x8 (Length48). The integer value of sh_datatype later
            // serves as the byte count per word in GetSymbolData, ExtractGlobalTable and
            // RawByte2Int32Array.
            oELFSectHeader.sh_datatype = SymbolDataLength.Length48;
           
            if (oELFSectHeader.sh_type ==  SectionType.ProgramBits)
            {                
                oELFSectHeader.sh_swc = ((oELFSectHeader.sh_flags & 0x20000000) != 0) ? true : false;
                
                if (oELFSectHeader.sh_swc)
                {
                    oELFSectHeader.sh_datatype = SymbolDataLength.Length16;
                }
                else if ((oELFSectHeader.sh_flags & 0x10) != 0)
                {
                    oELFSectHeader.sh_datatype = SymbolDataLength.Length40;
                }
                else if ((oELFSectHeader.sh_flags & 0x8) != 0)
                {
                    oELFSectHeader.sh_datatype = SymbolDataLength.Length48;
                }
            }

            // String table sections skip the name lookup; all others take their name from the
            // section-name table at offset sh_name.
            if (oELFSectHeader.sh_type != SectionType.StringTable)
            {
                oELFSectHeader.sh_section = ReadSymbolName(oELFHeader, oELFSectHeader.sh_name,
                                                        fileReader);
            }
            return oELFSectHeader;
        }

        #endregion

        #region ReadSymbolTables

        /// <summary>
        /// Reads the symbol table.
        /// </summary>
        /// <param name="oELFHeader">The header.</param>
        /// <param name="fileReader">The file reader.</param>
        /// <param name="nSectionID">The section ID.</param>
        /// <returns></returns>
        private ELFSymbolTableEntry[] ReadSymbolTables(ELFHeader oELFHeader,
                                   BinaryReader fileReader, int nSectionID)
        {
            ELFSymbolTableEntry[] oELFSymbolTab = null;

            // The double negation lets the read go ahead only when the chosen section really is a
            // symbol table; otherwise null is returned.
            if (!(oELFHeader.e_secthdr[nSectionID].sh_type != SectionType.SymbolTable))
            {
                uint nCount;

                // CheckSectionBounds throws before the division, so a zero sh_entsize never
                // reaches it and the whole table must fit inside the stream.
                CheckSectionBounds(oELFHeader, oELFHeader.e_secthdr[nSectionID], fileReader);

                // The entry count is the section size over the entry size; 160 bytes of 16-byte
                // entries give 10 symbols, and any remainder is dropped.
                nCount =
                    (oELFHeader.e_secthdr[nSectionID].sh_size / 
                     oELFHeader.e_secthdr[nSectionID].sh_entsize);
                oELFSymbolTab = new ELFSymbolTableEntry[nCount];

                for (int i = 0; i < nCount; i++)
                {
                    oELFSymbolTab[i] = ReadSymbolEntry(oELFHeader,
                        oELFHeader.e_secthdr[nSectionID], fileReader, i);
                }
            }

            return oELFSymbolTab;
        }

        #endregion

        #region ReadSymbolEntry

        /// <summary>
        /// Gets the symbol table information for the specified index
        /// </summary>
        /// <param name="oELFHeader">The header.</param>
        /// <param name="oELFSectHeader">The header.</param>
        /// <param name="fileReader">The file reader.</param>
        /// <param name="nIndex">Index into symbol table</param>
        /// <returns>symbol table entry of element specified by <paramref name="nIndex"/></returns>
        private ELFSymbolTableEntry ReadSymbolEntry(ELFHeader oELFHeader,
                                        ELFSectionHeader oELFSectHeader,
                                        BinaryReader fileReader, int nIndex)
        {
            ELFSymbolTableEntry oELFSymbolEntry = new ELFSymbolTableEntry();

            // Each entry is read from its own seek position, object start + table offset + index *
            // sh_entsize, so earlier reads that moved the stream do not matter.
            fileReader.BaseStream.Seek((oELFHeader.e_hdroffset + oELFSectHeader.sh_offset +
                                        oELFSectHeader.sh_entsize * nIndex), SeekOrigin.Begin);

            // Fields follow the 32-bit symbol layout: name offset, value and size as 32-bit
            // values, then one info byte, one other byte and a 16-bit section index.
            oELFSymbolEntry.st_name = (uint)fileReader.ReadInt32();
            oELFSymbolEntry.st_value = (uint)fileReader.ReadInt32();
            oELFSymbolEntry.st_size = (uint)fileReader.ReadInt32();
            oELFSymbolEntry.st_info = fileReader.ReadChar();
            // The info byte holds the binding in its high four bits and the type in its low four;
            // 0x12 gives binding 1 and type 2.
            oELFSymbolEntry.st_bind = (SymbolBind)(oELFSymbolEntry.st_info >> 4); 
            oELFSymbolEntry.st_type = (SymbolType)(oELFSymbolEntry.st_info & 0xf); 
            oELFSymbolEntry.st_other = fileReader.ReadChar();
            oELFSymbolEntry.st_shndx = (ushort)fileReader.ReadInt16();

            oELFSymbolEntry.st_section = string.Empty;
            // Names come from ReadSymbolName, which reads the table held in e_shstrhdr, so symbol
            // names and section names are taken from the same string table here.
            oELFSymbolEntry.st_symbol = ReadSymbolName(oELFHeader, oELFSymbolEntry.st_name,
                                                       fileReader);

            // Index 0 and values from 0xff00 up get no section name and keep st_section empty; any
            // other index must name an existing section or the read fails.
            if ((oELFSymbolEntry.st_shndx != SHN_UNDEF) && oELFSymbolEntry.st_shndx < 0xff00)
            {
                if (oELFSymbolEntry.st_shndx >= oELFHeader.e_secthdr.Length)
                {
                    throw new InvalidDataException("Symbol refers to a section that does not exist.");
                }
                oELFSymbolEntry.st_section = oELFHeader.e_secthdr[oELFSymbolEntry.st_shndx].sh_section;
            }
            
            return oELFSymbolEntry;
        }

        #endregion

        #region ReadSymbolName

        /// <summary>
        /// Gets the Symbol name of the specified header element
        /// </summary>
        /// <param name="oELFHeader">ELF Header of the ELF object<see cref="ELFHeader"/></param>
        /// <param name="nOffset">ELF offset of the specified entry(element)</param>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <returns>Name of the symbol</returns>
        private string ReadSymbolName(ELFHeader oELFHeader, uint nOffset, BinaryReader fileReader)
        {
            string sSymbolName = null;

           
            // The whole string table is reread from the file on every call, which also moves the
            // reader's position; callers seek again before their next read.
            byte[] aStringTableBuffer = ReadStringTableData(oELFHeader, fileReader);

            if (aStringTableBuffer != null)
            {
                // An offset equal to the table length is accepted and yields an empty name; larger
                // offsets throw.
                if (nOffset > aStringTableBuffer.Length)
                {
                    throw new InvalidDataException("Name offset lies outside the string table.");
                }
                byte[] aStBuffer = new byte[aStringTableBuffer.Length - nOffset];
                for (int i = 0; i < (aStringTableBuffer.Length - nOffset); i++)
                {
                    aStBuffer[i] = aStringTableBuffer[i + nOffset];
                }

                String[] sTmp;
                // The name is everything up to the first zero byte after the offset; for a table
                // holding a zero byte, 'abc', a zero byte, 'de' and a zero byte, offset 1 gives
                // 'abc' and offset 5 gives 'de'.
                sTmp = Encoding.ASCII.GetString(aStBuffer).Split(new char[] { '\0' });
                sSymbolName = sTmp[0];
            }

            return sSymbolName;
        }

        #endregion

        #region ReadStringTable

        /// <summary>
        /// Gets the data in the section header containing string table
        /// </summary>
        /// <param name="oELFHeader">Represents the information associated with an ELF Header</param>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <returns>The data in the string header</returns>
        private byte[] ReadStringTableData(ELFHeader oELFHeader, BinaryReader fileReader)
        {
            byte[] aStringTableBuff = null;

            // Returns null when the object has no section-name table (index 0) or its header was
            // not read yet.
            if (oELFHeader.e_shstrndx != 0  && oELFHeader.e_shstrhdr != null)
            {
                // A zero-sized table resets e_shstrndx to 0, so this and every later call on the
                // same header return null and all names read through it come back null.
                if (oELFHeader.e_shstrhdr.sh_size == 0)
                {//PGTSC-17-66: To avoid sh_size= 0 condition
                    oELFHeader.e_shstrndx = 0;
                }
                else
                {
                    fileReader.BaseStream.Seek(oELFHeader.e_hdroffset + oELFHeader.e_shstrhdr.sh_offset, 
                                                                    SeekOrigin.Begin);
                    aStringTableBuff = fileReader.ReadBytes((int)oELFHeader.e_shstrhdr.sh_size);
                }
            }

            return aStringTableBuff;
        }

        #endregion

        #region ExtractSymbolTabEntry

        /// <summary>
        /// Gets the symbol table entry for the specified element
        /// </summary>
        /// <param name="aELFHeaderList">Information about an ELF header information <see cref="ELFHeader"/></param>
        /// <param name="oSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <returns>The symbol table entry of the specified element</returns>
        private ELFSymbolTableEntry ExtractSymbolTabEntry(List<ELFHeader> aELFHeaderList, ELFSymbolInfo oSymbolInfo)
        {
            // Searches the headers in order and returns the first symbol with the same name and
            // binding that is defined in some section. A function must also sit in a section whose
            // sh_swc equals ob_swc, while a data object matches on name and binding alone. Returns
            // null when nothing matches.
            if (aELFHeaderList != null)
            {
                //loop 1: as all headers, there can be more than 1
                for (int j = 0; j < aELFHeaderList.Count; j++)
                {
                    //loop 2: as all symbols in the header
                    if (aELFHeaderList[j].e_symtab != null)
                    {
                        for (int i = 0; i < aELFHeaderList[j].e_symtab.Length; i++)
                        {
                            //find a symbol with the same name as the parameter passed.
                            if ((aELFHeaderList[j].e_symtab[i].st_symbol == oSymbolInfo.ob_symbolstr) &&
                                (aELFHeaderList[j].e_symtab[i].st_bind == oSymbolInfo.ob_symbol.st_bind) &&
                                ((aELFHeaderList[j].e_symtab[i].st_shndx != SHN_UNDEF)))
                            {
                                if (((aELFHeaderList[j].e_symtab[i].st_type == SymbolType.Function) &&
                                        (aELFHeaderList[j].e_secthdr[aELFHeaderList[j].e_symtab[i].st_shndx].sh_swc==oSymbolInfo.ob_swc)) 
                                    || (aELFHeaderList[j].e_symtab[i].st_type != SymbolType.Function))
                                {
                                    return aELFHeaderList[j].e_symtab[i];
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #region ReadRelEntry

        /// <summary>
        /// Reads the Relocation table entry for the specified section ID
        /// </summary>
        /// <param name="oELFHeader">Information about an ELF header <see cref="ELFHeader"/></param>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <param name="nSectionID">The section id</param>
        /// <returns>The Relocation table for the specified section ID</returns>
        private ELFRelocationEntry[] ReadRelEntry(ELFHeader oELFHeader,
                                            BinaryReader fileReader,
                                            int nSectionID)
        {
            ELFRelocationEntry[] oELFRelEntries;

            // Bounds are checked once for the whole table; each entry is then read at object start
            // + sh_offset + i * sh_entsize as three 32-bit fields: offset, info and addend.
            CheckSectionBounds(oELFHeader, oELFHeader.e_secthdr[nSectionID], fileReader);

            uint nCount = (oELFHeader.e_secthdr[nSectionID].sh_size / 
                           oELFHeader.e_secthdr[nSectionID].sh_entsize);
            oELFRelEntries = new ELFRelocationEntry[nCount];

            for (int i = 0; i < nCount; i++)
            {
                fileReader.BaseStream.Seek((oELFHeader.e_hdroffset
                                            + oELFHeader.e_secthdr[nSectionID].sh_offset +
                                            (oELFHeader.e_secthdr[nSectionID].sh_entsize * i)),
                                           SeekOrigin.Begin);

                oELFRelEntries[i] = new ELFRelocationEntry();
                oELFRelEntries[i].rl_offset = (uint)fileReader.ReadInt32();
                oELFRelEntries[i].rl_info = (uint)fileReader.ReadInt32();
                oELFRelEntries[i].rl_addend = (uint)fileReader.ReadInt32();
                // The symbol index is info >> 8 and the type is info & 0xff, so info 0x00000503
                // refers to symbol 5 with type 3. An index past the symbol table, or a missing
                // table, throws.
                if (oELFHeader.e_symtab == null ||
                    (oELFRelEntries[i].rl_info >> 8) >= oELFHeader.e_symtab.Length)
                {
                    throw new InvalidDataException("Relocation refers to a symbol that does not exist.");
                }
                // rl_symbol and rl_value copy the referenced symbol's name and st_value, so later
                // code can match relocations by name and compute distances without going back to
                // the symbol table.
                oELFRelEntries[i].rl_symbol =
                                oELFHeader.e_symtab[(oELFRelEntries[i].rl_info >> 8)].st_symbol;
                oELFRelEntries[i].rl_type = (RelocationType)(int)(oELFRelEntries[i].rl_info & 0xff);
                oELFRelEntries[i].rl_value =
                    oELFHeader.e_symtab[(oELFRelEntries[i].rl_info >> 8)].st_value;

                // For TypeD entries, the word offset of the symbol inside its enclosing function
                // and that function's name are stored now, so ExtractGlobalTable can add the
                // function's placed offset later.
                if (oELFRelEntries[i].rl_type == RelocationType.TypeD)
                {
                    //setting rl_value to the value of local variable
                    oELFRelEntries[i].rl_absOffset =
                        ReadLocalOffset(oELFHeader, oELFRelEntries[i].rl_symbol);
                    oELFRelEntries[i].rl_mstrFunc =
                        ReadMasterFunction(oELFHeader, oELFRelEntries[i].rl_symbol);
                }
            }

            return oELFRelEntries;
        }

        /// <summary>
        /// Ensures that a table section has a non-zero entry size and lies within the file
        /// </summary>
        private void CheckSectionBounds(ELFHeader oELFHeader, ELFSectionHeader oSectHeader, BinaryReader fileReader)
        {
            // The end is computed as a long so a large offset plus size cannot wrap; a section
            // that ends exactly at the end of the stream passes.
            long nEnd = (long)oELFHeader.e_hdroffset + oSectHeader.sh_offset + oSectHeader.sh_size;
            if (oSectHeader.sh_entsize == 0 || nEnd > fileReader.BaseStream.Length)
            {
                throw new InvalidDataException("Section table lies outside the object file.");
            }
        }

        #endregion

        #region ExtractSymbolInfo

        /// <summary>
        /// Extracts the symbol information for the given symbol
        /// </summary>
        /// <param name="aMasterELFHdrList">A collection of information associated with ELF headers</param>
        /// <param name="oSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="bOnlyBasicInfo">To indicate only basic information should be read</param>
        /// <returns> the symbol information for the given symbol</returns>
        private ELFSymbol ExtractSymbolInfo(ArrayList aMasterELFHdrList, 
            ELFSymbolInfo oSymbolInfo, bool bOnlyBasicInfo)
        {
            ELFSymbol oELFSymbol = new ELFSymbol();
            ELFSymbol oELFSymbolRet = new ELFSymbol();

            // Header groups are tried in order and the first group that locates both offsets wins;
            // later groups are never searched. When none locates it, a fresh ELFSymbol is returned
            // and callers test its offsets against OFFSET_UNDEF.
            for (int i = 0; i < aMasterELFHdrList.Count; i++)
            {
                oELFSymbol = ExtractSymbolInfo((List<ELFHeader>)aMasterELFHdrList[i], oSymbolInfo, bOnlyBasicInfo);

                if ((oELFSymbol.si_startOffset != OFFSET_UNDEF)
                    && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
                {
                    if (!bOnlyBasicInfo)
                    { //Undef relocations across all objects                           
                        // Undefined relocations are resolved against all groups, not just the one
                        // that defined the symbol, because the referenced symbol may sit in
                        // another library.
                        oELFSymbol = MapUndefRelocations(aMasterELFHdrList, oELFSymbol);
                    }

                    oELFSymbolRet = oELFSymbol;
                    break;
                }
            }

            return oELFSymbolRet;
        }
        

        

        /// <summary>
        /// Extracts the symbol information for the given symbol
        /// This feature has the symbolic information about the relocations
        /// </summary>
        /// <param name="aELFHdrList">A collection of Archive file information associated with header <see cref="ELFHeader"/></param>
        /// <param name="oELFSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="bOnlyBasicInfo">Flag to specify only basic information reading</param>
        /// <returns> the symbol information for the given symbol <see cref="ELFSymbol"/></returns>
        private ELFSymbol ExtractSymbolInfo(List<ELFHeader> aELFHdrList, ELFSymbolInfo oELFSymbolInfo, bool bOnlyBasicInfo)
        {
            ELFSymbol oELFSymbolRet = new ELFSymbol(); ;

            int nSectionID = 0;
            //list of headers are grouped by archives
            for (int i = 0; i < aELFHdrList.Count; i++)
            {
                //use archive and object info only if archive exists and object is specified
                if ((aELFHdrList[i].e_archeader != null) &&
                    ((oELFSymbolInfo.ob_symbol.st_shndx == SHN_UNDEF)
                    || ((oELFSymbolInfo.ob_archive == aELFHdrList[i].e_archfile)
                    && (oELFSymbolInfo.ob_objectfile == aELFHdrList[i].e_archeader.ar_name))))
                {
                    nSectionID = GetSectionID(aELFHdrList[i], oELFSymbolInfo);
                }
                else
                {
                    continue;
                }

                // GetSectionID returns SHN_UNDEF when the member has no matching defined symbol;
                // the first member that yields both offsets wins.
                if (nSectionID != SHN_UNDEF)
                {
                    var oElfSymbol = ExtractSymbolInfo(aELFHdrList[i], oELFSymbolInfo, bOnlyBasicInfo, nSectionID);
                    if (oElfSymbol.si_startOffset != OFFSET_UNDEF && oElfSymbol.si_endOffset != OFFSET_UNDEF)
                    {
                        oELFSymbolRet = oElfSymbol;
                        break;      
                    }
                }
            }

            return oELFSymbolRet;
        }

        #endregion
        #region ExtractSymbolInfo

        /// <summary>
        /// Extracts the symbol information for the given symbol
        /// </summary>
        /// <param name="oELFHeader">The ELF objects(file) header<see cref="ELFHeader"/></param>
        /// <param name="oELFSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="bOnlyBasicInfo">To indicate only basic information should be read</param>
        /// <param name="sectionID"></param>
        /// <returns> the symbol information for the given symbol <see cref="ELFSymbol"/></returns>
        private ELFSymbol ExtractSymbolInfo(ELFHeader oELFHeader, ELFSymbolInfo oELFSymbolInfo, bool bOnlyBasicInfo, int sectionID)
        {
            ELFSymbol oELFSymbolRet = new ELFSymbol();
            // Basic mode stops after the offsets. Full mode also gathers the relocations that fall
            // inside the symbol's range and sorts them into the si_* lists through MapRelocations,
            // leaving unresolved ones in si_undefRelInfo for MapUndefRelocations.
            if (sectionID != SHN_UNDEF)
            {
                ELFSymbol oELFSymbol = FindBasicSymbolInfo(oELFHeader, oELFSymbolInfo, sectionID);
                if ((oELFSymbol.si_startOffset != OFFSET_UNDEF)
                    && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
                {
                    if (bOnlyBasicInfo)
                    {
                        oELFSymbolRet = oELFSymbol;
                    }
                    else
                    {
                        oELFSymbol = ReadRelocations(oELFHeader, oELFSymbol, sectionID);
                        oELFSymbolRet = MapRelocations(oELFSymbol);
                    }
                }
            }

            return oELFSymbolRet;
        }

        #endregion
        #region ExtractElement

        /// <summary>
        /// Extracts the specific element from the given archive file
        /// </summary>
        /// <param name="aArcFileList">Collection of library(.a) files</param>
        /// <param name="oSymObject">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="aMasterHeaderList">A collection of Archive file information associated with header <see cref="ELFHeader"/></param>
        /// <returns>The symbol associated with the given element</returns>
        private ELFSymbol ExtractElement(List<string> aArcFileList, ELFSymbolInfo oSymObject, 
                         ArrayList aMasterHeaderList)
        {
            ELFSymbol oELFSymbol=new ELFSymbol(); ;


            // aMasterHeaderList[i] must hold the headers parsed from aArcFileList[i];
            // GetELFHeaders(List) keeps that pairing by adding a list for every file.
            for (int i = 0; i < aArcFileList.Count; i++)
            {
                BinaryReader oReader =
                        new BinaryReader(
                            new FileStream(aArcFileList[i], FileMode.OpenOrCreate, FileAccess.Read));
                if (oReader.BaseStream.Length == 0)
                {
                    oReader.Close();
                    continue;
                }

                List<ELFHeader> aHeaderList = (List<ELFHeader>)aMasterHeaderList[i];
                oELFSymbol = ExtractElement(aHeaderList, oSymObject, oReader);
                // Stops at the first file whose extraction produced bytes, after resolving its
                // undefined relocations against all files. If none does, the result from the last
                // file tried is returned, with data null.
                if (oELFSymbol.data != null)
                {//Undef relocations across all objects
                    oELFSymbol = MapUndefRelocations(aMasterHeaderList, oELFSymbol);  
                    oReader.Close();
                    break;                      
                }
                
                oReader.Close();
            }

            return oELFSymbol;
        }

        #endregion

        #region ExtractElement

        /// <summary>
        /// Extracts the specific element from the given archive file
        /// </summary>
        /// <param name="aELFHeaderList">Collection of elf header information corresponding to the individual elements in archive file.
        /// This is used for performance improvement</param>
        /// <param name="oSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="fileReader">The stream pointer to the ELF file </param>
        /// <returns>The symbol associated with the given element</returns>
        private ELFSymbol ExtractElement(List<ELFHeader> aELFHeaderList, 
            ELFSymbolInfo oSymbolInfo, BinaryReader fileReader)
        { 
            ELFSymbol oELFSymbol;
            int nSectionID = SHN_UNDEF;

            oELFSymbol = new ELFSymbol();

            for (int i = 0; i < aELFHeaderList.Count; i++)
            {
                // A header is skipped when it is a plain object stamped with a file name, or when
                // the request names a defined symbol that belongs to another archive or member.
                // Headers taken straight from a reader carry no e_archfile, so ExtractFunction and
                // ExtractInt32Buffer can use plain object files here.
                if (((aELFHeaderList[i].e_archeader == null) 
                    && (aELFHeaderList[i].e_archfile != null))
                    || ((oSymbolInfo.ob_symbol.st_shndx != SHN_UNDEF)
                    && ((oSymbolInfo.ob_archive != aELFHeaderList[i].e_archfile)
                    || (oSymbolInfo.ob_objectfile != aELFHeaderList[i].e_archeader.ar_name))))
                {
                    continue;
                }

                //relative symbol look for the object file in the same archive
                nSectionID = GetSectionID(aELFHeaderList[i], oSymbolInfo);
                if (nSectionID == SHN_UNDEF)
                {
                    continue;
                }

                // ExtractSection reads the section bytes and applies its local relocations; a
                // section without a name yields null data and this header is passed over.
                ELFSectionHeader oELFSectionHeader = 
                                ExtractSection(aELFHeaderList[i], fileReader, nSectionID);

                //This section contains the symbol we are looking for
                if (oELFSectionHeader.sh_data != null)
                {
                    oELFSymbol =
                        ExtractSymbolInfo(aELFHeaderList[i], oSymbolInfo, false, nSectionID);

                    if ((oELFSymbol.si_startOffset != OFFSET_UNDEF)
                        && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
                    {
                        // Only the words between the start and end offsets are copied out, so data
                        // holds just this symbol and not the rest of its section.
                        oELFSymbol.data = GetSymbolData(oELFSymbol, oELFSectionHeader);
                        break;
                    }
                }
            }

            return oELFSymbol;
        }

        #endregion

        #region GetSymbolData

        /// <summary>
        /// Gets the exact symbol from the section header buffer. So it gives only the part of the buffer 
        /// which represents the symbol.
        /// </summary>
        /// <param name="oELFSymbol">Represents the odt information for an element</param>
        /// <param name="oELFSectionHeader">Information about section header</param>
        /// <returns>The symbol data</returns>
        private byte[] GetSymbolData(ELFSymbol oELFSymbol, ELFSectionHeader oELFSectionHeader)
        {
            // Word offsets become byte offsets by multiplying by the integer value of sh_datatype;
            // if that value were 6, offsets 10 to 14 would copy bytes 60 to 83, 24 bytes in all.
            int nLength = (oELFSymbol.si_endOffset - oELFSymbol.si_startOffset) * 
                                    (int)oELFSectionHeader.sh_datatype;

            int nStartIndex = oELFSymbol.si_startOffset * (int)oELFSectionHeader.sh_datatype;
            byte[] aBuffer = new byte[nLength];
            for (int j = 0; j < nLength; j++)
            {
                aBuffer[j] = oELFSectionHeader.sh_data[nStartIndex + j];
            }

            return aBuffer;
        }
            
        #endregion

        #region FindBasicSymbolInfo

        /// <summary>
        /// Sets up the basic information of a symbol
        /// This includes the start and end offsets
        /// </summary>
        /// <param name="oObjFileHeader">The ELF objects(file) header<see cref="ELFHeader"/></param>
        /// <param name="oELFSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="nSecNum"></param>
        /// <returns>The symbol information for the given symbol data</returns>
        private ELFSymbol FindBasicSymbolInfo(ELFHeader oObjFileHeader, 
            ELFSymbolInfo oELFSymbolInfo, int nSecNum)
        {
            ELFSymbol oELFSymbol = new ELFSymbol();
            ELFSectionHeader oELFSecHeader = oObjFileHeader.e_secthdr[nSecNum];

            // The condition reduces to: the request is a function and its ob_swc differs from the
            // section's sh_swc. Such a request returns an unlocated symbol, which keeps short-word
            // and normal-word copies of a function apart.
            if (((oELFSymbolInfo.ob_symbol.st_type != SymbolType.Function)
                    || (oELFSymbolInfo.ob_swc != oELFSecHeader.sh_swc))
                    && (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Function))
            {
                return oELFSymbol;
            }

            // Every symbol is scanned with no early exit, so the last entry with the requested
            // name sets the start. Its size, when non-zero, sets the end, and a marker symbol
            // named after the function with _SWC or _SWCEnd, with or without a leading $, sets the
            // end to its own value; whichever is seen last in table order decides.
            for (int i = 0; i < oObjFileHeader.e_symtab.Length; i++)
            {
                if (oObjFileHeader.e_symtab[i].st_symbol == oELFSymbolInfo.ob_symbolstr)
                {
                    oELFSymbol.si_symbolTabEntry = oObjFileHeader.e_symtab[i];
                    oELFSymbol.si_symbol = oObjFileHeader.e_symtab[i].st_symbol;
                    oELFSymbol.si_startOffset = (int)oObjFileHeader.e_symtab[i].st_value;

                    if (oObjFileHeader.e_symtab[i].st_size != 0)
                    {
                        oELFSymbol.si_endOffset =
                            oELFSymbol.si_startOffset + (int)oObjFileHeader.e_symtab[i].st_size;
                    }
                }

                //If Function symbol is returned end offset is size written for the function
                if (oObjFileHeader.e_symtab[i].st_symbol == "$" + oELFSymbolInfo.ob_symbolstr +"_SWC" ||
                    oObjFileHeader.e_symtab[i].st_symbol == oELFSymbolInfo.ob_symbolstr +"_SWC" ||
                    oObjFileHeader.e_symtab[i].st_symbol == "$" + oELFSymbolInfo.ob_symbolstr + "_SWCEnd"
                    //for some symbol the following pattern alone is available. 
                    || (oObjFileHeader.e_symtab[i].st_symbol == oELFSymbolInfo.ob_symbolstr + "_SWCEnd")
                    )
                {
                    oELFSymbol.si_endOffset = (int)oObjFileHeader.e_symtab[i].st_value;
                }
            }

            // A function with no size and no marker runs to the end of its section: the section
            // size divided by the word size chosen by ob_swc, so a 600-byte normal-word section
            // gives an end offset of 100.
            if ((oELFSymbol.si_symbolTabEntry.st_type == SymbolType.Function) &&
                (oELFSymbol.si_startOffset != OFFSET_UNDEF) && (oELFSymbol.si_endOffset == OFFSET_UNDEF))
            {
                uint nMaxOffset = (uint)(oELFSymbolInfo.ob_swc ? (int)(oELFSecHeader.sh_size / SIZE_ELEMENT_SWC)
                         : (int)(oELFSecHeader.sh_size / SIZE_ELEMENT_NWC));

                oELFSymbol.si_endOffset = (int)Math.Max(nMaxOffset, oELFSymbol.si_endOffset);
            }

            // fileHeaderInfo and sectionHeader are set only when both offsets were found;
            // ExtractElement, ExtractGlobalTable and GetDependandList read them afterwards.
            if ((oELFSymbol.si_startOffset != OFFSET_UNDEF) && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
            {
                oELFSymbol.fileHeaderInfo = oObjFileHeader;
                oELFSymbol.sectionHeader = oELFSecHeader;
            }

            return oELFSymbol;
        }

        #endregion

        #region ReadRelocations

        /// <summary>
        /// Sets up the symbol information for data member of a symbol
        /// </summary>
        /// <param name="oELFFileHeader">The ELF objects(file) header<see cref="ELFHeader"/></param>
        /// <param name="oELFSymbol">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="nSectionID">Section ID</param>
        /// <returns>The symbol information for the given symbol data</returns>
        private ELFSymbol ReadRelocations(ELFHeader oELFFileHeader, ELFSymbol oELFSymbol, int nSectionID)
        {
            ELFSectionHeader oELFSectionHeader = oELFFileHeader.e_secthdr[nSectionID];

            // Only relocations whose rl_offset falls in [start, end) belong to the symbol; with
            // start 100 and end 160, word offsets 100 to 159 are taken.
            if ((oELFSymbol.si_startOffset >= 0) && (oELFSymbol.si_endOffset > 0))
            {
                if (oELFSectionHeader.sh_relhdr != null)
                {
                    if (oELFFileHeader.e_symtab != null)
                    {
                        for (int i = 0; i < oELFSectionHeader.sh_relhdr.Length; i++)
                        {
                            if ((oELFSectionHeader.sh_relhdr[i].rl_offset >=
                                 oELFSymbol.si_startOffset)
                                &&
                                (oELFSectionHeader.sh_relhdr[i].rl_offset <
                                 oELFSymbol.si_endOffset))
                            {
                                // Types outside this list are ignored. For each kept entry, the
                                // first symbol table entry with the relocation's symbol name
                                // supplies the type, binding and section that MapRelocations later
                                // sorts on.
                                switch (oELFSectionHeader.sh_relhdr[i].rl_type)
                                {
                                    case RelocationType.TypeB:
                                    case RelocationType.TypeC:
                                    case RelocationType.TypeD:
                                    case RelocationType.TypeE:
                                    case RelocationType.TypeF:
                                    case RelocationType.TypeE0:
                                    case RelocationType.TypeE1:
                                    case RelocationType.TypeE2:
                                    case RelocationType.TypeE3:
                                    case RelocationType.TypeE4:
                                    case RelocationType.TypeE5:
                                    case RelocationType.TypeE6:
                                    case RelocationType.TypeE7:
                                    case RelocationType.TypeE8:
                                    case RelocationType.TypeE9:
                                    case RelocationType.TypeEA:
                                    case RelocationType.TypeEB:
                                        for (int j = 0;
                                             j < oELFFileHeader.e_symtab.Length;
                                             j++)
                                        {
                                            if (oELFFileHeader.e_symtab[j].st_symbol ==
                                                oELFSectionHeader.sh_relhdr[i].rl_symbol)
                                            {
                                                ELFSymbolInfo oELFSymbolInfo =
                                                    new ELFSymbolInfo();

                                                oELFSymbolInfo.ob_symbolstr =
                                                    oELFSectionHeader.sh_relhdr[i].rl_symbol;
                                                oELFSymbolInfo.ob_relocate =
                                                    oELFSectionHeader.sh_relhdr[i];
                                                oELFSymbolInfo.ob_symbol =
                                                    oELFFileHeader.e_symtab[j];
                                                // The owning archive, member and sh_swc flag are
                                                // recorded so ExtractSymbolInfo, GetOffset and
                                                // UpdateRelObjectList can later tie a local symbol
                                                // back to this object.
                                                oELFSymbolInfo.ob_objectfile =
                                                    (oELFFileHeader.e_archeader != null)
                                                        ? oELFFileHeader.e_archeader.ar_name
                                                        : null;
                                                oELFSymbolInfo.ob_archive =
                                                    oELFFileHeader.e_archfile;
                                                oELFSymbolInfo.ob_swc = oELFSectionHeader.sh_swc;

                                                oELFSymbol.si_fullRelInfo.Add(oELFSymbolInfo);

                                                break;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            return oELFSymbol;
        }

        #endregion

        #region MapRelocations

        /// <summary>
        /// Maps the relocations based on the type (function or data)
        /// </summary>
        /// <param name="oELFSymbol"></param>
        /// <returns></returns>
        private ELFSymbol MapRelocations(ELFSymbol oELFSymbol)
        {
            // Each relocation goes into one or more si_* lists, which decide later how it is
            // patched and reported: calls in si_funcRelInfo, jumps inside the symbol in
            // si_localRelInfo, tables in si_tabRelInfo, .ctors objects in si_gblStRelInfo,
            // constants in si_constRelInfo, data-section references in si_dataSecCodeRel and
            // si_dataSecDataRel, and unresolved ones in si_undefRelInfo.
            foreach (ELFSymbolInfo oELFSymbolInfo in oELFSymbol.si_fullRelInfo)
            {
                switch (oELFSymbolInfo.ob_relocate.rl_type)
                {
                    case RelocationType.TypeB:
                        // A target of type 0 is handled as a function. It counts as an outside
                        // call when undefined, global, in another section, or outside [start, end)
                        // of the current symbol; only a local target in the same range goes to
                        // si_localRelInfo. With the symbol at 100 to 160, a local target at 120 is
                        // local and one at 200 is an outside call.
                        if ((oELFSymbolInfo.ob_symbol.st_type == SymbolType.Function)
                             || oELFSymbolInfo.ob_symbol.st_type == 0)
                        {//Type is undefined possibly from another library
                            // ob_symbol is the same entry object held in e_symtab, so this
                            // assignment changes the parsed symbol table itself, and later
                            // type-matched searches over these headers, such as GetSectionID, see
                            // the symbol as a function.
                            oELFSymbolInfo.ob_symbol.st_type = SymbolType.Function;
                            if (oELFSymbolInfo.ob_symbol.st_shndx == SHN_UNDEF)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oELFSymbolInfo.ob_symbol.st_bind == SymbolBind.Global)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oELFSymbol.si_symbolTabEntry.st_shndx
                                     != oELFSymbolInfo.ob_symbol.st_shndx)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if ((oELFSymbol.si_startOffset >
                                      oELFSymbolInfo.ob_symbol.st_value) ||
                                     (oELFSymbol.si_endOffset <=
                                      oELFSymbolInfo.ob_symbol.st_value))
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else
                            {               //by elimination.. if info not in funcRel, add that to 
                                oELFSymbol.si_localRelInfo.Add(oELFSymbolInfo);
                            }
                            oELFSymbolInfo.ob_symbol.st_type = SymbolType.Function;
                        }
                        break;
                    // For TypeC and TypeE0, undefined targets wait in si_undefRelInfo for
                    // MapUndefRelocations; objects in a section whose name starts with .ctors are
                    // buffers and other objects are tables, while functions follow the TypeB rules
                    // without the undefined case.
                    case RelocationType.TypeC:
                    case RelocationType.TypeE0:
                        if (oELFSymbolInfo.ob_relocate.rl_symbol != ".word")
                        {//.word type is ignore for relocations as this is used by lib st only for initialization
                            //(Refer inittbl.o lib file)
                            if (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Undef)
                            {
                                oELFSymbol.si_undefRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Object)
                            {
                                if (oELFSymbolInfo.ob_symbol.st_section.StartsWith(".ctors"))
                                {
                                    oELFSymbol.si_gblStRelInfo.Add(oELFSymbolInfo);
                                }
                                else
                                {
                                    oELFSymbol.si_tabRelInfo.Add(oELFSymbolInfo);
                                }
                            }
                            else if (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Function)
                            {
                                if (oELFSymbolInfo.ob_symbol.st_bind == SymbolBind.Global)
                                {
                                    oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                                }
                                else if (oELFSymbol.si_symbolTabEntry.st_shndx
                                         != oELFSymbolInfo.ob_symbol.st_shndx)
                                {
                                    oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                                }
                                else if ((oELFSymbol.si_startOffset >
                                          oELFSymbolInfo.ob_symbol.st_value) ||
                                         (oELFSymbol.si_endOffset <=
                                          oELFSymbolInfo.ob_symbol.st_value))
                                {
                                    oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                                }
                                else
                                {
                                    //by elimination.. if info not in funcRel, add that to 
                                     oELFSymbol.si_localRelInfo.Add(oELFSymbolInfo);
                                }
                            }
                        }
                        break;
                    case RelocationType.TypeD:
                        // TypeD comes from a data section: function targets go to
                        // si_dataSecCodeRel, and every other target to both si_dataSecDataRel and
                        // si_tabRelInfo, so the referenced table is also pulled in as a
                        // dependency.
                        if (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Function)
                        {
                            oELFSymbol.si_dataSecCodeRel.Add(oELFSymbolInfo);
                        }
                        else if (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Object)
                        {
                            oELFSymbol.si_dataSecDataRel.Add(oELFSymbolInfo);
                            oELFSymbol.si_tabRelInfo.Add(oELFSymbolInfo);                            
                        }
                        else
                        {//by elimination, type has to be undefined
                            oELFSymbol.si_dataSecDataRel.Add(oELFSymbolInfo);
                            oELFSymbol.si_tabRelInfo.Add(oELFSymbolInfo);
                        }
                        break;
                    case RelocationType.TypeE:
                    case RelocationType.TypeF:
                        // Uses the TypeB tests, but a target that fails all of them, a local one
                        // inside the symbol, is added to no list here; RelocateLocalSymbols
                        // already patched TypeE and TypeF words when the section was read.
                        if (
                            oELFSymbolInfo.ob_symbol.st_type == SymbolType.Function
                            || (oELFSymbolInfo.ob_symbol.st_type == SymbolType.Undef)
                            //sometimes functoins can be Undef type and there is no way to differnatiate
                            //with NOTYPE type #PGTSC-14-17
                            )
                        {
                            if (oELFSymbolInfo.ob_symbol.st_shndx == SHN_UNDEF)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oELFSymbolInfo.ob_symbol.st_bind == SymbolBind.Global)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oELFSymbol.si_symbolTabEntry.st_shndx !=
                                oELFSymbolInfo.ob_symbol.st_shndx)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if ((oELFSymbol.si_startOffset >
                                oELFSymbolInfo.ob_symbol.st_value) ||
                                (oELFSymbol.si_endOffset <=
                                oELFSymbolInfo.ob_symbol.st_value))
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }

                            oELFSymbolInfo.ob_symbol.st_type = SymbolType.Function;
                        }
                        break;
                    case RelocationType.TypeE1:
                        // TypeE1 to TypeEB all land in si_constRelInfo in relocation order;
                        // GetRelInfo's ConstInCode case reads that list two entries at a time.
                        oELFSymbol.si_constRelInfo.Add(oELFSymbolInfo);
                        break;
                    case RelocationType.TypeE2:
                    case RelocationType.TypeE3:
                    case RelocationType.TypeE4:
                    case RelocationType.TypeE5:
                    case RelocationType.TypeE6:
                    case RelocationType.TypeE7:
                    case RelocationType.TypeE8:
                    case RelocationType.TypeE9:
                    case RelocationType.TypeEA:
                    case RelocationType.TypeEB:
                        oELFSymbol.si_constRelInfo.Add(oELFSymbolInfo);
                        break;
                }//Rel Type
            }// Full Relocation Info

            return oELFSymbol;
        }

        #endregion

        #region MapUndefRelocations

        /// <summary>
        /// Maps the undefined relocations of the given symbol. 
        /// This method refines undefined relocations into specific relocations
        /// </summary>
        /// <param name="aMasterFileHdrList">A collection ELF headers for all files</param>
        /// <param name="oELFSymbol">represents the information relavent to a symbol entry</param>
        /// <returns>The symbol entry for the undefined relocation</returns>
        private ELFSymbol MapUndefRelocations(ArrayList aMasterFileHdrList, ELFSymbol oELFSymbol)
        {
            if (oELFSymbol.si_undefRelInfo != null)
            {
                // For each undefined relocation, header groups are searched in the order given and
                // the first defined match settles it: its type is copied into the relocation's
                // symbol, functions join si_funcRelInfo, and objects join si_gblStRelInfo or
                // si_tabRelInfo by the .ctors test. Entries also stay in si_undefRelInfo, and one
                // with no match anywhere joins no other list.
                for (int i = 0; i < oELFSymbol.si_undefRelInfo.Count; i++)
                {
                    ELFSymbolInfo oELFSymbolInfo = (ELFSymbolInfo)oELFSymbol.si_undefRelInfo[i];

                    //get the entire list of headers for other objects in the order they are sent 
                    //to linker
                    for (int j = 0; j < aMasterFileHdrList.Count; j++)
                    {
                        List<ELFHeader> aELFHeaderList = (List<ELFHeader>)aMasterFileHdrList[j];

                        //get the symbol name with undefined references
                        ELFSymbolTableEntry oSymbol = ExtractSymbolTabEntry(aELFHeaderList, oELFSymbolInfo);

                        if (oSymbol != null)
                        {
                            //Update relocation type
                            oELFSymbolInfo.ob_symbol.st_type = oSymbol.st_type;

                            if (oSymbol.st_type == SymbolType.Function)
                            {
                                oELFSymbol.si_funcRelInfo.Add(oELFSymbolInfo);
                            }
                            else if (oSymbol.st_type == SymbolType.Object)
                            {
                                if (oSymbol.st_section.StartsWith(".ctors"))
                                {
                                    oELFSymbol.si_gblStRelInfo.Add(oELFSymbolInfo);
                                }
                                else
                                {
                                    oELFSymbol.si_tabRelInfo.Add(oELFSymbolInfo);
                                }
                            }

                            break;
                        }
                    }
                }
            }
            return oELFSymbol;
        }

        #endregion

        #region ExtractGlobalTable

        /// <summary>
        /// Extracts the Global table for the given library files
        /// </summary>
        /// <param name="aLibFiles">A collection of library files that contains the given symbols</param>
        /// <param name="aMasterELFHdrList">A collection of Archive file information associated with header <see cref="ELFHeader"/></param>
        /// <param name="aTableList">collection of elf symbols of the table. Each symbol containin the list of pointers """to be populated """</param>
        /// <param name="aFunctionList">collection of elf symbols of the functions that are pointed in below table. ""to be populated"""</param>
        /// <returns>Byte stream of data populated with actual function address calculated and filled in</returns>
        private int[] ExtractGlobalTable(List<string> aLibFiles,
                                            ArrayList aMasterELFHdrList, ArrayList aTableList, ArrayList aFunctionList)

        {
            int[] aGlobalTable = null;
            int nGlobalTabNameLen = 0;
            int nOldGlblTabLen = 0;


            // Each table in aTableList is extracted, patched and turned into 32-bit values, and
            // the results are appended in list order, so a table's first index in the returned
            // array equals the ob_offset PopulateOffsets gave it from the same order and lengths.
            foreach (ELFSymbolInfo oItem in aTableList)
            {
                int[] oBuffer = null;
                ELFSymbol oELFSymbol = ExtractElement(aLibFiles, oItem, aMasterELFHdrList);
                int nDataType = (int)oELFSymbol.sectionHeader.sh_datatype;

                if (oELFSymbol.data != null)
                {
                    if(oELFSymbol.si_dataSecCodeRel != null)
                    {
                    for (int i = 0; i < oELFSymbol.si_dataSecCodeRel.Count; i++)
                    {
                            // Relocation word offsets are made relative to the table's start, so
                            // rl_offset 52 in a table starting at 50 patches word 2.
                            ELFSymbolInfo symbInfo = (ELFSymbolInfo)oELFSymbol.si_dataSecCodeRel[i];

                        //replace the addresses in data section by math method
                        int offset = (int)symbInfo.ob_relocate.rl_offset - oELFSymbol.si_startOffset;
                        int nValue = (int)symbInfo.ob_relocate.rl_absOffset;

                            // The stored value is the label's offset inside its function
                            // (rl_absOffset) plus that function's ob_offset from aFunctionList;
                            // when several entries share the name the last one wins, and a
                            // function not in the list adds 0.
                            string strMasterFunc = symbInfo.ob_relocate.rl_mstrFunc;
                        int nFuncAdd = 0;
                        for (int j = 0; j < aFunctionList.Count; j++)
                        {
                            if (strMasterFunc == ((ELFSymbolInfo)aFunctionList[j]).ob_symbolstr)
                            {
                                    nFuncAdd = (int)((ELFSymbolInfo)aFunctionList[j]).ob_offset;
                            }
                        }

                        // val2Char puts the least significant byte first; the four bytes go into the
                        // first four bytes of the word most significant first, as
                        // RawByte2Int32Array reads them back.
                        byte[] newValue = val2Char((uint)(nValue+nFuncAdd));

                        oELFSymbol.data[offset * nDataType] = newValue[3];
                        oELFSymbol.data[offset * nDataType + 1] = newValue[2];
                        oELFSymbol.data[offset * nDataType + 2] = newValue[1];
                        oELFSymbol.data[offset * nDataType + 3] = newValue[0];
                    }
                    }

                    if (oELFSymbol.si_dataSecDataRel != null)
                    {
                        for (int i = 0; i < oELFSymbol.si_dataSecDataRel.Count; i++)
                        {
                            ELFSymbolInfo symbInfo = (ELFSymbolInfo)oELFSymbol.si_dataSecDataRel[i];

                            //replace the addresses in data section by math method
                            int offset = (int)symbInfo.ob_relocate.rl_offset - oELFSymbol.si_startOffset;
                            int nValue = 0;
                            // Data-to-data references take the ob_offset of the named table in
                            // aTableList, last match winning, or 0 when it is absent.
                            for (int j = 0; j < aTableList.Count; j++)
                            {
                                if (symbInfo.ob_symbolstr == ((ELFSymbolInfo)aTableList[j]).ob_symbolstr)
                                {
                                    nValue = (int)((ELFSymbolInfo)aTableList[j]).ob_offset;
                                }
                            }

                            byte[] newValue = val2Char((uint)nValue);

                            oELFSymbol.data[offset * nDataType] = newValue[3];
                            oELFSymbol.data[offset * nDataType + 1] = newValue[2];
                            oELFSymbol.data[offset * nDataType + 2] = newValue[1];
                            oELFSymbol.data[offset * nDataType + 3] = newValue[0];
                        }
                    }

                    oBuffer = RawByte2Int32Array(oELFSymbol.data, nDataType);
                }

                if (oBuffer != null)
                {
                    // The combined array is rebuilt for every table: a 3-word table followed by a
                    // 5-word one gives 3 and then 8 elements, with the second table's values at
                    // indexes 3 to 7.
                    nOldGlblTabLen += oBuffer.Length;
                    //Concat old global table with new one
                    int[] aNewGlobalTable = new int[nOldGlblTabLen];

                    if (aGlobalTable != null)
                    {
                        nGlobalTabNameLen = aGlobalTable.Length;
                    }

                    for (int i = 0; i < nGlobalTabNameLen; i++)
                    {
                        aNewGlobalTable[i] = aGlobalTable[i];
                    }
                    for (int i = nGlobalTabNameLen; i < aNewGlobalTable.Length; i++)
                    {
                        aNewGlobalTable[i] = oBuffer[i - nGlobalTabNameLen];
                    }
                    aGlobalTable = aNewGlobalTable;
                }
            }

            return aGlobalTable;
        }

        #endregion
        #region ExtractExtModuleCode

        /// <summary>
        /// Extracts the External module Code
        /// </summary>
        /// <param name="libfiles"> libfiles</param>
        /// <param name="tableAttr">table containing info and offset for dependent data structure arrays</param>
        /// <param name="moduleList">any pointer  dependency is done through moduleList </param>
        /// <param name="fullModules">Includes depenedency modules too different from modulelist</param>
        /// <param name="bufferAttr"></param>
        /// <param name="hdrListArray"></param>
        /// <returns></returns>
        private byte[] ExtractExtModuleCode(List<string> libfiles, ArrayList tableAttr,
            ArrayList moduleList, ArrayList fullModules, ArrayList bufferAttr, ArrayList hdrListArray)
        {
            byte[] extModuleCode = null;
            int nModCodeLen = 0;
            int nOldModLen = 0;

            // In FormExternalModuleCode's calls, tableAttr is the table list, moduleList one
            // block's functions, fullModules the functions of both blocks with block A first, and
            // bufferAttr the buffer list; hdrListArray holds one header list per library file.
            // Each module is extracted, patched with those offsets and appended.
            foreach (ELFSymbolInfo oItem in moduleList)
            {
                ELFSymbol oELFSymbol = ExtractElement(libfiles, oItem, hdrListArray);

                if (oELFSymbol.data != null)
                {
                    for (int i = 0; i < oELFSymbol.si_gblStRelInfo.Count; i++)
                    {
                        // Buffer references get the buffer's ob_offset from bufferAttr. Word
                        // offsets are taken relative to the module start and scaled by 2 or 6
                        // bytes, and the 32-bit value is written most significant byte first into
                        // bytes 2 to 5 of the word.
                        int value = GetOffset((ELFSymbolInfo)oELFSymbol.si_gblStRelInfo[i], bufferAttr);
                        int offset = ((int)((ELFSymbolInfo)oELFSymbol.si_gblStRelInfo[i]).ob_relocate.rl_offset -
                                     oELFSymbol.si_startOffset);
                        int iOffset = (bIsVISACode)?offset*SIZE_ELEMENT_SWC:offset * SIZE_ELEMENT_NWC;
                        
                        byte[] newValue = val2Char((uint)value);

                        oELFSymbol.data[iOffset + 2] = newValue[3];
                        oELFSymbol.data[iOffset + 3] = newValue[2];
                        oELFSymbol.data[iOffset + 4] = newValue[1];
                        oELFSymbol.data[iOffset + 5] = newValue[0];
                    }
                    //-- for external table tables in the data section...
                    for (int i = 0; i < oELFSymbol.si_tabRelInfo.Count; i++)
                    {
                        // Table references are patched the same way, with offsets taken from
                        // tableAttr.
                        int value = GetOffset((ELFSymbolInfo)oELFSymbol.si_tabRelInfo[i], tableAttr);
                        int offset = ((int)((ELFSymbolInfo)oELFSymbol.si_tabRelInfo[i]).ob_relocate.rl_offset -
                                     oELFSymbol.si_startOffset);

                        int iOffset = (bIsVISACode) ? offset * SIZE_ELEMENT_SWC : offset * SIZE_ELEMENT_NWC;
                        byte[] newValue = val2Char((uint)value);

                        oELFSymbol.data[iOffset + 2] = newValue[3];
                        oELFSymbol.data[iOffset + 3] = newValue[2];
                        oELFSymbol.data[iOffset + 4] = newValue[1];
                        oELFSymbol.data[iOffset + 5] = newValue[0];
                    }

                    for (int i = 0; i < oELFSymbol.si_funcRelInfo.Count; i++)
                    {
                        // Call targets are looked up across both blocks with GetOffset, which
                        // prefers a match in the same object.
                        int value = GetOffset((ELFSymbolInfo)oELFSymbol.si_funcRelInfo[i], fullModules);
                        byte[] newValue = val2Char((uint)value);

                        int offset = ((int)((ELFSymbolInfo)oELFSymbol.si_funcRelInfo[i]).ob_relocate.rl_offset -
                                     oELFSymbol.si_startOffset);
                        int iOffset = (bIsVISACode) ? offset * SIZE_ELEMENT_SWC : offset * SIZE_ELEMENT_NWC;

                        // The first three bytes of the word choose how the value is written: first
                        // byte 6 takes the low 24 bits in bytes 3 to 5; first byte 7 takes a
                        // relative value; 0x18 0x04 0x00 takes the low 24 bits like 6; 0x18 0x44
                        // 0x00 is left as read; any other word gets all 32 bits in bytes 2 to 5.
                        byte act = oELFSymbol.data[iOffset];
                        byte act1 = oELFSymbol.data[iOffset + 1];
                        byte act2 = oELFSymbol.data[iOffset + 2];

                        if (act == 6)
                        {
                            //Fill in Function Relocation
                            oELFSymbol.data[iOffset + 3] = newValue[2];
                            oELFSymbol.data[iOffset + 4] = newValue[1];
                            oELFSymbol.data[iOffset + 5] = newValue[0];
                        }
                        else if (act == 7)
                        {
                            // The value becomes relative to the instruction: target offset minus
                            // the word's offset in the module minus the module's own offset. A
                            // target at 500 called from word 10 of a module placed at 200 stores
                            // 290.
                            value -= offset;
                            offset = GetOffset(oItem, fullModules);
                            value -= offset;
                            newValue = val2Char((uint)value);
                            oELFSymbol.data[iOffset + 3] = newValue[2];
                            oELFSymbol.data[iOffset + 4] = newValue[1];
                            oELFSymbol.data[iOffset + 5] = newValue[0];
                        }
                        else if (act == 0x18 && act1 == 4 && act2 == 0)
                        {
                            oELFSymbol.data[iOffset + 3] = newValue[2];
                            oELFSymbol.data[iOffset + 4] = newValue[1];
                            oELFSymbol.data[iOffset + 5] = newValue[0];
                        }
                        else if (act == 0x18 && act1 == 0x44 && act2 == 0)
                        {
                            continue;
                        }
                        else
                        {
                            oELFSymbol.data[iOffset + 2] = newValue[3];
                            oELFSymbol.data[iOffset + 3] = newValue[2];
                            oELFSymbol.data[iOffset + 4] = newValue[1];
                            oELFSymbol.data[iOffset + 5] = newValue[0];
                        }
                    }

                    for (int i = 0; i < oELFSymbol.si_localRelInfo.Count; i++)
                    {
                        //local relocations in the module.
                        int offset = (int)((ELFSymbolInfo)oELFSymbol.si_localRelInfo[i]).ob_relocate.rl_value - oELFSymbol.si_startOffset;
                        // Local jumps are rebased on the module's own placement: the target's
                        // offset within the module plus the module's ob_offset. With the module
                        // placed at 200 and starting at word 50, a jump at word 60 to word 70
                        // stores 220 at word 10.
                        int avail = (int)((ELFSymbolInfo)oELFSymbol.si_localRelInfo[i]).ob_relocate.rl_offset - oELFSymbol.si_startOffset;

                        int value = GetOffset(oItem, fullModules);
                        int value1 = offset + value;
                        byte[] newValue1 = val2Char((uint)value1);

                        int iOffset = (bIsVISACode) ? avail * SIZE_ELEMENT_SWC : avail * SIZE_ELEMENT_NWC;

                        oELFSymbol.data[iOffset + 2] = newValue1[3];
                        oELFSymbol.data[iOffset + 3] = newValue1[2];
                        oELFSymbol.data[iOffset + 4] = newValue1[1];
                        oELFSymbol.data[iOffset + 5] = newValue1[0];
                    }

                    byte[] aModuleData = oELFSymbol.data;

                    //Add New Library code to the old library
                    nOldModLen += oELFSymbol.data.Length;
                    // Appending rebuilds the whole output each time, so modules follow one another
                    // in moduleList order, the same order PopulateOffsets used to give them their
                    // offsets.
                    byte[] aNewModule = new byte[nOldModLen];

                    if (extModuleCode != null)
                    {
                        nModCodeLen = extModuleCode.Length;
                    }

                    for (int i = 0; i < nModCodeLen; i++)
                    {
                        aNewModule[i] = extModuleCode[i];
                    }
                    for (int i = nModCodeLen; i < aNewModule.Length; i++)
                    {
                        aNewModule[i] = aModuleData[i - nModCodeLen];
                    }
                    extModuleCode = aNewModule;
                }
            }

            return extModuleCode;
        }

        #endregion

        #region ExtractFunction

        /// <summary>
        /// Extracts the Function 
        /// </summary>
        /// <param name="aFileName">The library file</param>
        /// <param name="sFunction">The name of the function to extract</param>
        /// <param name="aModuleList">List of modules</param>
        /// <param name="aModuleOffsets">Offset of the module within the code</param>
        /// <param name="aExtModCallList">List of extenal modules</param>
        /// <param name="nCodeMemBaseAddr">The location of the binary code in memory</param>
        /// <returns>The symbol for the specific function in the library file</returns>
        public ELFSymbol ExtractFunction(string aFileName, string sFunction,
            ArrayList aModuleList, ArrayList aModuleOffsets, ArrayList aExtModCallList,
            int nCodeMemBaseAddr)
        {
            ELFSymbol oELFSymbol = new ELFSymbol();

            BinaryReader oReader = new BinaryReader(
                                    new FileStream(aFileName, FileMode.OpenOrCreate, FileAccess.Read));

            // The word size is decided first, from the section that holds the function, because
            // ExtractElement, LinkFunction and LinkAddress all convert word offsets with
            // bIsVISACode.
            bIsVISACode = IsSWC(aFileName, sFunction);
            ELFSymbolInfo oELFSymbolInfo = new ELFSymbolInfo(sFunction, SymbolBind.Global, SymbolType.Function);
            oELFSymbolInfo.ob_swc = bIsVISACode;

            if (oReader.BaseStream.Length != 0)
            {
                List<ELFHeader> aELFHeaderList = GetELFHeaders(oReader);

                oELFSymbol = ExtractElement(aELFHeaderList, oELFSymbolInfo, oReader);

                // Relocations are read only from the section that defines the function, in the
                // object header that holds it; a section without relocations links nothing.
                int nSectionID = GetSectionID(oELFSymbol.fileHeaderInfo, oELFSymbolInfo);
                ELFRelocationEntry[] oRelocEntry = oELFSymbol.fileHeaderInfo.e_secthdr[nSectionID].sh_relhdr;

                for (int i = 0; oRelocEntry != null && i < oRelocEntry.Length; i++)
                { //The modules called by this library have to be linked here
                    // aModuleList and aModuleOffsets are parallel lists: the offset for a module
                    // name sits at the same index as the name.
                    if (aModuleList.Contains(oRelocEntry[i].rl_symbol))
                    {
                        int nOffset = (int)oRelocEntry[i].rl_offset;
                         
                            //offset to library in the dlb
                            int nModOffset = (int)aModuleOffsets[aModuleList.IndexOf(oRelocEntry[i].rl_symbol)];


                        // The stored value is the distance from the relocated word to the module:
                        // function length plus the module's offset minus the word's offset. With a
                        // 30-word function, a module at 8 and a call at word 12 this gives 26, and
                        // since 30 is not a multiple of 4, two more words are added, giving 28.
                        int nNewOffset = ((oELFSymbol.si_endOffset -
                                         oELFSymbol.si_startOffset) +
                                         nModOffset - nOffset);

                        if ((oELFSymbol.si_endOffset - oELFSymbol.si_startOffset) % 4 > 0)
                        {
                            //pad to a 32 bit instruction boundary
                            nNewOffset += 4 - ((oELFSymbol.si_endOffset - oELFSymbol.si_startOffset) % 4);
                        }

                        oELFSymbol.data = LinkFunction(oELFSymbol.data, nNewOffset, nOffset);
                    }

                    if (aExtModCallList.Contains(oRelocEntry[i].rl_symbol))
                    {
                        int nOffset = (int)oRelocEntry[i].rl_offset;
                        // The code memory address is the symbol value minus one plus the base
                        // address, so value 5 with base 4096 gives 4100.
                        int nCodeMemLoc = (int)(oRelocEntry[i].rl_value - 1 + nCodeMemBaseAddr);
                        
                        //The modules called by this library have to be linked here
                        oELFSymbol.data = LinkAddress(oELFSymbol.data, nCodeMemLoc, nOffset);
                    }
                }
            }

            oReader.Close();

            return oELFSymbol;
        }

        #endregion

        #region ExtractInt32

        /// <summary>
        /// Extracts the int value of the given variable/symbol
        /// </summary>
        /// <param name="sLibfile">The Library(.a) file</param>
        /// <param name="sVariable">The symbol name for which the information has to be extracted</param>
        /// <returns>The specific element of varibale type int</returns>
        public int ExtractInt32(string sLibfile, string sVariable)
        {
            // Returns the object's first 32-bit value; an object that is not found also gives 0.
            int ret = 0;
            int[] pBuffer = ExtractInt32Buffer(sLibfile, sVariable);
            if (pBuffer != null)
            {
                ret = pBuffer[0];
            }

            return ret;
        }

        #endregion

        #region ExtractInt32Buffer

        /// <summary>
        /// Extracts the data buffer of the given variable/symbol
        /// </summary>
        /// <param name="sLibfile">The Library(.a) file that contains the firmware and system buffer</param>
        /// <param name="sBuffer">The symbol name for which the information has to be extracted</param>
        /// <returns>The buffer information corresponding to the symbol</returns>
        public int[] ExtractInt32Buffer(string sLibfile, string sBuffer)
        {
            int[] oBuffer = null;

            BinaryReader oReader =
                        new BinaryReader(
                            new FileStream(sLibfile, FileMode.OpenOrCreate, FileAccess.Read));
            if (oReader.BaseStream.Length != 0)
            {
                // Looks for a global data object and converts its words to integers with the
                // section's word width. bIsVISACode is not set here, so local relocations applied
                // while the section is read use the word size left by the constructor or an
                // earlier call.
                ELFSymbolInfo oELFSymbolInfo = new ELFSymbolInfo(sBuffer, SymbolBind.Global, SymbolType.Object);

                List<ELFHeader> aELFHeaderList = GetELFHeaders(oReader);

                ELFSymbol oELFSymbol = ExtractElement(aELFHeaderList, oELFSymbolInfo, oReader);
                if (oELFSymbol.data != null)
                {
                    oBuffer = RawByte2Int32Array(oELFSymbol.data, (int)oELFSymbol.sectionHeader.sh_datatype);
                }
            }

            oReader.Close();

            return oBuffer;
        }

        #endregion
        #region GetRelInfo

        /// <summary>
        /// Gets the relocation information for the given array of symbols
        /// </summary>
        /// <param name="aMasterHdrList">A collection ELF headers for all files</param>
        /// <param name="aSymbolObject">A collection of odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="binaryDataA">Informaiton about full library of A. if just to list the relocs the first time 
        /// in list only contains the element required</param>
        /// <param name="binaryDataB">Informaiton about full library of B. if just to list the relocs the first time 
        /// in list only contains the element required</param>
        /// <param name="eRelType">The type of relocation to be linked</param>
        /// <param name="codesectionMappingList">Secondary switch code mapping enabled</param>

        /// <returns>A collection of relocations</returns>
        private ArrayList GetRelInfo(ArrayList aMasterHdrList, ArrayList aSymbolObject, 
                                     byte[] binaryDataA, byte[] binaryDataB, Relocation eRelType, 
                                     Hashtable codesectionMappingList)
        {
            //binary data is native
            ArrayList aRelInfoList = new ArrayList();

            // Builds one flat list with a fixed record shape per kind: CodeInCode, TableInCode,
            // CodeInData and DataInData add pairs (section word, origin), BufferInCode adds
            // triples ending with the buffer name, and ConstInCode adds quadruples ending with an
            // addend and a type. Readers must step through the list with the stride of the kind
            // requested.
            foreach (ELFSymbolInfo oItem in aSymbolObject)
            {
                // The symbol's ob_offset, set by PopulateOffsets, is its place in the assembled
                // code; each origin is that plus the relocation's word offset from the symbol
                // start, e.g. 200 + (60 - 50) = 210.
                int nLibOffset = (int)oItem.ob_offset;
                ELFSymbol oELFSymbol = ExtractSymbolInfo(aMasterHdrList, oItem, false);
                if ((oELFSymbol.si_startOffset != OFFSET_UNDEF) && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
                {
                    switch (eRelType)
                    {
                        case Relocation.CodeInCode:
                            for (int i = 0; i < oELFSymbol.si_funcRelInfo.Count; i++)
                            {
                                ELFSymbolInfo oFuncRelInfo = (ELFSymbolInfo)oELFSymbol.si_funcRelInfo[i];
                                ELFSymbol oRelSym = ExtractSymbolInfo(aMasterHdrList,
                                                                      oFuncRelInfo, true);
                                // Replaces the relocation's symbol with the one found by a basic
                                // search, so the destination section below comes from the defining
                                // object and not from the referring one.
                                oFuncRelInfo.ob_symbol = oRelSym.si_symbolTabEntry;
                                
                                //origin..
                                int nOrigin = (nLibOffset +
                                                   (int)oFuncRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                int nOriginSectionNum;
                                int nDestSectionNum;
                                // A section missing from codesectionMappingList gives null, the
                                // int cast then throws, and the catch falls back to 0; a null
                                // section name is handled the same way.
                                try
                                {
                                    //Section Number of the entry point (Origin)
                                    nOriginSectionNum = (int)codesectionMappingList[oItem.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0; // DEFAULT
                                }

                                try
                                {
                                    //destination section number (Destination)
                                    nDestSectionNum = (int)codesectionMappingList[oFuncRelInfo.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nDestSectionNum = 0; // DEFAULT
                                }
         
                                // Origin section 0 means the origin lies in block A, so
                                // binaryDataA is checked; any other section means block B. The two
                                // sections are packed as origin * 65536 + destination, so 2 and 1
                                // give 131073.
                                if (nOriginSectionNum == 0)
                                {
                                    // Only words that IsAbsoluteRelocation accepts are reported;
                                    // the relative forms are left out of the list.
                                    if (IsAbsoluteRelocation(binaryDataA, nOrigin))
                                    {
                                        nOriginSectionNum = (nOriginSectionNum * 65536) + nDestSectionNum;
                                        aRelInfoList.Add(nOriginSectionNum);
                                        aRelInfoList.Add(nOrigin);
                                    }
                                }
                                else
                                {
                                    if (IsAbsoluteRelocation(binaryDataB, nOrigin))
                                    {
                                        nOriginSectionNum = (nOriginSectionNum * 65536) + nDestSectionNum;
                                        aRelInfoList.Add(nOriginSectionNum);
                                        aRelInfoList.Add(nOrigin);
                                    }
                                }
                            }

                            for (int i = 0; i < oELFSymbol.si_localRelInfo.Count; i++)
                            {
                                ELFSymbolInfo oFuncRelInfo =
                                    (ELFSymbolInfo)oELFSymbol.si_localRelInfo[i];

                                ELFSymbol oRelSym =
                                            ExtractSymbolInfo(aMasterHdrList,
                                                                  oFuncRelInfo, true);

                                oFuncRelInfo.ob_symbol = oRelSym.si_symbolTabEntry;

                                //origin..
                                int nOrigin = (nLibOffset +
                                                   (int)oFuncRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                int nOriginSectionNum;
                                int nDestSectionNum;
                                try
                                {
                                    //Section Number of the entry point (Origin)
                                    nOriginSectionNum = (int)codesectionMappingList[oItem.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0; // DEFAULT
                                }

                                try
                                {
                                    //destination section number (Destination)
                                    nDestSectionNum = (int)codesectionMappingList[oFuncRelInfo.ob_symbol.st_section];
                                }
                                catch
                                {
                                    // For local jumps a missing destination section falls back to
                                    // the origin's, and every entry is reported without checking
                                    // the instruction word.
                                    nDestSectionNum = nOriginSectionNum; // DEFAULT
                                }

                                nOriginSectionNum = (nOriginSectionNum * 65536) + nDestSectionNum;
                                aRelInfoList.Add(nOriginSectionNum);
                                aRelInfoList.Add(nOrigin);
                            }
                            break;
                        case Relocation.TableInCode:
                            for (int i = 0; i < oELFSymbol.si_tabRelInfo.Count; i++)
                            {
                                ELFSymbolInfo oTabRelInfo =
                                                    (ELFSymbolInfo)oELFSymbol.si_tabRelInfo[i];
                                int nOrigin = (nLibOffset +
                                                   (int)oTabRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                int nOriginSectionNum;
                                try
                                {
                                    //Section Number of the entry point (Origin)
                                    nOriginSectionNum = (int)codesectionMappingList[oItem.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0; // DEFAULT
                                }
                                // Table entries carry the origin section in the upper 16 bits and
                                // 0 below.
                                nOriginSectionNum *= 65536;

                                aRelInfoList.Add(nOriginSectionNum);
                                aRelInfoList.Add(nOrigin);
                            }
                            break;
                        case Relocation.BufferInCode:
                            for (int i = 0; i < oELFSymbol.si_gblStRelInfo.Count; i++)
                            {
                                ELFSymbolInfo oGblVarRelInfo =
                                                           (ELFSymbolInfo)oELFSymbol.
                                                                       si_gblStRelInfo[i];
                                int nOrigin = (nLibOffset +
                                                             (int) oGblVarRelInfo.ob_relocate.
                                                                       rl_offset -
                                                             oELFSymbol.si_startOffset);
                                int nOriginSectionNum;
                                try
                                {
                                    nOriginSectionNum = (int)codesectionMappingList[oItem.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0;
                                }
                                nOriginSectionNum *= 65536;

                                aRelInfoList.Add(nOriginSectionNum);
                                aRelInfoList.Add(nOrigin);
                                aRelInfoList.Add(oGblVarRelInfo.ob_symbol.st_symbol);
                            }
                            break;
                        case Relocation.ConstInCode:
                            // Constant relocations are read in pairs: the first of each pair
                            // supplies the origin and the addend, the second only its relocation
                            // type, stored as a char.
                            for (int i = 0; i < oELFSymbol.si_constRelInfo.Count; i += 2)
                            {
                                ELFSymbolInfo oGblVarRelInfo =
                                                        (ELFSymbolInfo)oELFSymbol.si_constRelInfo[i];
                                ELFSymbolInfo oConstRelInfo =
                                                        (ELFSymbolInfo)oELFSymbol.si_constRelInfo[i + 1];
                                int nOrigin = (nLibOffset +
                                                   (int)oGblVarRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                int nOriginSectionNum;
                                try
                                {
                                    nOriginSectionNum =
                                        (int)codesectionMappingList[oItem.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0;
                                }
                                nOriginSectionNum *= 65536;

                                aRelInfoList.Add(nOriginSectionNum);
                                aRelInfoList.Add(nOrigin);
                                aRelInfoList.Add(oGblVarRelInfo.ob_relocate.rl_addend);
                                aRelInfoList.Add((char)oConstRelInfo.ob_relocate.rl_type);
                            }
                            break;
                        case Relocation.CodeInData:
                            for (int i = 0; i < oELFSymbol.si_dataSecCodeRel.Count; i++)
                            {
                                ELFSymbolInfo oFuncRelInfo =
                                    (ELFSymbolInfo)oELFSymbol.si_dataSecCodeRel[i];
                                ELFSymbol oRelSym =
                                    ExtractSymbolInfo(aMasterHdrList,
                                                      oFuncRelInfo, true);
                                int nOrigin = (nLibOffset +
                                                   (int)oFuncRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                int nOriginSectionNum;
                                // Code-in-data entries carry the target function's section number
                                // unshifted, not the origin section.
                                try
                                {
                                    //Section Number of the relocated symbol
                                    nOriginSectionNum = (int)codesectionMappingList[oFuncRelInfo.ob_symbol.st_section];
                                }
                                catch
                                {
                                    nOriginSectionNum = 0; // DEFAULT
                                }

                                aRelInfoList.Add(nOriginSectionNum);
                                aRelInfoList.Add(nOrigin);
                            }
                            break;
                        case Relocation.DataInData:
                            for (int i = 0; i < oELFSymbol.si_dataSecDataRel.Count; i++)
                            {
                                ELFSymbolInfo oGblVarRelInfo =
                                                           (ELFSymbolInfo)oELFSymbol.
                                                                       si_dataSecDataRel[i];
                                int nOrigin = (nLibOffset +
                                                   (int)oGblVarRelInfo.ob_relocate.rl_offset - 
                                                   oELFSymbol.si_startOffset);

                                // Data-in-data entries always report section 0.
                                aRelInfoList.Add(0);
                                aRelInfoList.Add(nOrigin);
                            }
                            break;
                    }
                }
            }

            return aRelInfoList;
        }

        #endregion

        #region IsSWC

        /// <summary>
        /// Finds whether the current function has code relocations 
        /// and mark this as SWC or NWC accordingly
        /// This will work only when there are no indirect function calls.
        /// </summary>
        /// <param name="sLibFile">Library file</param>
        /// <param name="sModuleName">Module Name whose dependents have to be searched</param>
        /// <returns>list of dependant data for a module</returns>
        public bool IsSWC(string sLibFile, string sModuleName)
        {
            // Scans the file's object headers in order and returns sh_swc of the section that
            // defines the named function in the first header that has one; returns false when none
            // does or the file is empty.
            bool IsSWC = false;
            ELFSymbolInfo oItem = new ELFSymbolInfo(sModuleName, SymbolBind.Global, SymbolType.Function);
            List<ELFHeader> aELFHdrList = GetELFHeaders(sLibFile);
            if (aELFHdrList != null)
            {
                for (int j = 0; j < aELFHdrList.Count; j++)
                {
                    int nSectionID = GetSectionID(aELFHdrList[j], oItem);
                    if (nSectionID != SHN_UNDEF)
                    {
                        ELFSectionHeader hdr = aELFHdrList[j].e_secthdr[nSectionID];
                        IsSWC = hdr.sh_swc;
                        break;
                    }
                }
            }
            return IsSWC;
        }

        #endregion

        private bool CheckCodeWordType(List<ELFHeader> aHeaderList, CodeWordType nWordLength)
        {
            bool bRet = false;
            // Short means sh_swc true. Reports whether any object in the list has a ProgramBits
            // section with the requested flag, skipping section 0.
            bool bIsSwc = (nWordLength == CodeWordType.Short);

            if (aHeaderList != null)
            {
                for (int j = 0; j < aHeaderList.Count; j++)
                {
                    for (int i = SHN_UNDEF + 1; i < aHeaderList[j].e_shnum; i++)
                    {
                        ELFSectionHeader hdr = aHeaderList[j].e_secthdr[i];
                        if (hdr.sh_type == SectionType.ProgramBits && hdr.sh_swc == bIsSwc)
                        {
                            bRet = true;
                            break;
                        }
                    }
                    if (bRet)
                    {
                        break;
                    }
                }
            }
            return bRet;
        }

        #region GetSectionNames

        /// <summary>
        /// This methos returns code and constance sections seperately
        /// </summary>
        /// <param name="aLibFiles"></param>
        /// <param name="sModuleName"></param>
        /// <returns></returns>
        public List<ArrayList> GetSectionNames(List<string> aLibFiles, List<string> sModuleName)
        {
            // Returns two lists of distinct, non-empty section names: [0] from the functions the
            // modules depend on and [1] from the tables they reference.
            List<ArrayList> mDependantsList = new List<ArrayList>();
            ArrayList codeArr = new ArrayList();
            ArrayList constArr = new ArrayList();
            if (sModuleName != null && aLibFiles != null)
            {
                if (sModuleName.Count > 0)
                {
                    List<ArrayList> retList = GetSectionNameList(aLibFiles, sModuleName);
                    if (retList != null)
                    {
                        ArrayList CodeList = retList[0];
                        if (CodeList != null)
                        {
                            for (int i = 0; i < CodeList.Count; i++)
                            {
                                if (!codeArr.Contains(((ELFSymbolInfo)CodeList[i]).ob_symbol.st_section) && ((ELFSymbolInfo)CodeList[i]).ob_symbol.st_section != string.Empty)
                                {
                                    codeArr.Add(((ELFSymbolInfo)CodeList[i]).ob_symbol.st_section);
                                }
                            }
                        }
                        ArrayList ConstList = retList[1];
                        if (ConstList != null)
                        {
                            for (int i = 0; i < ConstList.Count; i++)
                            {
                                if (!constArr.Contains(((ELFSymbolInfo)ConstList[i]).ob_symbol.st_section) && ((ELFSymbolInfo)ConstList[i]).ob_symbol.st_section != string.Empty)
                                {
                                    constArr.Add(((ELFSymbolInfo)ConstList[i]).ob_symbol.st_section);
                                }
                            }
                        }
                    }
                }
            }
            mDependantsList.Add(codeArr);
            mDependantsList.Add(constArr);
            return mDependantsList;
        }

        #endregion

        #region GetSectionNameList

        /// <summary>
        /// Finds all the dependencies of the module and returns them
        /// </summary>
        /// <param name="aLibFiles">Binary FileName</param>
        /// <param name="sModuleName">Module Name whose dependents have to be searched</param>
        /// <returns>list of dependant data for a module</returns>
        public List<ArrayList> GetSectionNameList(List<string> aLibFiles, List<string> sModuleName)
        {
            ArrayList aFileHeaderArr = GetELFHeaders(aLibFiles);
            // The word size is taken from the first library and the first module only and applied
            // to every request.
            bIsVISACode = IsSWC(aLibFiles[0], sModuleName[0]);

            ELFSymbolInfo[] oSymInfo = new ELFSymbolInfo[sModuleName.Count];
            int iCount = 0;
            foreach (string oItem in sModuleName)
            {
                oSymInfo[iCount] = new ELFSymbolInfo(oItem, SymbolBind.Global, SymbolType.Function);
                // Setting the section index to SHN_UNDEF lets ExtractSymbolInfo search every
                // archive member for the name instead of one named object.
                oSymInfo[iCount].ob_symbol.st_shndx = SHN_UNDEF;
                if (bIsVISACode)
                {
                    oSymInfo[iCount].ob_swc = true;
                }
                ++iCount;
            }

            // Without section mapping the result holds three lists, functions, tables and buffers,
            // each with ob_offset filled in.
            return GetDependandList(aFileHeaderArr, oSymInfo, null, false, false);
        }

        #endregion
        #region FormExternalModuleCode

        /// <summary>
        /// Forms the External Module(s) code given the parent and child modules
        /// NOTE:Owner of ExtModuleInfo and its member byte[] is the calling function
        /// This class does not delete data
        /// </summary>
        /// <param name="aLibFiles">Library archieve files i.e. .a files</param>
        /// <param name="sModuleName">The external module name(s)</param>
        /// <param name="codesectionMappingList">The code section mapping of the modules</param>
        /// <returns>The information of specific External modules with internal code being populated</returns>
        public ExtModuleInfo FormExternalModuleCode(List<string> aLibFiles, List<string> sModuleName,
                                              Hashtable codesectionMappingList)
        {
            ExtModuleInfo oExtModInfo = new ExtModuleInfo();

            if (sModuleName != null && aLibFiles != null)
            {
                if (sModuleName.Count > 0)
                {
                    ArrayList aFileHeaderArr;
                    aFileHeaderArr = GetELFHeaders(aLibFiles);
                    // bIsVISACode is set before any extraction so every later byte-offset
                    // calculation and the padding in RearrangeData use the word size of the first
                    // module's section.
                    bIsVISACode = IsSWC(aLibFiles[0], sModuleName[0]);
                    oExtModInfo.isSWC = bIsVISACode;

                    ELFSymbolInfo[] oSymInfo = new ELFSymbolInfo[sModuleName.Count];
                    int iCount = 0;
                    foreach (string oItem in sModuleName)
                    {
                        oSymInfo[iCount] = new ELFSymbolInfo(oItem, SymbolBind.Global, SymbolType.Function);
                        oSymInfo[iCount].ob_symbol.st_shndx = SHN_UNDEF;
                        if (bIsVISACode)
                        {
                            oSymInfo[iCount].ob_swc = true;
                        }
                        ++iCount;
                    }

                    // With section mapping the result holds five lists: [0] all functions, [1]
                    // tables, [2] buffers (.ctors objects), [3] functions for block A and [4]
                    // functions for block B. GetDependandList also writes 0 into
                    // codesectionMappingList for the requested modules' sections, and its last
                    // offset passes leave each function's ob_offset relative to its own block.
                    // It returns null when a dependency cannot be located; the result then
                    // carries no code.
                    List<ArrayList> mDependantsList = GetDependandList(aFileHeaderArr, oSymInfo, codesectionMappingList, true, true);
                    if (mDependantsList == null)
                    {
                        return oExtModInfo;
                    }
                    ArrayList mParentsList = mDependantsList[0];
                    ArrayList aBlockAFunctions = mDependantsList[3];
                    ArrayList aBlockBFunctions = mDependantsList[4];

                    // sModuleName[0] is looked for to learn which block holds the process code,
                    // and sModuleName[1] for the block and offset of the init code; the block B
                    // loop runs second, so a name found in both lists ends up with block 1.
                    for (int i = 0; i < aBlockAFunctions.Count; ++i)
                    {
                        if (((ELFSymbolInfo)aBlockAFunctions[i]).ob_symbolstr == sModuleName[0])
                        {
                            oExtModInfo.nProcessCodeBlock = 0;
                        }
                        if (((ELFSymbolInfo)aBlockAFunctions[i]).ob_symbolstr == sModuleName[1])
                        {
                            oExtModInfo.nInitCodeOffset = ((ELFSymbolInfo)aBlockAFunctions[i]).ob_offset;
                            oExtModInfo.nInitCodeBlock = 0;
                        }
                    }
                    for (int i = 0; i < aBlockBFunctions.Count; ++i)
                    {
                        if (((ELFSymbolInfo)aBlockBFunctions[i]).ob_symbolstr == sModuleName[0])
                        {
                            oExtModInfo.nProcessCodeBlock = 1;
                        }
                        if (((ELFSymbolInfo)aBlockBFunctions[i]).ob_symbolstr == sModuleName[1])
                        {
                            oExtModInfo.nInitCodeOffset = ((ELFSymbolInfo)aBlockBFunctions[i]).ob_offset;
                            oExtModInfo.nInitCodeBlock = 1;
                        }
                    }

                    ArrayList aModuleList = mDependantsList[1];
                    ArrayList aPtrList = mDependantsList[2];
                    // Call targets are searched in A and then B, so a function present in both
                    // resolves to its block A offset.
                    ArrayList allSymbols = new ArrayList();
                    allSymbols.AddRange(aBlockAFunctions);
                    allSymbols.AddRange(aBlockBFunctions);

                    // Block A and block B are assembled separately, each starting at offset 0,
                    // which matches the per-block ob_offset values.
                    byte[] aTransData = ExtractExtModuleCode(aLibFiles, aModuleList,
                                                          aBlockAFunctions, allSymbols,
                                                          aPtrList, aFileHeaderArr);

                    //for block B
                    byte[] aTransData1 = ExtractExtModuleCode(aLibFiles, aModuleList,
                                                              aBlockBFunctions, allSymbols,
                                                              aPtrList, aFileHeaderArr);

                    // The outputs and relocation lists are filled only when block A produced code;
                    // block B's bytes go to RearrangeData even when null, which then returns null.
                    if (aTransData != null)
                    {
                        // GetRelInfo below inspects the bytes as extracted, not these rearranged
                        // copies, when it checks instruction forms.
                        oExtModInfo.moduleCode = RearrangeData(aTransData); //array of bytes
                        oExtModInfo.moduleCodeB = RearrangeData(aTransData1); //array of bytes1
                        //relocation data for the module functions for A block
                        oExtModInfo.gblCodeRelInfo = GetRelInfo(aFileHeaderArr, mParentsList,
                                                                aTransData, aTransData1,
                                                                Relocation.CodeInCode, codesectionMappingList);

                        // The global table is built from the table list, with function offsets for
                        // data-section code references taken from the full function list [0].
                        oExtModInfo.moduleTable = ExtractGlobalTable(aLibFiles, aFileHeaderArr,
                                                                     aModuleList, mParentsList);

                        oExtModInfo.gblDataSecCodeRel =
                            GetRelInfo(aFileHeaderArr, aModuleList, aTransData, aTransData1,
                                       Relocation.CodeInData, codesectionMappingList);

                        oExtModInfo.gblDataSecDataRel =
                            GetRelInfo(aFileHeaderArr, aModuleList, aTransData, aTransData1,
                                       Relocation.DataInData, codesectionMappingList);

                        //table relocation for A block
                        oExtModInfo.gblTblRelInfo = GetRelInfo(aFileHeaderArr, mParentsList,
                                                               aTransData, aTransData1,
                                                               Relocation.TableInCode,
                                                               codesectionMappingList);
                        //buffer relocation for A block
                        oExtModInfo.gblDataRelInfo =
                            GetRelInfo(aFileHeaderArr, mParentsList, aTransData, aTransData1,
                                       Relocation.BufferInCode, codesectionMappingList);
                        // Buffer names and offsets come out in list order, with one extra offset
                        // marking the end of the last buffer.
                        oExtModInfo.gblDataBuffList = GetListFromELFObjectArray(aPtrList);
                        oExtModInfo.gblDataBuffOfst = GetOffsetFromELFObjectArray(aPtrList);

                        //Constant data
                        oExtModInfo.gblConstRelInfo = GetRelInfo(aFileHeaderArr, mParentsList, aTransData, aTransData1,
                                                                 Relocation.ConstInCode, codesectionMappingList);
                    }
                }
            }

            return oExtModInfo;
        }
        #endregion
        #region GetMachineType

        /// <summary>
        /// Gets the machine type for the given function name
        /// </summary>
        /// <param name="sFileName">Library file</param>
        /// <param name="sFunction">Module Name whose dependents have to be searched</param>
        /// <returns>The machine type</returns>
        public int GetMachineType(string sFileName, string sFunction)
        {
            // Returns e_machine of the first object header that defines the named function, or 0
            // when none does.
            int nMachine = 0;
            List<ELFHeader> aFileHeaderArr = GetELFHeaders(sFileName);
            BinaryReader oReader =
                       new BinaryReader(
                           new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Read));
            ELFSymbolInfo aSymInfo = new ELFSymbolInfo(sFunction, SymbolBind.Global, SymbolType.Function);
            for (int j = 0; j < aFileHeaderArr.Count; j++)
            {
                int nSectionID = GetSectionID(aFileHeaderArr[j], aSymInfo);
                if (nSectionID != SHN_UNDEF)
                {
                    nMachine = aFileHeaderArr[j].e_machine;
                    break;
                }
            }

            oReader.Close();
            return nMachine;
        }

        /// <summary>
        /// Gets the machine type for the given function name
        /// </summary>
        /// <param name="aELFHeaderList">A collectino of elf headers</param>
        /// <returns>The machine type</returns>
        public int GetMachineType(List<ELFHeader> aELFHeaderList)
        {
            // Returns the first non-zero e_machine, or 0 for a null or empty list or when every
            // header has 0.
            int nMachine = 0;
            if (aELFHeaderList != null)
            {
                for (int i = 0; i < aELFHeaderList.Count; i++)
                {
                    nMachine = aELFHeaderList[i].e_machine;
                    if (nMachine != 0)
                    {
                        break;
                    }
                }
            }

            return nMachine;
        }

        #endregion

        #region ReadArchieveTS

        /// <summary>
        /// Gets the timestamp of the library
        /// </summary>
        /// <param name="sFileName">The name of library file</param>
        /// <returns>A character array containing the timestamp</returns>
        public char[] ReadArchieveTS(string sFileName)
        {
            // Returns the 12-character date field of the first member header, or null for an empty
            // file or one that is not an archive.
            char[] ts = null;
            BinaryReader oReader =
                      new BinaryReader(
                          new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Read));
            if (oReader.BaseStream.Length != 0)
            {
                if (IsArchiveFile(oReader))
                {
                    ELFArchiveHeader oArchehdr = ReadArchiveHeader(oReader, SIZE_MAGIC_WORD);
                    ts = oArchehdr.ar_date;
                }
            }

            oReader.Close();
            return ts;
        }

        #endregion

        #region UpdateRelObjectList

        /// <summary>
        /// This method populates the relocation object with undefined object relocations if not existing
        /// </summary>
        /// <param name="aFullList">A collection of all reloc objects in the symbol</param>
        /// <param name="aRelObject">A collection of reloc objects existing</param>
        /// <returns></returns>
        private ArrayList UpdateRelObjectList(ArrayList aFullList, ArrayList aRelObject)
        {
            // Merges aFullList into aRelObject in place and returns the same list, adding only
            // entries not already present. A defined symbol brings its object, archive and
            // binding; an undefined one is handled as global with no owner.
            foreach (ELFSymbolInfo oItemRel in aFullList)
            {
                string sSymbolName = oItemRel.ob_symbolstr;
                string objName = string.Empty;
                string archName = string.Empty;
                bool bMatch = false;
                SymbolBind eSymbolBinding = SymbolBind.Global;

                if (oItemRel.ob_symbol.st_shndx != SHN_UNDEF)
                {
                    objName = oItemRel.ob_objectfile;
                    archName = oItemRel.ob_archive;
                    eSymbolBinding = oItemRel.ob_symbol.st_bind;
                }

                foreach (ELFSymbolInfo o in aRelObject)
                {
                    if (sSymbolName == o.ob_symbolstr)
                    {//Symbols match, so now confirm if global or static
                        // Global or weak names match any global or weak entry of the same name, so
                        // a shared function is kept once. Local names (binding 0) match only a
                        // local entry of the same name from the same object and archive, so two
                        // static functions with one name in different objects both stay.
                        if ((eSymbolBinding == SymbolBind.Global) ||
                                eSymbolBinding == SymbolBind.Weak)
                        {
                            if ((o.ob_symbol.st_bind == SymbolBind.Global) ||
                                (o.ob_symbol.st_bind == SymbolBind.Weak))
                            {
                                bMatch = true;
                                break;
                            }
                        }
                        else if ((int)eSymbolBinding == 0)
                        {

                            if ((int)o.ob_symbol.st_bind == 0 &&
                                objName == o.ob_objectfile &&
                                archName == o.ob_archive)
                            {
                                bMatch = true;
                                break;
                            }
                        }
                    }
                }

                if (!bMatch)
                {//for undefined objects also always have the same name
                    aRelObject.Add(oItemRel);
                }
            }

            return aRelObject;
        }

        #endregion
        #region GetDependandList

        /// <summary>
        /// Gets the names of dependents for symbols. Also the contents..
        /// </summary>
        /// <param name="aMasterFileHdrList">A collection of all relocation objects</param>
        /// <param name="aSymInfo">The array of symbol to extract dependent list for</param>
        /// <param name="codesectionMappingList">The code section mapping of the modules</param>
        /// <param name="BSectionMapping">Flag to specify whether section mapping option is specified or not</param>
        /// <param name="BforceReturn">Flag to forcefully return</param>
        /// <returns>list of dependants of types arraylist</returns>
        private  List<ArrayList> GetDependandList(ArrayList aMasterFileHdrList, ELFSymbolInfo[] aSymInfo, Hashtable codesectionMappingList, bool BSectionMapping, bool BforceReturn)
        {
            List<ArrayList> mDependantsList = new List<ArrayList>();
            ArrayList CFuncArr = new ArrayList();
            ArrayList CTabArr = new ArrayList();
            ArrayList CStArr = new ArrayList();
            ArrayList mTempFuncArr = new ArrayList();
            ELFSymbol oELFSymbol;
            
            // Seeds the function list with the requested symbols that can be located, filling in
            // their owning object, archive and symbol table entry; symbols that cannot be located
            // are dropped, yet their names still go into mTempFuncArr.
            foreach (ELFSymbolInfo oItem in aSymInfo)
            {
                mTempFuncArr.Add(oItem.ob_symbolstr);
                oELFSymbol = ExtractSymbolInfo(aMasterFileHdrList, oItem, false);
                if (oELFSymbol.si_startOffset != OFFSET_UNDEF && oELFSymbol.si_endOffset != OFFSET_UNDEF)
                {
                    oItem.ob_symbolstr = oELFSymbol.si_symbol;
                    // fileHeaderInfo always has an archive header here, because the list-based
                    // search only accepts archive members.
                    oItem.ob_objectfile = oELFSymbol.fileHeaderInfo.e_archeader.ar_name;
                    oItem.ob_archive = oELFSymbol.fileHeaderInfo.e_archfile;
                    oItem.ob_symbol = oELFSymbol.si_symbolTabEntry;
                    CFuncArr.Add(oItem);
                }
            }

            int nIndex = 0;
            // Each round handles the entries added since the previous round, and
            // UpdateRelObjectList appends new dependencies behind them; nIndex records where the
            // next round starts. Starting with 2 functions that pull in 3 more, round one handles
            // 0 and 1 and sets nIndex to 2, round two handles 2 to 4 and adds none, so nIndex
            // equals the count of 5 and the loop ends. An empty list ends at once.
            do
            {
                int nElements = CFuncArr.Count;
                for (int i = nIndex; i < nElements; i++)
                {
                    nIndex = nElements;
                    ELFSymbolInfo oELFSymInfo = (ELFSymbolInfo)CFuncArr[i];

                    oELFSymbol = ExtractSymbolInfo(aMasterFileHdrList,
                                                                     oELFSymInfo, false);
                    // Entries are refreshed from the defining object before their relocation lists
                    // are merged; when a dependency cannot be located and BforceReturn is set, the
                    // whole result becomes null.
                    if (oELFSymbol.si_startOffset != OFFSET_UNDEF && oELFSymbol.si_endOffset != OFFSET_UNDEF)
                    {
                        ((ELFSymbolInfo)CFuncArr[i]).ob_symbolstr = oELFSymbol.si_symbol;
                        ((ELFSymbolInfo)CFuncArr[i]).ob_objectfile = oELFSymbol.fileHeaderInfo.e_archeader.ar_name;
                        ((ELFSymbolInfo)CFuncArr[i]).ob_archive = oELFSymbol.fileHeaderInfo.e_archfile;
                        ((ELFSymbolInfo)CFuncArr[i]).ob_symbol = oELFSymbol.si_symbolTabEntry;
                        if (oELFSymbol.si_funcRelInfo != null)
                        {
                            CFuncArr = UpdateRelObjectList(oELFSymbol.si_funcRelInfo, CFuncArr);
                        }
                        if (oELFSymbol.si_tabRelInfo != null)
                        {
                            CTabArr = UpdateRelObjectList(oELFSymbol.si_tabRelInfo, CTabArr);
                        }
                        if (oELFSymbol.si_gblStRelInfo != null)
                        {
                            CStArr = UpdateRelObjectList(oELFSymbol.si_gblStRelInfo, CStArr);
                        }
                    }
                    else if (BforceReturn)
                    {
                        return null;
                    }
                }
            } while (nIndex != CFuncArr.Count);
                  
            nIndex = 0;
            // Tables are walked the same way, since a table can reference further functions,
            // tables and buffers.
            do
            {
                int nElements = CTabArr.Count;
                for (int i = nIndex; i < nElements; i++)
                {
                    nIndex = nElements;
                    ELFSymbolInfo oELFSymInfo = (ELFSymbolInfo)CTabArr[i];

                    oELFSymbol = ExtractSymbolInfo(aMasterFileHdrList,
                                                                    oELFSymInfo, false);
                    if (oELFSymbol.si_startOffset != OFFSET_UNDEF && oELFSymbol.si_endOffset != OFFSET_UNDEF)
                    {
                        if (oELFSymbol.si_funcRelInfo != null)
                        {
                            CFuncArr = UpdateRelObjectList(oELFSymbol.si_funcRelInfo, CFuncArr);
                        }
                        if (oELFSymbol.si_tabRelInfo != null)
                        {
                            CTabArr = UpdateRelObjectList(oELFSymbol.si_tabRelInfo, CTabArr);
                        }
                        if (oELFSymbol.si_gblStRelInfo != null)
                        {
                            CStArr = UpdateRelObjectList(oELFSymbol.si_gblStRelInfo, CStArr);
                        }
                    }
                    else if (BforceReturn)
                    {
                        return null;
                    }
                }
            } while (nIndex != CTabArr.Count);

            ArrayList CodeSecArr = new ArrayList();
            ArrayList DataSecArr = new ArrayList();
            // Splits functions into block A (CodeSecArr) and block B (DataSecArr). Requested
            // modules go to A and map their section to 0; a function with no section name, one
            // whose section maps to 0, or one whose section is absent from the table (the null
            // cast throws into the catch) also goes to A. Only a non-zero mapping sends a function
            // to B.
            if (BSectionMapping)
            {
                foreach (ELFSymbolInfo  oItem in CFuncArr)
                {
                    try
                    {
                        if (mTempFuncArr.Contains(oItem.ob_symbolstr))
                        {
                            codesectionMappingList[oItem.ob_symbol.st_section] = 0;
                            CodeSecArr.Add(oItem);
                        }
                        else if (oItem.ob_symbol.st_section == string.Empty)
                        {
                            CodeSecArr.Add(oItem);
                        }
                        else if ((int)codesectionMappingList[oItem.ob_symbol.st_section] != 0)
                        {
                            DataSecArr.Add(oItem);
                        }
                        else
                        {
                            CodeSecArr.Add(oItem);
                        }
                    }
                    catch
                    {
                        CodeSecArr.Add(oItem);
                    }
                }
            }

            // Offsets start at 0 for each list. CodeSecArr and DataSecArr hold the same objects as
            // CFuncArr, so their later passes overwrite ob_offset with offsets inside block A or
            // block B.
            CFuncArr = PopulateOffsets(aMasterFileHdrList, CFuncArr);
            mDependantsList.Add(CFuncArr);
            CTabArr = PopulateOffsets(aMasterFileHdrList, CTabArr);
            mDependantsList.Add(CTabArr);
            CStArr = PopulateOffsets(aMasterFileHdrList, CStArr);
            mDependantsList.Add(CStArr);

            if (BSectionMapping)
            {
                CodeSecArr = PopulateOffsets(aMasterFileHdrList, CodeSecArr);
                mDependantsList.Add(CodeSecArr);

                DataSecArr = PopulateOffsets(aMasterFileHdrList, DataSecArr);
                mDependantsList.Add(DataSecArr);
            }

            return mDependantsList;
        }

        public List<string> GetUnresolvedDependencies(List<string> aArcFiles, List<string> aFunctionList)
        {
            // Runs the same dependency walk as GetDependandList but collects, in the order met,
            // the names of dependencies that cannot be located; requested functions that cannot be
            // located at all are not reported, since they never enter the list.
            List<string> aUnresolved = new List<string>();
            if (aFunctionList != null && aFunctionList.Count > 0)
            {
                ArrayList aFileHdrList = GetELFHeaders(aArcFiles);
                bIsVISACode = IsSWC(aArcFiles[0], aFunctionList[0]);

                ArrayList CFuncArr = new ArrayList();
                ArrayList CTabArr = new ArrayList();

                foreach (string oItem in aFunctionList)
                {
                    ELFSymbolInfo symbInfo = new ELFSymbolInfo(oItem, SymbolBind.Global, SymbolType.Function);
                    symbInfo.ob_symbol.st_shndx = SHN_UNDEF;
                    if (bIsVISACode)
                    {
                        symbInfo.ob_swc = true;
                    }
                    ELFSymbol oSymbInfo = ExtractSymbolInfo(aFileHdrList, symbInfo, false);
                    if (oSymbInfo.si_startOffset != OFFSET_UNDEF && oSymbInfo.si_endOffset != OFFSET_UNDEF)
                    {
                        symbInfo.ob_symbolstr = oSymbInfo.si_symbol;
                        symbInfo.ob_objectfile = oSymbInfo.fileHeaderInfo.e_archeader.ar_name;
                        symbInfo.ob_archive = oSymbInfo.fileHeaderInfo.e_archfile;
                        symbInfo.ob_symbol = oSymbInfo.si_symbolTabEntry;
                        CFuncArr.Add(symbInfo);
                    }
                }

                int nIndex = 0;
                do
                {
                    int nElements = CFuncArr.Count;
                    for (int i = nIndex; i < nElements; i++)
                    {
                        nIndex = nElements;
                        ELFSymbolInfo symbInfo = (ELFSymbolInfo)CFuncArr[i];

                        ELFSymbol oSymbInfo = ExtractSymbolInfo(aFileHdrList,
                                                                         symbInfo, false);
                        if (oSymbInfo.si_startOffset != OFFSET_UNDEF && oSymbInfo.si_endOffset != OFFSET_UNDEF)
                        {
                            if (oSymbInfo.si_funcRelInfo != null)
                            {
                                CFuncArr = UpdateRelObjectList(oSymbInfo.si_funcRelInfo, CFuncArr);
                            }
                            if (oSymbInfo.si_tabRelInfo != null)
                            {
                                CTabArr = UpdateRelObjectList(oSymbInfo.si_tabRelInfo, CTabArr);
                            }
                        }
                        else
                        {
                            aUnresolved.Add(symbInfo.ob_symbolstr);
                        }
                    }
                } while (nIndex != CFuncArr.Count);

                nIndex = 0;
                do
                {
                    int nElements = CTabArr.Count;
                    for (int i = nIndex; i < nElements; i++)
                    {
                        nIndex = nElements;
                        ELFSymbolInfo symbInfo = (ELFSymbolInfo)CTabArr[i];

                        ELFSymbol oSymbInfo = ExtractSymbolInfo(aFileHdrList,
                                                                         symbInfo, false);
                        if (oSymbInfo.si_startOffset != OFFSET_UNDEF && oSymbInfo.si_endOffset != OFFSET_UNDEF)
                        {
                            if (oSymbInfo.si_funcRelInfo != null)
                            {
                                CFuncArr = UpdateRelObjectList(oSymbInfo.si_funcRelInfo, CFuncArr);
                            }
                            if (oSymbInfo.si_tabRelInfo != null)
                            {
                                CTabArr = UpdateRelObjectList(oSymbInfo.si_tabRelInfo, CTabArr);
                            }
                        }
                        else
                        {
                            aUnresolved.Add(symbInfo.ob_symbolstr);
                        }
                    }
                } while (nIndex != CTabArr.Count);
            }
            return aUnresolved;
        }

        #endregion
        #region GetRefinedLibList

        public List<string> GetRefinedLibList(string extModLib, List<string> sharedLib, string extModMethod)
        {
            // The module's own library always comes first. A shared library is added when its
            // first non-zero machine type equals the module's and it has at least one code section
            // of the module's word type.
            List<string> aSelectList = new List<string>();
            aSelectList.Add(extModLib);
            
            int refArch = GetMachineType(extModLib, extModMethod);
            bool bIsSwc = IsSWC(extModLib, extModMethod);

            if (sharedLib != null)
            {
                for (int i = 0; i < sharedLib.Count; i++)
                {
                    List<ELFHeader> aHeaderList = GetELFHeaders(sharedLib[i]);
                    if (GetMachineType(aHeaderList) != refArch)
                    {
                        continue;
                    }
                    if (bIsSwc)
                    {
                        if (CheckCodeWordType(aHeaderList, CodeWordType.Short))
                        {
                            aSelectList.Add(sharedLib[i]);
                            continue;
                        }
                    }
                    else
                    {
                        if (CheckCodeWordType(aHeaderList, CodeWordType.Normal))
                        {
                            aSelectList.Add(sharedLib[i]);
                            continue;
                        }
                    }
                }
            }

            return aSelectList;
        }
        #endregion

        #region GetSectionID

        /// <summary>
        /// Gets the section ID for the specified symbol
        /// </summary>
        /// <param name="oELFHeader">The ELF header</param>
        /// <param name="oSymbolInfo">The symbol Info object obtained by symbol entry</param>
        /// <returns>The section ID</returns>
        private int GetSectionID(ELFHeader oELFHeader, ELFSymbolInfo oSymbolInfo)
        {
            // Returns the section index of the first symbol table entry whose name and type match
            // the request and whose index is below 0xff00. An undefined matching entry returns 0
            // at once, the same value as not found.
            int nSectID = SHN_UNDEF;

            if (oELFHeader.e_symtab != null)
            {
                for (int nCount = 0; nCount < oELFHeader.e_symtab.Length; nCount++)
                {
                    if (((oELFHeader.e_symtab[nCount].st_symbol ==
                          oSymbolInfo.ob_symbolstr) &&
                         (oELFHeader.e_symtab[nCount].st_type ==
                          oSymbolInfo.ob_symbol.st_type)))
                    {
                        int nTemp = oELFHeader.e_symtab[nCount].st_shndx;
                        if (nTemp < 65280)
                        {//65280 is 0xff00
                            nSectID = nTemp;
                            break;
                        }
                    }
                }
            }
            return nSectID;
        }

        #endregion

        #region ExtractSection

        /// <summary>
        /// Returns the ELFSection header and its contents
        /// </summary>
        /// <param name="oELFHeader">The ELF object file header <see cref="ELFHeader"/></param>
        /// <param name="nSectionID">The section ID</param>
        /// <param name="reader">The stream pointer to the ELF file </param>
        /// /// <returns>The elf section header associsated with the specified ID</returns>
        private ELFSectionHeader ExtractSection(ELFHeader oELFHeader, BinaryReader reader, int nSectionID)
        {
            // Returns an empty header when the section has no name. Otherwise it reads sh_size
            // bytes from the object's start plus sh_offset and applies the section's own
            // relocations through RelocateLocalSymbols, which uses the current bIsVISACode word
            // size.
            ELFSectionHeader oSectHdr = new ELFSectionHeader();

            if (oELFHeader.e_secthdr[nSectionID].sh_section != null)
            {
                oSectHdr = oELFHeader.e_secthdr[nSectionID];
                reader.BaseStream.Seek(oELFHeader.e_hdroffset + oSectHdr.sh_offset, SeekOrigin.Begin);
                oSectHdr.sh_data = reader.ReadBytes((int)oSectHdr.sh_size);
                oSectHdr.sh_data = RelocateLocalSymbols(oSectHdr.sh_data, oSectHdr.sh_relhdr);
            }

            return oSectHdr;
        }

        #endregion

        #region RawByte2Int32Array

        /// <summary>
        /// Raw byte2 int32 array.
        /// </summary>
        /// <param name="aRawBytes">A raw bytes.</param>
        /// <returns></returns>
        private int[] RawByte2Int32Array(byte[] aRawBytes, int nBaseElementLen)
        {
            // Needs the byte count to be a whole number of words, otherwise returns null. Each
            // word yields one integer from its first four bytes, most significant first; with
            // 6-byte words the bytes 00 00 01 02 xx xx give 258 and the last two bytes are
            // ignored.
            int[] aRet = null;

            if ((aRawBytes != null) && (aRawBytes.Length % nBaseElementLen == 0))
            {
                //process the buffer..
                aRet = new int[aRawBytes.Length / nBaseElementLen];

                byte[] aBytes = new byte[4];

                int i = 0;
                for (int j = 0; i < aRawBytes.Length; j++)
                {
                    aBytes[0] = aRawBytes[i + 3];
                    aBytes[1] = aRawBytes[i + 2];
                    aBytes[2] = aRawBytes[i + 1];
                    aBytes[3] = aRawBytes[i];

                    aRet[j] = BitConverter.ToInt32(aBytes, 0);
                    i += nBaseElementLen;
                }
            }

            return aRet;
        }

        #endregion

        #region val2Char

        /// <summary>
        /// Converts an integer to a byte representation of it
        /// the first byte is LSB
        /// </summary>
        /// <param name="nInput">The Integer to be converted to char</param>
        /// <returns>The charcater representation of the integer</returns>
        private byte[] val2Char(uint nInput)
        {
            // 0x12345678 becomes 78 56 34 12; callers that need most significant first write the
            // array from index 3 down to 0.
            byte[] aRet = new byte[4];

            aRet[0] = (byte)(nInput & 0x000000FF);
            aRet[1] = (byte)((nInput & 0x0000FF00) >> 8);
            aRet[2] = (byte)((nInput & 0x00FF0000) >> 16);
            aRet[3] = (byte)((nInput & 0xFF000000) >> 24);

            return aRet;
        }

        #endregion

        #region byteArr2Int

        /// <summary>
        /// Converts an byte array to a int representation of it
        /// [0] is MSB
        /// </summary>
        /// <param name="aInput">The byte array to be converted to int</param>
        /// <param name="nIndex">Index into array to get the element</param>
        /// <returns>int representation of the given byte array</returns>
        private int byteArr2Int(byte[] aInput, uint nIndex)
        {
            // Reads the four bytes at nIndex * 5, most significant first; index 2 reads bytes 10
            // to 13 and skips byte 14. A null array gives 0.
            int nRet = 0;
            if (aInput != null)
            {
                nRet = aInput[(nIndex * SIZE_DATA_WORD) + 3] +
                        (aInput[(nIndex * SIZE_DATA_WORD) + 2] << 8) +
                        (aInput[(nIndex * SIZE_DATA_WORD) + 1] << 16) +
                        (aInput[(nIndex * SIZE_DATA_WORD)] << 24);
            }

            return nRet;
        }

        #endregion

        #region RearrangeData

        /// <summary>
        /// Rearranges the data according to SHARC Little Endian rules
        /// </summary>
        /// <param name="aByteData">The byte data to rearrange</param>
        /// <returns>The rearranged data</returns>
        public byte[] RearrangeData(byte[] aByteData)
        {
            byte[] rearrData;

            // Null input is returned unchanged.
            if (aByteData == null)
            {
                return aByteData;
            }

            // A length that is already a multiple of 8 stays as it is. Otherwise short-word data
            // grows to the next multiple of 8 and normal-word data grows by 24 minus its remainder
            // modulo 24: 10 short-word bytes become 16, and 30 normal-word bytes become 30 + (24 -
            // 6) = 48.
            if (aByteData.Length % 8 == 0)
            {
                rearrData = new byte[aByteData.Length];
            }
            else
            {
                if (bIsVISACode)
                {
                    rearrData = new byte[aByteData.Length + (8 - aByteData.Length % 8)];
                }
                else
                {
                    rearrData = new byte[aByteData.Length + (24 - aByteData.Length % 24)];
                }
            }

            if (bIsVISACode)
            {
                // Short words: the two bytes of each word are swapped and the padding is filled
                // with 01 00 pairs; the input length must be even.
                for (int i = 0; i < aByteData.Length; i += 2)
                {
                    rearrData[i] = aByteData[i + 1];
                    rearrData[i + 1] = aByteData[i];
                }
                //Fill with a valid No Processing Opcode .. Equivalent to NOP for Extended Block
                for (int i = aByteData.Length; i < rearrData.Length; i += 2)
                {
                    rearrData[i] = 0x01;
                    rearrData[i + 1] = 0x00;
                }
            }
            else
            {
                // Normal words: each 6-byte group is reversed, so bytes 0 to 5 come out as 5 to 0,
                // and the padding stays zero; the input length must be a multiple of 6.
                for (int i = 0; i < aByteData.Length; i += 6)
                {
                    rearrData[i] = aByteData[i + 5];
                    rearrData[i + 5] = aByteData[i];

                    rearrData[i + 1] = aByteData[i + 4];
                    rearrData[i + 4] = aByteData[i + 1];

                    rearrData[i + 2] = aByteData[i + 3];
                    rearrData[i + 3] = aByteData[i + 2];
                }
            }

            #region BitReversedData

            //bit reversed
            for (int i = 0; i < rearrData.Length; i += 4)
            {
                // Finally the bytes of every 4-byte group are reversed across the whole padded
                // buffer, regardless of word boundaries; for short words, bytes A B C D end as C D
                // A B after both steps.
                byte temp = rearrData[i];
                rearrData[i] = rearrData[i + 3];
                rearrData[i + 3] = temp;

                temp = rearrData[i + 1];
                rearrData[i + 1] = rearrData[i + 2];
                rearrData[i + 2] = temp;
            }

            #endregion

            return rearrData;
        }

        #endregion

        #region PopulateOffsets

        /// <summary>
        /// Populate the Offset of the elements with the reloactions in account 
        /// for each element in the array of the given symbol info collection
        /// </summary>
        /// <param name="aMasterHeaderList">The header list</param>
        /// <param name="aSymbolObj">The symbol Object to be populated with offset</param>
        /// <returns>A collection of the elements with offset populated with offset</returns>
        private ArrayList PopulateOffsets(ArrayList aMasterHeaderList, ArrayList aSymbolObj)
        {
            // Gives each entry the running total of the word lengths before it, in list order, and
            // changes the entries in place; entries that cannot be located still get an offset but
            // add no length. Lengths 40 and 25 give offsets 0 and 40, with 65 as the next free
            // offset.
            int nOffset = 0;
            foreach (ELFSymbolInfo oItem in aSymbolObj)
            {
                oItem.ob_offset = (uint)nOffset;
                ELFSymbol oELFSymbol = ExtractSymbolInfo(aMasterHeaderList, oItem, true);
                if ((oELFSymbol.si_startOffset != OFFSET_UNDEF) && (oELFSymbol.si_endOffset != OFFSET_UNDEF))
                {
                    nOffset += (oELFSymbol.si_endOffset - oELFSymbol.si_startOffset);
                }
            }

            return aSymbolObj;
        }

        #endregion

        #region GetListFromELFObjectArray

        /// <summary>
        /// Gets the list of all the symbol from the symbol object list
        /// </summary>
        /// <param name="aSymbolInfo">The list of symbols to extract information from</param>
        /// <returns>The list of all symbol from the symbol object list</returns>
        private ArrayList GetListFromELFObjectArray(ArrayList aSymbolInfo)
        {
            // Names come out in list order, matching the offsets from GetOffsetFromELFObjectArray.
            ArrayList aBuffName = new ArrayList();
            if (aSymbolInfo != null)
            {
                foreach (ELFSymbolInfo obj in aSymbolInfo)
                {
                    aBuffName.Add(obj.ob_symbolstr);
                }
            }

            return aBuffName;
        }

        #endregion

        #region GetOffsetFromELFObjectArray

        /// <summary>
        /// Gets the offset from symbol object list
        /// </summary>
        /// <param name="aSymbolInfo">The list of symbols to extract information from</param>
        /// <returns>The array of offset</returns>
        private ArrayList GetOffsetFromELFObjectArray(ArrayList aSymbolInfo)
        {
            ArrayList aBuffOffset = new ArrayList();
            // Returns every offset followed by one end value, the last entry's offset plus its
            // symbol size; a null or empty list returns just 0. Offsets 0 and 12 with a last size
            // of 8 give 0, 12, 20.
            int length = 0;
            if (aSymbolInfo != null)
            {
                foreach (ELFSymbolInfo obj in aSymbolInfo)
                {
                    aBuffOffset.Add((int)obj.ob_offset);
                    length = (int)(obj.ob_offset + obj.ob_symbol.st_size);
                }
            }
            aBuffOffset.Add(length);
            return aBuffOffset;
        }

        #endregion
        #region GetLabelOffset

        public ArrayList GetLabelOffset(string sFileName, string sFunction, string sPrefix)
        {
            // Collects st_value of every symbol in the first object header whose name starts with
            // sPrefix, in symbol table order; bIsVISACode is updated along the way.
            ArrayList aEncOffset = new ArrayList();

            BinaryReader oReader =
                        new BinaryReader(
                            new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Read));

            bIsVISACode = IsSWC(sFileName, sFunction);
            if (oReader.BaseStream.Length != 0)
            {
                List<ELFHeader> aELFHeaderList = GetELFHeaders(oReader);
                ELFSymbolTableEntry[] oSymbolTab = aELFHeaderList[0].e_symtab;

                for (int i = 0; i < oSymbolTab.Length; i++)
                {
                    if (oSymbolTab[i].st_symbol.StartsWith(sPrefix))
                    {
                        aEncOffset.Add(oSymbolTab[i].st_value);
                    }
                }
            }
            oReader.Close();

            return aEncOffset;
        }
        #endregion

        #region ReadModuleList

        public ArrayList ReadModuleList(string sLibFile, string sSymbolPrefix)
        {
            // Concatenates, in member order, the global function names that start with
            // sSymbolPrefix from every object in the file.
            ArrayList aModuleList = new ArrayList();
            List<ELFHeader> aHeaderArr = GetELFHeaders(sLibFile);
            for (int i = 0; i < aHeaderArr.Count; i++)
            {
                ArrayList aModulesInFile = GetObjModuleList(aHeaderArr[i], sSymbolPrefix);
                if (aModulesInFile.Count != 0)
                {
                    aModuleList.AddRange(aModulesInFile);
                }
            }

            return aModuleList;
        }

        #endregion

        #region GetObjModuleList

        private ArrayList GetObjModuleList(ELFHeader oELFHeader, string sSymbolPrefix)
        {
            ArrayList aModuleList = new ArrayList();
            if (oELFHeader.e_symtab != null)
            {
                for (int i = 0; i < oELFHeader.e_symtab.Length; i++)
                {
                    //all global function symbols with the prefix are extracted
                    if ((oELFHeader.e_symtab[i].st_type == SymbolType.Function)
                        && (oELFHeader.e_symtab[i].st_bind == SymbolBind.Global))
                    {
                        // Names are returned without the prefix, so 'mod_filter' with the prefix
                        // 'mod_' gives 'filter'.
                        if (oELFHeader.e_symtab[i].st_symbol.StartsWith(sSymbolPrefix))
                        {
                            aModuleList.Add(
                                oELFHeader.e_symtab[i].st_symbol.Substring(sSymbolPrefix.Length));
                        }
                    }
                }
            }

            return aModuleList;
        }
        #endregion

        #region GetOffset

        /// <summary>
        /// Gets the offset of the symbol
        /// </summary>
        /// <param name="oSymbolInfo">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="aSymbolInfo">A collection of odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <returns>The offset of the symbol</returns>
        private int GetOffset(ELFSymbolInfo oSymbolInfo, ArrayList aSymbolInfo)
        {
            // Prefers an entry with the same name and owning object, which keeps apart local
            // symbols that share a name; failing that, any entry with the name. Returns 0 when
            // nothing matches, the same value as a symbol placed first.
            for (int i = 0; i < aSymbolInfo.Count; i++)
            {
                ELFSymbolInfo oItem = (ELFSymbolInfo)aSymbolInfo[i];
                if (oItem.ob_symbolstr == oSymbolInfo.ob_symbolstr 
                    && oItem.ob_objectfile == oSymbolInfo.ob_objectfile
                    )
                {
                    return (int)oItem.ob_offset;
                }
            }
            for (int i = 0; i < aSymbolInfo.Count; i++)
            {
                ELFSymbolInfo oItem = (ELFSymbolInfo)aSymbolInfo[i];
                if (oItem.ob_symbolstr == oSymbolInfo.ob_symbolstr)
                {
                    return (int)oItem.ob_offset;
                }
            }

            return 0;
        }

        #endregion

        #region ReadLocalOffset

        /// <summary>
        /// Sets up the offsets of the local variable.
        /// </summary>
        /// <param name="oObjFileHeader">The odt information for an element <see cref="ELFSymbolInfo"/></param>
        /// <param name="sSymbol">The ELF symbol</param>
        /// <returns>The offset of the local relocation in the ELF symbol</returns>
        private uint ReadLocalOffset(ELFHeader oObjFileHeader, string sSymbol)
        {
            int nSection = 0;
            uint nOffset = 0;
            uint ret = 0;
            bool bBreak = false;

            // Finds the section and value of the named symbol, then the first function in that
            // section, in symbol table order, that starts at or before the value and has a
            // $name_SWC marker placed after it. Returns the value minus that function's start, so
            // a label at 130 in a function at 100 whose marker is at 160 gives 30, and 0 when no
            // function qualifies.
            if (oObjFileHeader.e_symtab != null)
            {
                for (int i = 0; i < oObjFileHeader.e_symtab.Length; i++)
                {
                    if (oObjFileHeader.e_symtab[i].st_symbol == sSymbol)
                    {
                        nSection = oObjFileHeader.e_symtab[i].st_shndx;
                        nOffset = oObjFileHeader.e_symtab[i].st_value;
                        break;
                    }
                }

                for (int i = 0; i < oObjFileHeader.e_symtab.Length; i++)
                {
                    if ((oObjFileHeader.e_symtab[i].st_shndx == nSection) &&
                        (oObjFileHeader.e_symtab[i].st_type == SymbolType.Function))
                    {
                        if (oObjFileHeader.e_symtab[i].st_value <= nOffset)
                        {
                            for (int j = 0; j < oObjFileHeader.e_symtab.Length; j++)
                            {
                                if ((oObjFileHeader.e_symtab[j].st_shndx == nSection) &&
                                    (oObjFileHeader.e_symtab[j].st_type == SymbolType.Function) &&
                                    (oObjFileHeader.e_symtab[j].st_value > nOffset) &&
                                    oObjFileHeader.e_symtab[j].st_symbol == "$" + oObjFileHeader.e_symtab[i].st_symbol + "_SWC"
                                    )
                                {
                                    ret = nOffset - oObjFileHeader.e_symtab[i].st_value;
                                    bBreak = true;
                                    break;

                                }
                            }                                                              
                        }
                    }
                    if (bBreak)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        #endregion

        #region ReadMasterFunction

        private string ReadMasterFunction(ELFHeader oObjFileHeader, string sSymbol)
        {
            // Same search as ReadLocalOffset, but returns the enclosing function's name, or an
            // empty string when no function qualifies.
            int nSection = 0;
            uint nOffset = 0;
            string ret = string.Empty;
            bool bBreak = false;

            if (oObjFileHeader.e_symtab != null)
            {
                for (int i = 0; i < oObjFileHeader.e_symtab.Length; i++)
                {
                    if (oObjFileHeader.e_symtab[i].st_symbol == sSymbol)
                    {
                        nSection = oObjFileHeader.e_symtab[i].st_shndx;
                        nOffset = oObjFileHeader.e_symtab[i].st_value;
                        break;
                    }
                }

                for (int i = 0; i < oObjFileHeader.e_symtab.Length; i++)
                {
                    if ((oObjFileHeader.e_symtab[i].st_shndx == nSection) &&
                        (oObjFileHeader.e_symtab[i].st_type == SymbolType.Function))
                    {
                        if (oObjFileHeader.e_symtab[i].st_value <= nOffset)
                        {
                            for (int j = 0; j < oObjFileHeader.e_symtab.Length; j++)
                            {
                                if ((oObjFileHeader.e_symtab[j].st_shndx == nSection) &&
                                    (oObjFileHeader.e_symtab[j].st_type == SymbolType.Function) &&
                                    (oObjFileHeader.e_symtab[j].st_value > nOffset) &&
                                    oObjFileHeader.e_symtab[j].st_symbol == "$" + oObjFileHeader.e_symtab[i].st_symbol + "_SWC"
                                    )
                                {
                                    ret = oObjFileHeader.e_symtab[i].st_symbol;
                                    bBreak = true;
                                    break;
                                }
                            }                                                              
                        }
                    }
                    if (bBreak)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        #endregion

        #region RelocateLocalSymbols

        /// <summary>
        /// Relocates the symbols like labels within SWC/NWC blocks
        /// </summary>
        /// <param name="binaryData">The avilable data in the array with unrelocated values</param>
        /// <param name="pRelHeader">The elf section header associsated with the specified ID</param>
        /// <returns>The relocated symbol data</returns>
        private byte[] RelocateLocalSymbols(byte[] binaryData, ELFRelocationEntry[] pRelHeader)
        {
            // Patches every relocation of the section with the distance from the relocated word to
            // its target, target value minus word offset, computed as unsigned so negative
            // distances keep their two's complement bytes. Types other than TypeE and TypeF are
            // left untouched.
            if (pRelHeader != null)
            {
                for (int i = 0; i < pRelHeader.Length; i++)
                {
                    // A target at 10 referenced from word 14 gives 0xFFFFFFFC, so TypeF writes FF
                    // FF FC.
                    byte[] value = val2Char(pRelHeader[i].rl_value - pRelHeader[i].rl_offset);
                    int iOffset = (bIsVISACode) ? (int)pRelHeader[i].rl_offset * SIZE_ELEMENT_SWC
                        : (int)pRelHeader[i].rl_offset * SIZE_ELEMENT_NWC;

                    switch (pRelHeader[i].rl_type)
                    {
                        // TypeF takes the low 24 bits into bytes 3 to 5 of the word, most
                        // significant first.
                        case RelocationType.TypeF:
                            //b48_1(reg,-1)
                            binaryData[iOffset + 3] = value[2];
                            binaryData[iOffset + 4] = value[1];
                            binaryData[iOffset + 5] = value[0];
                            break;
                        // TypeE uses only the low byte: its top three bits are ORed into byte 1
                        // and its low five bits into the top of byte 2, so 0x2B sets 0x01 in byte
                        // 1 and 0x58 in byte 2. Bits already set in those bytes stay set.
                        case RelocationType.TypeE:
                            //b32_2(reg,-1)
                            binaryData[iOffset + 1] |= (byte)(value[0] >> 5);
                            binaryData[iOffset + 2] |= (byte)(value[0] << 3);
                            break;
                    }

                }

            }

            return binaryData;
        }

        #endregion

        #region LinkFunction

        /// <summary>
        /// Links the given function by applying the loaded address of the function
        /// </summary>
        /// <param name="binaryData">The binary data of the function</param>
        /// <param name="offset">The new offset</param>
        /// <param name="location">The location in binaryData where to apply relocation</param>
        /// <returns></returns>
        private byte[] LinkFunction(byte[] binaryData, int offset, int location)
        {
            // Rewrites only two instruction forms: a first byte of 6 or 7 becomes 7 with the
            // 24-bit value in bytes 3 to 5, and 0x18 followed by 4 or 0x44 and then 0 becomes 0x18
            // 0x44 0x00 with the same 24-bit value. Other words come back unchanged. Both
            // rewritten forms are ones IsAbsoluteRelocation reports as not absolute.
            byte[] val = val2Char((uint)offset);
            location = (bIsVISACode) ? location * SIZE_ELEMENT_SWC : location * SIZE_ELEMENT_NWC;
            byte act = binaryData[location + 0];
            byte act1 = binaryData[location + 1];
            byte act2 = binaryData[location + 2];
            if (act == 0x6 || act == 0x7)
            {
                binaryData[location + 0] = 0x7;
                //Fill in Function Relocation
                binaryData[location + 3] = val[2];
                binaryData[location + 4] = val[1];
                binaryData[location + 5] = val[0];
            }
            else if (act == 0x18 && (act1 == 4 || act1 == 0x44) && act2 == 0)
            {
                binaryData[location + 0] = 0x18;
                binaryData[location + 1] = 0x44;
                binaryData[location + 2] = 0x00;

                binaryData[location + 3] = val[2];
                binaryData[location + 4] = val[1];
                binaryData[location + 5] = val[0];
            }

            return binaryData;
        }
        #endregion
        #region LinkAddress

        /// <summary>
        /// Links the given function by applying the loaded address of the function
        /// </summary>
        /// <param name="binaryData">The binary data of the function</param>
        /// <param name="offset">The new offset</param>
        /// <param name="location">The location in binaryData where to apply relocation</param>
        /// <returns></returns>
        private byte[] LinkAddress(byte[] binaryData, int offset, int location)
        {
            // Writes the low 24 bits of the address into bytes 3 to 5 of the word, most
            // significant first, whatever instruction the word holds.
            byte[] val = val2Char((uint)offset);
            location = (bIsVISACode) ? location * SIZE_ELEMENT_SWC : location * SIZE_ELEMENT_NWC;

            binaryData[location + 3] = val[2];
            binaryData[location + 4] = val[1];
            binaryData[location + 5] = val[0];

            return binaryData;
        }

        #endregion

        #region IsAbsoluteRelocation

        /// <summary>
        /// Checks whether the specified data has a relocation or not
        /// </summary>
        /// <param name="binaryData">The data that need to be checked for relocation</param>
        /// <param name="nLocation">The offset where relocation is expected</param>
        /// <returns>A flag to say whether data has relocation or not</returns>
        private bool IsAbsoluteRelocation(byte[] binaryData, int nLocation)
        {
            bool bRet = false;

            // Word offsets are scaled to bytes with the current word size. Returns false for a
            // first byte of 7 or for the bytes 0x18 0x44 0x00 and true for anything else; these
            // are the forms LinkFunction produces and that ExtractExtModuleCode makes relative or
            // leaves unchanged.
            int offset = (bIsVISACode) ? nLocation * SIZE_ELEMENT_SWC : nLocation * SIZE_ELEMENT_NWC;
            byte act = binaryData[offset];
            byte act1 = binaryData[offset + 1];
            byte act2 = binaryData[offset + 2];

            if (act != 0x7)
            {
                if (act != 0x18 || act1 != 0x44 || act2 != 0)
                {
                    bRet = true;
                }
            }

            return bRet;
        }
        #endregion

    }
}
