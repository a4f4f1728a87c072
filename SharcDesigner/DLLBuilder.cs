/*
 * Builds a compiled library from a designed cell. CreateDLL first checks the output folder and the
 * file and cell names, then has FormatTheCell, FormatTheInterface and FormatTheAlgorithm fill the
 * three CodeTypeDeclaration fields. It renders those declarations, after two snippet units, into
 * one source string, and renders m_dllInfo.ctrlCompileUnit into a second string. Both strings are
 * compiled together by one CSharpCodeProvider call into an assembly on disk with an embedded
 * resource. The path, names and m_dllInfo must be set before the call, and the result is shown
 * only through a message box when bDisplayMessage is true.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Reflection;

using System.CodeDom;
using System.CodeDom.Compiler;

using Microsoft.CSharp;


using Infragistics.Win.UltraWinDock;

#endregion

namespace SharcDesigner
{
    public partial class DLLBuilder
    {
        /// <summary>
        /// Combined with m_path, so it carries no folder part.
        /// </summary>
        private string m_strFileName;
        /// <summary>
        /// Combined with the file name, for example "C:\out" and "Cell" give "C:\out\Cell" before
        /// the suffix.
        /// </summary>
        private string m_path;

        /// <summary>
        /// Only its length is checked here, and a null value would throw at that check rather than
        /// show the error box.
        /// </summary>
        private string m_cellName;
        private string m_cellTypeName;

        /// <summary>
        /// Supplies the assembly info text, the control compile unit and the control name read
        /// during the build.
        /// </summary>
        private	DLLBuilderInfo m_dllInfo;

        //***************************************************
        //Code Type Declaration Elements
        //***************************************************

		//Algorithm Controls
		private CodeTypeDeclaration ctdAlgs;

		//Cell Interface
		private CodeTypeDeclaration ctdi;

		//Cell
		private CodeTypeDeclaration ctdCell;

        //***************************************************
        //Variables
        //***************************************************

        private List<AlgControlEventData> rtControlAssignments;

        /// <summary>
        /// A builder for the library name in folder path; the cell is named after info.cellName
        /// and its interface after "I" and that name.
        /// </summary>
        public DLLBuilder(DLLBuilderInfo info, string name, string path)
        {
            m_dllInfo = info;
            m_strFileName = name;
            m_path = path;
            m_cellName = info.cellName;
            m_cellTypeName = "I" + info.cellName;
        }




        /// <summary>
        /// Returns nothing, so when bDisplayMessage is false the caller gets no sign of success or
        /// failure.
        /// </summary>
        public void CreateDLL(bool bDisplayMessage)
        {
            // All work happens only when this check returns false; otherwise the method ends
            // silently.
            if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(272))
            {
                // Directory.Exists returns false for a null or empty path, so an unset m_path
                // takes the error branch instead of throwing.
                if ((!System.IO.Directory.Exists(m_path)) || 
					(m_strFileName.Length == 0) ||
					(m_cellName.Length == 0))
                {
                    Analog.Logging.SigmaMessageBox.Show(
						eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24036), 
						eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(532), 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Error);
								 
                    return;
                }

                CSharpCodeProvider cscProvider = new CSharpCodeProvider();
                CompilerParameters cscParameters = new CompilerParameters();

                // The assembly is written to the output path rather than loaded into this process.
                cscParameters.GenerateInMemory = false;
                cscParameters.GenerateExecutable = false;
                // The same path is rebuilt for the success message, so the two must stay in step.
                cscParameters.OutputAssembly = System.IO.Path.Combine(m_path, m_strFileName) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24156);
				
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24168));
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14766));
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14790));
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14824));
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14864));
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24194));
                
				cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24222));
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24248));
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24276));
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24306));
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24344));
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14824));
				
                cscParameters.ReferencedAssemblies.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24384));


                // The expression to be compiled.
                string strSource = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24418);

                CodeSnippetCompileUnit cscunit = new CodeSnippetCompileUnit(strSource);

                // The info values are pasted into the source text unchanged, with the product name
                // and version each used twice.
                string strSource2 =
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25086) + m_dllInfo.AIProductName +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25142) + m_dllInfo.AIDescription +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25218) + m_dllInfo.AIProductName +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25286) + m_dllInfo.AICopyright +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25358) + m_dllInfo.AIVersion +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25426) + m_dllInfo.AIVersion +
                      eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25502);

                CodeSnippetCompileUnit cscunit2 = new CodeSnippetCompileUnit(strSource2);
                
                // One options object is passed to every generation call, so both source strings
                // are formatted the same way.
                CodeGeneratorOptions cgOptions = new CodeGeneratorOptions();

                cgOptions.BlankLinesBetweenMembers = true;
                cgOptions.BracingStyle = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21808);
                cgOptions.ElseOnClosing = false;
                cgOptions.IndentString = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21814);
                                
                //To Get Code from the Types created
                //This is the code that makes the .cs file
                FormatTheCell();
                FormatTheInterface();
                FormatTheAlgorithm();

                // The Format calls above must run first, because they fill the three declarations
                // added to this namespace.
                CodeNamespace Samples = new CodeNamespace(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25512));
               
                Samples.Types.Add(ctdCell);
                Samples.Types.Add(ctdi);
                Samples.Types.Add(ctdAlgs);

                System.IO.StringWriter writer = new System.IO.StringWriter();

				// All three outputs go to one writer in this order, so the snippets come before
				// the namespace in a single source string.
				cscProvider.GenerateCodeFromCompileUnit(cscunit, writer, cgOptions);
				cscProvider.GenerateCodeFromCompileUnit(cscunit2, writer, cgOptions);
				cscProvider.GenerateCodeFromNamespace(Samples, writer, cgOptions);

                string strCellCode = writer.ToString();

				// close it so we can reuse our writer later
                writer.Close();

				//To Get the Actual View and Control Code
				//This is the part that makes the .cs.designer		

				writer = new System.IO.StringWriter();
				// A fresh writer keeps the control code as a separate source string from the cell
				// code.
				cscProvider.GenerateCodeFromCompileUnit(m_dllInfo.ctrlCompileUnit, writer, cgOptions);
				string strControlCode = writer.ToString();
				writer.Close();
                
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                // BaseDirectory ends with a separator, so GetDirectoryName yields that folder
                // itself, comparable with the folder of this assembly's file.
                string strExePath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
                string strDllPath = System.IO.Path.GetDirectoryName(asm.Location);
                // When the application folder and this assembly's folder differ, both go into the
                // compiler options; otherwise only one is listed.
                if (strExePath != strDllPath)
                {
					cscParameters.CompilerOptions = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25542) + strExePath + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25558) + strDllPath + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25578);
                }
                else
                {
					cscParameters.CompilerOptions = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25542) + strExePath + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25578);
                }

                // The resource name is a relative path built from ctrlName, resolved against the
                // current working directory.
                cscParameters.EmbeddedResources.Add(
                    eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21744) + m_dllInfo.ctrlName + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21784));
                
                // The control code and the cell code compile together into one assembly, so types
                // in one can refer to the other.
                CompilerResults cr = cscProvider.CompileAssemblyFromSource(cscParameters,
                    new string[] { strControlCode, strCellCode });

                // Failures to delete, such as a missing file, are ignored so they never hide the
                // compile result.
                try
                {
                    // remove *.controlname.resources file generated on compilation

                    System.IO.File.Delete(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21744) + m_dllInfo.ctrlName + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(21784));
                }
                catch
                {
                }

                // Errors are scanned for one particular non-warning error number; the first match
                // shows its own message and returns at once.
                if (cr.Errors.HasErrors)
                {
                    foreach (CompilerError CompErr in cr.Errors)
                    {
                        //Seems that .NET 3.5's CodeDOM output is incompatible with external obj. refs.
                        if (CompErr.IsWarning == false && CompErr.ErrorNumber == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25584))
                        {
                            if (bDisplayMessage)
                            {
                                Analog.Logging.SigmaMessageBox.Show(
									eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25600), 
									eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(532), 
									System.Windows.Forms.MessageBoxButtons.OK, 
									System.Windows.Forms.MessageBoxIcon.Error);
								 
                            }

                            return;
                        }
                    }

                    // Reached only when errors exist but none matched that number.
                    if (bDisplayMessage)
                    {
                        Analog.Logging.SigmaMessageBox.Show(
							eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25830), 
							eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(532), 
							System.Windows.Forms.MessageBoxButtons.OK, 
							System.Windows.Forms.MessageBoxIcon.Error);
                    }

                }
                else
                {
                    //Successful Compile
                    if (bDisplayMessage)
                    {
                        // Shows the same full output path that was set as OutputAssembly.
                        Analog.Logging.SigmaMessageBox.Show(
							eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(25962) + System.IO.Path.Combine(m_path, m_strFileName) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(24156), 
							eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(532), 
							System.Windows.Forms.MessageBoxButtons.OK, 
							System.Windows.Forms.MessageBoxIcon.Information);
                    }

                }
            }

        }

    }
}
