extern alias vdsp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Analog.BaseLib.IC;
using GenericLib;
using SharcPubLib;
using vdsp::SharcDesignerVDSP;
using Xunit;

namespace SharcTests.SharcDesignerVDSP
{
    [Collection("VDSP designer")]
    public class VdspRunTimeTests
    {
        /// <summary>
        /// The project of VdspFiles (run-time parameter vol in the gain formula) with a run-time
        /// buffer buf of 4 words and a designer slider on the panel assigned to vol.
        /// </summary>
        internal static string MakeRunTimeProject(string dir, string cellName)
        {
            VdspFiles.MakeLibraries(dir);
            string stu = VdspFiles.MakeProject(dir, cellName);
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(stu);
            XmlNode data = doc.SelectSingleNode("//ParameterData");
            data.InnerXml = data.InnerXml.Replace("<Row name=\"gain\"", "<Buffer name=\"buf\" value=\"4\" />\n    <Row name=\"gain\"");
            XmlNode panel = doc.SelectSingleNode("//Configuration/Object");
            panel.InnerXml += "<Object type=\"SharcDesignerVDSP.MyHSlider, SharcDesignerVDSP\" name=\"myHSlider1\"><Property name=\"Maximum\">10</Property></Object>";
            doc.SelectSingleNode("//AssignmentList").InnerXml = @"
    <Count>1</Count>
    <myHSlider1>
      <Count>1</Count>
      <AlgControlEventData>
        <ParameterName>myHSlider1</ParameterName>
        <ControlType>SharcDesignerVDSP.MyHSlider</ControlType>
        <EventName>All</EventName>
        <PropertyName>All</PropertyName>
        <RtControl>vol</RtControl>
        <UIData>myHSlider1AllUpdate</UIData>
      </AlgControlEventData>
    </myHSlider1>
  ";
            doc.Save(stu);
            return stu;
        }

        [Fact]
        public void A_cell_with_run_time_parameters_a_buffer_and_an_assigned_slider_builds_and_works()
        {
            Assert.Equal("all", Environment.GetEnvironmentVariable("MONO_IOMAP"));
            string dir = Path.Combine(Path.GetTempPath(), "vdsp" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string dll = Path.Combine(dir, "RtGain.dll");

            // The batch build, from the program's start (its compiler takes the .cs files under
            // the program's folder, so it does not run inside the test runner).
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(SharcDesignerMain).Assembly.CodeBase).LocalPath
                + "\" \"" + MakeRunTimeProject(dir, "RtGain") + "\" \"" + dll + "\" false") { UseShellExecute = false };
            using (Process batch = Process.Start(start))
                Assert.True(batch.WaitForExit(120000));
            Assembly lib = Assembly.LoadFrom(dll);

            // The panel comes back from the embedded .ctrl, with the designer's slider.
            DesignSurface surface = new DesignSurface();
            surface.BeginLoad(new vdsp::SharcDesigner.BasicHostLoader(new StreamReader(lib.GetManifestResourceStream("UserControl1.ctrl")).ReadToEnd()));
            Assert.IsType<MyHSlider>(surface.ComponentContainer.Components["myHSlider1"]);

            // The host makes the cell's panel, hands its proxy the algorithm and calls the handler
            // of the run-time control; the slider's changes go to the host's UI data and to vol.
            DLL cell = (DLL)Activator.CreateInstance(lib.GetType("Instantiators.RtGain"));
            List<string> changes = new List<string>();
            cell.ValueChanged += changes.Add;
            cell.FixedControls = cell.iCellFixedConfigure(new FixedArgument());
            ((MyHSlider)((Control)cell.FixedControls).Controls[0]).Value = 3;
            BaseSharcAlgorithm alg = (BaseSharcAlgorithm)Activator.CreateInstance(lib.GetType("Instantiators.RtGainAlg"));
            object proxy = cell.GetType().GetField("m_proxy").GetValue(cell);
            ((IList)proxy.GetType().GetField("Algorithms").GetValue(proxy)).Add(alg);
            cell.iCellGetRequestedCCVersion(null);
            cell.GetType().GetMethod("ControlValueChanged_vol").Invoke(cell, new object[] { null });

            Assert.Equal(new[] { "myHSlider1AllUpdate", "vol", "vol" }, changes);
            // The handler leaves the parameter at 0 and a new one-word buffer, and updates the algorithm.
            Assert.Equal(0.0, alg.GetType().GetField("vol").GetValue(alg));
            Assert.Equal(1.0, alg.GetType().GetField("buf").GetValue(alg));
        }

        /// <summary>Under a locale that writes decimals with a comma, the run-time parameter's value (0.5) still goes into the cell's code as a C# number.</summary>
        [Fact]
        public void The_batch_build_under_a_decimal_comma_locale_writes_the_library()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vdsp" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string dll = Path.Combine(dir, "RtComma.dll");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(SharcDesignerMain).Assembly.CodeBase).LocalPath
                + "\" \"" + MakeRunTimeProject(dir, "RtComma") + "\" \"" + dll + "\" false") { UseShellExecute = false };
            start.EnvironmentVariables["LANG"] = start.EnvironmentVariables["LC_ALL"] = "de_DE.UTF-8";
            using (Process batch = Process.Start(start))
            {
                // A failed compile leaves the program at its error message.
                bool done = batch.WaitForExit(120000);
                if (!done)
                    batch.Kill();
                Assert.True(done);
            }
            Assert.True(File.Exists(dll));
        }

        class Capture : Analog.BaseLib.Channel.HWDriver
        {
            public readonly List<Package> Written = new List<Package>();
            public override bool Write(Package pack) { Written.Add(pack); return true; }
            public override PackageReturn Read(Package pack) => null;
        }

        [Fact]
        public void The_slider_assigned_to_a_variable_rewrites_the_parameters_its_formula_gives()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vdsp" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string stu = MakeRunTimeProject(dir, "RtMix"), dll = Path.Combine(dir, "RtMix.dll");
            File.WriteAllText(stu, File.ReadAllText(stu).Replace("<Variable name=\"vol\" value=\"0.5\" />", "<Variable name=\"vol\" value=\"0.5\" /><Variable name=\"trim\" value=\"2\" />")
                .Replace("function=\"vol*2\"", "function=\"pow(2,-3)\"").Replace("function=\"0.25\"", "function=\"vol*2 + trim/4 + sizeof(buf)/8\"").Replace("function=\"16\"", "function=\"sizeof(buf)*4\""));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(SharcDesignerMain).Assembly.CodeBase).LocalPath
                + "\" \"" + stu + "\" \"" + dll + "\" false") { UseShellExecute = false };
            using (Process batch = Process.Start(start))
                Assert.True(batch.WaitForExit(120000));
            Assembly lib = Assembly.LoadFrom(dll);

            // The host puts the algorithm on an IC and hands it to the cell's proxy.
            DLL cell = (DLL)Activator.CreateInstance(lib.GetType("Instantiators.RtMix"));
            BaseSharcAlgorithm alg = (BaseSharcAlgorithm)Activator.CreateInstance(lib.GetType("Instantiators.RtMixAlg"));
            Capture capture = new Capture();
            alg.Dsp = new SharcDSP { Driver = capture };
            object proxy = cell.GetType().GetField("m_proxy").GetValue(cell);
            ((IList)proxy.GetType().GetField("Algorithms").GetValue(proxy)).Add(alg);

            // Moving the panel's slider (assigned to vol) rewrites level (fixed 5.27) from
            // vol*2 + trim/4 + sizeof(buf)/8 (buf 4 words); gain, with no variable, is not.
            cell.FixedControls = cell.iCellFixedConfigure(new FixedArgument());
            ((MyHSlider)((Control)cell.FixedControls).Controls[0]).Value = 3;
            FixInt32Package level = (FixInt32Package)Assert.Single(capture.Written);
            Assert.Equal(new[] { 1, 27 }, new[] { (int)level.address, level.FixInt.Size.Fraction });
            Assert.Equal(7.0, level.DoubleValue);
            // A buffer of 16 words through the cell rewrites level and grows the state memory.
            cell.GetType().GetMethod("set_buf").Invoke(cell, new object[] { 16.0 });
            Assert.Equal(new[] { 8.5, 64 }, new[] { ((FixInt32Package)capture.Written[1]).DoubleValue, alg.SizeState32Mem });
        }
    }
}
