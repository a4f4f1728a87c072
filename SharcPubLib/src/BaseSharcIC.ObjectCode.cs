/*
 * Runs the external SHARC assembler on the generated assembly file, then reads the resulting
 * object file to get the code bytes and the label offsets it needs. GenerateObjectCode drives
 * this. It writes assembler and validation messages into the shared compileroutput list. It stores
 * the offsets of the _alg, _fun and _init labels in AlgoOffset, FuncOffset and InitOffset after
 * turning them into block sizes with the three Prepare helpers. MapGlobalSharedAddress and
 * GetListOfUnresolvedSymbols both walk aAddressResolve in step with the ISharcExt algorithms, so
 * that list must hold one ExtSymbolInfo per such algorithm, in the same order. LinkGenAndExtCode
 * then places external module code after the generated code.
 */
using System;
using System.Collections.Generic;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;

namespace SharcPubLib
{
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>
        /// This function takes the ArrayList of all IBaseAlgorithm objects loaded 
        /// in the ProcessingModuleFactory and the starting address of code segment and data 
        /// segment and ReplaceSymbolAddress for all the symbol with the Symbol address
        /// from the hashtable of all global Address.
        /// This takes ArrayList(shoud be object of IBaseAlgorithm) and codeAddress, dataAddress.
        /// </summary>
        /// <param name="aAlgoArray"></param>
        /// <param name="nCodeAAddr"></param>
        /// <param name="nCodeBAddr"></param>
        /// <param name="nTabAddr"></param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool MapGlobalSharedAddress(ArrayList aAlgoArray, uint nCodeAAddr, uint nCodeBAddr, uint nTabAddr)
        {
            
            // bSuccess stays true only if every extension module's symbols resolve from one of the
            // two tables; a failure does not stop the loop, so the remaining modules are still
            // processed.
            bool bSuccess = true;
            // Separate cursor into aAddressResolve that advances only for ISharcExt algorithms; an
            // extra or missing entry shifts every later pairing or indexes past the end of the
            // list.
            int index = 0;
            // Get all the global addresses for CODE_A, CODE_B & TAB
            Hashtable htSymbolAddr = FindGlobalAddresses(aAlgoArray, nCodeAAddr, nCodeBAddr, nTabAddr);

            foreach (object oAlgo in aAlgoArray)
            {
                // The as-cast gives null for objects that are not BaseSharcAlgorithm, and null is
                // never ISharcExt, so such entries are skipped without consuming an
                // aAddressResolve entry.
                if ((oAlgo as BaseSharcAlgorithm) is ISharcExt)
                {
                    ExtSymbolInfo oExtSym = (ExtSymbolInfo)this.aAddressResolve[index++];
                    //Resolve the address from the XML offset file.
                    if (!this.ReplaceSymbolAddress(ref oExtSym, this.htXMLSymbolAddr))
                    {
                        //If the address is not resolved from the XML file
                        //resolve it from the global address of other modules and from C files.
                        if (!this.ReplaceSymbolAddress(ref oExtSym, htSymbolAddr))
                            bSuccess = false;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// returns the list of unresolved symbol in ICEDSP 
        /// which are referered in the processing module in ASM file
        /// returns Arralist containing symbol name of type string
        /// </summary>
        /// <param name="aAlgoArray"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ArrayList GetListOfUnresolvedSymbols(ArrayList aAlgoArray)
        {
            // Names are kept in order of first appearance and appear once, even when several
            // modules reference the same symbol.
            ArrayList aUnresolvedLabels = new ArrayList();

            int index = 0;
            foreach (object oAlgo in aAlgoArray)
            {
                if ((oAlgo as BaseSharcAlgorithm) is ISharcExt) 
                {
                    // Uses the same cursor rule as MapGlobalSharedAddress, so the two methods read
                    // identical pairings of algorithm and symbol info.
                    ExtSymbolInfo oExtSym = (ExtSymbolInfo)this.aAddressResolve[index++];
                    foreach (DictionaryEntry dictLabelAddr in oExtSym.oSymbols)
                    {
                        // A stored address of zero counts as unresolved; each value must be a
                        // boxed uint, or the unboxing cast throws.
                        if ((uint)dictLabelAddr.Value == 0x0000)
                        {
                            if (!aUnresolvedLabels.Contains(dictLabelAddr.Key))
                                aUnresolvedLabels.Add(dictLabelAddr.Key);
                        }
                    }
                }
            }
            return aUnresolvedLabels;

        }


        /// <summary>
        /// This function call the exe file of ICEDSP to generate object code file.
        /// This file, name base on the current doc, is then parsed using ELF lib 
        /// to extract the processing module started from ".section program,"pa"; .global _main;".
        /// It retuns the byte[] of the object code along with its opcode and local address for all the 
        /// processing module in the doc.
        /// One need to manual assamble the processing module if this function return null.
        /// This file also validate the ATF as per the SHARC Tool and presents the 
        /// delinquent ATF. In this case, this function returns null object.
        /// This function is called by Compile, GenerateUnitTest.
        /// This takes string as arguments to pass to ICEDSP exe file and bool to delete Gen file.
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="delgenfile"></param>
        /// <param name="sampleBlockList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GenerateObjectCode(string arguments, bool delgenfile, ArrayList sampleBlockList)
        {
            Process process = new Process();
            string filename = Document.Name;
            char[] seperator = { '\\', '.' };
            string[] fnamestr = filename.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
            // Example: Document.Name "Mixer.dsp" splits into "Mixer" and "dsp", so filename is
            // "Mixer" and the object path becomes Name + ".gen\Mixer.o".
            filename = fnamestr[0];
            try
            {
                // Removing the previous object file first keeps a stale .o from an earlier run
                // from being read as this run's output.
                File.Delete(Path.Combine(Name + ".gen", filename + ".o"));
                // The tool path is joined without adding a separator, so SHARCToolPath must
                // already end with one.
                // The assembler reads the processing module from <IC>.gen\<doc>.asm and writes
                // <IC>.gen\<doc>.o beside it.
                Directory.CreateDirectory(Name + ".gen");
                WriteProcessModule(Path.Combine(Name + ".gen", filename + ".asm"), sampleBlockList);
                process.StartInfo.FileName = ((IDesignDoc)_doc).SHARCToolPath + "easm21k";
                process.StartInfo.Arguments = "\"" + arguments + "\" -o \"" + Path.Combine(Name + ".gen", filename + ".o") + "\" \"" + Path.Combine(Name + ".gen", filename + ".asm") + "\"";
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                // Redirecting the output and error streams requires UseShellExecute to be false.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // The assembler's listing on standard output is read off and dropped as it comes,
                // so a full pipe cannot stall the assembler.
                process.BeginOutputReadLine();
                // Blocks until the assembler exits. The message below takes the first and third
                // error lines and discards the second.
                process.WaitForExit();
                compilererror = "Following SHARC TOOL installation is selected to compile and assemble:\r" + ((IDesignDoc)_doc).SelectedSHARCTool;
                compilererror += "\r" + process.StandardError.ReadLine();
                process.StandardError.ReadLine();
                compilererror += "\r" + process.StandardError.ReadLine();
            }
            catch
            {
                // Any exception while starting or reading the tool ends up here with a fixed
                // message. The method returns null, but the finally block still runs first.
                compilererror = "ERROR: Make sure VDSP++ is installed on your system";
                return null;
            }
            finally
            {
                if (delgenfile)
                    File.Delete(Path.Combine(Name + ".gen", filename + ".asm"));
                // Runs on both the success path and the failed-start path, so compileroutput
                // always begins with this run's tool header and messages.
                compileroutput.Insert(0, compilererror);
            }
            // Entry points are checked only after assembly. When any ATF is invalid, the assembler
            // messages are cleared and replaced by the list of offending ATF names, and no code is
            // returned.
            ArrayList invalidATFModList = this.CheckEntryPoints(sampleBlockList);
            if (invalidATFModList.Count > 0)
            {
                compileroutput.Clear();
                compileroutput.Add("\nThe ATF containing Old or Invalid RTL Value ADDR:");
                foreach (string atfname in invalidATFModList)
                    compileroutput.Add("      ATF: " + atfname);
                return null;
            }

            ArrayList offsetlist = this.GetExtModuleOffsetList(sampleBlockList);
            ArrayList modoffsetlist = this.GetExtModuleOffset(sampleBlockList);
            ArrayList extcalllist = this.GetExtCallList(sampleBlockList);
            ELFObjFileManager elfManager = new ELFObjFileManager();
            // Pulls the .text section out of the object file, guided by the external module
            // offsets, the external call list and _codeAddress, and keeps only the data bytes.
            byte[] asmbuffer = elfManager.ExtractFunction(Path.Combine(Name + ".gen", filename + ".o"), ".text", offsetlist, modoffsetlist, extcalllist, _codeAddress).data;
            // Each label list holds offsets inside .text. The Count checks below keep the size
            // helpers from running on empty lists.
            this.AlgoOffset = elfManager.GetLabelOffset(Path.Combine(Name + ".gen", filename + ".o"), ".text", "_alg");
            this.FuncOffset = elfManager.GetLabelOffset(Path.Combine(Name + ".gen", filename + ".o"), ".text", "_fun");
            this.InitOffset = elfManager.GetLabelOffset(Path.Combine(Name + ".gen", filename + ".o"), ".text", "_init");
            if (this.AlgoOffset.Count > 0)
            {
                this.AlgoOffset = this.PrepareAlgorithmSize(this.AlgoOffset);
            }
            if (this.FuncOffset.Count > 0)
                this.FuncOffset = this.PrepareFunctionSize(this.FuncOffset);
            if (this.InitOffset.Count > 0)
            {
                this.InitOffset = this.PrepareAlgorithmInitSize(this.InitOffset);
            }
            // The buffer is rearranged only when extraction produced data; a null buffer is
            // returned as null.
            if (asmbuffer != null)
                asmbuffer = elfManager.RearrangeData(asmbuffer);
            // When delgenfile is set, the object file is removed only on this path, after all
            // label offsets have been read from it.
            if (delgenfile)
                File.Delete(Path.Combine(Name + ".gen", filename + ".o"));
            return asmbuffer;
        }

        /// <summary>
        /// Writes the processing module the assembler turns into the .text code read back above:
        /// the pin and link macros GenerateProcessCode computed (ModuleMacros) and the link buffers
        /// they name as external symbols, then each algorithm's code after an _alg label, in list order, with one _alg label after the
        /// last algorithm (before the module's return) and one closing the module; a block algorithm that is not an external
        /// module is a call to its function, whose code follows once per type and repeat count
        /// after a _fun label and ends with a return (one more label closes them); the init code of external block
        /// modules with an init offset follows after _init labels (one more closes them). These
        /// are the label counts PrepareAlgorithmSize, PrepareFunctionSize,
        /// PrepareAlgorithmInitSize and GenOutputMessage read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteProcessModule(string path, ArrayList algos)
        {
            List<string> lines = new List<string>();
            List<string> functions = new List<string>();
            List<string> inits = new List<string>();
            List<string> keys = new List<string>();
            int nAlg = 0, nFun = 0, nInit = 0;
            foreach (string macro in ModuleMacros)
                lines.Add(macro);
            // a linked pin's macro names its link's buffer, _ and the link's name: the IC keeps it
            // outside the module, at the link macro's offset
            foreach (object o in algos)
                foreach (Analog.BaseLib.Pin.BasePin pin in ((BaseSharcAlgorithm)o).Pins)
                    if (pin.Link != null && !lines.Contains(".extern _" + pin.Link.Name + ";"))
                        lines.Add(".extern _" + pin.Link.Name + ";");
            lines.Add(".section/pm .text;");
            foreach (object o in algos)
            {
                BaseSharcAlgorithm algo = (BaseSharcAlgorithm)o;
                lines.Add("_alg" + nAlg++ + ":");
                if (algo is Analog.BaseLib.Algorithm.IBlockAlg && !(algo is ISharcExt))
                {
                    long rep = algo.GetType().IsDefined(typeof(Analog.BaseLib.Algorithm.RepeaterAttribute), true) ? algo.RepCount : 1;
                    lines.Add("call _" + algo.AlgorithmType.Replace('.', '_') + "_" + rep + ";");
                    if (!keys.Contains(algo.AlgorithmType + "_" + rep))
                    {
                        keys.Add(algo.AlgorithmType + "_" + rep);
                        functions.Add("_fun" + nFun++ + ":");
                        functions.Add("_" + algo.AlgorithmType.Replace('.', '_') + "_" + rep + ":");
                        foreach (object line in algo.Code)
                            functions.Add(line.ToString());
                        // a block's code may leave its last statement open or another section current
                        functions.AddRange(new[] { ";", ".section/pm .text;" });
                        functions.Add("rts;");
                    }
                }
                else
                {
                    foreach (object line in algo.Code)
                        lines.Add(line.ToString());
                    lines.AddRange(new[] { ";", ".section/pm .text;" });
                }
                if (algo is Analog.BaseLib.Algorithm.IBlockAlg && algo is ISharcExt && algo.ExtModuleInitOffset > 0)
                {
                    inits.Add("_init" + nInit++ + ":");
                    foreach (object line in algo.InitCode)
                        inits.Add(line.ToString());
                    inits.Add("rts;");
                }
            }
            lines.Add("_alg" + nAlg++ + ":");
            lines.Add("rts;");
            if (nFun > 0)
            {
                lines.AddRange(functions);
                lines.Add("_fun" + nFun + ":");
            }
            if (nInit > 0)
            {
                lines.AddRange(inits);
                lines.Add("_init" + nInit + ":");
            }
            lines.Add("_alg" + nAlg + ":");
            File.WriteAllLines(path, lines.ToArray());
        }

        /// <summary>
        /// This function returns the size of all the individual algorithm available in the processing module flow,
        /// this size is use in the ELF file to extract the processing module(object code).
        /// The address of the algorithm is stored in the corresponding Algorithm and returned through the same.
        /// This function is called by GenerateObjectCode.
        /// This takes Arraylist as input, Output of GetLabelOffset for the label(_alg) in .o file.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList PrepareAlgorithmSize(ArrayList input)
        {
            // Sorting yields the offsets in ascending order, whatever order the object file listed
            // them in; labels at one offset (an algorithm without code) each keep their entry.
            ArrayList tmpValues = new ArrayList(input);
            ArrayList outputlist = new ArrayList();
            tmpValues.Sort();

            //gettin the size of each function by subtracting its address from the next one and adding the
            //result to the output List
            for (int loopp = 0; loopp < tmpValues.Count - 2; loopp++)
            {
                uint tmp = (uint)tmpValues[loopp + 1] - (uint)tmpValues[loopp];
                outputlist.Add(tmp);
            }
            //for last element in temp list, add the last label address itself
            uint endcodelength = (uint)tmpValues[tmpValues.Count - 1];
            // The final entry is the last label's offset itself, not a difference between offsets.
            outputlist.Add(endcodelength);
            return outputlist;
        }

        /// <summary>
        /// This function returns the size of all the individual initialization functions available in the processing module flow,
        /// this size is use in the ELF file to extract the initialization function.
        /// The address of the algorithm is stored in the corresponding InitFunction and returned through the same.
        /// This function is called by GenerateObjectCode.
        /// This takes Arraylist as input, Output of GetLabelOffset for Init in .o file.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList PrepareAlgorithmInitSize(ArrayList input)
        {
            SortedList tmpList = new SortedList();
            ArrayList tmpValues = new ArrayList();
            ArrayList outputlist = new ArrayList();
            //removing double entry for label and adding the offset in sorted manner
            foreach (uint tmp in input)
            {
                tmpList.Add(tmp, "done");
            }

            //adding remaining labels in to the arraylist so that can be used for 
            //retrive the size
            foreach (uint tmp in tmpList.Keys)
            {
                tmpValues.Add(tmp);
            }

            //gettin the size of each function by subtracting its address from the next one and adding the
            //result to the output List
            for (int loopp = 0; loopp < tmpValues.Count - 1; loopp++)
            {
                uint tmp = (uint)tmpValues[loopp + 1] - (uint)tmpValues[loopp];
                outputlist.Add(tmp);
            }
            return outputlist;
        }


        /// <summary>
        /// This function returns the size of all the individual function available in the processing module flow,
        /// this size is use in the ELF file to extract the individual function.
        /// The address of the algorithm is stored in the corresponding Algorithm and returned through the same.
        /// This function is called by GenerateObjectCode.
        /// This takes Arraylist as input, Output of GetLabelOffset for the label(_func) in .o file.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList PrepareFunctionSize(ArrayList input)
        {
            SortedList tmpList = new SortedList();
            ArrayList tmpValues = new ArrayList();
            ArrayList outputlist = new ArrayList();

            //removing double entry for label and adding the offset in sorted manner
            foreach (uint tmp in input)
            {
                tmpList.Add(tmp, "done");
            }

            //adding remaining labels in to the arraylist so that can be used for 
            //retrive the size
            foreach (uint tmp in tmpList.Keys)
            {
                tmpValues.Add(tmp);
            }

            //gettin the size of each function by subtracting its address from the next one and adding the
            //result to the output List
            for (int loopp = 0; loopp < tmpValues.Count - 1; loopp++)
            {
                uint tmp =  (uint)tmpValues[loopp + 1] - (uint)tmpValues[loopp];
                outputlist.Add(tmp);
            }

            return outputlist;
        }

        /// <summary>
        /// Concatenates the two code images, with the generated code first and the external module
        /// code directly after it. Example: 4 generated bytes and 2 external bytes give 6 bytes,
        /// with the external bytes at indexes 4 and 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] LinkGenAndExtCode(byte[] genCodeData, byte[] extModCodeData)
        {
            byte[] combinedData = null;
            int combineDataLength = 0;
            // Both buffers must be present to combine. Otherwise genCodeData is returned
            // unchanged, and that can itself be null.
            if (extModCodeData != null && genCodeData != null)
            {
                combinedData = new byte[genCodeData.Length + extModCodeData.Length];
                for (int iCount = 0; iCount < genCodeData.Length; iCount++)
                    combinedData[combineDataLength++] = genCodeData[iCount];

                for (int iExtCount = 0; iExtCount < extModCodeData.Length; iExtCount++)
                    combinedData[combineDataLength++] = extModCodeData[iExtCount];
            }
            else
                combinedData = genCodeData;
            return combinedData;
        }
    }
}
