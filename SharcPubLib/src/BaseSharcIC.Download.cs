/*
 * Pushes a SHARC design's runtime configuration to the chip as a series of write packages, and
 * loads a boot image from a file. SendParameterInfo writes channel limits and flags, then the
 * block-schematic memory table, one package per external module, and one per non-empty
 * address-resolve entry. DownloadProgram sends its packages in a fixed order: a reset command,
 * then the code generator version, then the optional second program package, then the main
 * program. BootKernel is a separate path that reads an LDR file, optionally patches it, reverses
 * the bit order of every byte, and writes it out. The macro list properties build new name lists
 * on each call, and some of them grow when bBlockSchematic is set.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using Analog.BaseLib;
using Analog.BaseLib.IC;

using Analog.Logging;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>
        /// Sends up to four kinds of package in order. First is a 4-byte header at address 0. Then
        /// comes the memory-range table, only for block schematics. Then one package per external
        /// module and one per address-resolve entry that has symbols. Each package is named from
        /// this.Text plus a resource suffix, and later ones add the loop index. It is marked
        /// non-exported and handed to Write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SendParameterInfo()
        {
            // The casts keep only the low byte of each channel count. Byte 2 is 1 when VISA is
            // enabled. Byte 3 packs two flags: interleaved buffer in bit 0 and master bypass in
            // bit 4. With both set it is 0x11; with only bypass set it is 0x10.
            byte[] Values = new byte[4];
            Values[0] = (byte)_maxInputChannels;
            Values[1] = (byte)_maxOutputChannels;
            Values[2] = (byte)(_visaEnabled ? 1 : 0);
            Values[3] = (byte)((_interleavedBuffer ? 1 : 0) | (_bMasterBypass ? 0x10 : 0));

            Package oInPackChan = new Package(this, this, this.Text + FixIntLib.Properties.Resources.IODataString, -1);
            oInPackChan.parameterName = this.Text + FixIntLib.Properties.Resources.IODataString;
            oInPackChan.FriendlyName = FixIntLib.Properties.Resources.MaximumInOutPackage;
            oInPackChan.mode = AccessModes.Write;
            oInPackChan.export = false;
            oInPackChan.address = 0;
            oInPackChan.values = Values;

            Write(oInPackChan);

            if (bBlockSchematic == true)
            {
                // The table holds every MemOffsets entry, followed by every BlockProperties entry.
                // With 3 offsets and 2 properties, slots 0–2 are offsets and slots 3–4 are
                // properties.
                double[] ScratchPMMemInfo = new double[MemOffsets.Count + BlockProperties.Count];

                // When both lists are empty the array has length zero, and no memory-range package
                // is written.
                if (ScratchPMMemInfo.Length > 0)
                {
                    for (int zz = 0; zz < MemOffsets.Count; zz++)
                    {
                        // Each entry is cast to uint before being stored as a double, because the
                        // package takes its values through DoubleValues.
                        ScratchPMMemInfo[zz] = (uint)(MemOffsets[zz]);
                    }
                    for (int zz = 0; zz < BlockProperties.Count; zz++)
                    {
                        ScratchPMMemInfo[zz + MemOffsets.Count] = (uint)(BlockProperties[zz]);
                    }

                    FixInt32ArrayPackage datapack1 = new FixInt32ArrayPackage(this, this, this.Text + FixIntLib.Properties.Resources.MemRangesString, 32, 0,
                                                                              MemOffsets.Count + BlockProperties.Count);
                    datapack1.DoubleValues = ScratchPMMemInfo;
                    datapack1.parameterName = this.Text + FixIntLib.Properties.Resources.MemRangesString;
                    datapack1.FriendlyName = FixIntLib.Properties.Resources.MemMapOutsideProc;
                    datapack1.mode = AccessModes.Write;
                    datapack1.export = false;
                    // The table is placed one word past the PM scratch area. For example, a
                    // ScratchPMMemSize of 64 puts it at address 65.
                    datapack1.address = 1 + this.ScratchPMMemSize;
                    Write(datapack1);
                }
            }

            if (this.aExtModuleParamInfo != null)
            {
                FixInt32ArrayPackage oExtPack;
                ExtModParamInfo oExtIO;
                double[] pExtModuleInfo;
                uint nArraySize;

                // Each module's buffer has one word pair per input or output block, followed by
                // ten scalar fields. For 2 inputs and 1 output, nArraySize is 3 and the length is
                // 16. Slots 0, 2 and 4 hold the address, slots 1, 3 and 5 stay 0, and slots 6–15
                // hold the fields.
                for (int zz = 0; zz < aExtModuleParamInfo.Count; zz++)
                {
                    oExtIO = (ExtModParamInfo)aExtModuleParamInfo[zz];
                    nArraySize = (uint)(oExtIO.oInBlocks.Count + oExtIO.oOutBlocks.Count);
                    pExtModuleInfo = new double[10 + 2*nArraySize];

                    for (int yy = 0; yy < oExtIO.oInBlocks.Count; yy++)
                    {
                        // Every input block gets the same value: _tableAddress plus
                        // ScratchPMMemSize plus the MemOffsets count plus 1. Only even slots are
                        // filled.
                        pExtModuleInfo[yy * 2] = this._tableAddress + this.ScratchPMMemSize + this.MemOffsets.Count+1;
                    }
                    for (int yy = 0; yy < oExtIO.oOutBlocks.Count; yy++)
                    {
                        // Output block pairs follow the input pairs, so the index starts after
                        // oInBlocks.Count pairs. They get the same address as the inputs.
                        pExtModuleInfo[(oExtIO.oInBlocks.Count + yy) * 2] = this._tableAddress + this.ScratchPMMemSize + this.MemOffsets.Count+1;
                    }
                    // The ten trailing fields always start at index 2*nArraySize, right after the
                    // last block pair. Their order here is the order the chip receives them.
                    pExtModuleInfo[2 * nArraySize] = oExtIO.nInputs;
                    pExtModuleInfo[2 * nArraySize + 1] = oExtIO.nOutputs;
                    pExtModuleInfo[2 * nArraySize + 2] = oExtIO.pInputs;
                    pExtModuleInfo[2 * nArraySize + 3] = oExtIO.pOutputs;
                    pExtModuleInfo[2 * nArraySize + 4] = oExtIO.nGrowth;
                    pExtModuleInfo[2 * nArraySize + 5] = oExtIO.nGrowthB;
                    pExtModuleInfo[2 * nArraySize + 6] = oExtIO.pParam;
                    pExtModuleInfo[2 * nArraySize + 7] = oExtIO.pState;
                    pExtModuleInfo[2 * nArraySize + 8] = oExtIO.pScratchDM;
                    pExtModuleInfo[2 * nArraySize + 9] = oExtIO.pScratchPM;
                    oExtPack = new FixInt32ArrayPackage(this, this, this.Text + FixIntLib.Properties.Resources.ExternalModuleParamString + zz.ToString(), 32, 0,
                                                        pExtModuleInfo.Length);
                    oExtPack.DoubleValues = pExtModuleInfo;
                    oExtPack.parameterName = this.Text + FixIntLib.Properties.Resources.ExternalModuleParamString + zz.ToString();
                    oExtPack.FriendlyName = FixIntLib.Properties.Resources.ExternalBlockParameters + zz.ToString();
                    oExtPack.mode = AccessModes.Write;
                    oExtPack.export = false;
                    // Each module package goes to the module's own nStartAddr, not to a location
                    // relative to the parameter table.
                    oExtPack.address = oExtIO.nStartAddr;
                    Write(oExtPack);
                }
            }
            if (this.aAddressResolve != null)
            {
                FixInt32ArrayPackage oExtPack;
                ExtSymbolInfo oExtIO;
                uint[] pExtModuleInfo;
                uint nArraySize;

                // Entries with no symbols are skipped entirely. Because of that, the zz suffix in
                // names can have gaps.
                for (int zz = 0; zz < aAddressResolve.Count; zz++)
                {
                    oExtIO = (ExtSymbolInfo)aAddressResolve[zz];
                    nArraySize = (uint)(oExtIO.oSymbols.Count);
                    if (nArraySize > 0)
                    {
                        // Element 0 repeats the entry's start address, and elements 1..n hold
                        // getAddress(0..n-1). Two symbols therefore give a three-word package.
                        pExtModuleInfo = new uint[nArraySize + 1];
                        pExtModuleInfo[0] = oExtIO.nStartAddr;

                        for (int yy = 0; yy < nArraySize; yy++)
                        {
                            pExtModuleInfo[yy + 1] = oExtIO.getAddress(yy);
                        }
                        // The uint values are copied into doubles one by one, because
                        // FixInt32ArrayPackage is filled through DoubleValues.
                        double[] pDAddress = new double[pExtModuleInfo.Length];

                        for (int yy = 0; yy < pExtModuleInfo.Length; yy++)
                            pDAddress[yy] = pExtModuleInfo[yy];
                        oExtPack = new FixInt32ArrayPackage(this, this, this.Text + FixIntLib.Properties.Resources.AddressResolveParamString + zz.ToString(), 32, 0,
                                                            pExtModuleInfo.Length);
                        oExtPack.DoubleValues = pDAddress;
                        oExtPack.parameterName = this.Text + FixIntLib.Properties.Resources.AddressResolveParamString + zz.ToString();
                        oExtPack.FriendlyName = FixIntLib.Properties.Resources.AddressOfModule + zz.ToString();
                        oExtPack.mode = AccessModes.Write;
                        oExtPack.export = false;
                        // The target is one word below nStartAddr, measured from _tableAddress.
                        // For example, nStartAddr 500 and _tableAddress 400 give 99. If nStartAddr
                        // is not above _tableAddress, the uint arithmetic wraps around instead of
                        // going negative.
                        oExtPack.address = oExtIO.nStartAddr - 1 - (uint)(this._tableAddress);
                        Write(oExtPack);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each compileroutput line to a file named _LastCompile.txt, creating it or
        /// overwriting it. The file goes in a folder built from this.Name and the document's base
        /// name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DumpOutputMessagetoFile()
        {
            string FullDocument = this.Document.Name;
            char[] delims = { '\\', '.' };

            // The split happens on backslashes and dots, and the first non-empty piece is kept. So
            // "design.dspproj" gives "design", but a name that starts with a drive path gives the
            // drive piece. An empty name leaves no pieces, and indexing dArray[0] throws.
            string[] dArray = FullDocument.Split(delims, StringSplitOptions.RemoveEmptyEntries);

            FullDocument = dArray[0];

            FileStream FileObject;
            StreamWriter SWObject;

            string tmpFolder = Directory.GetCurrentDirectory();
            // now for write
            if (tmpFolder != (Directory.GetParent(tmpFolder).FullName + "\\" + this.Name + "\\" +
                    FullDocument))
            {
                // CreateDirectory does nothing when the folder already exists, so repeated calls
                // are harmless.
                Directory.CreateDirectory(Path.Combine(this.Name, FullDocument));
                FileObject = new FileStream((this.Name + "\\" + FullDocument + "\\_LastCompile.txt"),
                    FileMode.Create, FileAccess.Write);
                SWObject = new StreamWriter(FileObject);
            }
            else
            {
                // Writing to .. places the file in the <Name> folder, the same place the other
                // branch's path would resolve to.
                FileObject = new FileStream(("..\\_LastCompile.txt"), FileMode.Create, FileAccess.Write);
                SWObject = new StreamWriter(FileObject);
            }
            foreach (string Single in compileroutput)
            {
                SWObject.WriteLine(Single);
            }
            // Closing the writer also closes the underlying FileStream. An exception while writing
            // would skip this Close.
            SWObject.Close();
        }


        /// <summary>
        /// Returns false, after showing the error in a message box, if the LDR file cannot be
        /// opened. Otherwise it returns the result of writing the whole image as one package
        /// through app_ldr. That field is left holding the package after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool BootKernel(string ApplicationLDR, int DebugOption)
        {
            ParseLDR UpdateCore = new ParseLDR();

            BinaryReader LDRFile = null;
            try
            {
                LDRFile = new BinaryReader(new FileStream(ApplicationLDR, FileMode.Open, FileAccess.Read));
            }
            catch (Exception ex)
            {
                SigmaMessageBox.Show(ex.Message, FixIntLib.Properties.Resources.CaptionAlert, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (LDRFile != null)
                    LDRFile.Close();
                return false;
            }

            // The whole file is read in one call. The cast to int limits this to files under 2 GB.
            byte[] LDRdata =
                LDRFile.ReadBytes((int)LDRFile.BaseStream.Length);

            // DebugOption 0 leaves the image untouched, and 6 is passed to Replace as 10. Any
            // other value is passed unchanged, so 3 stays 3. The patch runs before the bit
            // reversal, so Replace sees the bytes exactly as stored in the file.
            if (DebugOption == 6)
            {
                UpdateCore.Replace(LDRdata, 0x12345678, DebugOption + 4);
            }
            else if (DebugOption != 0)
            {
                UpdateCore.Replace(LDRdata, 0x12345678, DebugOption);
            }

            app_ldr = new Package(this, this, 0, LDRdata.Length);

            // Reverses the bit order within each byte. The mask walks from bit 7 down to bit 0,
            // and each set bit enters at bit 7 before being shifted right by the later steps. So
            // 0x01 becomes 0x80, and 0x03 becomes 0xC0.
            for (int xx = 0; xx < LDRdata.Length; xx++)
            {
                byte data = 0;
                byte bitmask = 0;
                // The loop ends when the byte mask shifts from 0x01 to 0. That is eight steps per
                // byte.
                for (bitmask = (1 << 7); Convert.ToInt32(bitmask) > 0; bitmask = (byte)(bitmask >> 1))
                {
                    data = (byte)(data >> 1);
                    byte tmp = (byte)(LDRdata[xx] & bitmask);
                    if (tmp != 0)
                        data = (byte)(data | (1 << 7));
                }
                LDRdata[xx] = data;
            }

            // The reader is only closed after the image has been copied and changed. A failure
            // between opening and here would leave the file open.
            LDRFile.Close();

            app_ldr.parameterName = FixIntLib.Properties.Resources.DataString;
            app_ldr.mode = AccessModes.Write;
            app_ldr.values = LDRdata;
            // The second argument to Write is true only on this boot-image path.
            return Write(app_ldr, true);
        }

        /// <summary>
        /// Does nothing and returns false when Programdata is null. Otherwise it returns the result
        /// of writing Programdata. The result of writing ProgramdataB is not checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DownloadProgram()
        {
            if (this.Programdata != null)
            {
                // Each download starts with a new, empty otherpacks list.
                this.otherpacks = new ArrayList();
                DisplayExtModuleInfoMessage();
                // The reset goes out before the version and the program data, and it includes a
                // 100 ms pause. Moving these calls would change the order the chip receives
                // packages.
                SendResetCmd();
                SendVersionInfo();
                // The second program package is sent only when it exists and holds at least one
                // byte.
                if (ProgramdataB != null)
                {
                    if (ProgramdataB.values != null)
                    {
                        if (ProgramdataB.values.Length > 0)
                            base.Write(ProgramdataB);
                    }
                }
                // The program packages go through base.Write rather than Write, unlike the reset
                // and version packages.
                return base.Write(Programdata);
            }
            return false;
        }

        /// <summary>
        /// Shows the external-module memory notice only once, because bFirstDL stays true after the
        /// first display. It assumes aExtModuleParamInfo is non-null, since its Count is read
        /// without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayExtModuleInfoMessage()
        {
            if (aExtModuleParamInfo.Count > 0)
            {
                if (!bFirstDL)
                {
                    SigmaMessageBox.Show(FixIntLib.Properties.Resources.ExtModMemDMPM, FixIntLib.Properties.Resources.CaptionAlert, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    bFirstDL = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendResetCmd()
        {
            // The word sent is 0 when _wordRecieve is set and 1 otherwise. BitConverter gives host
            // byte order, and the Reverse turns that into big-endian on a little-endian host, so 1
            // is sent as 00 00 00 01.
            byte[] data = BitConverter.GetBytes(_wordRecieve ? 0 : 1);
            Array.Reverse(data);
            Package pack = new Package(this, this, 0, 4);
            pack.values = data;
            pack.parameterName = FixIntLib.Properties.Resources.ResetString;
            pack.FriendlyName = FixIntLib.Properties.Resources.ResetString;
            pack.mode = AccessModes.Write;
            Write(pack);
            // The reset package is written and also kept in OtherPacks.
            this.OtherPacks.Add(pack);

            // Blocks the calling thread for 100 ms after the reset, before anything else is sent.
            System.Threading.Thread.Sleep(100);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendVersionInfo()
        {
            // The value is reversed into big-endian order the same way as the reset word, on a
            // little-endian host.
            byte[] data = BitConverter.GetBytes(_CodeGenVer);
            Array.Reverse(data);
            Package pack = new Package(this, this, 0, 4);
            pack.values = data;
            pack.parameterName = FixIntLib.Properties.Resources.CodeGenVersionString;
            pack.FriendlyName = FixIntLib.Properties.Resources.CodeGenVersionString;
            pack.mode = AccessModes.Write;
            // When _bBypassVersion is set, the package is built but neither written nor recorded
            // in OtherPacks.
            if (!_bBypassVersion)
            {
                Write(pack);
                this.OtherPacks.Add(pack);
            }
        }
        /// <summary>
        /// Returns the larger of the two channel limits. For example, 8 inputs and 2 outputs give
        /// 8.
        /// </summary>
        public int SizeOffsetIO
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Math.Max(_maxInputChannels, _maxOutputChannels);
            }
        }
        /// <summary>
        /// Returns a new list on each call, so callers may change it freely. It holds 13 pointer
        /// macro names, plus four more memory-table names when bBlockSchematic is set, for 17 in
        /// total.
        /// </summary>
        public ArrayList PointerRegisterMacros
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();

                list.Add(FixIntLib.Properties.Resources.AddressInXString);
                list.Add(FixIntLib.Properties.Resources.AddressOutXString);
                list.Add(FixIntLib.Properties.Resources.AddressInYString);
                list.Add(FixIntLib.Properties.Resources.AddressOutYString);
                list.Add(FixIntLib.Properties.Resources.AddressInDagString);
                list.Add(FixIntLib.Properties.Resources.AddressOutDagString);
                list.Add(FixIntLib.Properties.Resources.AddressInJString);
                list.Add(FixIntLib.Properties.Resources.AddressOutJString);
                list.Add(FixIntLib.Properties.Resources.AddressInTimerString);
                list.Add(FixIntLib.Properties.Resources.AddressOutTimerString);
                list.Add(FixIntLib.Properties.Resources.AddressInCacheString);
                list.Add(FixIntLib.Properties.Resources.AddressOutCacheString);
                list.Add(FixIntLib.Properties.Resources.AddressInDAIString);
                if (bBlockSchematic)
                {
                    list.Add(FixIntLib.Properties.Resources.AddressMemInfo);
                    list.Add(FixIntLib.Properties.Resources.AddressOffsets);
                    list.Add(FixIntLib.Properties.Resources.AddressExtModParam);
                    list.Add(FixIntLib.Properties.Resources.AddressAddrResolve);
                }
                return list;
            }
        }

        /// <summary>
        /// Always returns the same 10 names in a fixed order, with no dependence on
        /// bBlockSchematic.
        /// </summary>
        public ArrayList ModifyRegisterMacros
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();

                list.Add(FixIntLib.Properties.Resources.InBufferIString);
                list.Add(FixIntLib.Properties.Resources.OutBufferIString);
                list.Add(FixIntLib.Properties.Resources.ndxMemRangewithOffset);
                list.Add(FixIntLib.Properties.Resources.StartMemRange);
                list.Add(FixIntLib.Properties.Resources.EndMemRange);
                list.Add(FixIntLib.Properties.Resources.CommonMemEquation);
                
                list.Add(FixIntLib.Properties.Resources.ndxModifyXOutIBuffer);
                list.Add(FixIntLib.Properties.Resources.ndxModifyYOutIBuffer);
                list.Add(FixIntLib.Properties.Resources.ndxModifyDagOutIBuffer);
                list.Add(FixIntLib.Properties.Resources.ndxModifyJOutIBuffer);
                return list;
            }
        }

        /// <summary>
        /// Holds 49 names in fixed groups, in this order: VISA enable, DAG controls, channel
        /// spacing and interleave, base addresses, data buffers, and indexes. A block schematic
        /// adds six offset lists and six DM/PM counter names, for 61.
        /// </summary>
        public ArrayList DAGRegisterMacros
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();
                list.Add(FixIntLib.Properties.Resources.EnableVISA);

                list.Add(FixIntLib.Properties.Resources.DAGIOControl);
                list.Add(FixIntLib.Properties.Resources.DAGXP);
                list.Add(FixIntLib.Properties.Resources.DAGXN);
                list.Add(FixIntLib.Properties.Resources.DAGYP);
                list.Add(FixIntLib.Properties.Resources.DAGYN);
                list.Add(FixIntLib.Properties.Resources.DAGJP);
                list.Add(FixIntLib.Properties.Resources.DAGJN);
                list.Add(FixIntLib.Properties.Resources.DAGZP);
                list.Add(FixIntLib.Properties.Resources.DAGZN);
                list.Add(FixIntLib.Properties.Resources.DAGXPI);
                list.Add(FixIntLib.Properties.Resources.DAGXNI);
                list.Add(FixIntLib.Properties.Resources.DAGYPI);
                list.Add(FixIntLib.Properties.Resources.DAGYNI);
                list.Add(FixIntLib.Properties.Resources.DAGJPI);
                list.Add(FixIntLib.Properties.Resources.DAGJNI);

                list.Add(FixIntLib.Properties.Resources.InBufferChanSpacing);
                list.Add(FixIntLib.Properties.Resources.OutBufferChanSpacing);
                list.Add(FixIntLib.Properties.Resources.IInterleaveSize);
                list.Add(FixIntLib.Properties.Resources.IInterleaveIndex);
                list.Add(FixIntLib.Properties.Resources.ndxInterleavedIB);

                list.Add(FixIntLib.Properties.Resources.XPBaseAddr);
                list.Add(FixIntLib.Properties.Resources.XNBaseAddr);
                list.Add(FixIntLib.Properties.Resources.YPBaseAddr);
                list.Add(FixIntLib.Properties.Resources.YNBaseAddr);
                list.Add(FixIntLib.Properties.Resources.JPBaseAddr);
                list.Add(FixIntLib.Properties.Resources.JNBaseAddr);
                list.Add(FixIntLib.Properties.Resources.ZPBaseAddr);
                list.Add(FixIntLib.Properties.Resources.ZNBaseAddr);
                list.Add(FixIntLib.Properties.Resources.XPIBaseAddr);
                list.Add(FixIntLib.Properties.Resources.XNIBaseAddr);
                list.Add(FixIntLib.Properties.Resources.YPIBaseAddr);
                list.Add(FixIntLib.Properties.Resources.YNIBaseAddr);
                list.Add(FixIntLib.Properties.Resources.JPIBaseAddr);
                list.Add(FixIntLib.Properties.Resources.JNIBaseAddr);

                list.Add(FixIntLib.Properties.Resources.DagZPDataPlusBuffer);
                list.Add(FixIntLib.Properties.Resources.XPDataPlusBuffer);
                list.Add(FixIntLib.Properties.Resources.DagZPDataMinusBuffer);
                list.Add(FixIntLib.Properties.Resources.XPDataMinusBuffer);

                list.Add(FixIntLib.Properties.Resources.DagZNDataPlusBuffer);
                list.Add(FixIntLib.Properties.Resources.XNDataPlusBuffer);
                list.Add(FixIntLib.Properties.Resources.DagZNDataMinusBuffer);
                list.Add(FixIntLib.Properties.Resources.XNDataMinusBuffer);

                list.Add(FixIntLib.Properties.Resources.DagZPIndex);
                list.Add(FixIntLib.Properties.Resources.XPIndex);
                list.Add(FixIntLib.Properties.Resources.DagZNIndex);
                list.Add(FixIntLib.Properties.Resources.XNIndex);
                list.Add(FixIntLib.Properties.Resources.DagZPIIIndex);
                list.Add(FixIntLib.Properties.Resources.XPIIndex);
                if (bBlockSchematic)
                {
                    list.Add(FixIntLib.Properties.Resources.DAGXPOffsetList);
                    list.Add(FixIntLib.Properties.Resources.DAGXNOffsetList);
                    list.Add(FixIntLib.Properties.Resources.DAGYPOffsetList);
                    list.Add(FixIntLib.Properties.Resources.DAGYNOffsetList);
                    list.Add(FixIntLib.Properties.Resources.DAGJPOffsetList);
                    list.Add(FixIntLib.Properties.Resources.DAGJNOffsetList);

                    list.Add(FixIntLib.Properties.Resources.ndxNumPointersDM);
                    list.Add(FixIntLib.Properties.Resources.iCntrDM);
                    list.Add(FixIntLib.Properties.Resources.lCntrDM);
                    list.Add(FixIntLib.Properties.Resources.ndxNumPointersPM);
                    list.Add(FixIntLib.Properties.Resources.iCntrPM);
                    list.Add(FixIntLib.Properties.Resources.lCntrPM);
                }
                return list;
            }
        }

        /// <summary>
        /// Always returns 14 names. This list covers channel counts, limits, the version, reset,
        /// the interleave and bypass flags, and six numbered extras.
        /// </summary>
        public ArrayList MiscMacros
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList list = new ArrayList();

                list.Add(FixIntLib.Properties.Resources.InputChannels);
                list.Add(FixIntLib.Properties.Resources.OutputChannels);
                list.Add(FixIntLib.Properties.Resources.MaxInputChannels);
                list.Add(FixIntLib.Properties.Resources.MaxOutputChannels);
                list.Add(FixIntLib.Properties.Resources.CodeGenVer);
                list.Add(FixIntLib.Properties.Resources.ResetMacro);
                list.Add(FixIntLib.Properties.Resources.InterleavedBuf);
                list.Add(FixIntLib.Properties.Resources.MasterByPass);
                list.Add(FixIntLib.Properties.Resources.MiscMacro1);
                list.Add(FixIntLib.Properties.Resources.MiscMacro2);
                list.Add(FixIntLib.Properties.Resources.MiscMacro3);
                list.Add(FixIntLib.Properties.Resources.MiscMacro4);
                list.Add(FixIntLib.Properties.Resources.MiscMacro5);
                list.Add(FixIntLib.Properties.Resources.MiscMacro6);

                return list;
            }
        }
    }
}
