/*
 * Holds the memory sizes, load addresses and settings of a processor IC, and turns each parameter
 * package's local address into an absolute one. SetAddress adds a base taken from addressMap. For
 * static blocks it then either rebuilds dynamic module data through DLMManager or patches
 * relocation words inside the package bytes, using _codeAddress, _genCodeLen, _codeBAddress and
 * _tableAddress, so those must hold the current layout before packages are addressed.
 * FillSymbolAddressTable fills htXMLSymbolAddr and the loader settings from the XML file named by
 * _xmlfilename. Serialization writes frozen data and optional settings, and the type descriptor
 * methods give the editor a property list with internal entries removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Security;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.Logging;



namespace SharcPubLib
{
    /// <summary>
    /// implements Serializable interface. inherits from IC.BaseIC and also IAddressAbstractMetaData
    /// This is the base class for ICs in the workspace and contains all the properties and methods required by ICs
    /// This class is abstract. To be used via derived types. object of this class cannot be created
    /// </summary>
    [Serializable]
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>
        /// Per-IC sizes of the instruction, state, parameter, circular, scratch and table memories,
        /// all unsigned and starting at zero.
        /// </summary>
        public uint InstructionCount = 0, InstructionBCount = 0, StateBuffer32Size = 0, StateBuffer32BSize = 0,
            StateBuffer32CSize = 0, StateBuffer48Size = 0, ParamBufferSize = 0, CircBuffer32Size = 0,
            CircBuffer48Size = 0, CircSIMDBuff32Size = 0, ScratchMemSize = 0,
            ScratchExtPreMemSize = 0, ScratchPMMemSize = 0, ScratchPMPinNum = 0, TableMemSize = 0;
        public string compilererror = null;

        protected System.Collections.ArrayList MemOffsets;
        protected System.Collections.ArrayList BlockProperties;
        protected System.Collections.ArrayList aExtModuleParamInfo;
        protected System.Collections.ArrayList aAddressResolve;
        /// <summary>
        /// Cache of DLMGlobalTable entries, each pairing a parameter name with its relocated bytes.
        /// SetAddress reuses the first matching entry when the document has a password, and
        /// GetObjectData saves the list only for a frozen IC.
        /// </summary>
        protected System.Collections.ArrayList aDLMTables = new System.Collections.ArrayList();
        protected bool bBlockSchematic = false;
        private uint nParamBufferOffset = 0;// this is the local offset within params buffer for pm algos
        protected int nTableParamOffset = 0;
        private uint nMaxBlockMemUsage;
        private uint nNullLinkMemory;
        private bool bFirstDL;
        private uint _offsetparamlocations;
        /// <summary>
        /// Full path of the loader file found by FillSymbolAddressTable, or null when the named
        /// file was missing.
        /// </summary>
        protected string ApplicationLDR = null;
        /// <summary>
        /// Loader argument as FillSymbolAddressTable leaves it: 10 or 2 to 5 kept as read, 2 for
        /// any other value, and 0 when the loader file is missing.
        /// </summary>
        protected int DebugOption = 0;
        //Added for third party LDR support
        public bool _SSnIDEnable = false;
        public int _SSnID = 0;
        public int _maxInputChannels = 1;
        public int _maxOutputChannels = 1;
        public int _maxBitstreamChannels = 1;
        public bool _interleavedBuffer = false;
        public int _extraPrecisionBlock = 0xff;
        public int _data32MemSize = 0;
        public int _data32BMemSize = 0;
        public int _data32CMemSize = 0;
        public int _data48MemSize = 0;
        public int _codeMemSize = 0;
        public int _codeBMemSize = 0;
        public int _paramMemSize = 0;
        public double _mipsValue = 0;
        public double _peakmipsValue = 0;
        public int _versionInfo = 0;

        public bool _backChannelEnabled = false;

        public int _maxGraphval = 2000;

        public bool _startGraph = false;

        public int _lastactiveinputch = 0;

        /// <summary>
        /// _tableAddress, _codeAddress, _genCodeLen and _codeBAddress are the bases SetAddress adds
        /// to relocation words and passes to the dynamic module manager, so they must be set before
        /// packages are addressed.
        /// </summary>
        public int _tableAddress = 0;
        public int _codeAddress = 0;
        public int _bufferAddress = 0;

        /// <summary>
        /// Chooses the DLM_VISA list over DLM as the source bytes for dynamic modules in
        /// SetAddress.
        /// </summary>
        public bool _visaEnabled = false;

        public ArrayList _memValue = new ArrayList();
        public uint _memRdAddress = 0;
        public bool _wordRecieve = false;

        /// <summary>
        /// Added after _codeAddress whenever instruction-side addresses are built. Example: code at
        /// 0x1000, length 0x200 and immInstr 0x10 give 0x1210.
        /// </summary>
        public int _genCodeLen;

        /// <summary>
        /// Base for state-B addresses, added to immStateAddr and to relocation words whose memory
        /// type is nonzero.
        /// </summary>
        public int _codeBAddress = 0;

        public bool _bBypassVersion = false;

        public bool _bMasterBypass = false;

        public int _nInout = 0;

        public int _StatusVal;

        /// <summary>
        /// Raw API selection. _sAPISelection can report a different value when this holds "1".
        /// </summary>
        protected string _apiversionread = "";

        /// <summary>
        /// Maps each symbol name to its address. It must exist before FillSymbolAddressTable runs,
        /// because that method clears it without a null check.
        /// </summary>
        protected Hashtable htXMLSymbolAddr = new Hashtable();

        protected string _xmlfilename = "";

        protected ArrayList ControlArr;

        private int _globalblksize;

        /// <summary>
        /// Serialized only while the IC is frozen.
        /// </summary>
        protected Package ProgramdataB;

        private Package app_ldr;

        private System.Collections.ArrayList AlgoOffset;
        private System.Collections.ArrayList FuncOffset;
        private System.Collections.ArrayList InitOffset;

        protected List<string> compileroutput = new List<string>();

        /// <summary>
        /// Follows _sAPISelection, so when the stored selection is "1" the result also depends on
        /// whether the document has a password.
        /// </summary>
        public uint _CodeGenVer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (_sAPISelection == Resources.uSharc14001)
                {
                    return 0x20000000;//APIV3P1P0
                }
                else
                {
                    return 0x21000000;//APIV2P1P2
                }

            }
        }

        protected BaseSharcIC()
        {
        }

        /// <summary>
        /// Deserialization constructor: reads back the optional entries GetObjectData adds.
        /// </summary>
        protected BaseSharcIC(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            foreach (SerializationEntry e in info)
            {
                switch (e.Name)
                {
                    case Resources.uProgramdataB: ProgramdataB = (Package)e.Value; break;
                    case Resources.uSSnID: _SSnID = (int)e.Value; _SSnIDEnable = true; break;
                    case Resources.ubBypassVersion: _bBypassVersion = (bool)e.Value; break;
                    case Resources.ubMasterBypass: _bMasterBypass = (bool)e.Value; break;
                    case Resources.uDLMTables: aDLMTables = (ArrayList)e.Value; break;
                }
            }
        }

        /// <summary>
        /// This abstract method should call UpdateControlForm method of the iccontrol to refresh
        /// its m_ControlForm member
        /// </summary>
        protected abstract void UpdateControlForms();

        /// <summary>
        /// Asks for a project number when enablessnidDyColumnForUSB is set. Any parsed value below
        /// 4 is stored and turns the feature on, so "2" gives _SSnID 2. A value of 4 or more, or
        /// text that cannot be parsed (a cancelled box returns an empty string), keeps the earlier
        /// number: an enabled number is shown again as a warning, and with none enabled an error
        /// message appears.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSSnID()
        {
            if (enablessnidDyColumnForUSB)
            {

                string sid = Microsoft.VisualBasic.Interaction.InputBox(Resources.uSSnIDPrompt, Resources.uSharcDSPIC, "", 200, 100);


                try
                {
                    if (Int32.Parse(sid) < 4)
                    {
                        _SSnID = Int32.Parse(sid);
                        SigmaMessageBox.Show(Resources.uProject + _SSnID.ToString(), Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        _SSnIDEnable = true;
                    }
                    else if (_SSnIDEnable)
                    {
                        SigmaMessageBox.Show(Resources.uProject + _SSnID.ToString(), Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        SigmaMessageBox.Show(Resources.uSSnIDErrorMsg, Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch
                {
                    // Parse failures land here and get the same handling as an out-of-range
                    // number.
                    if (_SSnIDEnable)
                    {
                        SigmaMessageBox.Show(Resources.uProject + _SSnID.ToString(), Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        SigmaMessageBox.Show(Resources.uSSnIDErrorMsg, Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

            }
        }

        /// <summary>
        /// Adds this class's entries after the base entries. ProgramdataB and aDLMTables are
        /// written only for a frozen IC and _SSnID only when enabled, so whatever reads the stream
        /// back must treat those names as optional. The two bypass flags are always written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            if (_is_frozen)
            {
                info.AddValue(Resources.uProgramdataB, this.ProgramdataB);
            }
            if (_SSnIDEnable == true)
            {
                info.AddValue(Resources.uSSnID, _SSnID);
            }
            info.AddValue(Resources.ubBypassVersion, _bBypassVersion);
            info.AddValue(Resources.ubMasterBypass, _bMasterBypass);
            if (_is_frozen)
            {
                info.AddValue(Resources.uDLMTables, this.aDLMTables);
            }
        }

        /// <summary>
        /// A stored "1" with an open document maps to one of two selections, depending on whether
        /// the document has a password. Any other stored value, or a null document, is returned
        /// unchanged. The setter stores the raw value, so reading it back can differ from what was
        /// set.
        /// </summary>
        public string _sAPISelection
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (_apiversionread == "1" && _doc != null)
                {
                    if ((_doc as IDesignDoc).password != null)
                    { return Resources.uSharc14001; }
                    else return Resources.uSharc14003;
                }
                else
                    return _apiversionread;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _apiversionread = value;
            }
        }


        /// <summary>
        /// Builds one symbol table across all the given IC names. The table is cleared once and
        /// then filled IC by IC, so the first address seen for a name wins and later duplicates are
        /// skipped. Each IC whose XML has a loader entry overwrites the loader path and debug
        /// option set by earlier ICs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FillSymbolAddressTable(string[] aICNames)
        {
            if (IsFeatureAvailable(""))
            {
                SS4SHXML readxmlobj = new SS4SHXML(_xmlfilename);
                htXMLSymbolAddr.Clear();
                foreach (string icname in aICNames)
                {
                    if (readxmlobj.readXml(icname))
                    {
                        foreach (SS4SHSymbolInfo xmlinfoobj in (readxmlobj).oICInfo.symbols)
                        {
                            if (!htXMLSymbolAddr.Contains(xmlinfoobj.name))
                            {
                                string strvalue = xmlinfoobj.address;
                                // Drops the first two characters as a prefix before hex parsing,
                                // so "0x1A2B" becomes "1A2B" and is stored as 6699. Nothing here
                                // catches a malformed address, so it throws out of this method.
                                string newstr = strvalue.Remove(0, 2);
                                UInt32 symaddr = UInt32.Parse(newstr, System.Globalization.NumberStyles.HexNumber);
                                htXMLSymbolAddr.Add(xmlinfoobj.name, symaddr);
                            }
                            
                        }
                        // ICs without a loader entry leave the earlier loader settings in place.
                        if (readxmlobj.oICInfo.ldr != null)
                        {
                            if (File.Exists(readxmlobj.oICInfo.ldr.LDRFullPath))
                            {
                                ApplicationLDR = readxmlobj.oICInfo.ldr.LDRFullPath;

                                // Example: argument 10 stays 10 and 3 stays 3, while 1, 6 or 7 all
                                // become 2.
                                if (readxmlobj.oICInfo.ldr.LDRArgument == 10)
                                {
                                    DebugOption = 10;
                                }
                                else if (readxmlobj.oICInfo.ldr.LDRArgument > 1 && readxmlobj.oICInfo.ldr.LDRArgument < 6)
                                {
                                    DebugOption = readxmlobj.oICInfo.ldr.LDRArgument;
                                }
                                else
                                {
                                    DebugOption = 2;
                                }
                            }
                            else
                            {
                                // A named but missing loader clears both settings, so a later IC
                                // can undo a loader found for an earlier IC.
                                SigmaMessageBox.Show("File not found at " + readxmlobj.oICInfo.ldr.LDRFileName + Resources.uLDRNotfoundMsg, Resources.uLDRNotfoundTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                ApplicationLDR = null;
                                DebugOption = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a package's local address into an absolute one. It changes nothing and returns
        /// true when addressMap is empty or the sender is not a BaseAlgorithm. Any exception makes
        /// it return false, and fields already changed on the package stay changed. Examples are a
        /// missing map key (the Hashtable yields null, which cannot be unboxed) or a static sender
        /// that is not a BaseSharcAlgorithm.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool SetAddress(Package pack)
        {
            try
            {
                if (this.addressMap.Count != 0 && pack.sender is BaseAlgorithm)
                {
                    if (pack.isstatic)
                    {
                        // Keeps the local offset before the address is rebased. Example: local
                        // address 0x20 with a map entry of 0x400 gives algbaseaddress 0x400 and
                        // address 0x420.
                        pack.algbaseaddressoffset = (int)pack.address;
                        // The map must hold boxed uint values, because any other boxed type fails
                        // to unbox here and SetAddress returns false.
                        pack.algbaseaddress = (int)(uint)this.addressMap[((BaseSharcAlgorithm)pack.sender).AlgorithmType];
                        pack.address = pack.address + (uint)this.addressMap[((BaseSharcAlgorithm)pack.sender).AlgorithmType];

                        // Per-type offsets are stored under the type name plus a suffix, and they
                        // feed the instruction and state-B bases below.
                        uint immInstr = (uint)this.addressMap[((BaseSharcAlgorithm)pack.sender).AlgorithmType + "_imminstr"];
                        uint immStateAddr = (uint)this.addressMap[((BaseSharcAlgorithm)pack.sender).AlgorithmType + "_immstateaddr"];
                        if (this.IsDLM(pack.sender as BaseSharcAlgorithm))
                        {
                            byte[] values = null;
                            // With a password, relocated data is cached in aDLMTables by parameter
                            // name and reused, so the library runs at most once per name while the
                            // list keeps that entry.
                            if ((_doc as IDesignDoc).password != null)
                            {
                                bool found = false;
                                foreach (DLMGlobalTable dlmtable in aDLMTables)
                                {
                                    if (dlmtable.paramname == pack.parameterName)
                                    {
                                        pack.values = dlmtable.packdata;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    (_doc as IDesignDoc).SetSHARCToolChain((_doc as IDesignDoc).ActiveToolChain);
                                    DLMManager dlmobject = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                                    // If CheckLibrary returns true, an error is shown and false is
                                    // returned, after the package address has already been
                                    // rebased.
                                    if (dlmobject.CheckLibrary())
                                    {
                                        SigmaMessageBox.Show(Resources.uLibNotFound, Resources.uSharcDSPIC, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                    if (_visaEnabled)
                                    {
                                        // Each string in the list is parsed as one byte, so an
                                        // entry outside 0 to 255 throws and SetAddress returns
                                        // false.
                                        values = ((pack.sender as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(String)) as String[]).Select(p => byte.Parse(p)).ToArray();
                                    }
                                    else
                                    {
                                        values = ((pack.sender as BaseSharcAlgorithm).DLM.ToArray(typeof(String)) as String[]).Select(p => byte.Parse(p)).ToArray();
                                    }
                                    if (values != null)
                                    {
                                        Hashtable info = new Hashtable();
                                        // The three values handed to GetParamData are the same
                                        // bases the non-DLM branch adds to relocation words:
                                        // instruction base, state-B base and table base.
                                        info.Add(Resources.uimmInstr, (Int32)(immInstr + this._codeAddress + this._genCodeLen));
                                        info.Add(Resources.uimmStateAddr, (Int32)(immStateAddr + this._codeBAddress));
                                        info.Add(Resources.upaddr, (Int32)(this._tableAddress + pack.algbaseaddress));
                                        pack.values = dlmobject.GetParamData(values, info);
                                        this.aDLMTables.Add(new DLMGlobalTable(pack.parameterName, pack.values));
                                    }
                                }
                            }
                            else
                            {
                                // Without a password the data is rebuilt on every call, and a new
                                // entry is appended each time, even for a name already in
                                // aDLMTables.
                                DLMManager dlmobject = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                                if (_visaEnabled)
                                {
                                    values = ((pack.sender as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(String)) as String[]).Select(p => byte.Parse(p)).ToArray();
                                }
                                else
                                {
                                    values = ((pack.sender as BaseSharcAlgorithm).DLM.ToArray(typeof(String)) as String[]).Select(p => byte.Parse(p)).ToArray();
                                }
                                if (values != null)
                                {
                                    Hashtable info = new Hashtable();
                                    info.Add(Resources.uimmInstr, (Int32)(immInstr + this._codeAddress + this._genCodeLen));
                                    info.Add(Resources.uimmStateAddr, (Int32)(immStateAddr + this._codeBAddress));
                                    info.Add(Resources.upaddr, (Int32)(this._tableAddress + pack.algbaseaddress));
                                    pack.values = dlmobject.GetParamData(values, info);
                                    this.aDLMTables.Add(new DLMGlobalTable(pack.parameterName, pack.values));
                                }
                            }
                        }
                        else//non-dlm 
                        {
                            //Globaldata Previous
                            if ((pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo.Count > 0)
                            {
                                // Element 0 of GlobalDataRelInfo is a count. With ExtModuleVer
                                // above zero, that many pairs of info word and offset follow, and
                                // counter steps once in the body and once in the loop header. With
                                // count 2, counter 1 reads info [1] and offset [2], counter 3
                                // reads [3] and [4], and the loop stops at 5.
                                if ((pack.sender as BaseSharcAlgorithm).ExtModuleVer > 0)
                                {
                                    for (int counter = 1; counter <= (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo[0] * 2; counter++)
                                    {
                                        Int32 paraminfo = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo[counter++];
                                        // The low 16 bits of the info word choose the base:
                                        // nonzero uses the state-B base, zero uses the instruction
                                        // base.
                                        Int32 memType = paraminfo & 0xffff;
                                        Int32 offset = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo[counter];
                                        // Offsets count 32-bit words, read most significant byte first as they are written back below, so offset 3 covers bytes 12
                                        // to 15 of pack.values. An offset past the end throws and
                                        // SetAddress returns false.
                                        Int32 AddrConst = System.BitConverter.ToInt32(new byte[] { pack.values[(offset * 4) + 3], pack.values[(offset * 4) + 2], pack.values[(offset * 4) + 1], pack.values[offset * 4] }, 0);
                                        if (memType != 0) //ALGO_STATE_B
                                        {
                                            AddrConst = AddrConst + _codeBAddress + (Int32)immStateAddr;
                                        }
                                        else//ALGO_STATE
                                        {
                                            AddrConst = AddrConst + _codeAddress + _genCodeLen + (Int32)immInstr;
                                        }
                                        // The sum is written back into the same four bytes, most
                                        // significant byte first. Example: a word read as 0x10
                                        // with _codeAddress 0x1000, _genCodeLen 0x200 and immInstr
                                        // 0x4 becomes 0x1214, stored as 00 00 12 14.
                                        pack.values[(offset * 4) + 3] = (byte)(AddrConst & 0xff);
                                        pack.values[(offset * 4) + 2] = (byte)((AddrConst & 0xff00) >> 8);
                                        pack.values[(offset * 4) + 1] = (byte)((AddrConst & 0xff0000) >> 16);
                                        pack.values[(offset * 4)] = (byte)((AddrConst & 0xff000000) >> 24);
                                    }
                                }
                                else
                                {
                                    // With ExtModuleVer zero or below, elements 1 to count are
                                    // plain offsets, and every one is relocated against the
                                    // instruction base.
                                    for (int counter = 1; counter <= (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo[0]; counter++)
                                    {
                                        Int32 offset = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo[counter];
                                        Int32 AddrConst = System.BitConverter.ToInt32(new byte[] { pack.values[(offset * 4) + 3], pack.values[(offset * 4) + 2], pack.values[(offset * 4) + 1], pack.values[offset * 4] }, 0);
                                        AddrConst = AddrConst + _codeAddress + _genCodeLen + (Int32)immInstr;
                                        pack.values[(offset * 4) + 3] = (byte)(AddrConst & 0xff);
                                        pack.values[(offset * 4) + 2] = (byte)((AddrConst & 0xff00) >> 8);
                                        pack.values[(offset * 4) + 1] = (byte)((AddrConst & 0xff0000) >> 16);
                                        pack.values[(offset * 4)] = (byte)((AddrConst & 0xff000000) >> 24);
                                    }
                                }

                            }
                            //GlobalDataRelInfo2
                            if ((pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2.Count > 0)
                            {
                                // GlobalDataRelInfo2 uses the same two layouts, but every word is
                                // relocated against _tableAddress plus the block's base address,
                                // whatever its info word holds.
                                if ((pack.sender as BaseSharcAlgorithm).ExtModuleVer > 0)
                                {
                                    for (int counter = 1; counter <= (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2[0] * 2; counter++)
                                    {
                                        Int32 paraminfo = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2[counter++];
                                        Int32 offset = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2[counter];
                                        Int32 AddrConst = System.BitConverter.ToInt32(new byte[] { pack.values[(offset * 4) + 3], pack.values[(offset * 4) + 2], pack.values[(offset * 4) + 1], pack.values[offset * 4] }, 0);
                                        // Example: a word read as 0x8 with _tableAddress 0x2000
                                        // and algbaseaddress 0x400 becomes 0x2408.
                                        AddrConst = AddrConst + _tableAddress + pack.algbaseaddress;
                                        pack.values[(offset * 4) + 3] = (byte)(AddrConst & 0xff);
                                        pack.values[(offset * 4) + 2] = (byte)((AddrConst & 0xff00) >> 8);
                                        pack.values[(offset * 4) + 1] = (byte)((AddrConst & 0xff0000) >> 16);
                                        pack.values[(offset * 4)] = (byte)((AddrConst & 0xff000000) >> 24);
                                    }
                                }
                                else
                                {
                                    for (int counter = 1; counter <= (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2[0]; counter++)
                                    {
                                        Int32 offset = (Int32)(pack.sender as BaseSharcAlgorithm).GlobalDataRelInfo2[counter];
                                        Int32 AddrConst = System.BitConverter.ToInt32(new byte[] { pack.values[(offset * 4) + 3], pack.values[(offset * 4) + 2], pack.values[(offset * 4) + 1], pack.values[offset * 4] }, 0);
                                        AddrConst = AddrConst + _tableAddress + pack.algbaseaddress;
                                        pack.values[(offset * 4) + 3] = (byte)(AddrConst & 0xff);
                                        pack.values[(offset * 4) + 2] = (byte)((AddrConst & 0xff00) >> 8);
                                        pack.values[(offset * 4) + 1] = (byte)((AddrConst & 0xff0000) >> 16);
                                        pack.values[(offset * 4)] = (byte)((AddrConst & 0xff000000) >> 24);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-static blocks are looked up by their Text rather than AlgorithmType,
                        // and their data gets no relocation.
                        pack.algbaseaddressoffset = (int)pack.address;

                        pack.algbaseaddress = (int)(uint)this.addressMap[((BaseAlgorithm)pack.sender).Text];
                        pack.address = pack.address + (uint)this.addressMap[((BaseAlgorithm)pack.sender).Text];
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passing true skips this object's own custom descriptor, so this call and the similar
        /// ones below return the default reflection answers without calling back into these
        /// methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        
        /// <summary>
        /// Reports this instance as the owner of every property, so the editor reads and writes
        /// values on it directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        
        /// <summary>
        /// Starts from the default property list for the given attributes and copies every property
        /// except the internal names listed, which keeps those names out of the editor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection pdcol = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection pdcolnew = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor pd in pdcol)
            {

                if (pd.Name != Resources.uIsFrozen && pd.Name != Resources.ualgoHasMIPS && pd.Name !=
                    Resources.ualgoMIPS && pd.Name != Resources.uNDMA && pd.Name != Resources.uCheckSum && pd.Name != Resources.uGraph
                    && pd.Name != Resources.uHiddenProperty)
                {
                    pdcolnew.Add(pd);
                }
            }

            return pdcolnew;

        }

        /// <summary>
        /// Returns the unfiltered default list. Only the overload that takes attributes hides the
        /// internal properties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }
    }
}
