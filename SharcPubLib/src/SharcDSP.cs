/*
 * Models a floating-point DSP as an IC on the schematic. Init sets default memory sizes, load
 * addresses and five 32-slot channel tables, and GetObjectData saves most of this state. A context
 * menu and a register window let the user boot the target from a loader file, load symbol
 * addresses from XML, pick a debug level and set the block size. Compile runs process-code
 * generation, object-code generation, a VISA check, global address mapping and linking, and stores
 * the result in Programdata and ProgramdataB before sending messages to the design document.
 * UpdateControlForms copies the IC's fields into ControlArr and pushes them to every open register
 * window, so a field must be changed before that call for the window to show it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Northwoods.Go;

using RALDARENCtrls;

using Analog.BaseLib;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.HWCommsCallback;
using Analog.BaseLib.IC;

using Analog.Logging;


using SharcPubLib.Forms;

namespace SharcPubLib
{
    #region Sharc class

    /// <summary>
    /// The attributes place the class in the designer toolbox under the IC category, with its icon
    /// and part number; Serializable works together with the GetObjectData override below.
    /// </summary>
    [
     Serializable,
     Category("IC"),
     Description("ADSP-213xx"),
     PartNumber("SHARC"),
     ICSupport(KnownColor.Gold, typeof(ISharcDSP), 1, 8),
     ToolboxBitmap(typeof(SharcDSP), "Icons.sharc.ico")
    ]
    internal class SharcDSP : BaseSharcIC, IProgramableIC, ICustomTypeDescriptor, 
                                IDSPSharcIC, IReadCallback, IBlockIC
    {
        #region Constructor related

        /// <summary>
        /// Init sets this to MaxDataMemory, which is 116736 with the defaults; AvailableDataMem and
        /// the Datamem property both read this one field.
        /// </summary>
        protected int datamem;
        /// <summary>
        /// Passed to GenerateObjectCode on each Compile; only EnableDebugSelection changes it.
        /// </summary>
        private bool deleteGeneratedFile = true;
        /// <summary>
        /// Passed to GenerateProcessCode on each Compile; only EnableDebugSelection changes it.
        /// </summary>
        private bool enableProfile = false;
        /// <summary>
        /// GetICForms sets this when it finds no usable form and clears it again after it builds
        /// one.
        /// </summary>
        private bool bCreateICForm = false;
        #endregion // Constructor related
        #region Input Output Structures
        /// <summary>
        /// Init numbers the 32 slots from 1 to 32 and marks each one unused; HWInputs counts the
        /// unused slots.
        /// </summary>
        private SpecificHardware[] inputs = new SpecificHardware[32];
        private SpecificHardware[] pcmxinputs = new SpecificHardware[32];
        private SpecificHardware[] inputsticked = new SpecificHardware[32];
        /// <summary>
        /// UpdateControlForms reads the highest used slot from this table, and Compile passes it to
        /// GenerateProcessCode and GenOutputMessage.
        /// </summary>
        private SpecificHardware[] analogoutputs = new SpecificHardware[32];
        private SpecificHardware[] bitstreamip = new SpecificHardware[32];
        /// <summary>
        /// Returned by BSType; nothing in this class writes to it, so every entry keeps the default
        /// 0.
        /// </summary>
        private int[] bsiptype= new int[32];
        #endregion
        #region Constructor
        public SharcDSP()
        {
            // Init runs first, so the memory and address defaults are already set when
            // DefineRegisters runs.
            Init();
            DefineRegisters();
        }
        #endregion // Constructor

        /// <summary>
        /// Deserialization constructor: the defaults of a new IC, then every value GetObjectData
        /// saved, read back under the same keys.
        /// </summary>
        public SharcDSP(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Init();
            DefineRegisters();
            foreach (SerializationEntry e in info)
            {
                switch (e.Name)
                {
                    case "AnalogOutputs": analogoutputs = (SpecificHardware[])e.Value; break;
                    case "Inputs": inputs = (SpecificHardware[])e.Value; break;
                    case "maxInputChannels": _maxInputChannels = (int)e.Value; break;
                    case "maxOutputChannels": _maxOutputChannels = (int)e.Value; break;
                    case "interleavedBuffer": _interleavedBuffer = (bool)e.Value; break;
                    case "intExprBlock": _extraPrecisionBlock = (int)e.Value; break;
                    case "data32MemSize": _data32MemSize = (int)e.Value; break;
                    case "data48MemSize": _data48MemSize = (int)e.Value; break;
                    case "codeMemSize": _codeMemSize = (int)e.Value; break;
                    case "paramMemSize": _paramMemSize = (int)e.Value; break;
                    case "codeAddress": _codeAddress = (int)e.Value; break;
                    case "tableAddress": _tableAddress = (int)e.Value; break;
                    case "bufferAddress": _bufferAddress = (int)e.Value; break;
                    case "wordReceive": _wordRecieve = (bool)e.Value; break;
                    case "GlobalBlockSize": GlobalBlockSize = (int)e.Value; break;
                    case "ParamBufferSize": ParamBufferSize = (uint)e.Value; break;
                    case "ScratchPMMemSize": ScratchPMMemSize = (uint)e.Value; break;
                    case "aExtModuleParamInfo": aExtModuleParamInfo = (ArrayList)e.Value; break;
                    case "MemOffsets": MemOffsets = (ArrayList)e.Value; break;
                    case "BlockProperties": BlockProperties = (ArrayList)e.Value; break;
                    case "bBlockSchematic": bBlockSchematic = (bool)e.Value; break;
                    case "CompilerOutput": compileroutput = (List<string>)e.Value; break;
                    case "codeBAddress": _codeBAddress = (int)e.Value; break;
                    case "codeBMemSize": _codeBMemSize = (int)e.Value; break;
                    case "data32BMemSize": _data32BMemSize = (int)e.Value; break;
                    case "data32CMemSize": _data32CMemSize = (int)e.Value; break;
                    case "genCodeLen": _genCodeLen = (int)e.Value; break;
                    case "aAddressResolve": aAddressResolve = (ArrayList)e.Value; break;
                    case "nInout": _nInout = (int)e.Value; break;
                    case "sAPISelection": _sAPISelection = (string)e.Value; break;
                }
            }
        }

        #region Initialization


        private void Init()
        {

            // Defaults are applied only while _proptable is null; if it is set, every field keeps
            // the value it already has.
            if (_proptable==null)
            {
                // Slot numbers are 1-based: slot index 0 gets number 1 and index 31 gets number
                // 32.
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

                // Sizes are in locations: data32 is 92160, data48 is 24576, code is 75776 and
                // param is 61440.
                _maxAddressMapSize = 1024;
                _maxInputChannels = 4;
                _maxOutputChannels=10;
                _maxBitstreamChannels = 1;
                _interleavedBuffer = false;
                _extraPrecisionBlock = 3;
                _data32MemSize = 90 * 1024;				
                _data48MemSize = 24 * 1024;
                _codeMemSize = 74 * 1024;
                _paramMemSize = 60 * 1024;
                _tableAddress = 192 * 4096;
                // The base addresses work out to 590080 for code, 786432 for the table and 778498
                // for the buffer; Compile builds the code end address and the parameter table
                // start from the code and table values.
                _codeAddress = 144 * 4096 + 256;
                _bufferAddress = 190 * 4096 + 258;
                _codeBAddress = 605262; 
                _codeBMemSize = 0;
                _data32BMemSize =  40 * 1024;
                _data32CMemSize = 0;
                // This must come after the two data sizes are set, because MaxDataMemory adds
                // them: 92160 + 24576 = 116736.
                datamem = MaxDataMemory;
                _backChannelEnabled = false;
                _maxGraphval = 20;
                _wordRecieve = true;
                _memValue = new System.Collections.ArrayList();
                _nInout = 0;              
                _apiversionread = MacroKeys.NOTREAD;
            }
        }
        #endregion // Initialization
        #region Serialization

        /// <summary>
        /// This virtual method populates serializationinfo which is used on Serialization
        /// This method should be extended by IC designer in case some IC specific properties are
        /// tables etc. need to be stored and restored
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first. Each key string is the name under which a value is
            // stored, so renaming a key changes the saved format; of the channel tables, only
            // analogoutputs and inputs are written.
            base.GetObjectData(info, context);
            info.AddValue("AnalogOutputs", analogoutputs);
            info.AddValue("Inputs", inputs);
            info.AddValue("maxInputChannels", _maxInputChannels);
            info.AddValue("maxOutputChannels", _maxOutputChannels);
            info.AddValue("interleavedBuffer", _interleavedBuffer);
            // The field _extraPrecisionBlock is stored under the key "intExprBlock".
            info.AddValue("intExprBlock", _extraPrecisionBlock);
            info.AddValue("data32MemSize", _data32MemSize);
            info.AddValue("data48MemSize", _data48MemSize);
            info.AddValue("codeMemSize", _codeMemSize);
            info.AddValue("paramMemSize", _paramMemSize);
            info.AddValue("codeAddress", _codeAddress);
            info.AddValue("tableAddress", _tableAddress);
            info.AddValue("bufferAddress", _bufferAddress);
            // The key is spelled "wordReceive" even though the field is _wordRecieve.
            info.AddValue("wordReceive", _wordRecieve);
            info.AddValue("GlobalBlockSize", GlobalBlockSize);
            info.AddValue("ParamBufferSize", ParamBufferSize);
            info.AddValue("ScratchPMMemSize", ScratchPMMemSize);
            info.AddValue("aExtModuleParamInfo", aExtModuleParamInfo);
            info.AddValue("MemOffsets", MemOffsets);
            info.AddValue("BlockProperties", BlockProperties);
            info.AddValue("bBlockSchematic", bBlockSchematic);				
            info.AddValue("CompilerOutput", compileroutput);
            info.AddValue("codeBAddress", _codeBAddress);
            info.AddValue("codeBMemSize", _codeBMemSize);
            info.AddValue("data32BMemSize", _data32BMemSize);
            info.AddValue("data32CMemSize", _data32CMemSize);
            info.AddValue("genCodeLen", _genCodeLen);
            info.AddValue("aAddressResolve", aAddressResolve);
            info.AddValue("nInout", _nInout);
            info.AddValue("sAPISelection", _sAPISelection);
        }
        #endregion

        #region block properties

        /// <summary>
        /// Always true for this IC.
        /// </summary>
        public bool SupportsStream
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Always true for this IC.
        /// </summary>
        public bool IsBlockDefault
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the counter that AddBlockInput and RemoveBlockInput change.
        /// </summary>
        public virtual int NumBlockInputs
        {
            get
            {
                return this.blockInputs;
            }
        }

        public virtual int NumBlockOutput
        {
            get
            {
                return this.blockOutput;
            }
        }

        public virtual int AddBlockInput()
        {
            // Returns the count after the increment, so the first call on a fresh instance returns
            // 1.
            return this.blockInputs += 1;
        }

        public virtual int RemoveBlockInput()
        {
            // Returns the count after the decrement; no lower bound is checked here.
            return this.blockInputs -= 1;
        }

        public virtual int AddBlockOutput()
        {
            return this.blockOutput += 1;
        }

        public virtual int RemoveBlockOutput()
        {
            return this.blockOutput -= 1;
        }


        #endregion

        #region BLOCK
        /// <summary>
        /// Set by ReceiveOrderedBlockAlgorithms. Compile passes it to GenerateProcessCode and
        /// appends it with AddRange, so it must be received before Compile runs, because
        /// ArrayList.AddRange throws on null.
        /// </summary>
        private ArrayList orderedblockalgorithms;
        /// <summary>
        /// Only stored and returned through LinkedBlockCodeFromAlgorithms; Compile does not use it.
        /// </summary>
        private ArrayList linkedblockalgorithmcode;
        protected int blockInputs;
        protected int blockOutput;

        public bool ReceiveOrderedBlockAlgorithms(ArrayList orderedblockalgs)
        {
            // Keeps a reference to the caller's list, so any later changes the caller makes are
            // seen by the next Compile.
            this.orderedblockalgorithms = orderedblockalgs;
            return true;
        }

        public ArrayList LinkedBlockCodeFromAlgorithms
        {
            get
            {
                return this.linkedblockalgorithmcode;
            }

            set
            {
                this.linkedblockalgorithmcode = value;
            }
        }

        #endregion BLOCK

        #region Context specific data
        [Category("Hardware Resources")]
        [Description("Available Hardware Data Memory (Integer Locations)")]
        public int AvailableDataMem
        {
            get
            {
                return datamem;
            }
        }

        [Category("Hardware Resources")]
        [Description("Available Hardware Inputs")]
        public Int64 HWInputs
        {
            get
            {
                // Counts the slots whose used flag is false; with the Init defaults this is 32.
                int i = 0;
                foreach (SpecificHardware s in inputs)
                {
                    if (s.used == false)
                        ++i;
                }
                return i;
            }
        }

        [Category("Hardware Resources")]
        [Description("Available Hardware Outputs")]
        public Int64 HWOutputs
        {
            get
            {
                // Same count as HWInputs, but over analogoutputs.
                int i = 0;
                foreach (SpecificHardware s in analogoutputs)
                {
                    if (s.used == false)
                        ++i;
                }
                return i;
            }
        }
        #endregion // Context Specific Data
        #region Miscellaneous Functions
       /// <summary>
       /// Builds a new menu on every click, so item states always match the current ApplicationLDR
       /// and DebugOption.
       /// </summary>
       public override bool OnContextClick(Northwoods.Go.GoInputEventArgs evt, Northwoods.Go.GoView view)
        {
            GoContextMenu contextmenu = new GoContextMenu(view);
            MenuItem[] debuglevel;
            EventHandler debugevent;
            debuglevel = new MenuItem[3];
            debuglevel[0] = new MenuItem("Standard", new EventHandler(BootTarget));
            debuglevel[1] = new MenuItem("Select LDR", new EventHandler(SelectLoader));
            debuglevel[2] = new MenuItem("Load Symbols", new EventHandler(LoadSymbols));
            // With no loader file chosen, the Standard boot item is disabled; Select LDR stays
            // available so the user can choose one.
            if (ApplicationLDR == null)
                debuglevel[0].Enabled = false;
            contextmenu.MenuItems.Add(new MenuItem("Boot Target", debuglevel));

            debugevent = new EventHandler(SetDebugOptionMenu);
            MenuItem[] dbglevel;
            dbglevel = new MenuItem[5];
            dbglevel[0] = new MenuItem("Minimal",debugevent);
            dbglevel[1] = new MenuItem("Less",debugevent);
            dbglevel[2] = new MenuItem("Normal",debugevent);
            dbglevel[3] = new MenuItem("More",debugevent);
            dbglevel[4] = new MenuItem("Verbose",debugevent);
                // This reverses the mapping in SetDebugOptionMenu: DebugOption 10 checks index 4
                // (Verbose), values 2 to 5 check indexes 0 to 3, and 0 or 1 leaves no item
                // checked.
                if (DebugOption > 9)
                    dbglevel[DebugOption - 6].Checked = true;
                else if (DebugOption > 1)
                    dbglevel[DebugOption - 2].Checked = true;          
            contextmenu.MenuItems.Add(new MenuItem("Debug Option",dbglevel));
            contextmenu.MenuItems.Add(new MenuItem("Read Address Map", new EventHandler(ReadAddressMap)));
            contextmenu.MenuItems.Add(new MenuItem("Set Block Size", new EventHandler(SetBlockSize)));
            contextmenu.MenuItems.Add(new MenuItem("Enable Debug Modes", new EventHandler(EnableDebugSelection)));
            // The menu opens at the click point; returning true marks the click as handled.
            contextmenu.Show(view, evt.ViewPoint);
            return true;
        }
        private void BootTarget(System.Object sender, System.EventArgs arg)
        {
            // Does nothing when no loader has been chosen; otherwise it boots using the current
            // DebugOption.
            if (ApplicationLDR == null)
                return;
            BootKernel(ApplicationLDR, DebugOption);
        }

        public override bool BootTargetIC(string bootFile, ArrayList bootArgs)
        {
            // A null file returns false without booting. The first boot argument, if present,
            // replaces DebugOption; any failure, such as an empty list or an argument that is not
            // an int, is ignored and the current level is kept.
            if (bootFile != null)
            {
                if(bootArgs!=null)
                {
                    try
                    {
                        DebugOption=(int)bootArgs[0];
                    }
                    catch
                    {}
                }
                // The file is stored so that the Standard menu item can later boot the same loader
                // again.
                ApplicationLDR = bootFile;
                return BootKernel(ApplicationLDR, DebugOption);
            }
            return false;
        }

        private void SetBlockSize(System.Object sender, System.EventArgs arg)
        {
            // The dialog opens filled with the current size, and only a Yes result is applied.
            BlockSizeWnd blocksizewnd = new BlockSizeWnd();
            blocksizewnd.BlockSize = GlobalBlockSize;
            if (blocksizewnd.ShowDialog() == DialogResult.Yes)
            {
                // A value below 8 leaves GlobalBlockSize as it was and only shows the message; for
                // example, entering 4 keeps the previous size.
                if (blocksizewnd.BlockSize >= 8)
                    GlobalBlockSize = blocksizewnd.BlockSize;
                else
                    SigmaMessageBox.Show(
                        "Incorrect value for block size! Cannot set it to Less than 8 !,Setting Block size to 8",
                        "SHARC DSP Plug-in",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
            }
        }

        private void SelectLoader(System.Object sender, System.EventArgs arg)
        {
            // Only records the chosen path in ApplicationLDR; booting happens later through
            // BootTarget or BootTargetIC.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select LDR file from a Previous project";
            openFileDialog.Filter = "SHARC LDR File|*_ldr.ldr|SHARC Project File|*.dpj|All Files|*.*";
            openFileDialog.InitialDirectory = @"C:\temp\sigmastudio";
            openFileDialog.RestoreDirectory = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                ApplicationLDR = openFileDialog.FileName.ToString();
            }
        }

        /// <summary>
        /// function to load the dynamically generated properties stored in xml file
        /// this function is invoked from right click context menu only.
        /// </summary>
        private void LoadSymbols(System.Object sender, System.EventArgs arg)
        {
            // Also attached to the register windows' fetch_address event, so both the menu and the
            // windows reach this handler.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select XML file to Read Symbols";
            openFileDialog.Filter = "XML File|*.xml|All Files|*.*";
            openFileDialog.InitialDirectory = @"C:\temp\sigmastudio";
            openFileDialog.RestoreDirectory = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // _xmlfilename must be set before FillSymbolAddressTable runs, because that call
                // looks up the two listed symbols.
                _xmlfilename = openFileDialog.FileName.ToString();
                string[] registersymbol = new string[2] { "CODE_START_ADDRESS", "TABLE_START_ADDRESS" };
                FillSymbolAddressTable(registersymbol);
            }
        }

        /// <summary>
        /// function to handle the debug option from context menu.
        /// </summary>
        private void SetDebugOptionMenu(System.Object sender, System.EventArgs arg)
        {
            // Maps menu index to debug level: indexes 0 to 3 become levels 2 to 5, and index 4
            // (Verbose) becomes 10.
            if ((sender as MenuItem).Index < 4)
                DebugOption = (sender as MenuItem).Index + 2;
            else
                DebugOption = (sender as MenuItem).Index + 6;
            // The raw index is kept in _nInout, which UpdateControlForms writes to ControlArr[29]
            // so the register window shows the same choice.
            _nInout = (sender as MenuItem).Index;
            UpdateControlForms();
        }

        /// <summary>
        /// Runs on the register window's IOChanged event and applies the same index-to-level
        /// mapping to the stored _nInout; for example, _nInout 4 gives DebugOption 10.
        /// </summary>
        private void SetDebugOption(System.Object sender, System.EventArgs arg)
        {
            if (_nInout < 4)
                DebugOption = _nInout + 2;
            else
                DebugOption = _nInout + 6;
        }
        //function to enable various debug modes.
        private void EnableDebugSelection(System.Object sender, System.EventArgs arg)
        {
            // When DebugEnabled is false, this handler does nothing.
            if (DebugEnabled)
            {
                string m_enteredPassword = Microsoft.VisualBasic.Interaction.InputBox("Enter Password", "SHARC DSP Plug-in", "", 200, 100);
                // The entered text is compared with fixed strings; each match turns on its mode,
                // and any other text resets both flags to their defaults.
                switch (m_enteredPassword)
                {
                    case "<DEBUG_PASSWORD_KEEP_FILES>":
                        {
                            deleteGeneratedFile = false;
                            SigmaMessageBox.Show("Generated Files Will not be Deleted!", "SHARC DSP Plug-in");
                            break;
                        }
                    case "<DEBUG_PASSWORD_PROFILE>":
                        {
                            enableProfile = true;
                            SigmaMessageBox.Show("Profiling Enabled!", "SHARC DSP Plug-in");
                            break;
                        }
                    case "<DEBUG_PASSWORD_KEEP_FILES_PROFILE>":
                        {
                            enableProfile = true;
                            deleteGeneratedFile = false;
                            SigmaMessageBox.Show("Generated Files Will not be Deleted!, Profiling Enabled!", "SHARC DSP Plug-in");
                            break;
                        }
                    case "<DEBUG_PASSWORD_SSNID>":
                        {
                            // This case calls SetSSnID and leaves the profile and file-keeping
                            // flags unchanged.
                            SetSSnID();
                            break;
                        }
                    default:
                        {
                            enableProfile = false;
                            deleteGeneratedFile = true;
                            SigmaMessageBox.Show("Entered Wrong Password, disabling all modes", "SHARC DSP Plug-in");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// function to get the forms to be displayed when double clicked on IC
        /// implementation of function from IIC interface.
        /// We can add the individual forms of IC here.
        /// </summary>
        /// <returns>
        /// forms containing IC registers to be displayed when double clicked on 
        /// given IC.
        /// </returns>
        public override Form[] GetICForms()
        {
            // A new form is built when forms is null or its first form has been disposed;
            // otherwise the cached array is returned. If forms exists but its first slot is null,
            // nothing is built.
            if (forms == null)
            {
                bCreateICForm = true;
            }
            else if (forms[0] != null)
            {
                if (forms[0].IsDisposed == true)
                {
                    bCreateICForm = true;
                }
            }
            if (bCreateICForm == true)
            {
                forms = new Form[1];
                // The form is built from ControlArr, so it shows whatever the last
                // UpdateControlForms call put there.
                Sharc2136xReg dReg = new Sharc2136xReg(ControlArr);
                dReg.io_value_changed += new EventHandler(regwin_io_value_changed);
                dReg.TimerTickUpdate +=new EventHandler(MIPSRead_Requested);
                dReg.VersionUpdate +=new EventHandler(VersionRead_Requested);
                dReg.BackChannelStatus +=new EventHandler(BackChannelStatus_Update);
                dReg.MemReadBack +=new EventHandler(MemoryRead_Requested);
                dReg.bypass_flag_changed += new EventHandler(SharcDSP_bypass_flag_changed);
                //This event will remain tied
                //to the forms[0] which is Sharc2136xreg
                dReg.fetch_address += new EventHandler(LoadSymbols);
                // IOChanged goes to SetDebugOption, so a change in the window resets DebugOption
                // from _nInout.
                dReg.IOChanged += new EventHandler(SetDebugOption);
                forms[0] = dReg;
                bCreateICForm = false;
            }
            return forms;
        }

        /// <summary>
        /// Converts the unsigned int to array of bytes MSB to LSB.
        /// </summary>        
        /// <param name="pPacket">
        /// Input Unsigned Integer Array
        /// </param> 
        /// <returns>
        /// Output byte array
        /// </returns>
        private byte[] ConvUintToByte(uint[] pPacket)
        {
            // Packs each uint most significant byte first, four bytes per value; for example,
            // 0x12345678 becomes 12 34 56 78.
            byte[] data = new byte[pPacket.Length * 4];
            data[0] = 0;
            int pkt_count = 0;
            uint pckt_rd_count = 0, n;
            while (pckt_rd_count < pPacket.Length)
            {
                n = pPacket[pckt_rd_count];
                data[pkt_count + 3] = (byte)(n & 0x000000FF);
                data[pkt_count + 2] = (byte)((n & 0x0000FF00) >> 8);
                data[pkt_count + 1] = (byte)((n & 0x00FF0000) >> 16);
                data[pkt_count ] = (byte)((n & 0xFF000000) >> 24);
                pkt_count = pkt_count + 4;
                pckt_rd_count++;
            }
            return data;
        }
        #endregion

        #region Form Update Functions
        /// <summary>
        /// This function is called when there is a value change in the form so that control can serialized and
        /// next time this form is browsed it should reflect the serialize values.
        /// </summary>
        protected override void UpdateControlForms()
        {
            // The starting value of i is overwritten by the loop below.
            int i = 10;
            {
                ControlArr[0] = _maxInputChannels;
                ControlArr[1] = _maxOutputChannels;
                // Slot 2 starts at 2 and is then raised to the highest used output number. The
                // scan runs from the top down and stops at the first used slot, so with outputs 1
                // and 5 used it gives 5, and with only output 1 used it gives max(2, 1) = 2.
                ControlArr[2] = 2;
                for (i = analogoutputs.Length - 1; i >= 0; i--)
                {
                    if (analogoutputs[i].used == true)
                    {
                        ControlArr[2] = Math.Max((int)ControlArr[2], analogoutputs[i].number);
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
                // Slot 14 is always an empty string, and slot 31 starts false.
                ControlArr[14] = "";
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
                ControlArr[31] = false;
                // Slot 31 is true when the design document has a password, which is the same
                // condition that makes Compile refuse to run.
                if ((_doc as IDesignDoc).password != null)
                {
                    ControlArr[31] = true;
                }
            }
            // The handler is detached while UpdateEntries pushes the values and attached again
            // afterwards, so any io_value_changed raised during the push does not reach
            // regwin_io_value_changed.
            if (regwin != null)
            {
                (regwin as Sharc2136xReg).io_value_changed -= new EventHandler(regwin_io_value_changed);
                (regwin as Sharc2136xReg).UpdateEntries(ControlArr, true, 0);
                (regwin as Sharc2136xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
            }
            // forms is created by GetICForms; until then there is no cached form to update.
            if (forms != null && forms[0] != null)
            {
                (forms[0] as Sharc2136xReg).io_value_changed -= new EventHandler(regwin_io_value_changed);
                (forms[0] as Sharc2136xReg).UpdateEntries(ControlArr, true, 0);
                (forms[0] as Sharc2136xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
            }
        }
        /// <summary>
        /// Function to get the changes made by user and update it in the memory
        /// Supposed to be a core update of IC memory
        /// </summary>
        /// <param name="IsFrozen"></param>
        public override void UpdateFrozenState(bool IsFrozen)
        {
            // IsFrozen is not used; the call only refreshes the forms from the current fields.
            UpdateControlForms();
        }
        #endregion
        #region Others
        public override int GetPackWordLengthForAddress(int address)
        {
            // Every address uses a 4-byte word.
            return 4;
        }

        public override void MutePart()
        {
        }

        public override int OtherPackMaxLength
        {
            get
            {
                // 5 words of 4 bytes each, so 20 bytes.
                return 5 * 4;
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
        #endregion // Misc functions
        #region Specific Functions

        /// <summary>
        /// Does nothing for this IC.
        /// </summary>
        public override void ReadMemoryAddresses(string filename)
        {
        }

        /// <summary>
        /// Menu handler for Read Address Map; it opens or shows the register window.
        /// </summary>
        public void ReadAddressMap(System.Object sender, System.EventArgs e)
        {
            ShowParticularICRegisters();     
        }

        public override void ShowParticularICRegisters()
        {
            // Only one register window is kept. CloseWindow sets regwin to null, so the next call
            // builds a new window with new event handlers.
            if (regwin == null)
            {
                regwin = new Sharc2136xReg(ControlArr);
                regwin.Activate();
                // The window is owned by the form that holds panelCtrl, and its title uses the
                // file name from that form's caption.
                Form parent = panelCtrl.FindForm();
                regwin.Show(parent);
                regwin.Owner = parent;
                regwin.Closed += new EventHandler(CloseWindow);
                (regwin as Sharc2136xReg).io_value_changed += new EventHandler(regwin_io_value_changed);
                (regwin as Sharc2136xReg).TimerTickUpdate += new EventHandler(MIPSRead_Requested);
                (regwin as Sharc2136xReg).VersionUpdate += new EventHandler(VersionRead_Requested);
                (regwin as Sharc2136xReg).BackChannelStatus += new EventHandler(BackChannelStatus_Update);
                (regwin as Sharc2136xReg).MemReadBack += new EventHandler(MemoryRead_Requested);
                (regwin as Sharc2136xReg).bypass_flag_changed += new EventHandler(SharcDSP_bypass_flag_changed);

                (regwin as Sharc2136xReg).fetch_address += new EventHandler(LoadSymbols);
                (regwin as Sharc2136xReg).IOChanged += new EventHandler(SetDebugOption);


                regwin.Text = "Registers for " + Name + ": " + System.IO.Path.GetFileName(parent.Text);
            }
            // Runs for a new window and for an existing one, so a window that already exists is
            // shown again.
            regwin.Show();
            return;
        }

        private void SharcDSP_bypass_flag_changed(object sender, EventArgs e)
        {
            // The sender must be a Sharc2136xReg; its SchematicBypass value is passed to
            // ManageMasterBypass.
            bool bypassmode = (sender as Sharc2136xReg).SchematicBypass;
            ManageMasterBypass(bypassmode);
        }

        protected override void CloseWindow(object sender, EventArgs evt)
        {
            // Clears only regwin; the form cached in forms[0] is a separate instance and is not
            // affected.
            if (sender is Sharc2136xReg)
            {
                regwin = null;
            }
        }

        public override void UnmutePart()
        {
        }

        /// <summary>
        /// Returns true on failure and false on success. Before every step, the active toolchain is
        /// filled from GetDefaultToolChain when it is empty (errors there are ignored), and it is
        /// then always applied with SetSHARCToolChain.
        /// </summary>
        public bool Compile(System.Collections.ArrayList algorithmarray)
        {
            try
            {
                if ((_doc as IDesignDoc).ActiveToolChain == string.Empty)
                    (_doc as IDesignDoc).ActiveToolChain = GetDefaultToolChain();
            }
            catch { }
            (_doc as IDesignDoc).SetSHARCToolChain((_doc as IDesignDoc).ActiveToolChain);
            // aDLMTables is emptied at the start of each compile.
            aDLMTables.Clear();
            bool failure = true;

            // check for 'password'
            // and if it exists then don't generate a 'download'
            // (to save s-s licenses - eh-heavy duty code protection!)
            if ((_doc as IDesignDoc).password != null)
            {
                // With a password present, the method returns true right away, and no compiler
                // output is sent to the document.
                System.Windows.Forms.MessageBox.Show("You can not Compile, using evaluation version of Design File");
                return failure;
            }

            // generate unique application names (from project name) so that
            // the dot files don't conflict with eachother
            string projectfilename = base.Document.Name;
            char[] delim= { '\\','.'};
            string[] filenamepair = projectfilename.Split(delim,StringSplitOptions.RemoveEmptyEntries);
            // The project name is split on backslashes and dots and the first piece is kept; for
            // example, "Demo.dspproj" gives "Demo".
            projectfilename = filenamepair[0];
            // note the path really ceates a new sub-folder now so that the .s files 
            // are not replaced by another 'download'
            string tempPath = @"compiler_example\" + Name + "_" + projectfilename + @"\source\" + Name + "_" + projectfilename;


            // Cleared here so that the messages sent at the end come only from this compile.
            compileroutput.Clear();
            // The compile function is only concerned with the process tables (i.e. not the constants)
            if (GenerateProcessCode(algorithmarray, orderedblockalgorithms,analogoutputs, enableProfile))
            {
                // Builds a new list, so algorithmarray itself does not change: the schematic
                // algorithms come first, followed by the ordered block algorithms.
                ArrayList BlockProcesses = new ArrayList(algorithmarray);
                BlockProcesses.AddRange(orderedblockalgorithms);
                byte[] genCodeArr = GenerateObjectCode(tempPath, deleteGeneratedFile, BlockProcesses);
                // If GenerateObjectCode returns null, failure stays true.
                if (genCodeArr != null)
                {
                    // On a VISA conflict, the earlier messages are removed and this single message
                    // is reported.
                    if (!IsVISACompatible(BlockProcesses))
                    {
                        compileroutput.Clear();
                        compileroutput.Add("Cannot Compile VisualDSP Options with current VISA enabled algorithms,\n  Remove VISA enabled algorithms.If possible.");
                    }
                    else
                    {
                        // The byte count is divided by the 6-byte opcode length; for example, 600
                        // bytes gives 100, and with the default code address the end address
                        // becomes 590080 + 100 = 590180.
                        _genCodeLen = genCodeArr.Length / 6;

                        uint genCodeEndAddress = (uint)(_genCodeLen + _codeAddress);// bytes
                        uint genCodeBEndAddress =(uint)_codeBAddress;
                        // The parameter table starts nTableParamOffset locations past
                        // _tableAddress.
                        uint paramTableStartAddress = (uint)(_tableAddress + nTableParamOffset);

                        // Success here is the only place where failure becomes false. On failure,
                        // the unresolved symbols are listed and the external code is still formed,
                        // but nothing is stored.
                        if (MapGlobalSharedAddress(orderedblockalgorithms, genCodeEndAddress, genCodeBEndAddress, paramTableStartAddress))
                        {
                            failure = false;
                        }
                        else
                        {
                            compileroutput.Add("Unable to Resolve Symbol(s): ");
                            // any key not in our address map cannot be resolved
                            ArrayList UnresolvedSymbolList = GetListOfUnresolvedSymbols(BlockProcesses);
                            foreach (string unresolvedsym in UnresolvedSymbolList)
                            {
                                compileroutput.Add("\t" + unresolvedsym);
                            }
                        }

                        //XDG: code section for external module state variable
                        byte[] extModCodeA = FormExternalModuleCode(BlockProcesses, genCodeEndAddress, genCodeBEndAddress, paramTableStartAddress, 0);
                        // The call with last argument 0 is linked after the generated code; the
                        // call with 1 becomes the separate ProgramdataB package.
                        byte[] extModCodeB = FormExternalModuleCode(BlockProcesses, genCodeEndAddress, genCodeBEndAddress, paramTableStartAddress, 1);                        

                        {
                            byte[] linkedbytearray = LinkGenAndExtCode(genCodeArr, extModCodeA);

                            // Linking has to succeed and the address mapping has to succeed;
                            // GenOutputMessage then decides the final result.
                            if (linkedbytearray != null && failure == false)
                            {
                                failure = GenOutputMessage(algorithmarray, orderedblockalgorithms, analogoutputs, false);

                                // More than 6 bytes means more than one opcode; with 6 or fewer
                                // bytes, Programdata is left unchanged even though failure may be
                                // false.
                                if (!failure && linkedbytearray.Length > 6)
                                {
                                    // The package length is the byte count of the linked code, and
                                    // its word length is the 6-byte opcode.
                                    Programdata = new Package(this, this, 0, linkedbytearray.Length);
                                    Programdata.parameterName = "";
                                    Programdata.FriendlyName = "";
                                    Programdata.RegisterByteLength = ProgramOpcodeLengthInBytes;
                                    Programdata.mode = 0;
                                    Programdata.values = linkedbytearray;

                                    // External Algorithm Code
                                    if (extModCodeB != null)
                                    {
                                        ProgramdataB = new Package(this, this, 0, extModCodeB.Length);
                                        ProgramdataB.parameterName = "";
                                        ProgramdataB.FriendlyName = "";
                                        ProgramdataB.RegisterByteLength = ProgramOpcodeLengthInBytes;
                                        ProgramdataB.mode = 0;
                                        ProgramdataB.values = extModCodeB;
                                    }
                                }
                            }
                        }
                    }

                }

            }

            // The SSnID line is added only after a successful compile.
            if (_SSnIDEnable==true && failure==false)
            {
                compileroutput.Add("SSnID assigned = " + _SSnID + " ssnv");
            }

            if (failure == true)
            {
                compileroutput.Add("Error Occured during last Download Generation");
            }
            // and send it back.
            (_doc as IDesignDoc).SendCompilerOutputText(compileroutput);

            // Runs after the output has been sent to the document, so the dumped file holds the
            // same messages.
            DumpOutputMessagetoFile();

            return failure;
        }
        #endregion

        #region New code added for Compiler Support 

        /// <summary>
        /// Function to get the Max data memory available on IC
        /// </summary>
        /// <returns>
        /// MaxDataMemory
        /// </returns>
        public int GetAvailableDataMemory()
        {
            return MaxDataMemory;
        }

        /// <summary>
        /// Function to get maximum Parameter Memory available on IC
        /// </summary>
        /// <returns>
        /// MaxParameterMemory
        /// </returns>
        public int GetAvailableParameterMemory()
        {
            return MaxParameterMemory;

        }
        /// <summary>
        /// Function to get maximum Program memory available on IC
        /// </summary>
        /// <returns>
        /// MaxProgramMemory
        /// </returns>
        public int GetAvailableProgramMemory()
        {
            return MaxProgramMemory;
        }

        /// <summary>
        /// Function to get value pointed by Initial Other Pack Address
        /// </summary>
        [Category("Designer Information")]
        [Description("Initial Other Pack Address")]
        public int InitialOtherPackAddress
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to get value pointed by Initial Parameter Address
        /// </summary>
        [Category("Designer Information")]
        [Description("Initial Parameter Address")]
        public int InitialParameterAddress
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to get value pointed by Initial Program Address
        /// </summary>
        [Category("Designer Information")]
        [Description("Initial Program Address")]
        public int InitialProgramAddress
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the max data memory IC
        /// </summary>
        [Category("Hardware Resources")]
        [Description("Maximum allocated data memory in bytes")]
        public int MaxDataMemory
        {
            get {
                // Adds the 32-bit and 48-bit data sizes, which gives 116736 with the Init
                // defaults.
                return (_data32MemSize) + (_data48MemSize);
            }
        }

        /// <summary>
        /// Gets the max parameter memory IC
        /// </summary>
        [Category("Hardware Resources")]
        [Description("Maximum allocated parameter memory in bytes")]
        public int MaxParameterMemory
        {
            get {
                return _paramMemSize;
            }
        }

        /// <summary>
        /// Gets the max program memory IC
        /// </summary>
        [Category("Hardware Resources")]
        [Description("Maximum allocated program memory in bytes")]
        public int MaxProgramMemory
        {
            get {
                return _codeMemSize;
            }
        }

        /// <summary>
        /// Gets the program opcode length size in bytes
        /// </summary>
        [Category("Designer Information")]
        [Description("Opcode Word Lenght in Bytes")]
        public int ProgramOpcodeLengthInBytes
        {
            get {
                // Each opcode is 6 bytes; Compile uses this value both to count code words and to
                // set the package word length.
                return 6;
            }
        }

        /// <summary>
        /// Function to read other compilation dependency values from temp.out file
        /// </summary>
        public void ReadOtherCompilerInfo(string filename)
        {
        }

        public void ReceiveICAlgorithmArray(ArrayList algorithmarray, string path)
        {
        }

        public void ShowParticularICCompiler()
        {
        }
        #endregion // New Code added for Compiler Support 

        #region IGenericIC Members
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
                // Read-only here, unlike MaxInputChannels.
                return _maxOutputChannels;
            }
        }

        public RALDARENCtrls.SpecificHardware[] Inputs()
        {
            // Returns the array itself, so a change a caller makes to a slot's used flag also
            // changes what HWInputs counts.
            return inputs;
        }

        public RALDARENCtrls.SpecificHardware[] Outputs()
        {
            return analogoutputs;
        }

        public RALDARENCtrls.SpecificHardware[] PCMxInputs()
        {
            return pcmxinputs;
        }

        public RALDARENCtrls.SpecificHardware[] InputsTicked()
        {
            return inputsticked;
        }

        public RALDARENCtrls.SpecificHardware[] Bitstreams()
        {
            return bitstreamip;
        }

        /// <summary>
        /// All zero, since nothing in this class fills it.
        /// </summary>
        public int[] BSType()
        {
            return bsiptype;
        }

        public int LastActiveInputChannel
        {
            get
            {
                // Also written to ControlArr[17] by UpdateControlForms.
                return _lastactiveinputch;
            }

            set
            {
                _lastactiveinputch = value;
            }
        }
        #endregion // IGenericIC Members
    }
    #endregion // Sharc class
}
