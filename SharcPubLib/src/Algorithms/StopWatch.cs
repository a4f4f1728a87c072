/*
 * Three block-processing algorithm blocks each return, through their Code property, the C source
 * of one function that walks Size input-pulse samples and tracks pulse edges with a one-word state
 * flag. The function copies the cycle and precision counters from its two pointer arguments into
 * locals, updates them per sample and writes them back at the end, so a pulse can span several
 * calls. A rising edge sets state word 0 to 1 and restarts the counters; a low sample clears it
 * and, when a guard holds on the sample right after a high run, writes the packed count, cycles
 * times 0x10000 plus precision, to the output. The external-reset variant takes a second input
 * array that zeroes the output, and it forces the data type of one pin it creates.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using Microsoft.VisualBasic;

using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using static SharcPubLib.Notebook;

namespace SharcPubLib
{
    /// <summary>
    /// Names in the C code of the stop watch and timer blocks: identifiers made from the blocks'
    /// names, and the C types of the counters, the input pulse and the state word.
    /// </summary>
    public static class Notebook
    {
        public const string ClockCyclesULongPrecisionSname = "unsigned long";
        public const string ClockPrecisionULongPrecisionSname = "unsigned long";
        public const string InputPulsePrecisionType = "float";
        public const string ReadStatePrecisionType = "int";

        /// <summary>A C identifier from a name: characters other than letters, digits and _ become _.</summary>
        public static string Functionalize(string name)
        {
            char[] c = (name ?? "").ToCharArray();
            for (int i = 0; i < c.Length; i++)
                if (!char.IsLetterOrDigit(c[i]) || c[i] > 127)
                    c[i] = '_';
            string id = new string(c);
            return id.Length > 0 && char.IsDigit(id[0]) ? "_" + id : id;
        }
    }

    /// <summary>
    /// Stopwatch that restarts from the configured precision on each rising edge and, when the
    /// block's reset setting is 1, also zeroes the output at that edge.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Stop Watch (Reset) -(Block processing)")]
    public class StopWatchIntResetAlgBlk : StopWatchIntResetAlg, IBlockAlg
    {
        /// <summary>
        /// One 32-bit state word is enough because the generated code only uses index 0, as the
        /// flag that says whether the last sample seen was high.
        /// </summary>
        public override long SizeState32Mem
        {
            get { return 1; }
        }

        public StopWatchIntResetAlgBlk()
            : base()
        {
        }

        //
        // Required for deserialization
        //
        public StopWatchIntResetAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Each list entry becomes one line of C, and all identifiers are built from
        /// Notebook.Functionalize of ModuleText or Text, so two instances of the block get distinct
        /// function and symbol names.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList list =
                             new ArrayList();
                // The counters come in by pointer rather than from state memory, so whoever calls
                // the function owns their storage and keeps them alive between blocks.
                list.Add("extern \"C\" void " + Notebook.Functionalize(ModuleText) + @"(" + ClockCyclesULongPrecisionSname + " * clock_cycles, " + ClockPrecisionULongPrecisionSname + " * clock_precision, " + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse_, int Size)");
                list.Add(@"{");
                list.Add(@"        int i;");
                // StateMemory32Data returns this block's state area; word 0 is 1 while the pulse
                // is high and 0 otherwise, and it survives between calls so an edge split across
                // two blocks is still detected.
                list.Add(@"        unsigned " + ReadStatePrecisionType + @" * " + Notebook.Functionalize(ModuleText) + @"_state_pointer = StateMemory32Data([ThreadNum]);");
                // Working on locals and storing them once after the loop means the pointed-to
                // counters change only at the end of the call.
                list.Add(@"        " + ClockCyclesULongPrecisionSname + @" tmp_cycles = *clock_cycles; // Save in block cycle counter in state memory");
                list.Add(@"        " + ClockPrecisionULongPrecisionSname + @" tmp_precision  = *clock_precision;");
                list.Add(@"        for (i=0;i<Size;i++)");
                list.Add(@"        {");
                list.Add(@"                " + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse = " + Notebook.Functionalize(ModuleText) + @"_input_pulse_[i];");
                list.Add(@"                if (" + Notebook.Functionalize(ModuleText) + @"_input_pulse == false)");
                list.Add(@"                {");
                list.Add(@"                         // Calculate FIts");
                // Output is written only on the first low sample after a high run, because the
                // flag is cleared just below on every low sample.
                list.Add(@"                         if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 1) // The stop watch was enabled...");
                list.Add(@"                         {");
                // tmp_precision is only ever set from the precision setting, so this check fails
                // only when the value restored from clock_precision was never set by a rising
                // edge.
                list.Add(@"                              if ((tmp_precision == " + Notebook.Functionalize(Text) + @"_precision) && (tmp_cycles > 0))");
                list.Add(@"                              {");
                // Example: high on samples 1 to 4, low on 5; tmp_cycles is 0 after sample 1 and 3
                // after sample 4, so the output becomes 2 * 0x10000 + precision.
                list.Add(@"                                 *" + Notebook.Functionalize(ModuleText) + @"_ = (tmp_cycles - 1) * 0x10000 + tmp_precision;");
                list.Add(@"                              }");
                list.Add(@"                         }");
                list.Add(@"                         " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 0;");
                list.Add(@"                }");

                
                list.Add(@"                else");
                list.Add(@"                {");
                // The increment runs before the edge test, so on the rising-edge sample it is
                // undone when tmp_cycles is set to 0 just below.
                list.Add(@"                        tmp_cycles++;");
                list.Add(@"                        if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 0) // Just now got the rising edge of the clock");
                list.Add(@"                        {");
                list.Add(@"                                " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 1;");
                list.Add(@"                                tmp_cycles = 0;");
                list.Add(@"                                tmp_precision = " + Notebook.Functionalize(Text) + @"_precision;");
                // With reset at 1 the output reads 0 from the rising edge until the next falling
                // edge writes a new count; otherwise the previous count is held during the pulse.
                list.Add(@"                                if (" + Notebook.Functionalize(Text) + @"_reset == 1)");
                list.Add(@"                                {");
                list.Add(@"                                       *" + Notebook.Functionalize(ModuleText) + @"_ = 0;");
                list.Add(@"                                }");
                list.Add(@"                        }");
                list.Add(@"                        else // Already got the rising edge and going up");
                list.Add(@"                        {");
                list.Add(@"                                // Do nothing");
                list.Add(@"                        }");
                list.Add(@"                }");
                list.Add(@"        }");
                list.Add(@"");
                // Storing the counters back lets a pulse that is still high at the end of this
                // block keep counting in the next call.
                list.Add(@"        *clock_cycles    = tmp_cycles;    // Load the updated block cycle value");
                list.Add(@"        *clock_precision = tmp_precision; // Load the updated block cycle value");
                list.Add(@"");
                list.Add(@"}");
                return list;
            }
        }
    }

    /// <summary>
    /// Timer that measures pulse length in whole cycles plus a 16-bit fraction, adding the sample
    /// period on every high sample.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Timer (Block)")]
    public class TimerAlgoBlk : TimerAlgo, IBlockAlg
    {
        /// <summary>
        /// As in the stopwatch, only state word 0 is used, as the high/low flag.
        /// </summary>
        public override long SizeState32Mem
        {
            get { return 1; }
        }

        public TimerAlgoBlk()
            : base()
        {
        }

        //
        // Required for deserialization
        //
        public TimerAlgoBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList list =
                    new ArrayList();
                list.Add("extern \"C\" void " + Notebook.Functionalize(ModuleText) + @"(" + ClockCyclesULongPrecisionSname + " * clock_cycles, " + ClockPrecisionULongPrecisionSname + " * clock_precision, " + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse_, int Size)");
                list.Add(@"{");
                list.Add(@"        int i;");
                list.Add(@"        unsigned " + ReadStatePrecisionType + @" * " + Notebook.Functionalize(ModuleText) + @"_state_pointer = StateMemory32Data([ThreadNum]);");
                list.Add(@"        " + ClockCyclesULongPrecisionSname + @" tmp_cycles = *clock_cycles; // Save in block cycle counter in state memory");
                list.Add(@"        " + ClockPrecisionULongPrecisionSname + @" tmp_precision  = *clock_precision;");
                list.Add(@"        for (i=0;i<Size;i++)");
                list.Add(@"        {");
                list.Add(@"                " + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse = " + Notebook.Functionalize(ModuleText) + @"_input_pulse_[i];");
                // A low sample ends a measurement only if the flag shows the previous sample was
                // high; repeated low samples just keep the flag at 0.
                list.Add(@"                if (" + Notebook.Functionalize(ModuleText) + @"_input_pulse == false)");
                list.Add(@"                {");
                list.Add(@"                         // Calculate Time per Index");
                list.Add(@"                         if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 1) // The stop watch was enabled...");
                list.Add(@"                         {");
                // The multiply uses a double constant, so the comparison with the period is done
                // in floating point; a run whose cycle part reaches the period leaves the output
                // unchanged.
                list.Add(@"                                 if ((tmp_cycles > 0) && ((tmp_cycles * 0x10000.0) < " + Notebook.Functionalize(ModuleText) + @"_period))");
                list.Add(@"                                 {");
                // Unlike the stopwatches, the cycle count is not reduced by one and the fraction
                // is the accumulated remainder, not the precision setting.
                list.Add(@"                                        *" + Notebook.Functionalize(ModuleText) + @"_ = tmp_cycles * 0x10000.0 + tmp_precision;");
                list.Add(@"                                 }");
                list.Add(@"                         }");
                list.Add(@"                         " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 0;");
                list.Add(@"                }");
                list.Add(@"                else");
                list.Add(@"                {");
                // Zeroing both counters on the rising edge means a measurement never starts from
                // whatever the counters held before.
                list.Add(@"                         if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 0) // The stop watch was disabled...");
                list.Add(@"                         {");
                list.Add(@"                                 // Start Counting");
                list.Add(@"                                 // Have to do because the first time it may have random values in state memory");
                list.Add(@"                                 " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 1;");
                list.Add(@"                                 tmp_cycles = 0;");
                list.Add(@"                                 tmp_precision  = 0;");
                list.Add(@"                         }");
                // Each high sample adds sample_period to the count, whole cycles only by the
                // carry. Example with sample_period 40000: first high sample gives cycles 0,
                // precision 40000; the second gives precision 80000, which carries to cycles 1,
                // precision 14464.
                list.Add(@"                         tmp_precision += " + Notebook.Functionalize(ModuleText) + @"_sample_period;");
                // Only one carry is taken per sample, so the remainder stays below 65536 only
                // while sample_period is below 65536.
                list.Add(@"                         if (tmp_precision >= 65536)");
                list.Add(@"                         {");
                list.Add(@"                                tmp_cycles++;");
                list.Add(@"                                tmp_precision = tmp_precision - 65536;");
                list.Add(@"                         }");
                list.Add(@"                }");
                list.Add(@"        }");
                list.Add(@"");
                // Written back so a pulse that spans blocks continues accumulating from where this
                // call stopped.
                list.Add(@"        *clock_cycles    = tmp_cycles;    // Load the updated block cycle and precision values");
                list.Add(@"        *clock_precision = tmp_precision;");
                list.Add(@"}");
                return list;
            }
        }
    }
    /// <summary>
    /// Stopwatch with an extra reset input that zeroes the output on any sample where that input is
    /// true.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Stop Watch Ext Reset (Block)")]
    public class StopWatchExtResetAlgBlk : StopWatchExtResetAlg, IBlockAlg
    {
        public override long SizeState32Mem
        {
            get { return 1; }
        }

        public StopWatchExtResetAlgBlk()
            : base()
        {
        }

        //
        // Required for deserialization
        //
        public StopWatchExtResetAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// When PinCount is 2 at the time of the call, the requested data type is replaced by
        /// ulong_precision; direction and signal are passed to the base unchanged.
        /// </summary>
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 2)  //if no external reset pin
            {
                data = BasePin.PinData.ulong_precision;
            }
            return (base.MakePin(dir, signal, data));
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList list =
                    new ArrayList();
                // The extra reset_pulse_ argument is read at the same index i as the input pulse,
                // so both arrays must hold at least Size samples.
                list.Add("extern \"C\" void " + Notebook.Functionalize(ModuleText) + @"(" + ClockCyclesULongPrecisionSname + " * clock_cycles, " + ClockPrecisionULongPrecisionSname + " * clock_precision," + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse_, " + InputPulsePrecisionType + " * " + Notebook.Functionalize(ModuleText) + @"_reset_pulse_, int Size)");
                list.Add(@"{");
                list.Add(@"        int i;");
                list.Add(@"        unsigned " + ReadStatePrecisionType + @" * " + Notebook.Functionalize(ModuleText) + @"_state_pointer = StateMemory32Data([ThreadNum]);");
                list.Add(@"        " + ClockCyclesULongPrecisionSname + @" tmp_cycles = *clock_cycles; // Save in block cycle counter in state memory");
                list.Add(@"        " + ClockPrecisionULongPrecisionSname + @" tmp_precision  = *clock_precision;");
                list.Add(@"        for (i=0;i<Size;i++)");
                list.Add(@"        {");
                list.Add(@"                " + InputPulsePrecisionType + " " + Notebook.Functionalize(ModuleText) + @"_input_pulse = " + Notebook.Functionalize(ModuleText) + @"_input_pulse_[i];");
                list.Add(@"                if (" + Notebook.Functionalize(ModuleText) + @"_input_pulse == false)");
                list.Add(@"                {");
                list.Add(@"                        // Calculate FIts");
                list.Add(@"                        if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 1) // The stop watch was enabled...");
                list.Add(@"                        {");
                list.Add(@"                                if ((tmp_precision == " + Notebook.Functionalize(Text) + @"_precision) && (tmp_cycles > 0))");
                list.Add(@"                                {");
                // The packed value uses tmp_cycles as it stands, with no minus-one adjustment.
                list.Add(@"                                        *" + Notebook.Functionalize(ModuleText) + @"_ = tmp_cycles * 0x10000 + tmp_precision;");
                list.Add(@"                                }");
                list.Add(@"                        }");
                list.Add(@"                        " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 0;");
                list.Add(@"                }");
                list.Add(@"                else");
                list.Add(@"                {");
                // The increment runs before the edge test, so on the rising-edge sample it is
                // undone when tmp_cycles is set to 0 just below; tmp_precision is set only there.
                list.Add(@"                        tmp_cycles++;");
                list.Add(@"                        if (" + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] == 0) // Just now got the rising edge of the clock");
                list.Add(@"                        {");
                list.Add(@"                                " + Notebook.Functionalize(ModuleText) + @"_state_pointer[0] = 1;");
                list.Add(@"                                tmp_cycles = 0;");
                list.Add(@"                                tmp_precision = " + Notebook.Functionalize(Text) + @"_precision;");
                // The internal reset setting still applies on the rising edge, independent of the
                // external reset input.
                list.Add(@"                                if (" + Notebook.Functionalize(Text) + @"_reset == 1)");
                list.Add(@"                                {");
                list.Add(@"                                        *" + Notebook.Functionalize(ModuleText) + @"_ = 0;");
                list.Add(@"                                }");
                list.Add(@"                         }");
                list.Add(@"                        else // Already got the rising edge and going up");
                list.Add(@"                        {");
                list.Add(@"				// Do nothing");
                list.Add(@"                        }");
                list.Add(@"                }");
                // The external reset is tested after the edge handling, so when a falling edge and
                // a reset fall on the same sample the freshly written count is overwritten with 0.
                list.Add(@" if (" + Notebook.Functionalize(ModuleText) + @"_reset_pulse_[i] == true) {  //if reset is pulsed,reset clock.");
                list.Add(@" *" + Notebook.Functionalize(ModuleText) + @"_ = 0;");
                list.Add(@" }");
                list.Add(@"        }");
                list.Add(@"");
                // Both counters are stored back even when the reset fired, because the reset
                // clears only the output and not the counters.
                list.Add(@"        *clock_cycles    = tmp_cycles;    // Load the updated block cycle value");
                list.Add(@"        *clock_precision = tmp_precision; // Load the updated block cycle value");
                list.Add(@"");
                list.Add(@"}");
                return list;
            }
        }
    }
}
