/*
 * Turns the three generated type declarations for a custom cell (cell, interface and algorithm)
 * into C# source and compiles them into a DLL on disk. The DLL also gets an embedded control
 * description and the .cs files found under the application's directories. CreateDLL checks the
 * output location first. It then calls the three Format methods, which fill the shared
 * CodeTypeDeclaration fields. It renders the header, the namespace and the control compile unit
 * into two source strings, compiles them, deletes the temporary control file and reports the
 * result in a message box unless told to stay silent.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection; 
using System.Windows.Forms; 
using Microsoft.CSharp;
using System.IO;
using Analog.Logging;

namespace SharcDesignerVDSP
{
	/// <summary>
	/// Builds a cell type DLL from the generated cell, interface and algorithm code.
	/// </summary>
    public partial class DLLBuilder
	{

        /// <summary>
        /// The output path is built by plain concatenation of m_path, m_strFileName and ".dll", so
        /// m_path must end with a directory separator for the DLL to land inside that directory.
        /// </summary>
        private String m_strFileName;
        private String m_path;              
        private String m_cellName;          
        private String m_cellTypeName;
        private DLLBuilderInfo m_dllInfo;
        /// <summary>
        /// CreateDLL adds ctdAlgs, ctdi and ctdCell to the namespace right after FormatTheCell,
        /// FormatTheInterface and FormatTheAlgorithm run, so those calls must fill these fields
        /// first.
        /// </summary>
        private System.CodeDom.CodeTypeDeclaration ctdAlgs;
        private System.CodeDom.CodeTypeDeclaration ctdi;
        private System.CodeDom.CodeTypeDeclaration ctdCell;
        private List<AlgControlEventData> rtControlAssignments = new List<AlgControlEventData>();

        /// <summary>
        /// This method is going to take the information that is collected and create the 
        /// actual DLL from the given information.
        /// </summary>
        public void CreateDLL(bool bDisplayMessage)
        {
            //Make sure file name is at least 1 letter long and directory exists
            if(!Directory.Exists(m_path) || m_strFileName.Length == 0 || m_cellName.Length == 0)
            {
                // Any failed check returns before compiling, so no DLL is written and the control
                // file is left in place.
                Analog.Logging.SigmaMessageBox.Show("The directory or file name was not valid.  Please check these fields and try again.", "Sigma Studio Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            

            //Setup parameters for the DLL
            Microsoft.CSharp.CSharpCodeProvider cscp = new Microsoft.CSharp.CSharpCodeProvider();		//Create provider to create the DLL
            CompilerParameters cpParms = new CompilerParameters();			//Create a set of compiler parameters to set options about our DLL
            
            // Writes a class library to the OutputAssembly path instead of keeping an in-memory
            // assembly or building an executable.
            cpParms.GenerateInMemory = false;
            cpParms.GenerateExecutable = false;
            cpParms.OutputAssembly = m_path + m_strFileName + ".dll";

            // Both generated sources compile only against these assemblies, so any type used by
            // the generated cell, interface, algorithm or control code must come from one of them.
            cpParms.ReferencedAssemblies.Add("System.dll");
            cpParms.ReferencedAssemblies.Add("SharcPubLib.dll");
            cpParms.ReferencedAssemblies.Add("System.Design.dll");
            cpParms.ReferencedAssemblies.Add("System.Drawing.dll");          
            cpParms.ReferencedAssemblies.Add("System.Xml.dll");
            cpParms.ReferencedAssemblies.Add("System.Data.dll");
            cpParms.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            cpParms.ReferencedAssemblies.Add("BaseLib.dll");
            cpParms.ReferencedAssemblies.Add("DataLib.dll");
            cpParms.ReferencedAssemblies.Add("FixIntLib.dll");
            cpParms.ReferencedAssemblies.Add("CustomControls.dll");
            cpParms.ReferencedAssemblies.Add("System.Drawing.dll");
            cpParms.ReferencedAssemblies.Add("CommLib.dll");
            // The panel's own controls (MyHSlider, ...) are the designer's; its .ctrl names them there.
            cpParms.ReferencedAssemblies.Add("SharcDesignerVDSP.exe");
                                                                      


            //Create compile units
            string csInterfaceHeaders = "using System;\n"
                        + "using System.IO;\n"
                        + "using System.Xml;\n"
                        + "using System.Collections;\n"
                        + "using System.Windows.Forms;\n"
                        + "using System.Drawing;\n"
                        + "using System.Reflection;\n"
                        + "using System.Resources;\n"
                        + "using System.ComponentModel.Design.Serialization;\n"
                        + "using System.ComponentModel.Design;\n"
                        + "using System.ComponentModel;\n"
                        + "using System.Drawing.Design;\n"
                        + "using GenericLib;\n";


            // Holds only using directives, which are emitted before the namespace so that they
            // head the single cell source string.
            CodeSnippetCompileUnit csCellInterface = new CodeSnippetCompileUnit(csInterfaceHeaders);

            // These options change only the layout of the generated text, not the compiled result.
            CodeGeneratorOptions opts = new CodeGeneratorOptions();
            opts.BlankLinesBetweenMembers = true;
            opts.BracingStyle = "C";
            opts.ElseOnClosing = false;
            opts.IndentString = "\t";


            //Create our cell -
            //This code is only created ONCE and will be shared between all cell instance.            
            FormatTheCell();
            //Create our interface
            FormatTheInterface();
            //Create our algorithm
            FormatTheAlgorithm();
                        
            

            // All three generated types share the namespace "Instantiators".
            CodeNamespace instNamespace = new CodeNamespace("Instantiators");                                                        
            instNamespace.Types.Add(ctdCell);
            instNamespace.Types.Add(ctdi);
            instNamespace.Types.Add(ctdAlgs);            

            //Create source code string by converting the total code structure into a string of text
            StringWriter swCell = new StringWriter();
            // The header and the namespace go into the same writer, so the cell, interface and
            // algorithm compile as one source file.
            cscp.GenerateCodeFromCompileUnit(csCellInterface, swCell, opts);
            cscp.GenerateCodeFromNamespace(instNamespace, swCell, opts);
            string strCell = swCell.ToString();
            swCell.Close();

            //Create footprint control string by converting the total code structure into a string of text
            StringWriter swCtrl = new StringWriter();
            // The control compile unit supplied in m_dllInfo becomes a second, separate source.
            cscp.GenerateCodeFromCompileUnit(m_dllInfo.ctrlCompileUnit, swCtrl, opts);
            string strCtrl = swCtrl.ToString();
            swCtrl.Close();




            //Set cpParms to be an XML Defined DLL
            Assembly asm = Assembly.GetExecutingAssembly();
            // GetDirectoryName drops the trailing separator of BaseDirectory so that it can be
            // compared with the folder of the running assembly.
            string directoryName = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory);
            string execDir = System.IO.Path.GetDirectoryName(asm.Location);

            if(directoryName != execDir)
            {
                // When the two folders differ, for example an application base of C:\App and an
                // assembly in C:\App\bin, /recurse compiles every .cs file under both trees into
                // the DLL. When they are equal, the second branch scans the tree only once.
                cpParms.CompilerOptions = "/recurse:" + directoryName + @"\*.cs"
                              + " /recurse:"   + execDir + @"\*.cs"
                              + " /r:CommLib.dll";
            }
            else
            {
                cpParms.CompilerOptions = "/recurse:" + directoryName + @"\*.cs"
                              + " /r:CommLib.dll";
            }
            // The host assemblies named by file above are looked up in the program's folder, since
            // the current directory is the one holding the build's temporary files.
            cpParms.CompilerOptions += " /lib:" + execDir;
                                                        


            //Add embedded resources to XML Defined DLL
            cpParms.EmbeddedResources.Add(m_dllInfo.ctrlName + ".ctrl");
            
            
                        
            //Define the strings to create source files
            string[] strSources = {strCtrl, strCell};
            

            //Create assembly from source
            CompilerResults cr = cscp.CompileAssemblyFromSource(cpParms, strSources);
                                    
            
            //We can delete the resource file here since it is embedded within
            //our assembly (xml defined dlls use it)
            try
            {
                // Runs whether or not compilation succeeded. It uses the same relative name as the
                // embedded resource, so it resolves against the current working directory, and a
                // failed delete is ignored so that it cannot block the report below.
                System.IO.File.Delete(m_dllInfo.ctrlName + ".ctrl");
            }
            catch
            {
            }
                                                
            //Generate any compiler errors
            if(cr.Errors.HasErrors)
            {                 
                // The loop returns at the first non-warning CS0169 entry and shows the
                // missing-form-code message instead of the generic one.
                foreach (CompilerError ce in cr.Errors) 
                {                    
                    if (ce.IsWarning == false && ce.ErrorNumber == "CS0169")  
                    {
                        if(bDisplayMessage)
                            Analog.Logging.SigmaMessageBox.Show("An attempt was made to save a cell with missing form code.  Please use the Save As function to save this cell.", "Sigma Studio Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                                         
                        return;
                    }                    
                }      

                // Every other error set gets one generic message, and the individual compiler
                // errors are not shown to the user.
                if(bDisplayMessage)
                    Analog.Logging.SigmaMessageBox.Show("There was an error creating your cell, please ensure that all of the code " +
                        "in your cell is valid, save your file under another name and try again.", "Sigma Studio Error", MessageBoxButtons.OK, MessageBoxIcon.Error);               
                                
                return;
            }
            else
            {
                // The reported path is the same concatenation used for OutputAssembly. When
                // bDisplayMessage is false, neither success nor failure is reported.
                if(bDisplayMessage)
                    Analog.Logging.SigmaMessageBox.Show("Cell was successfully generated in " + m_path + m_strFileName + ".dll", "Sigma Studio Message", MessageBoxButtons.OK, MessageBoxIcon.Information);                
            }
                
        }
    }
}
