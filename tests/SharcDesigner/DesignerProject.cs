using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;
using SharcToolchain;

namespace SharcTests.SharcDesigner
{
    /// <summary>
    /// Writes a designer project into a new folder: gain.dlb (a sample-block module "Gain" with
    /// its init code), Gain.SSG (its build settings: one input, one output, the fixed-point
    /// parameter "gain") and Gain.sgui (module, labels, settings, a panel with one NumericUpDown
    /// assigned to the run-time parameter "Gain", the formula of "gain" and a memory size).
    /// </summary>
    static class DesignerProject
    {
        public const string Sample = "Adsp-21xxx Sharc Ba Sample Blocks:";

        /// <summary>The designer sets the process's current folder: its tests run one at a time.</summary>
        public const string Collection = "designer, one at a time";

        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sgui" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var module = new SharcObject();
            var code = module.AddSection("seg_pmco", true, 6);
            code.AddWord(0x0F7100000001);
            code.AddWord(0x0A3E00000000);
            code.AddWord(0x0A3E00000000);
            module.AddSymbol(Sample + "Gain", code, 0, 2, true, SymbolKind.Function);
            module.AddSymbol("Adsp-21xxx Sharc Ba Blocks:MasterGain", code, 2, 1, true, SymbolKind.Function);
            SharcArchive.Save(Path.Combine(dir, "gain.dlb"), new KeyValuePair<string, byte[]>("gain.doj", module.ToBytes()));
            File.WriteAllText(Path.Combine(dir, "Gain.SSG"),
@"<BuildSequence>
  <BuildType>Standalone_Filter</BuildType>
  <Module>
    <Name>Gain</Name>
    <OutputType>gain.dlb</OutputType>
    <ObjectDirectory>.</ObjectDirectory>
    <BlockProcessingSupport>False</BlockProcessingSupport>
    <IPPin><DataType>32B</DataType><PinType>IP</PinType></IPPin>
    <IPPin><DataType>16B</DataType><PinType>OP</PinType></IPPin>
    <ExportedSymbol><Symbol>_gain</Symbol></ExportedSymbol>
    <MasterExportedSymbol><Symbol>_master</Symbol></MasterExportedSymbol>
    <Parameter><Name>gain</Name><Num_Bytes>4</Num_Bytes><Format>1.31</Format></Parameter>
  </Module>
</BuildSequence>");
            string forms = typeof(System.Windows.Forms.Control).Assembly.FullName;
            File.WriteAllText(Path.Combine(dir, "Gain.sgui"),
@"<?xml version=""1.0""?>
<ADISGTXml>
  <_ADIAMSSG>
    <LoaderVersion>1.0</LoaderVersion>
    <SelectedFile>Gain.SSG</SelectedFile>
    <Path>.</Path>
    <SelectedModule>Gain</SelectedModule>
    <IsBlockModule>FALSE</IsBlockModule>
  </_ADIAMSSG>
  <PinLabelNames>
    <PinLabelNamesCount>2</PinLabelNamesCount>
    <PinLabelName>Left</PinLabelName>
    <PinLabelName>Out</PinLabelName>
  </PinLabelNames>
  <WizardSettings>
    <CellName>GainCell</CellName>
    <CellFriendlyName>Gain Cell</CellFriendlyName>
    <Description>Scales the input</Description>
    <Tooltip>Gain</Tooltip>
    <Category>Basic</Category>
    <SubCategory>Gain</SubCategory>
    <AlgorithmFriendlyName>GainCellAlg</AlgorithmFriendlyName>
    <StackType>None</StackType>
    <Precision>Parameters</Precision>
    <ParamArrangement>Interleave</ParamArrangement>
    <LabelingScheme>Repeat</LabelingScheme>
    <Growth_Mode>None</Growth_Mode>
    <Growth_Max_Growth_Count>1</Growth_Max_Growth_Count>
    <Growth_Min_Growth_Count>1</Growth_Min_Growth_Count>
    <Growth_Num_Input_Pins>0</Growth_Num_Input_Pins>
    <Growth_Num_Output_Pins>0</Growth_Num_Output_Pins>
    <GrowthEnable_2DGrowth>False</GrowthEnable_2DGrowth>
    <Growth_2DGrowth_Max_Growth_Count>1</Growth_2DGrowth_Max_Growth_Count>
    <Growth_2DGrowth_Min_Growth_Count>1</Growth_2DGrowth_Min_Growth_Count>
    <Growth_2DGrowth_Num_Input_Pins>0</Growth_2DGrowth_Num_Input_Pins>
    <Growth_2DGrowth_Num_Output_Pins>0</Growth_2DGrowth_Num_Output_Pins>
    <AssemblyInfo_ProductName>Gain</AssemblyInfo_ProductName>
    <AssemblyInfo_ProductDescription>Gain cell</AssemblyInfo_ProductDescription>
    <AssemblyInfo_ProductVersion>1.0.0.0</AssemblyInfo_ProductVersion>
    <AssemblyInfo_ProductCopyright>none</AssemblyInfo_ProductCopyright>
    <AssemblyInfo_AICompVersionsCount>0</AssemblyInfo_AICompVersionsCount>
  </WizardSettings>
  <SichController>
    <Object type=""System.Windows.Forms.UserControl, " + forms + @""" name=""GainPanel"">
      <Property name=""Size"">200, 100</Property>
      <Object type=""System.Windows.Forms.NumericUpDown, " + forms + @""" name=""numericUpDown1"">
        <Property name=""Location"">10, 10</Property>
      </Object>
    </Object>
  </SichController>
  <ControlAssignments>
    <Size>1</Size>
    <numericUpDown1>
      <Size>1</Size>
      <EventData>
        <ControlName>numericUpDown1</ControlName>
        <ControlTypeName>System.Windows.Forms.NumericUpDown</ControlTypeName>
        <EventName>ValueChanged</EventName>
        <PropertyName>Value</PropertyName>
        <RealTimeName>Gain</RealTimeName>
        <UIDataName>numericUpDown1 - Value</UIDataName>
      </EventData>
    </numericUpDown1>
  </ControlAssignments>
  <ParameterControl>
    <RunTimeParameter Name=""Gain"" Minimum=""-20"" Maximum=""20"" Step=""1"" Value=""6"" />
    <Parameter Name=""gain"" Function=""pow(10, Gain/20)"" Format=""1.31"" SafeLoad=""False"" GroupLeader=""False"" CodeMode=""False"" Code="""" Comment="""" />
    <MemSize Name=""stateMem"" Function=""2*%B"" />
  </ParameterControl>
</ADISGTXml>");
            return dir;
        }

        /// <summary>A private field of the designer's objects, read as the program itself holds it.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Selects a tray component (a Timer, not a control) on a designer's surface and asks the
        /// surface for its menu at a point on the panel; true when the menu's popup was open.
        /// </summary>
        public static bool MenuShowsWithATrayComponentSelected(IDesignerHost host)
        {
            IComponent timer = host.CreateComponent(typeof(Timer));
            var selection = (ISelectionService)host.GetService(typeof(ISelectionService));
            try
            {
                selection.SetSelectedComponents(new[] { timer });
            }
            catch (InvalidCastException)
            {
                // Mono's System.Design tells its control selection of the change and fails on a
                // non-control; the selection itself is already set.
            }
            Assert.Same(timer, Assert.Single(selection.GetSelectedComponents().Cast<object>()));
            Point at = ((Control)host.RootComponent).PointToScreen(new Point(5, 5));
            bool shown = false;

            // The menu runs its own loop until it closes: a tick inside that loop finds it open and closes it.
            var loop = new Form();
            loop.Shown += (s, e) =>
            {
                var close = new Timer { Interval = 300 };
                close.Tick += (s2, e2) =>
                {
                    close.Stop();
                    Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
                    var windows = (IDictionary)hwnd.GetField("windows", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    foreach (DictionaryEntry w in new Hashtable(windows))
                    {
                        Control popup = Control.FromHandle((IntPtr)w.Key);
                        if (popup != null && popup.GetType().Name == "PopUpWindow" && popup.Visible)
                        {
                            shown = true;
                            popup.Hide();
                        }
                    }
                };
                close.Start();
                ((IMenuCommandService)host.GetService(typeof(IMenuCommandService))).ShowContextMenu(MenuCommands.SelectionMenu, at.X, at.Y);
                close.Stop();
                loop.Close();
            };
            Application.Run(loop);
            return shown;
        }
    }
}
