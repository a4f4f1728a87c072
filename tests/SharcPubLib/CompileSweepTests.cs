using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
using Analog.Logging;
using SharcPubLib;
using Xunit;

namespace SharcTests.SharcPubLib
{
    // Faults the compile of every algorithm class ran into: the assembler's forms the generated
    // code uses, a block without code, and the IC's Windows paths under MONO_IOMAP (which maps
    // them in FileStream but not in Directory.CreateDirectory or File.Delete).
    public class CompileSweepTests
    {
        [Serializable]
        class HostCell : BaseCell
        {
        }

        static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin")) + Path.DirectorySeparatorChar;

        [Fact]
        public void Blocks_with_preprocessor_lines_data_expressions_or_no_code_compile_with_their_sizes()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string folder = Path.Combine(Path.GetTempPath(), "sharc-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var doc = new Document(Path.Combine(folder, "Demo.dsp")) { SHARCToolPath = Bin };
            var ic = new SharcDSP { Name = "IC1", _doc = doc };
            doc.Add(ic);
            ic.Paramdata.values = new byte[4096];
            // #define and "= - 1"; a .var set to a symbol's address; only #define and #include
            Type[] types = { typeof(DeMuxMonoSwitch), typeof(RMSNoGainMono), typeof(RMSOutAlg) };
            var algs = new ArrayList();
            foreach (Type t in types)
            {
                var cell = new HostCell { Text = t.Name + "1" };
                doc.Add(cell);
                algs.Add(cell.AddAlgorithm(t, ic.Name));
            }

            ((IBlockIC)ic).ReceiveOrderedBlockAlgorithms(new ArrayList());
            Assert.False(((IProgramableIC)ic).Compile(algs));   // Compile returns true on failure
            string[] rows = types.Select(t => doc.CompilerOutput.First(l => l.Trim().StartsWith(t.Name + "1"))).ToArray();
            Assert.All(rows.Take(2), r => Assert.NotEqual("0", r.Split('\t')[1]));
            Assert.Equal("0", rows[2].Split('\t')[1]);           // program bytes of the block without code
        }

        [Fact]
        public void A_block_whose_data_names_its_linked_pins_compiles()
        {
            // the IC's pin and link macros reach the module: RMSFullRangeStereo's .var values name
            // its two inputs, which the example links both from the gain before it
            var (code, output) = Example("compile StdGainAlg=0.5 RMSFullRangeStereo StdGainAlg=0.5");
            Assert.True(code == 0, output);
        }

        [Fact]
        public void The_example_compiles_and_downloads_with_MONO_IOMAP()
        {
            foreach (string job in new[] { "compile", "download" })
            {
                var (code, output) = Example(job + " FeedBkAlgo");
                Assert.True(code == 0, job + ": " + output);
                Assert.DoesNotContain("Exception", output);
                Assert.DoesNotContain(".gen", output);   // the IC removed its generated .asm and .o
            }
        }

        static (int, string) Example(string args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Bin + "SharcHostExample.exe\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }
    }
}
