/*
 * Runs the SHARC IC jobs end to end through the library. Each test builds a document with one IC
 * in its own temporary folder (Design), places algorithms in host cells (Place), and hands block
 * and non-block algorithms to the IC in the two calls a build needs (Compile). Tests that talk to
 * hardware attach the USBi driver to a fresh USBiBoard (Connect). The checks then read the files
 * the build writes, the frames, memory and boot bytes the board recorded, or the packages a
 * Capture driver collected. Other tests cover context menus, input-cell check boxes, the IC form,
 * profiling and binary serialization of the IC.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.Logging;
using Northwoods.Go;
using SharcPubLib;
using Xunit;

namespace SharcTests.SharcPubLib
{
    // The IC jobs as the host example joins them: a document with an IC, the host's cell, the
    // USBi driver on the board stand-in. One class, so the jobs (which change the current
    // folder) run one after the other.
    public class SharcICJobTests
    {
        /// <summary>
        /// An empty serializable cell, so algorithms can be placed without any cell-specific
        /// behaviour and the cell survives the BinaryFormatter round trip.
        /// </summary>
        [Serializable]
        class HostCell : BaseCell
        {
        }

        /// <summary>
        /// A driver that only records writes. Every Write succeeds, and Read returns null, so tests
        /// can inspect each package the IC sends.
        /// </summary>
        class Capture : HWDriver
        {
            /// <summary>
            /// Filled in call order; tests pick packages out of it by type and FriendlyName.
            /// </summary>
            public readonly ArrayList Written = new ArrayList();
            public override bool Write(Package pack) { Written.Add(pack); return true; }
            /// <summary>
            /// Reads get no reply, so only tests that send and never read back should use this
            /// driver.
            /// </summary>
            public override PackageReturn Read(Package pack) => null;
        }

        // An algorithm whose parameter words at offsets 1 and 2 hold code and table addresses.
        [Serializable]
        class Relocated : FeedBkAlgo
        {
            /// <summary>
            /// Relocation list read for the code-address words; the SetAddress test expects the
            /// word at offset 1 to move.
            /// </summary>
            public override ArrayList GlobalDataRelInfo => new ArrayList { 1, 1 };
            /// <summary>
            /// Second relocation list; the SetAddress test expects the word at offset 2 to move by
            /// a table-based amount.
            /// </summary>
            public override ArrayList GlobalDataRelInfo2 => new ArrayList { 1, 2 };
        }

        // An algorithm with 1200 parameter words, so the parameter download runs over 1000 words.
        [Serializable]
        class LongParameters : FeedBkAlgo
        {
            public override long SizeParamMem => 1200;
        }

        /// <summary>
        /// Builds one IC in one document inside a new GUID-named temporary folder, so build outputs
        /// of different tests never mix.
        /// </summary>
        static (Document doc, BaseSharcIC ic) Design(bool sharc46x = false)
        {
            // Keeps message boxes from opening and blocking a test run with no user.
            SigmaMessageBox.SuppressDialogs = true;
            string folder = Path.Combine(Path.GetTempPath(), "sharc-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The tool path must end in a directory separator because tests and the library append
            // tool file names straight to it.
            var doc = new Document(Path.Combine(folder, "Demo.dsp"))
            {
                SHARCToolPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin")) + Path.DirectorySeparatorChar,
            };
            // One flag selects the 46x part; both variants are used through BaseSharcIC.
            BaseSharcIC ic = sharc46x ? new Sharc46xDSP() : (BaseSharcIC)new SharcDSP();
            ic.Name = "IC1";
            ic._doc = doc;
            doc.Add(ic);
            // Gives the IC 4096 bytes of parameter data before any build, so parameter jobs have a
            // buffer to send.
            ic.Paramdata.values = new byte[4096];
            return (doc, ic);
        }

        /// <summary>
        /// Each algorithm gets its own HostCell; AddAlgorithm binds the new algorithm to the IC by
        /// its name, so the IC must already be in the document.
        /// </summary>
        static BaseAlgorithm Place(Document doc, BaseIC ic, Type t, string name)
        {
            var cell = new HostCell { Text = name };
            doc.Add(cell);
            BaseAlgorithm alg = cell.AddAlgorithm(t, ic.Name);
            alg.Text = name;
            return alg;
        }

        /// <summary>
        /// A new default board per test keeps Frames, Memory and BootBytes free of traffic from
        /// earlier tests; the board is set before the driver is created and attached.
        /// </summary>
        static USBiBoard Connect(BaseIC ic)
        {
            USBiBoard.Default = new USBiBoard();
            ic.Driver = new RALDAREN_SHARC_USBi();
            return USBiBoard.Default;
        }

        /// <summary>
        /// Block algorithms (IBlockAlg) must reach ReceiveOrderedBlockAlgorithms, in the order
        /// given, before Compile gets the remaining algorithms. The result is Compile's own flag.
        /// </summary>
        static bool Compile(BaseSharcIC ic, params BaseAlgorithm[] algs)
        {
            ((IBlockIC)ic).ReceiveOrderedBlockAlgorithms(new ArrayList(algs.Where(a => a is IBlockAlg).ToArray()));
            return ((IProgramableIC)ic).Compile(new ArrayList(algs.Where(a => !(a is IBlockAlg)).ToArray()));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Compile_writes_the_process_code_assembles_links_and_reports(bool sharc46x)
        {
            var (doc, ic) = Design(sharc46x);
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");

            // The path from design through code generation, assembly and linking is run by this
            // one call.
            Assert.False(Compile(ic, alg));   // Compile returns true on failure
            string folder = Path.GetDirectoryName(doc.FileName);
            // The generated process code lands in an IC-name and document-name subfolder of the
            // document's folder.
            Assert.True(File.Exists(Path.Combine(folder, "IC1\\Demo\\SPORTIO.dcf")));
            // The algorithm name may appear in either the generated header or the document's
            // CompilerOutput lines, so both are searched as one string.
            Assert.Contains("Feedback1", File.ReadAllText(Path.Combine(folder, "IC1\\Demo\\memory_variables.h")) + string.Join("\n", doc.CompilerOutput));
            Assert.True(ic.Programdata.values.Length > 6);
            // The program image must be a whole number of 6-byte words: 18 / 6 * 6 gives 18, while
            // 20 would give 18 and fail.
            Assert.Equal(ic.Programdata.values.Length, ic.Programdata.values.Length / 6 * 6);
        }

        [Fact]
        public void An_assembler_that_writes_much_to_its_standard_output_still_compiles()
        {
            var (doc, ic) = Design();
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");
            // an assembler that lists 200 kB before it assembles: more than a pipe holds
            string tools = Path.Combine(Path.GetDirectoryName(doc.FileName), "tools");
            Directory.CreateDirectory(tools);
            // A shell script standing in place of easm21k prints 200000 bytes of text, then runs
            // the real assembler under mono with the same arguments.
            File.WriteAllText(Path.Combine(tools, "easm21k"), "#!/bin/sh\nyes listing | head -c 200000\nexec mono \"" + doc.SHARCToolPath + "easm21k.exe\" \"$@\"\n");
            // The script must be executable before the build starts it.
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(tools, "easm21k") + "\"").WaitForExit();
            doc.SHARCToolPath = tools + Path.DirectorySeparatorChar;

            // Runs the build on a task so a stalled pipe shows up as a failed one-minute wait
            // instead of a hung test run.
            var compile = System.Threading.Tasks.Task.Run(() => Compile(ic, alg));
            Assert.True(compile.Wait(TimeSpan.FromMinutes(1)));
            Assert.False(compile.Result);
            Assert.True(ic.Programdata.values.Length > 6);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Process_code_closes_its_sections_names_its_guard_and_writes_scratch_sizes_in_hex(bool sharc46x)
        {
            var (doc, ic) = Design(sharc46x);
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");

            Assert.False(Compile(ic, alg));
            string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(doc.FileName), "IC1\\Demo\\SPORTIO.dcf"));
            // Each .SECTION line must be matched by exactly one ".ENDSEG;" line.
            Assert.Equal(lines.Count(l => l.StartsWith(".SECTION")), lines.Count(l => l == ".ENDSEG;"));
            // The guard macro is named from SizeOffsetIO, e.g. "#ifndef OFFSET8" when SizeOffsetIO
            // is 8.
            Assert.Contains("#ifndef OFFSET" + ic.SizeOffsetIO, lines);
            string scratch = lines.Single(l => l.StartsWith("_START_FWK_SCRATCH:"));
            // The scratch start is written as hex: if 3 + macros + scratch + IO offset came to 26,
            // the line must end in "0x1A;".
            Assert.Equal("0x" + (3 + ic.ConstantMacros.Count + ic.ScratchMemSize + ic.SizeOffsetIO).ToString("X") + ";", scratch.Substring(scratch.IndexOf("0x")));
            Assert.True(3 + ic.ConstantMacros.Count + ic.ScratchMemSize + ic.SizeOffsetIO > 9);   // where hex and decimal differ
            // the in-loop save of i8 and its post-loop restore step through the scratch words alike
            string[] i8 = lines.Where(l => l.EndsWith("= i8;/* Save I8 circular guards */") || l.StartsWith("i8 = dm(")).ToArray();
            Assert.Equal(2, i8.Length);
            // Both lines must use the same "* 4" step through the scratch words.
            Assert.All(i8, l => Assert.Contains(")) * 4))", l));
            // only a built program is to be sent to the board
            Assert.Equal(sharc46x, doc.CompilerOutput.Any(l => l.Contains("\"Program IC\"")));
        }

        /// <summary>
        /// One pair per kind: a sample-based source into an audio output, and a block gain into a
        /// block output.
        /// </summary>
        [Theory]
        [InlineData(typeof(FeedBkAlgo), typeof(AudioOutputAlgorithm))]
        [InlineData(typeof(StdGainAlgBlk), typeof(BlkOutAlg))]
        public void An_output_block_with_no_channel_chosen_yet_compiles(Type source, Type output)
        {
            var (doc, ic) = Design();
            BaseAlgorithm alg = Place(doc, ic, source, "Gain1");
            BaseAlgorithm outAlg = Place(doc, ic, output, "Out1");
            // Joins the source's last pin to the output's first pin; the output's channel is left
            // unset.
            doc.Add(new BaseLink(alg.Pins.Cast<BasePin>().Last(), outAlg.Pins[0]));

            Assert.False(Compile(ic, alg, outAlg));
        }

        [Fact]
        public void Link_buffers_of_a_module_with_a_smaller_block_size_lie_a_global_block_apart()
        {
            var (doc, ic) = Design();
            // A global block size of 64 against the filter's block size of 1 makes the two sizes
            // differ.
            ic.GlobalBlockSize = 64;
            BaseAlgorithm[] algs = { Place(doc, ic, typeof(StdGainAlgBlk), "Gain1"), Place(doc, ic, typeof(GenSecOrderFilt8ChBlk), "Filter2"), Place(doc, ic, typeof(StdGainAlgBlk), "Gain3") };
            for (int k = 0; k < 2; k++)
                doc.Add(new BaseLink(algs[k].Pins.Cast<BasePin>().Last(), algs[k + 1].Pins.Cast<BasePin>().First()));
            Assert.Equal(1, algs[1].BlockSize);
            Assert.False(Compile(ic, algs));
            var capture = new Capture();
            ic.Driver = capture;

            // Sends the parameter packages into the Capture driver instead of a board.
            ic.SendParameterInfo();
            double[] ranges = capture.Written.OfType<FixInt32ArrayPackage>().Single(p => p.FriendlyName == FixIntLib.Properties.Resources.MemMapOutsideProc).DoubleValues;
            // Two consecutive link-buffer addresses in the memory-map package must be 64 words
            // apart, in either direction.
            Assert.Equal(ic.GlobalBlockSize, Math.Abs(ranges[2] - ranges[1]));
        }

        [Fact]
        public void Download_sends_checksummed_frames_and_the_master_bypass_flag()
        {
            var (doc, ic) = Design();
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");
            Assert.False(Compile(ic, alg));
            // Builds the IC forms before the board is attached and the download runs.
            ic.GetICForms();
            USBiBoard board = Connect(ic);

            // Unlike Compile, DownLoad returns true on success.
            Assert.True(ic.DownLoad());
            Assert.All(board.Frames, f => Assert.True(f.checksumOk));
            // One frame carries the whole program: 6 framing words plus one word per 4 program
            // bytes, so 120 bytes give a 36-word frame.
            Assert.Contains(board.Frames, f => f.words.Length == 6 + ic.Programdata.values.Length / 4);
            ic.UpdateICControlProperties(SharcConstants.EMBypass, true);
            ic.SendParameterInfo();
            // After bypass is switched on, the last frame sent is the parameter update and its
            // word 3 must have bit 0x10 set.
            Assert.Equal(0x10u, board.Frames.Last().words[3] & 0x10u);   // IO data word: bypass bit
        }

        [Fact]
        public void A_download_over_1000_words_lands_word_for_word()
        {
            var (doc, ic) = Design();
            BaseAlgorithm alg = Place(doc, ic, typeof(LongParameters), "Long1");
            Assert.False(Compile(ic, alg));
            // Word k is stored as bytes 0, 1, k >> 8, k, so read most significant byte first it is
            // 0x10000 + k; for k = 300 the bytes 0, 1, 1, 0x2C give 0x1012C.
            ic.Paramdata.values = Enumerable.Range(0, 2048).SelectMany(k => new byte[] { 0, 1, (byte)(k >> 8), (byte)k }).ToArray();
            USBiBoard board = Connect(ic);

            Assert.True(ic.DownLoad());
            // Proves the buffer really exceeds the 1200 words, so the check below covers a
            // transfer over 1000 words.
            Assert.True(ic.ParamBufferSize > 1200);
            // Each board word must hold its own index plus 0x10000, so no word is dropped,
            // repeated or shifted across the split.
            Assert.All(Enumerable.Range(0, (int)ic.ParamBufferSize), k => Assert.Equal(0x10000u + (uint)k, board.Memory[(uint)k]));
        }

        [Fact]
        public void Boot_sends_the_patched_loader_bit_reversed_through_the_kernel_path()
        {
            var (doc, ic) = Design();
            USBiBoard board = Connect(ic);
            // A 1536-byte zero kernel, one 32-bit block (12-byte header plus 3 data words) and a
            // 12-byte zero final block.
            byte[] ldr = new byte[1536 + 24 + 12];
            BitConverter.GetBytes(4).CopyTo(ldr, 1536);            // 32-bit block, 3 words
            BitConverter.GetBytes(3).CopyTo(ldr, 1540);
            BitConverter.GetBytes(0x12345678).CopyTo(ldr, 1552);   // the debug-option marker
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, ldr);

            // The argument 3 replaces the marker word; the zero kernel bytes stay zero because a
            // reversed zero byte is still zero.
            Assert.True(ic.BootTargetIC(path, new ArrayList { 3 }));
            byte[] sent = board.BootBytes.ToArray();
            Assert.Equal(ldr.Length, sent.Length);
            Assert.Equal(0xC0, sent[1552]);                          // 3 (0x03) bit-reversed, in place of the marker
            // The other three bytes of the patched word are zero: 3 written little-endian is 03 00
            // 00 00.
            Assert.Equal(new byte[] { 0, 0, 0 }, sent.Skip(1553).Take(3));
        }

        [Fact]
        public void A_boot_image_with_a_long_run_of_high_bytes_boots_whole()
        {
            var (doc, ic) = Design();
            USBiBoard board = Connect(ic);
            // 0xFF reversed is still 0xFF, so the long run passes unchanged, while 1, 2 and 3 turn
            // into 0x80, 0x40 and 0xC0.
            byte[] ldr = Enumerable.Repeat((byte)0xFF, 6000).Concat(new byte[] { 1, 2, 3 }).ToArray();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, ldr);

            // With argument 0, the header after the kernel reads tag 0xFFFFFFFF, whose high bit
            // ends the block walk, so no word is patched.
            Assert.True(ic.BootTargetIC(path, new ArrayList { 0 }));
            Assert.Equal(ldr.Take(6000).Concat(new byte[] { 0x80, 0x40, 0xC0 }), board.BootBytes);   // bit-reversed
        }

        [Fact]
        public void Read_back_of_the_load_and_of_memory_arrives_through_DataReady()
        {
            var (doc, ic) = Design();
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");
            Assert.False(Compile(ic, alg));
            // The first IC form is kept so its controls can be driven below.
            var form = ic.GetICForms()[0];
            USBiBoard board = Connect(ic);
            // Downloads first so the board has loaded words to report for the load reading.
            ic.DownLoad();
            board.Memory[0x40] = 0x3F400000;   // 0.75
            form.Show();
            // Reaches the form's private controls by field name through reflection.
            Func<string, System.Windows.Forms.Control> control = n => (System.Windows.Forms.Control)typeof(global::SharcPubLib.Forms.SharcICForm)
                .GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);

            ((System.Windows.Forms.CheckBox)control("cbReadBack")).Checked = true;
            ((System.Windows.Forms.Button)control("btnMIPS")).PerformClick();
            // The load value must equal the board's loaded word count times 0.048, to three
            // decimal places.
            Assert.Equal(board.LoadedWords * 0.048, ic._mipsValue, 3);
            // Address 40 is typed as hex text, matching the 0x40 word set above.
            control("tbMemoryAddr").Text = "40";
            ((System.Windows.Forms.Button)control("btnMemory")).PerformClick();
            // The read value arrives after 8 leading bytes, most significant byte first.
            Assert.Equal(new byte[] { 0x3F, 0x40, 0, 0 }, ic._memValue.Cast<byte>().Skip(8).ToArray());
            form.Close();
        }

        [Fact]
        public void A_batch_read_back_of_memory_sends_its_request_words()
        {
            var (doc, ic) = Design();
            USBiBoard board = Connect(ic);
            // A read request addressed to the IC itself, named BF-Read, carrying a data word and
            // an address.
            var pack = new Package(ic, ic, "Memory") { FriendlyName = "BF-Read", data = 0x30000004, address = 0x40 };

            // Sent as a one-package batch through the batch Write overload.
            Assert.True(ic.Driver.Write(new[] { pack }));
            uint[] words = board.Frames.Last().words;
            // Words 4 to 6 of the last frame must be the read-back marker followed by the
            // request's data and address words, unchanged.
            Assert.Equal(new uint[] { USBiBoard.READBACK_VALUE, 0x30000004, 0x40 }, words.Skip(4).Take(3));
        }

        [Fact]
        public void Spi_frames_checksum_to_zero_both_ways_and_a_corrupt_reply_is_refused()
        {
            // An 8-byte package at address 0x40 framed with its checksum.
            var pack = new Package(null, null, 0, 8) { values = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, address = 0x40 };
            new SPIProtocolSh().rePacketize(pack, true, 0);
            uint sum = 0;
            // Words are read from byte 1 on, four bytes apart; uint addition wraps, so a checksum
            // word equal to the negated sum of the others brings the total to zero.
            for (int i = 1; i < pack.values.Length; i += 4) sum += USBiBoard.Word(pack.values, i);
            Assert.Equal(0u, sum);

            var usbi = new RALDAREN_SHARC_USBi();
            // A reply frame built by the board for two float values.
            uint[] reply = USBiBoard.Frame(new[] { 1.5f, -2f }, USBiBoard.REPLY_VALUES);
            Assert.True(usbi.CRCCheck(reply));
            // Flipping a single bit of a payload word must make the check fail.
            reply[2] ^= 0x10000;
            Assert.False(usbi.CRCCheck(reply));
        }

        [Fact]
        public void A_reply_whose_length_is_no_multiple_of_three_is_decoded_at_its_checksum_word()
        {
            // Sets the default board and keeps a reference, so its private reply can be preloaded.
            var board = USBiBoard.Default = new USBiBoard();
            var usbi = new RALDAREN_SHARC_USBi();
            uint[] reply = USBiBoard.Frame(new[] { 1.5f }, USBiBoard.REPLY_VALUES);   // begin, two payload words, end
            // & binds tighter than |, so this clears bits 8 to 15 of the first word and puts 5
            // there, the byte count of the reply.
            reply[0] = reply[0] & 0xFFFF00FF | 5 << 8;                               // 5 bytes: the second word carries two
            // Preloads the private pending reply, so the next read returns this frame.
            typeof(USBiBoard).GetField("pending", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(board, reply);

            // Decoding must still find the checksum word and accept the reply.
            Assert.True(usbi.ReadDecode(new Package(null, null, 0, 8)));
        }

        [Fact]
        public void SetAddress_rebases_static_packages_and_relocates_their_address_words()
        {
            var (doc, ic) = Design();
            var capture = new Capture();
            ic.Driver = capture;
            BaseSharcAlgorithm alg = (BaseSharcAlgorithm)Place(doc, ic, typeof(Relocated), "Reloc1");
            // Code at 0x1000, 0x200 words long, and tables at 0x2000.
            ic._codeAddress = 0x1000;
            ic._genCodeLen = 0x200;
            ic._tableAddress = 0x2000;
            // The algorithm's base address in the address map is 0x400; the extra entries below
            // are keyed by the same type plus a suffix.
            ic.AddressMapFill(alg.AlgorithmType, 0x400);
            ic.AddressMapFill(alg.AlgorithmType + "_imminstr", 4);
            ic.AddressMapFill(alg.AlgorithmType + "_immstateaddr", 0);
            // A static package of three words at offset 0x20 within the algorithm.
            var pack = new FixInt32ArrayPackage(alg, ic, "words", 32, 0, 3) { DoubleValues = new double[] { 7, 0x10, 0x8 }, isstatic = true, address = 0x20 };

            Assert.True(ic.Write(pack));
            // The address is rebased from 0x20 to 0x400 + 0x20 = 0x420.
            Assert.Equal(0x420u, pack.address);
            Assert.Equal(0x400, pack.algbaseaddress);
            // Word 0 (7) is unchanged; the expected 0x1214 equals 0x10 + 0x1000 + 0x200 + 4 and
            // 0x2408 equals 0x8 + 0x2000 + 0x400, each stored most significant byte first.
            Assert.Equal(new byte[] { 0, 0, 0, 7, 0, 0, 0x12, 0x14, 0, 0, 0x24, 0x08 }, pack.values);
        }

        [Fact]
        public void Context_menu_debug_levels_map_to_the_boot_debug_option()
        {
            var (doc, ic) = Design();
            ic.GetICForms();
            var view = new GoView();
            GoContextMenu menu = null;
            // The handler keeps the menu the view is about to show, so its items can be clicked.
            view.MenuShowing += (m, p) => menu = m;

            Assert.True(ic.OnContextClick(new GoInputEventArgs(), view));
            menu.MenuItems[1].MenuItems[4].PerformClick();   // Debug Option > Verbose
            // Opening the menu again rebuilds it, so the check mark must come from the IC's stored
            // setting.
            ic.OnContextClick(new GoInputEventArgs(), view);
            Assert.True(menu.MenuItems[1].MenuItems[4].Checked);
            Assert.False(menu.MenuItems[0].MenuItems[0].Enabled);   // no loader chosen: Boot Target > Standard off
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_debug_level_can_be_picked_before_the_settings_form_was_opened(bool sharc46x)
        {
            // No GetICForms call here, unlike the test above, so the menu must work before the IC
            // form exists.
            var (doc, ic) = Design(sharc46x);
            var view = new GoView();
            GoContextMenu menu = null;
            view.MenuShowing += (m, p) => menu = m;

            ic.OnContextClick(new GoInputEventArgs(), view);
            menu.MenuItems[1].MenuItems[4].PerformClick();   // Debug Option > Verbose
            ic.OnContextClick(new GoInputEventArgs(), view);
            Assert.True(menu.MenuItems[1].MenuItems[4].Checked);
        }

        [Fact]
        public void Input_cell_channel_boxes_drive_pins_and_the_ic_inputs()
        {
            var (doc, ic) = Design();
            // An input cell whose check boxes are built from the IC's input channels.
            var cell = new InputCell { Text = "In1" };
            doc.Add(cell);
            cell.AddAlgorithm(typeof(AudioInputAlgorithm), ic.Name);
            var pins = cell.AlgStack[0].Pins.Cast<BasePin>().ToArray();

            // One check box per input channel of the IC.
            Assert.Equal(((IDSPSharcIC)ic).MaxInputChannels, cell.controlarr.Count);
            Assert.True(pins[0].Active);
            Assert.True(((IDSPSharcIC)ic).InputsTicked()[0].used);
            ((WeldeLin.InputCtrl)cell.controlarr[0]).Checked = false;
            Assert.False(pins[0].Active);
            Assert.False(((IDSPSharcIC)ic).InputsTicked()[0].used);

            // stacking another algorithm runs the boxes again: the ticked channel keeps its input
            cell.AddAlgorithm(typeof(AudioInputAlgorithm), ic.Name);
            Assert.True(((WeldeLin.InputCtrl)cell.controlarr[1]).Checked);
            Assert.True(pins[1].Active);
            Assert.True(((IDSPSharcIC)ic).InputsTicked()[1].used);
            Assert.False(((IDSPSharcIC)ic).InputsTicked()[0].used);
        }

        [Fact]
        public void A_bitstream_input_block_calls_the_transfer_of_its_ticked_input_by_its_index()
        {
            var (doc, ic) = Design();
            var cell = new InputCell { Text = "In1" };
            doc.Add(cell);
            // Adding the algorithm ticks the first free input, which is input 0.
            BaseAlgorithm alg = cell.AddAlgorithm(typeof(BlkBSInAlg), ic.Name);
            Assert.True(((WeldeLin.InputCtrl)cell.controlarr[0]).Checked);

            // The generated code passes the ticked input's index to the transfer call.
            Assert.Contains("call TransferInBuffer(0);", ((BaseSharcAlgorithm)alg).Code.Cast<string>());
        }

        [Fact]
        public void Signal_input_cell_keeps_its_ticked_inputs_when_another_algorithm_is_stacked()
        {
            var (doc, ic) = Design();
            // A signal input cell whose boxes are BSIPCtrl controls.
            var cell = new GenIPCell { Text = "In1" };
            doc.Add(cell);
            cell.AddAlgorithm(typeof(StBSInput), ic.Name);
            var box = (global::SharcPubLib.Control.BSIPCtrl)cell.controlarr[0];
            Assert.True(box.Checked);
            Assert.True(((IDSPSharcIC)ic).InputsTicked()[0].used);

            // Stacking a second algorithm must leave box 0, pin 0 and input 0 as they were.
            cell.AddAlgorithm(typeof(StBSInput), ic.Name);
            Assert.True(box.Checked);
            Assert.True(((BasePin)cell.AlgStack[0].Pins[0]).Active);
            Assert.True(((IDSPSharcIC)ic).InputsTicked()[0].used);
        }

        [Fact]
        public void Profile_reports_cycles_growth_and_memory_per_module()
        {
            // Profiling is run on the 46x part.
            var (doc, ic) = Design(true);
            BaseSharcAlgorithm alg = (BaseSharcAlgorithm)Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");
            var view = new GoView();
            GoContextMenu menu = null;
            view.MenuShowing += (m, p) => menu = m;
            ic.OnContextClick(new GoInputEventArgs(), view);
            // The menu item below opens a modal dialog, and PerformClick does not return until it
            // closes; this timer ticks inside the dialog's message loop every 200 ms to fill it
            // in.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    // Types 1 into the first text box of each open modal form, then presses its
                    // accept button.
                    f.Controls.OfType<System.Windows.Forms.TextBox>().First().Text = "1";   // schematic profiling
                    f.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Single(m => m.Text == "Debug Via Serial").PerformClick();
            // Stops the timer once the dialog has closed, so it cannot answer later dialogs.
            timer.Stop();

            Assert.False(Compile(ic, alg));
            string folder = Path.GetDirectoryName(doc.FileName);
            // Profiling writes CSV files named from the IC and the document, next to the document.
            string memory = File.ReadAllText(Path.Combine(folder, "IC1_Demo_MemoryDetails.csv"));
            Assert.Contains("\"Signal Feedback\":1,1", memory);
            // The TOTAL row must report the algorithm's circular memory size.
            Assert.Contains("TOTAL," + alg.SizeCirc32Mem + ",", memory);
            Assert.Contains("\"CYCLES\":", File.ReadAllText(Path.Combine(folder, "IC1_Demo_ProfileCycles.csv")));
            Assert.Contains("\"GrowthTotal\":1", File.ReadAllText(Path.Combine(folder, "IC1_Demo_ProfileGrowth.csv")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_saved_ic_loads_back_with_its_settings_and_program(bool sharc46x)
        {
            var (doc, ic) = Design(sharc46x);
            BaseAlgorithm alg = Place(doc, ic, typeof(FeedBkAlgo), "Feedback1");
            Assert.False(Compile(ic, alg));
            // A distinctive code address set after the build shows that this field is saved, not
            // recomputed.
            ic._codeAddress = 0x12340;
            var stream = new MemoryStream();
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The whole IC, its program data included, goes through the binary formatter.
            formatter.Serialize(stream, ic);
            stream.Position = 0;

            var loaded = (BaseSharcIC)formatter.Deserialize(stream);
            Assert.Equal(0x12340, loaded._codeAddress);
            // The program image must come back byte for byte.
            Assert.Equal(ic.Programdata.values, loaded.Programdata.values);
            Assert.Equal(ic.GlobalBlockSize, loaded.GlobalBlockSize);
            Assert.Equal("IC1", loaded.Name);
        }
    }
}
