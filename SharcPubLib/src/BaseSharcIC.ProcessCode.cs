/*
 * Generates the DSP processing source for a schematic whose modules all sit on this processor. It
 * first checks the module set, then sizes shared scratch and circular memory and lays out the
 * parameter buffer. Link buffers get places in block memory, and then per-module state and
 * parameter addresses are fixed. GenerateProcessCode runs these stages in a fixed order because
 * each one advances the running ParamBufferSize and StateBuffer sizes that the next stage uses as
 * its base address. Link and pin macros go straight to SPORTIO.dcf as they are computed, and are
 * kept in ModuleMacros for the processing module the assembler reads (WriteProcessModule). Loop,
 * init and post code are collected in lists and written after the register-setup macro lists, and
 * memory_variables.h then records each module's state and parameter addresses.
 */
namespace SharcPubLib
{
    using Analog.BaseLib;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using Analog.Logging;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>The pin and link macros of the last GenerateProcessCode, in the order written.</summary>
        private ArrayList ModuleMacros = new ArrayList();

        /// <summary>Keeps a pin or link macro for the processing module and hands it on to SPORTIO.dcf.</summary>
        string ModuleMacro(string line)
        {
            this.ModuleMacros.Add(line);
            return line;
        }

        /// <summary>
        /// Returns false, with a message in compileroutput or a message box, when the working
        /// folder is a drive root, the output file cannot be created, or the schematic fails a
        /// check; it returns true only after both files are written. Every size, offset and list
        /// field it touches is reset and rebuilt here, so those fields describe only the latest
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateProcessCode(ArrayList streamalgo, ArrayList blockalgo, RALDARENCtrls.SpecificHardware[] analogoutputs, bool enableProfileFlag)
        {
            // Per-call reset; nNullLinkMemory starts at one global block, so any unconnected
            // output always gets at least one block of memory.
            bBlockSchematic = false;
            nMaxBlockMemUsage = 0;
            nNullLinkMemory = (uint) GlobalBlockSize;
            string docName = base.Document.Name;
            // Keeps only the text before the first backslash or dot; for example a name "Amp.dsp"
            // becomes "Amp", which names the output subfolder.
            char[] separators = new char[] { '\\', '.' };
            string[] nameParts = docName.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            docName = nameParts[0];
            // Defaults to the process current directory and switches to the schematic's own folder
            // when its path has a parent.
            string workDir = Directory.GetCurrentDirectory();
            if (Directory.GetParent(base.WorkingSchematicName) != null)
            {
                workDir = Directory.GetParent(base.WorkingSchematicName).FullName;
            }
            // A folder with no parent is a drive root; generation stops there because the output
            // folder is built relative to the parent.
            if (Directory.GetParent(workDir) == null)
            {
                compileroutput.Clear();
                compileroutput.Add("ERROR: Try closing Visual DSP before compiling");
                return false;
            }
            // Setting the current directory makes the relative paths used below, for SPORTIO.dcf
            // and memory_variables.h, resolve inside workDir.
            Directory.SetCurrentDirectory(workDir);
            uint nullLinkAddress = 0;
            int feedbackCount = 0;
            int pcmxFeedbackCount = 0;
            FileStream stream = null;
            StreamWriter writer = null;
            this.MemOffsets = new ArrayList();
            this.BlockProperties = new ArrayList();
            this.ModuleMacros = new ArrayList();
            try
            {
                // If workDir is not already parent\<IC name>\<docName>, that subfolder is created
                // under workDir and SPORTIO.dcf goes there; otherwise the file is written in
                // workDir itself.
                if (workDir != (Directory.GetParent(workDir).FullName + @"\" + base.Name + @"\" + docName))
                {
                    Directory.CreateDirectory(Path.Combine(base.Name, docName));
                    stream = new FileStream(base.Name + @"\" + docName + @"\SPORTIO.dcf", FileMode.Create, FileAccess.Write);
                    writer = new StreamWriter(stream);
                }
                else
                {
                    stream = new FileStream(@"SPORTIO.dcf", FileMode.Create, FileAccess.Write);
                    writer = new StreamWriter(stream);
                }
            }
            catch (Exception exception)
            {
                // Any exception while creating the folder or file ends the call with its message
                // and no output written.
                compileroutput.Clear();
                compileroutput.Add("IO ERROR: " + exception.Message);
                return false;
            }
            try
            {
            // Null lists are treated as empty, so the loops below need no null checks.
            if (streamalgo == null)
            {
                streamalgo = new ArrayList();
            }
            if (blockalgo == null)
            {
                blockalgo = new ArrayList();
            }
            // With no streaming algorithms the design is a block schematic; this flag later
            // chooses the block loop header, the output alignment macros and the feedback offsets,
            // and leaves out circular buffer setup.
            if (streamalgo.Count == 0)
            {
                this.bBlockSchematic = true;
            }
            ArrayList state32Addrs = new ArrayList();
            ArrayList paramAddrs = new ArrayList();
            ArrayList state32BAddrs = new ArrayList();
            ArrayList state32CAddrs = new ArrayList();
            ArrayList state48Addrs = new ArrayList();
            ArrayList initCode = new ArrayList();
            ArrayList loopCode = new ArrayList();
            ArrayList postCode = new ArrayList();
            List<moduleInfo> modules = new List<moduleInfo>();
            // Single-DSP rule: any pin linked to an algorithm whose Dsp is set and differs from
            // this algorithm's Dsp rejects the schematic; links to an algorithm with a null Dsp
            // pass.
            foreach (BaseSharcAlgorithm algorithm in blockalgo)
            {
                BaseIC dsp = algorithm.Dsp;
                foreach (BasePin pin in algorithm.Pins)
                {
                    if (((pin.Link != null) && (pin.LinkedAlg.Dsp != dsp)) && (pin.LinkedAlg.Dsp != null))
                    {
                        compileroutput.Clear();
                        compileroutput.Add("Schematic must have all algorithms part of a single DSP.");
                        writer.Close();
                        return false;
                    }
                }
            }
            // Same single-DSP rule for the streaming algorithms.
            foreach (BaseSharcAlgorithm algorithm in streamalgo)
            {
                BaseIC dsp = algorithm.Dsp;
                foreach (BasePin pin in algorithm.Pins)
                {
                    if (((pin.Link != null) && (pin.LinkedAlg.Dsp != dsp)) && (pin.LinkedAlg.Dsp != null))
                    {
                        compileroutput.Clear();
                        compileroutput.Add("Schematic must have all algorithms part of a single DSP.");
                        writer.Close();
                        return false;
                    }
                }
            }
            // Block-size and streaming algorithms need different loop structures, so a schematic
            // holding both is rejected.
            if ((blockalgo.Count != 0) && (streamalgo.Count != 0))
            {
                SigmaMessageBox.Show("The schematic cannot contain both blocksize and streaming algorithms", "Code Generator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                compileroutput.Clear();
                writer.Close();
                return false;
            }
            // Only block algorithms that are themselves IInput are checked; each must run at
            // exactly GlobalBlockSize.
            foreach (object algo in blockalgo)
            {
                if (((algo as BaseAlgorithm) is IInput) && ((algo as BaseAlgorithm).BlockSize != GlobalBlockSize))
                {
                    SigmaMessageBox.Show("All algorithms must have block size equal to the global blocksize when an input is present", "Code Generator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    compileroutput.Clear();
                    writer.Close();
                    return false;
                }
            }
            // ParamBufferSize starts at 1, so the scratch PM region that is added next begins at
            // offset 1, which is where pScratchPM points for external modules.
            this.ParamBufferSize = 1;
            this.ScratchMemSize = 0;
            this.ScratchExtPreMemSize = 0;
            this.ScratchPMMemSize = 0;
            this.ScratchPMPinNum = 0;
            this.StateBuffer32BSize = 0;
            this.StateBuffer32CSize = 0;
            // Scratch regions are reused by every module in turn, so each size is the largest any
            // module asks for, not the sum.
            foreach (object algo in streamalgo)
            {
                this.ScratchMemSize = (uint) Math.Max((long) this.ScratchMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchMem));
                this.ScratchExtPreMemSize = (uint) Math.Max((long) this.ScratchExtPreMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchExtPreMem));
                this.ScratchPMMemSize = (uint) Math.Max((long) this.ScratchPMMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchMemPM));
            }
            foreach (object algo in blockalgo)
            {
                this.ScratchMemSize = (uint) Math.Max((long) this.ScratchMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchMem));
                this.ScratchPMMemSize = (uint) Math.Max((long) this.ScratchPMMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchMemPM));
                this.ScratchExtPreMemSize = (uint) Math.Max((long) this.ScratchExtPreMemSize, (long) ((int) (algo as BaseSharcAlgorithm).SizeScratchExtPreMem));
                // Only non-ISharcExt block modules count toward ScratchPMPinNum, the largest pin
                // count among them.
                if (!((algo as BaseSharcAlgorithm) is ISharcExt))
                {
                    this.ScratchPMPinNum = (uint) Math.Max((long) this.ScratchPMPinNum, (long) (algo as BaseSharcAlgorithm).PinCount);
                }
            }
            // One extra word is added to the pin count and the result is reserved after the PM
            // scratch; for example a largest pin count of 5 and a largest SizeScratchMemPM of 20
            // give ScratchPMPinNum 6, ScratchPMMemSize 26 and ParamBufferSize 27.
            this.ScratchPMPinNum++;
            this.ScratchPMMemSize += this.ScratchPMPinNum;
            // The 32-bit and 48-bit state buffers begin with their scratch areas, so module state
            // is placed after them.
            this.StateBuffer32Size = this.ScratchMemSize;
            this.ParamBufferSize += this.ScratchPMMemSize;
            this.StateBuffer48Size = this.ScratchExtPreMemSize;
            // Circular buffers belong to one module each, so unlike scratch they are summed over
            // all modules.
            this.CircBuffer32Size = 0;
            this.CircSIMDBuff32Size = 0;
            this.CircBuffer48Size = 0;
            foreach (object algo in streamalgo)
            {
                this.CircBuffer32Size += (uint) (algo as BaseSharcAlgorithm).SizeCirc32Mem;
                this.CircBuffer48Size += (uint) (algo as BaseSharcAlgorithm).SizeCirc48Mem;
                this.CircSIMDBuff32Size += (uint) (algo as BaseSharcAlgorithm).SizeSIMDCirc32Mem;
            }
            foreach (object algo in blockalgo)
            {
                this.CircBuffer32Size += (uint) (algo as BaseSharcAlgorithm).SizeCirc32Mem;
                this.CircBuffer48Size += (uint) (algo as BaseSharcAlgorithm).SizeCirc48Mem;
                this.CircSIMDBuff32Size += (uint) (algo as BaseSharcAlgorithm).SizeSIMDCirc32Mem;
            }
            // The first active output with no link reserves one parameter word, nullLinkAddress,
            // that every unconnected pin is later defined to; nNullLinkMemory grows to the largest
            // buffer any such output needs.
            bool hasNullLink = false;
            foreach (object algo in blockalgo)
            {
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    if ((((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link == null)) && ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Active))
                    {
                        if (!hasNullLink)
                        {
                            nullLinkAddress = this.ParamBufferSize;
                            this.ParamBufferSize++;
                            hasNullLink = true;
                        }
                        // The tests are checked in order, so an IBSOutput uses this formula even
                        // for a Tempo_Int pin. blockCount is 2 plus SizeOutBlock divided by a
                        // block's byte size, truncated; with GlobalBlockSize 64 and SizeOutBlock
                        // 512 it is 2 + 512/256 = 4, and with BlockSize 64 that gives 256 words.
                        if (algo is IBSOutput)
                        {
                            long sizeOutBlock = (algo as IBSOutput).SizeOutBlock;
                            long blockBytes = (this.GlobalBlockSize * 4L);
                            long blockCount = 2L + (sizeOutBlock / blockBytes);
                            this.nNullLinkMemory = (uint) Math.Max(this.nNullLinkMemory, (long) (blockCount * (algo as BaseSharcAlgorithm).BlockSize));
                            continue;
                        }
                        // Tempo_Int outputs keep three blocks.
                        if (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Signal == BasePin.PinSignal.Tempo_Int)
                        {
                            this.nNullLinkMemory = (uint) Math.Max(this.nNullLinkMemory, (long) (3 * (algo as BaseSharcAlgorithm).BlockSize));
                            continue;
                        }
                        // PCM48 outputs use the same 2 + SizeOutBlock/(GlobalBlockSize*4) block
                        // count as IBSOutput, taken from the module's own SizeOutBlock.
                        if (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Data == BasePin.PinData.PCM48)
                        {
                            long sizeOutBlock = (algo as BaseSharcAlgorithm).SizeOutBlock;
                            long blockBytes = (this.GlobalBlockSize * 4L);
                            long blockCount = 2L + (sizeOutBlock / blockBytes);
                            this.nNullLinkMemory = (uint) Math.Max(this.nNullLinkMemory, (long) (blockCount * (algo as BaseSharcAlgorithm).BlockSize));
                            continue;
                        }
                        // Any other unconnected output needs a single block of the module's
                        // BlockSize.
                        this.nNullLinkMemory = (uint) Math.Max(this.nNullLinkMemory, (long) (algo as BaseSharcAlgorithm).BlockSize);
                        continue;
                    }
                }
            }
            // Each connected block output gets one parameter word, and its link name is defined to
            // that word's offset in SPORTIO.dcf; a link driven by several outputs is defined once
            // per output.
            foreach (object algo in blockalgo)
            {
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    if ((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        writer.WriteLine(ModuleMacro("#define " + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link.Name + " " + this.ParamBufferSize.ToString()));
                        this.ParamBufferSize++;
                    }
                }
            }
            // Only the first ISharcExt block module that has an output pin adds four words, FS,
            // BlockSize and two zeros; ParamBufferSize grows by the same 4 and propertiesAdded
            // ends both loops.
            bool propertiesAdded = false;
            foreach (object algo in blockalgo)
            {
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    if ((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && ((algo as BaseSharcAlgorithm) is ISharcExt))
                    {
                        this.BlockProperties.Add((uint) (algo as BaseAlgorithm).FS);
                        this.BlockProperties.Add((uint) (algo as BaseAlgorithm).BlockSize);
                        this.BlockProperties.Add((uint) 0);
                        this.BlockProperties.Add((uint) 0);
                        this.ParamBufferSize += 4;
                        propertiesAdded = true;
                        break;
                    }
                }
                if (propertiesAdded)
                {
                    break;
                }
            }
            // _offsetparamlocations counts the padding word added here, if any.
            this._offsetparamlocations = 0;
            this.TableMemSize = 0;
            // Pads so the absolute address _tableAddress + ParamBufferSize is even; with an even
            // _tableAddress and ParamBufferSize 33, the size becomes 34 and _offsetparamlocations
            // becomes 1.
            if (((this._tableAddress + this.ParamBufferSize)) % 2L != 0L)
            {
                this.ParamBufferSize++;
                this._offsetparamlocations++;
            }
            // Lookup tables start at nTableParamOffset, after the scratch PM, link words and block
            // properties.
            this.nTableParamOffset = (int) this.ParamBufferSize;
            base.AddressMap.Clear();
            // One table is laid out per AlgorithmType, shared by every instance of that type; a
            // type already in AddressMap is skipped.
            foreach (object algo in streamalgo)
            {
                if (!base.AddressMap.Contains((algo as BaseSharcAlgorithm).AlgorithmType))
                {
                    this.AddressMapFill((algo as BaseSharcAlgorithm).AlgorithmType, this.TableMemSize + ((uint) this.nTableParamOffset));
                    this.TableMemSize += (uint) (algo as BaseSharcAlgorithm).SizeTableMem;
                    // Each table is rounded up to an even size so the next one also starts even;
                    // at offset 34, a first type of 5 words is mapped to 34, TableMemSize becomes
                    // 6, and the next type is mapped to 40.
                    if ((this.TableMemSize % 2) != 0)
                    {
                        this.TableMemSize++;
                    }
                }
            }
            foreach (object algo in blockalgo)
            {
                if (!base.AddressMap.Contains((algo as BaseSharcAlgorithm).AlgorithmType))
                {
                    this.AddressMapFill((algo as BaseSharcAlgorithm).AlgorithmType, this.TableMemSize + ((uint) this.nTableParamOffset));
                    this.TableMemSize += (uint) (algo as BaseSharcAlgorithm).SizeTableMem;
                    if ((this.TableMemSize % 2) != 0)
                    {
                        this.TableMemSize++;
                    }
                }
            }
            // nParamBufferOffset marks where per-module parameters begin, after all tables.
            this.ParamBufferSize += this.TableMemSize;
            this.nParamBufferOffset = this.ParamBufferSize;
            // Every distinct link name driven by a block output gets a dense index in first-seen
            // order; this index selects its row in linkUsage, linkSlots and slotOwner.
            Hashtable linkIndices = new Hashtable();
            foreach (object algo in blockalgo)
            {
                for (int i = 0; i < (algo as BaseAlgorithm).PinCount; i++)
                {
                    if ((((algo as BaseAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && ((algo as BaseAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        string key = ((algo as BaseAlgorithm).Pins[i] as BasePin).Link.Name;
                        if (!linkIndices.Contains(key))
                        {
                            linkIndices.Add(key, linkIndices.Count);
                        }
                    }
                }
            }
            // linkUsage[link] holds one entry per block algorithm, in list order: 0 means not used
            // at that step, n means written with n blocks, 1000+n means written by a producer
            // whose buffer must be kept, and -2 means read.
            ArrayList[] linkUsage = new ArrayList[linkIndices.Count];
            // slotCount starts with the null-link blocks and gains every output's block count, so
            // it bounds the slots the allocation below can ever need.
            int slotCount = (int) (this.nNullLinkMemory / this.GlobalBlockSize);
            // For example, with A writing L0, B reading L0 and writing L1, and C reading L1, the
            // rows become L0 [1, -2, 0] and L1 [0, 1, -2].
            foreach (object algo in blockalgo)
            {
                int index = 0;
                int k = 0;
                while (k < linkIndices.Count)
                {
                    if (linkUsage[k] == null)
                    {
                        linkUsage[k] = new ArrayList();
                    }
                    linkUsage[k].Add(0);
                    k++;
                }
                // A pin that is both read and written at one step keeps whichever value its later
                // pin sets.
                for (int i = 0; i < (algo as BaseAlgorithm).PinCount; i++)
                {
                    if ((((algo as BaseAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && ((algo as BaseAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        bool isExpanded = false;
                        // A buffer is never smaller than one global block, even for modules with a
                        // smaller BlockSize.
                        uint bufferSize = (uint) Math.Max((algo as BaseAlgorithm).BlockSize, this.GlobalBlockSize);
                        // An IBSOutput on a Tempo_Int pin is sized in global blocks from its
                        // SizeOutBlock, with the module's BlockSize as the floor.
                        if ((algo is IBSOutput) && (((algo as BaseAlgorithm).Pins[i] as BasePin).Signal == BasePin.PinSignal.Tempo_Int))
                        {
                            long sizeOutBlock = (algo as IBSOutput).SizeOutBlock;
                            long blockBytes = (this.GlobalBlockSize * 4L);
                            long blockCount = 2L + (sizeOutBlock / blockBytes);
                            bufferSize = (uint) Math.Max((long) (algo as BaseAlgorithm).BlockSize, (long) (blockCount * this.GlobalBlockSize));
                        }
                        else if (((algo as BaseAlgorithm).Pins[i] as BasePin).Signal == BasePin.PinSignal.Tempo_Int)
                        {
                            // A Tempo_Int pin on any other module needs at least three global
                            // blocks.
                            bufferSize = (uint) Math.Max((algo as BaseAlgorithm).BlockSize, (3 * this.GlobalBlockSize));
                        }
                        else if (((algo as BaseAlgorithm).Pins[i] as BasePin).Data == BasePin.PinData.PCM48)
                        {
                            // PCM48 outputs use the same block-count formula and are marked as
                            // expanded, so their buffer is kept for the whole pass.
                            long sizeOutBlock = (algo as BaseSharcAlgorithm).SizeOutBlock;
                            long blockBytes = (this.GlobalBlockSize * 4L);
                            long blockCount = 2L + (sizeOutBlock / blockBytes);
                            bufferSize = (uint) Math.Max((long) (algo as BaseAlgorithm).BlockSize, (long) (blockCount * this.GlobalBlockSize));
                            isExpanded = true;
                        }
                        index = (int) linkIndices[((algo as BaseAlgorithm).Pins[i] as BasePin).Link.Name];
                        // Expanded PCM48, IBSOutput, IFeedback and BSInAlgBlk producers get the
                        // 1000+n marker; a PCM48 buffer of 256 words with GlobalBlockSize 64 is
                        // stored as 1004.
                        if (isExpanded | (algo is IBSOutput) | (algo is RALDARENCtrls.IFeedback) | ((algo as BaseSharcAlgorithm).AlgorithmType.ToString() == "SharcPubLib.BSInAlgBlk"))
                        {
                            linkUsage[index][linkUsage[index].Count - 1] = (int) (0x3e8 + (bufferSize / this.GlobalBlockSize));
                        }
                        else
                        {
                            linkUsage[index][linkUsage[index].Count - 1] = (int) (bufferSize / this.GlobalBlockSize);
                        }
                        // Every output's block count is added to slotCount whether or not it is
                        // kept, keeping slotCount an upper bound.
                        slotCount += (int) (bufferSize / this.GlobalBlockSize);
                    }
                    // A read overwrites this step's entry with -2.
                    if ((((algo as BaseAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) && ((algo as BaseAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        index = (int) linkIndices[((algo as BaseAlgorithm).Pins[i] as BasePin).Link.Name];
                        linkUsage[index][linkUsage[index].Count - 1] = -2;
                    }
                }
            }
            // On each link's last read, -2 becomes -3, meaning free after this step, or -4 when
            // any entry marks the link as kept, meaning never free; [1, -2, 0, -2] becomes [1, -2,
            // 0, -3].
            for (int link = 0; link < linkUsage.Length; link++)
            {
                bool isPersistent = false;
                for (int step = 0; step < linkUsage[link].Count; step++)
                {
                    if (((int) linkUsage[link][step]) > 0x3e8)
                    {
                        isPersistent = true;
                        break;
                    }
                }
                // Scans backwards, so only the final read is rewritten and earlier reads stay -2.
                int last = linkUsage[link].Count;
                while (last > 0)
                {
                    if (((int) linkUsage[link][last - 1]) == -2)
                    {
                        if (isPersistent)
                        {
                            linkUsage[link][last - 1] = -4;
                        }
                        else
                        {
                            linkUsage[link][last - 1] = -3;
                        }
                        break;
                    }
                    last--;
                }
            }
            // linkSlots[link] holds the first slot given to a link; slotOwner[s] is the link
            // currently holding slot s, or -1 when free; usedSlots is the high-water mark that
            // sizes the shared block area.
            int[] linkSlots = new int[slotCount];
            int[] slotOwner = new int[slotCount];
            int usedSlots = 0;
            int slotBlockSize = 0;
            for (int i = 0; i < slotCount; i++)
            {
                linkSlots[i] = -1;
                slotOwner[i] = -1;
            }
            // Simulates memory use in module order. At each step new outputs are placed first, and
            // only then are links whose last read is this step released. An output therefore never
            // shares a slot with an input read at the same step.
            if (linkIndices.Count > 0)
            {
                for (int step = 0; step < linkUsage[0].Count; step++)
                {
                    for (int link = 0; link < linkUsage.Length; link++)
                    {
                        int j;
                        int k;
                        // A kept buffer is placed as a contiguous run starting at the current
                        // high-water mark and is never released; when that run is not all free, k
                        // stays -1.
                        if (((int) linkUsage[link][step]) > 0x3e8)
                        {
                            int start = usedSlots;
                            bool fits = true;
                            j = 0;
                            while (j < (((int) linkUsage[link][step]) - 0x3e8))
                            {
                                if (slotOwner[start + j] != -1)
                                {
                                    fits = false;
                                    break;
                                }
                                j++;
                            }
                            k = -1;
                            if (fits)
                            {
                                k = start;
                                for (j = 0; j < (((int) linkUsage[link][step]) - 0x3e8); j++)
                                {
                                    slotOwner[start + j] = link;
                                    if ((start + j) >= usedSlots)
                                    {
                                        usedSlots = (start + j) + 1;
                                    }
                                }
                            }
                            linkSlots[link] = k;
                        }
                        else if (((int) linkUsage[link][step]) > 0)
                        {
                            // Ordinary buffers take the lowest run of free slots (first fit); for
                            // example, A's L0 takes slot 0, B's L1 takes slot 1 while L0 is still
                            // held, L0 is then freed, and a later output reuses slot 0, so
                            // usedSlots stays 2.
                            int found = -1;
                            for (j = 0; j <= (slotOwner.Length - ((int) linkUsage[link][step])); j++)
                            {
                                bool isFree = true;
                                for (k = 0; k < ((int) linkUsage[link][step]); k++)
                                {
                                    if (slotOwner[j + k] != -1)
                                    {
                                        isFree = false;
                                        break;
                                    }
                                }
                                if (isFree)
                                {
                                    found = j;
                                    for (k = 0; k < ((int) linkUsage[link][step]); k++)
                                    {
                                        slotOwner[j + k] = link;
                                        if ((j + k) >= usedSlots)
                                        {
                                            usedSlots = (j + k) + 1;
                                        }
                                    }
                                    break;
                                }
                            }
                            linkSlots[link] = found;
                        }
                    }
                    // Releases every slot owned by a link whose last read is this step, so later
                    // steps can reuse them.
                    for (int link = 0; link < linkUsage.Length; link++)
                    {
                        if (((int) linkUsage[link][step]) == -3)
                        {
                            for (int slot = 0; slot < slotOwner.Length; slot++)
                            {
                                if (slotOwner[slot] == link)
                                {
                                    slotOwner[slot] = -1;
                                }
                            }
                        }
                    }
                }
            }
            // The message is only informational: the loop stops after the first GenBSInput, and
            // generation continues.
            foreach (object algo in blockalgo)
            {
                if ((algo is GenBSInput) && (this._CodeGenVer > 0x20000000))
                {
                    SigmaMessageBox.Show("Generic Block Size does not work with DVM version later than 1.5", "Code Generator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                }
            }
            // External modules loaded through the document's DYNDLLPath library are detected with
            // IsDLM; one such module is enough.
            bool usesDLM = false;
            foreach (object algo in blockalgo)
            {
                if (((algo as BaseSharcAlgorithm) is ISharcExt) && this.IsDLM(algo as BaseSharcAlgorithm))
                {
                    usesDLM = true;
                    break;
                }
            }
            if (usesDLM)
            {
                DLMManager manager = new DLMManager((this._doc as IDesignDoc).DYNDLLPath);
                // When CheckLibrary returns true, generation stops; otherwise the library version
                // is reported as INFO in compileroutput.
                if (manager.CheckLibrary())
                {
                    SigmaMessageBox.Show("DVM library was not found in ", "Code Generator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    writer.Close();
                    return false;
                }
                compileroutput.Add("INFO: " + manager.GetDYNVersion());
            }
            compileroutput.Add("");
            // aExtModuleParamInfo and aAddressResolve get one entry each per ISharcExt block
            // module, in the same order, so index i in one matches index i in the other.
            this.aExtModuleParamInfo = new ArrayList();
            this.aAddressResolve = new ArrayList();
            // The init counters give addresses relative to the start of the current init group;
            // 32-bit state starts past the scratch, 3 words, the constant macros and SizeOffsetIO,
            // the same offset added to the state buffer at the end.
            long initParamAddr = this.ParamBufferSize;
            long initState32Addr = ((this.StateBuffer32Size + 3) + this.ConstantMacros.Count) + this.SizeOffsetIO;
            long initState48Addr = this.StateBuffer48Size;
            long initState32BAddr = this.StateBuffer32BSize;
            long initState32CAddr = this.StateBuffer32CSize;
            // Every block module gets its parameter and state base addresses here; ISharcExt
            // modules first get a header placed ahead of their parameters.
            foreach (object algo in blockalgo)
            {
                if ((algo as BaseSharcAlgorithm) is ISharcExt)
                {
                    // nCnt counts input pins; every other pin counts toward nCntB.
                    uint nCnt = 0;
                    uint nCntB = 0;
                    for (int i = 0; i < (algo as BaseAlgorithm).PinCount; i++)
                    {
                        if (((algo as BaseAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            nCnt++;
                        }
                        else
                        {
                            nCntB++;
                        }
                    }
                    ExtModParamInfo paramInfo = new ExtModParamInfo(nCnt, nCntB);
                    ExtSymbolInfo symbolInfo = new ExtSymbolInfo();
                    try
                    {
                        // Growth defaults to what ExtModParamInfo sets unless the module repeats;
                        // the empty catch leaves those defaults when a cast fails.
                        if (algo is IMultiRepeaterAlgorithm)
                        {
                            paramInfo.nGrowth = (uint) (algo as MultiBaseSharcAlgorithm).RepCountN;
                            paramInfo.nGrowthB = ((uint) (algo as MultiBaseSharcAlgorithm).RepCountM) + 1;
                        }
                        else if (algo.GetType().IsDefined(typeof(ExtAlgRepeatable), true))
                        {
                            paramInfo.nGrowth = (uint) (algo as BaseAlgorithm).RepCount;
                        }
                    }
                    catch
                    {
                    }
                    // Header layout in absolute addresses: input pointers start at _tableAddress +
                    // ParamBufferSize with two words per input, and output pointers follow at
                    // pInputs + 2*nCnt.
                    paramInfo.pInputs = (uint) (this._tableAddress + this.ParamBufferSize);
                    paramInfo.pScratchPM = (uint) (this._tableAddress + 1L);
                    paramInfo.pOutputs = paramInfo.pInputs + (2 * nCnt);
                    paramInfo.nStartAddr = this.ParamBufferSize;
                    // The scratch entry for an external module names the start of its header.
                    this.AddressMapFill((algo as BaseSharcAlgorithm).Text + ".scratch", (uint) this.ParamBufferSize);
                    // The symbol table sits right after the first 14 + 2*PinCount header words.
                    symbolInfo.nStartAddr = (uint) (this._tableAddress + this.ParamBufferSize) + (uint) (14 + (2 * (algo as BaseSharcAlgorithm).PinCount));
                    symbolInfo.FormSymbolTable((algo as BaseSharcAlgorithm).ExternalSymbols);
                    // Header size depends on ExtModuleVer: that exact value gives 14 + 2*PinCount
                    // words plus one per external symbol, other positive values 13 + 2*PinCount,
                    // and zero or less 10 + 2*PinCount. pParam points just past the header, so a
                    // positive version other than that value with 3 pins has a 19-word header.
                    if ((algo as BaseSharcAlgorithm).ExtModuleVer == 0x7d0L)
                    {
                        this.ParamBufferSize += (uint) (14 + (2 * (algo as BaseSharcAlgorithm).PinCount) + (algo as BaseSharcAlgorithm).ExternalSymbols.Count);
                        paramInfo.pParam = (uint) (this._tableAddress + this.ParamBufferSize);
                    }
                    else if ((algo as BaseSharcAlgorithm).ExtModuleVer > 0L)
                    {
                        this.ParamBufferSize += (uint) (13 + (2 * (algo as BaseSharcAlgorithm).PinCount));
                        paramInfo.pParam = (uint) (this._tableAddress + this.ParamBufferSize);
                    }
                    else
                    {
                        this.ParamBufferSize += (uint) (10 + (2 * (algo as BaseSharcAlgorithm).PinCount));
                        paramInfo.pParam = (uint) (this._tableAddress + this.ParamBufferSize);
                    }
                    this.aAddressResolve.Add(symbolInfo);
                    this.aExtModuleParamInfo.Add(paramInfo);
                    // A module with an init offset starts a new init group: its current relative
                    // addresses are emitted as INIT macros and all counters restart at 0, so the
                    // next module's init addresses count from this one.
                    if ((algo as BaseSharcAlgorithm).ExtModuleInitOffset > 0L)
                    {
                        initCode.Add("UNIVERSAL FUNCTION INIT_STARTADDR_" + ((BaseSharcAlgorithm) algo).Text + " " + initParamAddr);
                        initCode.Add("UNIVERSAL FUNCTION INIT_STATEADDR32_" + ((BaseSharcAlgorithm) algo).Text + " " + initState32Addr);
                        initCode.Add("UNIVERSAL FUNCTION INIT_STATEADDR32B_" + ((BaseSharcAlgorithm) algo).Text + " " + initState32BAddr);
                        initCode.Add("UNIVERSAL FUNCTION INIT_STATEADDR32C_" + ((BaseSharcAlgorithm) algo).Text + " " + initState32CAddr);
                        initCode.Add("UNIVERSAL FUNCTION INIT_STATEADDR48_" + ((BaseSharcAlgorithm) algo).Text + " " + initState48Addr);
                        // Without an init offset, initParamAddr instead advances by the same
                        // header size that ParamBufferSize gained above.
                        initState32Addr = 0L;
                        initState32BAddr = 0L;
                        initState32CAddr = 0L;
                        initState48Addr = 0L;
                        initParamAddr = 0L;
                    }
                    else if ((algo as BaseSharcAlgorithm).ExtModuleVer == 0x7d0L)
                    {
                        initParamAddr += (uint) (14 + (2 * (algo as BaseSharcAlgorithm).PinCount) + (algo as BaseSharcAlgorithm).ExternalSymbols.Count);
                    }
                    else if ((algo as BaseSharcAlgorithm).ExtModuleVer > 0L)
                    {
                        initParamAddr += (uint) (13 + (2 * (algo as BaseSharcAlgorithm).PinCount));
                    }
                    else
                    {
                        initParamAddr += (uint) (10 + (2 * (algo as BaseSharcAlgorithm).PinCount));
                    }
                }
                // Base addresses are recorded in list order; memory_variables.h later reads them
                // back by position, block modules first and then streaming ones.
                this.AddressMapFill((algo as BaseSharcAlgorithm).Text, this.ParamBufferSize);
                state32Addrs.Add(this.StateBuffer32Size);
                state32BAddrs.Add(this.StateBuffer32BSize);
                state32CAddrs.Add(this.StateBuffer32CSize);
                state48Addrs.Add(this.StateBuffer48Size);
                paramAddrs.Add(this.ParamBufferSize);
                // Both the init-relative counters and the absolute buffer sizes advance by the
                // module's own parameter and state sizes.
                initParamAddr += (algo as BaseSharcAlgorithm).SizeParamMem;
                initState32Addr += (algo as BaseSharcAlgorithm).SizeState32Mem;
                initState32BAddr += (algo as BaseSharcAlgorithm).SizeState32BMem;
                initState32CAddr += (algo as BaseSharcAlgorithm).SizeState32CMem;
                initState48Addr += (algo as BaseSharcAlgorithm).SizeState48Mem;
                this.StateBuffer32Size += (uint) (algo as BaseSharcAlgorithm).SizeState32Mem;
                this.StateBuffer32BSize += (uint) (algo as BaseSharcAlgorithm).SizeState32BMem;
                this.StateBuffer32CSize += (uint) (algo as BaseSharcAlgorithm).SizeState32CMem;
                this.StateBuffer48Size += (uint) (algo as BaseSharcAlgorithm).SizeState48Mem;
                this.ParamBufferSize += (uint) (algo as BaseSharcAlgorithm).SizeParamMem;
            }
            // The null-link buffer follows all block-module state, and its start is the first
            // MemOffsets entry.
            if (hasNullLink)
            {
                this.MemOffsets.Add(this.StateBuffer32Size);
                this.StateBuffer32Size += this.nNullLinkMemory;
                this.nMaxBlockMemUsage += this.nNullLinkMemory;
            }
            // The three collected lists each open with a comment line.
            loopCode.Add("// This is a numerically sorted list of memory variables based");
            postCode.Add("// on actual Sigma Studio memory allocations.  To view a different");
            initCode.Add("// Memory variables for algorithm INITIALIZATION.  Add to this list");
            // Second pass over block modules: writes pin macros, records link buffer offsets and
            // collects each module's code.
            foreach (object algo in blockalgo)
            {
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    // Linked pins are defined to their link symbol; unlinked pins share
                    // nullLinkAddress, which stays 0 when no active unconnected output reserved
                    // it.
                    if (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        writer.WriteLine(ModuleMacro("#define " + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Name + " _" + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link.Name));
                    }
                    else
                    {
                        writer.WriteLine(ModuleMacro("#define " + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Name + " " + nullLinkAddress.ToString()));
                    }
                    // Each active linked output's buffer address is the block area base plus its
                    // slot times GlobalBlockSize; a base of 500, slot 2 and GlobalBlockSize 64 give 628.
                    // slotBlockSize keeps GlobalBlockSize and later sizes the slot area.
                    if ((((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link != null)) && ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Active))
                    {
                        int index = (int) linkIndices[((algo as BaseAlgorithm).Pins[i] as BasePin).Link.Name];
                        int slot = linkSlots[index];
                        this.MemOffsets.Add((uint) (this.StateBuffer32Size + (slot * this.GlobalBlockSize)));
                        slotBlockSize = this.GlobalBlockSize;
                    }
                }
                // External modules bring their own loop code, and their init code only when they
                // have an init offset.
                if (algo as BaseSharcAlgorithm is ISharcExt)
                {
                    foreach (string line in (algo as BaseSharcAlgorithm).Code)
                    {
                        loopCode.Add(line);
                    }
                    if ((algo as BaseSharcAlgorithm).ExtModuleInitOffset > 0L)
                    {
                        foreach (string line in (algo as BaseSharcAlgorithm).InitCode)
                        {
                            initCode.Add(line);
                        }
                    }
                }
                else
                {
                    // Non-external module code goes into postCode once per pair of AlgorithmType
                    // and growth, so instances that differ only in repeat counts each get their
                    // own copy.
                    bool isKnown = false;
                    string algorithmType = (algo as BaseSharcAlgorithm).AlgorithmType;
                    // Growth is 1 by default, RepCountN*256 + RepCountM for multi-repeaters (N 2
                    // and M 3 give 515), or RepCount for repeatable modules.
                    long growth = 1L;
                    try
                    {
                        if (algo is IMultiRepeaterAlgorithm)
                        {
                            growth = ((algo as IMultiRepeaterAlgorithm).RepCountN * 0x100L) + (algo as IMultiRepeaterAlgorithm).RepCountM;
                        }
                        else if (algo.GetType().IsDefined(typeof(ExtAlgRepeatable), true))
                        {
                            growth = (algo as BaseAlgorithm).RepCount;
                        }
                    }
                    catch
                    {
                    }
                    for (int i = 0; i < modules.Count; i++)
                    {
                        moduleInfo module = modules[i];
                        if ((module.moduleName == algorithmType) && (module.moduleGrowth == growth))
                        {
                            isKnown = true;
                            break;
                        }
                    }
                    if (!isKnown)
                    {
                        moduleInfo newModule = new moduleInfo(algorithmType, growth);
                        modules.Add(newModule);
                        // The //GR: suffix records the growth value next to the module's symbol.
                        postCode.Add(".extern align _" + algorithmType + "; //GR:" + growth.ToString() + "");
                        foreach (string line in (algo as BaseAlgorithm).Code)
                        {
                            postCode.Add(line);
                        }
                        if (this._visaEnabled)
                        {
                            postCode.Add("#ifdef VISA_DEBUG");
                        }
                        else
                        {
                            postCode.Add("#ifdef CPLB_ENABLE_2");
                        }
                        postCode.Add("#pragma section(\"Flat_DAG_CF\")");
                        postCode.Add("#endif //VISA_DEBUG");
                        postCode.Add("#ifndef VISA_DEBUG");
                        postCode.Add("#endif");
                        postCode.Add("SECTION(\"Flat_DAG_CF\") .global " + (algo as BaseAlgorithm).Text + ";");
                    }
                    // Each pin gets a reference into the address map plus its pin index.
                    for (int i = 0; i < (algo as BaseAlgorithm).PinCount; i++)
                    {
                        loopCode.Add("#define " + ((algo as BaseAlgorithm).Pins[i] as BasePin).Name + ".extern _MemAddressMap+");
                        loopCode.Add("#define .externskip " + i.ToString() + ";");
                    }
                    // Output modules also get a reference for their selected channel.
                    if (algo is BlkOutAlg)
                    {
                        loopCode.Add("#define " + (algo as BlkOutAlg).SelectCh + ".extern _I2S_out_local;");
                        loopCode.Add("#define .externskip 0;");
                    }
                    else if (algo is BlkOutPCMxAlg)
                    {
                        loopCode.Add("#define " + (algo as BlkOutPCMxAlg).SelectCh + ".extern _I2S_out_local;");
                        loopCode.Add("#define .externskip 0;");
                    }
                    loopCode.Add("#define _SC_.extern _MemAddressMap+");
                    object[] parts = new object[] { "#define _SC_", algorithmType, "; //GR:", growth, "" };
                    loopCode.Add(string.Concat(parts));
                    loopCode.Add("#define _");
                    loopCode.Add("#define _EXPANDED_SC_.extern _MemAddressMap+");
                }
                // Every block module gets a per-instance address-map reference, repeated in the
                // init code when it has an init offset.
                loopCode.Add("#define _" + (algo as BaseAlgorithm).Text + ".extern _MemAddressMap+");
                if ((algo as BaseSharcAlgorithm).ExtModuleInitOffset > 0L)
                {
                    initCode.Add("#define _" + (algo as BaseAlgorithm).Text + ".extern _MemAddressMap+");
                }
                // PCMx feedback modules are counted apart from ordinary feedback, since their
                // buffer offset is computed differently.
                if ((algo as BaseSharcAlgorithm) is RALDARENCtrls.IFeedback)
                {
                    if ((algo as BaseSharcAlgorithm) is PCMxFeedBkAlgoBlk)
                    {
                        pcmxFeedbackCount++;
                    }
                    else
                    {
                        feedbackCount++;
                    }
                }
            }
            // The slot area follows the null-link buffer and holds usedSlots blocks of
            // slotBlockSize; nMaxBlockMemUsage is the sum of the two.
            this.StateBuffer32Size += (uint) (usedSlots * slotBlockSize);
            this.nMaxBlockMemUsage += (uint) (usedSlots * slotBlockSize);
            // Streaming modules are placed after all block memory, and each one's base addresses
            // are recorded after the block modules'.
            foreach (object algo in streamalgo)
            {
                this.AddressMapFill((algo as BaseSharcAlgorithm).Text, (uint) this.ParamBufferSize);
                state32Addrs.Add(this.StateBuffer32Size);
                state32BAddrs.Add(this.StateBuffer32BSize);
                state32CAddrs.Add(this.StateBuffer32CSize);
                state48Addrs.Add(this.StateBuffer48Size);
                paramAddrs.Add(this.ParamBufferSize);
                this.StateBuffer32Size += (uint) (algo as BaseSharcAlgorithm).SizeState32Mem;
                this.StateBuffer48Size += (uint) (algo as BaseSharcAlgorithm).SizeState48Mem;
                this.ParamBufferSize += (uint) (algo as BaseSharcAlgorithm).SizeParamMem;
                // External streaming modules reserve one 32-bit state word per active input.
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    if ((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) && ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Active)
                    {
                        if ((algo as BaseSharcAlgorithm) is ISharcExt)
                        {
                            this.StateBuffer32Size++;
                        }
                    }
                }
                // Streaming links get no shared slots: each active output reserves one state word.
                for (int i = 0; i < (algo as BaseSharcAlgorithm).PinCount; i++)
                {
                    if (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link != null)
                    {
                        writer.WriteLine(ModuleMacro("#define " + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Name + " _" + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link.Name));
                    }
                    if ((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && (((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link != null))
                    {
                        // The link is defined to the word's address before the size increments; at
                        // a size of 100 the link is 100 and the size becomes 101.
                        writer.WriteLine(ModuleMacro("#define " + ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Link.Name + " " + this.StateBuffer32Size.ToString()));
                    }
                    if ((((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) && ((algo as BaseSharcAlgorithm).Pins[i] as BasePin).Active)
                    {
                        this.StateBuffer32Size++;
                    }
                }
                // Streaming modules put all their code straight into the loop, and only the
                // per-instance address reference follows.
                foreach (string line in (algo as BaseSharcAlgorithm).Code)
                {
                    loopCode.Add(line);
                }
                loopCode.Add("#define _" + (algo as BaseAlgorithm).Text + ".extern _MemAddressMap+");
                if ((algo as BaseSharcAlgorithm) is RALDARENCtrls.IFeedback)
                {
                    feedbackCount++;
                }
            }
            // memory_variables.h is written in the same folder as SPORTIO.dcf, relative to
            // workDir.
            FileStream varStream = new FileStream(((workDir != (Directory.GetParent(workDir).FullName + @"\" + base.Name + @"\" + docName)) ? (base.Name + @"\" + docName + @"\") : "") + @"memory_variables.h", FileMode.Create, FileAccess.Write);
            StreamWriter varWriter = new StreamWriter(varStream);
            // Recorded 32-bit state offsets leave out the 3 words, constant macros and IO offset
            // that come before module state, so stateOffset is added back when they are written
            // out.
            uint stateOffset = (uint) (3 + (this.ConstantMacros.Count + this.SizeOffsetIO));
            int entry = 0;
            varWriter.WriteLine("#ifndef __MEMORY_VARIABLES__");
            varWriter.WriteLine("#define __MEMORY_VARIABLES__");
            varWriter.WriteLine("");
            // entry advances for every module, including those without 32-bit state, so it stays
            // in step with the order in which state32Addrs was filled.
            foreach (BaseSharcAlgorithm algo in blockalgo)
            {
                if (algo.SizeState32Mem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STATEADDR32  " + (((uint) state32Addrs[entry++]) + stateOffset));
                }
                else
                {
                    entry++;
                }
            }
            foreach (BaseSharcAlgorithm algo in streamalgo)
            {
                if (algo.SizeState32Mem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STATEADDR32  " + (((uint) state32Addrs[entry++]) + stateOffset));
                }
                else
                {
                    entry++;
                }
            }
            varWriter.WriteLine("");
            varWriter.WriteLine("");
            entry = 0;
            // 48-bit state addresses are written as recorded, with no offset.
            varWriter.WriteLine("// 48 bit memory variables");
            varWriter.WriteLine("// 48 bit memory variables");
            varWriter.WriteLine("");
            foreach (BaseSharcAlgorithm algo in blockalgo)
            {
                if (algo.SizeState48Mem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STATEADDR48  " + state48Addrs[entry++].ToString());
                }
                else
                {
                    entry++;
                }
            }
            foreach (BaseSharcAlgorithm algo in streamalgo)
            {
                if (algo.SizeState48Mem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STATEADDR48  " + state48Addrs[entry++].ToString());
                }
                else
                {
                    entry++;
                }
            }
            varWriter.WriteLine("");
            varWriter.WriteLine("");
            entry = 0;
            // Parameter addresses are written as recorded, using the same skip-but-advance
            // indexing.
            varWriter.WriteLine("// Memory variables for algorithm PARAMETERS.  Use this list to interact with");
            varWriter.WriteLine("// schematics for automation purposes.");
            varWriter.WriteLine("");
            foreach (BaseSharcAlgorithm algo in blockalgo)
            {
                if (algo.SizeParamMem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STARTADDR  " + paramAddrs[entry++].ToString());
                }
                else
                {
                    entry++;
                }
            }
            foreach (BaseSharcAlgorithm algo in streamalgo)
            {
                if (algo.SizeParamMem > 0L)
                {
                    varWriter.WriteLine("#define " + algo.Text + ".STARTADDR  " + paramAddrs[entry++].ToString());
                }
                else
                {
                    entry++;
                }
            }
            varWriter.WriteLine("");
            varWriter.WriteLine("");
            varWriter.Close();
            // Profiles are written separately for block and streaming modules; the block profile
            // uses the global block size and the streaming one a block size of 1.
            if (enableProfileFlag)
            {
                if (blockalgo.Count > 0)
                {
                    BaseSharcProfile profile = new BaseSharcProfile(blockalgo, base.Name, base.WorkingSchematicName, 0xbb80L, this._globalblksize);
                    profile.GenerateProfileGrowth();
                    profile.GenerateProfileCycles();
                    profile.GenerateMemoryDetails();
                }
                if (streamalgo.Count > 0)
                {
                    BaseSharcProfile profile = new BaseSharcProfile(streamalgo, base.Name, base.WorkingSchematicName, 0xbb80L, 1L);
                    profile.GenerateProfileGrowth();
                    profile.GenerateProfileCycles();
                    profile.GenerateMemoryDetails();
                }
            }
            // Only outputs not marked used and numbered within _maxOutputChannels get output
            // macros; output number 3 becomes _out_ch2.
            bool firstOutput = true;
            foreach (object output in analogoutputs)
            {
                if (!((RALDARENCtrls.SpecificHardware)output).used && (((RALDARENCtrls.SpecificHardware)output).number <= this._maxOutputChannels))
                {
                    if (firstOutput)
                    {
                        // The opening lines are added once, before the first qualifying output.
                        if (this.bBlockSchematic)
                        {
                            loopCode.Add("#ifdef CHIP_CA");
                            loopCode.Add(".extern align I2S_out_local;");
                            loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                        }
                        else
                        {
                            loopCode.Add("#ifdef CHIP_CA");
                        }
                        firstOutput = false;
                    }
                    // _CodeGenVer above the threshold selects the MASK_LEN_1 form plus block size
                    // and count macros.
                    if (this.bBlockSchematic)
                    {
                        loopCode.Add("#ifdef CHIP_CA");
                        if (this._CodeGenVer > 0x20000000)
                        {
                            loopCode.Add("#define _out_ch" + (((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1) + "  MASK_LEN_1_DM_IO_BUFF_OUTPUT");
                            loopCode.Add("#define _out_ch_block_size");
                            loopCode.Add("#define _out_ch_block_count");
                            loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                        }
                        else
                        {
                            loopCode.Add("#define _out_ch" + (((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1) + "  MASK_LEN_DM_IO_BUFF_OUTPUT");
                            loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                        }
                        // Block schematics also get an alignment label built from the node's Text
                        // with spaces replaced by underscores, so "My DSP" gives "My_DSP_2" for
                        // channel 2.
                        loopCode.Add(string.Concat(new object[] { "#define ", (this.GlobalBlockSize / 2), " _", ((Northwoods.Go.GoNode) this).Text.Replace(" ", "_"), "_", (((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1), "_align" }));
                        loopCode.Add(((Northwoods.Go.GoNode) this).Text.Replace(" ", "_") + "_" + ((((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1)) + ":using _align;");
                    }
                    else if (this._CodeGenVer > 0x20000000)
                    {
                        loopCode.Add("#ifdef CHIP_CA");
                        loopCode.Add("#define _out_ch" + (((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1) + "  MASK_LEN_1_DM_IO_BUFF_OUTPUT");
                        loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                        loopCode.Add("#define _out_ch_block_size");
                        loopCode.Add("#define _out_ch_block_count");
                    }
                    else
                    {
                        loopCode.Add("#define _out_ch" + (((int) ((RALDARENCtrls.SpecificHardware)output).number) - 1) + "  MASK_LEN_DM_IO_BUFF_OUTPUT");
                        loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                    }
                }
            }
            // The closing line is written only when at least one output opened the block.
            if (this.bBlockSchematic && !firstOutput)
            {
                loopCode.Add("#endif //CHIP_CA");
            }
            // Feedback handling differs by schematic type; a schematic with no feedback modules
            // adds nothing here.
            if ((feedbackCount > 0) || (pcmxFeedbackCount > 0))
            {
                // Streaming schematics get a load macro holding the negated feedback count, plus a
                // start and a stop counter macro for each feedback module.
                if (!this.bBlockSchematic)
                {
                    loopCode.Add("#define  " + (-1 * feedbackCount) + "_PM_ADITAP_LOAD    (EYBM_PCG_PCTL | EYBM_CNT_IMSK) // sets counter to zero when counter is enabled and generates IOP_compare each cycle");
                    for (int i = 0; i < feedbackCount; i++)
                    {
                        loopCode.Add("#define  _PM_ADITAP_LOOP_START    (EYBM_PCG_PCTL | EYBM_CNT_IMSK) 			// start counter");
                        loopCode.Add("#define  _PM_ADITAP_COUNT        (EYBM_PCG_PCTL | EYBM_CNT_IMSK | EYBM_CNT_CMPLD) // stop counter");
                    }
                }
                else
                {
                    // Block schematics add up the output sizes of the PCMx feedback modules.
                    long pcmxOutSize = 0L;
                    loopCode.Add(".align 2;");
                    foreach (object algo in blockalgo)
                    {
                        if (((algo as BaseAlgorithm) is RALDARENCtrls.IFeedback) && ((algo as BaseAlgorithm) is PCMxFeedBkAlgoBlk))
                        {
                            pcmxOutSize += (algo as PCMxFeedBkAlgoBlk).SizeOutBlock;
                        }
                    }
                    // FeedbackOffset is minus feedbackCount global blocks minus the PCMx output
                    // bytes in words; two feedback modules at GlobalBlockSize 64 plus one PCMx
                    // with SizeOutBlock 512 give -128 - 128 = -256.
                    loopCode.Add("#define FeedbackOffset " + (((-1 * feedbackCount) * this.GlobalBlockSize) + ((-1L * (pcmxOutSize / 4L)))) + ";");
                    loopCode.Add("#define PCM64FeedbackOffset " + (-1 * pcmxFeedbackCount) + ";");
                    // Each feedback module's PostCode is appended to the loop code in module
                    // order.
                    foreach (object algo in blockalgo)
                    {
                        if ((algo as BaseAlgorithm) is RALDARENCtrls.IFeedback)
                        {
                            if (algo as BaseAlgorithm is FeedBkAlgoBlk)
                            {
                                foreach (string line in (algo as FeedBkAlgoBlk).PostCode)
                                {
                                    loopCode.Add(line);
                                }
                            }
                            else if (algo as BaseAlgorithm is PCMxFeedBkAlgoBlk)
                            {
                                foreach (string line in (algo as PCMxFeedBkAlgoBlk).PostCode)
                                {
                                    loopCode.Add(line);
                                }
                            }
                        }
                    }
                    loopCode.Add("#endif //CHIP_CA");
                    loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                    if (this is ISharc46xDSP)
                    {
                        loopCode.Add("#endif // ANALOG_SCLK_ENABLE");
                    }
                }
            }
            // The leading 3 words, constant macros and IO offset are added to the state size only
            // after all addresses were recorded, which is why those addresses stay relative and
            // stateOffset is added back in the header.
            this.StateBuffer32Size += (uint) ((3 + this.ConstantMacros.Count) + this.SizeOffsetIO);
            // SPORTIO.dcf comes out in a fixed order: macros, function start, pushes of data,
            // index and modify registers, DAG setup and constants, then the loop, pointer
            // management and restores in reverse order.
            foreach (string line in this.PointerRegisterMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.ModifyRegisterMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.DAGRegisterMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.MiscMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.ChannelOffsetMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.ConstantMacros)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.FunctionBegin)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushDataRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushIndexRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushModifyRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.SetUpDAGs)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.ConstantAssignment)
            {
                writer.WriteLine(line.ToString());
            }
            // Circular buffer setup and post-loop pointer management are written only for
            // streaming schematics.
            if (!this.bBlockSchematic)
            {
                foreach (string line in this.SetUpCircBuffer)
                {
                    writer.WriteLine(line.ToString());
                }
            }
            // Extended-precision access is turned on only when some 48-bit state or circular
            // memory exists, and the matching clear is written under the same condition.
            if ((this.StateBuffer48Size + this.CircBuffer48Size) > 0)
            {
                foreach (string line in this.EnableExtPreAccess)
                {
                    writer.WriteLine(line.ToString());
                }
            }
            // Block schematics wrap the process in a hardware loop that runs GlobalBlockSize
            // times, with an optional profiler flag toggle.
            if (this.bBlockSchematic)
            {
                writer.WriteLine("BSLOOP = " + this.GlobalBlockSize + ";");
                writer.WriteLine("CNTR = BSLOOP;");
                writer.WriteLine("DO (PC, end_all_process) UNTIL CE; // Begin Initiation Loop");
                writer.WriteLine("NOP;NOP;");
                writer.WriteLine("// Turn on profiling");
                writer.WriteLine("#ifdef PROFILER_ON");
                writer.WriteLine("ioflag_tog=ioflag_tog^ioflag_mask;");
                writer.WriteLine("nop; dm(ioflag0) = ioflag_tog;");
            }
            writer.WriteLine("#endif");
            foreach (string line in this.SafeLoadMech)
            {
                writer.WriteLine(line.ToString());
            }
            // The collected loop code goes between the safe-load lines and the in-loop pointer
            // management.
            foreach (string line in loopCode)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.InLoopPointerManagement)
            {
                writer.WriteLine(line.ToString());
            }
            if (!this.bBlockSchematic)
            {
                foreach (string line in this.PostLoopPointerManagement)
                {
                    writer.WriteLine(line.ToString());
                }
            }
            if ((this.StateBuffer48Size + this.CircBuffer48Size) > 0)
            {
                foreach (string line in this.ClearExtPreAccess)
                {
                    writer.WriteLine(line.ToString());
                }
            }
            // The epilogue restores registers in the reverse of the push order.
            foreach (string line in this.ClearLengthRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreModifyRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreIndexRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreDataRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.FunctionEnd)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in postCode)
            {
                writer.WriteLine(line.ToString());
            }
            writer.WriteLine("");
            writer.WriteLine("");
            writer.WriteLine("");
            writer.WriteLine("#endif");
            // The init function reuses the same prologue and epilogue lists around the
            // StateBufferOffset define and the collected init code.
            writer.WriteLine("// Initialization");
            foreach (string line in this.InitFunctionBegin)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushDataRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushIndexRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.PushModifyRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.SetUpDAGs)
            {
                writer.WriteLine(line.ToString());
            }
            writer.WriteLine("#define StateBufferOffset " + (this.ConstantMacros.Count + this.SizeOffsetIO) + ";");
            foreach (string line in initCode)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.ClearLengthRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreModifyRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreIndexRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.RestoreDataRegisters)
            {
                writer.WriteLine(line.ToString());
            }
            foreach (string line in this.FunctionEnd)
            {
                writer.WriteLine(line.ToString());
            }
            writer.WriteLine("");
            writer.WriteLine("");
            // The scratch size macros close the file, and the method returns true only after both
            // files are written.
            writer.WriteLine("#define SIZE32_LOCSMEM	 // scratch memory");
            writer.WriteLine("#define SIZE48_LOCSMEM	 // scratch memory");
            writer.Close();
            return true;
            }
            finally
            {
                writer.Close();
            }
        }
    }
}
