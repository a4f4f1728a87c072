/*
 * Turns a cell's run-time parameters, buffers and numeric packages into C# source for a generated
 * cell. FormatTheInterface builds a CodeDom interface of Set methods and leaves it in ctdi. The
 * Gen methods return getter-only override properties whose bodies are raw snippet text, and the
 * package builders return StringBuilders of initialization lines. Each float or fixed-point
 * wrapper only passes a type name from CellTemplateProp to a shared builder, which joins template
 * fragments with the package's name, sizes, value and mode. The shared builders read m_dllInfo:
 * the parameter arrangement picks between a tonic call with growth info and an explicit control
 * alloc release, and CtrlGrowable decides which text is written.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Analog.BaseLib;
using Analog.BaseLib.IC;

namespace SharcDesigner
{
    /// <summary>
    /// Class used to build the AST of the DLL. 
    /// Creates Cell.cs file.
    /// </summary>
    public partial class DLLBuilder
    {
        /// <summary>
        /// Creates the code to format the interface of the cell.CS file.
        /// </summary>
        private void FormatTheInterface()
        {
            // The interface stays in CodeDom form until it is stored in ctdi at the end; no source
            // text is written here.
            var itfDecl = new CodeTypeDeclaration();
            //Interface of the cell, made up of the following methods.
            itfDecl.IsInterface = true;
            // The interface is named with m_cellTypeName exactly as given, with no prefix or
            // suffix added.
            itfDecl.Name = m_cellTypeName;
            CodeMemberMethod method = new CodeMemberMethod();
            //PUBLIC SET<PARAM_NAME>(double par)
            foreach (KeyValuePair<string, double> kvp in m_dllInfo.rtParameters)
            {
                // A fresh method object is needed on each pass, because adding one shared object
                // would put the same member in repeatedly. Each run-time parameter key K yields
                // SetK(double par): key Gain gives SetGain.
                method = new CodeMemberMethod();
                method.Name = "Set" + kvp.Key.Replace(" ", "_");
                method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
                CodeParameterDeclarationExpression param = new CodeParameterDeclarationExpression(typeof(double), "par");
                method.Parameters.Add(param);
                itfDecl.Members.Add(method);
            }
            //PUBLIC SET<BUF_NAME>(double par)
            foreach (KeyValuePair<string, double> kvp in m_dllInfo.rtBuffers)
            {
                // Buffers get the same double setter shape as parameters. Keys are unique within
                // each dictionary, but a name found in both rtParameters and rtBuffers yields two
                // members with the same signature.
                method = new CodeMemberMethod();
                method.Name = "Set" + kvp.Key.Replace(" ", "_");
                method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
                CodeParameterDeclarationExpression param = new CodeParameterDeclarationExpression(typeof(double), "par");
                method.Parameters.Add(param);
                itfDecl.Members.Add(method);
            }
            // The finished declaration goes into the shared field, so callers read ctdi only after
            // this method has run.
            ctdi = itfDecl;
        }

        /// <summary>
        /// Member property that returns an <see cref="ArrayList"/>
        /// </summary>
        /// <param name="aInputData">The ArrayList.</param>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <param name="strLocalVar">The local VAR.</param>
        /// <returns></returns>
        private CodeMemberProperty GenOverrideArraylist(ArrayList aInputData, string strPropertyName, string strLocalVar)
        {
            // Corresponds to the following xml tag
            // property returns ...
            CodeMemberProperty rProp = new CodeMemberProperty();
            // Override means the generated class must derive from a type that declares a virtual
            // or abstract ArrayList property of this name, or the output will not compile.
            rProp.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            rProp.Type = new CodeTypeReference(typeof(ArrayList));
            rProp.Name = strPropertyName; rProp.HasGet = true;
            // The text becomes a line comment in the getter; CodeDom appends a semicolon to a
            // snippet expression, and that semicolon stays inside the comment.
            rProp.GetStatements.Add(new CodeSnippetExpression("// local var of m_" + strLocalVar));
            if (aInputData != null)
                foreach (object cs in aInputData)
                {
                    // Entries are copied in order while each contains strLocalVar, and copying
                    // stops at the first that does not, so any later matching entries are dropped.
                    // With strLocalVar alCells and entries 'alCells = new ArrayList()',
                    // 'alCells.Add(1)', 'x = 2', 'alCells.Add(3)', only the first two are emitted.
                    // Every entry must be a string.
                    if (!(cs as string).Contains(strLocalVar))
                        break;
                    // Each entry becomes one statement; CodeDom adds the ending semicolon, so the
                    // entries are stored without one.
                    rProp.GetStatements.Add(new CodeSnippetExpression(cs.ToString()));
                }
            // The getter returns the local variable named by strLocalVar, which the copied entries
            // are expected to declare and fill; if none were copied, that name must already exist
            // in the generated class.
            rProp.GetStatements.Add(new CodeSnippetExpression("return " + strLocalVar));
            // End of xml tag property returns
            rProp.HasSet = false;
            return rProp;
        }
        /// <summary>
        /// Member property that returns an <see cref="ArrayList"/>
        /// </summary>
        /// <param name="aInputData">The ArrayList.</param>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <returns></returns>
        private CodeMemberProperty GenOverrideArraylistwoAdd(ArrayList aInputData, string strPropertyName)
        {
            // Corresponds to the following xml tag
            // property returns ...
            CodeMemberProperty rProp = new CodeMemberProperty();
            rProp.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            rProp.Type = new CodeTypeReference(typeof(ArrayList));
            rProp.Name = strPropertyName; rProp.HasGet = true;
            // The getter builds its own list, so every read returns a new ArrayList holding the
            // same values, and no outside variable is involved.
            rProp.GetStatements.Add(new CodeSnippetExpression("ArrayList alret = new ArrayList()"));
            // The ToString() text of every entry is placed between double quotes, so the getter
            // returns strings: entries A and B give alret.Add("A") and alret.Add("B"). A null list
            // yields a getter that returns an empty ArrayList.
            if (aInputData != null)
                foreach (object cs in aInputData)
                    rProp.GetStatements.Add(new CodeSnippetExpression("alret.Add(\"" + cs.ToString() + "\")"));
            rProp.GetStatements.Add(new CodeSnippetExpression("return alret"));
            // End of xml tag property returns
            rProp.HasSet = false;
            return rProp;
        }
        /// <summary>
        /// Member property that returns an <see cref="ArrayList"/>
        /// </summary>
        /// <param name="aInputData">The ArrayList.</param>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <param name="strLocalVar">The local VAR.</param>
        /// <returns></returns>
        private CodeMemberProperty GenDLMArraylist(byte[] aInputData, string strPropertyName, string strLocalVar)
        {
            // This collects the emitted source lines; the whole text is later added to the getter
            // as a single snippet.
            StringBuilder sbLines = new StringBuilder();
            // Corresponds to the following xml tag
            // property returns ...
            CodeMemberProperty rProp = new CodeMemberProperty();
            rProp.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            rProp.Type = new CodeTypeReference(typeof(ArrayList));
            rProp.Name = strPropertyName; rProp.HasGet = true;
            rProp.GetStatements.Add(new CodeSnippetExpression("// local var of m_" + strLocalVar));
            if (aInputData != null)
            {
                // The byte array is declared inside the getter under a name built from the
                // property name: property Dlm gives arrShowDlmFlat.
                string sLine = "byte[] arrShow" + strPropertyName + "Flat = new byte[] { ";
                int split = 0;
                // arr_len counts the bytes placed on the current source line since the last break.
                int arr_len = 0;
                foreach (byte cs in aInputData)
                {
                    arr_len++;
                    if (split == 500)
                    {
                        split = 1;
                        sLine += "" + cs + ", ";
                    }
                    else
                    {
                        split++;
                        sLine += cs + ", ";
                    }
                    // Every 5000 bytes the current text is flushed as one line and a new line is
                    // started, so 12000 bytes produce lines of 5000, 5000 and 2000 values. This
                    // keeps each generated source line bounded.
                    if (arr_len == 5000)
                    {
                        sbLines.AppendLine(sLine);
                        sLine = string.Empty;
                        arr_len = 0;
                    }
                }
                // This closes the initializer; C# accepts a trailing comma before the closing
                // brace of an array initializer.
                sLine = sLine.TrimEnd(',');
                sLine += "}";
                sbLines.AppendLine(sLine);
                // The flat array is then wrapped as the only row of a jagged byte[][] that is also
                // named after the property.
                sbLines.AppendLine("byte[][] arrShow" + strPropertyName + " = new byte[][] { ");
                sbLines.AppendLine("arrShow" + strPropertyName + "Flat };");
                // All the lines go in as one snippet, so the declarations end up in the getter
                // body ahead of the return statement.
                rProp.GetStatements.Add(new CodeSnippetExpression(sbLines.ToString()));
            }
            // This return is emitted even when aInputData is null; in that case no array is
            // declared in the getter.
            rProp.GetStatements.Add(new CodeSnippetExpression("return " + strLocalVar));
            
            // End of xml tag property returns
            rProp.HasSet = false;
            return rProp;
        }
        /// <summary>
        /// Member property that returns an <see cref="Int64"/>[]
        /// </summary>
        /// <param name="strInput">The string input (i.e. m_aIdleGradient).</param>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <returns></returns>
        private CodeMemberProperty GenOverrideLong(string strInput, string strPropertyName)
        {
            CodeMemberProperty rretVal = new CodeMemberProperty();

            rretVal.Name = strPropertyName;
            rretVal.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            rretVal.Type = new CodeTypeReference("System.Int64[]");
            rretVal.HasGet = true;
            // The getter falls back to a member named init plus strInput when the first member is
            // null. strInput m_aIdleGradient gives 'return m_aIdleGradient ??
            // initm_aIdleGradient', so both members must exist in the generated class.
            rretVal.GetStatements.Add(new CodeSnippetExpression(string.Format("return {0}" + " ?? init{0}", strInput)));

            return rretVal;
        }
        /// <summary>
        /// Member property that returns an <see cref="Int64"/>[]
        /// </summary>
        /// <param name="strInput">The string input (i.e. m_aIdleGradient).</param>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <returns></returns>
        private CodeMemberProperty GenOverrideLong(ArrayList strInput, string strPropertyName)
        {
            CodeMemberProperty rretVal = new CodeMemberProperty();

            rretVal.Name = strPropertyName;
            rretVal.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            rretVal.Type = new CodeTypeReference("System.Int64[]");
            rretVal.HasGet = true;            
            // This overload takes the whole getter body from the caller: each string becomes one
            // statement in order, so the list must end with its own return. strInput must be
            // non-null and hold only strings, or the foreach fails with NullReferenceException or
            // InvalidCastException.
            foreach (string csi in strInput)
                rretVal.GetStatements.Add(new CodeSnippetExpression(csi));
            return rretVal;
        }
        /// <summary>
        /// Generates the set initial F() method.
        /// </summary>
        /// <returns></returns>
        private CodeMemberMethod GenSetInitialFSMethod()
        {
            CodeMemberMethod cmmreturn = new CodeMemberMethod();
            // The name and the body both come from CellTemplateProp. The method returns short and
            // takes one ArrayList named iCell, so the template body must return a short on every
            // path and can refer to iCell.
            cmmreturn.Name = CellTemplateProp.s_FSInitFunction;
            cmmreturn.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            cmmreturn.ReturnType = new CodeTypeReference(typeof(short));
            StringBuilder exp = new StringBuilder(CellTemplateProp.s_FSInitFunctionBodyNULL);
            // The parameter is added after the body, but CodeDom writes the signature first
            // regardless, so this order does not change the output.
            cmmreturn.Statements.Add(new CodeSnippetStatement(exp.ToString()));
            CodeParameterDeclarationExpression incell = new CodeParameterDeclarationExpression(typeof(ArrayList), "iCell");
            cmmreturn.Parameters.Add(incell);
            return cmmreturn;
        }
        /// <summary>
        /// Builds the package for float.
        /// </summary>
        /// <param name="oPackage">The Package.</param>
        /// <returns></returns>
        private StringBuilder FloatPackageBuilder(Package oPackage)
        {
            // This shares PackageBuilder with the fixed-point form; only the type name written
            // into the generated code differs.
            return PackageBuilder(oPackage, CellTemplateProp.sPFAName);
        }
        /// <summary>
        /// Builds the package for int [Fix Integer].
        /// </summary>
        /// <param name="oPackage">The Package.</param>
        /// <returns></returns>
        private StringBuilder FixInt32PackageBuilder(Package oPackage)
        {
            // This takes the fixed-point branch of PackageBuilder, which writes the FixInt size
            // into the initializer.
            return PackageBuilder(oPackage, CellTemplateProp.sFixInt32PackageTypeName);
        }
        /// <summary>
        /// Builds the package for each type of package.
        /// </summary>
        /// <param name="oPackage">The Package.</param>
        /// <param name="sPackName">Name of the types of the package being generated (i.e.: FixInt32Package)</param>
        /// <returns></returns>
        private StringBuilder PackageBuilder(Package oPackage, string sPackName)
        {
            StringBuilder retVal = new StringBuilder();
            // Fixing 2635: Remove "true" build option from the Cell GUI
            bool bIsParamMode = false;
            // Only the PAT_Trace arrangement selects param mode; every other arrangement takes the
            // control alloc release path below.
            if (m_dllInfo.paramArrangeType == DLLBuilderInfo.ParamArrangeType.PAT_Trace)
                bIsParamMode = true;
            else
                bIsParamMode = false;
            if (oPackage is FloatPackage)
                retVal.AppendLine(CellTemplateProp.sPFAInitializePackageDef + sPackName + CellTemplateProp.sPFAInitializePackageMiddleFloat + oPackage.parameterName + CellTemplateProp.sPFACreateNewPackageEnd);
            else
            {
                // oPackage must be a FloatPackage or a FixInt32Package; any other type makes itemp
                // null, and the size lookup on the next line then fails.
                FixInt32Package itemp = oPackage as FixInt32Package;
                // A fixed-point package carries its integer and fraction sizes into the
                // initializer in that order: Size.Integer 8 and Size.Fraction 24 appear as 8, then
                // 24, between the position and percent fragments.
                retVal.AppendLine(CellTemplateProp.sPFAInitializePackageDef + sPackName + CellTemplateProp.sPFAInitializePackageMiddleInt + oPackage.parameterName + CellTemplateProp.sPFAInitializePackageMiddlePFaPosition + itemp.FixInt.Size.Integer + CellTemplateProp.sPFAInitializePackageMiddlePfaPercent + itemp.FixInt.Size.Fraction + CellTemplateProp.sPFAGetTonicNull);

            }
            retVal.AppendLine(CellTemplateProp.sPFACreateNewPackageDefinition);
            // A string data value is copied into the code as written, so it can hold an
            // expression; otherwise the package's DoubleValue is written instead.
            if (!(oPackage.data is string))
            {
                if (oPackage is FloatPackage)
                    retVal.AppendLine(CellTemplateProp.sPFAPostfixFixCode + (oPackage as FloatPackage).DoubleValue + CellTemplateProp.sColonNewLine);
                else
                    retVal.AppendLine(CellTemplateProp.sPFAPostfixFixCode + (oPackage as FixInt32Package).DoubleValue + CellTemplateProp.sColonNewLine);
            }
            else
                retVal.AppendLine(CellTemplateProp.sPFAPostfixFixCode + (oPackage.data as string) + CellTemplateProp.sColonNewLine);
            // The container lines follow a fixed order: create the package, add it under the
            // parameter name, then set its mode from oPackage.mode.
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFACreateNewPackageMiddle);
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.s_FSAddMiddle + oPackage.parameterName + CellTemplateProp.s_FSAddEnds);
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.s_FSAddPackageMiddleInfo + oPackage.mode + CellTemplateProp.sColonNewLine);
            // The next lines is confusing, so I am explaining what it does.
            // Each package has the concept of a 'control alloc' state embedded.  This means that if the control is growable, it
            // cannot be used when it is allocating its own memory.  In this case, it is not growable, and thus has a fixed size, 
            // so we cannot add and release control.  This is the cause of the bug 1854 in the Bugzilla.  If there are no tonics, then 
            // the package will be assumed to be static.
            if (bIsParamMode)
            {
                // The growth-info form needs both conditions, CtrlGrowable in aGrowthInfoA and a
                // non-static package. The & on two bools evaluates both sides but gives the same
                // result as &&.
                if (m_dllInfo.aGrowthInfoA.CtrlGrowable & !oPackage.isstatic)//we can produce the growthcontrol add and release when param packages have tonics thats ok!
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAAddtonicGrowthInfo + oPackage.parameterName + CellTemplateProp.sPFAAddtonicGrowthInfo2);
                else
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAAddtonicGrowthInfo + oPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
            }
            else
            {
                if (m_dllInfo.aGrowthInfoA.CtrlGrowable & !oPackage.isstatic)
                {
                    // Outside trace mode, a growable non-static package gets four lines in this
                    // order: release control alloc, release the tonic, get control alloc, then
                    // release the tonic array.
                    retVal.AppendLine(CellTemplateProp.sPFAReleaseControlAlloc);
                    retVal.AppendLine(CellTemplateProp.sIContinue + sPackName + CellTemplateProp.sPFAReleaseTonic + oPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
                    retVal.AppendLine(CellTemplateProp.sPFAControlAllocGet);
                    retVal.AppendLine(CellTemplateProp.sIContinue + sPackName + CellTemplateProp.sPFAReleaseTonicArray + oPackage.parameterName + CellTemplateProp.sPFAReleaseTonic2);
                }
                else
                {
                    // A static package, or control that is not growable, gets only a single tonic
                    // release with no control alloc lines.
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAReleaseTonic + oPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
                }
            }
            // Every path ends with the same return line naming the package type.
            retVal.AppendLine(CellTemplateProp.sPFAPackageEndReturn + sPackName + CellTemplateProp.sPFAGetTonicNull);
            return retVal;
        }
        /// <summary>
        /// Gets the float array package.
        /// </summary>
        /// <param name="oPackage">The package.</param>
        /// <returns></returns>
        private StringBuilder FloatArrayPackageBuilder(Package oPackage)
        {
            // Float arrays share ArrayPackageBuilder with fixed-point arrays; only the type name
            // differs.
            return ArrayPackageBuilder(oPackage, CellTemplateProp.sPFFAName);
        }
        private StringBuilder FixInt32ArrayPackageBuilder(Package oPackage)
        {
            // This takes the fixed-point branch of ArrayPackageBuilder, which writes the
            // FixIntArray sizes into the initializer.
            return ArrayPackageBuilder(oPackage, CellTemplateProp.sFixInt32ArrayPackageTypeName);
        }
        private StringBuilder ArrayPackageBuilder(Package oArrayPackage, string sPackName)
        {
            StringBuilder retVal = new StringBuilder();
            // Fixing 2635: Remove "true" build option from the Cell GUI
            bool bIsParamMode = false;
            if (m_dllInfo.paramArrangeType == DLLBuilderInfo.ParamArrangeType.PAT_Trace)
                bIsParamMode = true;
            else
                bIsParamMode = false;
            // A float array package puts its data string straight after the position fragment,
            // while a fixed-point array writes its integer and fraction sizes first.
            if (oArrayPackage is FloatArrayPackage)
                retVal.AppendLine(CellTemplateProp.sPFAInitializePackageDef + sPackName + CellTemplateProp.sPFFAInitializePackageMiddle + oArrayPackage.parameterName + CellTemplateProp.sPFAInitializePackageMiddlePFaPosition + (oArrayPackage.data as string) + CellTemplateProp.sPFFAFloatArrayInit5);
            else
            {
                FixInt32ArrayPackage itemp = oArrayPackage as FixInt32ArrayPackage;
                // oArrayPackage must be a FloatArrayPackage or a FixInt32ArrayPackage. data is
                // read with as string, so data that is not a string inserts empty text at each
                // place it is used.
                retVal.AppendLine(CellTemplateProp.sPFAInitializePackageDef + sPackName + CellTemplateProp.sPFAInitializePackageMiddle3 + oArrayPackage.parameterName + CellTemplateProp.sPFAInitializePackageMiddlePFaPosition + itemp.FixIntArray.Size.Integer + CellTemplateProp.sPFAInitializePackageMiddlePfaPercent + itemp.FixIntArray.Size.Fraction + CellTemplateProp.sPFAInitializePackageMiddlePfaPercent + (oArrayPackage.data as string) + CellTemplateProp.sPFFAFloatArrayInit5);

            }

            // The data string is written again when the package is added to the container, so it
            // appears in the initializer, here, and in the growable trace line.
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAAddPackageEnd + (oArrayPackage.data as string) + CellTemplateProp.sColonNewLine);
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.s_FSAddMiddle + oArrayPackage.parameterName + CellTemplateProp.s_FSAddEnds);
            retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.s_FSAddPackageMiddleInfo + oArrayPackage.mode + CellTemplateProp.sColonNewLine);
            // The next lines is confusing, so I am explaining what it does.
            // Each package has the concept of a 'control alloc' state embedded.  This means that if the control is growable, it
            // cannot be used when it is allocating its own memory.  In this case, it is not growable, and thus has a fixed size, 
            // so we cannot add and release control.  This is the cause of the bug 1854 in the Bugzilla.
            if (bIsParamMode)
            {
                // Unlike PackageBuilder, array packages ignore isstatic: CtrlGrowable alone picks
                // the growth-info form, which also passes the data string.
                if (m_dllInfo.aGrowthInfoA.CtrlGrowable)
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAAddtonicGrowthInfo + oArrayPackage.parameterName + CellTemplateProp.sPFFaAddtonicArray1 + (oArrayPackage.data as string) + CellTemplateProp.sPFAReleaseTonic2);
                else
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAAddtonicGrowthInfo + oArrayPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
            }
            else
            {
                // This is the same four-line release sequence as PackageBuilder, chosen here by
                // CtrlGrowable alone.
                if (m_dllInfo.aGrowthInfoA.CtrlGrowable)
                {
                    retVal.AppendLine(CellTemplateProp.sPFAReleaseControlAlloc);
                    retVal.AppendLine(CellTemplateProp.sIContinue + sPackName + CellTemplateProp.sPFAReleaseTonic + oArrayPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
                    retVal.AppendLine(CellTemplateProp.sPFAControlAllocGet);
                    retVal.AppendLine(CellTemplateProp.sIContinue + sPackName + CellTemplateProp.sPFAReleaseTonicArray + oArrayPackage.parameterName + CellTemplateProp.sPFAReleaseTonic2);
                }
                else
                {
                    retVal.AppendLine(CellTemplateProp.s_FSContainer + sPackName + CellTemplateProp.sPFAReleaseTonic + oArrayPackage.parameterName + CellTemplateProp.sPFAGetTonicNull);
                }
            }
            retVal.AppendLine(CellTemplateProp.sPFAPackageEndReturn + sPackName + CellTemplateProp.sPFAGetTonicNull);

            return retVal;

        }
        /// <summary>
        /// Gets the float group package.
        /// </summary>
        /// <param name="pack32">The Package 32.</param>
        /// <param name="safeLoadmemberID">The safe loadmember identifier.</param>
        /// <param name="numPacks">The number of packages.</param>
        /// <returns></returns>
        private StringBuilder FloatGroupPackageBuilder(Package pack32, int safeLoadmemberID, int numPacks)
        {
            // The float group type name is passed to GroupPackageBuilder together with the member
            // ID and the package count, all unchanged.
            return GroupPackageBuilder(pack32, CellTemplateProp.sFloatGroupTypeName, safeLoadmemberID, numPacks);
        }
        /// <summary>
        /// Gets the fix int32 group package.
        /// </summary>
        /// <param name="pack32">The Package 32.</param>
        /// <param name="safeLoadmemberID">The safe loadmember identifier.</param>
        /// <param name="numPacks">The number of packages.</param>
        /// <returns></returns>
        private StringBuilder FixInt32GroupPackageBuilder(Package pack32, int safeLoadmemberID, int numPacks)
        {
            // The fixed-point group type name is passed to GroupPackageBuilder together with the
            // member ID and the package count, all unchanged.
            return GroupPackageBuilder(pack32, CellTemplateProp.sFixInt32GroupTypeName, safeLoadmemberID, numPacks);
        }
    }
}
