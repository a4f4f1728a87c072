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
using RALDARENCtrls;
using SharcPubLib;
using Xunit;

namespace SharcTests.Algorithms2
{
    // The gain, dynamics and min/max jobs as the host example joins them: an
    // algorithm in a host cell on a SharcDSP, values in through ReceiveData and the Receive*
    // entry points, packages out to a capture driver, code and the response on the output pins.
    public class LevelJobTests
    {
        [Serializable]
        class Cell : BaseCell, IMaxN
        {
            public int MaxN = 100;
            public int GetMaxNValue() => MaxN;
        }

        [Serializable]
        class ToneCell : BaseCell, IParamToneCell, IXOverLkUpSlwCell
        {
            public int Steps = 3;
            public int GetNumberOfSteps => Steps;
        }

        static readonly double[] Freqs = { 100, 1000, 12000 };

        static (BaseAlgorithm alg, Capture ic) Place<T>(BaseIC ic = null, BaseCell cell = null) => Place(typeof(T), ic, cell);

        static (BaseAlgorithm alg, Capture ic) Place(Type t, BaseIC ic = null, BaseCell cell = null) =>
            AlgorithmHost.Place(t, cell ?? new Cell(), ic);

        // |H| in dB on the first output pin for a flat input at Freqs (48 kHz)
        static double[] Response(BaseAlgorithm alg)
        {
            double[] w = Freqs.Select(f => 2 * Math.PI * f / alg.FS).ToArray();
            foreach (BasePin p in alg.Pins)
                if (p.Direction == BasePin.PinDirection.Input) p.TFarr = new ComplexArr(w, 0);
            alg.CalculateTF();
            return alg.Pins.Cast<BasePin>().First(p => p.Direction == BasePin.PinDirection.Output)
                .TFarr.Magnitude.Select(m => 20 * Math.Log10(m)).ToArray();
        }

        static double Value(Capture c, uint address) =>
            c.Written.Where(p => p.address == address).Select(p => p is FixInt32Package x ? x.DoubleValue : ((FloatPackage)p).DoubleValue).Last();

        // the RMS cell's values: the table at 1..34 (-90..+6 dB), then attack 40, hold 41, release 42
        static ArrayList RmsValues(double attack, double holdMs, double release)
        {
            var v = new ArrayList { 0.0 };
            for (int i = 0; i < 34; i++) v.Add(-90 + i * 96.0 / 33);
            while (v.Count < 40) v.Add(0.0);
            v.AddRange(new[] { attack, holdMs, release });
            return v;
        }

        [Fact]
        public void Gain_writes_its_factor_shows_it_on_the_output_and_reads_it_in_code()
        {
            var (alg, ic) = Place<StdGainAlg>();
            alg.ReceiveData(new ArrayList { 0.5 }, 0);

            Package gain = ic.Written.Single();
            Assert.Equal(("StdGainAlg_Gain", 0u, 0.5), (gain.parameterName, gain.address, ((FloatPackage)gain).DoubleValue));
            Assert.Equal(-6.02, Response(alg)[1], 2);
            DspSystem.DesignMode = 0;                   // the host takes the code outside design mode
            try
            {
                Assert.Equal(4, alg.Code.Count);
                Assert.Contains("DM(StdGainAlg_Gain)", (string)alg.Code[0]);
            }
            finally
            {
                DspSystem.DesignMode = 1;
            }
        }

        [Fact]
        public void Rms_detector_turns_attack_hold_and_release_into_coefficients_after_its_table()
        {
            var (alg, ic) = Place<RMSNoGainMono>();
            alg.SetParamFlags();
            alg.ReceiveData(RmsValues(-10, 10, 500), 0);

            Assert.Equal(Math.Abs(1 - Math.Pow(10, -10 / (10 * 48000.0))), Value(ic, 0), 8);   // attack
            Assert.Equal(500 / 48000.0, Value(ic, 6), 7);                                    // release per sample
            Assert.Equal(480, Value(ic, 7));                                                 // 10 ms hold in samples
            var table = (FloatArrayPackage)ic.Written.Single(p => p.address == 8);
            Assert.Equal(34, table.DoubleValues.Length);
            Assert.Equal(new[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 },
                ((FloatArrayPackage)ic.Written.Single(p => p.address == 1)).DoubleValues);
            Assert.Equal(1 + 5 + 2 + 34, ((BaseSharcAlgorithm)alg).SizeParamMem);
        }

        [Fact]
        public void No_gain_detector_tables_and_the_limiter_threshold_reach_the_dsp_as_given()
        {
            // these detectors take the 34-entry table at 0..33, then attack, hold and release
            var values = new ArrayList();
            for (int i = 0; i < 34; i++) values.Add(-90.0 + i);
            values.AddRange(new[] { -10.0, 10.0, 500.0 });
            foreach (Type t in new[] { typeof(RMSNoGainExtIP), typeof(RMSNoGainBlk) })
            {
                var (alg, ic) = Place(t);
                alg.ReceiveData(values, 0);
                Assert.Equal(values.GetRange(0, 34).Cast<double>(), ((FloatArrayPackage)ic.Written.Single(p => p.address == 8)).DoubleValues);
            }

            var (lim, limIc) = Place<RMSLimiter>();
            lim.ReceiveData(new ArrayList { "RMSLimiter.thresholddB", -1.0 }, 0);
            Assert.Equal(Math.Pow(10, -0.1), Value(limIc, 1), 6);
        }

        [Fact]
        public void Limiter_code_scales_the_average_of_its_gain_history()
        {
            var (lim, _) = Place<RMSLimiter>();
            List<string> code = AlgorithmHost.CodeOf(lim).ToList();
            int average = code.IndexOf("f_dest /= GAINHISTSIZE;"), scale = code.IndexOf("f_dest /= 16777216;");
            Assert.InRange(average, 0, scale - 1);
            Assert.DoesNotContain(code.GetRange(average, scale - average), l => l.StartsWith("f_dest ="));
        }

        [Fact]
        public void Tone_tables_step_across_their_range_and_a_single_step_stays_finite()
        {
            // low pass, 3 steps from 2000 Hz to 500 Hz: the middle row is the 1 kHz section
            var (tone, toneIc) = Place<ParamToneSglPre>(cell: new ToneCell());
            tone.ReceiveData(new ArrayList { 2, 3, 1.41, -6.0, 6.0, 0.0, 500.0, 2000.0, 0, 1.0 }, 0);
            var mid = WeldeLin.FilterMath.GeneralLowPass(1000, 1.41, 0, tone.FS);
            Assert.Equal(new[] { mid.B0, mid.B1, mid.B2, -mid.A1, -mid.A2 }.Select(x => (float)x),
                ((FloatArrayPackage)toneIc.Written.Single()).DoubleValues.Skip(5).Take(5).Select(x => (float)x));

            var (slew, slewIc) = Place<ParamToneSlewBlk>(cell: new ToneCell { Steps = 1 });
            slew.ReceiveData(new ArrayList { 1.0, 0, 0, 1, 1.0, -6.0, 6.0, 0.0, 1000.0, 1000.0, 0.0 }, 0);
            Assert.DoesNotContain(((FloatArrayPackage)slewIc.Written.Single()).DoubleValues, double.IsNaN);
        }

        [Fact]
        public void Detector_and_oneshot_code_closes_every_block_it_opens()
        {
            var (rms, _) = Place<RMSFullRangeExtIPStereo>();
            var (shot, _) = Place<OneshotRiseAlg>();
            var (blk, _) = Place<RMSNoGainBlk>();
            blk.BlockSize = 64;
            DspSystem.DesignMode = 0;
            try
            {
                var lines = rms.Code.Cast<string>().ToList();
                Assert.Equal(lines.Count(l => l.StartsWith("#if")), lines.Count(l => l.StartsWith("#endif")));
                string code = string.Concat(shot.Code.Cast<string>());
                Assert.Equal(code.Count(c => c == '{'), code.Count(c => c == '}'));
                // every loop end and jump target the block names is a label it defines
                string[] blkLines = blk.Code.Cast<string>().ToArray();
                var targets = blkLines.Select(l => Regex.Match(l, @"\b(?:do|cjmp)\s+(\w+)", RegexOptions.IgnoreCase))
                    .Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
                Assert.NotEmpty(targets);
                Assert.All(targets, t => Assert.Contains(t + ":", blkLines));
            }
            finally
            {
                DspSystem.DesignMode = 1;
            }
        }

        [Fact]
        public void Max_cell_shows_its_picture_and_its_algorithm_scans_each_input_buffer()
        {
            var (alg, _) = Place<MaxAlg>(cell: new MaxCell());

            var picture = (System.Windows.Forms.PictureBox)alg.Cell.controlarr[0];
            Assert.Equal((24, 14), (picture.Image.Width, picture.Image.Height));
            string code = string.Join("\n", alg.Code.Cast<object>());
            foreach (BasePin p in alg.Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Input))
                Assert.Contains("Input Buffer " + p.Name + " with max value", code);
        }

        [Fact]
        public void Slew_and_time_constants_follow_their_exponents_and_dB_rates()
        {
            var (db, dbIc) = Place<GainDBAlgBlk>();                    // step size 11 dB: 2^-11
            db.ReceiveData(new ArrayList { 0.25 }, 0);
            Assert.Equal((Math.Pow(2, -11), 0.25), (Value(dbIc, 0), Value(dbIc, 1)));

            var (mute, muteIc) = Place<MuteLSlewAlg>();                // linear ramp of 2^-10 a sample
            mute.ReceiveData(new ArrayList { 1.0 }, 0);
            Assert.Equal((Math.Pow(2, -10), 1.0), (Value(muteIc, 0), Value(muteIc, 1)));

            // the RMS cell's time constant: on a 213xx through ReceiveData (with the log table),
            // on a 2146x through ReceiveData_tcval only
            double tc = Math.Abs(1 - Math.Pow(10, -10 / (10 * 48000.0)));
            var (max, maxIc) = Place<RMSMaxAlg>();
            max.ReceiveData(new ArrayList { -10.0 }, 0);
            ((IRMSMax)max).ReceiveData_tcval(new ArrayList { -20.0 }, 0);
            Assert.Equal((tc, 2), (Value(maxIc, 0), maxIc.Written.Count));
            var (max46, max46Ic) = Place<RMSMaxAlg>(new Sharc46xDSP());
            max46.ReceiveData(new ArrayList { -20.0 }, 0);
            ((IRMSMax)max46).ReceiveData_tcval(new ArrayList { -10.0 }, 0);
            Assert.Equal((tc, 1), (Value(max46Ic, 0), max46Ic.Written.Count));
        }

        [Theory]
        [InlineData(typeof(RMSMaximumAlg))]
        [InlineData(typeof(RMSOutAlg))]
        public void Rms_hold_code_imports_the_time_constant_its_hold_code_declares(Type t)
        {
            var (alg, _) = Place(t);
            string[] code = AlgorithmHost.CodeOf(alg);
            Assert.Contains(".extern " + alg.Text + "_tcval", code);
            Assert.Contains(".import " + alg.Text + "_tcval", code);
        }

        [Fact]
        public void Gains_behind_hidden_guards_write_and_show_their_values()
        {
            var (sw, swIc) = Place<GainSWSlewAlg>();
            sw.ReceiveData(new ArrayList { 0.5, 12.0 }, 0);                // its second value is the slew exponent
            Assert.Equal((Math.Pow(2, -12), 0.5), (Value(swIc, 0), Value(swIc, 1)));
            Assert.Equal(-6.02, Response(sw)[0], 2);

            var (multi, _) = Place<MultiCtrlGainGrowAlg>();
            multi.ReceiveData(new ArrayList { 0.25 }, 0);
            Assert.Equal(-12.04, Response(multi)[2], 2);
        }

        [Fact]
        public void Mute_passes_at_one_and_silences_at_zero()
        {
            var (mute, _) = Place<MuteRCSlewAlg>();
            mute.ReceiveData(new ArrayList { 1.0 }, 0);
            Assert.Equal(0, Response(mute)[1], 6);
            mute.ReceiveData(new ArrayList { 0.0 }, 0);
            Assert.True(double.IsNegativeInfinity(Response(mute)[1]));
        }

        [Theory]
        [InlineData(typeof(PeakNoGainMono))]
        [InlineData(typeof(PeakNoGainStereo))]
        [InlineData(typeof(PeakNoGainExtIPStereo))]
        [InlineData(typeof(PeakPostGainStereo))]
        [InlineData(typeof(PeakPostGainExtIPStereo))]
        [InlineData(typeof(RMSNoGainStereo))]
        [InlineData(typeof(RMSPostGainMono))]
        public void Detector_parameters_fill_their_memory_once_each(Type t)
        {
            var (alg, ic) = Place(t);
            alg.SetParamFlags();
            var values = new ArrayList();
            for (int i = 0; i < 48; i++) values.Add((double)i);
            alg.ReceiveData(values, 0);

            var words = ic.Written.SelectMany(p => Enumerable.Range((int)p.address, p.values.Length / 4)).ToList();
            Assert.Equal(words.Count, words.Distinct().Count());                   // no word written twice
            Assert.Equal(Enumerable.Range(0, (int)((BaseSharcAlgorithm)alg).SizeParamMem), words.OrderBy(w => w));
        }

        [Fact]
        public void Peak_detector_with_parameter_inputs_declares_its_table_as_long_as_it_writes_it()
        {
            var (alg, ic) = Place<PeakNoGainExtIPStereo>();
            var values = new ArrayList();
            for (int i = 0; i < 48; i++) values.Add((double)i);
            alg.ReceiveData(values, 0);

            var table = (FloatArrayPackage)ic.Written.Single(p => p.parameterName.EndsWith("_log_tab"));
            Assert.Contains(".var float64 log_tab[" + table.DoubleValues.Length + "]= " + table.parameterName + ",", AlgorithmHost.CodeOf(alg));
        }

        [Fact]
        public void Seven_band_detector_writes_its_feedback_negated()
        {
            var (alg, ic) = Place<SevenBandLvlDetect>();
            alg.SetParamFlags();
            ((SevenBandLvlDetect)alg).SendInitData();

            var lowpass = WeldeLin.FilterMath.GeneralLowPass(150, 0.6, 0, 48000);
            double Word(uint address) => ic.Written.OfType<FloatPackage>().Single(p => p.address == address).DoubleValue;
            Assert.Equal(new[] { lowpass.B0, lowpass.B1, lowpass.B2, -lowpass.A1, -lowpass.A2 }, new[] { Word(0), Word(1), Word(2), Word(3), Word(4) });
            var highpass = WeldeLin.FilterMath.GeneralHighPass(9500, 0.7, 0, 48000);
            Assert.Equal(-highpass.A2, Word(34));
            Assert.Equal(43u, ic.Written.Single(p => p.parameterName.EndsWith("comp.coefs")).address);
        }

        [Fact]
        public void Block_variants_grow_their_state_with_the_repeats_and_loop_over_the_block()
        {
            var (abs, _) = Place<AbsMaxBlk>();
            var (max, _) = Place<MaxAlgBlk>();
            var (avg, _) = Place<RunAvgAlgBlk>();
            foreach (BaseAlgorithm a in new[] { abs, max, avg }) a.RepCount = 3;
            Assert.Equal(3, ((BaseSharcAlgorithm)abs).SizeState32Mem);
            Assert.Equal(3 + 1, ((BaseSharcAlgorithm)max).SizeState32Mem);
            Assert.Equal(3 * (100 + 3), ((BaseSharcAlgorithm)avg).SizeState32Mem);

            var (gain, _) = Place<StdGainAlgBlk>();
            var (rc, _) = Place<GainRCSlewAlgBlk>();
            gain.BlockSize = rc.BlockSize = 64;
            Assert.Contains(gain.Code.Cast<string>(), l => l.Contains("LCNTR = 15,StdGainAlgBlk_opt4_loop"));   // 64/4 - 1
            Assert.Contains(rc.Code.Cast<string>(), l => l.Contains("LCNTR = 32,GainRCSlewAlgBlk_opt4_loop"));   // 64/2
        }

        [Fact]
        public void Blocks_with_open_statements_other_sections_or_a_twin_compile_in_one_process_module()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string folder = Path.Combine(Path.GetTempPath(), "a2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var doc = new Document(Path.Combine(folder, "Demo.dsp"))
            {
                SHARCToolPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin")) + Path.DirectorySeparatorChar,
            };
            var ic = new SharcDSP { Name = "IC1" };
            ic._doc = doc;
            doc.Add(ic);
            ic.Paramdata.values = new byte[4096];
            var algs = new ArrayList();
            // hidden lines; .section; plain; two of a kind
            foreach (Type t in new[] { typeof(GainSWSlewAlg), typeof(RMSNoGainMono), typeof(MaxAlg), typeof(PeakPostGainExtIPMono), typeof(PeakPostGainExtIPMono) })
            {
                var cell = new Cell { Text = t.Name + algs.Count };
                doc.Add(cell);
                algs.Add(cell.AddAlgorithm(t, ic.Name));
            }
            ((IBlockIC)ic).ReceiveOrderedBlockAlgorithms(new ArrayList());
            DspSystem.DesignMode = 0;
            try
            {
                Assert.False(((IProgramableIC)ic).Compile(algs));      // Compile returns true on failure
            }
            finally
            {
                DspSystem.DesignMode = 1;
            }
            Assert.Contains(doc.CompilerOutput, l => l.Contains("RMSNoGainMono"));
        }
    }
}
