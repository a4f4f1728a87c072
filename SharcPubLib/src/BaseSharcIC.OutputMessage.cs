/*
 * Estimates the device memory a built processing chain will occupy and writes a usage report.
 * GenOutputMessage walks the sample-rate algorithms and then the block algorithms, keeping running
 * word counters for parameter memory and each data bank across both lists. It prices program code
 * from the AlgoOffset, InitOffset and FuncOffset arrays, and adds extension module code and table
 * sizes only once per algorithm type. Each algorithm's row is how much those counters grew while
 * it was processed; a final index/offset_table row takes the remainder, and then totals are
 * printed and checked against the device limits held in fields. ReplaceSymbolAddress fills
 * external symbol values from an address table, and IsVISACompatible checks that every DLM or
 * extension algorithm matches the instance's VISA mode.
 */
using System;
using System.Text;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Policy;

namespace SharcPubLib
{
    #region Abstract Classes for ICs
    /// <summary>
    /// Base Sharc IC with memory declarations and abstract definitions that must be defined by the 
    /// inheriting classes.
    /// </summary>
    public abstract partial class BaseSharcIC : Analog.BaseLib.IC.BaseIC, Analog.BaseLib.IAddressAbstractMetaData
    {
        /// <summary>
        /// Builds the memory usage report of the chain and returns true if a memory limit is exceeded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GenOutputMessage(ArrayList sampleAlgoList, ArrayList blockAlgoList, RALDARENCtrls.SpecificHardware[] analogoutputs,bool _visaEnabled)
        {
            // Any of the limit checks at the end can set this, and nothing clears it, so a single
            // exceeded limit makes the method return true.
            bool bMemWarning = false;
            // Holds the AlgorithmType of every extension algorithm whose tables and module code
            // are already priced. Both loops share it, so a type first met among sample algorithms
            // is not priced again among block algorithms.
            ArrayList dllFilesAdded = new ArrayList();
            // Each key is AlgorithmType plus "_" plus the repeat count, so one non-extension type
            // used with two repeat counts, for example X_1 and X_4, takes two FuncOffset entries.
            ArrayList dllFuncName = new ArrayList();
            string Algoname = string.Empty;
            int icount;
            int mem_offset;
            // Snapshots of the running counters, in words, taken before an algorithm's sizes are
            // added; that algorithm's row is each counter minus its snapshot.
            int mem32_offset, mem32B_offset, mem32C_offset, mem48_offset;
            // Sum of the per-algorithm program bytes taken from the offset arrays, without
            // extension module code. It is subtracted from the final offset so the
            // index/offset_table row shows only what is left over.
            uint totalprogmem = 0;
            uint progmem_byte_offset = 0;
            uint mem_used, mem32_used, mem32B_used, mem32C_used, mem48_used;
            uint PM_memory = 0;  // Program memory in bytes
            uint BM_memory = 0;  // Program memory (Block B) of one algorithm in bytes
            uint totalBM_memory = 0;  // Program memory (Block B) in bytes
            // Running word counters for each data bank; the _offset companions collect circular
            // buffer sizes and are added to the bank totals whenever usage is computed.
            uint data32memloc = 0, data32memloc_offset = 0;
            uint data32Bmemloc = 0, data32Bmemloc_offset = 0;
            uint data32Cmemloc = 0;
            uint data48memloc = 0, data48memlocm_offset = 0;

            // Scratch sizes are kept as maxima over all algorithms, not sums, and are reserved
            // once after both loops.
            uint scratch_memory_32 = 0, scratch_memory_48 = 0;
            uint scratch_memory_PM = 0;
            // Largest PinCount among non-extension block algorithms; it is added to parameter
            // memory at the end.
            uint offsetnumber = 0;
            uint param_memory = 0;
            int simfeedbackcounter = 0;
            int simopenfbcounter = 0;

            // Indexes AlgoOffset and moves forward once per sample and block algorithm. After both
            // loops it points at one extra entry that is read for the index/offset table, so
            // AlgoOffset needs at least that many entries.
            int funccallcounter = 0;
            // FuncOffset moves forward only when a new type and repeat key is priced, and
            // InitOffset only when an extension block has a positive ExtModuleInitOffset. Both
            // arrays are therefore read in list order under those same conditions.
            int funcoffsetcounter = 0;
            int initblkcounter = 0;

            // Header and rule lines are appended to compileroutput without clearing it first, so
            // the report follows whatever the list already holds.
            compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(1 /*"Algorithm Name"*/));
            compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(2 /*"Program (bytes)   32 Data (bytes)      48 Data (Bytes)      32B Data (Bytes)     32C Data (Bytes)"*/));
            compileroutput.Add(new string('-', 155));


            foreach (Object o in sampleAlgoList)
            {
                // Each AlgoOffset unit counts as 2 bytes in VISA mode and 6 bytes otherwise; an
                // entry of 10 gives 20 or 60 bytes.
                if (_visaEnabled)
                    progmem_byte_offset = 2 * (uint)AlgoOffset[funccallcounter++];
                else
                    progmem_byte_offset = 3 * 2 * (uint)AlgoOffset[funccallcounter++];
                BM_memory = 0;
                // Added before any extension module code, so totalprogmem holds only the
                // offset-array share.
                totalprogmem += progmem_byte_offset;
                //Calculate Memory Data to offset address
                mem_offset = (int)param_memory;
                mem32_offset = (int)(data32memloc + data32memloc_offset + data32Bmemloc_offset);
                mem32B_offset = (int)data32Bmemloc;
                mem32C_offset = (int)data32Cmemloc;
                mem48_offset = (int)(data48memloc + data48memlocm_offset);
                //Calculate memory offset for next
                data32memloc += (uint)((BaseSharcAlgorithm)o).SizeState32Mem;
                data32Bmemloc += (uint)(((BaseSharcAlgorithm)o).SizeState32BMem);
                data32Cmemloc += (uint)(((BaseSharcAlgorithm)o).SizeState32CMem);
                data48memloc += (uint)(((BaseSharcAlgorithm)o).SizeState48Mem);
                param_memory += (uint)(((BaseSharcAlgorithm)o).SizeParamMem);
                data32memloc_offset += (uint)(((BaseSharcAlgorithm)o).SizeCirc32Mem);
                data48memlocm_offset += (uint)(((BaseSharcAlgorithm)o).SizeCirc48Mem);
                // The SIMD circular size goes into data32Bmemloc_offset, which is summed into the
                // 32-bit data total rather than the 32B column.
                data32Bmemloc_offset += (uint)(((BaseSharcAlgorithm)o).SizeSIMDCirc32Mem);
                scratch_memory_32 = (uint)Math.Max(scratch_memory_32, (int)((BaseSharcAlgorithm)o).SizeScratchMem);
                scratch_memory_48 = (uint)Math.Max(scratch_memory_48, (int)((BaseSharcAlgorithm)o).SizeScratchExtPreMem);
                scratch_memory_PM = (uint)Math.Max(scratch_memory_PM, (int)((BaseSharcAlgorithm)o).SizeScratchMemPM);


                // Tables and module code are counted only for the first algorithm of each
                // extension type; later instances of that type add just their offset-array bytes.
                if (o is ISharcExt && (!dllFilesAdded.Contains(((BaseSharcAlgorithm)o).AlgorithmType)))
                {
                    dllFilesAdded.Add(((BaseSharcAlgorithm)o).AlgorithmType);
                    //Calculate memory reserved for tables    

                    // Program memory, offset calculations:
                    // This is required to account for a bug in the macro commands (INIT, CHA, MOD, EXC, REP)
                    // Ths foll. compute up the new length of the table memory to ensure that the size of the DM
                    // tables is always a multiple of 2.
                    param_memory += (uint)((BaseSharcAlgorithm)o).SizeTableMem;
                    // For example, a SizeTableMem of 7 reserves 8 words.
                    if (((BaseSharcAlgorithm)o).SizeTableMem % 2 != 0)
                    {
                        param_memory += 1;
                    }

                    // Non-DLM extensions are priced from their ExtModuleCode entry count at 2 or 6
                    // bytes per entry. DLM extensions are priced from the code A section length
                    // that DLMManager reports for their bytes.
                    if (IsDLM(o as BaseSharcAlgorithm) == false)
                    {
                        if (_visaEnabled)
                            progmem_byte_offset = progmem_byte_offset + (uint)((2 * ((BaseSharcAlgorithm)o).ExtModuleCode.Count)); //Extmoduleconstant +offsets
                        else
                            progmem_byte_offset = progmem_byte_offset + (uint)((6 * ((BaseSharcAlgorithm)o).ExtModuleCode.Count)); //Extmoduleconstant +offsets
                    }
                    else
                    {
                        // _doc is cast with as, so it must implement IDesignDoc for DYNDLLPath to
                        // be read.
                        DLMManager objDLM = new DLMManager((this._doc as Analog.BaseLib.IDesignDoc).DYNDLLPath);

                        // The DLM content is held as a list of decimal strings; Convert.ToByte
                        // turns each into a byte and throws if a string is not a number from 0 to
                        // 255.
                        byte[] arrDLMBytes = null;
                        //realization based on visaenabled
                        if (_visaEnabled)
                            arrDLMBytes = (((BaseSharcAlgorithm)o).DLM_VISA.ToArray(typeof(string)) as string[]).Select(strVal => Convert.ToByte(strVal)).ToArray();
                        else
                            arrDLMBytes = (((BaseSharcAlgorithm)o).DLM.ToArray(typeof(string)) as string[]).Select(strVal => Convert.ToByte(strVal)).ToArray();

                        // In the sample loop only code A is counted; any code B section of a DLM
                        // is not added to BM_memory here.
                        if (arrDLMBytes != null)
                        {
                            if (_visaEnabled)
                                progmem_byte_offset = progmem_byte_offset + (uint)(2 * objDLM.GetSectionLengthCodeA(arrDLMBytes,_visaEnabled));
                            else
                                progmem_byte_offset = progmem_byte_offset + (uint)(6 * objDLM.GetSectionLengthCodeA(arrDLMBytes,_visaEnabled));

                        }
                    }
                }

                // Unlike totalprogmem, PM_memory includes the extension module code added above.
                PM_memory += progmem_byte_offset;

                // Each active output pin of a sample algorithm reserves one more 32-bit data word.
                // It is counted before the row is built, so it shows in this algorithm's 32 Data
                // column.
                for (icount = 0; icount < (int)((BaseSharcAlgorithm)o).PinCount; icount++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[icount]).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output && ((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[icount]).Active)
                        data32memloc += 1;
                }

                if (o is RALDARENCtrls.IFeedback)
                    simfeedbackcounter++;

                // Word deltas become bytes: 4 per word for the parameter and 32-bit banks, 6 per
                // word for the 48-bit bank.
                mem_used = (uint)(param_memory - mem_offset) * 4;
                mem32_used = (uint)(data32memloc + data32memloc_offset + data32Bmemloc_offset - mem32_offset) * 4;
                mem32B_used = (uint)(data32Bmemloc - mem32B_offset) * 4;
                mem32C_used = (uint)(data32Cmemloc - mem32C_offset) * 4;
                mem48_used = (uint)(data48memloc + data48memlocm_offset - mem48_offset) * 6;

                // The row label is the diagram node's text, so Cell must be a GoNode; the label is
                // padded to 30 characters so the columns line up.
                Algoname = ((Northwoods.Go.GoNode)((BaseSharcAlgorithm)o).Cell).Text;
                Algoname = Algoname.PadRight(30);
                // Columns in order are program bytes, parameter, 32-bit, 48-bit, 32B, 32C and
                // block B bytes; BM_memory is always 0 in this loop.
                compileroutput.Add("  " + Algoname + "\t" + progmem_byte_offset + "\t" + mem_used + "\t" + mem32_used + "\t" + mem48_used + "\t" + mem32B_used + "\t" + mem32C_used + "\t" + BM_memory);
            }
            // Block algorithms take the AlgoOffset entries that follow the sample algorithms'
            // entries and repeat the same snapshot and size steps.
            foreach (Object o in blockAlgoList)
            {
                if (_visaEnabled)
                    progmem_byte_offset = 2 * (uint)AlgoOffset[funccallcounter++];
                else
                    progmem_byte_offset = 3 * 2 * (uint)AlgoOffset[funccallcounter++];
                BM_memory = 0;
                mem_offset = (int)param_memory;
                mem32_offset = (int)(data32memloc + data32memloc_offset + data32Bmemloc_offset);
                mem32B_offset = (int)data32Bmemloc;
                mem32C_offset = (int)data32Cmemloc;
                mem48_offset = (int)(data48memloc + data48memlocm_offset);
                data32memloc += (uint)(((BaseSharcAlgorithm)o).SizeState32Mem);
                data32Bmemloc += (uint)(((BaseSharcAlgorithm)o).SizeState32BMem);
                data32Cmemloc += (uint)(((BaseSharcAlgorithm)o).SizeState32CMem);
                data48memloc += (uint)(((BaseSharcAlgorithm)o).SizeState48Mem);
                param_memory += (uint)(((BaseSharcAlgorithm)o).SizeParamMem);
                data32memloc_offset += (uint)(((BaseSharcAlgorithm)o).SizeCirc32Mem);
                data48memlocm_offset += (uint)(((BaseSharcAlgorithm)o).SizeCirc48Mem);
                data32Bmemloc_offset += (uint)(((BaseSharcAlgorithm)o).SizeSIMDCirc32Mem);
                scratch_memory_32 = (uint)Math.Max(scratch_memory_32, (int)((BaseSharcAlgorithm)o).SizeScratchMem);
                scratch_memory_48 = (uint)Math.Max(scratch_memory_48, (int)((BaseSharcAlgorithm)o).SizeScratchExtPreMem);
                scratch_memory_PM = (uint)Math.Max(scratch_memory_PM, (int)((BaseSharcAlgorithm)o).SizeScratchMemPM);
                if (o is ISharcExt == false)
                {
                    offsetnumber = (uint)Math.Max(offsetnumber, ((BaseSharcAlgorithm)o).PinCount);
                }

                if (o is ISharcExt)
                {
                    // Init code is priced only when ExtModuleInitOffset is positive, and only then
                    // is an InitOffset entry read.
                    if (((BaseSharcAlgorithm)o).ExtModuleInitOffset > 0)
                    {
           
                        if (_visaEnabled)
                            progmem_byte_offset = progmem_byte_offset + 2 * (uint)InitOffset[initblkcounter++];
                        else
                            progmem_byte_offset = progmem_byte_offset + 3 * 2 * (uint)InitOffset[initblkcounter++];
                        
                     }
                    // For extension blocks, totalprogmem is updated after the init code but before
                    // module code and tables.
                    totalprogmem += progmem_byte_offset;

                    //Calculate memory reserved for tables
                    if (!dllFilesAdded.Contains(((BaseSharcAlgorithm)o).AlgorithmType))
                    {
                        dllFilesAdded.Add(((BaseSharcAlgorithm)o).AlgorithmType);

                        param_memory += (uint)((BaseSharcAlgorithm)o).SizeTableMem;
                        if (((BaseSharcAlgorithm)o).SizeTableMem % 2 != 0)
                        {
                            param_memory += 1;
                        }
                        // Here code B is counted as well: the ExtModuleCodeBlockB entries, or the
                        // DLM code B section length, become this block's BM_memory at 2 or 6 bytes
                        // per unit.
                        if (IsDLM(o as BaseSharcAlgorithm) == false)
                        {
                            if (_visaEnabled)
                            {
                                progmem_byte_offset = progmem_byte_offset + (uint)((2 * ((BaseSharcAlgorithm)o).ExtModuleCode.Count)); //Extmoduleconstant +offsets
                                BM_memory = (uint)(2 * ((BaseSharcAlgorithm)o).ExtModuleCodeBlockB.Count); // Extmoduleconstant
                            }

                            else
                            {
                                progmem_byte_offset = progmem_byte_offset + (uint)((6 * ((BaseSharcAlgorithm)o).ExtModuleCode.Count)); //Extmoduleconstant +offsets
                                BM_memory = (uint)(6 * ((BaseSharcAlgorithm)o).ExtModuleCodeBlockB.Count); // Extmoduleconstant
                            }
                        }
                        else
                        {
                            DLMManager objDLM = new DLMManager((this._doc as Analog.BaseLib.IDesignDoc).DYNDLLPath);

                            byte[] arrDLMBytes = null;
                            //realization based on visaenabled
                            if (_visaEnabled)
                                arrDLMBytes = (((BaseSharcAlgorithm)o).DLM_VISA.ToArray(typeof(string)) as string[]).Select(strVal => Convert.ToByte(strVal)).ToArray();
                            else
                                arrDLMBytes = (((BaseSharcAlgorithm)o).DLM.ToArray(typeof(string)) as string[]).Select(strVal => Convert.ToByte(strVal)).ToArray();

                            if (arrDLMBytes != null)
                            {
                                if (_visaEnabled)
                                {
                                    progmem_byte_offset = progmem_byte_offset + (uint)(2 * objDLM.GetSectionLengthCodeA(arrDLMBytes, _visaEnabled));
                                    BM_memory = (uint)(2 * objDLM.GetSectionLengthCodeB(arrDLMBytes, _visaEnabled));
                                }
                                else
                                {
                                    progmem_byte_offset = progmem_byte_offset + (uint)(6 * objDLM.GetSectionLengthCodeA(arrDLMBytes, _visaEnabled));
                                    BM_memory = (uint)(6 * objDLM.GetSectionLengthCodeB(arrDLMBytes, _visaEnabled));
                                }
                               
                            }
                        }
                    }

                    // Every extension instance, not only the first of its type, adds parameter
                    // words: 14 + 2 per pin when ExtModuleVer is 2000, 13 + 2 per pin for other
                    // positive versions, otherwise 10 + 2 per pin. Three pins with version 2000
                    // give 20 words.
                    if (((BaseSharcAlgorithm)o).ExtModuleVer == 2000)
                        param_memory += (uint)(14 + 2 * ((Analog.BaseLib.Algorithm.BaseAlgorithm)o).PinCount);
                    else if (((BaseSharcAlgorithm)o).ExtModuleVer > 0)
                        param_memory += (uint)(13 + 2 * ((Analog.BaseLib.Algorithm.BaseAlgorithm)o).PinCount);
                    else
                        param_memory += (uint)(10 + 2 * ((Analog.BaseLib.Algorithm.BaseAlgorithm)o).PinCount);

                    // One further parameter word per external symbol, again for every instance.
                    param_memory += (uint)((BaseSharcAlgorithm)o).ExternalSymbols.Count;
                }
                else
                {
                    // The repeat count defaults to 1 and is read only for types marked with
                    // RepeatAttribute, inherited marks included. Any exception from that check or
                    // the read is swallowed, which leaves 1.
                    long repValue = 1;
                    try
                    {
                        if (o.GetType().IsDefined(typeof(Analog.BaseLib.Algorithm.RepeaterAttribute), true))
                        {
                            repValue = ((BaseSharcAlgorithm)o).RepCount;
                        }
                    }
                    catch
                    {
                    }
                    // Function code is priced once per type and repeat count; later uses of the
                    // same key cost only their AlgoOffset bytes.
                    if (!dllFuncName.Contains(((BaseSharcAlgorithm)o).AlgorithmType + "_" + repValue))
                    {
                        dllFuncName.Add(((BaseSharcAlgorithm)o).AlgorithmType + "_" + repValue);
                        if (_visaEnabled)
                            progmem_byte_offset = progmem_byte_offset + (2 * (uint)FuncOffset[funcoffsetcounter++]);
                        else
                            progmem_byte_offset = progmem_byte_offset + (3 * 2 * (uint)FuncOffset[funcoffsetcounter++]);
                    }
                    // For non-extension blocks, totalprogmem includes the function code, whereas
                    // extension module code is kept out of it.
                    totalprogmem += progmem_byte_offset;
                }
                PM_memory += progmem_byte_offset;
                // Only block algorithms add to totalBM_memory.
                totalBM_memory += BM_memory;

                // Each linked output pin of a block reserves one parameter word, which shows in
                // this block's row.
                for (icount = 0; icount < (int)((BaseSharcAlgorithm)o).PinCount; icount++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[icount]).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output && ((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[icount]).Link!=null)
                        param_memory += 1;
                }
                if (o is RALDARENCtrls.IFeedback)
                    if (o is PCMxFeedBkAlgoBlk)
                        simopenfbcounter++;
                    else
                        simfeedbackcounter++;

                mem_used = (uint)(param_memory - mem_offset) * 4;
                mem32_used = (uint)(data32memloc + data32memloc_offset + data32Bmemloc_offset - mem32_offset) * 4;
                mem32B_used = (uint)(data32Bmemloc - mem32B_offset) * 4;
                mem32C_used = (uint)(data32Cmemloc - mem32C_offset) * 4;
                mem48_used = (uint)(data48memloc + data48memlocm_offset - mem48_offset) * 6;

                Algoname = ((Northwoods.Go.GoNode)((BaseSharcAlgorithm)o).Cell).Text;
                Algoname = Algoname.PadRight(30);
                compileroutput.Add("  " + Algoname + "\t" + progmem_byte_offset + "\t" + mem_used + "\t" + mem32_used + "\t" + mem48_used + "\t" + mem32B_used + "\t" + mem32C_used + "\t" + BM_memory);

            }
            // Snapshots taken after both loops, so the index/offset_table row shows only what the
            // closing steps add.
            mem_offset = (int)param_memory;
            mem32_offset = (int)(data32memloc + data32memloc_offset + data32Bmemloc_offset);
            mem32B_offset = (int)data32Bmemloc;
            mem32C_offset = (int)data32Cmemloc;
            mem48_offset = (int)(data48memloc + data48memlocm_offset);
            // In VISA mode the final AlgoOffset entry, in bytes, is rounded up to a multiple of 8;
            // 20 becomes 24.
            if (_visaEnabled)
            {
                progmem_byte_offset = 2 * (uint)AlgoOffset[funccallcounter];
                if (progmem_byte_offset % 8 != 0)
                {
                    progmem_byte_offset = progmem_byte_offset + 8 - (progmem_byte_offset % 8);
                }

            }
               
            else
            {
                // Otherwise it is rounded up to a multiple of 24 bytes; 42 becomes 48.
                progmem_byte_offset = 3 * 2 * (uint)AlgoOffset[funccallcounter];
                if (progmem_byte_offset % 24 != 0)
                {
                    progmem_byte_offset = progmem_byte_offset + 24 - (progmem_byte_offset % 24);
                }
            }
               

            // The index/offset table is credited with however far the rounded final entry exceeds
            // the offset bytes already given to individual algorithms.
            progmem_byte_offset = progmem_byte_offset - totalprogmem;

            //SPECIFIC HARDWARE
            bool found = false;
            // Reserves one parameter word, once for the whole chain, if any block has an active
            // output pin with no link; the found flag ends both loops at the first match.
            foreach (Object o in blockAlgoList) //iterate across blocks to know if one of them has a specific hardware
            {
                for (int j = 0; j < ((BaseSharcAlgorithm)o).PinCount; j++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[j]).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output && ((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[j]).Link == null
                        && ((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[j]).Active)
                    {
                        param_memory++;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }

            bool foundspecificblocks = false;
            // Reserves four parameter words in the same way, once, if any extension block has an
            // output pin, whatever its link or active state.
            foreach (Object o in blockAlgoList) //iterate across blocks to know if one of them has a specific hardware
            {
                for (int j = 0; j < ((BaseSharcAlgorithm)o).PinCount; j++)
                {
                    if (((Analog.BaseLib.Pin.BasePin)((BaseSharcAlgorithm)o).Pins[j]).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Output && o is ISharcExt)
                    {
                        param_memory += 4;
                        foundspecificblocks = true;
                        break;
                    }
                }
                if (foundspecificblocks)
                    break;
            }
            //Finally, few extra  by default
            data32memloc += (uint)((scratch_memory_32 + 3 + nMaxBlockMemUsage) + ConstantMacros.Count + SizeOffsetIO + 2);
            data48memloc += scratch_memory_48;
            // Parameter memory receives the largest PM scratch request, the widest non-extension
            // pin count, and 2 more words.
            param_memory += scratch_memory_PM + offsetnumber + 2;

            #region generate messages
          
            PM_memory += progmem_byte_offset;
            // When the program total is not a multiple of 4, 2 bytes (VISA) or 6 bytes are added
            // to both the total and the table row; in VISA mode a total of 1030 becomes 1032.
            if (PM_memory % 4 != 0)
            {
                if (_visaEnabled)
                {
                    progmem_byte_offset = progmem_byte_offset + 2;
                    PM_memory = PM_memory + 2;
                }
                else
                {
                    progmem_byte_offset = progmem_byte_offset + 6;
                    PM_memory = PM_memory + 6;
                }
            }
            // _offsetparamlocations is added before the row is computed, so it shows in the
            // index/offset_table parameter column.
            param_memory += _offsetparamlocations;
            BM_memory = 0;
            mem_used = (uint)(param_memory - mem_offset) * 4;
            mem32_used = (uint)(data32memloc + data32memloc_offset + data32Bmemloc_offset - mem32_offset) * 4;
            mem32B_used = (uint)(data32Bmemloc - mem32B_offset) * 4;
            mem32C_used = (uint)(data32Cmemloc - mem32C_offset) * 4;
            mem48_used = (uint)(data48memloc + data48memlocm_offset - mem48_offset) * 6;

            Algoname = "index/offset_table";
            Algoname = Algoname.PadRight(30);
            // Unlike the per-algorithm rows, this row has no leading indent, and its block B
            // column is 0.
            compileroutput.Add(Algoname + "\t" + progmem_byte_offset.ToString() + "\t" + mem_used.ToString() + "\t" + mem32_used.ToString() + "\t" + mem48_used.ToString() + "\t" + mem32B_used.ToString() + "\t" + mem32C_used.ToString() + "\t" + BM_memory.ToString());
            compileroutput.Add(new string('-', 155));
            // Totals turn the word counters into bytes with the same 4 and 6 multipliers; the
            // 32-bit total includes both circular offsets.
            compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(3 /*" Total Program Memory used              (Address*4) =       "*/) + PM_memory.ToString() +
                                  "\t" + (param_memory * 4).ToString() +
                                  "\t" + ((data32memloc + data32memloc_offset + data32Bmemloc_offset) * 4).ToString() +
                                  "\t" + ((data48memloc + data48memlocm_offset) * 6).ToString() +
                                  "\t" + (data32Bmemloc * 4).ToString() +
                                  "\t" + (data32Cmemloc * 4).ToString() +
                                  "\t" + totalBM_memory.ToString());
            compileroutput.Add(new string('-', 155));

            // Each limit is checked on its own, all in bytes, so several warnings can be written.
            // Each exceeded limit adds a message line and a maximum-size line and sets the flag.
            if (PM_memory > _codeMemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(37 /*"WARNING: Code size exceeds the amount supported for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(57 /*"       MAXIMUM SUPPORTED CODE SIZE = "*/) + _codeMemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            if (totalBM_memory > _codeBMemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(38 /*"WARNING: Code size exceeds the amount supported for BM Block B for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(59 /*"       MAXIMUM SUPPORTED BLOCK B CODE SIZE = "*/) + _codeBMemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            if (param_memory * 4 > _paramMemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(39 /*"WARNING: Parameter size exceeds the amount supported for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(60 /*"       MAXIMUM SUPPORTED PARAMETER SIZE = "*/) + _paramMemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            if ((data32memloc + data32memloc_offset + data32Bmemloc_offset) * 4 > _data32MemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(40 /*"WARNING: 32-bit data size exceeds the amount supported for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(61 /*"       MAXIMUM SUPPORTED 32-bit DATA SIZE = "*/) + _data32MemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            if ((data32Bmemloc) * 4 > _data32BMemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(41 /*"WARNING: 32-bit BMEM data size exceeds the amount supported for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(62 /*"       MAXIMUM SUPPORTED 32-bit BMEM SIZE = "*/) + _data32BMemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            if ((data32Cmemloc) * 4 > _data32CMemSize)
            {
                // Unlike the other checks, the maximum-size line here is built from literal text
                // rather than the string table.
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(42));
                compileroutput.Add("       MAXIMUM SUPPORTED 32-bit CMEM SIZE = " + _data32CMemSize + " BYTES.");
                bMemWarning = true;
            }

            if ((data48memloc + data48memlocm_offset) * 6 > _data48MemSize)
            {
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(43 /*"WARNING: 48-bit data size exceeds the amount supported for this DSP."*/));
                compileroutput.Add(Analog.BaseLib.StringTable.Instance.GetString(63 /*"       MAXIMUM SUPPORTED 48-bit DATA SIZE = "*/) + _data48MemSize + Analog.BaseLib.StringTable.Instance.GetString(58 /*" BYTES."*/));
                bMemWarning = true;
            }

            return bMemWarning;
            #endregion //Message Generation

        }

        /// <summary>
        /// Fills external symbol values from htAddressTable and reports whether all of them are
        /// usable. Entries are copied first because assigning into oSymbols while enumerating it
        /// would throw. A symbol found in the table takes its address; a symbol not found keeps its
        /// value, and the result becomes false if that value is 0. Values in both tables must be
        /// boxed uint for the casts to succeed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReplaceSymbolAddress(ref ExtSymbolInfo oSymbolInfo, Hashtable htAddressTable)
        {
            bool symbolsvalid = true;
            Hashtable htSymbolsCopy = new Hashtable();
            foreach (DictionaryEntry dictEntry in oSymbolInfo.oSymbols)
            {
                htSymbolsCopy.Add(dictEntry.Key, dictEntry.Value);
            }
            foreach (DictionaryEntry dictEntry in htSymbolsCopy)
            {
                if (htAddressTable.ContainsKey(dictEntry.Key))
                {
                    oSymbolInfo.oSymbols[dictEntry.Key] = (uint)htAddressTable[dictEntry.Key];
                }
                else if ((uint)dictEntry.Value == 0)
                {
                    // This does not stop the loop; the remaining symbols are still filled.
                    symbolsvalid = false;
                }
            }
            return symbolsvalid;
        }

        /// <summary>
        /// Returns true unless some algorithm does not match _visaEnabled, and stops at the first
        /// one that fails. DLM algorithms are checked by CheckDLMCodeWordCompatibility; other
        /// extension algorithms need IsSWC equal to _visaEnabled; all other algorithms pass, and an
        /// empty list gives true. It uses the instance's _visaEnabled, whereas GenOutputMessage
        /// takes its own parameter of that name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsVISACompatible(ArrayList algorithmarray)
        {
            bool returnVal = true;
            foreach (var algorithm in algorithmarray)
            {
                if (IsDLM(algorithm as BaseSharcAlgorithm))
                {
                    if (CheckDLMCodeWordCompatibility((BaseSharcAlgorithm)(algorithm), _visaEnabled) == true)
                    {
                        continue;
                    }
                    returnVal = false;
                    break;
                    
                }
                else if ((algorithm as BaseSharcAlgorithm) is ISharcExt)
                {
                    if ((((BaseSharcAlgorithm)algorithm).IsSWC != _visaEnabled))
                    {
                        returnVal = false;
                        break;
                    }
                }

            }

            return returnVal;
        }
    }
    #endregion //Abstract Classes For ICs
}
