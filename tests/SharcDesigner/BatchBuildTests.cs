/*
 * Writes a sample project with DesignerProject.Create, builds it in batch mode through
 * SharcDesignerMain, and reads the private buildInfo to check what the DLL builder is handed. The
 * second test first edits the .sgui text into a run-time buffer setup. It then runs the builder's
 * cell and algorithm formatting steps by reflection and inspects the generated CodeDOM method. The
 * designer changes the process's current folder, so each test restores the saved one in finally.
 */
using System;
using System.CodeDom;
using System.IO;
using Analog.BaseLib.IC;
using Analog.Logging;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class BatchBuildTests
    {
        /// <summary>
        /// The batch build SharcDesigner.exe project.sgui out.dll nodsp. The compile itself stops at the
        /// hidden compiler references; everything it is handed is checked here.
        /// </summary>
        [Fact]
        public void Batch_build_hands_the_builder_module_code_parameters_and_panel()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var main = new SharcDesignerMain(Path.Combine(dir, "Gain.sgui"), Path.Combine(dir, "GainCell.dll"), false);
                var info = DesignerProject.Field<DLLBuilderInfo>(main, "buildInfo");

                Assert.Equal("GainCell", info.cellName);
                Assert.Equal("GainPanel", info.ctrlName);
                Assert.Equal(4, info.aCode.Count);
                Assert.Equal(new object[] { "Left", "Out" }, info.aPinLabel.ToArray());
                Assert.Equal(6.0, info.rtParameters["Gain"]);
                Assert.Equal(new[] { "gain" }, info.rtParamDependencies["Gain"]);
                var gain = Assert.IsType<FixInt32Package>(Assert.Single(info.aParamPacks));
                // pow(10, Gain/20) with Gain = 6 gives about 1.99526, compared to nine decimal
                // places; the fraction width 31 comes from the 1.31 format.
                Assert.Equal(Math.Pow(10, 6.0 / 20), gain.DoubleValue, 9);
                Assert.Equal(31, gain.FixInt.Size.Fraction);
                // The MemSize formula 2*%B arrives as the string "2".
                Assert.Equal("2", info.stateMem);
                // Symbols are held as quoted fragments with a trailing comma and space, in SSG
                // order: _gain, then _master.
                Assert.Equal(new object[] { "\"_gain\", ", "\"_master\", " }, info.aExtSymbols.ToArray());
                var assigned = info.algControlEvents.Find(e => e._rtControlName == "Gain");
                Assert.Equal("numericUpDown1", assigned._controlName);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        /// <summary>
        /// A run-time buffer that a memory size uses, assigned to the NumericUpDown: the generated
        /// buffer length method takes its length from that control, as the value property of a
        /// run-time parameter does.
        /// </summary>
        [Fact]
        public void A_run_time_buffer_takes_its_length_from_its_control()
        {
            SigmaMessageBox.SuppressDialogs = true;
            string dir = DesignerProject.Create();
            string sgui = Path.Combine(dir, "Gain.sgui");
            // String.Replace changes nothing if its text is not found verbatim. Here it renames
            // the control's assignment to Len and adds SIZE_Len to the stateMem formula next to a
            // new run-time buffer of size 4.
            File.WriteAllText(sgui, File.ReadAllText(sgui)
                .Replace("<RealTimeName>Gain</RealTimeName>", "<RealTimeName>Len</RealTimeName>")
                .Replace("<MemSize Name=\"stateMem\" Function=\"2*%B\" />",
                    "<RunTimeBuffer Name=\"Len\" Size=\"4\" />\n    <MemSize Name=\"stateMem\" Function=\"2*%B+SIZE_Len\" />"));
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                var main = new SharcDesignerMain(sgui, Path.Combine(dir, "GainCell.dll"), false);
                var info = DesignerProject.Field<DLLBuilderInfo>(main, "buildInfo");
                // Because stateMem's formula now names SIZE_Len, Len lists stateMem as the size
                // that depends on it.
                Assert.Equal(new[] { "stateMem" }, info.rtSizeBufferDependencies["Len"]);

                var builder = new DLLBuilder(info, "GainCell", dir);
                DesignerProject.Call(builder, "FormatTheCell");
                DesignerProject.Call(builder, "FormatTheAlgorithm");
                var algorithm = DesignerProject.Field<CodeTypeDeclaration>(builder, "ctdAlgs");
                // The loop keeps the last member named Get_RTBuffLength_Len; with none, length
                // stays null and reading its Statements throws NullReferenceException.
                CodeMemberMethod length = null;
                foreach (CodeTypeMember member in algorithm.Members)
                    if (member.Name == "Get_RTBuffLength_Len")
                        length = (CodeMemberMethod)member;
                var body = Assert.IsType<CodeSnippetStatement>(Assert.Single(length.Statements)).Value;
                // The whole generated statement is compared verbatim, leading space included.
                Assert.Equal(" iGrowableCtrlParamBufSizesAfterCreate[bufferInterval]= System.Windows.Forms.NumericUpDown.numericUpDown1.ValueGainPanel;", body);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
