/*
 * Builds external code modules by finding a toolchain-specific type among the loaded assemblies
 * and constructing it. Writes the master bypass flag to the chip as a four-byte value. Audits the
 * algorithm plug-in versions used by this IC. The audit walks every cell in the document and
 * compares each algorithm's loaded version with the version saved in the schematic, using
 * three-part versions from GetSubVersion and two lists of compatible versions as fallbacks.
 * Mismatched, corrupted, unsupported and legacy algorithms become rows for CompatibilityDialog,
 * and every distinct algorithm adds a four-entry record to a flat list that
 * DisplayPlugInLoadSummary prints to the compiler output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using Analog.Logging;

namespace SharcPubLib
{
    /// <summary>
    /// An IC that has a Sharc accesible in the cross bar.
    /// </summary>
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>
        /// Finds a type named MyExtensions in the entry assembly by reflection, creates it with its
        /// parameterless constructor, and calls its GetCurrentToolchain method with no arguments,
        /// casting the result to a string. Any failure along the way is swallowed and the empty
        /// string is returned, for example a missing entry assembly, type or method, or a result
        /// that is not a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetDefaultToolChain()
        {
            // Stays empty unless every reflective step succeeds.
            string s = string.Empty;
            try
            {
                Assembly ass = Assembly.GetEntryAssembly();
                Type type = ass.GetType("MyExtensions");
                object myExt = Activator.CreateInstance(type);
                MethodInfo metInfo = type.GetMethod("GetCurrentToolchain");
                object result = metInfo.Invoke(myExt, null);

                s = (string)result;
            }
            catch
            {
            }
            return s;
        }
        /// <summary>
        /// Runs the external-module build for the document's active toolchain and returns true on
        /// success. The build is done by constructing a RELOCSharcIC_RR or RELOCSharcIC_FR
        /// instance. The object is then discarded, so all its work happens inside the constructor,
        /// and any exception it throws becomes a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool BuildExternalModule(string input, string output)
        {
            bool retVal = true;
            // Read from the design document, not from GetDefaultToolChain. A name beginning with
            // "RR" selects the RR type, and any other name selects the FR type.
            string toolChain = (_doc as IDesignDoc).ActiveToolChain;
            // Searches every assembly loaded in the application domain, so the chosen type must
            // already be loaded. The first assembly that defines it wins.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly assem =
                toolChain.StartsWith("RR") ? assemblies.FirstOrDefault(a => a.GetType("SharcPubLib.RELOCSharcIC_RR", false) != null) :
                assemblies.FirstOrDefault(a => a.GetType("SharcPubLib.RELOCSharcIC_FR", false) != null);

            // If no loaded assembly defines the type, nothing is built and false is returned.
            if (assem != null)
            {
                // Resolved again from the found assembly with the same prefix test, so it is the
                // type the search matched.
                Type type =
                   toolChain.StartsWith("RR") ? assem.GetType("SharcPubLib.RELOCSharcIC_RR", false) :
                   assem.GetType("SharcPubLib.RELOCSharcIC_FR", false);
                // Setting the document's toolchain is inside the try, so a failure there also
                // yields false.
                try
                {
                    (_doc as IDesignDoc).SetSHARCToolChain(toolChain);
                    string dynDLLPath = (_doc as IDesignDoc).DYNDLLPath;
                    // The FR constructor receives a fourth argument, the document's DYNDLLPath.
                    // The RR constructor receives only input, output and the flag. If no
                    // constructor matches, CreateInstance throws, which the catch turns into
                    // false.
                    if (!toolChain.StartsWith("RR"))
                    {
                        Activator.CreateInstance(type, new object[] { input, output, true, dynDLLPath });
                    }
                    else
                    {
                        Activator.CreateInstance(type, new object[] { input, output, true });
                    }
                }
                catch
                {
                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Method to handle master bypass changes
        /// </summary>
        /// <param name="bBypassFlag"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ManageMasterBypass(bool bBypassFlag)
        {
            // Builds one write package addressed to this IC for the SIG_DIFEN parameter, with mode
            // 0, and hands it to the base class Write.
            Package p = new Package(this, this, 0, 4);
            // Convert.ToInt32 maps true to 1 and false to 0. BitConverter gives little-endian
            // bytes on Windows, so reversing puts the most significant byte first: true becomes 00
            // 00 00 01 and false becomes 00 00 00 00.
            p.values = (BitConverter.GetBytes(Convert.ToInt32(bBypassFlag)).Reverse()).ToArray();
            p.parameterName = "SIG_DIFEN";
            p.FriendlyName = "SIG_DIFEN";
            p.mode = 0x00000000;
            base.Write(p);
        }

        //Validates the plug in version with the compiler output plug in version and shows a warning message box
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CheckPlugInCompatibility(List<string> aSchematicAssembly)
        {
            // Runs only when DEBUG is true; otherwise the method does nothing, and no summary is
            // written either. Only algorithms that are BaseSharcAlgorithm, implement ISharcExt,
            // and carry this IC's Name as their DspName are examined.
            if (DEBUG)
            {
                // friendlyNameList records each FriendlyName already handled, so an algorithm that
                // repeats is reported once. invalidPlugIn and legacyPlugIn hold ListViewItem rows
                // for the dialog. fullPlugInList is flat and is read in groups of four: module
                // name, plug-in file name, saved version, loaded version.
                ArrayList friendlyNameList = new ArrayList();
                ArrayList invalidPlugIn = new ArrayList();
                ArrayList legacyPlugIn = new ArrayList();
                ArrayList fullPlugInList = new ArrayList();
                foreach (object obj in _doc)
                {
                    if (obj is BaseCell)
                    {
                        foreach (BaseAlgorithm algo in ((obj as BaseCell).AlgStack))
                        {
                            // Both compatible-version lists must be non-null. Otherwise the
                            // algorithm is skipped and appears neither in the dialog nor in the
                            // summary.
                            if (algo is BaseSharcAlgorithm && (algo as BaseSharcAlgorithm).CompatiblePlugInVersions != null
                                && (algo as BaseSharcAlgorithm).SaveCompatiblePlugInVersions != null 
                                && (algo as BaseSharcAlgorithm).DspName == this.Name && (algo as BaseSharcAlgorithm) is ISharcExt)
                            {
                                Assembly ass = algo.GetType().Assembly;
                                bool IsDSPCompatible = false;
                                bool IsPlugInCompatible = false;
                                bool IsLegacySchematic = CheckLegacySchematic(algo);
                                string plugInName = Path.GetFileName(ass.Location);
                                System.Version plugInVersion = GetSubVersion((algo as BaseSharcAlgorithm).PlugInVersion);
                                if ((algo as BaseSharcAlgorithm).PlugInVersion == "0.0.0")
                                {
                                    plugInVersion = GetSubVersion(ass.GetName().Version);
                                }
                                // The saved version comes from the schematic. For a legacy
                                // schematic, which has no compatibility info, it is taken instead
                                // from the matching entry of aSchematicAssembly.
                                System.Version compDspVersion = GetSubVersion((algo as BaseSharcAlgorithm).SavePlugInVersion);
                                if (IsLegacySchematic)
                                {
                                  compDspVersion = GetAssemblyVersion(ass, aSchematicAssembly);
                                }
                                // object.Equals is used because either version can be null when
                                // GetSubVersion fails to parse. Two nulls count as equal.
                                if (object.Equals(plugInVersion, compDspVersion))
                                {
                                    IsPlugInCompatible = true;
                                }
                                // True when the algorithm has neither DLM nor DLM_VISA entries.
                                // Such algorithms are listed as "Not supported".
                                IsDSPCompatible = IsVDSPPlugIn(algo);

                                if (IsPlugInCompatible == false && compDspVersion != new System.Version("0.0.0") && _is_frozen == false)
                                {
                                    try
                                    {
                                        foreach (string loaderDspVersion in (algo as BaseSharcAlgorithm).CompatiblePlugInVersions)
                                        {
                                            System.Version comp_LoaderDspVersion = GetSubVersion(loaderDspVersion);
                                            if (object.Equals(comp_LoaderDspVersion, compDspVersion))
                                            {
                                                IsPlugInCompatible = true;
                                                break;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Second fallback, in the other direction: the loaded version is
                                // accepted if it appears in SaveCompatiblePlugInVersions, the list
                                // stored with the schematic. It is also skipped when the IC is
                                // frozen.
                                if(IsPlugInCompatible == false && _is_frozen == false)
                                {
                                    try
                                    {
                                        foreach (string LoaderPlugInVersion in (algo as BaseSharcAlgorithm).SaveCompatiblePlugInVersions)
                                        {
                                            System.Version comp_LoaderPlugInVersion = GetSubVersion(LoaderPlugInVersion);
                                            if (object.Equals(comp_LoaderPlugInVersion, plugInVersion))
                                            {
                                                IsPlugInCompatible = true;
                                                break;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Only the first algorithm with a given FriendlyName is examined
                                // further; later ones with the same name add nothing.
                                if (!friendlyNameList.Contains((algo as BaseSharcAlgorithm).FriendlyName))
                                {
                                    //The plug-ins, which are not compatible with the Compiler plugins
                                    if (IsPlugInCompatible == false || (algo as BaseSharcAlgorithm).bCorruptSerInfo || IsDSPCompatible)
                                    {
                                        // A row is reported when the version check failed, the
                                        // serialized info is flagged as corrupt, or the algorithm
                                        // is unsupported. Each row and each record starts with the
                                        // module name and the plug-in file name; the row's next
                                        // two columns are the saved and loaded versions.
                                        System.Windows.Forms.ListViewItem li = new System.Windows.Forms.ListViewItem(GetModuleName(obj as BaseCell));
                                        li.SubItems.Add(plugInName);
                                        fullPlugInList.Add(GetModuleName(obj as BaseCell));
                                        fullPlugInList.Add(plugInName);
                                        // For a frozen IC the branches are tried in this order:
                                        // unsupported, corrupted, no saved version, any other
                                        // mismatch. Unsupported and corrupted rows go to the
                                        // legacy list, and the others go to the invalid list.
                                        if (_is_frozen)
                                        {
                                            if (IsDSPCompatible)
                                            {
                                                li.SubItems.Add("n/a");
                                                li.SubItems.Add("Not supported");
                                                fullPlugInList.Add("n/a");
                                                fullPlugInList.Add("Not supported");
                                                legacyPlugIn.Add(li);
                                            }
                                            else if((algo as BaseSharcAlgorithm).bCorruptSerInfo)
                                            {
                                                // Corrupted entries show "corrupted" in place of the
                                                // saved version.
                                                li.SubItems.Add("corrupted");
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add("corrupted");
                                                legacyPlugIn.Add(li);
                                            }
                                            else if(compDspVersion == new System.Version("0.0.0"))
                                            {
                                                li.SubItems.Add("n/a");
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add("n/a");
                                                invalidPlugIn.Add(li);
                                            }
                                            else if (IsPlugInCompatible == false)
                                            {
                                                li.SubItems.Add(compDspVersion.ToString());
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add(compDspVersion.ToString());
                                                invalidPlugIn.Add(li);
                                            }
                                        }
                                        else 
                                        {
                                            // When the IC is not frozen, a saved version older
                                            // than the loaded one is a mismatch. A legacy
                                            // schematic is listed as legacy with "n/a". Anything
                                            // else falls through to the invalid list, including a
                                            // saved version newer than the loaded one or a saved
                                            // version of 0.0.0.
                                            if(IsDSPCompatible)
                                            {
                                                li.SubItems.Add("n/a");
                                                li.SubItems.Add("Not supported");
                                                fullPlugInList.Add("n/a");
                                                fullPlugInList.Add("Not supported");
                                                legacyPlugIn.Add(li);
                                            }
                                            else if ((algo as BaseSharcAlgorithm).bCorruptSerInfo)
                                            {
                                                li.SubItems.Add("corrupted");
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add("corrupted");
                                                legacyPlugIn.Add(li);
                                            }
                                            else if (compDspVersion < plugInVersion && compDspVersion != new System.Version("0.0.0"))
                                            {
                                                li.SubItems.Add(compDspVersion.ToString());
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add(compDspVersion.ToString());
                                                invalidPlugIn.Add(li);
                                            }
                                            //Legacy Schematic
                                            else if (IsLegacySchematic)
                                            {
                                                li.SubItems.Add("n/a");
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add("n/a");
                                                legacyPlugIn.Add(li);
                                            }
                                            //Missing Metadata
                                            else
                                            {
                                                li.SubItems.Add(compDspVersion.ToString());
                                                li.SubItems.Add(plugInVersion.ToString());
                                                fullPlugInList.Add(compDspVersion.ToString());
                                                invalidPlugIn.Add(li);
                                            }
                                        }
                                        // Supported algorithms finish their four-entry record with
                                        // the loaded version prefixed by "Compiler Plugins".
                                        // Unsupported ones already added their last two entries.
                                        if(!IsDSPCompatible)
                                        {
                                            fullPlugInList.Add("Compiler Plugins" + plugInVersion.ToString());
                                        }
                                        friendlyNameList.Add((algo as BaseSharcAlgorithm).FriendlyName);
                                        // Skips the compatible-algorithm block below, whose name
                                        // check would now fail anyway.
                                        continue;
                                    }
                                }
                                //Valid plug-ins - not displayed on the warning dialog box but added to the full plugin list
                                if (!friendlyNameList.Contains((algo as BaseSharcAlgorithm).FriendlyName))
                                {
                                    // A compatible algorithm adds its full record: module name,
                                    // plug-in file name, saved version, loaded version.
                                    fullPlugInList.Add(GetModuleName(obj as BaseCell));
                                    fullPlugInList.Add(plugInName);
                                    fullPlugInList.Add(compDspVersion.ToString());
                                    fullPlugInList.Add(plugInVersion.ToString());
                                    friendlyNameList.Add((algo as BaseSharcAlgorithm).FriendlyName);
                                }
                            }
                        }
                    }
                }
                // The dialog appears only when at least one row was collected; the summary below
                // is written either way.
                if (legacyPlugIn.Count > 0 || invalidPlugIn.Count > 0)
                {
                    CompatibilityDialog dlg = new CompatibilityDialog(invalidPlugIn, legacyPlugIn, _is_frozen);
                    // With dialogs suppressed, the dialog object is used only to produce its text
                    // summary for a message box, so no modal window opens.
                    if(SigmaMessageBox.SuppressDialogs)
                    {
                        SigmaMessageBox.Show(dlg.GetResultSummary(_is_frozen), "Compatibility Warning", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand,
                            MessageBoxDefaultButton.Button3);
                    }
                    else
                    {
                         dlg.ShowDialog();
                         try
                         {
                             // Calls a ShowCompatibilityDialog method on the document by late
                             // binding, so a document type without that method throws
                             // MissingMethodException instead of failing to compile.
                             typeof(Document).InvokeMember("ShowCompatibilityDialog", System.Reflection.BindingFlags.InvokeMethod,
                                              null, base.Document, null);
                         }
                         catch (MissingMethodException)
                         { 
                             //this exception comes if the parent doc is document user. do nothing in this case
                         }
                    }
                    
                }
                DisplayPlugInLoadSummary(fullPlugInList,_is_frozen);
            }
        }

        /// <summary>
        /// Sends a text table built from fullPlugInList to the compiler output, one line per
        /// four-entry record. The plug-in file name, the second entry, is not printed. For example,
        /// record {"Gain","x.dll","1.0.0","1.0.0"} prints "1  Gain  1.0.0  1.0.0". Any exception is
        /// swallowed, and because sending is the last step in the try, nothing is sent in that
        /// case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayPlugInLoadSummary(ArrayList fullPlugInList, bool isFrozen)
        {
            if (SIGMASTUDIOVERSION < 210)
            {
                return;
            }
            List<string> data = new List<string>();
            int serial = 0;
            try
            {
                // An empty list sends nothing.
                if (fullPlugInList.Count > 0)
                {
                        // Frozen and non-frozen output differ only in the footer header, which
                        // names Call-in and Call-out columns for a frozen IC.
                        if (!isFrozen)
                        {
                            data.Add("Algorithm Plug-in version Summary for " + Name);
                            data.Add("  #    Algorithm Name     Plug-in Module               Compiler Plug-ins  Editor Plug-in ");
                            for (int i = 0; i < fullPlugInList.Count; i += 4)
                            {
                                // serial is pre-incremented, so numbering starts at 1.
                                data.Add(++serial + "  " + fullPlugInList[i] + "  " + fullPlugInList[i + 2] + "  " + fullPlugInList[i + 3]);
                            }
                            data.Add("  #    Algorithm Name     Plug-in Module               Compiler Plug-ins  Editor Plug-in");
                            data.Add("------ ------------------ -------------------------- ------------------ -----------------------");
                            data.Add("");
                            data.Add("");
                        }
                        else
                        {
                            data.Add("Algorithm Plug-in version Summary for " + Name);
                            data.Add("  #    Algorithm Name     Plug-in Module               Compiler Plug-ins  Editor Plug-in ");
                            for (int i = 0; i < fullPlugInList.Count; i += 4)
                            {
                                data.Add(++serial + "  " + fullPlugInList[i] + "  " + fullPlugInList[i + 2] + "  " + fullPlugInList[i + 3]);
                            }
                            data.Add("  #    Algorithm Name     Plug-in Module               Call-in   Call-out ");
                            data.Add("------ ------------------ -------------------------- ------------------ -----------------------");
                            data.Add("");
                            data.Add("");
                        }
                        (_doc as IDesignDoc).SendCompilerOutputText(data);
                 }
                }
            catch
            {
            }
        }
        /// <summary>
        /// This method will return true for VDSP plugins
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsVDSPPlugIn(object obj)
        {
            // Returns true when both the DLM and DLM_VISA collections are empty. Any exception
            // gives false, for example when obj is not a BaseSharcAlgorithm and the cast yields
            // null.
            bool bEdit = false;
            try
            {
                if ((obj as BaseSharcAlgorithm).DLM.Count == 0 && (obj as BaseSharcAlgorithm).DLM_VISA.Count == 0)
                {
                    bEdit = true;
                }
            }
            catch
            {
            }
            return bEdit;
        }
        /// <summary>
        /// This method is for getting the comparative string of the given complied plug in version
        /// </summary>
        /// <param name="_version"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Version GetSubVersion(string _version)
        {
            System.Version version = new System.Version();
            try
            {
                version = new System.Version(_version);
            }
            catch
            {
                return null;
            }
            return new System.Version(version.Major >= 0 ? version.Major : 0, version.Minor >= 0 ? version.Minor : 0, version.Build >= 0 ? version.Build : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// This method is for getting a string of comparative plug in version.
        /// </summary>
        /// <param name="_version"></param>
        /// <returns></returns>
        private System.Version GetSubVersion(System.Version _version)
        {
            return new System.Version(_version.Major >= 0 ? _version.Major : 0, _version.Minor >= 0 ? _version.Minor : 0, _version.Build >= 0 ? _version.Build : 0);
        }
        /// <summary>
        /// Get plugin version from design doc
        /// </summary>
        /// <param name="asm"></param>
        /// <param name="aAssemblyList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Version GetAssemblyVersion(Assembly asm, List<string> aAssemblyList)
        {
            System.Version version = new System.Version();
            AssemblyName assemblyName = asm.GetName();
            foreach (string name in aAssemblyList)
            {
                AssemblyName designDocAssemblyName = new AssemblyName(name);
                if (assemblyName.Name == designDocAssemblyName.Name)
                {
                    version = GetSubVersion(designDocAssemblyName.Version);
                    break;
                }
            }
            return version;
        }
        /// <summary>
        /// This method is for checking whether the algorithm is part of a legacy schematic
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLegacySchematic(object obj)
        {
            // True only when the algorithm's bCompatibilityInfoAbsent is set. The audit treats
            // such an algorithm as coming from a legacy schematic.
            bool bRet = false;
            if ((obj as BaseSharcAlgorithm).bCompatibilityInfoAbsent)
            {
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Method for getting the plugin name for reporting purpose
        /// </summary>
        /// <param name="algType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetModuleName(BaseCell algType)
        {
            // Reads the DescriptionAttribute of the cell through TypeDescriptor to fill the
            // module-name column of the report. Any exception gives "Unknown".
            try
            {
                AttributeCollection attributes = TypeDescriptor.GetAttributes(algType);
                return ((DescriptionAttribute)(attributes[typeof(DescriptionAttribute)])).Description;
            }
            catch
            {
                return "Unknown";
            }
        }
    }
}
