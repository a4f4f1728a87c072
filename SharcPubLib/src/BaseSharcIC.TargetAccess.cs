/*
 * Connects a settings form, design-time property commands and the board's readback replies to one
 * shared set of processor fields. Form changes and UpdateICControlProperties write the channel
 * counts, memory sizes, addresses and flags into those fields, and both refresh the control forms
 * afterwards. DefineRegisters copies the same fields, by position, into ControlArr. The read
 * helpers build Package requests and send them through the Read overrides, which fill in addresses
 * and request words. Replies come back through DataReady, which stores the load, version, memory
 * and status values only while the back channel is on. DownLoad sends the program first and the
 * parameter table after it.
 */
using System;
using System.Windows.Forms;
using Analog.Logging;
using System.Collections;
using System.Xml.Serialization;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using System.Threading;
using SharcPubLib.Forms;

namespace SharcPubLib
{
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        #region HelperMethods


        /// <summary>
        /// Handles a value change on the settings form by copying every setting from it, so the
        /// sender must be a SharcICForm. A null sender changes nothing and does not refresh the
        /// forms.
        /// </summary>
        protected void regwin_io_value_changed(object sender, EventArgs e)
        {
            // Any change in control data needs to be copied to device data
            if (sender != null)
            {
                _maxInputChannels = (sender as SharcICForm).MaximumIPChannels;
                _maxOutputChannels = (sender as SharcICForm).MaximumOPChannels;
                _interleavedBuffer = (sender as SharcICForm).InterleavedBuffers;
                _extraPrecisionBlock = (sender as SharcICForm).ExtendedPrecisionMemoryBlock;
                _data32MemSize = (sender as SharcICForm).State32MemorySize;
                _data48MemSize = (sender as SharcICForm).ExtendedPrecisionStateMemorySize;
                _paramMemSize = (sender as SharcICForm).ParameterMemorySize;
                _codeMemSize = (sender as SharcICForm).InstructionMemorySize;
                _visaEnabled = (sender as SharcICForm).VISAEnabled;
                _backChannelEnabled = (sender as SharcICForm).ReadBackEnabled;
                _memRdAddress = (sender as SharcICForm).ReadBackAddress;
                _maxGraphval = (sender as SharcICForm).GraphMaxMIPS;
                _startGraph = (sender as SharcICForm).GraphEnabled;
                _tableAddress = (sender as SharcICForm).ParameterMemoryAddress;
                _codeAddress = (sender as SharcICForm).InstructionMemoryAddress;
                _bufferAddress = (sender as SharcICForm).GlobalStateMemoryAddress;
                _wordRecieve = (sender as SharcICForm).TargetSPIWordReceive;
                _codeBAddress = (sender as SharcICForm).InstructionBMemoryAddress;
                _data32BMemSize = (sender as SharcICForm).State32BMemorySize;
                _data32CMemSize = (sender as SharcICForm).State32CMemorySize;
                _codeBMemSize = (sender as SharcICForm).InstructionBMemorySize;
                _bBypassVersion = (sender as SharcICForm).BypassVersionCheck;
                _bMasterBypass = (sender as SharcICForm).SchematicBypass;
                _nInout = (sender as SharcICForm).InputOutputSelection;
                _sAPISelection = (sender as SharcICForm).APISelect;
                // Runs once, after all fields are copied, so the forms are redrawn from a complete
                // and consistent set of values.
                UpdateControlForms();
            }
        }
        /// <summary>
        /// Fetch Data From Object Instantiated
        /// TAG -load by outside caller  - loads required 
        /// defaults,only fetches during init
        /// </summary>
        protected void DefineRegisters()
        {
            // Builds a new list that holds a snapshot of the fields at call time, so value-type
            // fields are boxed copies. Position is the contract: index 0 is input channels, 2 is
            // the constant 2, 10 and 11 are the current and peak load, 14 is an empty string, 21
            // is the _memValue list and 31 is false, giving 32 entries. Inserting or reordering an
            // entry shifts every later index.
            ControlArr = new ArrayList();
            ControlArr.Add(_maxInputChannels);
            ControlArr.Add(_maxOutputChannels);
            ControlArr.Add(2);
            ControlArr.Add(_interleavedBuffer);
            ControlArr.Add(_extraPrecisionBlock);
            ControlArr.Add(_data32MemSize);
            ControlArr.Add(_data48MemSize);
            ControlArr.Add(_paramMemSize);
            ControlArr.Add(_codeMemSize);
            ControlArr.Add(_visaEnabled);
            ControlArr.Add(_mipsValue);
            ControlArr.Add(_peakmipsValue);
            ControlArr.Add(_versionInfo);
            ControlArr.Add(_backChannelEnabled);
            ControlArr.Add(String.Empty);
            ControlArr.Add(_maxGraphval);
            ControlArr.Add(_startGraph);
            ControlArr.Add(_lastactiveinputch);
            ControlArr.Add(_codeAddress);
            ControlArr.Add(_tableAddress);
            ControlArr.Add(_bufferAddress);
            ControlArr.Add(_memValue);
            ControlArr.Add(_wordRecieve);
            ControlArr.Add(_codeBAddress);
            ControlArr.Add(_data32BMemSize);
            ControlArr.Add(_data32CMemSize);
            ControlArr.Add(_codeBMemSize);
            ControlArr.Add(_bBypassVersion);
            ControlArr.Add(_bMasterBypass);
            ControlArr.Add(_nInout);
            ControlArr.Add(_sAPISelection);
            ControlArr.Add(false);
        }

        // external access for setting the control properties during design time
        public override bool UpdateICControlProperties(string cmd, object arg)
        {
            // Stays false for any command not listed below, so the caller can tell that the
            // command was not handled.
            bool retval = false;

            // Each case unboxes arg to the exact type of its field. A boxed long passed for an int
            // field, for example, raises InvalidCastException before the field changes.
            switch (cmd)
            {
                case SharcConstants.EMMaxInputChannel:
                    {
                        _maxInputChannels = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMMaxOutputChannel:
                    {
                        _maxOutputChannels = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMInterleavedBuffer:
                    {
                        _interleavedBuffer = (bool)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMBypassVersioncheck:
                    {
                        _bBypassVersion = (bool)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMBypass:
                    {
                        _bMasterBypass = (bool)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                // The three address commands below set the code address, the second code address
                // and the parameter table address, in that order.
                case SharcConstants.EMPTR5:
                    {
                        _codeAddress = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMptrBuf6:
                    {
                        _codeBAddress = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMRegAddr_CC5:
                    {
                        _tableAddress = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_VisaEnable:
                    {
                        _visaEnabled = (bool)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_DataMemSize:
                    {
                        _data32MemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_Data48MemSize:
                    {
                        _data48MemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_ProgMemSize:
                    {
                        _codeMemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_ParMemSize:
                    {
                        _paramMemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_Data32BMemSize:
                    {
                        _data32BMemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_Data32CMemSize:
                    {
                        _data32CMemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EM_ProgBMemSize:
                    {
                        _codeBMemSize = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                // Settings such as the readback address and the graph options are not settable
                // here; only the form handler sets them.
                case SharcConstants.EMInitInOutBut:
                    {
                        _nInout = (int)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
                case SharcConstants.EMAPISelect:
                    {
                        _sAPISelection = (string)arg;
                        UpdateControlForms();
                        retval = true;
                    }
                    break;
            }
            return retval;
        }



        /// <summary>
        /// Flips the back channel flag. Turning it off also zeroes the current and peak load,
        /// because DataReady ignores every reply while the channel is off and the old readings
        /// would never be replaced. The forms are not refreshed here.
        /// </summary>
        protected void BackChannelStatus_Update(object sender, EventArgs e)
        {
            if (_backChannelEnabled == false)
                _backChannelEnabled = true;
            else
            {
                _backChannelEnabled = false;
                _mipsValue = 0;
                _peakmipsValue = 0;
            }
        }

        public bool ReturnDownloadStatus()
        {
            bool ret = false;
            // The sender is this object and not a BaseAlgorithm, so the Read override below adds
            // no algorithm base address.
            Package SendtoDev = new Package(this, null, "programmerTable");//while reading
            SendtoDev.FriendlyName = "CoreReadBackInterface";
            // When this read returns no data, DataReady shows a message box under this name.
            SendtoDev.parameterName = "MemoryReadBack";
            SendtoDev.read = true;
            SendtoDev.capture = false;
            // Returns whatever the Read chain reports for the request.
            ret = Read(SendtoDev);
            return ret;
        }

        public override bool Read(Package pack)
        {
            // For a request from an algorithm, addressMap gives that algorithm's base address,
            // keyed by its Text. The relative address and the base are kept on the package, and
            // the address becomes absolute. For example, offset 0x10 with base 0x400 gives
            // algbaseaddressoffset 0x10, algbaseaddress 0x400 and address 0x410.
            if (addressMap.Count != 0 && pack.sender is BaseAlgorithm)
            {
                pack.algbaseaddressoffset = (int)pack.address;
                // The map values are unboxed as uint before the int conversion, so entries must be
                // stored as uint.
                pack.algbaseaddress = (int)(uint)addressMap[((BaseAlgorithm)pack.sender).Text];
                pack.address += (uint)addressMap[((BaseAlgorithm)pack.sender).Text];
            }
            return base.Read(pack);
        }


        public override bool Read(Package pack, bool forceAllowCommunication)
        {
            // Only requests without a data word are filled in; a request with data, such as a
            // memory value request, passes through unchanged.
            if (pack.data == null)
            {
                // Clearing requests are marked as reads without capture and are sent even when
                // communication would otherwise not be allowed.
                if (pack.FriendlyName == "ClearMemoryValueArray")
                {
                    pack.capture = false;
                    pack.read = true;
                    forceAllowCommunication = true;
                }
                else
                {
                    // Replaces any friendly name the caller set, so every other request without
                    // data is sent as a readback.
                    pack.FriendlyName = "CoreReadBackInterface";
                    // Two reserved addresses stand for named reads: all ones selects the load
                    // readback and all ones minus one selects the version.
                    if (pack.address == 0xFFFFFFFF)
                    {
                        pack.parameterName = "MIPSMetaDataMemoryLocation";
                        pack.capture = false;
                    }
                    else if (pack.address == 0xFFFFFFFE)
                    {
                        pack.parameterName = "VersionValueReadBack";
                        pack.capture = false;
                    }
                    else
                    {
                        // Any other address becomes a plain read with mode 3 and a fixed request
                        // word.
                        pack.mode = 0x03;
                        pack.data = 0x10000001;
                    }
                }
            }
            return base.Read(pack, forceAllowCommunication);
        }

        public override int ReadTargetStatus(string cmd)
        {
            // The initial -1 is always overwritten by _StatusVal, so -1 comes back only if
            // _StatusVal already holds it.
            int retval = -1;
            Package SendtoDev = new Package(this, null, "programmerTable");
            SendtoDev.FriendlyName = "ClearMemoryValueArray";
            SendtoDev.capture = false;
            SendtoDev.read = true;
            // The back channel is forced on for this call so that DataReady stores the reply
            // instead of dropping it. The caller's setting is put back at the end.
            bool backchannel = _backChannelEnabled;
            _backChannelEnabled = true;
            // An unknown command sends nothing but still waits and returns the last stored status.
            switch (cmd)
            {
                case "Status":
                    SendtoDev.parameterName = "Status";
                    Read(SendtoDev);
                    break;
                case "SetPPSettings":
                    SendtoDev.parameterName = "SetPPSettings";
                    Read(SendtoDev);
                    break;
            }

            // The reply is expected to arrive through DataReady during this fixed wait, and the
            // calling thread is blocked for all of it. Whatever _StatusVal holds when the wait
            // ends is returned.
            Thread.Sleep(5000);

            retval = _StatusVal;

            _backChannelEnabled = backchannel;
            return retval;
        }

        protected void MemoryRead_Requested(object sender, EventArgs e)
        {
            uint _blockSize = 0x0000000C; //Since the memory transfer needs to be a block of 12 i.e. 4 addr,+data. We need to keep in this format
            Package SendtoDev = new Package(this, null, "programmerTable");
            SendtoDev.FriendlyName = "CoreReadBackInterface";
            SendtoDev.parameterName = "MemoryValueRequest";
            SendtoDev.read = true;
            SendtoDev.capture = false;
            SendtoDev.mode = 0x03;
            // The data word is the fixed constant with the block size of 12 ORed in, and mode 3
            // matches the one used for plain address reads.
            SendtoDev.data = (_blockSize | 805306368);
            // The address comes from the form's ReadBackAddress. Because data is set, the Read
            // override leaves this request unchanged.
            SendtoDev.address = _memRdAddress;
            Read(SendtoDev);
        }

        /// <summary>
        /// Requests the firmware version at its reserved address, which the Read override names.
        /// DataReady stores the reply in _versionInfo.
        /// </summary>
        protected void VersionRead_Requested(object sender, EventArgs e)
        {
            Package SendtoDev = new Package(this, null, "programmerTable");
            SendtoDev.FriendlyName = "CoreReadBackInterface";
            SendtoDev.parameterName = "VersionValueReadBack";
            SendtoDev.read = true;
            SendtoDev.capture = false;
            SendtoDev.address = 0xFFFFFFFE;
            Read(SendtoDev);
        }

        /// <summary>
        /// Requests the current and peak load at its reserved address, which the Read override
        /// names. DataReady stores both values from the reply.
        /// </summary>
        protected void MIPSRead_Requested(object sender, EventArgs e)
        {
            Package SendtoDev = new Package(this, null, "programmerTable");
            SendtoDev.FriendlyName = "CoreReadBackInterface";
            SendtoDev.parameterName = "MIPSMetaDataMemoryLocation";
            SendtoDev.read = true;
            SendtoDev.capture = false;
            SendtoDev.address = 0xFFFFFFFF;
            Read(SendtoDev);
        }

        /// <summary>
        /// Receives every readback reply and routes it by pack.Name to a field. Nothing happens for
        /// a null pack or while the back channel is off. A reply with data stores values; a reply
        /// without data resets them. Only load, version and memory replies trigger a form refresh;
        /// status replies update _StatusVal silently.
        /// </summary>
        public void DataReady(PackageReturn pack)
        {
            bool boolUpdatestatus = false;

            if (pack == null)
                return;
            if (!_backChannelEnabled)
                return;
            if (pack.ReturnData != null)
            {
                switch (pack.Name)
                {
                    case "MIPSMetaDataMemoryLocation":
                        // The reply must be a double array. For example, [12.5, 20.0] sets the
                        // current load to 12.5 and the peak to 20.0. A single-element reply leaves
                        // both unchanged but still refreshes the forms.
                        if (pack.ReturnData.Length > 1)
                        {
                            double[] arrdata = pack.ReturnData as double[];
                            _mipsValue = arrdata[0];
                            _peakmipsValue = arrdata[1];
                        }
                        boolUpdatestatus = true;
                        break;
                    case "VersionValueReadBack":
                        if (pack.ReturnData.Length > 0)
                        {
                            // Version and status replies must be int arrays, and only the first
                            // element is used.
                            int[] arrdata = pack.ReturnData as int[];
                            _versionInfo = arrdata[0];
                        }
                        boolUpdatestatus = true;
                        break;
                    case "MemoryValueRequest":
                        // The raw bytes from ReturnBytes are used here, not ReturnData, and the
                        // previous list is replaced.
                        _memValue = new ArrayList(pack.ReturnBytes as byte[]);
                        boolUpdatestatus = true;
                        break;
                    case "Status":
                        {
                            int[] arrdata = pack.ReturnData as int[];
                            _StatusVal = arrdata[0];
                            break;
                        }
                    case "SetPPSettings":  // PP Settings
                        {
                            int[] arrdata = pack.ReturnData as int[];
                            _StatusVal = arrdata[0];
                        }
                        break;
                }
            }
            else
            {
                switch (pack.Name)
                {
                    case "MIPSMetaDataMemoryLocation":
                        _mipsValue = 0;
                        _peakmipsValue = 0;
                        boolUpdatestatus = true;
                        break;
                    case "VersionValueReadBack":
                        _versionInfo = 0;
                        boolUpdatestatus = true;
                        break;
                    case "MemoryReadBack":
                        {
                            // The download status read came back empty. A message is shown and the
                            // forms are not refreshed.
                            SigmaMessageBox.Show("Observed no data in response to the Memory block Read. Connection sleeping for 5seconds...");
                            boolUpdatestatus = false;
                            break;
                        }
                    case "MemoryValueRequest":
                        {
                            // An empty memory reply appends a single zero to the existing list
                            // rather than replacing it, so _memValue must already be a list here.
                            _memValue.Add(0x0);
                            boolUpdatestatus = false;
                        }
                        break;
                    // An empty status reply sets the status to 0, which is what ReadTargetStatus
                    // then returns.
                    case "Status":
                        _StatusVal = 0;
                        break;
                    case "SetPPSettings":  // PP Settings
                        _StatusVal = 0;
                        break;
                }
            }
            if (boolUpdatestatus)
            {
                UpdateControlForms();
            }
        }

        #endregion HelperMethods

        #region Core Methods

        /// <summary>
        /// Keeps _globalblksize mirroring ICBlockSize in both directions; even reading the property
        /// refreshes the mirror.
        /// </summary>
        public int GlobalBlockSize
        {
            get {
                _globalblksize = ICBlockSize;
                return ICBlockSize;
            }
            set
            {
                ICBlockSize = value;
                _globalblksize = value;
            }
        }

        public override bool DownLoad()
        {
            bool ret = default(bool);
            // Only this program download result is returned; the result of the parameter write
            // below is not included.
            ret = DownloadProgram();
            // _doc must implement IDesignDoc. The compiler output is sent and written to a file
            // only when a password is set.
            if ((_doc as IDesignDoc).password != null)
            {
                ((IDesignDoc)_doc).SendCompilerOutputText(compileroutput);
                DumpOutputMessagetoFile();
            }

            #region TempFix
            // User reported certain Gain settings write the data as some random Zero/ OnesValue( with Garbage Value on 
            // differnt location. The copy provides a working option for the time.
            byte[] arry = new byte[ParamBufferSize * 4];
            // Paramdata.values must hold at least ParamBufferSize * 4 bytes, four per parameter
            // word; longer arrays are cut to that length. For example, 256 words give a new
            // 1024-byte array holding the first 1024 bytes.
            Array.Copy(Paramdata.values, arry, ParamBufferSize * 4);
            Paramdata.values = arry;
            #endregion TempFix
            Paramdata.sender = this;
            Paramdata.FriendlyName = "ParameterDownload";
            base.Write(Paramdata);
            // After the parameters are written, the download status is read back only when the
            // back channel is on, and its result is not used.
            if (_backChannelEnabled)
                ReturnDownloadStatus();
            return ret;
        }
        #endregion Core Methods
    }
}
