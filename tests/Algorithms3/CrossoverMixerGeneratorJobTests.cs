/*
 * Places each algorithm type in a fresh empty cell through AlgorithmHost and drives it through
 * ReceiveData or a Receive* method found by reflection. Each test then checks one of three things:
 * the packages the returned Capture recorded, the output pin responses after CalculateTF, or the
 * generated code lines from CodeOf, matched with regular expressions. Image folds the recorded
 * packages into a final address-to-bytes map, so two loads compare by the memory they leave rather
 * than by their sequence of writes. Each call to Place builds its own cell and capture, so no
 * state passes between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.Logging;
using SharcPubLib;
using Xunit;

namespace SharcTests.Algorithms3
{
    // The crossover, mixer and generator jobs as the host example joins them: an
    // algorithm in a host cell on a SharcDSP, values in through ReceiveData and the Receive*
    // entry points, packages out to a capture driver, code and the response on the output pins.
    public class CrossoverMixerGeneratorJobTests
    {
        /// <summary>
        /// An empty cell type; Place creates a new one on every call, so no two placed algorithms
        /// share a cell.
        /// </summary>
        [Serializable]
        class Cell : BaseCell
        {
        }

        /// <summary>
        /// Returns the algorithm together with the Capture whose Written list the tests read after
        /// each load.
        /// </summary>
        static (BaseAlgorithm alg, Capture ic) Place(Type t) => AlgorithmHost.Place(t, new Cell());

        static string[] CodeOf(BaseAlgorithm alg) => AlgorithmHost.CodeOf(alg);

        /// <summary>
        /// Wrapping values in an object array passes the whole double array as the method's single
        /// parameter instead of spreading it over several. GetMethod by name alone throws
        /// AmbiguousMatchException on an overloaded name. On a missing name it returns null, so the
        /// Invoke call fails.
        /// </summary>
        static void Receive(BaseAlgorithm alg, string method, params double[] values) =>
            alg.GetType().GetMethod(method).Invoke(alg, new object[] { values });

        // the parameter memory the packages leave behind: address -> word
        static Dictionary<uint, string> Image(Capture c)
        {
            // Later packages at the same address overwrite earlier ones, so the map keeps the last
            // word written there. Bytes become hyphenated hex strings, so dictionary equality
            // compares contents.
            var image = new Dictionary<uint, string>();
            foreach (Package p in c.Written)
                image[p.address] = BitConverter.ToString(p.values);
            return image;
        }

        [Theory]
        [InlineData(typeof(Xover2WayEPAlg))]
        [InlineData(typeof(Xover2WayEPBlkAlg))]
        [InlineData(typeof(Xover2WaySPAlg))]
        [InlineData(typeof(Xover2WaySPBlkAlg))]
        [InlineData(typeof(Xover3WayEPAlg))]
        [InlineData(typeof(Xover3WayEPBlkAlg))]
        [InlineData(typeof(Xover3WaySPAlg))]
        [InlineData(typeof(Xover3WaySPBlkAlg))]
        public void Crossover_low_band_change_replays_the_bands_ReceiveData_loaded(Type t)
        {
            var (alg, ic) = Place(t);
            // Two-way types get the low-band triple, a second triple and a trailing false;
            // three-way types get six more entries appended after these.
            var data = new ArrayList { 1, 250.0, 0.0, 1, 5000.0, 0.0, false };
            if (t.Name.StartsWith("Xover3"))
                data.AddRange(new object[] { 1, 400.0, 0.0, 1, 4000.0, false });
            alg.ReceiveData(data, 0);
            var loaded = Image(ic);

            // Replaying identical low-band values may rewrite addresses, but each must receive the
            // bytes already there. If a new address appears or a word changes, the key sets or the
            // values differ.
            Receive(alg, "ReceiveLowBand", 1, 250, 0);             // the same low band again
            Assert.Equal(loaded, Image(ic));
        }

        [Theory]
        [InlineData(typeof(Xover2WayEPAlg))]
        [InlineData(typeof(Xover2WaySPAlg))]
        [InlineData(typeof(Xover3WayEPAlg))]
        [InlineData(typeof(Xover3WaySPAlg))]
        public void Crossover_defaults_pass_lows_on_the_low_output_and_highs_on_the_high_output(Type t)
        {
            var (alg, _) = Place(t);
            var input = alg.Pins[0];
            // Two probe points in radians per sample, 2πf/FS: with FS at 48000, 20 Hz becomes
            // about 0.00262 and 20 kHz about 2.618.
            input.TFarr = new ComplexArr(new[] { 20, 20000 }.Select(f => 2 * Math.PI * f / alg.FS).ToArray(), 0);
            alg.CalculateTF();

            // Pin 0 is the input, so pin 1 is the first output and the last pin is the high
            // output. The precision argument rounds both sides to one decimal, so -0.04 dB passes
            // and -0.06 dB, rounding to -0.1, fails.
            double Db(int pin, int f) => 20 * Math.Log10(alg.Pins[pin].TFarr.Magnitude[f]);
            Assert.Equal(0, Db(1, 0), 1);                                   // 250 Hz low-pass at 20 Hz
            Assert.Equal(0, Db(alg.Pins.Count - 1, 1), 1);                  // 3 kHz high-pass at 20 kHz
        }

        [Theory]
        [InlineData(typeof(Xover3WayEPAlg), 12u)]                          // flags 0, 1; low 2..11
        [InlineData(typeof(Xover3WaySPAlg), 12u)]
        [InlineData(typeof(Xover3WayEPBlkAlg), 15u)]                       // header 0..4; low 5..14
        [InlineData(typeof(Xover3WaySPBlkAlg), 15u)]
        public void Three_way_mid_band_set_first_starts_after_the_default_low_band(Type t, uint first)
        {
            var (alg, ic) = Place(t);
            Receive(alg, "ReceiveMidBand", 1, 250, 0, 1, 3000);
            // Only FloatPackage writes count, and the lowest address among them must equal the
            // expected first mid-band word. Min throws InvalidOperationException if the call wrote
            // no float package.
            Assert.Equal(first, ic.Written.OfType<FloatPackage>().Min(p => p.address));
        }

        [Fact]
        public void Crossover_code_declares_the_arrays_it_fills_and_closes_its_tables()
        {
            string[] sp = CodeOf(Place(typeof(Xover2WaySPAlg)).alg);
            // Collects the names of all .VAR array declarations anywhere in the listing, so a
            // .CONST table may come before or after the array it fills.
            var declared = sp.Select(l => Regex.Match(l, @"^\.VAR (\w+)\[")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
            Assert.All(sp.Select(l => Regex.Match(l, @"^\.CONST @(\w+)\[")).Where(m => m.Success), m => Assert.Contains(m.Groups[1].Value, declared));

            string ep = string.Join("\n", CodeOf(Place(typeof(Xover3WayEPAlg)).alg));
            // Only totals are compared, so the counts balance even if a closing brace comes before
            // its opening one.
            Assert.Equal(ep.Count(c => c == '{'), ep.Count(c => c == '}'));
        }

        [Fact]
        public void Detector_and_wave_generator_values_land_where_the_code_reads_them()
        {
            var (detect, detectIc) = Place(typeof(SignalDetectionBlkAlg));
            detect.ReceiveData(new ArrayList { 0.01, 0.5 }, 0);
            // Picks, in listing order, each variable loaded from M[px++], so the order of reads is
            // the order of the parameter words.
            string[] reads = CodeOf(detect).Select(l => Regex.Match(l, @"^var (\w+) = M\[px\+\+\]")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "oAlph", "oBeta", "threshold" }, reads);
            // Each read name must match exactly one written package whose name ends with _name,
            // and these sit at addresses 0, 1 and 2 in the same order. Single throws on none or
            // several.
            Assert.Equal(new uint[] { 0, 1, 2 }, reads.Select(r => detectIc.Written.Single(p => p.parameterName.EndsWith("_" + r)).address));

            var (square, squareIc) = Place(typeof(SquareWaveGen));
            square.ReceiveData(new ArrayList { 0.0, 0.1, 0.5 }, 0);
            var names = squareIc.Written.Select(p => p.FriendlyName).ToList();
            // Every extern the square wave code declares must be among the friendly names of the
            // packages ReceiveData wrote.
            Assert.All(CodeOf(square).Select(l => Regex.Match(l, @"^extern \w+ (\w+);")).Where(m => m.Success), m => Assert.Contains(m.Groups[1].Value, names));

            foreach (Type t in new[] { typeof(SawtoothGen), typeof(ToneGen) })
            {
                string[] wave = CodeOf(Place(t).alg);
                var externs = wave.Select(l => Regex.Match(l, @"^extern \w+ (\w+);")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
                // Matches every "name * forward" product across all lines; Regex.Matches returns a
                // non-generic collection, hence the Cast.
                var factors = wave.SelectMany(l => Regex.Matches(l, @"(\w+) \* forward").Cast<Match>()).Select(m => m.Groups[1].Value).ToList();
                Assert.Equal(2, factors.Count);                                  // the rotation's cos and sin
                Assert.All(factors, f => Assert.Contains(f, externs));
            }
        }

        [Theory]
        [InlineData(typeof(TimerAlgo))]
        [InlineData(typeof(StopWatchIntResetAlg))]
        [InlineData(typeof(StopWatchExtResetAlg))]
        public void Timer_code_names_its_variables_after_the_block_so_two_timers_can_share_a_design(Type t)
        {
            var (timer, _) = Place(t);
            // Split('=')[0] keeps the declaration part before any initializer, or the whole line
            // when there is none, so the block's Text must appear in the declared name.
            Assert.All(CodeOf(timer).Where(l => l.StartsWith(".VAR ")), l => Assert.Contains(timer.Text, l.Split('=')[0]));
        }

        [Fact]
        public void Block_timer_counts_each_high_sample_once_as_its_sample_period()
        {
            string[] code = CodeOf(Place(typeof(TimerAlgoBlk)).alg);
            // whole cycles grow only by the carry of the summed sample periods
            int carry = Array.IndexOf(code, "if (tmp_precision >= 65536)");
            // Exactly one increment may exist, two lines after the carry test: with the test at
            // index 40, the expected list is {42}. A missing test gives IndexOf -1, so index 1 is
            // expected.
            Assert.Equal(new[] { carry + 2 }, Enumerable.Range(0, code.Length).Where(i => code[i] == "tmp_cycles++;"));
        }

        [Fact]
        public void Demux_block_passes_on_values_it_has_no_record_for()
        {
            var (demux, ic) = Place(typeof(DeMuxMonoSlewSwitchBlk));     // one record reserved on placing
            demux.ReceiveData(new ArrayList { 0.5 }, 0);
            // After placing and the one-value load, Written holds a single package; a two-value
            // list throws ArgumentOutOfRangeException.
            Assert.Single(ic.Written);
            Assert.Throws<ArgumentOutOfRangeException>(() => demux.ReceiveData(new ArrayList { 0.5, 1.0 }, 0));
        }

        [Fact]
        public void Beep_on_word_is_off_when_muted_and_on_otherwise()
        {
            var (beep, ic) = Place(typeof(BeepGen));
            // Reads the most recent package at address 2; the cast throws InvalidCastException if
            // that package is not a FixInt32Package.
            double OnWord() => ((FixInt32Package)ic.Written.Last(p => p.address == 2)).DoubleValue;
            beep.ReceiveData(new ArrayList { 1000.0, "MUTE" }, 0);
            Assert.Equal(0, OnWord());
            beep.ReceiveData(new ArrayList { 1000.0, "ON" }, 0);
            Assert.Equal(1, OnWord());
        }

        [Theory]
        [InlineData(typeof(SigMixBlkAlg))]
        [InlineData(typeof(SigSubBlkAlg))]
        public void Block_add_and_subtract_use_only_loaded_registers_and_step_back_each_pass(Type t)
        {
            string[] code = CodeOf(Place(t).alg);
            var loaded = new HashSet<string>();
            // Splits each line at commas outside parentheses: the lookahead rejects a comma
            // followed by a ')' before any '('. So "f0 = dm(i0,m0), f1 = f2" splits into two parts
            // and keeps dm(i0,m0) whole.
            foreach (string part in code.SelectMany(l => Regex.Split(l.TrimEnd(';'), @",(?![^(]*\))")))
            {
                // Only parts that assign to an f register or store through dm(...) are checked;
                // other instructions are skipped.
                Match m = Regex.Match(part.Trim(), @"^(?:(f\d+)|dm\(.*\)) = (.*)$");
                if (!m.Success) continue;
                // Every f register read on the right must have been loaded by an earlier part. The
                // target is added only after this check, so "f0 = f0 + f1" with f0 not yet loaded
                // fails.
                foreach (Match r in Regex.Matches(m.Groups[2].Value, @"\bf\d+\b"))
                    Assert.Contains(r.Value, loaded);
                if (m.Groups[1].Success) loaded.Add(m.Groups[1].Value);
            }
            // inside the outer loop the first i0 read still uses the step back set at its end
            string[] pass = code.SkipWhile(l => !l.Contains("_rs_op_loop until lce")).Skip(1).TakeWhile(l => !l.Contains("dm(i0")).ToArray();
            // pass holds the lines after the outer loop's DO line up to the first line touching
            // dm(i0, and none of them may set m0 to 1.
            Assert.DoesNotContain("m0 = 1;", pass);
        }

        [Fact]
        public void Two_input_merger_assigns_one_balanced_expression()
        {
            var (merger, _) = Place(typeof(SigMergerAlg));
            // Two repetitions produce the two-input expression the assertions examine.
            merger.RepCount = 2;
            string code = string.Join("", CodeOf(merger));
            Assert.Contains("fxout[out][i]=", code);
            // Parentheses are compared by count over the code joined without separators.
            Assert.Equal(code.Count(c => c == '('), code.Count(c => c == ')'));
        }

        [Theory]
        [InlineData(typeof(MxNAlgo))]
        [InlineData(typeof(MxNAlgoMxr))]
        [InlineData(typeof(MxNSlewAlgoBlk))]
        [InlineData(typeof(MxNSlewMxrAlgoBlk))]
        public void Cross_mixer_gives_each_output_the_inputs_weighted_by_its_own_gains(Type t)
        {
            var (mixer, _) = Place(t);
            ((MultiBaseSharcAlgorithm)mixer).RepCountM = 1;                 // a second output, as the host's M repeater adds it
            // The added output pin receives the second gain; after it, pins 1 and 2 are read as
            // the two outputs.
            mixer.AddPin(mixer.MakePin(BasePin.PinDirection.Output, BasePin.PinSignal.Audio, BasePin.PinData.Float));
            mixer.Pins[0].TFarr = new ComplexArr(new[] { 0.1 }, 0);
            mixer.ReceiveData(new ArrayList { 0.5, 2.0 }, 0);                // output 0: 0.5, output 1: 2
            // A pin with no transfer array reads as 0 instead of throwing, so a missing response
            // fails the comparison rather than ending the test with an exception.
            Assert.Equal(new[] { 0.5, 2.0 }, new[] { 1, 2 }.Select(p => mixer.Pins[p].TFarr?.Magnitude[0] ?? 0));
        }

        [Theory]
        [InlineData(typeof(SquareWaveGenBlk), 64)]
        [InlineData(typeof(TriWavGenBlk), 64)]
        [InlineData(typeof(SquareWaveGenBlk), 1)]
        [InlineData(typeof(TriWavGenBlk), 1)]
        public void Wave_block_code_exports_its_labels_sizes_its_buffers_and_returns(Type t, int blockSize)
        {
            var (alg, _) = Place(t);
            alg.BlockSize = blockSize;
            string[] code = CodeOf(alg);
            var labels = code.Where(l => l.EndsWith(":")).Select(l => l.TrimEnd(':')).ToList();
            // Substring(7) drops the seven characters of ".GLOBAL". The remaining name, trimmed of
            // spaces and a semicolon, must be a label defined somewhere in the listing.
            Assert.All(code.Where(l => l.StartsWith(".GLOBAL")), g => Assert.Contains(g.Substring(7).Trim().TrimEnd(';'), labels));
            Assert.DoesNotContain(code, l => l.Contains("= rts") || l.Contains("$+"));
            // the runtime routine returns before the start label and the data after it
            string last = code.TakeWhile(l => l != t.Name + "_start:").Last(l => l != "" && l != "nop;");
            // Blank and nop lines are skipped when looking back from the start label; Last throws
            // if nothing else precedes it.
            Assert.Equal("rts;", last);
            // the startup loops clear no more than the delay line holds
            int delayWords = 2 * int.Parse(Regex.Match(code.Single(l => l.StartsWith("PTR_DLYLN_BASE_")), @"\[2\*(\d+)\]").Groups[1].Value);
            // The delay line is declared as [2*N] and counted as 2*N words, so "[2*64]" gives 128.
            foreach (string loop in new[] { "UPDATA_FRST", "UPDATA_LAST" })
            {
                // body is the index of the loop's label line and end the index of its "lcntr = R3,
                // DO" line.
                int body = Array.IndexOf(code, loop + ":"), end = Array.FindIndex(code, l => l.StartsWith("lcntr = R3, DO " + loop));
                // The pass count is the last "R3 = k" assignment before the label, parsed after
                // dropping "R3 = " and the semicolon.
                int passes = int.Parse(code.Take(body).Last(l => l.StartsWith("R3 = ")).Substring(5).TrimEnd(';'));
                // Passes times the lines between label and DO line must stay within the delay
                // line: R3 = 32 with 4 lines gives 128, exactly the limit for [2*64].
                Assert.InRange(passes * (end - body - 1), 0, delayWords);
            }
        }

        [Fact]
        public void Block_code_defines_labels_once_restores_what_it_saves_and_reads_declared_samples()
        {
            var (gain, _) = Place(typeof(StdGainAlgBlk));
            gain.BlockSize = 64;
            var labels = CodeOf(gain).Where(l => l.EndsWith(":")).ToList();
            // Distinct keeps first-seen order, so the two lists differ only when a label is
            // defined twice.
            Assert.Equal(labels.Distinct(), labels);

            foreach (Type t in new[] { typeof(VCOBlk), typeof(ToneGenBlk) })
            {
                string[] code = CodeOf(Place(t).alg);
                // Whole-line matches: each register needs as many restore lines as save lines,
                // counted rather than paired by position.
                foreach (string reg in new[] { "TempReg0", "TempReg1", "TempReg2" })
                    Assert.Equal(code.Count(l => l == "save" + reg), code.Count(l => l == "restore" + reg));
            }

            foreach (Type t in new[] { typeof(StateVarFiltAlg), typeof(StateVarFiltQAlg) })
            {
                var (filter, _) = Place(t);
                string[] code = CodeOf(filter);
                Assert.DoesNotContain(code, l => l.Contains("xnp"));
                // One read line per word of parameter memory: the count of lines reading
                // *pf_d_fAL_Param ++ must equal SizeParamMem.
                Assert.Equal(((BaseSharcAlgorithm)filter).SizeParamMem, code.Count(l => l.Contains("*pf_d_fAL_Param ++")));
            }
        }
    }
}
