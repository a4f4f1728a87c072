/*
 * Models one multi-channel floating-point DSP part on the design canvas: it holds the chip's
 * memory map, channel tables and debug settings, and turns a drawn schematic into downloadable
 * program images. The constructor builds 32-entry channel tables and fills the memory and address
 * defaults that later feed the register window, serialization and the compiler. The right-click
 * menu and the register window both edit shared state such as DebugOption, _nInout,
 * GlobalBlockSize and ApplicationLDR. Compile needs ReceiveOrderedBlockAlgorithms to have supplied
 * the block algorithm list first. It then generates, resolves and links code into the Programdata
 * and ProgramdataB packages.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Northwoods.Go;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization;

using System.Drawing.Design;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Channel;
using Analog.BaseLib.Cell;
using Analog.Logging;
using RALDARENCtrls;
using Microsoft.VisualBasic;
using Analog.BaseLib.HWCommsCallback;
using SharcPubLib.Forms;

namespace SharcPubLib
{
    /// <summary>
    /// ADSP-214xx SIMD SHARC ADSP-21469
    /// </summary>
    [Serializable, System.Drawing.ToolboxBitmap(typeof(SharcPubLib.SharcDSP), "Icons.sharc46x.ico"), Category("IC"), Description("ADSP-214xx")]
    [ICSupport(KnownColor.Gold, typeof(ISharc46xDSP), 1, 8)]
    [PartNumber("SHARC")]
    class Sharc46xDSP : BaseSharcIC,
                        Analog.BaseLib.IC.IProgramableIC,
                        ICustomTypeDescriptor,
                        IDSPSharcIC,
                        ISharc46xDSP,
                        Analog.BaseLib.HWCommsCallback.IReadCallback,
                        Analog.BaseLib.IC.IBlockIC
    {

        /// <summary>
        /// orderedblockalgorithms is filled by ReceiveOrderedBlockAlgorithms and is read by
        /// Compile, which appends it after the schematic algorithms; linkedblockalgorithmcode is
        /// only stored and returned through LinkedBlockCodeFromAlgorithms.
        /// </summary>
        private ArrayList orderedblockalgorithms, linkedblockalgorithmcode;
        /// <summary>
        /// Counts of block-level inputs and outputs, changed one step at a time by the Add/Remove
        /// methods below.
        /// </summary>
        protected int blockInputs, blockOutput;
        /// <summary>
        /// Five 32-entry channel tables whose entries carry a 1-based channel number and a used
        /// flag; the public accessors hand out these same arrays, so changes made by a caller show
        /// up in HWInputs, HWOutputs and UpdateControlForms.
        /// </summary>
        private SpecificHardware[] inputs, pcmxinputs, inputsticked, analogoutputs, bitstreamip;
        /// <summary>
        /// One int per bitstream channel slot, sized to match the 32-entry tables and returned by
        /// BSType.
        /// </summary>
        private int[] bsiptype;
        protected int datamem;
        /// <summary>
        /// Diagnostics switches set from the "Debug Via Serial" prompt; Compile passes
        /// deleteGeneratedFile to GenerateObjectCode and enableProfile to GenerateProcessCode.
        /// </summary>
        private bool deleteGeneratedFile = true;
        private bool enableProfile = false;
        /// <summary>
        /// Set when GetICForms finds no usable register form, and cleared once a new one is built.
        /// </summary>
        private bool bCreateICForm;

        public Sharc46xDSP()
        {
            // All channel tables have 32 slots, even though Init limits the chip to 6 inputs and
            // 10 outputs; the free-slot counts below therefore range over all 32 entries.
            inputs = new SpecificHardware[32];
            pcmxinputs = new SpecificHardware[32];
            inputsticked = new SpecificHardware[32];
            analogoutputs = new SpecificHardware[32];
            bitstreamip = new SpecificHardware[32];
            bsiptype = new int[32];
            // Init must run before DefineRegisters so that the memory sizes and addresses are set
            // before anything else is built from them.
            Init();
            DefineRegisters();
        }

        /// <summary>
        /// Deserialization constructor: the defaults of a new IC, then every value GetObjectData
        /// saved, read back under the same keys.
        /// </summary>
        public Sharc46xDSP(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            inputs = new SpecificHardware[32];
            pcmxinputs = new SpecificHardware[32];
            inputsticked = new SpecificHardware[32];
            analogoutputs = new SpecificHardware[32];
            bitstreamip = new SpecificHardware[32];
            bsiptype = new int[32];
            Init();
            DefineRegisters();
            foreach (SerializationEntry e in info)
            {
                switch (e.Name)
                {
                    case "DAC_Channels": analogoutputs = (SpecificHardware[])e.Value; break;
                    case "ADC_Channels": inputs = (SpecificHardware[])e.Value; break;
                    case "MaximumInputChannels": _maxInputChannels = (int)e.Value; break;
                    case "MaximumOutputChannels": _maxOutputChannels = (int)e.Value; break;
                    case "InterleavedBuffer": _interleavedBuffer = (bool)e.Value; break;
                    case "ExtraPrecisionBlock": _extraPrecisionBlock = (int)e.Value; break;
                    case "DataMemSize": _data32MemSize = (int)e.Value; break;
                    case "PMDataMemSize": _data48MemSize = (int)e.Value; break;
                    case "CodeMemSize": _codeMemSize = (int)e.Value; break;
                    case "ParameterMemSize": _paramMemSize = (int)e.Value; break;
                    case "VISAEnabled": _visaEnabled = (bool)e.Value; break;
                    case "CodeAddress": _codeAddress = (int)e.Value; break;
                    case "TableAddress": _tableAddress = (int)e.Value; break;
                    case "BufferAddress": _bufferAddress = (int)e.Value; break;
                    case "WordReceive": _wordRecieve = (bool)e.Value; break;
                    case "GlobalBlockSize": GlobalBlockSize = (int)e.Value; break;
                    case "ParamBufferSize": ParamBufferSize = (uint)e.Value; break;
                    case "ScratchPMMemSize": ScratchPMMemSize = (uint)e.Value; break;
                    case "ExtModuleParamInfo": aExtModuleParamInfo = (ArrayList)e.Value; break;
                    case "MemoryOffsets": MemOffsets = (ArrayList)e.Value; break;
                    case "BlockProperties": BlockProperties = (ArrayList)e.Value; break;
                    case "BlockSchematic": bBlockSchematic = (bool)e.Value; break;
                    case "CompilerOutput": compileroutput = (System.Collections.Generic.List<string>)e.Value; break;
                    case "CodeBAddress": _codeBAddress = (int)e.Value; break;
                    case "CodeBMemSize": _codeBMemSize = (int)e.Value; break;
                    case "Data32BMemSize": _data32BMemSize = (int)e.Value; break;
                    case "Data32CMemSize": _data32CMemSize = (int)e.Value; break;
                    case "GenCodeLen": _genCodeLen = (int)e.Value; break;
                    case "AddressResolver": aAddressResolve = (ArrayList)e.Value; break;
                    case "InterOut": _nInout = (int)e.Value; break;
                    case "API Selected": _sAPISelection = (string)e.Value; break;
                }
            }
        }

        private void Init()
        {
            // Each loop numbers its slots from 1, so index 0 holds channel 1 and index 31 holds
            // channel 32, and every slot starts unused.
            for (int i = 0; i < analogoutputs.Length; i++)
            {
                analogoutputs[i].number = i + 1;
                analogoutputs[i].used = false;
            }
            for (int i = 0; i < inputs.Length; i++)
            {
                inputs[i].number = i + 1;
                inputs[i].used = false;
            }
            for (int i = 0; i < pcmxinputs.Length; i++)
            {
                pcmxinputs[i].number = i + 1;
                pcmxinputs[i].used = false;
            }
            for (int i = 0; i < bitstreamip.Length; i++)
            {
                bitstreamip[i].number = i + 1;
                bitstreamip[i].used = false;
            }
            for (int i = 0; i < inputsticked.Length; i++)
            {
                inputsticked[i].number = i + 1;
                inputsticked[i].used = false;
            }

            _maxAddressMapSize = 1024;          //Per Chip 1024
            _maxInputChannels = 6;              //Per Chip 6
            _maxOutputChannels = 10;            //Per Chip 10
            _maxBitstreamChannels = 1;          //Per Chip 1
            _interleavedBuffer = false;
            _extraPrecisionBlock = 3;

            // As this architecture does not use VISA, the VISA Enable flag will always be set to true
            _visaEnabled = true;

            //per bank
            _data32MemSize = 0x023800;      // 145408 Bytes
        //internal bank0 (32 bit) 61440         x48 - 0xC000
        //external bank3 (32 bit) 83968     x201 - 0x1A900
            _data48MemSize = 0x009000;      // 36864 Bytes		x 48 bit
            _codeMemSize = 0x020000;        // 131072 Bytes		x 48 bit
            _paramMemSize = 0x018C00;       // 101376 Bytes     x 32 bit
            _tableAddress = 0x0c0000;       //				786432
            _codeAddress = 0x124300;        //				1196800
            _bufferAddress = 0x0BB14E;      //				766286
            _codeBAddress = 0x600000;
            _codeBMemSize = 256 * 2048;
            // Worked values: code B is 256*2048 = 524288, data32 B is 46*1024*2 = 94208 and data32
            // C is 512*1024*2 = 1048576.
            _data32BMemSize = 46 * 1024 * 2;
            _data32CMemSize = 512 * 1024 * 2;
            // Must come after the size fields, because MaxDataMemory adds _data32MemSize and
            // _data48MemSize: 0x023800 + 0x009000 = 182272.
            datamem = MaxDataMemory;

            _backChannelEnabled = false;
            _maxGraphval = 20;
            _wordRecieve = true;
            _memValue = new ArrayList();

            // Index 0 is the first debug menu item; SetDebugOption would turn it into option 2.
            _nInout = 0;

            _apiversionread = "";
        }

        //***************SERIALISATION********//
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Values are stored by name, so each key string here is what a later read of the saved
            // project must use. Only the input and output channel tables are written. The PCM,
            // ticked and bitstream tables are not stored here.
            base.GetObjectData(info, context);
            info.AddValue("DAC_Channels", analogoutputs);
            info.AddValue("ADC_Channels", inputs);
            info.AddValue("MaximumInputChannels", _maxInputChannels);
            info.AddValue("MaximumOutputChannels", _maxOutputChannels);
            info.AddValue("InterleavedBuffer", _interleavedBuffer);
            info.AddValue("ExtraPrecisionBlock", _extraPrecisionBlock);
            info.AddValue("DataMemSize", _data32MemSize);
            info.AddValue("PMDataMemSize", _data48MemSize);
            info.AddValue("CodeMemSize", _codeMemSize);
            info.AddValue("ParameterMemSize", _paramMemSize);
            info.AddValue("VISAEnabled", _visaEnabled);
            info.AddValue("CodeAddress", _codeAddress);
            info.AddValue("TableAddress", _tableAddress);
            info.AddValue("BufferAddress", _bufferAddress);
            info.AddValue("WordReceive", _wordRecieve);
            info.AddValue("GlobalBlockSize", GlobalBlockSize);
            info.AddValue("ParamBufferSize", ParamBufferSize);
            info.AddValue("ScratchPMMemSize", ScratchPMMemSize);
            info.AddValue("ExtModuleParamInfo", aExtModuleParamInfo);
            info.AddValue("MemoryOffsets", MemOffsets);
            info.AddValue("BlockProperties", BlockProperties);
            info.AddValue("BlockSchematic", bBlockSchematic);
            info.AddValue("CompilerOutput", compileroutput);
            info.AddValue("CodeBAddress", _codeBAddress);
            info.AddValue("CodeBMemSize", _codeBMemSize);
            info.AddValue("Data32BMemSize", _data32BMemSize);
            info.AddValue("Data32CMemSize", _data32CMemSize);
            info.AddValue("GenCodeLen", _genCodeLen);
            info.AddValue("AddressResolver", aAddressResolve);
            info.AddValue("InterOut", _nInout);
            info.AddValue("API Selected", _sAPISelection);
        }
        public bool SupportsStream
        {
            get
            {
                return true;
            }
        }
        public bool IsBlockDefault
        {
            get
            {
                return true;
            }
        }

        public virtual int NumBlockInputs
        {
            get
            {
                return blockInputs;
            }
        }

        public virtual int NumBlockOutput
        {
            get
            {
                return blockOutput;
            }
        }

        /// <summary>
        /// Pre-increment returns the count after the change, for example 2 becomes 3 and 3 is
        /// returned; the Remove methods work the same way downward.
        /// </summary>
        public virtual int AddBlockInput()
        {
            return ++blockInputs;
        }

        public virtual int RemoveBlockInput()
        {
            return --blockInputs;
        }

        public virtual int AddBlockOutput()
        {
            return ++blockOutput;
        }

        public virtual int RemoveBlockOutput()
        {
            return --blockOutput;
        }

        /// <summary>
        /// Keeps the caller's list reference as it is, without copying it; Compile later reads it
        /// and appends it to the algorithm list.
        /// </summary>
        public bool ReceiveOrderedBlockAlgorithms(ArrayList orderedblockalgs)
        {
            orderedblockalgorithms = orderedblockalgs;
            return true;
        }
        /// <summary>
        /// ArrayList of instruction code which would be linked to write to I/O Processor
        /// </summary>
        public ArrayList LinkedBlockCodeFromAlgorithms
        {
            get
            {
                return linkedblockalgorithmcode;
            }
            set
            {
                linkedblockalgorithmcode = value;
            }
        }

        #region Hardware

        /// <summary>
        /// Starts as MaxDataMemory from Init and changes only through the Datamem setter.
        /// </summary>
        [Description("Available Hardware Data Memory (Integer Locations)"), Category("Hardware Resources")]
        public int AvailableDataMem
        {
            get
            {
                return datamem;
            }
        }

        [Description("Available Hardware Inputs"), Category("Hardware Resources")]
        public long HWInputs
        {
            get
            {
                // Counts unused slots across all 32 entries, so with two inputs marked used the
                // result is 30, not a value bounded by _maxInputChannels.
                int ret = 0;
                foreach (SpecificHardware sh in inputs)
                {
                    if (sh.used == false)
                    {
                        ret++;
                    }
                }
                return ret;
            }
        }

        [Description("Available Hardware Outputs"), Category("Hardware Resources")]
        public long HWOutputs
        {
            get
            {
                int ret = 0;
                foreach (SpecificHardware sh in analogoutputs)
                {
                    if (sh.used == false)
                    {
                        ret++;
                    }
                }
                return ret;
            }
        }

        #endregion



        /// <summary>
        /// The menu is rebuilt on every right-click, so its enabled and checked states always
        /// reflect the current ApplicationLDR and DebugOption.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            GoContextMenu contextMenu1 = null;
                contextMenu1 = new
                GoContextMenu(view);
                MenuItem[] mnuitm = new MenuItem[3];

            mnuitm[0] = new MenuItem("Boot Target", new EventHandler(BootTarget));
            mnuitm[1] = new MenuItem("Select Application Loader", new EventHandler(SelectLoader));
            mnuitm[2] = new MenuItem("Load Symbols", new EventHandler(LoadSymbols));
            // Booting needs a loader file, so Boot Target stays disabled until Select Application
            // Loader or BootTargetIC has set one.
            if (ApplicationLDR == null)
            {
                mnuitm[0].Enabled = false;
            }
            contextMenu1.MenuItems.Add(new MenuItem("Boot Menu", mnuitm));
            // All five debug items share one handler, which tells them apart by their menu index.
            EventHandler debugEn = new EventHandler(SetDebugOptionMenu);
            MenuItem[] deditms = new MenuItem[5];
            deditms[0] = new MenuItem("Enable Profiling", debugEn);
            deditms[1] = new MenuItem("Add Debug Handshake", debugEn);
            deditms[2] = new MenuItem("Profiling & Debug", debugEn);
            deditms[3] = new MenuItem("Run On Breakpoint", debugEn);
            deditms[4] = new MenuItem("Enable Breakpoint", debugEn);

            // Maps DebugOption back to a menu index, the reverse of SetDebugOptionMenu: options 2
            // to 5 check items 0 to 3, and option 10 checks item 4 (10 - 6). Options 0 and 1 leave
            // every item unchecked.
            if (DebugOption > 9)
            {
                deditms[DebugOption - 6].Checked = true;//Off set from the eunm Debug options
            }
            else if (DebugOption > 1)
            {
                deditms[DebugOption - 2].Checked = true;
            }

            contextMenu1.MenuItems.Add(new MenuItem("Debug Option", deditms));
            contextMenu1.MenuItems.Add(new MenuItem("Memory Allocations", new EventHandler(ReadAddressMap)));
            contextMenu1.MenuItems.Add(new MenuItem("Block Size", new EventHandler(SetBlockSize)));
            contextMenu1.MenuItems.Add(new MenuItem("Debug Via Serial", new EventHandler(EnableDebugSelection)));
            contextMenu1.Show(view, evt.ViewPoint);

            return true;
        }

        /// <summary>
        /// Does nothing when no loader file has been chosen; otherwise it boots with the current
        /// DebugOption.
        /// </summary>
        private void BootTarget(object sender, EventArgs arg)
        {
            if (ApplicationLDR == null)
            {
                return;
            }
            BootKernel(ApplicationLDR, DebugOption);
        }

        /// <summary>
        /// A null boot file returns false without booting. The file is kept in ApplicationLDR, so
        /// later menu boots reuse it.
        /// </summary>
        public override bool BootTargetIC(string bootFile, ArrayList bootArgs)
        {
            if (bootFile != null)
            {
                if (bootArgs != null)
                {
                    // The first boot argument must be a boxed int; if it is missing or of another
                    // type, the exception is swallowed and the current DebugOption is kept.
                    try
                    {
                        DebugOption = (int)bootArgs[0];
                    }
                    catch
                    {
                    }
                }
                ApplicationLDR = bootFile;
                return BootKernel(ApplicationLDR, DebugOption);
            }
            return false;
        }

        private void SetBlockSize(object sender, EventArgs arg)
        {
            BlockSizeWnd wnd = new BlockSizeWnd();
            wnd.BlockSize = GlobalBlockSize;
            // Only a dialog result of Yes applies the value. Sizes below 8 are refused with a
            // message, leaving GlobalBlockSize unchanged.
            if (wnd.ShowDialog() == DialogResult.Yes)
            {
                if (wnd.BlockSize >= 8)
                {
                    GlobalBlockSize = wnd.BlockSize;
                }
                else
                {
                    SigmaMessageBox.Show("With Palindrome block size is 8. User can edit the project gen file to manually change blocksizes", "SigmaStudio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void SelectLoader(object sender, EventArgs arg)
        {
            OpenFileDialog opendlg = new OpenFileDialog();
            opendlg.Title = "Select Firmware Application Loader";
            opendlg.Filter = "Firmware Application Loader LDR|*.ldr|Firmware Elf File|*.dxe";
            opendlg.InitialDirectory = Src.Constants.IFILES_PATH + "\\";
            opendlg.RestoreDirectory = false;
            // Cancelling keeps the previous ApplicationLDR. A chosen .ldr or .dxe path enables
            // Boot Target the next time the menu opens.
            if (opendlg.ShowDialog() == DialogResult.OK)
            {
                ApplicationLDR = opendlg.FileName.ToString();
            }
        }

        private void LoadSymbols(Object sender, EventArgs arg)
        {
            OpenFileDialog opendlg = new OpenFileDialog();
            opendlg.Title = "Read Symbol Address From XML";
            opendlg.Filter = "Save Layout XML file for Symbol Address|*.XML";
            opendlg.InitialDirectory = Src.Constants.IFILES_PATH + "\\";
            opendlg.RestoreDirectory = false;
            if (opendlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen XML path is stored before FillSymbolAddressTable runs with the three
                // fixed symbol names. The register window's fetch_address event calls this same
                // handler.
                _xmlfilename = opendlg.FileName.ToString();
                string[] symbolarr ={"START_LONG_ADAU_PARAMETER_DOWNLOAD", "END_LONG_ADAU_PARAMETER_DOWNLOAD", "HEADROOM"};
                FillSymbolAddressTable(symbolarr);
            }
        }

        private void SetDebugOptionMenu(object sender, EventArgs arg)
        {
            // Menu indexes 0 to 3 become options 2 to 5, and index 4 becomes option 10. For
            // example, "Enable Breakpoint" at index 4 gives 4 + 6 = 10.
            if ((sender as MenuItem).Index < 4)
            {
                DebugOption = (sender as MenuItem).Index + 2;//Just an offset from enum
            }
            else
            {
                DebugOption = (sender as MenuItem).Index + 6;//Just an offset from eunm
            }
            // The raw index is kept in _nInout, which is saved as "InterOut" and sent to the
            // register window as ControlArr[29]. UpdateControlForms then pushes the new state to
            // any open window.
            _nInout = (sender as MenuItem).Index;
            UpdateControlForms();
        }

        /// <summary>
        /// Handles the register window's IOChanged event and rebuilds DebugOption from the index
        /// last stored in _nInout, using the same mapping as the menu handler.
        /// </summary>
        private void SetDebugOption(object sender, EventArgs arg)
        {
            if (_nInout < 4)
            {
                DebugOption = _nInout + 2;//Just an offset from enum
            }
            else
            {
                DebugOption = _nInout + 6;//Just an offset from eunm
            }
        }

        private void EnableDebugSelection(object sender, EventArgs arg)
        {
            // Cancelling the prompt returns an empty string, which falls to the default case and
            // turns both diagnostics switches back off.
            string x = Interaction.InputBox("Enter Number", "SigmaStudio", "", 200, 100);

            switch (x)
            {
                case "0":
                    deleteGeneratedFile = false;
                    SigmaMessageBox.Show("Generated Files are not Deleted after processing", "SigmaStudio");
                    break;
                case "1":
                    enableProfile = true;
                    SigmaMessageBox.Show("Enabling Schematic Profiling", "SigmaStudio");
                    break;
                case "2":
                    enableProfile = true;
                    deleteGeneratedFile = false;
                    SigmaMessageBox.Show("Enabling Verbose Profiling", "SigmaStudio");
                    break;
                case "3":
                    // Choice 3 leaves the diagnostics switches as they are and only calls
                    // SetSSnID, whose result Compile reports when _SSnIDEnable is set.
                    SetSSnID();
                    break;
                default:
                    enableProfile = false;
                    deleteGeneratedFile = true;
                    SigmaMessageBox.Show("Project Diagnostics is Disabled", "SigmaStudio");
                    break;
            }
        }

        public override Form[] GetICForms()
        {
            Sharc2146xReg regform = null;
            // A new form is built when none exists yet or when the previous one has been disposed;
            // otherwise the cached array is returned unchanged.
            if (forms == null)
            {
                bCreateICForm = true;
            }
            else if (forms[0] != null && forms[0].IsDisposed == true)
            {
                bCreateICForm = true;
            }
            if (bCreateICForm == true)
            {
                forms = new Form[1];
                regform = new Sharc2146xReg(ControlArr);
                // These are the same handlers that ShowParticularICRegisters attaches to regwin,
                // so the embedded form and the floating window drive the same methods.
                regform.io_value_changed += new EventHandler(regwin_io_value_changed);
                regform.TimerTickUpdate += new EventHandler(MIPSRead_Requested);
                regform.VersionUpdate += new EventHandler(VersionRead_Requested);
                regform.BackChannelStatus += new EventHandler(BackChannelStatus_Update);
                regform.MemReadBack += new EventHandler(MemoryRead_Requested);
                regform.bypass_flag_changed += new EventHandler(Sharc46xDSP_bypass_flag_changed);
                regform.fetch_address += new EventHandler(LoadSymbols);
                regform.IOChanged += new EventHandler(SetDebugOption);
                forms[0] = regform;
                bCreateICForm = false;
            }
            return forms;
        }


        /// <summary>
        /// ControlArr is read by position, so each index must keep its meaning for the register
        /// window's constructor and UpdateEntries.
        /// </summary>
        protected override void UpdateControlForms()
        {
            ControlArr[0] = _maxInputChannels;
            ControlArr[1] = _maxOutputChannels;
            // The highest used output channel is shown, but never less than 2.
            ControlArr[2] = 2;

            //get the max used output channel
            for (int i = analogoutputs.Length - 1; i >= 0; --i)
            {
                if (analogoutputs[i].used == true)
                {
                    if ((int)ControlArr[2] < analogoutputs[i].number)
                        ControlArr[2] = analogoutputs[i].number;
                    break;
                }
            }
            ControlArr[3] = _interleavedBuffer;
            ControlArr[4] = _extraPrecisionBlock;
            ControlArr[5] = _data32MemSize;
            ControlArr[6] = _data48MemSize;
            ControlArr[7] = _paramMemSize;
            ControlArr[8] = _codeMemSize;
            ControlArr[9] = _visaEnabled;
            ControlArr[10] = _mipsValue;
            ControlArr[11] = _peakmipsValue;
            ControlArr[12] = _versionInfo;
            ControlArr[13] = _backChannelEnabled;
            ControlArr[14] = string.Empty;
            ControlArr[15] = _maxGraphval;
            ControlArr[16] = _startGraph;
            ControlArr[17] = _lastactiveinputch;
            ControlArr[18] = _codeAddress;
            ControlArr[19] = _tableAddress;
            ControlArr[20] = _bufferAddress;
            ControlArr[21] = _memValue;
            ControlArr[22] = _wordRecieve;
            ControlArr[23] = _codeBAddress;
            ControlArr[24] = _data32BMemSize;
            ControlArr[25] = _data32CMemSize;
            ControlArr[26] = _codeBMemSize;
            ControlArr[27] = _bBypassVersion;
            ControlArr[28] = _bMasterBypass;
            ControlArr[29] = _nInout;
            ControlArr[30] = _sAPISelection;
            // True when the document has a password set, the same condition under which Compile
            // refuses to build.
            ControlArr[31] = false;

            if((_doc as IDesignDoc).password != null)
            {
                ControlArr[31] = true;
            }

            // The change handler is detached while values are pushed in, so UpdateEntries does not
            // fire regwin_io_value_changed back into this object. Removing a newly built delegate
            // works because delegates compare by target and method.
            if (regwin != null)
            {
                (regwin as Sharc2146xReg).io_value_changed -= new EventHandler(regwin_io_value_changed);
                (regwin as Sharc2146xReg).UpdateEntries(ControlArr, true, 0);
                (regwin as Sharc2146xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
            }

            // Forms may not have been created by GetICForms yet, so it is checked before its first slot is read.
            if (forms != null && forms[0] != null)
            {
                (forms[0] as Sharc2146xReg).io_value_changed -= new EventHandler(regwin_io_value_changed);
                (forms[0] as Sharc2146xReg).UpdateEntries(ControlArr, true, 0);
                (forms[0] as Sharc2146xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
            }
        }

        public override void UpdateFrozenState(bool IsFrozen)
        {
            // The frozen flag itself is not used; any change in frozen state just refreshes both
            // register views.
            UpdateControlForms();
        }

        /// <summary>
        /// Every address packs 4-byte words, matching ParamWordLengthInBytes and
        /// OtherPackWordLengthInBytes, while program opcodes use 6 bytes.
        /// </summary>
        public override int GetPackWordLengthForAddress(int address)
        {
            return 4;
        }

        public override void MutePart()
        {          
        }

        public override int OtherPackMaxLength
        {
            get
            {
                return 20;
            }
        }

        public override int OtherPackWordLengthInBytes
        {
            get
            {
                return 4;
            }
        }

        public override int ParamWordLengthInBytes
        {
            get
            {
                return 4;
            }
        }

        public override void ReadMemoryAddresses(string filename)
        {                      
        }

        /// <summary>
        /// Handler for the "Memory Allocations" menu item; it opens the register window.
        /// </summary>
        public void ReadAddressMap(Object sender, EventArgs e)
        {
            ShowParticularICRegisters();
        }

        #region "Sharc Registers"
        public override void ShowParticularICRegisters()
        {
            // The window is created only once and is modeless, owned by the form that contains the
            // panel. CloseWindow sets regwin back to null, so the next call builds a fresh one.
            if (regwin == null)
            {
                Form f1 = panelCtrl.FindForm();
                regwin = new Sharc2146xReg(ControlArr);
                regwin.Activate();
                regwin.Show(f1);
                regwin.Owner = f1;
                regwin.Closed += new EventHandler(this.CloseWindow);
                (regwin as Sharc2146xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
                (regwin as Sharc2146xReg).TimerTickUpdate += new EventHandler(MIPSRead_Requested);
                (regwin as Sharc2146xReg).VersionUpdate += new EventHandler(VersionRead_Requested);
                (regwin as Sharc2146xReg).BackChannelStatus += new EventHandler(BackChannelStatus_Update);
                (regwin as Sharc2146xReg).MemReadBack += new EventHandler(MemoryRead_Requested);
                (regwin as Sharc2146xReg).bypass_flag_changed += new EventHandler(Sharc46xDSP_bypass_flag_changed);
                (regwin as Sharc2146xReg).fetch_address += new EventHandler(LoadSymbols);
                (regwin as Sharc2146xReg).IOChanged += new EventHandler(SetDebugOption);
                // Example title: an IC named IC 1 on a form captioned C:\Work\Demo.proj gives
                // "ADSP-21469 - IC 1 - Demo.proj".
                regwin.Text = "ADSP-21469 - " + Name + " - " + Path.GetFileName(f1.Text);
            }
            regwin.Show();
        }
        private void Sharc46xDSP_bypass_flag_changed(object sender, EventArgs e)
        {
            // The new bypass state is read from the window that raised the event, not from the
            // event arguments.
            bool i = (sender as Sharc2146xReg).SchematicBypass;
            ManageMasterBypass(i);
        }
        protected override void CloseWindow(object sender, EventArgs evt)
        {
            // Only the floating register window is forgotten here; a disposed embedded form is
            // detected instead by the IsDisposed check in GetICForms.
            if (sender is Sharc2146xReg)
            {
                regwin = null;
            }

        }
        #endregion

        public override void UnmutePart()
        {
        }

        #region Compiler
        public bool Compile(ArrayList algorithmarray)
        {
            #region ToolChain
            // An empty active tool chain is replaced by the default, and any exception from that
            // step is ignored. SetSHARCToolChain is then applied in every case.
            try
            {
                if ((_doc as IDesignDoc).ActiveToolChain == string.Empty)
                {
                    (_doc as IDesignDoc).ActiveToolChain = GetDefaultToolChain();
                }
            }
            catch
            {
            }
            (_doc as IDesignDoc).SetSHARCToolChain((_doc as IDesignDoc).ActiveToolChain);
            #endregion ToolChain

            // Clears the tables filled during the previous build, so each compile starts without
            // old entries.
            aDLMTables.Clear();
            bool ret = true;

            // A password-protected document returns true at once, without generating code or
            // sending compiler output.
            if ((_doc as IDesignDoc).password != null)
            {
                System.Windows.Forms.MessageBox.Show("Project has reached execution time limit, please Re-Build");
                return ret;
            }

            // Keeps the first piece of the document name after splitting on backslashes and dots,
            // for example "Demo.proj" gives "Demo".
            string[] tempname = base.Document.Name.Split(new char[] { '\\', '.' }, StringSplitOptions.RemoveEmptyEntries);
            string partname = tempname[0];

            string dirname = (_visaEnabled == true ? "VISA_Audioweaver_1_Process" : "SIMD_Audioweaver_1_Process");
            // Example: an IC named IC1 in document Demo with _visaEnabled true builds
            // PROJECT_PATH\IC1\Demo\VISA_Audioweaver_1_Process\IC1_Demo.
            string FileName = Src.Constants.PROJECT_PATH + "\\" + base.Name + "\\" + partname + "\\" + dirname + "\\" + base.Name + "_" + partname;

            compileroutput.Clear();

            if (GenerateProcessCode(algorithmarray,orderedblockalgorithms,analogoutputs,enableProfile) == true)
            {
                // Schematic algorithms come first, followed by the block algorithms, which must
                // already have been set through ReceiveOrderedBlockAlgorithms.
                ArrayList generatedcode = new ArrayList(algorithmarray);
                generatedcode.AddRange(orderedblockalgorithms);

                byte[] resolvedbkProgram = GenerateObjectCode(FileName, deleteGeneratedFile, generatedcode);

                //Display COmpiler message for unsupported blocks
                if (resolvedbkProgram != null)
                {

                    // When any block cannot be loaded by VISA requests, only a message is
                    // produced. Nothing is linked and ret stays true.
                    if (IsVISACompatible(generatedcode) == false)
                    {
                        compileroutput.Clear();
                        if (_visaEnabled)
                        {
                            compileroutput.Add("Since blocks which cannot be programmed through VISA requests are present in the project the project would run using SIMD loading method");
                        }
                        else
                        {
                            compileroutput.Add("Since the IC blocks does not support VISA loading the project would be loaded using SIMD Loading method");
                        }
                    }
                    else
                    {
                    // Converts the generated code from bytes to words: VISA uses 2-byte units and
                    // otherwise 6-byte opcodes are used. For example, 1200 bytes give 600 or 200
                    // words.
                    _genCodeLen = _visaEnabled ? ((resolvedbkProgram.Length) / 2) : ((resolvedbkProgram.Length) / 6);

                    // External code starts just after the generated code. With 200 words and the
                    // default code address, this gives 200 + 0x124300 = 0x1243C8.
                    uint progAdd = (uint)(_genCodeLen + _codeAddress);
                    uint progAddB = (uint)(_codeBAddress);
                    uint paramAdd = (uint)(_tableAddress + nTableParamOffset);

                    #region Address Resolve
                    // A successful mapping sets ret to false, and that is what lets the link step
                    // build packages. On failure, every unresolved symbol is listed in the output.
                    if (MapGlobalSharedAddress(orderedblockalgorithms, progAdd, progAddB, paramAdd))
                    {
                        ret = false;
                    }
                    else
                    {
                        compileroutput.Add("\nThe code requires memory outside the device");
                        ArrayList missingsym = GetListOfUnresolvedSymbols(generatedcode);
                        foreach (string s in missingsym)
                        {
                            compileroutput.Add("\tSymbol " + s);
                        }
                    }
                    #endregion Address Resolve
                    #region LINK
                    // Both module kinds are formed against the same three base addresses. Only the
                    // in-memory code is linked into the main program; the external-memory code
                    // goes into its own package.
                    byte[] Aint = FormExternalModuleCode(generatedcode, progAdd, progAddB, paramAdd, (uint)ExternalModule.IBlockExtModProvider.ExternalModuleType.ModuleAsm_InMemory);
                    byte[] Aext = FormExternalModuleCode(generatedcode, progAdd, progAddB, paramAdd, (uint)ExternalModule.IBlockExtModProvider.ExternalModuleType.ModuleAsm_InExtMem);
                    byte[] linkedbkProgram = LinkGenAndExtCode(resolvedbkProgram, Aint);
                    
                    if (linkedbkProgram != null && ret == false)
                    {
                        ret = GenOutputMessage(algorithmarray,orderedblockalgorithms,analogoutputs,_visaEnabled);
                        // A package is built only when GenOutputMessage returns false and the
                        // linked image holds more than one 6-byte opcode.
                        if (ret == false && linkedbkProgram.Length > 6)
                        {
                            Programdata = new Package(this, this, 0, linkedbkProgram.Length);
                            Programdata.parameterName = "program";
                            Programdata.FriendlyName = "program";
                            Programdata.RegisterByteLength = ProgramOpcodeLengthInBytes;
                            Programdata.mode = 0;
                            Programdata.values = linkedbkProgram;
                            // ProgramdataB is created only when external-memory module code
                            // exists.
                            if (Aext != null)
                            {
                                ProgramdataB = new Package(this, this, 0, Aext.Length);
                                ProgramdataB.parameterName = "programB";
                                ProgramdataB.FriendlyName = "programB";
                                ProgramdataB.RegisterByteLength = ProgramOpcodeLengthInBytes;
                                ProgramdataB.mode = 0;
                                ProgramdataB.values = Aext;
                            }
                        }
                    }
                    #endregion LINK
                    }
                }
            }
            // The serial port note is added only on the same path that builds the program
            // packages.
            if (_SSnIDEnable == true && ret == false)
            {
                compileroutput.Add("\nThe design is associated with Serial Port No " + _SSnID.ToString() + ". Program would work on any part connected to that serial port number");
            }
            if (ret == false)
            {
                compileroutput.Add("\nClick on the \"Program IC\" button to program the target hardware.");
            }
            // Send the picked up MESSAGE_TEXT_INFO messages to the status window
            (_doc as IDesignDoc).SendCompilerOutputText(compileroutput);
            DumpOutputMessagetoFile();
            return ret;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns total available memory for data 
        /// </summary>
        /// <returns></returns>
        public int GetAvailableDataMemory()
        {
            // Equals the 32-bit and 48-bit data sizes added together, 182272 with the Init
            // defaults.
            return MaxDataMemory;
        }
        /// <summary>
        /// Returns parameter memory determined by sizes
        /// </summary>
        /// <returns></returns>
        public int GetAvailableParameterMemory()
        {
            return MaxParameterMemory;
        }
        /// <summary>
        /// Returns total program memory determined by sizes
        /// </summary>
        /// <returns></returns>
        public int GetAvailableProgramMemory()
        {
            return MaxProgramMemory;
        }
        [Description("Initial Other Pack Address"), Category("Designer Information")]
        public int InitialOtherPackAddress
        {
            get
            {
                return 0;
            }
        }

        [Description("Initial Parameter Address"), Category("Designer Information")]
        public int InitialParameterAddress
        {
            get
            {
                return 0;
            }
        }

        [Description("Initial Program Address"), Category("Designer Information")]
        public int InitialProgramAddress
        {
            get
            {
                return 0;
            }
        }

        [Description("Maximum allocated data memory in bytes"), Category("Hardware Resources")]
        public int MaxDataMemory
        {
            get
            {
                // Computed on each read, so changing either data size field changes it. Init
                // copies it once into datamem.
                return _data32MemSize + _data48MemSize;
            }
        }

        [Description("Maximum allocated parameter memory in bytes"), Category("Hardware Resources")]
        public int MaxParameterMemory
        {
            get
            {
                return _paramMemSize;
            }
        }

        [Description("Maximum allocated program memory in bytes"), Category("Hardware Resources")]
        public int MaxProgramMemory
        {
            get
            {
                return _codeMemSize;
            }
        }

        [Description("Opcode Word Lenght in Bytes"), Category("Designer Information")]
        public int ProgramOpcodeLengthInBytes
        {
            get
            {
                // Six bytes per opcode, matching the divide-by-6 used for non-VISA code length in
                // Compile.
                return 6;
            }
        }
        #endregion

        #region "Methods"
        public void ReadOtherCompilerInfo(string filename)
        {
        }

        public void ReceiveICAlgorithmArray(ArrayList algorithmarray, string path)
        {          
        }

        public void ShowParticularICCompiler()
        {
        }
        #endregion

        #region Public Variables to be accessed by compiler
        public int Datamem
        {
            get
            {
                return datamem;
            }
            set
            {
                datamem = value;
            }
        }
        public int MaxInputChannels
        {
            get
            {
                return _maxInputChannels;
            }
            set
            {
                _maxInputChannels = value;
            }
        }

        public int MaxBitsteamChannels
        {
            get
            {
                return _maxBitstreamChannels;
            }
            set
            {
                _maxBitstreamChannels = value;
            }
        }

        public int MaxOutputChannels
        {
            get
            {
                return _maxOutputChannels;
            }
        }
        /// <summary>
        /// Returns the live array rather than a copy, so marking a slot used here is seen by
        /// HWInputs and by the output scan in UpdateControlForms.
        /// </summary>
        public SpecificHardware[] Inputs()
        {
            return inputs;
        }

        public SpecificHardware[] Outputs()
        {
            return analogoutputs;
        }

        public SpecificHardware[] PCMxInputs()
        {
            return pcmxinputs;
        }

        public SpecificHardware[] InputsTicked()
        {
            return inputsticked;
        }

        public SpecificHardware[] Bitstreams()
        {
            return bitstreamip;
        }

        public int[] BSType()
        {
            return bsiptype;
        }

        /// <summary>
        /// Sent to the register window as ControlArr[17].
        /// </summary>
        public int LastActiveInputChannel
        {
            get
            {
                return _lastactiveinputch;
            }
            set
            {
                _lastactiveinputch = value;
            }
        }

        #endregion
    }
}
