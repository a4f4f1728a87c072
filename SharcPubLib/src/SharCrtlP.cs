/*
 * Declares the shared vocabulary for reading ELF object files and wiring up the loader. Enums give
 * names to raw codes: section header types, symbol types and bindings, attribute tag numbers and
 * their allowed values, target cores and processors, and relocation kinds. ELFSymbol gathers one
 * symbol's names, offsets, relocation lists and header records in public fields. ExtModParamInfo
 * is a serializable parameter record. The interfaces fix the members that the hardware, input,
 * output, external module and dynamic loader components must expose, and no code here has any
 * behaviour. Several interfaces declare members with identical signatures, so one public method on
 * an implementing class can satisfy all of them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace SharcPubLib
{
    /// <summary>Identifies the various sections</summary>
    public enum SectionType {
    /// <summary>
    /// Members carry explicit values, so a raw section type number cast to SectionType keeps its
    /// value. A number with no member, such as 12 or 13 here, still casts without error, and
    /// ToString then prints just the digits.
    /// </summary>
    Null = 0,
    ProgramBits = 1,
    SymbolTable = 2,
    StringTable = 3,
    Relocation = 4,
    SymbolHash = 5,
    Dynamic = 6,
    Note = 7,
    NoBits = 8,
    RelWOAdd = 9,
    Reserved = 10,
    DynamicSymbol = 11,
    /// <summary>
    /// These very large values lie far above the small codes, so a range check written for the
    /// small consecutive values must not assume the enum is contiguous.
    /// </summary>
    SHT_SEGMENTINFO = 1879048195,
    /// <summary>
    /// SHT_ALIGN and SHT_SYMBOL_CONSTRAINTS share the value 1879048193, so they compare equal, a
    /// switch cannot list both as separate case labels, and ToString on that value returns only one
    /// of the two names.
    /// </summary>
    SHT_ALIGN = 1879048193,
    SHT_SYMBOL_CONSTRAINTS = 1879048193,
    /// <summary>
    /// The small numbering resumes at 14 to 18 after the gap at 12 and 13.
    /// </summary>
    SHT_INIT_ARRAY = 14,
    SHT_FINI_ARRAY = 15,
    SHT_PREINIT_ARRAY = 16,
    SHT_GROUP = 17,
    SHT_SYMTAB_SHNDX = 18,
    SHT_RALDAREN_ATTRIBUTES = 1879048194}


    /// <summary>Fixed strings of the ELF/archive formats.</summary>
    public static class ELFObjFileDescriptions
    {
        /// <summary>Magic that opens an ar-style archive (.dlb): eight characters.</summary>
        public const string ELFMAG = "!<arch>\n";
    }

    /// <summary>Identifies the symbol's type</summary>
    public enum SymbolType {
  /// <summary>
  /// No explicit values, so members number from 0 in declaration order: NoType is 0 and Section is
  /// 3. Inserting or reordering a member changes every number after it.
  /// </summary>
  NoType,
  Object,
  Function,
  Section,
  /// <summary>An undefined (external) symbol carries no type of its own: STT_NOTYPE.</summary>
  Undef = NoType,
    }

    /// <summary>Identifies the symbol's binding attributes</summary>
    public enum SymbolBind {
  /// <summary>
  /// Implicitly numbered Local 0, Global 1 and Weak 2, so the order of these members is part of
  /// their value.
  /// </summary>
  Local,
  Global,
  Weak,
    }

    /// <summary>Identifies the length in bytes of a symbol's data</summary>
    public enum SymbolDataLength {
  /// <summary>
  /// Each value is the named bit width divided by eight: Length40 is 40 / 8 = 5 and Length16 is 16
  /// / 8 = 2, so a cast to int gives the byte count directly.
  /// </summary>
  Length16 = 2,
  Length32 = 4,
  Length40 = 5,
  Length48 = 6,
    }

    /// <summary>Identifies the symbol's information</summary>
    /// <remarks>
    /// <para>
    /// Tags whose data values indicate the contents of an object file section.</para>
    /// </remarks>
    public enum SectionTags {
  /// <summary>
  /// Tag numbers 18 to 25 do not overlap the symbol tags (12 to 16) or the file tags (4 to 8), so
  /// one raw tag number maps to at most one of the three tag enums.
  /// </summary>
  Tag_Scn_mem_kind = 18,
  Tag_Scn_bit_size = 19,
  Tag_Scn_dma_only = 20,
  Tag_Scn_double_size = 21,
  Tag_Scn_packed = 22,
  Tag_Scn_comap = 23,
  Tag_Scn_init = 24,
  /// <summary>
  /// Some of these members share their names with the value enums declared below, such as
  /// Tag_Scn_mem_kind and Tag_Scn_mem_qual. Written bare, the name refers to that separate enum
  /// type, so the tag number must be written as SectionTags.Tag_Scn_mem_qual.
  /// </summary>
  Tag_Scn_mem_qual = 25,
    }

    /// <summary>Identifies the symbol's information</summary>
    /// <remarks>
    /// <para>
    /// Tags whose data values indicate the characteristics of a symbol.</para>
    /// </remarks>
    public enum SymbolTags {
  /// <summary>
  /// Consecutive numbers 12 to 16, so a raw value v belongs here only when 12 &lt;= v &lt;= 16.
  /// </summary>
  Tag_Sym_alias = 12,
  Tag_Sym_circ = 13,
  Tag_Sym_comap = 14,
  Tag_Sym_ind_place = 15,
  Tag_Sym_byte_units = 16,
    }

    /// <summary>Identifies the symbol's information</summary>
    /// <remarks>
    /// <para>Tags associated with the file itself.</para>
    /// </remarks>
    public enum FileTags {
  /// <summary>
  /// These members likewise share names with the Tag_CPU_arch, Tag_CPU_proc,
  /// Tag_CPU_silicon_revision and Tag_File_version enums, so the same qualification rule applies.
  /// </summary>
  Tag_CPU_name = 4,
  Tag_CPU_arch = 5,
  Tag_CPU_proc = 6,
  Tag_CPU_silicon_revision = 7,
  Tag_File_version = 8,
    }

    /// <summary>Indicates what type of data is contained within the object file
    /// section</summary>
    public enum Tag_Scn_mem_kind { TAG_SCN_MEM_KIND_DM = 1,
  /// <summary>
  /// DM above is 1 and the kinds run 1 to 4 with no member for 0. A default(Tag_Scn_mem_kind) value
  /// is therefore 0 and matches none of them.
  /// </summary>
  TAG_SCN_MEM_KIND_PM = 2,
  TAG_SCN_MEM_KIND_SW = 3,
  TAG_SCN_MEM_KIND_DATA64 = 4}

    /// <summary>Indicates the bit size of the memory allocated for the object file
    /// section</summary>
    public enum Tag_Scn_bit_size { TAG_SCN_BIT_SIZE_8 = 8,
  /// <summary>
  /// Each value equals its width in bits, so a cast to int gives the bit count directly, for
  /// example TAG_SCN_BIT_SIZE_24 gives 24, and 24 / 8 = 3 bytes.
  /// </summary>
  TAG_SCN_BIT_SIZE_16 = 16,
  TAG_SCN_BIT_SIZE_24 = 24,
  TAG_SCN_BIT_SIZE_32 = 32,
  TAG_SCN_BIT_SIZE_40 = 40,
  TAG_SCN_BIT_SIZE_48 = 48,
  TAG_SCN_BIT_SIZE_64 = 64}

    /// <summary>
    /// Normal is 0, so a CodeWordType field that is never assigned reads as Normal.
    /// </summary>
    public enum CodeWordType {
        Normal = 0,
        Short = 1,
    }
    /// <summary>Indicates the size of double values in the object file
    /// section</summary>
    public enum Tag_Scn_double_size { TAG_SCN_DOUBLE_SIZE_ANY,
  /// <summary>
  /// With no explicit values, ANY above is 0, 32 is 1 and 64 is 2. These integers are positions,
  /// not bit widths, so casting a member to int does not give the double size.
  /// </summary>
  TAG_SCN_DOUBLE_SIZE_32,
  TAG_SCN_DOUBLE_SIZE_64}

    /// <summary>Indicates how data will be accessed</summary>
    public enum Tag_Scn_mem_qual {
    
    /// <summary>ROM (read-only memory)</summary>
    TAG_SCN_MEM_QUAL_ROM = 1,
    /// <summary>RAM (random access memory)</summary>
    TAG_SCN_MEM_QUAL_RAM = 2}

    /// <summary>Tags whose data values indicate the type of object file</summary>
    /// <remarks>
    /// <para>There is a tag with value <c>Tag_Type_file</c> for each object file,
    /// one with value <c>Tag_Type_section</c> for each section whose
    /// <c>Tag_Scn_type</c> tag value is nonzero, and one with value
    /// <c>Tag_Type_symbol</c> for each symbol whose
    /// <c>Tag_Sym_type</c> tag value is nonzero.</para>
    /// </remarks>
    public enum TagTypes {
  
        /// <summary>1</summary>
        Tag_Type_file = 1,

        /// <summary>2</summary>
        Tag_Type_section = 2,

        /// <summary>3</summary>
        Tag_Type_symbol = 3,}

    /// <summary>Indicates the type of target processor core</summary>
    public enum Tag_CPU_arch { TAG_CPU_ARCH_2116X = 1,
  /// <summary>
  /// Values are not in declaration order: BF5XX is 6 while 2137X is 4 and 2146X is 5, so sorting by
  /// value differs from the listed order. The range is 1 to 6, with nothing at 0.
  /// </summary>
  TAG_CPU_ARCH_2126X = 2,
  TAG_CPU_ARCH_2136X = 3,
  TAG_CPU_ARCH_BF5XX = 6,
  TAG_CPU_ARCH_2137X = 4,
  TAG_CPU_ARCH_2146X = 5}

    /// <summary>Indicates the target processor</summary>
    /// <remarks>
    /// <para>
    /// The value <c>TAG_CPU_PROC_21160</c> indicates the ADSP-21160 processor;
    /// the value <c>TAG_CPU_PROC_21161</c> indicates the ADSP-21161 processor;
    /// and so on, through value <c>TAG_CPU_PROC_BF592A</c> for the ADSP-BF592A
    /// processor.</para>
    /// </remarks>
    public enum Tag_CPU_proc {

    /// <summary>1</summary>
    TAG_CPU_PROC_21160 = 1,

    /// <summary>2</summary>
    TAG_CPU_PROC_21161 = 2,

    /// <summary>3</summary>
    TAG_CPU_PROC_21261 = 3,

    /// <summary>4</summary>
    TAG_CPU_PROC_21262 = 4,

    /// <summary>5</summary>
    TAG_CPU_PROC_21266 = 5,

    /// <summary>6</summary>
    TAG_CPU_PROC_21362 = 6,

    /// <summary>7</summary>
    TAG_CPU_PROC_21363 = 7,

    /// <summary>8</summary>
    TAG_CPU_PROC_21364 = 8,

    /// <summary>9</summary>
    TAG_CPU_PROC_21365 = 9,

    /// <summary>10</summary>
    TAG_CPU_PROC_21366 = 10,

    /// <summary>11</summary>
    TAG_CPU_PROC_21367 = 11,

    /// <summary>12</summary>
    TAG_CPU_PROC_21368 = 12,

    /// <summary>13</summary>
    TAG_CPU_PROC_21369 = 13,

    /// <summary>14</summary>
    TAG_CPU_PROC_21371 = 14,

    /// <summary>15</summary>
    TAG_CPU_PROC_21375 = 15,

    /// <summary>16</summary>
    TAG_CPU_PROC_21462 = 16,

    /// <summary>17</summary>
    TAG_CPU_PROC_21465 = 17,

    /// <summary>18</summary>
    TAG_CPU_PROC_21467 = 18,

    /// <summary>19</summary>
    TAG_CPU_PROC_21469 = 19,

    /// <summary>20</summary>
    TAG_CPU_PROC_21471 = 20,

    /// <summary>21</summary>
    TAG_CPU_PROC_21472 = 21,

    /// <summary>22</summary>
    TAG_CPU_PROC_21475 = 22,

    /// <summary>23</summary>
    TAG_CPU_PROC_21478 = 23,

    /// <summary>24</summary>
    TAG_CPU_PROC_21479 = 24,

    /// <summary>25</summary>
    TAG_CPU_PROC_21481 = 25,

    /// <summary>26</summary>
    TAG_CPU_PROC_21482 = 26,

    /// <summary>27</summary>
    TAG_CPU_PROC_21483 = 27,

    /// <summary>28</summary>
    TAG_CPU_PROC_21485 = 28,

    /// <summary>29</summary>
    TAG_CPU_PROC_21486 = 29,

    /// <summary>30</summary>
    TAG_CPU_PROC_21487 = 30,

    /// <summary>31</summary>
    TAG_CPU_PROC_21488 = 31,

    /// <summary>32</summary>
    TAG_CPU_PROC_21489 = 32,

    /// <summary>33</summary>
    TAG_CPU_PROC_BF504 = 33,

    /// <summary>34</summary>
    TAG_CPU_PROC_BF504F = 34,

    /// <summary>35</summary>
    TAG_CPU_PROC_BF506F = 35,

    /// <summary>36</summary>
    TAG_CPU_PROC_BF512 = 36,

    /// <summary>37</summary>
    TAG_CPU_PROC_BF514 = 37,

    /// <summary>38</summary>
    TAG_CPU_PROC_BF516 = 38,

    /// <summary>39</summary>
    TAG_CPU_PROC_BF518 = 39,

    /// <summary>40</summary>
    TAG_CPU_PROC_BF522 = 40,

    /// <summary>41</summary>
    TAG_CPU_PROC_BF523 = 41,

    /// <summary>42</summary>
    TAG_CPU_PROC_BF524 = 42,

    /// <summary>43</summary>
    TAG_CPU_PROC_BF525 = 43,

    /// <summary>44</summary>
    TAG_CPU_PROC_BF526 = 44,

    /// <summary>45</summary>
    TAG_CPU_PROC_BF527 = 45,

    /// <summary>46</summary>
    TAG_CPU_PROC_BF531 = 46,

    /// <summary>47</summary>
    TAG_CPU_PROC_BF532 = 47,

    /// <summary>48</summary>
    TAG_CPU_PROC_BF533 = 48,

    /// <summary>49</summary>
    TAG_CPU_PROC_BF534 = 49,

    /// <summary>50</summary>
    TAG_CPU_PROC_BF536 = 50,

    /// <summary>51</summary>
    TAG_CPU_PROC_BF537 = 51,

    /// <summary>52</summary>
    TAG_CPU_PROC_BF538 = 52,

    /// <summary>53</summary>
    TAG_CPU_PROC_BF539 = 53,

    /// <summary>54</summary>
    TAG_CPU_PROC_BF542 = 54,

    /// <summary>55</summary>
    TAG_CPU_PROC_BF542M = 55,

    /// <summary>56</summary>
    TAG_CPU_PROC_BF544 = 56,

    /// <summary>57</summary>
    TAG_CPU_PROC_BF544M = 57,

    /// <summary>58</summary>
    TAG_CPU_PROC_BF547 = 58,

    /// <summary>59</summary>
    TAG_CPU_PROC_BF547M = 59,

    /// <summary>60</summary>
    TAG_CPU_PROC_BF548 = 60,

    /// <summary>61</summary>
    TAG_CPU_PROC_BF548M = 61,

    /// <summary>62</summary>
    TAG_CPU_PROC_BF549 = 62,

    /// <summary>63</summary>
    TAG_CPU_PROC_BF549M = 63,

    /// <summary>64</summary>
    TAG_CPU_PROC_BF561 = 64,

    /// <summary>65</summary>
    TAG_CPU_PROC_BF592A = 65,}

    /// <summary>Indicates the silicon revision</summary>
    public enum Tag_CPU_silicon_revision {

    /// <summary>
    /// 0x00010000: Neither the client nor the processor generator have specified a
    /// silicon revision
    /// </summary>
    TAG_CPU_SILICON_REVISION_NONE = 65536,

    /// <summary>
    /// 0x0000ffff: A revision is specified, but the client will accept an object file
    /// that specifies any other revision value
    /// </summary>
    TAG_CPU_SILICON_REVISION_ANY = 65535,
    }

    /// <summary>Indicates the object file format version</summary>
    public enum Tag_File_version {

    /// <summary>0</summary>
    TAG_FILE_VERSION_UNKNOWN = 0,

    /// <summary>1</summary>
    TAG_FILE_VERSION_CURRENT = 1,}


    /// <summary>Identifies different kinds of relocations</summary>
    public enum Relocation
    {
        /// <summary>
        /// Implicitly numbered 0 to 5 from CodeInCode to DataInData, so default(Relocation) is
        /// CodeInCode.
        /// </summary>
        CodeInCode,
        TableInCode,
        BufferInCode,
        ConstInCode,
        CodeInData,
        DataInData,
    }

    /// <summary>Identifies different kinds of relocation types</summary>
    public enum RelocationType {
  /// <summary>
  /// Each suffix is the value in hexadecimal: TypeB is 0xB = 11, TypeE0 is 0xE0 = 224 and TypeEB is
  /// 0xEB = 235. Values 16 to 223 have no member.
  /// </summary>
  TypeB = 11,
  TypeC = 12,
  TypeD = 13,
  TypeE = 14,
  TypeF = 15,
  TypeE0 = 224,
  TypeE1 = 225,
  TypeE2 = 226,
  TypeE3 = 227,
  TypeE4 = 228,
  TypeE5 = 229,
  TypeE6 = 230,
  TypeE7 = 231,
  TypeE8 = 232,
  TypeE9 = 233,
  TypeEA = 234,
  TypeEB = 235,
    }

    
    /// <summary>
    /// Carries one constant, read with a cast such as (int)SharcPubLibInfo.Version; 0x21000000 is
    /// below int.MaxValue, so the cast keeps the value.
    /// </summary>
    public enum SharcPubLibInfo {
        Version=0x21000000,
        
    }
    
    /// <summary>
    /// Describes a symbol of an ELF file
    /// </summary>
    public class ELFSymbol 
    {
        /// <summary>
        /// Strings and references are null until assigned; the constructor marks both offsets as
        /// not found (-1, ELFObjFileManager's OFFSET_UNDEF) and creates the relocation lists.
        /// </summary>
        public string si_symbol;                    //symbol name with possible underscore mangling
        public string si_objectFile;                //the source file in which this symbol was defined
        public string si_archive;                   //the archive file for this symbol (if any)

        /// <summary>
        /// Both offsets are int, so a position above int.MaxValue (2147483647) cannot be stored
        /// here.
        /// </summary>
        public int  si_startOffset;                 //start address of the symbol within the ELF file
        public int  si_endOffset;                   //end address of the symbol within the ELF file

        /// <summary>
        /// These ArrayLists are untyped, so readers cast every entry from object before use.
        /// </summary>
        public System.Collections.ArrayList si_fullRelInfo;                  //full relocation symbol list (if any)
        public System.Collections.ArrayList si_funcRelInfo;                  //function relocation symbol list (if any)
        public System.Collections.ArrayList si_tabRelInfo;                   //variable relocation symbol list (if any)
        public System.Collections.ArrayList si_gblStRelInfo;                 //global variable relocation symbol list (if any)
        public System.Collections.ArrayList si_undefRelInfo;                 //undefined global relocation symbol list (if any)
        public System.Collections.ArrayList si_constRelInfo;                 //constant relocation symbol list (if any)
        public System.Collections.ArrayList si_localRelInfo;                 //local relocation symbol list (if any)
        public System.Collections.ArrayList si_dataSecCodeRel;                //data section and offset info for code relocations
        public System.Collections.ArrayList si_dataSecDataRel;                //data section and offset info for data relocations

        /// <summary>
        /// False unless it is set, because the field has no initializer.
        /// </summary>
        public bool isSWC;                          //is this symbol part of an SWC section? used for IOP file parsing

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public byte[] data;                         //if undefined, a pointer to the location containing the data
        /// <summary>
        /// Object references that start null, like the other reference fields.
        /// </summary>
        public ELFHeader fileHeaderInfo;            //the file header info about the file
        public ELFSectionHeader sectionHeader;      //the associated section header
        public ELFSymbolTableEntry si_symbolTabEntry; //the symbol table entry

        public ELFSymbol()
        {
            si_startOffset = si_endOffset = -1;
            si_fullRelInfo = new System.Collections.ArrayList();
            si_funcRelInfo = new System.Collections.ArrayList();
            si_tabRelInfo = new System.Collections.ArrayList();
            si_gblStRelInfo = new System.Collections.ArrayList();
            si_undefRelInfo = new System.Collections.ArrayList();
            si_constRelInfo = new System.Collections.ArrayList();
            si_localRelInfo = new System.Collections.ArrayList();
            si_dataSecCodeRel = new System.Collections.ArrayList();
            si_dataSecDataRel = new System.Collections.ArrayList();
        }
    }

    /// <summary>
    /// [Serializable] lets binary serialization write every field, including the ArrayLists, so any
    /// object placed in oInBlocks or oOutBlocks must itself be serializable or serialization
    /// throws. Being internal, the class is visible only inside this assembly.
    /// </summary>
    [Serializable]
    internal class ExtModParamInfo
    {
        /// <summary>
        /// All numeric fields are uint, so they default to 0 and cannot hold negatives. A
        /// subtraction that goes below zero in unchecked code wraps, for example 0u - 1 gives
        /// 4294967295.
        /// </summary>
        public uint     nStartAddr;
        public uint     nInputs;
        public uint     nOutputs;
        public uint     pInputs;
        public uint     pOutputs;
        public uint     nGrowth;
        public uint     nGrowthB;
        public uint     pParam;
        public uint     pState;
        public uint     pScratchDM;
        public uint     pScratchPM;
        /// <summary>
        /// Both block lists are null until assigned.
        /// </summary>
        public System.Collections.ArrayList oInBlocks;
        public System.Collections.ArrayList oOutBlocks;

        /// <summary>
        /// A module with the given input and output pin counts, one instance in each growth
        /// dimension and no block lists yet.
        /// </summary>
        public ExtModParamInfo(uint inputs, uint outputs)
        {
            nInputs = inputs;
            nOutputs = outputs;
            nGrowth = 1;
            nGrowthB = 1;
            oInBlocks = new System.Collections.ArrayList();
            oOutBlocks = new System.Collections.ArrayList();
        }
    }
    
    /// <summary>
    /// Interface to generic output headers
    /// </summary>
    public interface IBSOutput
    {
        /// <summary>
        /// Size of the output block
        /// </summary>
        long SizeOutBlock { get;}
    }

    /// <summary>
    /// The hardware lists come back as RALDARENCtrls.SpecificHardware arrays and BSType as an int array,
    /// with lengths chosen by the implementer.
    /// </summary>
    public interface IDSPSharcIC
    {
      /// <summary>
      /// Datamem property
      /// </summary>
      int Datamem
      {
        get;
        set;
      }
      /// <summary>
      /// Returns the inputs
      /// </summary>
      /// <returns>The available inputs</returns>
      RALDARENCtrls.SpecificHardware[] Inputs();
      /// <summary>
      /// Returns the outputs
      /// </summary>
      /// <returns>The available outputs</returns>
      RALDARENCtrls.SpecificHardware[] Outputs();
      /// <summary>
      /// Returns the bitstream
      /// </summary>
      /// <returns>The available bitstreams</returns>
      RALDARENCtrls.SpecificHardware[] Bitstreams();
      /// <summary>
      /// Returns the PCMx inputs
      /// </summary>
      /// <returns>The available PCMx inputs</returns>
      RALDARENCtrls.SpecificHardware[] PCMxInputs();
      /// <summary>
      /// Returns the ticked inputs
      /// </summary>
      /// <returns>The ticked inputs</returns>
      RALDARENCtrls.SpecificHardware[] InputsTicked();
      /// <summary>
      /// Returns the BS types
      /// </summary>
      /// <returns>The BS types</returns>
      int[] BSType();
      /// <summary>
      /// MaxOutputChannels has no setter, unlike the other three counts, so only the implementing
      /// class sets it. The others can be written through the interface.
      /// </summary>
      int LastActiveInputChannel { get; set;  }
      int MaxInputChannels       { get; set;  }
      int MaxOutputChannels      { get;       }
      int MaxBitsteamChannels    { get; set;  }
    }

    /// <summary>
    /// PinTypeList returns an untyped ArrayList, so callers cast its entries. PinData and PinSignal
    /// are read-only through this interface.
    /// </summary>
    public interface ISplTConnection
    {
        /// <summary>Returns the list of possible Pinnames in a List-array.</summary>
        System.Collections.ArrayList    PinTypeList  { get;}
        /// <summary>Updates the Label with the current discovered Pintype</summary>
        string                          CurrentSelection { get;}
        /// <summary>The Pin DataType to be used</summary>
        Analog.BaseLib.Pin.BasePin.PinData PinData { get;}
        /// <summary>The Pin Signal Type to be used</summary>
        Analog.BaseLib.Pin.BasePin.PinSignal PinSignal { get;}

        /// <summary>Changes the pin type on the Blu-block when the type is detected from the schematic</summary>
        bool            ChangeSelection(string type);
    }

    /// <summary>Lists function to be implemented for Generic Input</summary>
    public interface IInSh
    {
        /// <summary>Update LastActiveChannel</summary>
        /// <param name="channel">Channel No</param>
        void UpdateLastActiveChannel(int channel);
        /// <summary>Is input available</summary>
        /// <param name="input">input</param>
        bool IsInputAvailable(int input);
    }
    /// <summary>Interface to generic input headers</summary>
    public interface IGenericInput 
    {
        /// <summary>
        /// To get the DSP resource allocated so far
        /// </summary>
        /// <returns>List of resources</returns>
        System.Collections.ArrayList GetAvailableResources();

        /// <summary>Update LastActiveChannel</summary>
        /// <param name="channel">Channel No</param>
        void UpdateLastActiveChannel(int channel);

        /// <summary>Is input available</summary>
        /// <param name="input">input</param>

        bool IsInputAvailable(int input);

        /// <summary>Schematic detected - Change make sample play and record false </summary>
        /// <param name="val">value to change</param>
        void MakenonschematicloadFalse(bool val);
    }

    /// <summary>
    /// Its GetAvailableResources has the same signature as the ones on IGenericInput, IExt and
    /// IGenBSInput. A class implementing several of these interfaces satisfies all of them with one
    /// public method unless it implements them explicitly.
    /// </summary>
    public interface IOutputPCMxResources 
    {
        /// <summary>
        /// To get the DSP resource allocated by the outputs
        /// </summary>
        /// <returns></returns>
        System.Collections.ArrayList GetAvailableResources();
    }

    /// <summary>
    /// Functions an external module need to implement
    /// </summary>
    public interface IExt
    {
      /// <summary>
      /// ParamBuffer has only a getter, yet callers can still write the returned array element by
      /// element. SizeParameterMem is a separate int, and nothing here ties it to
      /// ParamBuffer.Length.
      /// </summary>
      double[]	ParamBuffer { get; }
      int       SizeParameterMem { get; }
      /// <summary>
      /// Get the resources that this external module wants
      /// </summary>
      /// <returns></returns>
      System.Collections.ArrayList GetAvailableResources();
    /// <summary>
    /// Notification when the algorithm bitmap is changed. 
    /// This in turn instantiated the replacement algorithm object
    /// </summary>
    /// <param name="AlgoName">Algorithm name</param>
    void ChangeAlgorithm(string AlgoName);
    }
    /// <summary>
    /// Every member except Dyn_Open, Dyn_CheckFile and Dyn_GetVersionInfo takes an int named
    /// handle, and every member except the last two returns an int.
    /// </summary>
    public interface ILibDyn
    {
    int Dyn_Open(byte[] contents, int length);
    int Dyn_Close(int handle);
    /// <summary>
    /// The section name is written into a caller-owned StringBuilder, and section content into a
    /// caller-owned byte array at Dyn_GetSectionContent. Each call is given a maxlnth limit, so the
    /// caller sizes the buffer before the call.
    /// </summary>
    int Dyn_GetSectionName(int handle, int sectionindex, int maxlnth, StringBuilder name);
    /// <summary>
    /// Addresses are read back through out int, but Dyn_SetSectionAddress takes a long. A target
    /// above int.MaxValue can therefore be passed in but not read back through these getters.
    /// </summary>
    int Dyn_GetSectionAddress(int handle, int sectionindex, out int address);
    int Dyn_GetSectionLength(int handle, int sectionindex, out int address);
    int Dyn_SetSectionAddress(int handle, int sectionindex, long targetaddress);
    int Dyn_RelocateNow(int handle);
    int Dyn_GetSectionContent(int handle, int sectionindex, int maxlnth, byte[] destination);
    int Dyn_GetEntryPoint(int handle, string entrypoint);
    /// <summary>
    /// The MarshalAs attribute matters only for COM interop: across a COM boundary the out array
    /// travels as a SAFEARRAY of BSTR strings. For purely managed callers it changes nothing.
    /// </summary>
    int Dyn_GetEntryPointSymbols(int handle, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] symbols);
    int Dyn_GetNoSections(int handle);
    /// <summary>
    /// Returns an IntPtr, a pointer-sized value that the garbage collector does not track, rather
    /// than a managed object.
    /// </summary>
    IntPtr Dyn_CheckFile();
    string Dyn_GetVersionInfo();
    }

    /// <summary>
    /// Both members are long and read-only, so values beyond the int range can be reported.
    /// </summary>
    public interface IParam 
    {
        long ParamSize      { get;}
        long ParamOffset    { get;}
    }

    /// <summary>
    /// IBsIn declares the same two members as IInSh and IGenericInput, so one class can implement
    /// all three with a single IsInputAvailable and UpdateLastActiveChannel.
    /// </summary>
    public interface IBsIn
    {
        /// <summary>Is input available</summary>
        /// <param name="input">input</param>
        bool IsInputAvailable(int input);
        /// <summary>Update LastActiveChannel</summary>
        /// <param name="channel">Channel No</param>
        void UpdateLastActiveChannel(int channel);
    }

    
    

    
    
    /// <summary>
    /// IGenBSInput's only member matches the GetAvailableResources on IGenericInput,
    /// IOutputPCMxResources and IExt, so a caller that needs only the resource list can depend on
    /// this interface alone.
    /// </summary>
    public interface IGenBSInput
    {
      /// <summary>
      /// The result is an untyped ArrayList, so every entry comes back as object and must be cast.
      /// </summary>
      System.Collections.ArrayList GetAvailableResources();
    }
}
