/*
 * Lets the user pick a compiled algorithm library, lists its frame and block modules, and for the
 * chosen module reads pin types, memory sizes, parameter records, growth settings and code word
 * size out of the archive through an ELFObjFileManager. Picking a list entry runs these readers in
 * a fixed order, stores the results in fields and pushes them into a CellProperties object, while
 * events tell the host to refresh. Shared libraries sit in a list that runs parallel to the Object
 * Files list box. Save and LoadData write and restore the choice as XML elements, and
 * GetAssemblyInfo later turns the stored fields plus relocated code into build data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;
using SharcPubLib;
using Analog.Logging;


namespace SharcDesignerVDSP
{
	/// <summary>
	/// Summary description for DlbCtrl.
	/// </summary>
	public class DlbCtrl: UserControl
	{
		#region Events
		/// <summary>
		/// Raised after a library load, a new module selection or a reset, so the host can refresh
		/// whatever depends on the module's properties.
		/// </summary>
		public event EventHandler ChangesMade;
		public event EventHandler SelectMethod;
		public event EventHandler ShowModuleProperty;
		/// <summary>
		/// Raised before the parameter and memory lists are cleared or refilled, so the host can
		/// rearrange its grid first.
		/// </summary>
		public event EventHandler ArrangeParamGrid;
		#endregion Events

		#region Public Variables
		/// <summary>
		/// While true, UpdateModuleSelection puts the list back on the previous entry instead of
		/// loading a new module; the unlock button clears it.
		/// </summary>
		public bool bSelectionLocked;
		#endregion Public Variables

		#region Private data types
		/// <summary>
		/// One entry per input pin, read from the library for the selected module; GetAssemblyInfo
		/// turns each entry into a "[pin]n[in]" key.
		/// </summary>
		private int[] IPPinType;
		private int[] OPPinType;
		/// <summary>
		/// Memory size buffers hold one or two values; FormMemInfoString and UpdatePropertyGrid
		/// read only the first two entries.
		/// </summary>
		private int[] SizeParamMem;
		private int[] SizeExtPreStateMem;
		private int[] SizeStateMem;
		private int[] SizeStateBMem;
		private int[] SizeStateCMem;
		private int[] SizeScratchDMMem;
		private int[] SizeScratchPMMem;
		private string ProcFamily;
		/// <summary>
		/// Text of the list entry that was last loaded, so reselecting the same entry does not
		/// reload the module.
		/// </summary>
		private string previousSelect;
		/// <summary>
		/// Directory that saved paths are made relative to; it is set from the current directory on
		/// load and on "save as".
		/// </summary>
		private string savePath;
		/// <summary>
		/// Set by LoadData when the project holds pin labels, so the next module selection keeps
		/// those labels instead of starting with empty lists.
		/// </summary>
		private bool ssgopen;
		/// <summary>
		/// Archive time stamp; only its first 12 characters are saved and compared.
		/// </summary>
		private char[] timestamp;
		private bool IsVISA;
		/// <summary>
		/// Both values are read per module by GetMemSizeInfo; a nonzero pin label scheme switches
		/// to separate input and output label lists.
		/// </summary>
		private int nParamArrangement;
		private int nPinLabelScheme;
		private ArrayList _paraminfo;
		private ArrayList _memsizeinfo;
		/// <summary>
		/// Code and CodeB hold one formatted string per instruction word, built by GetModuleCode.
		/// </summary>
		private ArrayList Code;
		private ArrayList CodeB;
		/// <summary>
		/// Relocation and table lists are filled as lines of text ending in commas, ready to be
		/// written out as initializer rows.
		/// </summary>
		private ArrayList RelInfo;
		private ArrayList DtaSectCodeRelInfo;
		private ArrayList DtaSectDataRelInfo;
		private ArrayList GlobTab;
		private ArrayList GlobBuff;
		private ArrayList PinLabel;
		private ArrayList PinLabelIn;
		private ArrayList PinLabelOut;
		private GrowthInfo GrowthInfoA;
		private GrowthInfo GrowthInfoB;
		/// <summary>
		/// Stays -1 until GetModuleCode copies the offset from the extracted module.
		/// </summary>
		private long nInitCodeOffset;
		private string _objectfile;
		private string _extmodule;
		private string _filepath;
		private string _filename;
		private List<string> _unresolvedMethods;
		/// <summary>
		/// Full paths of shared libraries; index i always matches item i of listBox1, which shows
		/// only the file name without extension.
		/// </summary>
		private List<string> _sharedliblist;
		private System.ComponentModel.IContainer components;
		private CellProperties cellProp;
		private ListBox algoList;
		private Button loadButton;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private Panel panel3;
		private Panel panel1;
		private Label label1;
		private Panel panel2;
		private ListBox listBox1;
		private Panel panel4;
		private Label label2;
		private Button button2;
		private Button button1;
		private ELFObjFileManager extSect;
		private Button button3;
		/// <summary>
		/// True when the selected entry is a Block module; it picks the "Block" or "Algorithm"
		/// prefix used to look up symbols in the archive.
		/// </summary>
		private bool isBlockAlgo;
		#endregion Private data types
		
		#region Properties
		public CellProperties ModuleProperties
		{
			get
			{return cellProp;}
		}

		public ArrayList ParameterInfo
		{
			get
			{return _paraminfo;}
		}

		public ArrayList MemSizeInfo
		{
			get
			{return _memsizeinfo;}
		}
		#endregion Properties
		
		#region Constructors/Destructor
		/// <summary>
		/// The lists are created once here because the readers clear and refill them rather than
		/// replacing them; ClearAll is the only place that swaps in new instances.
		/// </summary>
		public DlbCtrl()
		{
			//
			// Required for Windows Form Designer support
			//
			nInitCodeOffset = -1;
			InitializeComponent();
			cellProp = new CellProperties();
			extSect= new ELFObjFileManager();
			_paraminfo = new ArrayList();
			_memsizeinfo = new ArrayList();
			_sharedliblist = new List<string>();
		}
	
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion Constructors/Destructor

		#region Build Info
		/// <summary>
		/// Returns two lists of section names for the selected module and its shared libraries, or
		/// two empty lists when no library file is set.
		/// </summary>
		public List<ArrayList> GetSectionList(ref DLLBuilderInfo buildInfo)
		{
			string modePrefix = isBlockAlgo ? "Block" : "Algorithm";
			List<string> refined_list = new List<string>();
			// Duplicate paths are dropped first so no library is searched twice.
			foreach (string lib in _sharedliblist)
			{
				if (!refined_list.Contains(lib))
					refined_list.Add(lib);
			}

			if (_objectfile != string.Empty)
			{
				// Narrows the shared libraries to those the module's symbol needs, then asks for
				// the sections of both the module symbol and its "[section]" entry.
				refined_list = extSect.GetRefinedLibList(_objectfile, refined_list, modePrefix + _extmodule);
				List<string> method_list = new List<string>();
				method_list.Add(modePrefix + _extmodule);
				method_list.Add("[section]" + _extmodule);
				return extSect.GetSectionNames(refined_list, method_list);
			}

			List<ArrayList> emptySections = new List<ArrayList>();
			emptySections.Add(new ArrayList());
			emptySections.Add(new ArrayList());
			return emptySections;
		}

		/// <summary>
		/// Fills the build data from the fields set by the last module selection; it also runs
		/// GetModuleCode, so the code and relocation fields are fresh for this call.
		/// </summary>
		public void GetAssemblyInfo(ref DLLBuilderInfo buildInfo, Hashtable codeSectMappingList)
		{
			buildInfo.ins_and_outs = new Dictionary<string, int>();
			bool inputsAdded = false;
			bool outputsAdded = false;

			// The two passes only decide which block adds the keys; each non-null pin array is
			// added exactly once. For 2 inputs and 1 output the keys are "[pin]0[in]",
			// "[pin]1[in]" and "[pin]0[out]".
			if (!GrowthInfoA.Growable || GrowthInfoA.InputGrowth == 0)
			{
				if (IPPinType != null)
				{
					for (int i = 0; i < IPPinType.Length; i++)
						buildInfo.ins_and_outs.Add("[pin]" + i.ToString() + "[in]", IPPinType[i]);
				}
				inputsAdded = true;
			}

			if (!GrowthInfoA.Growable || GrowthInfoA.OutputGrowth == 0)
			{
				if (OPPinType != null)
				{
					for (int i = 0; i < OPPinType.Length; i++)
						buildInfo.ins_and_outs.Add("[pin]" + i.ToString() + "[out]", OPPinType[i]);
				}
				outputsAdded = true;
			}

			if (!inputsAdded && IPPinType != null)
			{
				for (int i = 0; i < IPPinType.Length; i++)
					buildInfo.ins_and_outs.Add("[pin]" + i.ToString() + "[in]", IPPinType[i]);
			}

			if (!outputsAdded && OPPinType != null)
			{
				for (int i = 0; i < OPPinType.Length; i++)
					buildInfo.ins_and_outs.Add("[pin]" + i.ToString() + "[out]", OPPinType[i]);
			}

			buildInfo.aPinLabel = new ArrayList();
			for (int i = 0; i < cellProp.PinLabel.Count; i++)
				buildInfo.aPinLabel.Add(cellProp.PinLabel[i].Label);

			string modePrefix = isBlockAlgo ? "Block" : "Algorithm";
			List<string> prefixList = new List<string>();
			prefixList.Add(modePrefix);
			prefixList.Add("[section]");
			// When dependencies are missing GetModuleCode shows a message and returns false; the
			// code lists are then sent as null, while the relocation fields keep whatever they
			// held before.
			if (GetModuleCode(_extmodule, prefixList, codeSectMappingList))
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
			buildInfo.aDPSs = DSPs;
			buildInfo.bIsVISA = IsVISA;
			buildInfo.aGrowthInfoA = GrowthInfoA;
			buildInfo.aGrowthInfoB = GrowthInfoB;
			buildInfo.IsBlockProcessing = isBlockAlgo;
			buildInfo.nInitCodeOffset = nInitCodeOffset;
			buildInfo.paramArrangeType = nParamArrangement;
			// With the separate label scheme, the first MaxIP labels belong to inputs and the next
			// MaxOP to outputs. For MaxIP 4 and MaxOP 2, outputs take labels 4 and 5.
			buildInfo.bPinLabelScheme = nPinLabelScheme != 0;
			if (buildInfo.bPinLabelScheme)
			{
				buildInfo.aInPinLabel = new ArrayList();
				for (int i = 0; i < cellProp.MaxIP; i++)
					buildInfo.aInPinLabel.Add(cellProp.PinLabel[i].Label);

				buildInfo.aOutPinLabel = new ArrayList();
				for (int i = 0; i < cellProp.MaxOP; i++)
					buildInfo.aOutPinLabel.Add(cellProp.PinLabel[i + cellProp.MaxIP].Label);
			}
		}
		#endregion Build Info

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.algoList = new System.Windows.Forms.ListBox();
            this.loadButton = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.button3 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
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
            // algoList
            // 
            this.algoList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.algoList.FormattingEnabled = true;
            this.algoList.Location = new System.Drawing.Point(3, 28);
            this.algoList.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.algoList.Name = "algoList";
            this.algoList.Size = new System.Drawing.Size(186, 173);
            this.algoList.TabIndex = 9;
            this.algoList.SelectedValueChanged += new System.EventHandler(this.UpdateModuleSelection);
            // 
            // loadButton
            // 
            this.loadButton.AutoSize = true;
            this.loadButton.Location = new System.Drawing.Point(5, 9);
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(80, 23);
            this.loadButton.TabIndex = 8;
            this.loadButton.Text = "Load DLB";
            this.loadButton.UseVisualStyleBackColor = true;
            this.loadButton.Click += new System.EventHandler(this.LoadLibrary);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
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
            this.tabPage1.Controls.Add(this.algoList);
            this.tabPage1.Controls.Add(this.panel3);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(192, 248);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Modules";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.button3);
            this.panel3.Controls.Add(this.loadButton);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(3, 206);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(186, 39);
            this.panel3.TabIndex = 11;
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.AutoSize = true;
            this.button3.Enabled = false;
            this.button3.Location = new System.Drawing.Point(98, 9);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(83, 23);
            this.button3.TabIndex = 9;
            this.button3.Text = "Unlock Module";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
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
            this.label1.Text = "Compiled Sharc Algorithms";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.listBox1);
            this.tabPage2.Controls.Add(this.panel4);
            this.tabPage2.Controls.Add(this.panel2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(192, 248);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Object Files";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(3, 28);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(186, 173);
            this.listBox1.TabIndex = 3;
            this.listBox1.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.button1);
            this.panel4.Controls.Add(this.button2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(3, 205);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(186, 40);
            this.panel4.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(99, 10);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Remove";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button2.Location = new System.Drawing.Point(6, 10);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Add";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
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
            this.label2.Text = "Shared Library Files";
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
		#endregion Component Designer generated code

		#region Module Library
		/// <summary>
		/// Handles the Load DLB button: checks that the chosen file is an archive, resets all
		/// module state, and fills the module list without selecting anything.
		/// </summary>
		private void LoadLibrary(object sender, System.EventArgs e)
		{
			// The dialog can change the working directory, so it is saved here and put back at the
			// end.
			string curdir = System.IO.Directory.GetCurrentDirectory(); 
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Open Compiled RALDAREN Algorithm File";
			openFileDialog1.Filter = "Sharc Algorithm Files (*.dlb)|*.DLB";
			openFileDialog1.InitialDirectory = @"\"; 
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				if (extSect.IsArchieveFile(openFileDialog1.FileName.ToString()) == true)
				{
					if (ArrangeParamGrid != null)
						ArrangeParamGrid(this, new EventArgs());
					//reset
					_objectfile = openFileDialog1.FileName;
					_filename = Path.GetFileNameWithoutExtension(_objectfile);
					_filepath = Path.GetDirectoryName(_objectfile);
					// Clearing the module name makes Save write an empty algorithm element until a
					// new entry is picked.
					_extmodule = null;
					_paraminfo.Clear();
					_memsizeinfo.Clear();
					cellProp.ClearValues();

					FillModuleList(_objectfile);

					//update Property Box
					if (ChangesMade != null)
						ChangesMade(this, new EventArgs());
					if (SelectMethod != null)
						SelectMethod(this, new EventArgs());
				}
				else
					SigmaMessageBox.Show("Selected file is not Sharc archieved file.", "Algorithm Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			Directory.SetCurrentDirectory(curdir);
		}

		/// <summary>
		/// Frame modules are listed before Block modules, each tagged with a suffix that
		/// UpdateModuleSelection later reads back to set isBlockAlgo.
		/// </summary>
		private void FillModuleList(string libFile)
		{
			algoList.Items.Clear();
			// Resetting the previous selection makes the next pick load even if its text matches
			// the old one.
			previousSelect = string.Empty;
			ArrayList moduleList = extSect.ReadModuleList(libFile, "Algorithm");
			for (int k = 0; k < moduleList.Count; k++)
			{
				algoList.Items.Add(moduleList[k] + " (Frame)");
			}
			moduleList = extSect.ReadModuleList(libFile, "Block");
			for (int k = 0; k < moduleList.Count; k++)
			{
				algoList.Items.Add(moduleList[k] + " (Block)");
			}
		}

		/// <summary>
		/// Sets the processor family from the machine type of the module's symbol, then reads the
		/// archive time stamp and both pin type buffers.
		/// </summary>
		private void GetModuleInfo(string method, string prefix)
		{
			if (_objectfile != null)
			{
				int machineType = extSect.GetMachineType(_objectfile, prefix + method);
				switch (machineType)
				{
					case 0x25: ProcFamily = "21262";
						break;
					case 0x87: ProcFamily = "21362_64";
						break;
					default:  ProcFamily = "Not Defined";
						break;
				}
				timestamp = extSect.ReadArchieveTS(_objectfile);
				IPPinType = (int[])extSect.ExtractInt32Buffer(_objectfile, "~IPPinType~" + method);
				OPPinType = (int[])extSect.ExtractInt32Buffer(_objectfile, "~OPPinType~" + method);
			}
		}

		/// <summary>
		/// Reads each memory size buffer into its field and adds a display row of name and size
		/// text to the memory list; the parameter memory size is read into SizeParamMem as well.
		/// </summary>
		private void GetMemSizeInfo(string method)
		{
			_memsizeinfo.Clear();
			if (_objectfile != null)
			{
				SizeParamMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEParamMem~" + method);
				ParamInfo param = new ParamInfo("Param", FormMemInfoString(SizeParamMem));
				SizeStateMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEStateMem~" + method);
				param = new ParamInfo("State", FormMemInfoString(SizeStateMem));
				_memsizeinfo.Add(param);
				SizeStateBMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEStateBMem~" + method);
				param = new ParamInfo("State-B", FormMemInfoString(SizeStateBMem));
				_memsizeinfo.Add(param);
				SizeStateCMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEStateCMem~" + method);
				param = new ParamInfo("State-C", FormMemInfoString(SizeStateCMem));
				_memsizeinfo.Add(param);
				SizeExtPreStateMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEExtPreStateMem~" + method);
				param = new ParamInfo("External-Precision State", FormMemInfoString(SizeExtPreStateMem));
				_memsizeinfo.Add(param);
				SizeScratchPMMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEScratchPMMem~" + method);
				param = new ParamInfo("Scratch-PM", FormMemInfoString(SizeScratchPMMem));
				_memsizeinfo.Add(param);
				SizeScratchDMMem = (int[])extSect.ExtractInt32Buffer(_objectfile, "~SIZEScratchDMMem~" + method);
				param = new ParamInfo("Scratch-DM", FormMemInfoString(SizeScratchDMMem));
				_memsizeinfo.Add(param);
				// Both values are read here, so UpdatePropertyGrid and GetAssemblyInfo must run
				// after this method.
				nParamArrangement = extSect.ExtractInt32(_objectfile, "~PARAMARrAGETYPEVAR~" + method);
				nPinLabelScheme = extSect.ExtractInt32(_objectfile, "~PinLabelScheme~" + method);
			}
		}

		/// <summary>
		/// Null or empty arrays give "0", one entry gives just the number, and two entries give a
		/// pair; for {512, 128} the result is "512/128 bytes".
		/// </summary>
		private string FormMemInfoString(int[] aMemSizeArray)
		{
			string strtmp = "0";
			if (aMemSizeArray != null)
				if (aMemSizeArray.Length > 0)
					if (aMemSizeArray.Length == 1)
						strtmp = aMemSizeArray[0].ToString();
					else
						strtmp = aMemSizeArray[0].ToString() + "/" + aMemSizeArray[1].ToString() + " bytes";

			return strtmp;
		}

		/// <summary>
		/// The parameter buffer is a run of 16-int records: ints 0 to 11 spell the name one
		/// character each, and the others are passed as ints 13, 14, 15 and then 12.
		/// </summary>
		private void GetParamInfo(string method)
		{
			int ParamLen = 16;
			int[] modparam = null;
			if(_objectfile != null)
				modparam = (int[])extSect.ExtractInt32Buffer(_objectfile, "~PARAMINFO~" + method);
			
			_paraminfo.Clear();
		
			if (modparam != null)
			{
				// For a 32-int buffer this makes two records, starting at indexes 0 and 16.
				for (int i = 0; i < modparam.Length; i += ParamLen)
				{
					ParamInfo param = new ParamInfo(Int32Arr2String(modparam, i, 12), modparam[i + 13], modparam[i + 14],
						modparam[i + 15], modparam[i + 12]);
				
					_paraminfo.Add(param);
				}
			}
		}

		/// <summary>
		/// Looks up the module symbol with the same prefix the selection used and stores whether it
		/// uses the short code word form.
		/// </summary>
		private void SetCodeWordSize(string method)
		{
			IsVISA = isBlockAlgo ? extSect.IsSWC(_objectfile, "Block" + method) : extSect.IsSWC(_objectfile, "Algorithm" + method);
		}

		/// <summary>
		/// Both growth records start as defaults, so a missing buffer still leaves usable values
		/// for UpdatePropertyGrid.
		/// </summary>
		private void GetGrowthInfo(string method)
		{
			int[] aGrowthInfo = null;
			GrowthInfoA = new GrowthInfo();
			GrowthInfoB = new GrowthInfo();
			if (_objectfile != null)
				aGrowthInfo = (int[])extSect.ExtractInt32Buffer(_objectfile, "~growthinfo~" + method);

			if (aGrowthInfo != null)
			{
				// The first five ints fill record A; a longer buffer fills record B from ints 5
				// and 6, reusing ints 2 and 4 and passing 0 in the fourth slot.
				GrowthInfoA = new GrowthInfo(aGrowthInfo[0], aGrowthInfo[1], aGrowthInfo[2], aGrowthInfo[3], aGrowthInfo[4]);
				if (aGrowthInfo.Length > 5)
					GrowthInfoB = new GrowthInfo(aGrowthInfo[5], aGrowthInfo[6], aGrowthInfo[2], 0, aGrowthInfo[4]);
			}
		}
		
		/// <summary>
		/// Extracts the module's linked code from the library and its shared libraries and formats
		/// code, relocation, table and buffer data into the text lists the build uses; it returns
		/// false and shows a message when any dependency is unresolved.
		/// </summary>
		private bool GetModuleCode(string method, List<string> prefix, Hashtable codeSecMappingList)
		{
			bool flagResult = true;
		   
		    List<string> refined_list = new List<string>();
            foreach (string lib in _sharedliblist)
            {
                if (!refined_list.Contains(lib))
	            	refined_list.Add(lib);
			}
            refined_list = extSect.GetRefinedLibList(_objectfile, refined_list, prefix[0] + method);

			List<string> method_list = new List<string>();
			// Each prefix is joined to the method name, giving for example "Block" + name and
			// "[section]" + name.
			foreach (string item in prefix)
				method_list.Add(item + method);

		    List<string> unresolved_deps = extSect.GetUnresolvedDependencies(refined_list, method_list);
		    if (unresolved_deps.Count == 0)
		    {
   // extract external code
   SharcPubLib.ExtModuleInfo moduleInfo = extSect.FormExternalModuleCode(refined_list, method_list, codeSecMappingList);
   IsVISA = moduleInfo.isSWC;
   // Code is split into instruction words of 2 bytes in the short word form and 6 bytes otherwise.
   int codeLen = this.IsVISA ? 2 : 6;
   nInitCodeOffset = moduleInfo.nInitCodeOffset;

   Code = new ArrayList();
			byte[] code = moduleInfo.moduleCode;
			if(code != null)
			{
				// Each word becomes one entry; the 6-byte word 01 02 03 04 05 06 becomes "{ 0x01
				// 0x02 0x03 0x04 0x05 0x06 }".
				for (int j = 0; j < code.Length; j += codeLen)
				{
					string strtmp = string.Empty;
					for (int k = 0; k < codeLen; k++)
						strtmp += string.Format("0x{0:X2} ", code[j + k]);
					Code.Add("{ " + strtmp + "}");
				}
			}
			
			CodeB = new ArrayList();
			byte[] codeB = moduleInfo.moduleCodeB;
			if(codeB != null)
			{
				for (int j = 0; j < codeB.Length; j += codeLen)
				{
					string strtmp = string.Empty;
					for (int k = 0; k < codeLen; k++)
						strtmp += string.Format("0x{0:X2} ", codeB[j + k]);
					CodeB.Add("{ " + strtmp + "}");
				}
			}

			// Each relocation block starts with its entry count, then lists every value; table and
			// code relocations are pairs, so 6 values give a count of 3.
			RelInfo = new ArrayList();
			ArrayList gblTabList = moduleInfo.gblTblRelInfo;
			if (gblTabList != null) //gbltab rel
			{
				RelInfo.Add("    " + gblTabList.Count / 2 + ",");
				for (int j = 0; j < gblTabList.Count; j += 1)
				{
					RelInfo.Add("    " + (int)gblTabList[j] + ",");
				}
			}
			else
				RelInfo.Add("    0      // Totalrelz -> 0 relocations");

			gblTabList = moduleInfo.gblCodeRelInfo;
			if (gblTabList != null) //code rel
			{
				RelInfo.Add("    " + gblTabList.Count / 2 + ",");
				for (int j = 0; j < gblTabList.Count; j += 1)
				{
					RelInfo.Add("    " + (int)gblTabList[j] + ",");
				}
			}
			else
				RelInfo.Add("    0      // Totalrelz -> 0 relocations");

			gblTabList = moduleInfo.gblDataRelInfo;
			if (gblTabList != null) //data rel
			{
				// Data relocations come in triples, the third written as hex text behind "0x".
				RelInfo.Add("    " + gblTabList.Count / 3 + ",");
				for (int j = 0; j < gblTabList.Count; j += 3)
				{
					RelInfo.Add("    " + (int)gblTabList[j] + ",");
					RelInfo.Add("    " + (int)gblTabList[j + 1] + ",");
					RelInfo.Add("    " + "0x" + gblTabList[j + 2] + ",");
				}
			}
			else
				RelInfo.Add("    0      // Totalrelz -> 0 relocations");

			gblTabList = moduleInfo.gblConstRelInfo;
			// Constant relocations come in groups of four, the last being a character written
			// behind "R"; when this list is absent no line is added.
			if (gblTabList != null) //const rel
			{
				RelInfo.Add("    " + gblTabList.Count / 4 + ",");
				for (int j = 0; j < gblTabList.Count; j += 4)
				{
					RelInfo.Add("    " + (int)gblTabList[j] + ",");
					RelInfo.Add("    " + (int)gblTabList[j + 1] + ",");
					RelInfo.Add("    " + (uint)gblTabList[j + 2] + ",");
					RelInfo.Add("    R" + (char)gblTabList[j + 3] + ",");
				}
			}

			DtaSectCodeRelInfo = new ArrayList();
			gblTabList = moduleInfo.gblDataSecCodeRel;
			if (gblTabList != null) //DataSec- Code rel
			{
				// Both data section lists are counted as pairs; when a source list is null the
				// matching list stays empty.
				DtaSectCodeRelInfo.Add("    " + gblTabList.Count / 2 + ",");
				for (int j = 0; j < gblTabList.Count; j += 1)
				{
					DtaSectCodeRelInfo.Add("    " + (int)gblTabList[j] + ",");
				}
			}

			DtaSectDataRelInfo = new ArrayList();
			gblTabList = moduleInfo.gblDataSecDataRel;
			if (gblTabList != null) //DataSec- Data rel
			{
				DtaSectDataRelInfo.Add("    " + gblTabList.Count / 2 + ",");
				for (int j = 0; j < gblTabList.Count; j += 1)
				{
					DtaSectDataRelInfo.Add("    " + (int)gblTabList[j] + ",");
				}
			}

			GlobTab = new ArrayList();
			int[] gT = moduleInfo.moduleTable;
			if (gT != null)
			{
				for (int j = 0; j < gT.Length; j++)
				{
					GlobTab.Add(gT[j]);
				}
			}

			GlobBuff = new ArrayList();
			ArrayList gV = moduleInfo.gblDataBuffList;
			// The offset list holds one entry more than the buffer list; that last entry is
			// written right after the count, and each buffer name is then followed by its own
			// offset. Without module code a single 0 stands in for the list.
			ArrayList gBO = code != null ? moduleInfo.gblDataBuffOfst : new ArrayList(1){0};
			if (gV != null)
			{
				GlobBuff.Add("    " + gV.Count + ",");
				GlobBuff.Add("    " + (int)gBO[gV.Count] + ",");
				for (int j = 0; j < gV.Count; j++)
				{
					GlobBuff.Add("    " + (string)gV[j] + ",");
					GlobBuff.Add("    " + (int)gBO[j] + ",");
				}
			}
		   }
		   else
		   {
		       string unresolved_methode = string.Empty;
		       for (int j = 0; j < unresolved_deps.Count; j++)
		           unresolved_methode += "\n" + (j + 1).ToString() + ": " + unresolved_deps[j];

		       SigmaMessageBox.Show("Following methods are not found:" + unresolved_methode, "Algorithm Designer", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		       flagResult = false;
		   }
			// Kept in both outcomes, so it is empty after a successful extraction.
			_unresolvedMethods = unresolved_deps;
			return flagResult;
		}

		/// <summary>
		/// Only a known processor family gives an entry; "Not Defined" or no selection gives an
		/// empty list.
		/// </summary>
		public List<string> DSPs
		{
			get 
			{
				List<string> dspList = new List<string>();
				switch (ProcFamily)
				{
					case "21262" : dspList.Add("21262");
						break;
					case "21362_64" : dspList.Add("21362_64");
						break;
				}
				return dspList;
			}
		}

		/// <summary>
		/// Sums the first two entries of the state and parameter size buffers, so {512, 128} gives
		/// 640, then passes everything to the cell properties with either one shared label list or
		/// separate input and output lists.
		/// </summary>
		private void UpdatePropertyGrid()
		{
			int StateSizes = 0;
			int ParamSizes = 0;

			if (SizeStateMem != null)
			{
				StateSizes = SizeStateMem[0];
				if (SizeStateMem.Length != 1)
					StateSizes += SizeStateMem[1];
			}

			if (SizeParamMem != null)
			{
				ParamSizes = SizeParamMem[0];
				if (SizeParamMem.Length != 1)
					ParamSizes += SizeParamMem[1];
			}
			if (nPinLabelScheme == 0)
				cellProp.SetValues(IPPinType, OPPinType, StateSizes, ParamSizes, ProcFamily, _filename, _extmodule, PinLabel, IsVISA);
			else
			{
				// The maximum pin count assumes every growth step beyond the first adds the growth
				// count; with 2 inputs, MaxGrowth 4 and InputGrowth 2, MaxIP is 2 + 3 * 2 = 8.
				int MaxIP = IPPinType.Length + (GrowthInfoA.MaxGrowth - 1) * GrowthInfoA.InputGrowth;
				int MaxOP = OPPinType.Length + (GrowthInfoA.MaxGrowth - 1) * GrowthInfoA.OutputGrowth;
				cellProp.SetMaxValues(IPPinType, OPPinType, StateSizes, ParamSizes, ProcFamily, _filename, _extmodule, PinLabelIn, PinLabelOut, IsVISA, MaxIP, MaxOP);
			}
		}
		#endregion Module Library

		#region Module Selection
		/// <summary>
		/// Runs whenever the module list selection changes, including when LoadData sets the
		/// selected item.
		/// </summary>
		private void UpdateModuleSelection(object sender, System.EventArgs e)
		{
			string tmpSelect;
			if ((sender as ListBox).Text != null && (sender as ListBox).Text != string.Empty)
				if (((sender as ListBox).Text != previousSelect) && !bSelectionLocked)
				{
					// Block entries end in "ck)" from " (Block)", Frame entries in "me)".
					tmpSelect = ((sender as ListBox).Text.Substring((sender as ListBox).Text.Length - 3, 3));
					if (tmpSelect == "ck)")
						isBlockAlgo = true;
					else
						isBlockAlgo = false;

					_extmodule = (sender as ListBox).Text.Substring(0, (sender as ListBox).Text.Length - 8);

					// The readers must run in this order: UpdatePropertyGrid below needs the pin
					// types, sizes, label scheme and growth data they set.
					if (isBlockAlgo)
						GetModuleInfo(_extmodule, "Block");
					else
						GetModuleInfo(_extmodule, "Algorithm");
						
					GetMemSizeInfo(_extmodule);
					GetParamInfo(_extmodule);
					GetGrowthInfo(_extmodule);
					SetCodeWordSize(_extmodule);

					if (ArrangeParamGrid != null)
						ArrangeParamGrid(this, new EventArgs());

					//set the label of pins used for the first time 
					if (ssgopen == false)
					{
						PinLabel = new ArrayList();
						PinLabelIn = new ArrayList();
						PinLabelOut = new ArrayList();
					}
					else
						ssgopen = false;
					

					UpdatePropertyGrid();
					previousSelect = (sender as ListBox).Text;
					if (SelectMethod != null)
						SelectMethod(this, e);
					if (ChangesMade != null)
						ChangesMade(this, new EventArgs());
				}
			// Fires after a fresh load too, since previousSelect was just set to the current text.
			if ((sender as ListBox).Text == previousSelect)
				if (ShowModuleProperty != null)
					ShowModuleProperty(this, e);
			// A locked control forces the list back to the module that was loaded, undoing the
			// user's click.
			if (bSelectionLocked == true)
				(sender as ListBox).SelectedItem = previousSelect;
		}

		/// <summary>
		/// Builds a string from ints treated as characters, skipping zeros; {65, 0, 66} gives "AB".
		/// </summary>
		private string Int32Arr2String(int[] array, int offset, int length)
		{
			string result = string.Empty;
			for (int i = offset; i < offset + length; i++)
			{
				if (array[i] != 0)
					result += Convert.ToString((char)array[i]);
			}
			return result;
		}

		private string CharArr2String(char[] array, int offset, int length)
		{
			string result = string.Empty;
			for (int i = offset; i < offset + length; i++)
			{
				result += Convert.ToString(array[i]);
			}
			return result;
		}

		public bool ModuleSelected
		{
			get
			{
				if (algoList.SelectedItem == null)
					return false;
				else
					return true;
			}		
		}

		#endregion Module Selection

		#region DLBC Data I/O
		/// <summary>
		/// Builds a path from path1 to path2 by splitting both on backslashes and counting shared
		/// leading parts. From "C:\a\b" to "C:\a\c" the result is "..\c\"; with no shared first
		/// part path2 is returned unchanged, and identical paths give "\".
		/// </summary>
		private string GetRelativePath(string path1, string path2)
		{
			StringBuilder sb = new StringBuilder();
			int lIndex = -1;
			
			string[] basedirs = path1.Split(new[] { '\\' });
			string[] newdirs = path2.Split(new[] { '\\' });

			int MAX = ((basedirs.Length < newdirs.Length) ? basedirs.Length : newdirs.Length);
			for (int i = 0; i < MAX; i++)
			{
				if (basedirs[i] != newdirs[i])
					break;

				lIndex = i;
			}

			if (lIndex == -1)
				return path2;

			for (int i = (lIndex + 1); i < basedirs.Length; i++)
			{
				if (basedirs[i].Length > 0)
					sb.Append(@"..\");
			}

			for (int i = (lIndex + 1); i < newdirs.Length; i++)
				sb.Append(newdirs[i] + @"\");

			if (sb.ToString() == string.Empty)
				sb.Append(@"\");

			return sb.ToString();
		}

		/// <summary>
		/// Writes the module choice, library location, time stamp, shared libraries and pin labels
		/// as child elements in the order LoadData reads them back.
		/// </summary>
		public void Save(XmlTextWriter f, bool saveas)
		{
			f.WriteStartElement("ADIBRIDGE");
			if (saveas)
				savePath = Directory.GetCurrentDirectory();
			// A library path that was never set falls back to the save directory, which makes the
			// relative path "\".
			if (_filepath == null)
				_filepath = savePath; 
			string RelativePath = GetRelativePath(savePath, _filepath);
			if (_extmodule != null)
			{
				f.WriteElementString("algorithm", _extmodule);
				f.WriteElementString("DLBname", _filename);
				f.WriteElementString("DLBdirectory", RelativePath);
				f.WriteElementString("DLBTimeStamp", CharArr2String(timestamp, 0, 12));
			}
			else
				f.WriteElementString("algorithm", string.Empty);
			f.WriteElementString("sharedlibcount", _sharedliblist.Count.ToString());
			for (int i = 0; i < _sharedliblist.Count; i++)
			{
				// The trailing backslash makes a library in the save directory come out as "\", in
				// which case only the bare name is written.
				string curdir = Path.GetDirectoryName(_sharedliblist[i]);
				RelativePath = GetRelativePath(savePath, curdir + @"\");
				if (RelativePath == @"\")
					f.WriteElementString("sharedlibfile", listBox1.Items[i].ToString());
				else
					if (RelativePath.EndsWith(@"\"))
						f.WriteElementString("sharedlibfile", RelativePath + listBox1.Items[i].ToString());
					else
						f.WriteElementString("sharedlibfile", RelativePath + @"\" + listBox1.Items[i].ToString());
			}

			f.WriteElementString("pinlabelcount", cellProp.PinLabel.Count.ToString());
			if (cellProp.PinLabel.Count > 0)
			{
				for (int i = 0; i < cellProp.PinLabel.Count; i++)
				{
						f.WriteElementString("pinlabel", cellProp.PinLabel[i].Label);
				}
			}

			f.WriteElementString("BlockAlgo", isBlockAlgo.ToString());

			if (nPinLabelScheme != 0)
			{
				// These counts are written only with the separate label scheme; LoadData uses them
				// to split the saved labels into inputs and outputs.
				f.WriteElementString("inpinlabelcount", cellProp.MaxIP.ToString());
				f.WriteElementString("outpinlabelcount", cellProp.MaxOP.ToString());
			}
			f.WriteEndElement();
		}

		/// <summary>
		/// Restores a saved module choice, shared libraries and pin labels, checks that the library
		/// file still exists and matches its saved time stamp, and reselects the module; it returns
		/// false if the user declines a prompt or cancels browsing.
		/// </summary>
		public bool LoadData(XmlTextReader textReader, bool dispmsg)
		{
			bool flagResult = true;
			string tmpModule = string.Empty;

			// Relative paths in the project are resolved against the current directory below, so
			// it is also taken as the new save path.
			savePath = Directory.GetCurrentDirectory();
			bSelectionLocked = false;
			button3.Enabled = false;
			loadButton.Enabled = true;
			isBlockAlgo = false;

			textReader.Read();
			_extmodule = textReader.ReadElementString("algorithm");

			if (_extmodule != string.Empty)
			{
				_filename = textReader.ReadElementString("DLBname");
				_filepath = textReader.ReadElementString("DLBdirectory");
				timestamp = textReader.ReadElementString("DLBTimeStamp").ToCharArray();
				// A saved relative directory such as "..\c\" becomes full, and GetDirectoryName
				// drops the trailing separator; "\" (what Save writes for the save directory
				// itself) is the current directory.
				if (_filepath == @"\")
					_filepath = Directory.GetCurrentDirectory();
				else if (!Path.IsPathRooted(_filepath))
					_filepath = Path.GetDirectoryName(Path.GetFullPath(_filepath));
				_objectfile = _filepath + @"\" + _filename + ".dlb";
			}
			else
				_extmodule = null;

			// ReadElementString throws when the next element has another name, so the shared
			// library and label data are read in the handler and only when "DLBlastmodified" is
			// absent.
			try
			{
				textReader.ReadElementString("DLBlastmodified");
			}
			catch
			{
				List<string> missingSharedLibs = new List<string>();
				listBox1.Items.Clear();
				_sharedliblist.Clear();
				
				int nSharedLibCount = int.Parse(textReader.ReadElementString("sharedlibcount"));
				for (int i = 0; i < nSharedLibCount; i++)
				{
					string sharedlibfilepath = textReader.ReadElementString("sharedlibfile");
					if (!Path.IsPathRooted(sharedlibfilepath))
					{
						string sharedlibfiledir = Path.GetDirectoryName(Path.GetFullPath(sharedlibfilepath));
						sharedlibfilepath = sharedlibfiledir + @"\" + Path.GetFileName(sharedlibfilepath);
					}

					// A shared library counts as present only when its ".dlb" file opens and is
					// not empty; missing ones are left out of both lists and reported together.
					if (DoesFileExist(sharedlibfilepath + ".dlb") == true)
					{
						_sharedliblist.Add(sharedlibfilepath + ".dlb");
						listBox1.Items.Add(Path.GetFileName(sharedlibfilepath));
					}
					else
						missingSharedLibs.Add(Path.GetFileName(sharedlibfilepath));
				}

				if (missingSharedLibs.Count > 0)
				{
					string missinglibs = string.Empty;
					for (int i = 0; i < missingSharedLibs.Count; i++)
					{
						missinglibs = missinglibs + "\n" + (i + 1).ToString() + ": " + missingSharedLibs[i] + ".dlb";

					}
					SigmaMessageBox.Show("Following shared libraries has been moved or renamed:" + missinglibs, 
						"Algorithm Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				

				int nPinLabelCount = int.Parse(textReader.ReadElementString("pinlabelcount"));
				if (nPinLabelCount > 0)
				{
					// The flag makes the next module selection keep these labels instead of
					// clearing them.
					ssgopen = true;
					PinLabel = new ArrayList();
					for (int i = 0; i < nPinLabelCount; i++)
					{
						string plabel = textReader.ReadElementString("pinlabel");
						PinLabel.Add(plabel);
					}
				}
				// A missing or unparsable BlockAlgo element falls back to Frame mode.
				try
				{
					isBlockAlgo = bool.Parse(textReader.ReadElementString("BlockAlgo"));
				}
				catch
				{
					isBlockAlgo = false;
				}

				try
				{
					int nInIPPinLabelCount = int.Parse(textReader.ReadElementString("inpinlabelcount"));
					if (nInIPPinLabelCount > 0)
					{
						ssgopen = true;
						PinLabelIn = new ArrayList();
						for (int i = 0; i < nInIPPinLabelCount; i++)
						{
							// Input labels are the first saved labels and output labels follow
							// them, matching the order Save wrote.
							string plabel = (string)PinLabel[i];
							PinLabelIn.Add(plabel);
						}
					}
					int nInOPPinLabelCount = int.Parse(textReader.ReadElementString("outpinlabelcount"));
					if (nInOPPinLabelCount > 0)
					{
						ssgopen = true;
						PinLabelOut = new ArrayList();
						for (int i = 0; i < nInOPPinLabelCount; i++)
						{
							string plabel = (string)PinLabel[i + nInIPPinLabelCount];
							PinLabelOut.Add(plabel);
						}
					}
				}
				catch
				{
					PinLabelIn = new ArrayList();
					PinLabelOut = new ArrayList();
				}
			}
			if (_extmodule != null)
			{
				if (DoesFileExist(_objectfile) == false)
				{
					// Emptying the path stops the time stamp check and module list fill below
					// unless the user browses to a new file.
					_objectfile = string.Empty;
					DialogResult result = SigmaMessageBox.Show("Could not found #" + _filename + ".DLB"
						+ "\nWould you like to browse the file?", "Algorithm Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (result == DialogResult.Yes)
					{
						string curdir = System.IO.Directory.GetCurrentDirectory();
						OpenFileDialog openFileDialog1 = new OpenFileDialog();
						openFileDialog1.Title = "Open Compiled RALDAREN Algorithm File";
						openFileDialog1.Filter = "Sharc Algorithm Files (*.dlb)|*.DLB";
						openFileDialog1.InitialDirectory = @"\";
						if (openFileDialog1.ShowDialog() == DialogResult.OK)
						{
							_objectfile = openFileDialog1.FileName;
							_filename = Path.GetFileNameWithoutExtension(_objectfile);
							_filepath = Path.GetDirectoryName(_objectfile);
						}
						else
							flagResult = false;
						Directory.SetCurrentDirectory(curdir);
					}
					else
						flagResult = false;
				}

				tmpModule = _objectfile;

				if (tmpModule != string.Empty)
				{
					char[] objTimeStamp = extSect.ReadArchieveTS(tmpModule);
					// Only the first 12 characters are compared; a mismatch only asks the user
					// when dispmsg is true and otherwise goes on with the file.
					if (String.Compare(CharArr2String(objTimeStamp, 0, 12), CharArr2String(timestamp, 0, 12)) != 0)
					{
						if (dispmsg)
						{
							DialogResult result = SigmaMessageBox.Show("Did not find correct .dlb file." 
								+ "\nContinue with current one?", "Algorithm Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
							if (result == DialogResult.No)
								flagResult = false;
						}
					}

					if (flagResult)
					{
						FillModuleList(tmpModule);

						string modeType = isBlockAlgo ? " (Block)" : " (Frame)";
						if (algoList.Items.Contains(_extmodule + modeType))
						{
							// Setting the selected item fires UpdateModuleSelection while the lock
							// is still off, so the module is loaded first; the lock is set only
							// afterwards, or the handler would undo the selection.
							algoList.SelectedItem = _extmodule + modeType;
							if (algoList.SelectedItem != null)
							{
								bSelectionLocked = true;
								button3.Enabled = true;
								loadButton.Enabled = false;
							}
						}
					}
				}
			}
			return flagResult;
		}

		/// <summary>
		/// Resets the control to its empty state; the list fields get new instances, so a caller
		/// holding the old ParameterInfo or MemSizeInfo list keeps the old contents.
		/// </summary>
		public void ClearAll()
		{
			if (ArrangeParamGrid != null)
				ArrangeParamGrid(this, new EventArgs());
			_extmodule = string.Empty;
			_filename = string.Empty;
			_filepath = string.Empty;
			_objectfile = string.Empty;
			_unresolvedMethods = new List<string>();
            _sharedliblist = new List<string>();
			_paraminfo = new ArrayList();
			_memsizeinfo = new ArrayList();
			listBox1.Items.Clear();
			algoList.Items.Clear();
			bSelectionLocked = false;
			button3.Enabled = false;
			loadButton.Enabled = true;
			cellProp.ClearValues();
			if (SelectMethod != null)
                SelectMethod(this, new EventArgs());
		}

		/// <summary>
		/// Returns true only when the file opens for reading and is not empty; any exception,
		/// including a missing file, gives false.
		/// </summary>
		public bool DoesFileExist(string filename)
		{
			bool result = false;
			try
			{
				BinaryReader br = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
				if (br.BaseStream.Length != 0)
					result = true;
				br.Close();
			}
			catch
			{}

			return result;
		}



		#endregion DLBC Data I/O

		/// <summary>
		/// Adds a shared library by full path; duplicates are found by exact string match and the
		/// list box shows the name without extension.
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			string curdir = System.IO.Directory.GetCurrentDirectory(); 
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Open Compiled RALDAREN Algorithm File";
			openFileDialog1.Filter = "Sharc Algorithm Files (*.dlb)|*.DLB";
			openFileDialog1.InitialDirectory = @"\"; 
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string objectfile = openFileDialog1.FileName;
				string filename = Path.GetFileNameWithoutExtension(objectfile);
				string filepath = Path.GetDirectoryName(objectfile);
				if (!_sharedliblist.Contains(objectfile))
				{
					_sharedliblist.Add(objectfile);
					listBox1.Items.Add(filename);
				}
				else
					SigmaMessageBox.Show("The selected file is already included.", "Algorithm Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Removes the same index from the list box and the path list so the two stay in step.
		/// </summary>
		private void button1_Click_1(object sender, System.EventArgs e)
		{
			if (listBox1.SelectedIndex >= 0)
			{
				int removeIndex = listBox1.SelectedIndex;
			    listBox1.Items.RemoveAt(removeIndex);
                _sharedliblist.RemoveAt(removeIndex);
			}
		}

		/// <summary>
		/// Unlocks the selection so another module can be picked; the Load DLB button stays as it
		/// was.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			bSelectionLocked = false;
			button3.Enabled = false;
		}

	}
}
