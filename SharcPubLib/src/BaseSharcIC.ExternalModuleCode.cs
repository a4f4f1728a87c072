/*
 * Builds the linked code image for the external processing modules in an algorithm list and
 * reports where their entry points land. FormExternalModuleCode first gives each named shared
 * state buffer an address, then walks the modules in order. For each module it either converts and
 * relocates hex instruction strings or takes a DLM image that DLMManager processes, and it appends
 * the result to one byte buffer. FindGlobalAddresses and GetExtModuleListOffset repeat the same
 * ordered walk so that their addresses and offsets match that image. ProcessRelocation and
 * ProcessGlobalStateRelocation patch address fields, using MapAddress to find the field bytes
 * inside the instruction byte layout.
 */
#region Using directives

using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using System.Xml.XPath;
using System.Windows.Forms;

#endregion

namespace SharcPubLib
{
    #region BaseSharcIC

    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        #region FormExternalModuleCode

        /// <summary>
        /// Returns the bytes of one code block for all distinct external modules in aAlgoArray. An
        /// nIdx of 0 selects block A; any other value selects block B. nCodeAAddr, nCodeBAddr and
        /// nTabAddr are the start addresses of the first module. Each later module is placed after
        /// the previous one through oRelInfo.AddAddressOffset. Returns null when no module adds
        /// bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] FormExternalModuleCode(ArrayList aAlgoArray, uint nCodeAAddr, uint nCodeBAddr, uint nTabAddr, uint nIdx)
        {
            ArrayList aUsedModulesList = new ArrayList();
            Byte[] returnBuffer = null;

            // State buffers are handed out one after another from _bufferAddress, so tmpAddr
            // always holds the next free address.
            int tmpAddr = _bufferAddress;
            int runningOffsetCodeA = 0;
            int runningOffsetCodeB = 0;

            // hSecSize maps a section name to its size and hGlobalStateAddr maps it to its
            // assigned address. Both are keyed by name, so every module that names the same
            // section shares one buffer.
            Hashtable hSecSize = new Hashtable();
            Hashtable hGlobalStateAddr = new Hashtable();

            foreach (object oAlgo in aAlgoArray)
            {
                if (((oAlgo as BaseSharcAlgorithm) is ISharcExt))
                {
                    // GlobalStateBuff is read from index 2 as (name, size) pairs. The extra i++ on
                    // the next line plus the loop's own i++ step by two. For example, with
                    // _bufferAddress 0x1000, "a" of size 16 and then "b" of size 8 get 0x1000 and
                    // 0x1010, and tmpAddr ends at 0x1018.
                    for( int i = 2 ; i < ((oAlgo as BaseSharcAlgorithm).GlobalStateBuff.Count) ; i++)
                    {
                        string secName = (string) ( (oAlgo as BaseSharcAlgorithm).GlobalStateBuff[i++] );
                        int secSize = (int) (oAlgo as BaseSharcAlgorithm).GlobalStateBuff[i] ;

                        // When a name appears again with a different size, the size recorded first
                        // is kept and the later one is ignored.
                        if (!hSecSize.Contains(secName))
                            hSecSize.Add(secName , secSize );

                        if (!hGlobalStateAddr.Contains(secName))
                        {
                            hGlobalStateAddr.Add(secName, tmpAddr);
                            tmpAddr += (int) hSecSize[secName];
                        }
                    }
                }
            }

            // oRelInfo carries the current code A, code B and parameter addresses across the loop,
            // plus the state table used by ProcessGlobalStateRelocation.
            RelLinkInfo oRelInfo = new RelLinkInfo();
            oRelInfo.SetBaseAddress(nCodeAAddr, nCodeBAddr, nTabAddr);
            oRelInfo.SetGlobalStateTable(hGlobalStateAddr);
            foreach (object oAlgo in aAlgoArray)
            {
                Hashtable entryPoints = new Hashtable();
                // Each AlgorithmType is linked only once, however many instances of it the list
                // holds. Later instances share the first one's code.
                if (((oAlgo as BaseSharcAlgorithm) is ISharcExt) && (!aUsedModulesList.Contains((oAlgo as BaseSharcAlgorithm).AlgorithmType)))
                {
                    aUsedModulesList.Add((oAlgo as BaseSharcAlgorithm).AlgorithmType);
                    // The offsets from the start of each code block are recorded only in the block
                    // A pass, so the address map is filled once when both blocks are built.
                    if( nIdx == 0 )
                        AddressMapFill((oAlgo as BaseSharcAlgorithm).AlgorithmType + "_bproc", (uint)runningOffsetCodeA);

                    if (nIdx == 0)
                        AddressMapFill((oAlgo as BaseSharcAlgorithm).AlgorithmType + "_proc", (uint)runningOffsetCodeB);

                    if (!IsDLM(oAlgo as BaseSharcAlgorithm))
                    {
                        // The running offsets count instruction words, not bytes.
                        runningOffsetCodeA += (oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count;
                        runningOffsetCodeB += (oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB.Count;

                        // Relocation entries for this module are loaded before its code is
                        // converted. FormByteArrFrmArrList then patches against the addresses
                        // oRelInfo holds now, which are this module's own start addresses.
                        oRelInfo.FillRelInfo((oAlgo as BaseSharcAlgorithm).GlobalRelInfo, (uint)((oAlgo as BaseSharcAlgorithm).ExtModuleVer));
                        // Only the selected block's instruction strings are converted and
                        // appended, but both block lengths still move the addresses forward below.
                        if (nIdx == 0)
                            FormByteArrFrmArrList(ref returnBuffer, (oAlgo as BaseSharcAlgorithm).ExtModuleCode, oRelInfo, nIdx);
                        else
                            FormByteArrFrmArrList(ref returnBuffer, (oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB, oRelInfo, nIdx);

                        // The table memory size is rounded up to an even number before the
                        // parameter address moves forward. For example, a SizeTableMem of 5
                        // advances it by 6, while 4 advances it by 4.
                        if (((oAlgo as BaseSharcAlgorithm).SizeTableMem % 2) == 0)
                            oRelInfo.AddAddressOffset((uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count, (uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB.Count, (uint)(oAlgo as BaseSharcAlgorithm).SizeTableMem);
                        else
                            oRelInfo.AddAddressOffset((uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count, (uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB.Count, (uint)(1 + (oAlgo as BaseSharcAlgorithm).SizeTableMem));
                    }
                    else
                    {
                        // DLM modules are already-built images. DLMManager, loaded from the
                        // design's DYNDLLPath, extracts their sections and their lengths.
                        DLMManager dLMManager = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                        Byte[] ProcessedByteCode = null;
                        // Each list item is a decimal string of one byte. _visaEnabled selects the
                        // compressed instruction image DLM_VISA instead of DLM.
                        if( _visaEnabled)
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();
                        else
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();

                        if (ProcessedByteCode != null)
                        {
                            // The current placement addresses are passed as entryPoints so that
                            // DLMManager can place the module image at them.
                            entryPoints = new Hashtable();
                            entryPoints.Add("Code_A", (int)oRelInfo.nAddrCodeA);
                            entryPoints.Add("Code_B", (int)oRelInfo.nAddrCodeB);
                            entryPoints.Add("Param", (int)oRelInfo.nAddrParam);

                            string entryPoint = string.Empty;
                            // The key of entryPoints that matches the requested block tells
                            // DLMManager which section to return.
                            if (nIdx == 0)
                                entryPoint = "Code_A";
                            else
                                entryPoint = "Code_B";

                            byte[] dlm_section_bytes = dLMManager.GetCodeSectionData(ProcessedByteCode, entryPoints, _visaEnabled, entryPoint);
                            if (dlm_section_bytes != null)
                            {
                                // The extracted section is appended after the bytes already built.
                                // When returnBuffer is still null, the section becomes the whole
                                // buffer.
                                int prefixLen = returnBuffer == null ? 0 : returnBuffer.Length;
                                byte[] mixedBytes = new byte[dlm_section_bytes.Length + prefixLen];
                                for (int i = 0; i < prefixLen; i++)
                                {
                                    mixedBytes[i] = returnBuffer[i];
                                } 
                                for (int i = prefixLen; i < mixedBytes.Length; i++)
                                {
                                    mixedBytes[i] = dlm_section_bytes[i - prefixLen];
                                }
                                returnBuffer = mixedBytes;
                            }
                        }
                        
                        // The addresses move forward by the DLM's own section lengths, with the
                        // same even rounding of table memory used for the other modules.
                        if (((oAlgo as BaseSharcAlgorithm).SizeTableMem % 2) == 0)
                            oRelInfo.AddAddressOffset((uint)dLMManager.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled), (uint)dLMManager.GetSectionLengthCodeB(ProcessedByteCode, _visaEnabled), (uint)(oAlgo as BaseSharcAlgorithm).SizeTableMem);
                        else
                            oRelInfo.AddAddressOffset((uint)dLMManager.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled), (uint)dLMManager.GetSectionLengthCodeB(ProcessedByteCode, _visaEnabled), (uint)(1 + (oAlgo as BaseSharcAlgorithm).SizeTableMem));

                        // In this branch the running offsets are advanced only after the image is
                        // placed. Their values before the change were already recorded in the
                        // address map.
                        runningOffsetCodeA += dLMManager.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled);
                        runningOffsetCodeB += dLMManager.GetSectionLengthCodeB(ProcessedByteCode, _visaEnabled);
                        
                    }
                }
            }
            // Holds the selected block for every distinct module, in list order.
            return returnBuffer;
        }

        #endregion

        #region FindGlobalAddresses

        /// <summary>
        /// Walks the modules in the same order and with the same address steps as
        /// FormExternalModuleCode, but builds no bytes. It returns the global entry-point addresses
        /// that DLM modules report at their placed positions. Modules that are not DLMs only move
        /// the addresses forward and add no entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hashtable FindGlobalAddresses(ArrayList aAlgoArray, uint nCodeAAddr, uint nCodeBAddr, uint nTabAddr)
        {
            Hashtable returnTable = new Hashtable();

            ArrayList aUsedModulesList = new ArrayList();

            RelLinkInfo oRelInfo = new RelLinkInfo();
            // No state table or relocation data is loaded here; only the running base addresses
            // matter.
            oRelInfo.SetBaseAddress(nCodeAAddr, nCodeBAddr, nTabAddr);
            
            foreach (object oAlgo in aAlgoArray)
            {
                Hashtable entryPoints = new Hashtable();
                if (((oAlgo as BaseSharcAlgorithm) is ISharcExt) && (!aUsedModulesList.Contains((oAlgo as BaseSharcAlgorithm).AlgorithmType)))
                {
                    aUsedModulesList.Add((oAlgo as BaseSharcAlgorithm).AlgorithmType);

                    if (!IsDLM(oAlgo as BaseSharcAlgorithm))
                    {
                        if (((oAlgo as BaseSharcAlgorithm).SizeTableMem % 2) == 0)
                            oRelInfo.AddAddressOffset((uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count, (uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB.Count, (uint)(oAlgo as BaseSharcAlgorithm).SizeTableMem);
                        else
                            oRelInfo.AddAddressOffset((uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count, (uint)(oAlgo as BaseSharcAlgorithm).ExtModuleCodeBlockB.Count, (uint)(1 + (oAlgo as BaseSharcAlgorithm).SizeTableMem));
                    }
                    else
                    {
                        DLMManager dLMManager = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                        Byte[] ProcessedByteCode = null;
                        if (_visaEnabled)
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();
                        else
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();

                        if (ProcessedByteCode != null)
                        {
                            entryPoints = new Hashtable();
                            entryPoints.Add("Code_A", (int)oRelInfo.nAddrCodeA);
                            entryPoints.Add("Code_B", (int)oRelInfo.nAddrCodeB);
                            entryPoints.Add("Param", (int)oRelInfo.nAddrParam);

                            // GetGlobalEntryPoints resolves each exported symbol of the DLM
                            // against the current placement addresses.
                            Hashtable entryPointAddr = dLMManager.GetGlobalEntryPoints(ProcessedByteCode, entryPoints);
                            foreach (System.Collections.DictionaryEntry entryPoint in entryPointAddr)
                            {
                                // Hashtable.Add throws when a key is already present, so two DLMs
                                // that export the same symbol name stop the lookup.
                                returnTable.Add(entryPoint.Key, entryPoint.Value);
                            }
                        }

                        // The addresses move forward exactly as in FormExternalModuleCode, so the
                        // addresses found here match the built image.
                        if (((oAlgo as BaseSharcAlgorithm).SizeTableMem % 2) == 0)
                            oRelInfo.AddAddressOffset((uint)dLMManager.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled), (uint)dLMManager.GetSectionLengthCodeB(ProcessedByteCode, _visaEnabled), (uint)(oAlgo as BaseSharcAlgorithm).SizeTableMem);
                        else
                            oRelInfo.AddAddressOffset((uint)dLMManager.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled), (uint)dLMManager.GetSectionLengthCodeB(ProcessedByteCode, _visaEnabled), (uint)(1 + (oAlgo as BaseSharcAlgorithm).SizeTableMem));

                    }
                }
            }
            return returnTable;
        }

        #endregion

        #region IsDLM

        /// <summary>
        /// A module counts as a DLM when either its normal or its compressed image list holds at
        /// least one item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDLM(BaseSharcAlgorithm oAlgo)
        {
            if (((oAlgo.DLM.Count == 0) && (oAlgo.DLM_VISA.Count == 0)))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reports whether the image list the caller needs is present. When isSWC is true, DLM_VISA
        /// must hold items; otherwise DLM must.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckDLMCodeWordCompatibility(BaseSharcAlgorithm oAlgo, bool isSWC)
        {
            bool returnStatus = true;
            if (isSWC)
            {
                if ((oAlgo.DLM_VISA.Count == 0))
                {
                    returnStatus = false;
                }
            }
            else
            {
                if(oAlgo.DLM.Count == 0)
                    returnStatus = false;
            }
            return returnStatus;
        }

        #endregion

        #region GetExtModuleOffsetList

        /// <summary>
        /// Returns the entry-point names, in the same order as the offsets that GetExtModuleOffset
        /// returns, so index i of one list matches index i of the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList GetExtModuleOffsetList(ArrayList algorithmarray)
        {
            return GetExtModuleListOffset(algorithmarray, true);
        }

        /// <summary>
        /// Returns the block A word offsets of each module's entry points, measured from the start
        /// of the linked code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList GetExtModuleOffset(System.Collections.ArrayList algorithmarray)
        {
            //algorithm array has a list of modules that are used for that very link
            //Offset works like a running total, where the length of each module added to
            //the start of buffer address, gets the offset for the next module
            return GetExtModuleListOffset(algorithmarray, false);
        }

        /// <summary>
        /// Returns the AlgorithmType of every DLM module whose image lacks a usable entry point. A
        /// module needs a bproc or proc entry, and it also needs an init entry when
        /// ExtModuleInitOffset is positive. Each type is listed at most once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList CheckEntryPoints(ArrayList algorithmarray)
        {
            ArrayList missingEntryPoints = new ArrayList();
            if (algorithmarray != null)
            {
                foreach (object oAlgo in algorithmarray)
                {
                    if (((oAlgo as BaseSharcAlgorithm) is ISharcExt) && (!missingEntryPoints.Contains((oAlgo as BaseSharcAlgorithm).AlgorithmType)) && IsDLM(oAlgo as BaseSharcAlgorithm))
                    {
                        Byte[] ProcessedByteCode = null;
                        if (_visaEnabled)
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();
                        else
                            ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();

                        if ((ProcessedByteCode != null) && (ProcessedByteCode.Length > 0))
                        {
                            DLMManager dlmMan = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                            // DLMManager returns -1 when an entry is absent, so the proc entry is
                            // checked only when the bproc entry is missing.
                            int offset = dlmMan.GetBProcessEntryPointOffset(ProcessedByteCode, _visaEnabled);
                            if (offset == -1)
                            {
                                offset = dlmMan.GetProcessEntryPointOffset(ProcessedByteCode, _visaEnabled);
                                if (offset == -1)
                                    missingEntryPoints.Add((oAlgo as BaseSharcAlgorithm).AlgorithmType);
                            }

                            // The init entry is required only when the module declares a positive
                            // init offset.
                            if ((oAlgo as BaseSharcAlgorithm).ExtModuleInitOffset > 0)
                            {
                                int initoffset = dlmMan.GetInitEntryPointOffset(ProcessedByteCode, _visaEnabled);
                                if (initoffset == -1 && !missingEntryPoints.Contains((oAlgo as BaseSharcAlgorithm).AlgorithmType))
                                    missingEntryPoints.Add((oAlgo as BaseSharcAlgorithm).AlgorithmType);
                            }
                        }
                    }
                }
            }
            return missingEntryPoints;
        }

        /// <summary>
        /// Computes entry-point names and offsets together so that the two stay parallel.
        /// isListRequested picks which of the two lists is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList GetExtModuleListOffset(ArrayList algorithmarray, bool isListRequested)
        {
            ArrayList aAlgoList = new ArrayList();
            ArrayList returnBuffer = new ArrayList();
            //We need to track offset for all current and previous algorithms for this link.
            //Therefore following variable aims to track the running offset.

            int offset = 0;
            // offset is the block A word position where the current module starts. It grows by
            // each module's block A length.
            if (algorithmarray != null)
            {
                foreach (object oAlgo in algorithmarray)
                {
                    // The "Ext_bproc_" name marks a type as already seen, so each module type adds
                    // its entries only once.
                    if (((oAlgo as BaseSharcAlgorithm) is ISharcExt) && (!aAlgoList.Contains("Ext_bproc_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType)))
                    {
                        if (IsDLM(oAlgo as BaseSharcAlgorithm))
                        {
                            Byte[] ProcessedByteCode = null;
                            if (_visaEnabled)
                                ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM_VISA.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();
                            else
                                ProcessedByteCode = (((oAlgo as BaseSharcAlgorithm).DLM.ToArray(typeof(string)) as String[]).Select(value => Convert.ToByte(value))).ToArray();

                            if (ProcessedByteCode != null)
                            {
                                DLMManager dlmMan = new DLMManager((_doc as IDesignDoc).DYNDLLPath);
                                // A DLM's bproc entry is used when it has one; otherwise its proc
                                // entry is listed under the same Ext_bproc_ name.
                                int tmpOffset = dlmMan.GetBProcessEntryPointOffset(ProcessedByteCode , _visaEnabled);
                                if (tmpOffset >= 0)
                                {
                                        aAlgoList.Add("Ext_bproc_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType);
                                        returnBuffer.Add(offset + tmpOffset);
                                }
                                else
                                {
                                    tmpOffset = dlmMan.GetProcessEntryPointOffset(ProcessedByteCode ,_visaEnabled);
                                    if (tmpOffset >= 0)
                                    {
                                        aAlgoList.Add("Ext_bproc_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType);
                                        returnBuffer.Add(offset + tmpOffset);
                                    }
                                }

                                // The init entry is listed only when the module declares a
                                // positive init offset and the DLM image has that entry.
                                if ((oAlgo as BaseSharcAlgorithm).ExtModuleInitOffset > 0)
                                {
                                    int initoffset = dlmMan.GetInitEntryPointOffset(ProcessedByteCode, _visaEnabled);
                                    if (initoffset >= 0)
                                    {
                                        aAlgoList.Add("Ext_init_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType);
                                        returnBuffer.Add(offset + initoffset);
                                    }
                                }
                                // The DLM's block A section length moves the start position on for
                                // the next module.
                                offset += dlmMan.GetSectionLengthCodeA(ProcessedByteCode, _visaEnabled);
                            }
                        }
                        else
                        {
                            // A module that is not a DLM enters at its first word, and its init
                            // entry lies ExtModuleInitOffset words further on. For example, a
                            // first module of 100 words with an init offset of 10 gives 0 and 10,
                            // and the next module then enters at 100.
                            aAlgoList.Add("Ext_bproc_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType);
                            returnBuffer.Add(offset);

                            if ((oAlgo as BaseSharcAlgorithm).ExtModuleInitOffset > 0)
                            {
                                aAlgoList.Add("Ext_init_" + (oAlgo as BaseSharcAlgorithm).AlgorithmType);
                                returnBuffer.Add((int)(offset + (oAlgo as BaseSharcAlgorithm).ExtModuleInitOffset));
                            }
                            offset += (oAlgo as BaseSharcAlgorithm).ExtModuleCode.Count;
                        }
                    }
                }
            }

            // Without the dedupe in GetExtCallList, both lists here come from the same pass, so
            // their entries correspond one to one.
            if (isListRequested)
                return aAlgoList;
            else
                return returnBuffer;
        }

        /// <summary>
        /// Builds a "call" line and a ".global" line for each ISharcExt algorithm, using its Text.
        /// Unlike the other walks, it does not skip repeated types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList GetExtCallList(ArrayList algorithmarray)
        {
            ArrayList returnBuffer = new ArrayList();
            if (algorithmarray != null)
            {
                foreach (object oAlgo in algorithmarray)
                {
                    if (((oAlgo as BaseSharcAlgorithm) is ISharcExt))
                    {
                        returnBuffer.Add("call " + (oAlgo as BaseSharcAlgorithm).Text.ToString());
                        returnBuffer.Add(".global " + (oAlgo as BaseSharcAlgorithm).Text.ToString());
                    }
                }
            }
            return returnBuffer;
        }

        /// <summary>
        /// Appends one module's hex instruction strings to byteBuffer and relocates the new part in
        /// place. It runs table relocation first, then code relocation, then state relocation.
        /// byteBuffer is replaced by a new, longer array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FormByteArrFrmArrList(ref Byte[] byteBuffer, ArrayList code, RelLinkInfo oRelInfo, uint idx)
        {
            int prefixLen = 0;

            ArrayList aAddrCorrectionList = new ArrayList();
            if (byteBuffer == null)
            {
                prefixLen = 0;
            }
            else
            {
                prefixLen = byteBuffer.Length;
            }


            // A normal instruction is six bytes; a compressed (_visaEnabled) instruction is two.
            int instrSize = 6;

            if (_visaEnabled)
            {
                instrSize = 2;
            }

            // For example, a 600-byte prefix plus 3 normal instructions gives 618 bytes.
            Byte[] mixedBuffer = new byte[prefixLen + (code.Count * instrSize)];
            for (int i = 0; i < prefixLen; i++)
                mixedBuffer[i] = byteBuffer[i];

            for (int i = 0; i < code.Count; i++)
            {
                // Each string holds the instruction as hex digit pairs, most significant first.
                // Normal instructions use 12 digits and compressed ones use 4; a shorter string
                // makes the character indexing throw.
                char[] charInstr = (code[i] as string).ToCharArray();
                mixedBuffer[prefixLen + (i * instrSize)] = Convert.ToByte(charInstr[0].ToString() + charInstr[1].ToString(), 16);
                mixedBuffer[prefixLen + (i * instrSize) + 1] = Convert.ToByte(charInstr[2].ToString() + charInstr[3].ToString(), 16);

                if (!_visaEnabled)
                {
                    mixedBuffer[prefixLen + (i * instrSize) + 2] = Convert.ToByte(charInstr[4].ToString() + charInstr[5].ToString(), 16);
                    mixedBuffer[prefixLen + (i * instrSize) + 3] = Convert.ToByte(charInstr[6].ToString() + charInstr[7].ToString(), 16);
                    mixedBuffer[prefixLen + (i * instrSize) + 4] = Convert.ToByte(charInstr[8].ToString() + charInstr[9].ToString(), 16);
                    mixedBuffer[prefixLen + (i * instrSize) + 5] = Convert.ToByte(charInstr[10].ToString() + charInstr[11].ToString(), 16);
                }
            }

            // Table references use a single base, so buffer index 0 in these entries always means
            // oRelInfo.nAddrParam.
            aAddrCorrectionList.Clear();
            aAddrCorrectionList.Add(oRelInfo.nAddrParam);
            mixedBuffer = ProcessRelocation(mixedBuffer, prefixLen, oRelInfo.aTableInCodeRelInfo , oRelInfo.aConstInCodeRelInfo, aAddrCorrectionList , idx);

            // Code references use buffer index 0 for the code A base and index 1 for the code B
            // base.
            aAddrCorrectionList.Clear();
            aAddrCorrectionList.Add(oRelInfo.nAddrCodeA);
            aAddrCorrectionList.Add(oRelInfo.nAddrCodeB);
            mixedBuffer = ProcessRelocation(mixedBuffer, prefixLen, oRelInfo.aCodeInCodeRelInfo , oRelInfo.aConstInCodeRelInfo, aAddrCorrectionList , idx);

            // The relocation positions are word offsets inside this module, so prefixLen is passed
            // and patching never touches earlier modules.
            mixedBuffer = ProcessGlobalStateRelocation(mixedBuffer, prefixLen, oRelInfo.aBuffInCodeRelInfo, oRelInfo.aConstInCodeRelInfo, oRelInfo.hGlobalStateOffset , idx);

            byteBuffer = mixedBuffer;
        }

        /// <summary>
        /// Adds a base address to each 32-bit address field that aRelInfo lists for block
        /// nBufferIdx. aRelInfo holds pairs of (module &lt;&lt; 16 | buffer index, word offset).
        /// After the base is added, the first matching aConstRelInfo entry is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Byte[] ProcessRelocation(Byte[] aBuffer, int nElementStartOffset, ArrayList aRelInfo, ArrayList aConstRelInfo, ArrayList aBufferAddrList, uint nBufferIdx)
        {
            /*      File Format: [int index][int  addr_buffer_idx][int index][int  addr_buffer_idx]... */

            Byte[] byteArr = new Byte[4];

            // Converts a word offset into a byte offset, with 6 bytes per normal word and 2 per
            // compressed word.
            int WordOffsetSize = 6;

            if (_visaEnabled)
                WordOffsetSize = 2;


            for (int i = 0; i < aRelInfo.Count; i += 2)
            {
                // The high 16 bits select the block that an entry patches and the low 16 bits
                // index aBufferAddrList. For example, 0x00010001 patches block B with the second
                // base.
                int nCombinedEntry = (int)aRelInfo[i];
                int module = nCombinedEntry >> 16;
                int buffer_idx = nCombinedEntry & 0xFFFF;
                if (module != nBufferIdx)
                    continue;

                int nOffset = (int)aRelInfo[i + 1];

                // The address field is the four bytes at word bytes 2 to 5 after MapAddress
                // reorders them. They are read most significant first, so BitConverter,
                // little-endian on this platform, rebuilds the value.
                byteArr[3] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 2)];
                byteArr[2] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 3)];
                byteArr[1] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 4)];
                byteArr[0] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 5)];

                uint nAddr = BitConverter.ToUInt32(byteArr, 0);
                // The stored field holds the offset within the module, and adding the chosen base
                // turns it into an absolute address.
                nAddr += (uint)aBufferAddrList[buffer_idx];

                // aConstRelInfo holds groups of four: (ids with the block in the high 16 bits,
                // word offset, constant, operator character).
                for (int j = 0 ; j < aConstRelInfo.Count ; j += 4)
                {
                    int extractids = (int)aConstRelInfo[j];
                    int extracted_moduleid = extractids >> 16;
                    if (extracted_moduleid != nBufferIdx || (int)aConstRelInfo[j + 1] != nOffset)
                        continue;

                    uint constant = (uint)(int)aConstRelInfo[j + 2];
                    
                    char charOp = (char)(aConstRelInfo[j + 3]);
                    // The operator character selects the operation applied with the constant, as
                    // the cases show. An unlisted character leaves the address unchanged.
                    switch (charOp)
                    {
                        case '\u00E2':
                            nAddr += constant;
                            break;
                        case '\u00E3':
                            nAddr -= constant;
                            break;
                        case '\u00E4':
                            nAddr *= constant;
                            break;
                        case '\u00E5':
                            nAddr /= constant;
                            break;
                        case '\u00E6':
                            nAddr %= constant;
                            break;
                        case '\u00E7':
                            nAddr <<= (int)constant;
                            break;
                        case '\u00E8':
                            nAddr >>= (int)constant;
                            break;
                        case '\u00E9':
                            nAddr &= constant;
                            break;
                        case '\u00EA':
                            nAddr |= constant;
                            break;
                        case '\u00EB' :
                            nAddr ^= constant;
                            break;
                    } 
                    // Only the first constant entry that matches this block and offset is applied.
                    break;
                }

                // The result is written back to the same mapped byte positions, in the same byte
                // order in which it was read.
                byteArr = BitConverter.GetBytes(nAddr);

                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 2)] = byteArr[3];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 3)] = byteArr[2];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 4)] = byteArr[1];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 5)] = byteArr[0];

            }

            return aBuffer;
        }

        /// <summary>
        /// Works like ProcessRelocation, but the base added is the address of a named state buffer.
        /// aRelInfo holds triples of (combined ids, word offset, state name).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Byte[] ProcessGlobalStateRelocation(Byte[] aBuffer, int nElementStartOffset, ArrayList aRelInfo, ArrayList aConstRelInfo, Hashtable aBufferAddrList, uint nBufferIdx)
        {         
            Byte[] byteArr = new Byte[4];

            int WordOffsetSize = 6;

            if (_visaEnabled)
                WordOffsetSize = 2;

            // Only the block half of the combined entry is used here, because the state name picks
            // the base.
            for (int i = 0; i < aRelInfo.Count; i += 3)
            {
                int nCombinedEntry = (int)aRelInfo[i];
                int module = nCombinedEntry >> 16;
                if (module != nBufferIdx)
                    continue;

                int nOffset = (int)aRelInfo[i+1];
                string strState = (string) aRelInfo[i + 2];

                byteArr[3] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 2)];
                byteArr[2] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 3)];
                byteArr[1] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 4)];
                byteArr[0] = aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 5)];

                uint nAddr = BitConverter.ToUInt32(byteArr, 0);
                // aBufferAddrList is the name-to-address table built in FormExternalModuleCode.
                // Every name used here must be present in it.
                nAddr += (uint)(int)aBufferAddrList[strState];

                for (int j = 0; j < aConstRelInfo.Count; j += 4)
                {
                    int extractids = (int)aConstRelInfo[j];
                    int extracted_moduleid = extractids >> 16;
                    if (extracted_moduleid != nBufferIdx || (int)aConstRelInfo[j + 1] != nOffset)
                        continue;

                    uint constant = (uint)(int)aConstRelInfo[j + 2];

                    char charOp = (char)(aConstRelInfo[j + 3]);
                    switch (charOp)
                    {
                        case '\u00E2':
                            nAddr += constant;
                            break;
                        case '\u00E3':
                            nAddr -= constant;
                            break;
                        case '\u00E4':
                            nAddr *= constant;
                            break;
                        case '\u00E5':
                            nAddr /= constant;
                            break;
                        case '\u00E6':
                            nAddr %= constant;
                            break;
                        case '\u00E7':
                            nAddr <<= (int)constant;
                            break;
                        case '\u00E8':
                            nAddr >>= (int)constant;
                            break;
                        case '\u00E9':
                            nAddr &= constant;
                            break;
                        case '\u00EA':
                            nAddr |= constant;
                            break;
                        case '\u00EB':
                            nAddr ^= constant;
                            break;
                    }
                    break;
                }

                byteArr = BitConverter.GetBytes(nAddr);

                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 2)] = byteArr[3];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 3)] = byteArr[2];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 4)] = byteArr[1];
                aBuffer[nElementStartOffset + MapAddress((nOffset * WordOffsetSize) + 5)] = byteArr[0];

            }

            return aBuffer;
        }

        /// <summary>
        /// Turns a byte index in instruction order into its position in the stored byte layout. It
        /// only moves whole 16-bit byte pairs, within groups of 12 bytes (two normal words) or 4
        /// bytes when compressed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int MapAddress(int address)
        {
            int byteOrderOffset = address % 12;
            
            if(_visaEnabled)
                byteOrderOffset = address % 4;
            
            // firstAddress is the start of the group, and byteOrderOffset is the position inside
            // that group.
            int firstAddress = address - byteOrderOffset;

            // In compressed mode the two byte pairs of each 4-byte group swap places. For example,
            // index 1 maps to 3 and index 2 maps to 0.
            if (_visaEnabled)
            {
                switch (byteOrderOffset)
                {
                    case 0:
                    case 1:
                        byteOrderOffset += 2;
                        break;
                    case 2:
                    case 3:
                        byteOrderOffset -= 2;
                        break;
                }
                return (firstAddress + byteOrderOffset);
            }

            // Across a pair of normal words, bytes 0–1 move to 6–7, bytes 2–5 move down to 0–3,
            // bytes 6–9 move up to 8–11, and bytes 10–11 move to 4–5. For example, word offset 1,
            // byte 4 is index 10, which maps to 4.
            switch (byteOrderOffset)
            {
                case 0:
                case 1:
                    byteOrderOffset += 6;
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    byteOrderOffset -= 2;
                    break;
                case 6:
                case 7:
                case 8:
                case 9:
                    byteOrderOffset += 2;
                    break;
                case 10:
                case 11:
                    byteOrderOffset -= 6;
                    break;
            }

            return (firstAddress + byteOrderOffset);
        }
        #endregion


    }
    #endregion
}
