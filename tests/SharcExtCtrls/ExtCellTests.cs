/*
 * Tests of the Biquad and BiquadCascade panels as a user would use them: ticking boxes, setting
 * numbers and editing tables with the table editor. Host puts a SharcDSP in a document with the
 * host itself as its driver, so every package the algorithms write ends up in its Written list,
 * which it empties once setup is done. AssertWord checks that a package is one fixed-point word
 * and checks its sender, address and value. The addresses checked show how each algorithm lays out
 * its parameters, and the repeat tests show how one panel index is shared out across several
 * algorithms and their repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.IC;
using Analog.Logging;
using SharcExtCtrls;
using SharcPubLib;
using WeldeLin;
using WeldeLin.Compressor;
using Xunit;

namespace SharcTests.SharcExtCtrls
{
    // The Biquad and BiquadCascade cells on a SHARC IC, their panels shown in a window and
    // driven as a user would; the IC's driver keeps every package their algorithms write.
    public class ExtCellTests
    {
        /// <summary>The host: a document with a SharcDSP, one cell with the given algorithms, its panels in a window.</summary>
        sealed class Host : HWDriver, IDisposable
        {
            public readonly List<Package> Written = new List<Package>();
            public readonly BaseCell Cell;
            readonly Form window = new Form();

            public Host(Type cellType, params Type[] algTypes)
            {
                SigmaMessageBox.SuppressDialogs = true;
                Document doc = new Document(Path.Combine(Path.GetTempPath(), "ext.dsp"));
                // The true argument lets Activator use a parameterless constructor of SharcDSP
                // even if it is not public.
                BaseIC ic = (BaseIC)Activator.CreateInstance(typeof(SharcDSP), true);
                ic.Name = "IC1";
                ic._doc = doc;
                // With the host as the IC's driver, every package written to the IC reaches Write
                // below.
                ic.Driver = this;
                doc.Add(ic);
                Cell = (BaseCell)Activator.CreateInstance(cellType);
                Cell.Text = cellType.Name + "1";
                doc.Add(Cell);
                foreach (Type t in algTypes)
                    Cell.AddAlgorithm(t, ic.Name);
                window.Controls.Add(Cell.AlgorithmPanelControl);
                window.Show();
                // Writes made while the algorithms are added and the panels are shown are dropped,
                // so the tests see only what their own actions write.
                Written.Clear();
            }

            /// <summary>
            /// controlarr holds the cell's panels in order, counted through every repeat of every
            /// algorithm.
            /// </summary>
            public T Panel<T>(int index) => (T)Cell.controlarr[index];

            public override bool Write(Package pack)
            {
                Written.Add(pack);
                return true;
            }

            /// <summary>
            /// Read returns null, because these tests only check what is written.
            /// </summary>
            public override PackageReturn Read(Package pack) => null;

            public void Dispose() => window.Dispose();
        }

        /// <summary>A filter algorithm with two repeats, each with its own panel.</summary>
        [Repeater(2, 2, RepeaterAttribute.RepeaterControl.FullControl, RepeaterAttribute.RepeaterCode.Rerun, RepeaterAttribute.PinGrowth.None, RepeaterAttribute.PinGrowth.None)]
        class TwoBiquads : BiquadAlg { }

        [Repeater(2, 2, RepeaterAttribute.RepeaterControl.FullControl, RepeaterAttribute.RepeaterCode.Rerun, RepeaterAttribute.PinGrowth.None, RepeaterAttribute.PinGrowth.None)]
        class TwoCascades : BiquadCascadeAlg { }

        /// <summary>Opens the table's editor with its button, types the values and saves with the button.</summary>
        static void EditTable(MyTableCtrl table, params double[] values)
        {
            // Single() makes the test fail unless the table control has exactly one button; the
            // same button both opens the editor and saves it.
            Button button = table.Controls.OfType<Button>().Single();
            button.PerformClick();
            // Exactly one TableEditorRMS must be open; the values are typed into the first column,
            // one row each.
            DataGridView grid = Application.OpenForms.OfType<TableEditorRMS>().Single().Controls.OfType<DataGridView>().Single();
            for (int i = 0; i < values.Length; i++)
                grid.Rows[i].Cells[0].Value = values[i];
            button.PerformClick();
        }

        static void AssertWord(Package pack, object sender, uint address, double value)
        {
            FixInt32Package word = Assert.IsType<FixInt32Package>(pack);
            Assert.Same(sender, word.sender);
            // The tuple compares the address and the value together, so a failure reports both.
            Assert.Equal((address, value), (word.address, word.DoubleValue));
        }

        [Fact]
        public void Biquad_panel_writes_enable_and_coefficients()
        {
            using (Host host = new Host(typeof(Biquad), typeof(BiquadAlg)))
            {
                var panel = host.Panel<CustomDesignerControl_302355086>(0);
                panel.Enable.Checked = true;
                // Ticking Enable writes one word, 1 at address 0, sent by the cell's first
                // algorithm.
                AssertWord(host.Written.Single(), host.Cell.AlgStack[0], 0, 1);

                host.Written.Clear();
                EditTable(panel.myTableCtrl1, 0.5, -0.25, 1.5, 0.125, -0.75);
                Assert.NotEmpty(host.Written);
                foreach (Package p in host.Written)
                {
                    FloatArrayPackage coeffs = Assert.IsType<FloatArrayPackage>(p);
                    Assert.Equal(1u, coeffs.address);
                    // Each package written for the table carries all five values at address 1,
                    // following the enable word at 0.
                    Assert.Equal(new[] { 0.5, -0.25, 1.5, 0.125, -0.75 }, coeffs.DoubleValues);
                }
            }
        }

        [Fact]
        public void BiquadCascade_panel_writes_stages_enable_and_table()
        {
            using (Host host = new Host(typeof(BiquadCascade), typeof(BiquadCascadeAlg)))
            {
                var panel = host.Panel<CustomDesignerControl_397384337>(0);
                BaseAlgorithm alg = host.Cell.AlgStack[0];
                panel.myNumericUpDown1.Value = 5;
                panel.checkBox1.Checked = true;
                Assert.Equal(2, host.Written.Count);
                AssertWord(host.Written[0], alg, 1, 5);
                // Words are written in the order the controls are set: 5 stages at address 1, then
                // enable at address 0.
                AssertWord(host.Written[1], alg, 0, 1);

                host.Written.Clear();
                // Forty values, 0, 0.125, …, 4.875; the last package written holds all of them at
                // address 2.
                double[] table = Enumerable.Range(0, 40).Select(i => i / 8.0).ToArray();
                EditTable(panel.myTableCtrl1, table);
                FloatArrayPackage coeffs = Assert.IsType<FloatArrayPackage>(host.Written.Last());
                Assert.Equal(2u, coeffs.address);
                Assert.Equal(table, coeffs.DoubleValues);
            }
        }

        // The panels of a cell count through its algorithms' repeats: with two repeats on the
        // first algorithm, panel 1 is its second repeat and panel 2 the next algorithm's first.
        [Fact]
        public void Panel_index_picks_algorithm_and_repeat()
        {
            using (Host host = new Host(typeof(Biquad), typeof(TwoBiquads), typeof(BiquadAlg)))
            {
                host.Panel<CustomDesignerControl_302355086>(1).Enable.Checked = true;
                host.Panel<CustomDesignerControl_302355086>(2).Enable.Checked = true;
                // Each Biquad repeat takes 6 words, the enable at 0 and five coefficients from 1,
                // so the second repeat's enable is at 6; panel 2 belongs to the next algorithm,
                // whose enable is at 0.
                AssertWord(host.Written[0], host.Cell.AlgStack[0], 6, 1);
                AssertWord(host.Written[1], host.Cell.AlgStack[1], 0, 1);
            }
            using (Host host = new Host(typeof(BiquadCascade), typeof(TwoCascades), typeof(BiquadCascadeAlg)))
            {
                host.Panel<CustomDesignerControl_397384337>(1).checkBox1.Checked = true;
                host.Panel<CustomDesignerControl_397384337>(2).checkBox1.Checked = true;
                // Each cascade repeat takes 42 words (enable, stages and a 40-value table from 2),
                // so the second repeat's enable is at 42.
                AssertWord(host.Written[0], host.Cell.AlgStack[0], 42, 1);
                AssertWord(host.Written[1], host.Cell.AlgStack[1], 0, 1);
            }
        }
    }
}
