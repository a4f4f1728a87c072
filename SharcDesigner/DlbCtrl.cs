/*
 * Implements a user control that lets the user pick an audio module from a build-settings (SSG)
 * XML file or, for older project data, from an object library, and then gathers what a loadable
 * module build needs. Loading an SSG checks its build type and lists its sample-based (SA) and
 * block-based (BA) modules. Selecting an entry runs a fixed pipeline: resolve the source object
 * files, set the processor family, then read the timestamp, pins, exported symbols, parameters and
 * code word size, and finally raise SelectMethodChanged. GetAssemblyInfo later fills a
 * DLLBuilderInfo, either from raw image bytes or from code and relocation tables linked through
 * ELFObjFileManager. Save and LoadData persist the selection, and a restored selection stays
 * locked until the user releases it. The flags IsDLM, bStartFromDLB and bBlockAlgo are set while
 * loading and selecting, and they decide which source every later step reads.
 */
using System;
using System.Windows.Forms;
using SharcPubLib;
using Analog.Logging;
using System.Collections;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Text;
using System.ComponentModel;
using System.Reflection;


namespace SharcDesigner
{
    /// <summary>
    /// Keeps all selection and build state in fields, and the private steps pass data to each other
    /// through those fields rather than through parameters, so the order in which they run matters
    /// as much as what each one does.
    /// </summary>
    public class DlbCtrl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.ListBox lbExtModules;
        private System.Windows.Forms.ListBox lbSharedLibs;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnLoadXML;
        private System.Windows.Forms.Button btnAddLib;
        private System.Windows.Forms.Button btnRemoveLib;
        private System.Windows.Forms.Button btnReleaseLock;


        /// <summary>
        /// Raised after the module list is refilled, after a selection finishes and after ClearAll,
        /// so listeners can re-read the public properties at each of those points.
        /// </summary>
        public event EventHandler SelectMethodChanged;
        /// <summary>
        /// Raised when the user clicks the entry that is already the current selection; in that
        /// case the selection pipeline does not run again.
        /// </summary>
        public event EventHandler ShowModuleProperty;

        /// <summary>
        /// Holds one data type code per input pin. When read from the SSG, the codes are 0 for 32B,
        /// 1 for 24B, 2 for 16B and 3 for 8B; when read from a library, they are the raw integers
        /// of the pin section.
        /// </summary>
        public int[] IPPinType;
        /// <summary>
        /// Output pin counterpart of IPPinType, filled in the same order and with the same codes.
        /// </summary>
        public int[] OPPinType;

        //Arraylist for the contents of the binary file
        ArrayList Code;

        /// <summary>
        /// Second code image taken from the linked module info, formatted like Code as quoted hex
        /// words.
        /// </summary>
        ArrayList CodeB;

        ArrayList RelInfo;
        /// <summary>
        /// Relocations of the data section against code and against data; each list is a count
        /// entry followed by the raw values.
        /// </summary>
        ArrayList DtaSectCodeRelInfo;
        ArrayList DtaSectDataRelInfo;
        /// <summary>
        /// GlobTab holds the integers of the module table, and GlobBuff holds the buffer count, the
        /// end offset, and then each buffer name with its offset.
        /// </summary>
        ArrayList GlobTab;
        ArrayList GlobBuff;

        /// <summary>
        /// Module names split by processing kind; FillModuleList shows the sample list first, then
        /// the block list.
        /// </summary>
        ArrayList alSampleModules;
        ArrayList alBlockModules;
        /// <summary>
        /// While true, every click in the module list is reverted to PreviousSelect. It is set when
        /// a project load restores a selection, and cleared by Release Lock, by ClearAll or by the
        /// start of a new project load.
        /// </summary>
        private bool bSelectionLocked;


        /// <summary>
        /// Reads sections, machine types, timestamps and symbol dependencies from object libraries
        /// for every library-based step.
        /// </summary>
        ELFObjFileManager extSect;



        /// <summary>
        /// True when the module code uses the SWC word size. In that case GetModuleCode groups code
        /// bytes two at a time instead of six.
        /// </summary>
        private bool IsVISA;
        /// <summary>
        /// True when the module is a prebuilt binary image rather than linked library code;
        /// ValidateSourceFiles clears it when the SSG gives the module an OutputType.
        /// </summary>
        public bool IsDLM;
        private bool bBlockAlgo;
        /// <summary>
        /// Stays -1 until a build fills it, either from the linked module info or from
        /// ReadInitOffset, which returns 1 or -1.
        /// </summary>
        private long nInitCodeOffset;
        /// <summary>
        /// True only while LoadDataOldScheme runs; it makes the selection steps read pins and
        /// parameters from the library instead of the SSG.
        /// </summary>
        private bool bStartFromDLB;

        /// <summary>
        /// Archive timestamp characters, compared with string.Compare against the library's current
        /// stamp during an old-layout load.
        /// </summary>
        private char[] timestamp;

        /// <summary>
        /// Exported symbol names, each stored as a quoted string followed by a comma and a space.
        /// </summary>
        ArrayList ExternalSymbol;
        /// <summary>
        /// ParamInfo objects for the selected module, exposed through ParameterInfo.
        /// </summary>
        ArrayList ParamInfo;



        /// <summary>
        /// Processor family name chosen by GetMachineType; GetDSPs turns it into the device list
        /// for the build.
        /// </summary>
        string ProcFamily;
        /// <summary>
        /// List text of the last selection that ran the whole pipeline; clicking that text again
        /// only raises ShowModuleProperty.
        /// </summary>
        private string PreviousSelect;
        /// <summary>
        /// Base directory for turning the SSG path into a relative path when saving; it is set from
        /// the current directory on load and on save-as.
        /// </summary>
        string SavePath;
        /// <summary>
        /// Directory, file name and combined path of the main source object; the SWC fields below
        /// hold the same three for the SWC image.
        /// </summary>
        private string _SourceObjectPath;
        private string _SourceObjectFile;
        private string _SourceObject;
        private string _SourceObjectSWCFile;
        private string _SourceObjectSWCPath;
        private string _SourceObjectSWC;
        /// <summary>
        /// Full path, directory and file name of the chosen SSG file.
        /// </summary>
        private string _SelectedXMLFile;
        private string _SelectedXMLPath;
        private string _SelectedXML;
        private string _SelectedModule;
        /// <summary>
        /// Full paths of the extra libraries, kept index-parallel with the items of lbSharedLibs so
        /// that a removal can use the same index for both.
        /// </summary>
        private List<string> _sharedliblist;
        private System.ComponentModel.IContainer components = null;

        #region Initialise
        /// <summary>
        /// Builds the two-tab layout and hooks the module list's SelectedValueChanged to
        /// AlgoList_Selection_Changed. Because of that hook, assigning SelectedItem in code also
        /// runs the whole selection pipeline.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbExtModules = new System.Windows.Forms.ListBox();
            this.btnLoadXML = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnReleaseLock = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lbSharedLibs = new System.Windows.Forms.ListBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnRemoveLib = new System.Windows.Forms.Button();
            this.btnAddLib = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbExtModules
            // 
            this.lbExtModules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbExtModules.FormattingEnabled = true;
            this.lbExtModules.Location = new System.Drawing.Point(3, 28);
            this.lbExtModules.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lbExtModules.Name = "lbExtModules";
            this.lbExtModules.Size = new System.Drawing.Size(186, 173);
            this.lbExtModules.TabIndex = 9;
            this.lbExtModules.SelectedValueChanged += new System.EventHandler(this.AlgoList_Selection_Changed);
            // 
            // btnLoadXML
            // 
            this.btnLoadXML.AutoSize = true;
            this.btnLoadXML.Location = new System.Drawing.Point(5, 9);
            this.btnLoadXML.Name = "btnLoadXML";
            this.btnLoadXML.Size = new System.Drawing.Size(83, 23);
            this.btnLoadXML.TabIndex = 8;
            this.btnLoadXML.Text = "Load Library";
            this.btnLoadXML.UseVisualStyleBackColor = true;
            this.btnLoadXML.Click += new System.EventHandler(this.LoadXML_Button_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.tabControl1.MinimumSize = new System.Drawing.Size(200, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(200, 274);
            this.tabControl1.TabIndex = 11;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lbExtModules);
            this.tabPage1.Controls.Add(this.panel3);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(192, 248);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Algorithms";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnReleaseLock);
            this.panel3.Controls.Add(this.btnLoadXML);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(3, 206);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(186, 39);
            this.panel3.TabIndex = 11;
            // 
            // btnReleaseLock
            // 
            this.btnReleaseLock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReleaseLock.AutoSize = true;
            this.btnReleaseLock.Enabled = false;
            this.btnReleaseLock.Location = new System.Drawing.Point(98, 9);
            this.btnReleaseLock.Name = "btnReleaseLock";
            this.btnReleaseLock.Size = new System.Drawing.Size(83, 23);
            this.btnReleaseLock.TabIndex = 9;
            this.btnReleaseLock.Text = "Release Lock";
            this.btnReleaseLock.UseVisualStyleBackColor = true;
            this.btnReleaseLock.Click += new System.EventHandler(this.ReleaseLock_Button_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(186, 25);
            this.panel1.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SHARC Audio Modules";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lbSharedLibs);
            this.tabPage2.Controls.Add(this.panel4);
            this.tabPage2.Controls.Add(this.panel2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(192, 248);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Libraries";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lbSharedLibs
            // 
            this.lbSharedLibs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSharedLibs.FormattingEnabled = true;
            this.lbSharedLibs.Location = new System.Drawing.Point(3, 28);
            this.lbSharedLibs.Name = "lbSharedLibs";
            this.lbSharedLibs.Size = new System.Drawing.Size(186, 173);
            this.lbSharedLibs.TabIndex = 3;
            this.lbSharedLibs.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnRemoveLib);
            this.panel4.Controls.Add(this.btnAddLib);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(3, 205);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(186, 40);
            this.panel4.TabIndex = 2;
            // 
            // btnRemoveLib
            // 
            this.btnRemoveLib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveLib.Location = new System.Drawing.Point(99, 10);
            this.btnRemoveLib.Name = "btnRemoveLib";
            this.btnRemoveLib.Size = new System.Drawing.Size(80, 23);
            this.btnRemoveLib.TabIndex = 4;
            this.btnRemoveLib.Text = "Remove";
            this.btnRemoveLib.UseVisualStyleBackColor = true;
            this.btnRemoveLib.Click += new System.EventHandler(this.RemoveLib_Button_Click);
            // 
            // btnAddLib
            // 
            this.btnAddLib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddLib.Location = new System.Drawing.Point(6, 10);
            this.btnAddLib.Name = "btnAddLib";
            this.btnAddLib.Size = new System.Drawing.Size(80, 23);
            this.btnAddLib.TabIndex = 3;
            this.btnAddLib.Text = "Add";
            this.btnAddLib.UseVisualStyleBackColor = true;
            this.btnAddLib.Click += new System.EventHandler(this.AddLib_Button_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(186, 25);
            this.panel2.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Adspxxx  Libraries";
            // 
            // DlbCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "DlbCtrl";
            this.Size = new System.Drawing.Size(200, 274);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// nInitCodeOffset starts at -1, the same value ReadInitOffset returns when no image has a
        /// Master entry point.
        /// </summary>
        public DlbCtrl()
        {
            //
            // Required for Windows Form Designer support
            //
            nInitCodeOffset = -1;
            InitializeComponent();
            // ParamInfo and the library list must exist before any load, because RefreshLocalFlags
            // clears ParamInfo and the Add and Remove buttons index into the list.
            extSect = new ELFObjFileManager();
            ParamInfo = new ArrayList();
            _sharedliblist = new List<string>();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Button & Control Events
        private void LoadXML_Button_Click(object sender, System.EventArgs e)
        {
            // The chosen path goes straight into _SelectedXML before it is validated; a rejected
            // file puts the previous SSG path back, which the modules still listed from that SSG
            // go on reading.
            string sPreviousXML = _SelectedXML;
            if (!SelectFile("SSG Files (*.SSG)|*.SSG", ref _SelectedXML))
            {
                return;
            }
            if (!LoadFromSelectedXML())
            {
                _SelectedXML = sPreviousXML;
                return;
            }
            _SelectedXMLPath = Path.GetDirectoryName(_SelectedXML);
            _SelectedXMLFile = Path.GetFileName(_SelectedXML);
        }

        /// <summary>
        /// The order of calls below matters: ValidateSelection sets _SelectedModule and bBlockAlgo,
        /// and ValidateSourceFiles sets _SourceObject and IsDLM; every later read depends on those
        /// values.
        /// </summary>
        private void AlgoList_Selection_Changed(object sender, System.EventArgs e)
        {
            if (!ValidateSelection(sender as ListBox))
            {
                return;
            }

            if (!ValidateSourceFiles())
            {
                return;
            }

            // GetMachineType reads a library section only for non-DLM modules, so it needs the
            // IsDLM value that ValidateSourceFiles just settled.
            GetMachineType();
            ReadTimeStamp();
            ReadPinDetails();

            GetListofExternalSymbols();
            ReadParameterDetails();
            SetCodeWordSize();

            // PreviousSelect is updated only after every step has run, so a selection that fails
            // validation keeps the old entry as the reference for same-text clicks.
            FinaliseSelectedItemChange(sender as ListBox);
        }

        private void ReleaseLock_Button_Click(object sender, System.EventArgs e)
        {
            ReleaseModuleLock();
        }

        private void AddLib_Button_Click(object sender, System.EventArgs e)
        {
            string filename = string.Empty;
            if (!SelectFile("Sharc Object Libraries (*.dlb)|*.dlb", ref filename))
            {
                return;
            }
            // The library is appended only if its full path is not yet in the list.
            AddSelectedLibrarytoList(filename);
        }

        private void RemoveLib_Button_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedLibraryfromList();
        }

        #endregion

        #region Public Properties
        public ArrayList ParameterInfo
        {
            // Returns the live list: a later selection clears and refills it in place, while
            // ClearAll swaps in a new instance.
            get { return ParamInfo; }
        }

        public string ProcessorFamily
        {
            get { return ProcFamily; }
        }



        public bool IsVisaCode
        {
            get { return IsVISA; }
        }

        public string SelectedModule
        {
            get { return _SelectedModule; }
        }

        /// <summary>
        /// Joins the two image file names with a semicolon when both are set. For example, "a.dlm"
        /// with an empty SWC name gives "a.dlm", and "a.dlm" with "b.dlm" gives "a.dlm;b.dlm".
        /// </summary>
        public string ModuleFile
        {
            get
            {
                if (_SourceObjectSWCFile == string.Empty)
                {
                    return _SourceObjectFile;
                }
                else if (_SourceObjectFile == string.Empty)
                {
                    return _SourceObjectSWCFile;
                }
                else
                {
                    return _SourceObjectFile + ";" + _SourceObjectSWCFile;
                }
            }
        }
        #endregion

        #region DSP Type Utilities
        /// <summary>
        /// Maps ProcFamily to a list holding that one device name; any other value, including
        /// "Invalid", gives an empty list.
        /// </summary>
        private List<string> GetDSPs()
        {
            List<string> DPSs = new List<string>();
            switch (ProcFamily)
            {
                case "ADSP-21375":
                    DPSs.Add("ADSP-21375");
                    break;

                case "ADSP-21570":
                    DPSs.Add("ADSP-21570");
                    break;

                default:
                    break;
            }
            return DPSs;
        }
        #endregion

        #region SSG XML Access Methods


        /// <summary>
        /// Validates the SSG, reloads both module lists from it, resets the per-selection state and
        /// repopulates the list box, stopping at the first failure so the previous list stays
        /// shown.
        /// </summary>
        private bool LoadFromSelectedXML()
        {
            if (!CheckXMLValidity())
            {
                return false;
            }

            if (!ReadModuleList(true))
            {
                return false;
            }

            // The reset comes before filling because FillModuleList raises SelectMethodChanged,
            // and listeners would otherwise still see the previous module and parameters.
            RefreshLocalFlags();

            FillModuleList();

            return true;
        }




        #endregion



        #region Module Selection Lock

        /// <summary>
        /// Unlocks the list so clicks run the pipeline again, and re-enables loading another SSG,
        /// which is blocked while a restored selection is locked.
        /// </summary>
        private void ReleaseModuleLock()
        {
            bSelectionLocked = false;
            btnReleaseLock.Enabled = false;
            btnLoadXML.Enabled = true;
        }
        #endregion

        #region External Libraries

        /// <summary>
        /// Duplicates are detected by full path, but the list box shows only the file name without
        /// its extension, so two libraries with the same name in different folders both appear.
        /// </summary>
        private void AddSelectedLibrarytoList(string _selectedfile)
        {
            string _selectedlib = Path.GetFileNameWithoutExtension(_selectedfile);
            if (!_sharedliblist.Contains(_selectedfile))
            {
                _sharedliblist.Add(_selectedfile);
                lbSharedLibs.Items.Add(_selectedlib);
            }
            else
            {
                SigmaMessageBox.Show("External Module Library Already Added.", "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void RemoveSelectedLibraryfromList()
        {
            // Removes the same index from the list box and from _sharedliblist; nothing happens
            // when no item is selected.
            if (lbSharedLibs.SelectedIndex >= 0)
            {
                int nIndex = lbSharedLibs.SelectedIndex;
                lbSharedLibs.Items.RemoveAt(nIndex);
                _sharedliblist.RemoveAt(nIndex);
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Writes the chosen path into strVariable only when the user clicks OK, so a cancelled
        /// dialog leaves the caller's value unchanged and the method returns false.
        /// </summary>
        private bool SelectFile(string strFilter, ref string strVariable)
        {
            bool bOk = false;
            OpenFileDialog file = new OpenFileDialog();
            file.Title = "Select File";
            file.Filter = strFilter;
            file.InitialDirectory = @"";
            file.RestoreDirectory = false;
            if (file.ShowDialog() == DialogResult.OK)
            {
                strVariable = file.FileName;
                bOk = true;
            }
            return bOk;
        }
        #endregion


        #region Validate XML/Library
        /// <summary>
        /// Accepts the file only when the first BuildSequence/BuildType node reads exactly
        /// Standalone_Filter; any load or parse error also counts as invalid and shows the same
        /// error.
        /// </summary>
        private bool CheckXMLValidity()
        {
            bool bValid = false;
            try
            {
                XPathDocument document = new XPathDocument(_SelectedXML);
                XPathNavigator nav = document.CreateNavigator();
                string strExpression = @"BuildSequence/BuildType";
                if (ReadEntry(nav, strExpression) == "Standalone_Filter")
                {
                    bValid = true;
                    // Moves the process current directory to the SSG's folder, so relative
                    // ObjectDirectory entries read later by ValidateSourceFiles resolve against
                    // the SSG location.
                    Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetFullPath(_SelectedXML)));
                }
            }
            catch (Exception)
            {
                //bValid fails
            }
            if (!bValid)
            {
                SigmaMessageBox.Show("Invalid setting file. \nPlease load a valid Standalone SSG  or DLB.", "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bValid;
        }


        /// <summary>
        /// Reads the version from the regular image, or from the SWC image only when the regular
        /// one could not be read, and accepts just the two values compared below.
        /// </summary>
        private bool CheckVersionInfo(string sDLMPath)
        {
            bool bResult = false;
            byte[] Contents = null;
            byte[] ContentsSWC = null;

            // A read failure, including one caused by an empty path, leaves the buffer null
            // instead of throwing.
            try
            {
                Contents = File.ReadAllBytes(_SourceObject);
            }
            catch { }
            try
            {
                ContentsSWC = File.ReadAllBytes(_SourceObjectSWC);
            }
            catch { }

            // An empty sDLMPath selects DLMManager's parameterless constructor; the same choice is
            // repeated wherever a DLMManager is created.
            DLMManager objFile = (sDLMPath != string.Empty) ? new DLMManager(sDLMPath) : new DLMManager();
            Hashtable extensionList = new Hashtable();
            extensionList.Add("ENGINEVERSION_0", 0x000C0000);
            uint nResult = 0;
            if (Contents != null)
            {
                nResult = objFile.GetVersionInfo(Contents, extensionList);
            }
            else
            {
                nResult = objFile.GetVersionInfo(ContentsSWC, extensionList);
            }
            if (nResult == 0x21000000 || nResult == 0x20000000)
            {
                bResult = true;
            }
            if (!bResult)
            {
                SigmaMessageBox.Show("Processor firmware updated since last audio module compilation.\nPlease recompile the audio module file and add the new processor firmware.",
                                        "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return bResult;
        }


        private bool ValidateSourceFiles()
        {
            // During an old-layout load, LoadDataOldScheme has already set _SourceObject from the
            // project data, so nothing is read from the SSG.
            if (bStartFromDLB)
            {
                return true;
            }


            XPathDocument document = new XPathDocument(_SelectedXML);
            XPathNavigator nav = document.CreateNavigator();
            // The module's node is located by matching the Name element exactly. An OutputType
            // marks a non-DLM module read from ObjectDirectory; otherwise the image wrapper file
            // names and their SWC counterparts are read.
            string strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/OutputType";
            _SourceObjectFile = ReadEntry(nav, strExpression);

            // IsDLM is settled here for each selected module: true unless it has an OutputType.
            IsDLM = true;
            if (_SourceObjectFile != string.Empty)
            {
                IsDLM = false;
            }
            if (IsDLM)
            {
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/BinaryImageWrapper";
                _SourceObjectFile = ReadEntry(nav, strExpression);

                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/ObjectDirectory";
                _SourceObjectPath = ReadEntry(nav, strExpression);

                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/BinaryImageWrapperSWC";
                _SourceObjectSWCFile = ReadEntry(nav, strExpression);

                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/ObjectDirectorySWC";
                _SourceObjectSWCPath = ReadEntry(nav, strExpression);
            }
            else
            {
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/ObjectDirectory";
                _SourceObjectPath = ReadEntry(nav, strExpression);
                _SourceObjectSWCFile = _SourceObjectSWCPath = string.Empty;
            }

            // Combining two empty strings gives an empty path, which skips the existence check; a
            // named file that is missing stops the pipeline with an error.
            _SourceObject = Path.Combine(_SourceObjectPath, _SourceObjectFile);
            if (_SourceObject != string.Empty)
            {
                if (!File.Exists(_SourceObject))
                {
                    SigmaMessageBox.Show("File " + _SourceObjectFile + " not present.",
                                                                    "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // The SWC image is checked the same way, so a module with only one of the two images
            // still passes.
            _SourceObjectSWC = Path.Combine(_SourceObjectSWCPath, _SourceObjectSWCFile);
            if (_SourceObjectSWC != string.Empty)
            {
                if (!File.Exists(_SourceObjectSWC))
                {
                    SigmaMessageBox.Show("File " + _SourceObjectSWCFile + " not present.",
                                                                    "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Load and Analyse Module List

        /// <summary>
        /// Reads module names from the sample and block sections of the library; a file that is not
        /// an archive shows a warning and returns false with the lists untouched.
        /// </summary>
        private bool ReadModuleListfromDLB()
        {
            bool bStat = false;
            if (extSect.IsArchieveFile(_SourceObject))
            {
                alSampleModules = extSect.ReadModuleList(_SourceObject, "Adsp-21xxx Sharc Ba Sample Blocks:");
                alBlockModules = extSect.ReadModuleList(_SourceObject, "Adsp-21xxx Sharc Ba Blocks:");
                bStat = true;
            }
            else
            {
                SigmaMessageBox.Show(_SourceObjectFile + " is not a valid library. \nPlease select a valid library file.",
                                                                        "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return bStat;
        }

        /// <summary>
        /// A module whose BlockProcessingSupport is exactly True goes to the block list, and one
        /// with exactly False goes to the sample list; any other value leaves the module out of
        /// both.
        /// </summary>
        private bool ReadModuleListfromXML()
        {
            bool bStat = false;
            if (_SelectedXML != null)
            {
                List<string> sModules = new List<string>();
                XPathDocument document = new XPathDocument(_SelectedXML);
                XPathNavigator nav = document.CreateNavigator();
                string strExpression = @"BuildSequence/Module[BlockProcessingSupport='True']/Name";
                alBlockModules = new ArrayList();
                sModules = ReadEntries(nav, strExpression);
                foreach (string sModule in sModules)
                {
                    alBlockModules.Add(sModule);
                }
                strExpression = @"BuildSequence/Module[BlockProcessingSupport='False']/Name";
                alSampleModules = new ArrayList();
                sModules = ReadEntries(nav, strExpression);
                foreach (string sModule in sModules)
                {
                    alSampleModules.Add(sModule);
                }
                bStat = true;
            }
            else
            {
                SigmaMessageBox.Show(_SourceObjectFile + " is not a valid library. \nPlease select a valid library file.",
                                                                        "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return bStat;
        }

        /// <summary>
        /// bIsXML chooses between the SSG and the library as the source of the module names; the
        /// SSG loader passes true, and the old-layout loader passes false.
        /// </summary>
        private bool ReadModuleList(bool bIsXML)
        {
            bool bStatus = false;
            if (bIsXML)
            {
                bStatus = ReadModuleListfromXML();
            }
            else
            {
                bStatus = ReadModuleListfromDLB();
            }
            return bStatus;
        }

        /// <summary>
        /// IsDLM starts true, so ValidateSourceFiles treats a module as a binary image unless it
        /// finds an OutputType for it.
        /// </summary>
        private void RefreshLocalFlags()
        {
            _SelectedModule = null;
            ParamInfo.Clear();
            bStartFromDLB = false;
            IsDLM = true;
        }

        /// <summary>
        /// Each entry is the module name plus a fixed suffix, "   :  SA " or "   :  BA ".
        /// ValidateSelection and both load methods depend on this exact text.
        /// </summary>
        private void FillModuleList()
        {
            lbExtModules.Items.Clear();
            // Clearing PreviousSelect lets the next click, even on text that matches an old
            // selection, run the full pipeline.
            PreviousSelect = string.Empty;
            for (int i = 0; i < alSampleModules.Count; i++)
            {
                lbExtModules.Items.Add(alSampleModules[i] + "   :  SA ");
            }
            for (int i = 0; i < alBlockModules.Count; i++)
            {
                lbExtModules.Items.Add(alBlockModules[i] + "   :  BA ");
            }

            if (SelectMethodChanged != null)
            {
                SelectMethodChanged(this, new EventArgs());
            }
        }
        #endregion


        #region Processing Selection
        /// <summary>
        /// Returns true only for non-empty text that differs from PreviousSelect while the list is
        /// unlocked. In that case the last three characters, "BA " or "SA ", set bBlockAlgo, and
        /// the text minus its nine-character suffix becomes _SelectedModule.
        /// </summary>
        private bool ValidateSelection(ListBox lbAlgolist)
        {
            bool bReturn = false;
            if (lbAlgolist.Text != null && lbAlgolist.Text != string.Empty && lbAlgolist.Text != PreviousSelect)
            {
                if (!bSelectionLocked)
                {
                    bReturn = true;
                    if (lbAlgolist.Text.Substring(lbAlgolist.Text.Length - 3, 3) == "BA ")
                    {
                        bBlockAlgo = true;
                    }
                    else
                    {
                        bBlockAlgo = false;
                    }
                    _SelectedModule = lbAlgolist.Text.Substring(0, lbAlgolist.Text.Length - 9);
                }
            }
            // Clicking the current entry raises ShowModuleProperty; the first check above has
            // already failed, so false is returned and the pipeline does not rerun.
            if (lbAlgolist.Text == PreviousSelect)
            {
                if (ShowModuleProperty != null)
                {
                    ShowModuleProperty(this, new EventArgs());
                }
            }
            // While locked, a new click is reverted by reselecting PreviousSelect. That assignment
            // raises the change event again, and this time it takes the same-text branch.
            if (bSelectionLocked)
            {
                lbAlgolist.SelectedItem = PreviousSelect;
            }
            return bReturn;
        }

        /// <summary>
        /// DLM modules get a fixed family; others are looked up in the library section of the
        /// selected kind.
        /// </summary>
        private void GetMachineType()
        {
            if (IsDLM)
            {
                GetMachineTypefromDLM();
            }
            else
            {
                GetMachineTypefromDLB();
            }
        }

        /// <summary>
        /// Builds the section name from the kind prefix and the module name, asks the library for
        /// its machine code, and maps the two known codes to family names; any other code gives
        /// "Invalid", for which GetDSPs returns an empty list.
        /// </summary>
        private void GetMachineTypefromDLB()
        {
            if (_SourceObject != null)
            {
                string sName = (bBlockAlgo) ? "Adsp-21xxx Sharc Ba Blocks:" : "Adsp-21xxx Sharc Ba Sample Blocks:";
                int machineType = extSect.GetMachineType(_SourceObject, sName + _SelectedModule);
                switch (machineType)
                {
                    case 0x25:
                        ProcFamily = "ADSP-21375";
                        break;

                    case 0x87:
                        ProcFamily = "ADSP-21570";
                        break;

                    default:
                        ProcFamily = "Invalid";
                        break;
                }
            }
        }

        /// <summary>
        /// Every DLM module is given ADSP-21375 without reading the image.
        /// </summary>
        private void GetMachineTypefromDLM()
        {
            ProcFamily = "ADSP-21375";
        }
        #endregion

        #region Initial Library Time Stamp
        /// <summary>
        /// Skips both a null and an empty source path, so the timestamp keeps its previous value
        /// when there is no source object.
        /// </summary>
        private void ReadTimeStamp()
        {
            if (_SourceObject != null)
            {
                if (_SourceObject != string.Empty)
                {
                    timestamp = extSect.ReadArchieveTS(_SourceObject);
                }
            }
        }
        #endregion

        #region Read Pin Details

        /// <summary>
        /// Only an old-layout load reads pins from the library; every selection made from an SSG
        /// reads them from the XML.
        /// </summary>
        private void ReadPinDetails()
        {
            if (bStartFromDLB)
            {
                ReadPinDetailsfromLibrary();
            }
            else
            {
                ReadPinDetailsfromXML();
            }
        }

        /// <summary>
        /// Pin codes come from named sections formed by a fixed prefix plus the module name, one
        /// for inputs and one for outputs.
        /// </summary>
        private void ReadPinDetailsfromLibrary()
        {
            if (_SourceObject != null)
            {
                IPPinType = extSect.ExtractInt32Buffer(_SourceObject, "AMO:Ipm_" + _SelectedModule);
                OPPinType = extSect.ExtractInt32Buffer(_SourceObject, "AMO:Opm_" + _SelectedModule);
            }
        }

        /// <summary>
        /// Reads DataType and PinType for every IPPin in document order as two index-aligned lists.
        /// For example, PinTypes IP, IP, OP with DataTypes 32B, 16B, 24B give IPPinType {0, 2} and
        /// OPPinType {1}.
        /// </summary>
        private void ReadPinDetailsfromXML()
        {
            List<string> sIPPinDataTypes = new List<string>();
            List<string> sIPPinTypes = new List<string>();
            XPathDocument document;
            XPathNavigator nav;
            string strExpression;
            if (_SelectedXML != null)
            {
                document = new XPathDocument(_SelectedXML);
                nav = document.CreateNavigator();
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/IPPin/DataType";
                sIPPinDataTypes = ReadEntries(nav, strExpression);
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/IPPin/PinType";
                sIPPinTypes = ReadEntries(nav, strExpression);
            }
            int nIPPinCount = 0;
            int nOPPinCount = 0;
            if (sIPPinTypes.Count > 0)
            {
                for (int i = 0; i < sIPPinTypes.Count; i++)
                {
                    if (sIPPinTypes[i] == "IP")
                    {
                        nIPPinCount++;
                    }
                    else if (sIPPinTypes[i] == "OP")
                    {
                        nOPPinCount++;
                    }
                }
            }
            // Both pin arrays are replaced, so a module with no outputs gets an empty OPPinType
            // instead of keeping the previous module's.
            IPPinType = new int[nIPPinCount];
            OPPinType = new int[nOPPinCount];
            nIPPinCount = 0; nOPPinCount = 0;
            for (int i = 0; i < sIPPinTypes.Count; i++)
            {

                // A data type string that is not in the switch keeps the code 0, the same as 32B.
                int nCSTYPE = 0;
                switch (sIPPinDataTypes[i])
                {
                    case "32B":
                        nCSTYPE = 0;
                        break;

                    case "24B":
                        nCSTYPE = 1;
                        break;

                    case "16B":
                        nCSTYPE = 2;
                        break;

                    case "8B":
                        nCSTYPE = 3;
                        break;
                }
                if (sIPPinTypes[i] == "IP")
                {
                    IPPinType[nIPPinCount++] = nCSTYPE;
                }
                if (sIPPinTypes[i] == "OP")
                {
                    OPPinType[nOPPinCount++] = nCSTYPE;
                }
            }
        }
        #endregion

        #region Get External Symbols
        /// <summary>
        /// Always starts a new list, so an old-layout load gets an empty one. Each exported symbol
        /// foo, then each master exported one, becomes the entry "foo" wrapped in quotes and followed
        /// by a comma and a space.
        /// </summary>
        private void GetListofExternalSymbols()
        {
            ExternalSymbol = new ArrayList();
            if (bStartFromDLB)
            {
                return;
            }
            List<string> Symbols = new List<string>();
            if (_SelectedXML != null)
            {
                XPathDocument document = new XPathDocument(_SelectedXML);
                XPathNavigator nav = document.CreateNavigator();
                string strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/ExportedSymbol/Symbol";
                Symbols = ReadEntries(nav, strExpression);
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/MasterExportedSymbol/Symbol";
                Symbols.AddRange(ReadEntries(nav, strExpression));
            }
            if (Symbols != null)
            {
                foreach (string ss in Symbols)
                {
                    ExternalSymbol.Add("\"" + ss + "\", ");
                }
            }
        }
        #endregion

        #region Read Parameter Info
        /// <summary>
        /// Parameters come from the library only during an old-layout load; all other selections
        /// read the SSG's Parameter nodes.
        /// </summary>
        private void ReadParameterDetails()
        {
            if (bStartFromDLB)
            {
                GetParameterDetailsfromLibrary();
            }
            else
            {
                GetParameterDetailsfromXML();
            }
        }

        /// <summary>
        /// Treats the buffer as records of 16 ints. The first 12 ints hold the name, one character
        /// per int. Ints 13, 14 and 15 fill the argument positions the XML path uses for net type,
        /// mantissa bits and exponent bits, and int 12 fills the last argument. A 32-int buffer
        /// gives two records, starting at 0 and 16.
        /// </summary>
        private void GetParameterDetailsfromLibrary()
        {
            int nParamSize = 16;
            int[] Arr = null;
            if (_SourceObject != null)
            {
                Arr = extSect.ExtractInt32Buffer(_SourceObject, "AMO:Pmv" + _SelectedModule);
            }
            // The list is cleared even when the buffer is missing, so a module without parameters
            // never shows the previous module's parameters.
            ParamInfo.Clear();
            if (Arr != null)
            {
                int i = 0;
                while (i < Arr.Length)
                {
                    ParamInfo pinfo = new ParamInfo(Int32Arr2String(Arr, i, 12), Arr[i + 13], Arr[i + 14], Arr[i + 15], Arr[i + 12]);
                    ParamInfo.Add(pinfo);
                    i = i + nParamSize;
                }
            }
        }

        /// <summary>
        /// Builds one ParamInfo per Parameter node, but only when the name, Num_Bytes and Format
        /// lists are non-empty and of equal length; otherwise the list stays empty.
        /// </summary>
        private void GetParameterDetailsfromXML()
        {

            List<string> ParamNames = new List<string>();
            List<string> NumBytes = new List<string>();
            List<string> PrecType = new List<string>();
            if (_SelectedXML != null)
            {
                XPathDocument document = new XPathDocument(_SelectedXML);
                XPathNavigator nav = document.CreateNavigator();
                string strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/Parameter/Name";
                ParamNames = ReadEntries(nav, strExpression);
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/Parameter/Num_Bytes";
                NumBytes = ReadEntries(nav, strExpression);
                strExpression = @"BuildSequence/Module[Name='" + _SelectedModule + @"']/Parameter/Format";
                PrecType = ReadEntries(nav, strExpression);
            }
            ParamInfo.Clear();
            if (ParamNames.Count != 0 && ParamNames.Count == NumBytes.Count && ParamNames.Count == PrecType.Count)
            {
                for (int i = 0; i < ParamNames.Count; i++)
                {
                    int nMantissaBits = 0;
                    int nExpBits = 0;
                    int nNetType = 1;

                    // FIXED gives 32 mantissa bits and 0 exponent bits, and the two float names
                    // give 0 and 0. Any other format is parsed as "m.e", so "8.24" gives 8 and 24;
                    // text without a dot or with non-numeric parts falls back to 0 and 0.
                    switch (PrecType[i].ToUpper())
                    {
                        case "FIXED":
                            {
                                nMantissaBits = 32;
                                nExpBits = 0;
                            }
                            break;

                        case "EXTENDED_FLOAT":
                        case "SINGLE_FLOAT":
                            {
                                nMantissaBits = 0;
                                nExpBits = 0;
                            }
                            break;

                        default:
                            {
                                string[] strTemp = PrecType[i].Split('.');
                                try
                                {
                                    nMantissaBits = Convert.ToInt32(strTemp[0]);
                                    nExpBits = Convert.ToInt32(strTemp[1]);
                                }
                                catch
                                {
                                    nMantissaBits = 0;
                                    nExpBits = 0;
                                }
                            }
                            break;
                    }
                    // The net type is 2 only when Num_Bytes holds one of the two float names, and
                    // 1 otherwise; the last constructor argument is always 0 on this path.
                    switch (NumBytes[i].ToUpper())
                    {
                        case "EXTENDED_FLOAT":
                        case "SINGLE_FLOAT":
                            {
                                nNetType = 2;
                            }
                            break;
                    }
                    ParamInfo pinfo = new ParamInfo(ParamNames[i], nNetType, nMantissaBits, nExpBits, 0);
                    ParamInfo.Add(pinfo);
                }
            }
        }

        /// <summary>
        /// Casts each int to a char and skips zero entries rather than stopping at them, so {'a',
        /// 0, 'b'} gives "ab".
        /// </summary>
        private string Int32Arr2String(int[] array, int offset, int length)
        {
            string Res = string.Empty;
            for (int i = offset; i < offset + length; i++)
            {
                if (array[i] != 0)
                {
                    Res += Convert.ToString((char)array[i]);
                }
            }
            return Res;
        }
        #endregion

        #region CodeWord Size
        /// <summary>
        /// IsDLM chooses the source for the code word size; the library path sets IsVISA from the
        /// module's section.
        /// </summary>
        private void SetCodeWordSize()
        {
            if (IsDLM)
            {
                SetCodeWordSizefromDLM();
            }
            else
            {
                SetCodeWordSizefromDLB();
            }
        }

        /// <summary>
        /// Asks the library whether the module's section uses SWC code, choosing the block or
        /// sample section by bBlockAlgo.
        /// </summary>
        private void SetCodeWordSizefromDLB()
        {
            if (bBlockAlgo)
            {
                IsVISA = extSect.IsSWC(_SourceObject, "Adsp-21xxx Sharc Ba Blocks:" + _SelectedModule);
            }
            else
            {
                IsVISA = extSect.IsSWC(_SourceObject, "Adsp-21xxx Sharc Ba Sample Blocks:" + _SelectedModule);
            }
        }
        private void SetCodeWordSizefromDLM()
        {
        }

        #endregion

        #region Finalise
        /// <summary>
        /// Stores the list text that was just processed, then notifies listeners that the selection
        /// has changed.
        /// </summary>
        private void FinaliseSelectedItemChange(ListBox lbAlgolist)
        {
            PreviousSelect = lbAlgolist.Text;
            if (SelectMethodChanged != null)
            {
                SelectMethodChanged(this, new EventArgs());
            }
        }
        #endregion

        #region String Reading Utilities
        /// <summary>
        /// Returns the string value of every node the expression matches, in document order; no
        /// match gives an empty list. The cast requires an expression that selects nodes, not one
        /// that computes a number or a string.
        /// </summary>
        private List<string> ReadEntries(XPathNavigator nav, string strExpHeader)
        {
            List<string> res = new List<string>();

            //Arguements: Expression to get the tree directly with.
            XPathNodeIterator it = (XPathNodeIterator)nav.Evaluate(strExpHeader);
            while (it.MoveNext())
            {
                //Add the current element to our list
                res.Add(it.Current.ToString());
            }
            return res;
        }

        /// <summary>
        /// Returns the first match's value, or an empty string when nothing matches; callers treat
        /// an empty result as an absent entry.
        /// </summary>
        private string ReadEntry(XPathNavigator nav, string strExpHeader)
        {
            string res = string.Empty;

            XPathNodeIterator it = (XPathNodeIterator)nav.Evaluate(strExpHeader);
            if (it.MoveNext())
            {
                res = it.Current.ToString();
            }
            return res;
        }

        #endregion

        #region Clear All Stored Data

        /// <summary>
        /// Resets file, module and library state and empties both list boxes. It leaves
        /// _SelectedXML, PreviousSelect, the pin arrays, ProcFamily and flags such as IsDLM and
        /// bBlockAlgo as they were.
        /// </summary>
        public void ClearAll()
        {
            _SelectedModule = string.Empty;
            _SourceObjectFile = string.Empty;
            _SourceObjectPath = string.Empty;
            _SourceObject = string.Empty;
            _SourceObjectSWCFile = string.Empty;
            _SourceObjectSWCPath = string.Empty;
            _SourceObjectSWC = string.Empty;
            _sharedliblist = new List<string>();
            ParamInfo = new ArrayList();
            lbSharedLibs.Items.Clear();
            lbExtModules.Items.Clear();
            bSelectionLocked = false;
            btnReleaseLock.Enabled = false; ;
            btnLoadXML.Enabled = true;
            if (SelectMethodChanged != null)
            {
                SelectMethodChanged(this, new EventArgs());
            }
        }
        #endregion

        #region DLB Build Methods
        /// <summary>
        /// Collects the selected kind's section and the Master block section, each suffixed with
        /// method. It asks extSect which extra libraries apply and whether any symbols remain
        /// unresolved, then formats the linked module into the string tables and copies them into
        /// buildInfo.
        /// </summary>
        private bool GetModuleCode(ref DLLBuilderInfo buildInfo, string method, Hashtable codeSecMappingList)
        {
            bool bResult = true;
            string secName = (bBlockAlgo) ? "Adsp-21xxx Sharc Ba Blocks:" : "Adsp-21xxx Sharc Ba Sample Blocks:";
            List<string> secNames = new List<string>();
            secNames.Add(secName);
            secNames.Add("Adsp-21xxx Sharc Ba Blocks:Master");
            // Removes duplicate extra library paths before GetRefinedLibList narrows them for the
            // selected section.
            List<string> LibPaths = new List<string>();
            foreach (string Lib in _sharedliblist)
            {
                if (!LibPaths.Contains(Lib))
                {
                    LibPaths.Add(Lib);
                }
            }
            LibPaths = extSect.GetRefinedLibList(_SourceObject, LibPaths, secNames[0] + method);
            {
                List<string> libSecNames = new List<string>();
                foreach (string secN in secNames)
                {
                    libSecNames.Add(secN + method);
                }
                List<string> unknwSymbols = extSect.GetUnresolvedDependencies(LibPaths, libSecNames);
                // Code is produced only when no symbols are unresolved; otherwise each missing
                // symbol appears numbered in a single error message.
                if (unknwSymbols.Count == 0)
                {
                    ExtModuleInfo modInfo = extSect.FormExternalModuleCode(LibPaths, libSecNames, codeSecMappingList);

                    IsVISA = modInfo.isSWC;
                    // Groups code bytes into words of 2 bytes for SWC code or 6 bytes otherwise,
                    // written as uppercase hex. For example, with a step of 6, the bytes 01 02 03
                    // 04 05 06 become the entry "010203040506" in quotes, followed by a comma and
                    // a space.
                    int step = (IsVISA) ? 2 : 6;
                    nInitCodeOffset = modInfo.nInitCodeOffset;
                    Code = new ArrayList();
                    byte[] Contents = modInfo.moduleCode;
                    if (Contents != null)
                    {
                        for (int i = 0; i < Contents.Length; i = i + step)
                        {
                            string Buffer = string.Empty;
                            for (int j = 0; j < step; j++)
                            {
                                Buffer = Buffer + string.Format("{0:X2}", Contents[i + j]);
                            }
                            Code.Add("\"" + Buffer + "\", ");
                        }
                    }
                    CodeB = new ArrayList();
                    byte[] ContentsB = modInfo.moduleCodeB;
                    if (ContentsB != null)
                    {
                        for (int i = 0; i < ContentsB.Length; i = i + step)
                        {
                            string Buffer = string.Empty;
                            for (int j = 0; j < step; j++)
                            {
                                Buffer = Buffer + string.Format("{0:X2}", ContentsB[i + j]);
                            }
                            CodeB.Add("\"" + Buffer + "\", ");
                        }
                    }

                    RelInfo = new ArrayList();
                    ArrayList gRR = modInfo.gblTblRelInfo;
                    if (gRR != null)
                    {
                        RelInfo.Add("/*" + (gRR.Count / 2) + "*/");
                        for (int i = 0; i < gRR.Count; i++)
                        {
                            RelInfo.Add("/*" + (int)gRR[i] + "*/");
                        }
                    }
                    else
                    {
                        RelInfo.Add("0");
                    }
                    ArrayList cRR = modInfo.gblCodeRelInfo;
                    if (cRR != null)
                    {
                        RelInfo.Add("/*" + (cRR.Count / 2) + "*/");
                        for (int i = 0; i < cRR.Count; i++)
                        {
                            RelInfo.Add("/*" + (int)cRR[i] + "*/");
                        }
                    }
                    else
                    {
                        RelInfo.Add("0");
                    }
                    // Data relocations are triples of two ints and a name, so the count is Count /
                    // 3, and every third value is written as a quoted string.
                    ArrayList dRR = modInfo.gblDataRelInfo;
                    if (dRR != null)
                    {
                        RelInfo.Add("/*" + (dRR.Count / 3) + "*/");
                        for (int i = 0; i < dRR.Count; i = i + 3)
                        {
                            RelInfo.Add("/*" + (int)dRR[i] + "*/");
                            RelInfo.Add("/*" + (int)dRR[i + 1] + "*/");
                            RelInfo.Add("\"" + dRR[i + 2] + "\", ");
                        }
                    }
                    else
                    {
                        RelInfo.Add("0");
                    }
                    // Constant relocations are quadruples: two ints, an unsigned value and a
                    // character written as a quoted char literal; the count is Count / 4.
                    ArrayList cnRR = modInfo.gblConstRelInfo;
                    if (cnRR != null)
                    {
                        RelInfo.Add("/*" + (cnRR.Count / 4) + "*/");
                        for (int i = 0; i < cnRR.Count; i = i + 4)
                        {
                            RelInfo.Add("/*" + (int)cnRR[i] + "*/");
                            RelInfo.Add("/*" + (int)cnRR[i + 1] + "*/");
                            RelInfo.Add("/*" + (uint)cnRR[i + 2] + "*/");
                            RelInfo.Add("'" + (char)cnRR[i + 3] + "', ");
                        }
                    }
                    // Data section relocations are pairs with the same count-then-values layout;
                    // when the source is null, the list stays empty rather than holding "0".
                    DtaSectCodeRelInfo = new ArrayList();
                    ArrayList gDSCR = modInfo.gblDataSecCodeRel;
                    if (gDSCR != null)
                    {
                        DtaSectCodeRelInfo.Add("/*" + (gDSCR.Count / 2) + "*/");
                        for (int i = 0; i < gDSCR.Count; i++)
                        {
                            DtaSectCodeRelInfo.Add("/*" + (int)gDSCR[i] + "*/");
                        }
                    }
                    DtaSectDataRelInfo = new ArrayList();
                    ArrayList gDDR = modInfo.gblDataSecDataRel;
                    if (gDDR != null)
                    {
                        DtaSectDataRelInfo.Add("/*" + (gDDR.Count / 2) + "*/");
                        for (int i = 0; i < gDDR.Count; i++)
                        {
                            DtaSectDataRelInfo.Add("/*" + (int)gDDR[i] + "*/");
                        }
                    }
                    GlobTab = new ArrayList();
                    int[] gTb = modInfo.moduleTable;
                    if (gTb != null)
                    {
                        for (int i = 0; i < gTb.Length; i++)
                        {
                            GlobTab.Add(gTb[i]);
                        }
                    }
                    GlobBuff = new ArrayList();
                    ArrayList gBL = modInfo.gblDataBuffList;
                    ArrayList gBO = (Contents == null) ? new ArrayList(1) : modInfo.gblDataBuffOfst;
                    if (Contents == null)
                    {
                        gBO.Add(0);
                    }
                    if (gBL != null)
                    {
                        GlobBuff.Add("/*" + gBL.Count + "*/");
                        GlobBuff.Add("/*" + ((int)gBO[gBL.Count]) + "*/");
                        for (int i = 0; i < gBL.Count; i++)
                        {
                            GlobBuff.Add("\"" + (string)gBL[i] + "\", ");
                            GlobBuff.Add("/*" + ((int)gBO[i]) + "*/");
                        }
                    }


                }
                else
                {
                    string errString = string.Empty;
                    for (int i = 0; i < unknwSymbols.Count; i++)
                    {
                        errString = errString + "\n" + (i + 1).ToString() + ". " + unknwSymbols[i];
                    }
                    SigmaMessageBox.Show("Unresolved Dependencies : \n" + errString,
                                                        "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bResult = false;
                }

                // Code arrays are set to null on failure, which GetAssemblyInfo treats as no code;
                // the relocation fields are copied either way and hold whatever the fields
                // contained at that point.
                if (bResult)
                {
                    buildInfo.aCode = Code;
                    buildInfo.aCodeB = CodeB;
                }
                else
                {
                    buildInfo.aCode = null;
                    buildInfo.aCodeB = null;
                }
                buildInfo.aDtaSectCodeRelInfo = DtaSectCodeRelInfo;
                buildInfo.aDtaSectDataRelInfo = DtaSectDataRelInfo;
                buildInfo.aRelInfo = RelInfo;
                buildInfo.aGlobTab = GlobTab;
                buildInfo.aGlobBuff = GlobBuff;
                return bResult;
            }
        }


        /// <summary>
        /// Fills buildInfo from the raw image files instead of linked code. aDLM and aDLM_SWC
        /// receive the bytes, the code and relocation tables become empty lists, and aGlobTab gets
        /// one zero per parameter word. If neither file can be read, only the two image fields are
        /// set to null.
        /// </summary>
        private bool ReadDLM(ref DLLBuilderInfo buildInfo, string sDLMPath)
        {
            byte[] Contents = null;
            byte[] ContentsSWC = null;
            try
            {
                Contents = File.ReadAllBytes(_SourceObject);
            }
            catch { }
            try
            {
                ContentsSWC = File.ReadAllBytes(_SourceObjectSWC);
            }
            catch { }

            ArrayList alDLMPinfo = null;
            ArrayList alDLMPinfoVisa = null;
            buildInfo.aDLM = null;
            buildInfo.aDLM_SWC = null;

            if (Contents != null || ContentsSWC != null)
            {
                alDLMPinfo = new ArrayList();
                alDLMPinfoVisa = new ArrayList();
                buildInfo.aCode = new ArrayList();
                buildInfo.aCodeB = new ArrayList();
                buildInfo.aDtaSectCodeRelInfo = new ArrayList();
                buildInfo.aDtaSectDataRelInfo = new ArrayList();
                buildInfo.aRelInfo = new ArrayList();
                buildInfo.aGlobTab = new ArrayList();
                buildInfo.aGlobBuff = new ArrayList();
                string str = string.Empty;
                if (Contents != null)
                {
                    for (int i = 0; i < Contents.Length; i++)
                    {
                        str = string.Format("{0:X2}", Contents[i]);

                        alDLMPinfo.Add("\"" + str + "\", ");

                    }
                }
                if (ContentsSWC != null)
                {
                    for (int i = 0; i < ContentsSWC.Length; i++)
                    {
                        str = string.Format("{0:X2}", ContentsSWC[i]);

                        alDLMPinfoVisa.Add("\"" + str + "\", ");

                    }
                }

                buildInfo.aDLM = Contents;
                buildInfo.aDLM_SWC = ContentsSWC;
                // The regular image takes precedence over the SWC image when sizing the global
                // table.
                if (Contents != null)
                {
                    buildInfo.aGlobTab = GetDummyGlobalTable(Contents, false, sDLMPath);
                }
                else
                {
                    buildInfo.aGlobTab = GetDummyGlobalTable(ContentsSWC, true, sDLMPath);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 1 when either image lists an entry point whose name starts with Master, and -1
        /// otherwise; a file that is missing or cannot be read is skipped by its empty catch.
        /// </summary>
        private int ReadInitOffset(string sDLMPath)
        {
            DLMManager objFile = (sDLMPath != string.Empty) ? new DLMManager(sDLMPath) : new DLMManager();
            int InitOffsetCode = -1;

            byte[] Contents = null;
            byte[] ContentsSWC = null;
            try
            {
                Contents = File.ReadAllBytes(_SourceObject);
                ArrayList lstEntries = objFile.GetEntryPoints(Contents, false);
                foreach (string Entry in lstEntries)
                {
                    if (Entry.StartsWith("Master"))
                    {
                        InitOffsetCode = 1;
                    }
                }
            }
            catch { }
            try
            {
                ContentsSWC = File.ReadAllBytes(_SourceObjectSWC);
                ArrayList lstEntries = objFile.GetEntryPoints(ContentsSWC, true);
                foreach (string Entry in lstEntries)
                {
                    if (Entry.StartsWith("Master"))
                    {
                        InitOffsetCode = 1;
                    }
                }
            }
            catch { }
            return InitOffsetCode;
        }

        /// <summary>
        /// Produces one zero per started group of four parameter bytes, so 10 bytes give 3 zeros;
        /// when no parameter data is found, the list is empty.
        /// </summary>
        private ArrayList GetDummyGlobalTable(byte[] contents, bool isVisa, string sDLMPath)
        {
            ArrayList lstTable = new ArrayList();
            DLMManager objFile = (sDLMPath != string.Empty) ? new DLMManager(sDLMPath) : new DLMManager();
            Hashtable extensionList = new Hashtable();
            extensionList.Add("PARAMDATABUFFER_0", 0x00080000);
            extensionList.Add("PARAMDATABUFFER_PDx", 0x00088000);
            extensionList.Add("ENGINEVERSION_0", 0x000C0000);
            byte[] paramData = objFile.GetParamData(contents, extensionList);
            if (paramData != null)
            {
                for (int i = 0; i < paramData.Length; i = i + 4)
                {
                    lstTable.Add(0);
                }
            }
            return lstTable;
        }
        #endregion

        #region Build DLB
        /// <summary>
        /// Checks the list box, not _SelectedModule, and shows a warning when nothing is selected
        /// there.
        /// </summary>
        public bool IsModuleSelected()
        {
            bool bActionOK = false;
            if (lbExtModules.SelectedItem == null)
            {
                SigmaMessageBox.Show("Could not Generate DLB : \nPlease select a Module.",
                                        "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                bActionOK = true;
            }
            return bActionOK;
        }

        /// <summary>
        /// Returns the two lists from GetSectionNames for the selected kind's section and the block
        /// section of the module. With no source object, it returns two empty lists in the same
        /// two-element shape.
        /// </summary>
        public List<ArrayList> GetSectionList()
        {
            string secName = (bBlockAlgo) ? "Adsp-21xxx Sharc Ba Blocks:" : "Adsp-21xxx Sharc Ba Sample Blocks:";
            List<string> LibPaths = new List<string>();
            foreach (string Lib in _sharedliblist)
            {
                if (!LibPaths.Contains(Lib))
                {
                    LibPaths.Add(Lib);
                }
            }
            if (_SourceObject != string.Empty)
            {
                LibPaths = extSect.GetRefinedLibList(_SourceObject, LibPaths, secName + _SelectedModule);
                List<string> secNames = new List<string>();
                secNames.Add(secName + _SelectedModule);
                secNames.Add("Adsp-21xxx Sharc Ba Blocks:" + _SelectedModule);
                return extSect.GetSectionNames(LibPaths, secNames);
            }
            else
            {
                List<ArrayList> sectionList = new List<ArrayList>();
                sectionList.Add(new ArrayList());
                sectionList.Add(new ArrayList());
                return sectionList;
            }
        }

        /// <summary>
        /// Refuses when a module name is set without an SSG. A DLM module must pass the version
        /// check and then supplies raw image data and an init offset; any other module is linked
        /// through GetModuleCode. The shared fields are then copied, and the result is false if no
        /// code or image data was produced or anything threw.
        /// </summary>
        public bool GetAssemblyInfo(ref DLLBuilderInfo buildInfo, Hashtable codeSectMappingList, string sDLMPath)
        {
            if (!CheckCompatibleSSG())
            {
                SigmaMessageBox.Show("Incompatible Silicon Version :\nKindly use SigmaStudio for Blackfin",
                                                                "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            bool bRes = true;
            try
            {
                if (IsDLM)
                {
                    if (!CheckVersionInfo(sDLMPath))
                    {
                        return false;
                    }
                    ReadDLM(ref buildInfo,sDLMPath);
                    nInitCodeOffset = ReadInitOffset(sDLMPath);
                }
                else
                {
                    GetModuleCode(ref buildInfo, _SelectedModule, codeSectMappingList);
                }
                buildInfo.aDPSs = GetDSPs();
                buildInfo.bIsVISA = IsVISA;
                buildInfo.IsBlockProcessing = bBlockAlgo;
                buildInfo.nInitCodeOffset = nInitCodeOffset;
                buildInfo.aExtSymbols = ExternalSymbol;
                // Success needs at least linked code or one raw image; a build that yields none of
                // these is reported with the same error as an exception.
                if (buildInfo.aCode == null && buildInfo.aDLM == null && buildInfo.aDLM_SWC == null)
                {
                    bRes = false;
                }

            }
            catch
            {
                bRes = false;
            }
            if (!bRes)
            {
                SigmaMessageBox.Show("Error Generating Object Information for DLB Build.",
                                "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bRes;
        }
        #endregion

        #region DSP Load
        /// <summary>
        /// When a module is selected without an SSG, asks the user to pick one and stores only its
        /// path; the module list is not reloaded here.
        /// </summary>
        public bool CheckAndConvertSSG()
        {
            if (CheckCompatibleSSG())
            {
                return true;
            }
            if (!SelectFile("SSG Files (*.SSG)|*.SSG", ref _SelectedXML))
            {
                return false;
            }
            _SelectedXMLPath = Path.GetDirectoryName(_SelectedXML);
            _SelectedXMLFile = Path.GetFileName(_SelectedXML);
            return true;
        }

        /// <summary>
        /// Returns false only when no SSG path is set but a module name is; every other combination
        /// passes.
        /// </summary>
        private bool CheckCompatibleSSG()
        {
            if (_SelectedXML == null || _SelectedXML == string.Empty)
            {
                if (_SelectedModule != null && _SelectedModule != string.Empty)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region SSG Save and Load
        /// <summary>
        /// Writes an _ADIAMSSG element with the SSG path stored relative to SavePath. SavePath is
        /// refreshed from the current directory only on save-as, and when no SSG directory is
        /// known, SavePath itself is used, which gives a relative path of a single backslash.
        /// </summary>
        public void Save(XmlTextWriter f, bool saveas)
        {
            f.WriteStartElement("_ADIAMSSG");
            if (saveas)
            {
                SavePath = Directory.GetCurrentDirectory();
            }
            if (_SelectedXMLPath == null)
            {
                _SelectedXMLPath = SavePath;
            }
            string xmlpath = GetRelativePath(SavePath, _SelectedXMLPath);
            f.WriteElementString("LoaderVersion", "1.0");
            // Elements are written in the order LoadDataNewScheme reads them, so the two methods
            // must change together; IsBlockModule is written only when a module is selected.
            if (_SelectedModule != null)
            {
                f.WriteElementString("SelectedFile", _SelectedXMLFile);
                f.WriteElementString("Path", xmlpath);
                f.WriteElementString("SelectedModule", _SelectedModule);
                f.WriteElementString("IsBlockModule", (bBlockAlgo) ? "TRUE" : "FALSE");
            }
            else
            {
                f.WriteElementString("SelectedFile", _SelectedXML);
                f.WriteElementString("Path", xmlpath);
                f.WriteElementString("SelectedModule", string.Empty); ;
            }
            f.WriteEndElement();
        }

        /// <summary>
        /// Dispatches on the reader's current element name: IADSPAM selects the older library-based
        /// layout, and any other name selects the SSG layout written by Save.
        /// </summary>
        public bool LoadData(XmlTextReader textReader, bool dispmsg)
        {

            if (textReader.Name == "IADSPAM")
            {
                return LoadDataOldScheme(textReader, dispmsg);
            }
            else
            {
                return LoadDataNewScheme(textReader, dispmsg);
            }
        }

        /// <summary>
        /// Resets the lock and flags, reads the elements in the order Save wrote them, rebuilds the
        /// SSG path, and offers a file dialog if the file is missing. It then reloads the module
        /// list, and reselects and locks the saved module if that module is still listed.
        /// </summary>
        public bool LoadDataNewScheme(XmlTextReader textReader, bool dispmsg)
        {
            bool bRes = true;
            SavePath = Directory.GetCurrentDirectory();
            bSelectionLocked = false;
            btnReleaseLock.Enabled = false;
            btnLoadXML.Enabled = true;
            bBlockAlgo = false;
            IsDLM = true;
            bStartFromDLB = false;
            textReader.Read();
            textReader.ReadElementString("LoaderVersion");
            _SelectedXMLFile = textReader.ReadElementString("SelectedFile");
            _SelectedXMLPath = textReader.ReadElementString("Path");
            // A relative saved path is resolved against the process current directory, which was
            // just stored as SavePath; "\" (what Save writes for an SSG in the save folder
            // itself) is that folder.
            if (_SelectedXMLPath == @"\")
            {
                _SelectedXMLPath = SavePath;
            }
            _SelectedXML = Path.GetFullPath(Path.Combine(_SelectedXMLPath, _SelectedXMLFile));
            if (!File.Exists(_SelectedXML))
            {
                DialogResult dResult = SigmaMessageBox.Show(_SelectedXMLFile + " : Could not Locate Module File." +
                                                            "\nLocate XML SSG file to load?",
                                                            "RALDAREN Sharc Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dResult == DialogResult.Yes)
                {
                    if (!SelectFile("SSG Files (*.SSG)|*.SSG", ref _SelectedXML))
                    {
                        return false;
                    }
                    _SelectedXMLPath = Path.GetDirectoryName(_SelectedXML);
                    _SelectedXMLFile = Path.GetFileName(_SelectedXML);
                }
                else
                {
                    return false;
                }
            }
            if (!LoadFromSelectedXML())
            {
                return false;
            }
            // Read after LoadFromSelectedXML, which resets _SelectedModule to null, so the saved
            // name replaces that reset value.
            _SelectedModule = textReader.ReadElementString("SelectedModule");
            if (_SelectedModule != string.Empty)
            {
                bBlockAlgo = (textReader.ReadElementString("IsBlockModule") == "TRUE") ? true : false;
            }
            else
            {
                _SelectedModule = null;
            }
            if (_SelectedModule != null)
            {
                string extn = (bBlockAlgo) ? "   :  BA " : "   :  SA ";
                if (lbExtModules.Items.Contains(_SelectedModule + extn))
                {
                    // Setting SelectedItem runs the selection pipeline before the lock is applied,
                    // so the module is fully processed and then locked against further clicks.
                    lbExtModules.SelectedItem = _SelectedModule + extn;
                    if (lbExtModules.SelectedItem != null)
                    {
                        bSelectionLocked = true;
                        btnReleaseLock.Enabled = true;
                        btnLoadXML.Enabled = false;
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Reads the older layout, in which the module comes from a library with a saved timestamp.
        /// bStartFromDLB stays true while the list is rebuilt and reselected, so the pipeline reads
        /// pins and parameters from the library, and it is cleared just before the method returns.
        /// </summary>
        public bool LoadDataOldScheme(XmlTextReader textReader, bool dispmsg)
        {
            bool bRes = true;
            string exeFile = string.Empty;
            SavePath = Directory.GetCurrentDirectory();
            bSelectionLocked = false;
            btnReleaseLock.Enabled = false;
            btnLoadXML.Enabled = true;
            bBlockAlgo = false;
            IsDLM = false;
            bStartFromDLB = true;
            _SelectedXML = "";

            textReader.Read();
            _SelectedModule = textReader.ReadElementString("SelectedModule");
            if (_SelectedModule != string.Empty)
            {
                _SourceObjectFile = textReader.ReadElementString("SourceObjectFile") + ".dlb";
                _SourceObjectPath = textReader.ReadElementString("SourceObjectPath");
                timestamp = textReader.ReadElementString("TimeStamp").ToCharArray();
                if (!Path.IsPathRooted(_SourceObjectPath))
                {
                    _SourceObjectPath = Path.GetDirectoryName(Path.GetFullPath(_SourceObjectPath));
                }
                _SourceObject = _SourceObjectPath + @"\" + _SourceObjectFile;
            }
            else
            {
                _SelectedModule = null;
            }
            try
            {
                // ReadElementString throws when ExtraLibraries has child elements; the catch block
                // then reads those children in sequence: the library count and paths, the core
                // entries, and BlockProcessing.
                textReader.ReadElementString("ExtraLibraries");
            }
            catch
            {
                List<string> lNotFound = new List<string>();
                lbSharedLibs.Items.Clear();
                _sharedliblist.Clear();
                int nLib = int.Parse(textReader.ReadElementString("LibraryCount"));
                for (int i = 0; i < nLib; i++)
                {
                    string sLib = textReader.ReadElementString("LibPath");
                    if (!Path.IsPathRooted(sLib))
                    {
                        string lPath = Path.GetDirectoryName(Path.GetFullPath(sLib));
                        sLib = lPath + @"\" + Path.GetFileName(sLib);
                    }
                    // Saved library paths have no extension. Only paths whose .dlb file exists are
                    // added to both lists, and the missing ones are reported together in one
                    // warning.
                    if (File.Exists(sLib + ".dlb"))
                    {
                        _sharedliblist.Add(sLib + ".dlb");
                        lbSharedLibs.Items.Add(Path.GetFileName(sLib));
                    }
                    else
                    {
                        lNotFound.Add(Path.GetFileName(sLib));
                    }
                }
                if (lNotFound.Count > 0)
                {
                    string lstString = string.Empty;
                    for (int i = 0; i < lNotFound.Count; i++)
                    {
                        lstString = lstString + "\n" + (i + 1).ToString() + ". " + lNotFound[i] + ".dlb";

                    }
                    SigmaMessageBox.Show("Could not locate the following libraries : \n" + lstString, "RALDAREN Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                int nCore = int.Parse(textReader.ReadElementString("CoreCount"));
                if (nCore > 0)
                {
                    ArrayList RealAlgos = new ArrayList();
                    for (int i = 0; i < nCore; i++)
                    {
                        string coreAlgo = textReader.ReadElementString("CoreAlgo");
                        RealAlgos.Add(coreAlgo);
                    }
                }
                try
                {
                    // A missing or unparsable BlockProcessing value makes the module a sample
                    // module.
                    bBlockAlgo = bool.Parse(textReader.ReadElementString("BlockProcessing"));
                }
                catch
                {
                    bBlockAlgo = false;
                }
            }

            if (_SelectedModule != null)
            {
                // When the library file is missing, the user may pick one; declining or cancelling
                // makes the load return false, though later steps still run if a path remains.
                if (!File.Exists(_SourceObject))
                {
                    _SourceObject = string.Empty;
                    DialogResult dResult = SigmaMessageBox.Show("Could not Locate Library File : \n" + _SourceObjectFile
                                                                + "\nLocate Library file?",
                                                                "RALDAREN Sharc Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dResult == DialogResult.Yes)
                    {
                        string savePath = Directory.GetCurrentDirectory();
                        OpenFileDialog file = new OpenFileDialog();
                        file.Title = "Select File";
                        file.Filter = "Sharc Object Libraries (*.dlb)|*.dlb";
                        file.InitialDirectory = @"";
                        if (file.ShowDialog() == DialogResult.OK)
                        {
                            _SourceObject = file.FileName;
                            _SourceObjectFile = Path.GetFileName(_SourceObject);
                            _SourceObjectPath = Path.GetDirectoryName(_SourceObject);
                        }
                        else
                        {
                            bRes = false;
                        }
                        // The current directory is restored because the dialog may change it, and
                        // relative paths elsewhere resolve against it.
                        Directory.SetCurrentDirectory(savePath);
                    }
                    else
                    {
                        bRes = false;
                    }
                }
                exeFile = _SourceObject;
                if (exeFile != string.Empty)
                {
                    char[] source = extSect.ReadArchieveTS(exeFile);
                    // A differing archive timestamp asks for confirmation only when dispmsg is
                    // true; otherwise the load continues without asking.
                    if (string.Compare(new string(source), new string(timestamp)) != 0)
                    {
                        if (dispmsg)
                        {
                            DialogResult dResult = SigmaMessageBox.Show("Loaded library file is different from the one originally configured with. " +
                                                                        "\nDo you want to proceed?",
                                                                        "RALDAREN Sharc Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            if (dResult == DialogResult.No)
                            {
                                bRes = false;
                            }
                        }
                    }
                    // The module lists are rebuilt from the library rather than from an SSG, and a
                    // file that is not an archive fails the load.
                    bRes = bRes && ReadModuleList(false);
                    if (bRes)
                    {
                        // Reselects and locks the saved module the same way as the new layout
                        // does.
                        FillModuleList();
                        string extn = (bBlockAlgo) ? "   :  BA " : "   :  SA ";
                        if (lbExtModules.Items.Contains(_SelectedModule + extn))
                        {
                            lbExtModules.SelectedItem = _SelectedModule + extn;
                            if (lbExtModules.SelectedItem != null)
                            {
                                bSelectionLocked = true;
                                btnReleaseLock.Enabled = true;
                                btnLoadXML.Enabled = false;
                            }
                        }

                    }
                }
            }
            bStartFromDLB = false;
            return bRes;
        }

        /// <summary>
        /// Splits both paths on backslashes and finds their common leading components, compared
        /// case-sensitively. It adds one ..\ for each remaining non-empty component of path1, then
        /// appends each remaining component of path2 followed by a backslash. C:\proj\a and
        /// C:\proj\lib give ..\lib\; identical paths give a single backslash; no common first
        /// component returns path2 unchanged.
        /// </summary>
        private string GetRelativePath(string path1, string path2)
        {
            StringBuilder relativePath = new StringBuilder();
            int idenDirs = -1;
            string[] path1hierarchy = path1.Split('\\');
            string[] path2hierarchy = path2.Split('\\');
            int nMinLevel;
            if (path1hierarchy.Length < path2hierarchy.Length)
            {
                nMinLevel = path1hierarchy.Length;
            }
            else
            {
                nMinLevel = path2hierarchy.Length;
            }
            int i = 0;
            for (; i < nMinLevel; i++)
            {
                if (path1hierarchy[i] != path2hierarchy[i])
                {
                    break;
                }
                else
                {
                    idenDirs = i;
                }
            }
            if (idenDirs == -1)
            {
                return path2;
            }
            i = idenDirs + 1;
            for (; i < path1hierarchy.Length; i++)
            {
                if (path1hierarchy[i].Length > 0)
                {
                    relativePath.Append(@"..\");
                }
            }
            i = idenDirs + 1;
            for (; i < path2hierarchy.Length; i++)
            {
                relativePath.Append(path2hierarchy[i] + @"\");
            }
            if (relativePath.ToString() == string.Empty)
            {
                relativePath.Append(@"\");
            }
            return relativePath.ToString();
        }
        #endregion

    }
}
