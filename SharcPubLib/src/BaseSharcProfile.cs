/*
 * Estimates cycle counts for a module's generated code and writes three text reports from a shared
 * list of module records. getCycleCountEstimate scans the code lines once to build loop-start and
 * loop-end markers. It then replays them in order, multiplying each loop body by its iteration
 * count, folding inner loops into outer ones, and storing the result in a cycleInfo.
 * GenerateProfileCycles, GenerateProfileGrowth and GenerateMemoryDetails each group the records in
 * modulegthlistFull by module name and by growth number. Each writes to its own writer (swAddr2,
 * swAddr1, swAddr3) and closes it at the end. All three need a non-empty list and open writers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using System.Text.RegularExpressions;

namespace SharcPubLib
{
    /// <summary>
    /// Holds the shared module list and report writers; the nested types carry per-module cycle and
    /// memory figures and the loop markers used during estimation.
    /// </summary>
    public class BaseSharcProfile
    {
        public double sfreq;
        public long blockSize;

        private string icName;

        public string schematicName;
        /// <summary>
        /// Module records read by all three report methods, grouped by moduleName and ordered by
        /// moduleGrowth; it must not be empty, because Max over it throws on an empty sequence.
        /// </summary>
        private List<moduleInfo> modulegthlistFull;
        /// <summary>
        /// swAddr1 receives instance counts per growth number, swAddr2 cycles and MIPS, swAddr3
        /// memory; each is closed by the method that writes it.
        /// </summary>
        private StreamWriter swAddr1, swAddr2, swAddr3;
        /// <summary>
        /// Block size used as the divisor in the overall MIPS figure of the cycles report.
        /// </summary>
        private long blockSize1;
        private string flag;

        /// <summary>
        /// Takes one module record per algorithm (name, repeat count as growth, estimated cycles
        /// and memory sizes) and opens the three report files, named after the IC and the
        /// schematic's file name without folder and extension, in the current folder.
        /// </summary>
        public BaseSharcProfile(System.Collections.ArrayList algos, string icname, string schematicname, long sf, long blocksize)
        {
            sfreq = sf;
            blockSize = blocksize;
            blockSize1 = blocksize;
            icName = icname;
            schematicName = schematicname;
            modulegthlistFull = new List<moduleInfo>();
            foreach (BaseSharcAlgorithm alg in algos)
            {
                cycleInfo cycles = new cycleInfo(sf, blocksize);
                getCycleCountEstimate(alg, cycles);
                memInfo mem = new memInfo();
                mem.SizeState32Mem = alg.SizeState32Mem;
                mem.SizeState48Mem = alg.SizeState48Mem;
                mem.SizeParamMem = alg.SizeParamMem;
                mem.SizeCirc32Mem = alg.SizeCirc32Mem;
                mem.SizeCirc48Mem = alg.SizeCirc48Mem;
                mem.SizeSIMDCirc32Mem = alg.SizeSIMDCirc32Mem;
                mem.SizeScratchMem = alg.SizeScratchMem;
                mem.SizeScratchExtPreMem = alg.SizeScratchExtPreMem;
                mem.SizeScratchMemPM = alg.SizeScratchMemPM;
                mem.SizeTableMem = alg.SizeTableMem;
                mem.IsSWC = alg.IsSWC;
                mem.stateMem = alg.SizeState32Mem + alg.SizeState48Mem + alg.SizeCirc32Mem + alg.SizeCirc48Mem + alg.SizeSIMDCirc32Mem;
                mem.paramMem = alg.SizeParamMem;
                mem.tables = alg.SizeTableMem;
                mem.scratchMem = alg.SizeScratchMem + alg.SizeScratchExtPreMem + alg.SizeScratchMemPM;
                modulegthlistFull.Add(new moduleInfo(alg.FriendlyName, alg.RepCount, cycles, mem));
            }
            string prefix = icname + "_" + Path.GetFileNameWithoutExtension(schematicname) + "_";
            swAddr1 = new StreamWriter(prefix + "ProfileGrowth.csv");
            swAddr2 = new StreamWriter(prefix + "ProfileCycles.csv");
            swAddr3 = new StreamWriter(prefix + "MemoryDetails.csv");
        }

        // Get all cycle count estimation from static profiler
        public long getCycleCountEstimate(BaseAlgorithm cc, cycleInfo cycles1)
        {
            // Any line containing "if" is taken as a loop header; it is split on colon, space and
            // comma, with token 5 as the end label and token 2 as the iteration count, so such a
            // line needs at least six tokens or indexing throws.
            Regex re = new Regex(@"if");
            char[] charSeparators = new char[] { ':', ' ', ',' };

            BaseAlgorithm kernel = cc;

            // First pass: '{' markers are pushed for headers and '}' markers when a line matches
            // the label of the top marker, so reversing the stack later restores code order.
            Stack<myNode> expr = new Stack<myNode>();

            // cc1 is the zero-based index of the current line, offset accumulates the
            // loop-weighted count, and count_start counts lines since the last end-label match.
            long cc1 = 0, offset = 0;
            string var = "";
            long count_start = 0;
            foreach (string l in kernel.Code)
            {
                if (expr.Count() > 0)
                {
                    // The top marker is popped only to read its label and is always pushed back,
                    // so each marker found adds one to the depth.
                    myNode n1 = expr.Pop();
                    Regex re1 = new Regex(n1.label);
                    string s = l;
                    Match m1 = re1.Match(s);
                    if (m1.Success)
                    {
                        // End marker size is the line distance from the top marker's start to this
                        // line.
                        myNode n = new myNode(n1.label, cc1, "end", cc1 - n1.offset, '}');
                        expr.Push(n1);
                        expr.Push(n);
                        // Reset so count_start becomes 1 after this line's increment; it then
                        // counts the end line and all lines after it.
                        count_start = 0;
                    }
                    else
                    {
                        string l1 = l;

                        Match m = re.Match(l1);
                        if (m.Success)
                        {
                            string[] st = l1.Split(charSeparators);
                            myNode n = new myNode(st[5], cc1, st[2], cc1 - n1.offset, '{');
                            expr.Push(n1);
                            expr.Push(n);
                        }
                        else
                        {
                            expr.Push(n1);
                        }
                    }
                }
                else
                {
                    string l1 = l;
                    Match m = re.Match(l1);
                    if (m.Success)
                    {
                        string[] st = l1.Split(charSeparators);
                        // Top-level header: its size is its absolute line index, so code before
                        // the first loop enters the total through this value.
                        myNode n1 = new myNode(st[5], cc1, st[2], cc1, '{');
                        expr.Push(n1);
                    }

                }
                cc1++;
                count_start++;
            }

            List<myNode> nd = new List<myNode>();
            nd = expr.Reverse().ToList();

            int i = 0;
            int count = nd.Count();
            /*Number of cycles for for loops*/
            Stack<expInfo> ss = new Stack<expInfo>();
            expInfo e;
            // Second pass: each '{' opens a frame of (count x, size s), and each '}' closes the
            // latest frame and folds it into the next outer one, or into offset when none is left.
            // A '}' with no open frame stops the pass.
            while (i < count)
            {
                myNode n = nd[i];
                expInfo nn = new expInfo(n.loopCount, n.size, n.varInfo);
                if (n.bracket == '{')
                {
                    ss.Push(nn);
                }
                else if (ss.Count() > 0)
                {

                    e = ss.Pop();
                    if (ss.Count() > 0)
                    {
                        expInfo nn1 = ss.Pop();

                        // The outer frame grows by its own count times the inner weighted body,
                        // which is the end size times the inner count plus the inner start size.
                        nn1.s = nn1.s + nn1.x * (nn.s * e.x + e.s);
                        nn1.varInfo = nn1.varInfo + e.varInfo;
                        ss.Push(nn1);
                    }
                    else
                    {
                        offset += nn.s * e.x + e.s;
                        var += e.varInfo;
                    }
                }
                else
                {
                    break;
                }
                i++;
            }
            // A single unclosed frame adds only its size, without a multiplier; more than one
            // leaves the result set to -1.
            if (ss.Count() == 1)
            {
                e = ss.Pop();
                offset += e.s;
                var += e.varInfo;
            }
            else if (ss.Count() > 1)
            {
                offset = -1;
            }
            // Trailing lines are added, less one: with six lines (0 to 5) in the example,
            // count_start is 2, so cycles = 13 + 2 - 1 = 14, while the return value stays 13.
            cycles1.cycles = ss.Count() > 1 ? offset : offset + count_start - 1;
            // Variable-count text is appended rather than replaced, so repeated calls on the same
            // cycleInfo collect it.
            cycles1.varinfo += var;
            return offset;
        }

        public bool GenerateProfileCycles()
        {
            var items1 = modulegthlistFull;
            // Modules are grouped by name in alphabetical order, one output row per group.
            var items2 = from m in items1
                         group m by m.moduleName into g
                         orderby g.Key
                         select g;

            // The highest growth number across all modules sets how many slots every row has.
            long maxGrowth = (from x in modulegthlistFull select x.moduleGrowth).Max();

            long growtotal1 = 0;
            long grocycletotal = 0;
            foreach (var grogrp in items2)
            {
                long growth1 = 0;
                long cycletotal = 0;
                // Sorting by growth makes equal growth numbers contiguous, which the run-skipping
                // loop below relies on.
                var grocount = (from t in grogrp orderby t.moduleGrowth select t).ToList();
                var ddff = grocount.ElementAt(0);
                int j = 0, i = 0;
                swAddr2.Write("\"LIBRARIES\":[", grogrp.Key);
                var growcount = grocount.Count();
                long grono = 0;
                // Each iteration handles one run of equal growth numbers, and i advances by the
                // run's length.
                for (i = 0; i < growcount; )
                {
                    ddff = grocount.ElementAt(i);
                    var cyc = ddff.cycleCount;
                    var grocounting = (from c in grocount where c.moduleGrowth == ddff.moduleGrowth select c).Count();

                    // Writes "-" for each growth number missing before this run; e.g. growths
                    // 1,1,3 with maxGrowth 4 give the 1 entry, "-" for 2, the 3 entry, then "-"
                    // for 4 from the padding loop.
                    for (j = (int)grono; j < ddff.moduleGrowth - 1; j++)
                    {
                        ddff.cycleCount.printMips(swAddr2, 0, 0);
                    }
                    grono = ddff.moduleGrowth;
                    // Every instance in a run is counted at the first one's cycles, so the run
                    // adds cycles times its length.
                    cycletotal += (cyc.cycles) * (grocounting);

                    // The running group total is passed so that entries with variable counts print
                    // it instead of their own cycles.
                    cyc.printMips(swAddr2, grocounting, cycletotal);
                    growth1 += (ddff.moduleGrowth) * (grocounting);
                    i += grocounting;
                }

                for (i = (int)grono; i < maxGrowth; i++)
                {
                    ddff.cycleCount.printMips(swAddr2, 0, 0);
                }
                swAddr2.WriteLine("],\"cycles\":{0}", cycletotal);
                growtotal1 += growth1;
                grocycletotal += cycletotal;
            }
            // MIPS = cycles * 48000 / block size / 1,000,000; e.g. 9600 cycles with block size 64
            // give 7.2.
            swAddr2.WriteLine("\"CYCLES\":{0}, \"MIPS\":{1}", grocycletotal, grocycletotal * 48000.0 / blockSize1 / 1000000);
            swAddr2.Close();
            return true;
        }

        public bool GenerateProfileGrowth()
        {
            var items1 = modulegthlistFull;
            var items2 = from m1 in items1
                         group m1 by m1.moduleName into g1
                         orderby g1.Key
                         select g1;
            long maxGrowth = (from x in modulegthlistFull select x.moduleGrowth).Max();
            int growthtotal = 0, growthtotal1 = 0;
            foreach (var grogrp in items2)
            {
                int grocount = 0;
                swAddr1.Write("\"LIBRARIES\":[", grogrp.Key);
                var grogrp1 = from t in grogrp orderby t.moduleGrowth select t;
                // One slot per growth number from 1 to maxGrowth, holding how many instances have
                // it or "-"; e.g. growths 1,1,3 with maxGrowth 3 give 2,-,1 and a Growth of 3.
                for (int i = 1; i <= maxGrowth; i++)
                {
                    var growcount = (from c in grogrp1 where c.moduleGrowth == i select c).Count();
                    var gro = grogrp1.ElementAt(0);
                    if (growcount == 0)
                    {
                        swAddr1.Write("{0},", "-");
                    }
                    else
                    {
                        swAddr1.Write("{0},", growcount);
                    }
                    // Instances with a growth number outside 1..maxGrowth are never counted.
                    grocount += growcount;
                }

                swAddr1.WriteLine("],\"Growth\":{0}", grocount);
                growthtotal1 += grocount;
            }

            swAddr1.WriteLine("\"GrowthTotal\":{0}", growthtotal1);
            swAddr1.Close();
            return true;
        }

        public bool GenerateMemoryDetails()
        {
            var items1 = modulegthlistFull;
            var items2 = from m1 in items1
                         group m1 by m1.moduleName into g1
                         orderby g1.Key
                         select g1;

            long maxGrowth = (from x in modulegthlistFull select x.moduleGrowth).Max();
            long growtotal = 0;
            long gromemtotal = 0, groparamtotal = 0, groscratchtotal = 0, grotabletotal = 0;

            swAddr3.WriteLine("\"STATE MEMORY DETAILS\":{0},{1},{2},{3},{4},{5},{6}", "LibName", "COUNT", "GROWTH NO", "sram1state32", "sram1state48", "sram1param", "sram1circ");
            // Seeds ddff so that the totals row has a memInfo to print through.
            var ddff = modulegthlistFull.ElementAt(0);
            foreach (var grogrp in items2)
            {
                long growth1 = 0;
                var grocount1 = (from t in grogrp orderby t.moduleGrowth select t).ToList();
                int j = 0, i = 0;
                var growcount = grocount1.Count();
                for (i = 0; i < growcount; )
                {
                    ddff = grocount1.ElementAt(i);
                    var grocounting = (from c in grocount1 where c.moduleGrowth == ddff.moduleGrowth select c).Count();
                    var mem = ddff.oMemInfo;
                    // Only a module's first row shows its name; its later growth rows leave the
                    // name blank.
                    if (i == 0)
                        swAddr3.Write("\"{0}\":{1},{2}", grogrp.Key, grocounting, ddff.moduleGrowth);
                    else
                        swAddr3.Write("\"{0}\":{1},{2}", "", grocounting, ddff.moduleGrowth);
                    growth1 = ddff.moduleGrowth;
                    // State and parameter memory scale with the instance count, tables are added
                    // once per growth run, and scratch keeps the largest single value across all
                    // modules.
                    gromemtotal += mem.stateMem * grocounting;
                    groparamtotal += mem.paramMem * grocounting;
                    grotabletotal += mem.tables;
                    groscratchtotal = Math.Max(mem.scratchMem, groscratchtotal);
                    // Flag 1 prints this record's own four figures after a TOTAL label.
                    mem.printMemInfo(swAddr3, 1);
                    swAddr3.WriteLine("");
                    growtotal += grocounting;
                    i += grocounting;
                }
            }
            swAddr3.WriteLine("\"GrowthTotal\":,,, \"{0}\"", "STATE MEM, PARAM MEM, TABLE MEM, SCRATCH MEM");
            // memAll serves only for its prn helper; the figures printed are the accumulated
            // totals, not its own fields.
            var memAll = ddff.oMemInfo;
            swAddr3.Write("\"{0}\":{1},{2}", "Total", "", "");
            swAddr3.Write("{0},", "TOTAL");
            memAll.prn(swAddr3, gromemtotal);
            memAll.prn(swAddr3, groparamtotal);
            memAll.prn(swAddr3, grotabletotal);
            memAll.prn(swAddr3, groscratchtotal);
            swAddr3.Write("{0},", "");
            swAddr3.WriteLine();
            swAddr3.WriteLine("\"TOTAL Count\":{0}", growtotal);
            swAddr3.Close();
            return true;
        }

        /// <summary>
        /// Per-module memory figures; stateMem, paramMem, tables and scratchMem are the four
        /// columns the reports print.
        /// </summary>
        public class memInfo
        {
            // X,Y,Z,configDW,SizeState32Mem,SizeState48Mem,SizeParamMem,SizeCirc32Mem,SizeCirc48Mem,SizeSIMDCirc32Mem,SizeScratchMem,SizeScratchExtPreMem,SizeScratchMemPM,SizeTableMem,IsSWC  
            public long SizeState32Mem, SizeState48Mem, SizeParamMem, SizeCirc32Mem, SizeCirc48Mem, SizeSIMDCirc32Mem, SizeScratchMem, SizeScratchExtPreMem, SizeScratchMemPM, SizeTableMem;
            public bool IsSWC;

            public long stateMem;
            public long paramMem;
            public long tables;
            public long others;
            public long scratchMem;
            /// <summary>
            /// Zero prints as "-", so empty columns differ visibly from real values.
            /// </summary>
            public void prn(StreamWriter file, long v)
            {
                if (v != 0)
                    file.Write("{0},", v);
                else
                    file.Write("{0},", "-");
            }

            /// <summary>
            /// Nonzero f writes a TOTAL label, four figures and an empty trailing field; zero
            /// writes a single "-".
            /// </summary>
            public void printMemInfo(StreamWriter file, int f)
            {
                if (f != 0)
                {
                    file.Write("{0},", "TOTAL");
                    prn(file, stateMem);
                    prn(file, paramMem);
                    prn(file, tables);
                    prn(file, scratchMem);
                    file.Write("{0},", "");
                }
                else
                {
                    file.Write("{0},", "-");
                }
            }
        }

        /// <summary>
        /// Cycle result of one module's code, plus any non-numeric loop-count text found during
        /// estimation.
        /// </summary>
        public class cycleInfo
        {
            public long cycles;
            public string varinfo;
            private long sfreq, blockSize;
            public cycleInfo(long sf, long blocksz)
            {
                sfreq = sf;
                blockSize = blocksz;
                varinfo = "";
            }

            /// <summary>
            /// Uses a fixed 48000 factor; the division is in double, so a zero blockSize gives
            /// infinity or NaN.
            /// </summary>
            public double getMips(long _cycles)
            {
                return ((_cycles * 48000.0) / blockSize / 1000000.0);
            }

            public void printMips(StreamWriter file, long modGrowthCount, long _cycles)
            {
                // A zero count marks an empty growth slot and writes only "-".
                if (modGrowthCount == 0)
                {
                    file.Write("{0},", "-");
                    return;
                }
                // When variable-count text is present, the passed total is printed instead of this
                // object's cycles, and the text is cleared so it appears only once.
                if (this.varinfo != "")
                {
                    file.Write("{0}, {1}, {2}, {3}, ", string.Format("{0:0.00}", getMips(_cycles)), _cycles, modGrowthCount, varinfo);
                    varinfo = "";
                }
                else
                {
                    file.Write("{0},{1},{2}, ", string.Format("{0:0.00}", getMips(cycles)), cycles, modGrowthCount);
                }
                // A negative cycles value, such as -1 from unbalanced loops, gets an extra empty
                // field.
                if (cycles < 0)
                {
                    file.Write(",");
                }
            }
        }
        /// <summary>
        /// Loop marker: label is matched as a regex against later lines, offset is the line index
        /// where it was made, and size is the line distance used in the weighting.
        /// </summary>
        private class myNode
        {
            public string label;
            public long offset;
            public long loopCount;
            public char bracket;
            public long size;
            public string varInfo;
            public myNode(string str, long _offset, string _loopCount, long _codeCount, char symbol)
            {
                label = str;
                offset = _offset;
                size = _codeCount;
                string displayInput = _loopCount.Trim();

                long result;
                bool isConvertible = Int64.TryParse(displayInput, out result);
                // A count that does not parse as a number falls back to 8 iterations and keeps its
                // text in varInfo for the report.
                if (isConvertible)
                {
                    loopCount = result;
                }
                else
                {
                    varInfo = displayInput;
                    loopCount = 8; // Set loopcount 8 for variable
                }
                bracket = symbol;
            }
        }
        /// <summary>
        /// Frame of the second pass: x is the iteration count and s the accumulated weighted size.
        /// </summary>
        private class expInfo
        {
            public long x;
            public long s;
            public string varInfo;

            public expInfo(long _loopCount, long _codeCount, string var)
            {
                x = _loopCount;
                s = _codeCount;
                varInfo = var;
            }

        }

    }
}
