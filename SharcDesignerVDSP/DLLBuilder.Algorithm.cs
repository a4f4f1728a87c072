/*
 * The builder's constructor and FormatTheAlgorithm, which CreateDLL calls after FormatTheCell and
 * FormatTheInterface. FormatTheAlgorithm declares the algorithm class of the generated cell: a
 * BaseSharcAlgorithm with one field and one set_ method per run-time parameter and buffer, that
 * reports the memory sizes of the parameter pane, returns the module's code, relocation and buffer
 * lists taken from the library, and writes the parameter packages to the IC in ReceiveData. A
 * parameter whose formula uses a run-time parameter or buffer is written from that formula over
 * the current values, again whenever one of them changes; the others keep their built value. The
 * result is left in ctdAlgs. FormatTheProxy then gives the cell its m_proxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Analog.BaseLib.IC;

namespace SharcDesignerVDSP
{
    public partial class DLLBuilder
    {
        /// <summary>
        /// The path gets a trailing separator, because CreateDLL joins m_path and m_strFileName
        /// with nothing between them. The cell class takes the cell name; the cell-type interface
        /// takes the same name with an I in front.
        /// </summary>
        public DLLBuilder(DLLBuilderInfo info, string name, string path)
        {
            m_dllInfo = info;
            m_strFileName = name;
            m_path = path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
            m_cellName = info.cellName;
            m_cellTypeName = "I" + info.cellName;
        }

        private void FormatTheAlgorithm()
        {
            CodeTypeDeclaration a = new CodeTypeDeclaration(m_cellName + "Alg");
            a.IsClass = true;
            a.TypeAttributes = TypeAttributes.Public;
            a.BaseTypes.Add("SharcPubLib.BaseSharcAlgorithm");
            if (m_dllInfo.aDPSs != null && m_dllInfo.aDPSs.Count > 0)
                a.BaseTypes.Add("Analog.BaseLib.IC.ISharcDSP");
            if (m_dllInfo.IsBlockProcessing)
                a.BaseTypes.Add("Analog.BaseLib.Algorithm.IBlockAlg");
            a.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));
            a.CustomAttributes.Add(new CodeAttributeDeclaration("Analog.BaseLib.Algorithm.AlgFriendlyName", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.algfriendlyName))));

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("\t\tpublic " + a.Name + "() { }");
            sb.AppendLine("\t\tpublic " + a.Name + "(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }");

            // Run-time parameters and buffers: the interface setters store the value that the
            // memory size and parameter formulas read; a changed value rewrites, once the
            // algorithm sits on an IC, the packages whose formulas use it.
            List<string> dependent = new List<string>();
            Dictionary<string, List<string>>[] dependencies = { m_dllInfo.rtParamDependencies, m_dllInfo.rtBufferDependencies };
            Dictionary<string, double>[] runTime = { m_dllInfo.rtParameters, m_dllInfo.rtBuffers };
            for (int k = 0; k < runTime.Length; k++)
            {
                foreach (KeyValuePair<string, double> kvp in runTime[k])
                {
                    dependent.AddRange(dependencies[k][kvp.Key]);
                    string load = LoadPackages(dependencies[k][kvp.Key]);
                    sb.AppendLine("\t\tpublic double " + kvp.Key + " = " + kvp.Value.ToString("R", CultureInfo.InvariantCulture) + ";");
                    sb.AppendLine("\t\tpublic void set_" + kvp.Key + "(Double value)\n\t\t{");
                    if (load.Length > 0)
                        sb.AppendLine("\t\t\tif (" + kvp.Key + " == value) return;");
                    sb.AppendLine("\t\t\t" + kvp.Key + " = value;");
                    if (load.Length > 0)
                        sb.Append(GetDsp + load);
                    sb.AppendLine("\t\t}");
                }
            }

            // A dependent parameter's package comes from its formula (C# over i[n], as the
            // parameter pane compiles it): i holds the run-time parameters, U, V and W and the
            // buffer sizes, or for a table the buffer sizes alone, in the pane's order.
            List<string> names = new List<string>(m_dllInfo.rtParameters.Keys);
            foreach (string growth in new string[] { "U", "V", "W" })
            {
                if (!names.Contains(growth))
                    names.Add(growth);
            }
            names.AddRange(m_dllInfo.rtBuffers.Keys);
            foreach (Package pack in m_dllInfo.aParamPacks)
            {
                if (!dependent.Contains(pack.parameterName))
                    continue;
                bool array = pack is FloatArrayPackage || pack is FixInt32ArrayPackage;
                string value = "(double)(" + pack.data + ")", words = (pack.values.Length / 4).ToString();
                string create = pack.GetType().Name + "(this, dsp, Text + \"_" + pack.parameterName + "\"";
                if (pack is FixInt32Package)
                    create += ", " + ((FixInt32Package)pack).FixInt.Size.Integer + ", " + ((FixInt32Package)pack).FixInt.Size.Fraction;
                if (pack is FixInt32ArrayPackage)
                    create += ", " + ((FixInt32ArrayPackage)pack).FixIntArray.Size.Integer + ", " + ((FixInt32ArrayPackage)pack).FixIntArray.Size.Fraction;
                create += array ? ", " + words + ") { DoubleValues = Array.ConvertAll(new double[" + words + "], w => " + value + ")" : ") { DoubleValue = " + value;
                sb.AppendLine("\t\tprivate Analog.BaseLib.IC.Package Pack_" + pack.parameterName + "(object dsp)\n\t\t{");
                sb.AppendLine("\t\t\tdouble[] i = new double[] { " + string.Join(", ", (array ? new List<string>(m_dllInfo.rtBuffers.Keys) : names).ToArray()) + " };");
                sb.AppendLine("\t\t\treturn new Analog.BaseLib.IC." + create + ", address = " + pack.address + " };");
                sb.AppendLine("\t\t}");
            }

            // U, V and W, the growth variables every formula may use, count one growth step.
            foreach (string growth in new string[] { "U", "V", "W" })
            {
                if (!m_dllInfo.rtParameters.ContainsKey(growth) && !m_dllInfo.rtBuffers.ContainsKey(growth))
                    sb.AppendLine("\t\tpublic double " + growth + " = 1;");
            }

            sb.AppendLine(SizeProperty("SizeState32Mem", m_dllInfo.stateMem));
            sb.AppendLine(SizeProperty("SizeState48Mem", m_dllInfo.extPreStateMem));
            sb.AppendLine(SizeProperty("SizeState32BMem", m_dllInfo.stateBMem));
            sb.AppendLine(SizeProperty("SizeState32CMem", m_dllInfo.stateCMem));
            sb.AppendLine(SizeProperty("SizeScratchMem", m_dllInfo.scratchDMMem));
            sb.AppendLine(SizeProperty("SizeScratchMemPM", m_dllInfo.scratchPMMem));
            sb.AppendLine(SizeProperty("SizeCirc32Mem", null));
            sb.AppendLine(SizeProperty("SizeCirc48Mem", null));
            sb.AppendLine(SizeProperty("SizeTableMem", m_dllInfo.aGlobTab == null ? null : m_dllInfo.aGlobTab.Count.ToString()));

            // The parameter memory ends with the package that reaches furthest.
            long paramWords = 0;
            foreach (Package pack in m_dllInfo.aParamPacks)
                paramWords = Math.Max(paramWords, pack.address + pack.values.Length / 4);
            sb.AppendLine(SizeProperty("SizeParamMem", paramWords.ToString()));

            sb.AppendLine("\t\tpublic override bool IsSWC { get { return " + (m_dllInfo.bIsVISA ? "true" : "false") + "; } }");
            sb.AppendLine("\t\tpublic override long ExtModuleInitOffset { get { return " + m_dllInfo.nInitCodeOffset + "; } }");
            sb.AppendLine(ListProperty("ExtModuleCode", m_dllInfo.aCode));
            sb.AppendLine(ListProperty("ExtModuleCodeBlockB", m_dllInfo.aCodeB));
            sb.AppendLine(ListProperty("GlobalRelInfo", m_dllInfo.aRelInfo));
            sb.AppendLine(ListProperty("GlobalStateBuff", m_dllInfo.aGlobBuff));
            sb.AppendLine(ListProperty("GlobalDataRelInfo", m_dllInfo.aDtaSectCodeRelInfo));
            sb.AppendLine(ListProperty("GlobalDataRelInfo2", m_dllInfo.aDtaSectDataRelInfo));

            // The table words go out as one big-endian byte block.
            byte[] table = IntArr2ByteArr(m_dllInfo.aGlobTab);
            sb.AppendLine("\t\tpublic static readonly byte[] TableBytes = new byte[] { " + (table == null ? "" : string.Join(", ", Array.ConvertAll(table, b => b.ToString()))) + " };");

            // Each parameter package is written at its own offset in parameter memory, with the
            // words its float or fixed-point format gave it, or, for a dependent one, from its
            // formula. The IC is reached by reflection: its type derives from a diagram type
            // outside the assemblies the library is built with.
            sb.AppendLine("\t\tpublic override void ReceiveData(ArrayList arr, int repcount)");
            sb.AppendLine("\t\t{");
            sb.Append(GetDsp);
            foreach (Package pack in m_dllInfo.aParamPacks)
            {
                if (dependent.Contains(pack.parameterName))
                    continue;
                sb.AppendLine("\t\t\t{ Analog.BaseLib.IC.Package pkg = new Analog.BaseLib.IC.Package(this, dsp, Text + \"_" + pack.parameterName + "\", " + pack.values.Length + ");");
                sb.AppendLine("\t\t\t  pkg.address = " + pack.address + "; pkg.values = new byte[] { " + string.Join(", ", Array.ConvertAll(pack.values, b => b.ToString())) + " }; WriteToIC(dsp, pkg); }");
            }
            sb.Append(LoadPackages(dependent));
            sb.AppendLine("\t\t}");
            if (m_dllInfo.aParamPacks.Count > 0)
                sb.AppendLine("\t\tprivate static void WriteToIC(object dsp, object packs)\n\t\t{\n\t\t\tdsp.GetType().GetMethod(\"Write\", new Type[] { packs.GetType() }).Invoke(dsp, new object[] { packs });\n\t\t}");

            a.Members.Add(new CodeSnippetTypeMember(sb.ToString()));
            ctdAlgs = a;
            FormatTheProxy();
        }

        private const string GetDsp = "\t\t\tobject dsp = GetType().GetProperty(\"Dsp\").GetValue(this, null);\n\t\t\tif (dsp == null) return;\n";

        /// <summary>
        /// Statements writing the packages named in deps from their formulas, in package order (as
        /// SharcDesigner's loaders): a package of no safe-load group alone, the dependent members
        /// of one group together in one array.
        /// </summary>
        private string LoadPackages(List<string> deps)
        {
            StringBuilder sb = new StringBuilder();
            int group = -1, members = 0, level = 0;
            foreach (Package pack in m_dllInfo.aParamPacks)
            {
                if (!deps.Contains(pack.parameterName))
                    continue;
                if (pack.deviceAddress < 0)
                {
                    sb.AppendLine("\t\t\tWriteToIC(dsp, Pack_" + pack.parameterName + "(dsp));");
                    continue;
                }
                if (pack.deviceAddress != group)
                {
                    group = pack.deviceAddress;
                    members = GetNumberOfGroupMembers(group, deps);
                    level = 0;
                    sb.Append("\t\t\tWriteToIC(dsp, new Analog.BaseLib.IC.Package[] {");
                }
                sb.Append(" Pack_" + pack.parameterName + "(dsp),");
                if (++level == members)
                    sb.AppendLine(" });");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The cell's m_proxy, which its control handlers set and update: a Proxy (nested in the
        /// cell) with one field per run-time parameter and buffer, whose Update hands the values
        /// to the cell's algorithms. The cell implements its cell-type interface (the handlers
        /// cast it to raise OnValueChanged, which DLL holds) by setting and updating the proxy.
        /// </summary>
        private void FormatTheProxy()
        {
            string alg = m_cellName + "Alg";
            StringBuilder fields = new StringBuilder(), update = new StringBuilder(), sets = new StringBuilder();
            foreach (KeyValuePair<string, double> kvp in m_dllInfo.rtParameters)
            {
                fields.AppendLine("\t\t\tpublic double " + kvp.Key + " = " + kvp.Value.ToString("R", CultureInfo.InvariantCulture) + ";");
                update.AppendLine("\t\t\t\t\talgorithm.set_" + kvp.Key + "(" + kvp.Key + ");");
                sets.AppendLine("\t\tpublic void set_" + kvp.Key + "(Double value) { m_proxy." + kvp.Key + " = value; m_proxy.Update(); }");
            }
            foreach (KeyValuePair<string, double> kvp in m_dllInfo.rtBuffers)
            {
                fields.AppendLine("\t\t\tpublic FixIntBuffer " + kvp.Key + " = new FixIntBuffer(" + Math.Max((int)kvp.Value, 1) + ");");
                update.AppendLine("\t\t\t\t\talgorithm.set_" + kvp.Key + "(" + kvp.Key + ".Words.Length);");
                sets.AppendLine("\t\tpublic void set_" + kvp.Key + "(Double value) { m_proxy." + kvp.Key + " = new FixIntBuffer(Math.Max((int)value, 1)); m_proxy.Update(); }");
            }
            ctdi.Members.Add(new CodeSnippetTypeMember("\t\tvoid OnValueChanged(string name);"));
            ctdCell.BaseTypes.Add(m_cellTypeName);
            ctdCell.Members.Add(new CodeSnippetTypeMember("\t\t[Serializable]\n\t\tpublic class Proxy\n\t\t{\n" + fields
                + "\t\t\tpublic System.Collections.Generic.List<" + alg + "> Algorithms = new System.Collections.Generic.List<" + alg + ">();\n"
                + "\t\t\tpublic void Update()\n\t\t\t{\n\t\t\t\tforeach (" + alg + " algorithm in Algorithms)\n\t\t\t\t{\n" + update
                + "\t\t\t\t}\n\t\t\t}\n\t\t}\n\t\tpublic Proxy m_proxy = new Proxy();\n" + sets));
        }

        /// <summary>
        /// A size formula of the parameter pane becomes the property's expression; names in it are
        /// the run-time parameters and buffers declared above, and sizeof(buffer) is the buffer's
        /// size. No formula gives 0.
        /// </summary>
        private static string SizeProperty(string name, string formula)
        {
            if (string.IsNullOrEmpty(formula) || formula.Trim().Length == 0)
                formula = "0";
            formula = formula.Replace("sizeof(", "(");
            return "\t\tpublic override long " + name + " { get { return (long)(" + formula + "); } }";
        }

        /// <summary>
        /// The library lists are initializer rows ("    3,", "    0x1A,", "    RA,", "{ 0x01 0x02 }",
        /// "    name,"), some with a trailing comment. Numbers stay numbers (R and a character become
        /// that character's code), anything else becomes a string.
        /// </summary>
        private static string ListProperty(string name, ArrayList rows)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\t\tpublic override ArrayList " + name + " { get { return new ArrayList(new object[] {");
            if (rows != null)
            {
                foreach (object row in rows)
                {
                    string item = row.ToString();
                    int comment = item.IndexOf("//");
                    if (comment >= 0)
                        item = item.Substring(0, comment);
                    item = item.Trim().TrimEnd(',').Trim();
                    if (item.Length == 2 && item[0] == 'R')
                        item = ((int)item[1]).ToString();
                    long number;
                    if (item.StartsWith("0x") && long.TryParse(item.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
                        item = ((int)number).ToString();
                    else if (!long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                        item = "\"" + item.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                    sb.Append(" " + item + ",");
                }
            }
            sb.Append(" }); } }");
            return sb.ToString();
        }
    }
}
