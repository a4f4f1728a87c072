using System.Collections;
using System.Collections.Generic;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class ParameterPaneTests
    {
        static ParamCtl Pane(params string[] formulas)
        {
            SigmaMessageBox.SuppressDialogs = true;
            var pane = new ParamCtl();
            pane.AddRunTimeParameter("Gain", -20, 20, 1, 6);
            var infos = new ArrayList();
            for (int i = 0; i < formulas.Length; i++)
                infos.Add(new ParamInfo("p" + i, 1, 1, 31, 0));
            pane.RefreshParameterList(infos);
            for (int i = 0; i < formulas.Length; i++)
                ((NewParameterGridItem)pane.Grid.Items[i]).Function = formulas[i];
            return pane;
        }

        /// <summary>Verified formulas evaluate at the run-time parameters' values, row by row.</summary>
        [Fact]
        public void Verified_formulas_evaluate_row_by_row()
        {
            ParamCtl pane = Pane("Gain*2", "pow(10, Gain/20)");

            Assert.True(pane.VerifyAllEquations());

            var values = new double[] { 6, 1, 1, 1, 1 };
            Assert.Equal(12.0, pane.Grid.Evaluate(values, 0));
            Assert.Equal(System.Math.Pow(10, 0.3), pane.Grid.Evaluate(values, 1), 9);
        }

        /// <summary>A formula that does not compile marks its own row, not its neighbour.</summary>
        [Fact]
        public void A_wrong_formula_marks_its_own_row()
        {
            ParamCtl pane = Pane("Gain", "Gain +", "1");

            Assert.False(pane.VerifyAllEquations());

            var status = new List<int>();
            foreach (NewParameterGridItem row in new ArrayList(pane.Grid.Items).GetRange(0, 3))
                status.Add(row.Status);
            Assert.Equal(new[] { 1, 2, 1 }, status);
        }

        /// <summary>
        /// An unclosed block in the last row, in code mode, is reported on the closing brace after
        /// every row's lines: it marks that row.
        /// </summary>
        [Fact]
        public void An_unclosed_block_in_the_last_row_marks_that_row()
        {
            SigmaMessageBox.SuppressDialogs = true;
            var grid = new NewParameterGrid();
            grid.SetVariables(new ArrayList { "Gain" }, new ArrayList());
            var first = new NewParameterGridItem(grid, "p0", "Gain", "1.31");
            var last = new NewParameterGridItem(grid, "p1", "0", "1.31");
            last.Code = "if (Gain > 0) {\nreturn 1;";
            last.CodeMode = true;
            grid.Add(first);
            grid.Add(last);

            Assert.False(grid.VerifyAll());

            Assert.Equal(new[] { 1, 2 }, new[] { first.Status, last.Status });
        }

        /// <summary>
        /// Checking one row after a code-mode row: an error marks the checked row, and once it
        /// compiles the code-mode row still evaluates from that compile.
        /// </summary>
        [Fact]
        public void A_single_row_check_after_a_code_mode_row_marks_that_row_and_keeps_the_code()
        {
            ParamCtl pane = Pane("0", "Gain +");
            var coded = (NewParameterGridItem)pane.Grid.Items[0];
            var checkedRow = (NewParameterGridItem)pane.Grid.Items[1];
            coded.Code = "double twice = Gain * 2;\nreturn twice + Gain;";
            coded.CodeMode = true;

            Assert.False(pane.Grid.VerifyGridItem(1));
            Assert.Equal(2, checkedRow.Status);
            Assert.False(checkedRow.Verified);

            checkedRow.Function = "Gain";
            Assert.True(pane.Grid.VerifyGridItem(1));
            Assert.Equal(18.0, pane.Grid.Evaluate(new double[] { 6, 1, 1, 1, 1 }, 0));
        }

        /// <summary>Tables of values added to the pane do not stop the other formulas from compiling.</summary>
        [Fact]
        public void Tables_of_values_verify_with_the_formulas()
        {
            ParamCtl pane = Pane("Gain");
            pane.AddTable("Curve", "float", new double[] { 1, 2 });
            pane.AddTable("Curve2", "float", new double[] { 3 });

            Assert.True(pane.VerifyAllEquations());
        }
    }
}
