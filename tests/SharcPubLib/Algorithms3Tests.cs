/*
 * Each test places one SharcPubLib algorithm on a SharcDSP in a temporary Document and checks one
 * of three things: the packages it hands to the IC's driver, the assembly lines it generates, or
 * the transfer function it computes on its pins. Place puts a cell into the document and adds the
 * algorithm to IC1. ReceiveData or a narrower setter then sends values, and Sent collects whatever
 * the Capture driver recorded. xUnit builds a new instance per test, so each test gets its own
 * document, IC, parameter memory and capture list. Unit supplies an input response at chosen
 * frequencies for the transfer-function checks.
 */
using System;
using System.Collections;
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

namespace SharcTests.SharcPubLib
{
    // The mixers, switches, generators, counters, tables, read-back and delays as the host
    // example joins them: an algorithm in its cell on a SharcDSP, values in, packages out.
    public class Algorithms3Tests
    {
        /// <summary>
        /// Adds nothing to BaseCell; it hosts algorithms that need no cell-specific members.
        /// </summary>
        [Serializable]
        class HostCell : BaseCell
        {
        }

        /// <summary>
        /// Inherits TableLookupElements so the NumberOfElementsInTable the tests set reaches the
        /// lookup-table algorithms placed in this cell.
        /// </summary>
        [Serializable]
        class TableCell : RALDARENCtrls.TableLookupElements
        {
        }

        [Serializable]
        class DelayCell : BaseCell
        {
            /// <summary>
            /// Returns a WeldeLin.Delay control whatever index is passed.
            /// </summary>
            public override System.Windows.Forms.Control CreateAlgCtrl(int a) => new WeldeLin.Delay();
        }

        [Serializable]
        class ReadBackCell : BaseCell
        {
            /// <summary>
            /// Holds the last reply passed to RenderData and stays null until a reply arrives, so
            /// the read-back test can inspect what the cell was given.
            /// </summary>
            public PackageReturn Shown;
            public override void RenderData(object sender, PackageReturn pack) => Shown = pack;
        }

        [Serializable]
        class ChimeCell : BaseCell, RALDARENCtrls.IChimeCell
        {
            /// <summary>
            /// The chime test expects its ratio table at address 3 + 2 and holding three values, in
            /// line with this count.
            /// </summary>
            public int NumberOfPoints => 3;
        }

        /// <summary>
        /// Records packages instead of sending them to hardware; Write always reports success and
        /// Read gives no reply.
        /// </summary>
        class Capture : HWDriver
        {
            /// <summary>
            /// Packages are kept in the order the IC wrote them, which the address and value
            /// sequences asserted below depend on.
            /// </summary>
            public readonly ArrayList Written = new ArrayList();
            public override bool Write(Package pack) { Written.Add(pack); return true; }
            public override PackageReturn Read(Package pack) => null;
        }

        readonly Document doc;
        /// <summary>
        /// Place passes this IC's name to AddAlgorithm, so every placed algorithm is assigned to
        /// IC1.
        /// </summary>
        readonly BaseSharcIC ic = new SharcDSP { Name = "IC1" };
        readonly Capture capture = new Capture();

        public Algorithms3Tests()
        {
            // Dialogs are suppressed so a message box raised during placement or compile cannot
            // block the test run.
            SigmaMessageBox.SuppressDialogs = true;
            // The document path sits in a folder named with a fresh Guid, so concurrent or
            // repeated runs do not share files.
            doc = new Document(Path.Combine(Path.GetTempPath(), "alg3-" + Guid.NewGuid().ToString("N"), "Demo.dsp"));
            ic._doc = doc;
            doc.Add(ic);
            // The IC gets a zeroed 4096-byte parameter image before any algorithm is placed.
            ic.Paramdata.values = new byte[4096];
            // From here on, every package the IC writes ends up in capture, except in the
            // read-back test, which swaps the driver.
            ic.Driver = capture;
        }

        /// <summary>
        /// The cell is named after the type plus "1", e.g. "MuxMonoSwitch1", which is the prefix
        /// the asserted parameter names and code labels carry. The cell joins the document before
        /// AddAlgorithm, and the cast throws if AddAlgorithm returns another type.
        /// </summary>
        T Place<T>(BaseCell cell) where T : BaseAlgorithm
        {
            cell.Text = typeof(T).Name + "1";
            doc.Add(cell);
            return (T)cell.AddAlgorithm(typeof(T), ic.Name);
        }

        Package[] Sent()
        {
            // Takes a snapshot and then clears, so the next call returns only packages written
            // after this one; with no writes it returns an empty array.
            Package[] p = capture.Written.Cast<Package>().ToArray();
            capture.Written.Clear();
            return p;
        }

        /// <summary>
        /// Converts each frequency to radians per sample at 48 kHz, w = 2πf / 48000; 1000 Hz gives
        /// about 0.1309. The mixer's expected magnitude, the plain sum of its gains, requires each
        /// input here to have magnitude 1.
        /// </summary>
        static ComplexArr Unit(params double[] hz) => new ComplexArr(hz.Select(f => 2 * Math.PI * f / 48000).ToArray(), 0);

        [Fact]
        public void CrossMixerTakesTheMxNCellsInputCountAndGains()
        {
            MxNAlgo mix = Place<MxNAlgo>(new HostCell());
            ((IMxN)mix).SetInputPins(3);
            // SetInputPins(3) must leave exactly three input pins, and with one output the
            // coefficient count equals the input count.
            Assert.Equal(3, mix.Pins.Cast<BasePin>().Count(p => p.Direction == BasePin.PinDirection.Input));
            Assert.Equal(3, ((IMxN)mix).GetNumOfCoeffs);

            // Three gains sent at once must arrive as a single float-array package holding them in
            // the same order.
            mix.ReceiveData(new ArrayList { 0.5, 0.25, 2.0 }, 0);
            FloatArrayPackage table = Assert.IsType<FloatArrayPackage>(Assert.Single(Sent()));
            Assert.Equal(new[] { 0.5, 0.25, 2.0 }, table.DoubleValues);

            // one gain: input n of output m sits at m * N + n
            mix.ReceiveSingleChannel(0.75, 2, 0);
            // Here the argument 2 is the input and 0 the output: 0 * 3 + 2 = 2. Swapping them
            // would give 2 * 3 + 0 = 6.
            Assert.Equal(2u, Assert.Single(Sent()).address);

            foreach (BasePin p in mix.Pins)
                if (p.Direction == BasePin.PinDirection.Input) p.TFarr = Unit(1000);
            mix.CalculateTF();
            BasePin output = mix.Pins.Cast<BasePin>().Single(p => p.Direction == BasePin.PinDirection.Output);
            // The output's magnitude is 0.5 + 0.25 + 0.75 = 1.5, which shows the single write
            // replaced input 2's earlier gain of 2.0.
            Assert.Equal(0.5 + 0.25 + 0.75, output.TFarr.Magnitude[0], 9);
        }

        /// <summary>
        /// Captures the name after ".VAR", its optional "/qualifier" parts and an optional
        /// bracketed group; ".VAR/CIRC LUTAlgBlk1_cbuffer[8];" yields "LUTAlgBlk1_cbuffer". Lines
        /// that do not begin with ".VAR" contribute nothing.
        /// </summary>
        static string[] DeclaredNames(BaseAlgorithm alg) => alg.Code.Cast<string>()
            .Select(l => Regex.Match(l, @"^\.VAR(?:/\w+)*\s+(?:\[[^\]]*\]\s*)?(\w+)")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void CrossMixerBlockCodeDeclaresEachBufferByDirectiveOnceUnderItsOwnNameAndNoNegativeSize()
        {
#pragma warning disable 612
            MxNAlgoMxr mix = Place<MxNAlgoMxr>(new HostCell());
#pragma warning restore 612
            string[] oneInput = DeclaredNames(mix);
            mix.RepCountN = 2;                                            // a second input, as the host's N repeater adds it
            mix.AddPin(mix.MakePin(BasePin.PinDirection.Input, BasePin.PinSignal.Audio, BasePin.PinData.Float));
            // The assertion below requires every added declaration to be a new name: if 4 names
            // grow to 7, the distinct count must also grow by exactly 3.
            string[] twoInputs = DeclaredNames(mix);
            // what the second input declares is named for it alone
            Assert.Equal(twoInputs.Length - oneInput.Length, twoInputs.Distinct().Count() - oneInput.Distinct().Count());
            // and no name is declared twice
            Assert.Equal(twoInputs.Distinct(), twoInputs);
            // of sizes not below zero
            Assert.DoesNotContain(mix.Code.Cast<string>(), l => l.Contains("[-"));
            // every line is a directive
            Assert.All(mix.Code.Cast<string>(), l => Assert.StartsWith(".", l));
        }

        [Fact]
        public void MonoSwitchWritesTheLastSelectedInput()
        {
            MuxMonoSwitch mux = Place<MuxMonoSwitch>(new HostCell());
            mux.ReserveResources(1);
            mux.ReserveResources(2);
            // The 1.0 sits at position 1, so the single integer written is 1, under the
            // cell-prefixed parameter name.
            mux.ReceiveData(new ArrayList { 0.0, 1.0, 0.0 }, 0);
            FixInt32Package index = Assert.IsType<FixInt32Package>(Assert.Single(Sent()));
            Assert.Equal(1, index.DoubleValue);
            Assert.Equal("MuxMonoSwitch1_inputs", index.parameterName);
        }

        [Fact]
        public void EightChannelMuxCodeNamesItsInputAndEachOfItsEightOutputs()
        {
            Mux8ChSwitch mux = Place<Mux8ChSwitch>(new HostCell());
            // ToDictionary throws on a repeated key, so defining ADDRESS_INPUT or any
            // ADDRESS_OUTPUTk twice fails the test here.
            var defines = mux.Code.Cast<string>().Select(l => Regex.Match(l, @"^#define ADDRESS_(INPUT|OUTPUT\d)\s+(\S+)")).Where(m => m.Success)
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            BasePin[] inputs = mux.Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Input).ToArray();
            BasePin[] outputs = mux.Pins.Cast<BasePin>().Where(p => p.Direction == BasePin.PinDirection.Output).ToArray();
            Assert.Equal(inputs[0].Name, defines["INPUT"]);
            // Requires exactly eight output pins, in pin order, with OUTPUTk naming pin k; a
            // missing define maps to null and breaks the match.
            Assert.Equal(outputs.Select(p => p.Name), Enumerable.Range(0, 8).Select(k => defines.TryGetValue("OUTPUT" + k, out string name) ? name : null));
        }

        [Fact]
        public void ToneGeneratorWritesCosineAndSineOfItsFrequencyInTwoDotThirty()
        {
            ToneGen tone = Place<ToneGen>(new HostCell());
            tone.ReceiveData(new ArrayList { 1.0, 0.25, 3.0 }, 0);   // 6 kHz of 48 kHz: pi/4
            Package[] p = Sent();
            // Three packages at addresses 0, 1 and 2: cosine, sine, and the input's 3.0 written
            // back as the integer 3.
            Assert.Equal(new uint[] { 0, 1, 2 }, p.Select(x => x.address));
            // 0x2D413CCD is 759250125, which is 0.70710678 × 1073741824 rounded; the most
            // significant byte comes first.
            Assert.Equal(new byte[] { 0x2D, 0x41, 0x3C, 0xCD }, p[0].values);   // cos(pi/4) * 2^30
            // At π/4 the sine equals the cosine, so both words carry the same bytes.
            Assert.Equal(p[0].values, p[1].values);                               // sin(pi/4)
            Assert.Equal(3, ((FixInt32Package)p[2]).DoubleValue);
        }

        [Fact]
        public void CounterWritesTriggerStepStartAndLimit()
        {
            CounterAlg counter = Place<CounterAlg>(new HostCell());
            counter.ReceiveData(new ArrayList { 2.0, false, 5.0, 100.0 }, 0);
            // Four inputs yield five integer writes, compared in order: the false comes out as 0
            // ahead of 2, 1, 5 and 100.
            Assert.Equal(new[] { 0.0, 2, 1, 5, 100 }, Sent().Select(x => ((FixInt32Package)x).DoubleValue));
        }

        [Fact]
        public void LookupTableSendsItsSizeOnceAndNoValuesAfterTheTableChangedSize()
        {
            TableCell cell = new TableCell { NumberOfElementsInTable = 4 };
            LUTAlg lut = Place<LUTAlg>(cell);
            // Four table elements take five parameter words.
            Assert.Equal(5, lut.SizeParamMem);
            lut.SetParamFlags();
            lut.ReceiveData(new ArrayList { 0.1, 0.2, 0.3, 0.4 }, 0);
            Package[] p = Sent();
            // The first package holds the size minus one, 4 - 1 = 3, at address 0, and the four
            // values follow at address 1.
            Assert.Equal(3, ((FixInt32Package)p[0]).DoubleValue);     // size - 1 at 0
            Assert.Equal(1u, p[1].address);
            Assert.Equal(4, ((FloatArrayPackage)p[1]).DoubleValues.Length);

            lut.ReceiveData(new ArrayList { 0.5, 0.6, 0.7, 0.8 }, 0);
            // With the size unchanged, a second send writes only the value array.
            Assert.Single(Sent());                                     // values only
            cell.NumberOfElementsInTable = 5;
            lut.ReceiveData(new ArrayList { 0.1, 0.2, 0.3, 0.4, 0.5 }, 0);
            // The cell now holds five elements but the algorithm was sized for four, and the test
            // expects no package at all.
            Assert.Empty(Sent());
        }

        [Fact]
        public void StateMachineBlockMakesItsFirstPinVariableAndTheSampleOneStandard()
        {
            StateMachineAlgoBlk blk = Place<StateMachineAlgoBlk>(new HostCell());
            StateMachineAlgo alg = Place<StateMachineAlgo>(new HostCell());
            // The block variant's first pin carries Variable data, while the sample variant's
            // carries Standard data.
            Assert.Equal(BasePin.PinData.Variable, ((BasePin)blk.Pins[0]).Data);
            Assert.Equal(BasePin.PinData.Standard, ((BasePin)alg.Pins[0]).Data);
        }

        [Fact]
        public void ReadBackAsksTheBoardAndShowsTheReplyInItsCell()
        {
            USBiBoard.Default = new USBiBoard();
            // This swaps the capturing driver for the USBi driver, so nothing after this line
            // reaches capture.
            ic.Driver = new RALDAREN_SHARC_USBi();
            ReadBackCell cell = new ReadBackCell();
            ReadBackSharc rb = Place<ReadBackSharc>(cell);
            // Writes 0.75 under the read-back block's own "_value" parameter name, so there is a
            // value on the board to fetch.
            ic.Write(new FloatPackage(rb, ic, rb.Text + "_value") { DoubleValue = 0.75 });
            rb.ReceiveData(new ArrayList(), 0);
            // An empty ArrayList is enough to start the read; the reply reaches the cell through
            // RenderData and is compared to six decimal places.
            Assert.Equal(0.75, Convert.ToDouble(cell.Shown.ReturnData.GetValue(0)), 6);
        }

        [Fact]
        public void SampleDelayIsZToTheMinusNWithABufferOfTheLongestDelay()
        {
            DelayAlg delay = Place<DelayAlg>(new DelayCell());
            // 1024 + 1 words of 32-bit circular memory: a buffer sized for the longest delay plus
            // one word.
            Assert.Equal(1024 + 1, delay.SizeCirc32Mem);
            delay.Pins[0].TFarr = Unit(1000, 3000);
            // Seven samples of delay are written as one integer package of 7.
            delay.ReceiveData(new ArrayList { 7 }, 0);
            Assert.Equal(7, ((FixInt32Package)Assert.Single(Sent())).DoubleValue);
            // With the input at magnitude 1, the output is e^(-j7w); 7w is about 0.9163, giving
            // roughly 0.609 real and -0.793 imaginary. Only the 1 kHz point is checked.
            ComplexArr h = delay.Pins[1].TFarr;
            double w = 2 * Math.PI * 1000 / 48000;
            Assert.Equal(Math.Cos(7 * w), h.Re[0], 9);
            Assert.Equal(-Math.Sin(7 * w), h.Im[0], 9);

            // the registers point at the buffers the code declares and the pins the IC defines
            string[] code = delay.Code.Cast<string>().ToArray();
            // Names that may be referenced: buffers declared as ".VAR/RAM name" plus the names of
            // all pins.
            var names = code.Select(l => Regex.Match(l, @"^\.VAR/RAM\s+(\w+)")).Where(m => m.Success).Select(m => m.Groups[1].Value)
                .Concat(delay.Pins.Cast<BasePin>().Select(p => p.Name)).ToArray();
            // Every token written after a caret in the code must be one of those names.
            Assert.All(code.Select(l => Regex.Match(l, @"\^(\w+)")).Where(m => m.Success), m => Assert.Contains(m.Groups[1].Value, names));
            // each declared name carries the block's name, so two delays can share a design
            Assert.All(names, n => Assert.StartsWith(delay.Text, n));
        }
    
        [Fact]
        public void BlockLookupTableSendsTheFullSizeAndReservesAWordForIt()
        {
            LUTAlgStd std = Place<LUTAlgStd>(new TableCell { NumberOfElementsInTable = 8 });
            LUTAlgStdBlk blk = Place<LUTAlgStdBlk>(new TableCell { NumberOfElementsInTable = 8 });
            // The standard table takes one word per element, while the block table reserves one
            // word more.
            Assert.Equal(8, std.SizeParamMem);
            Assert.Equal(9, blk.SizeParamMem);
            blk.SetParamFlags();
            blk.ReceiveData(new ArrayList(Enumerable.Repeat(0.5, 8).ToArray()), 0);
            // The block table's first write is the full size, 8, unlike LUTAlg, which writes the
            // size minus one.
            Assert.Equal(8, ((FixInt32Package)Sent()[0]).DoubleValue);
        }

        [Fact]
        public void BlockListingsSizeBuffersAndLoopsFromTheBlockAndKeepTheStackBalanced()
        {
            LUTAlgBlk lut = Place<LUTAlgBlk>(new TableCell { NumberOfElementsInTable = 4 });
            GenSecOrderFilt2ChT2Blk biquad = Place<GenSecOrderFilt2ChT2Blk>(new HostCell());
            MuxMonoSlewSwitchBlk slew = Place<MuxMonoSlewSwitchBlk>(new HostCell());
            MuxStereoIndexSelBlk sel = Place<MuxStereoIndexSelBlk>(new HostCell());
            // BlockSize is set after placement, and the listings below are read afterwards; the
            // biquad's spare buffer and the slew loop count both come out as 63.
            foreach (BaseAlgorithm a in new BaseAlgorithm[] { lut, biquad, slew, sel }) a.BlockSize = 64;

            Assert.Contains(".VAR/CIRC LUTAlgBlk1_cbuffer[8];", lut.Code.Cast<string>());
            Assert.Contains(".VAR/CIRC DelayDA[63]; //spare delay buffer for channel A", biquad.Code.Cast<string>());
            // The expected loop line ends in "\n", so the listing element must include that
            // newline to match.
            Assert.Contains("lcntr=63, do MuxMonoSlewSwitchBlk1_slewLoop until lce;\n", slew.Code.Cast<string>());
            string[] lines = sel.Code.Cast<string>().ToArray();
            // Lines storing through dm(i7,m7) must equal in number the lines loading from it,
            // which the test takes as the stack staying balanced.
            Assert.Equal(lines.Count(l => l.StartsWith("dm(i7,m7)=")), lines.Count(l => l.EndsWith("=dm(i7,m7);")));
        }

        [Fact]
        public void SlewCrossMixerGivesAResponseBeforeAnyGainArrives()
        {
#pragma warning disable 612
            MxNSlewAlgoBlk mix = Place<MxNSlewAlgoBlk>(new HostCell());
#pragma warning restore 612
            BasePin input = mix.Pins.Cast<BasePin>().First(p => p.Direction == BasePin.PinDirection.Input);
            input.TFarr = Unit(1000);
            mix.CalculateTF();
            BasePin output = mix.Pins.Cast<BasePin>().First(p => p.Direction == BasePin.PinDirection.Output);
            // No gain has been sent, yet the response at 1 kHz must already be computed and be
            // exactly 0.
            Assert.Equal(0, output.TFarr.Magnitude[0]);
        }

        [Fact]
        public void SingleChimeRewritesStartAndSlopes()
        {
            ChimeFullAmp chime = Place<ChimeFullAmp>(new ChimeCell());
            chime.ReceiveData(new ArrayList { new[] { 100.0, 300.0 }, new[] { 1.002, 0.998 }, 0.01 }, 0);
            // Discards the packages from the full setup so only the single-chime writes are
            // inspected.
            Sent();
            chime.ReceiveSingleChime(new ArrayList { new[] { 1.001, 0.999 }, 0.02, new[] { 100.0, 300.0 } }, "move");
            Package[] p = Sent();
            // The second package carries 0.02π, about 0.0628, the new value scaled by π.
            Assert.Equal(0.02 * Math.PI, ((FloatPackage)p[1]).DoubleValue, 9);
            FloatArrayPackage ratios = (FloatArrayPackage)p[2];
            Assert.Equal(3 + 2u, ratios.address);
            // The table leads with 1, followed by the two new ratios; rounding to six places
            // absorbs float conversion.
            Assert.Equal(new[] { 1, 1.001, 0.999 }, ratios.DoubleValues.Select(r => Math.Round(r, 6)));
        }
    }
}
