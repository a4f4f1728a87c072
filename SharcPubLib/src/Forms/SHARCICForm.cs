/*
 * Implements a hardware settings form that shows channel counts, memory block sizes, hex
 * addresses, transfer modes, API and I/O mode choices and bypass flags through read-only
 * properties, and reports changes through io_value_changed and a few narrower events. The host
 * pushes state in with UpdateEntries, which reads a positional ArrayList, writes only the values
 * that differ, rebuilds the MIPS or version text and, when a read was requested, appends memory
 * read-back bytes. Button handlers set one-shot flags (bDisplayMIPS, bStringUpdate, bMemRead) and
 * raise an event. The host answers with a later UpdateEntries call, which shows the result once
 * and clears the flag. Key-press and text-changed handlers keep size boxes decimal and address
 * boxes filtered, so the parse-based getters have text they can parse. Subclasses set the caption,
 * the VISA option and the combo lists through protected setters, and should call
 * FollowUpdateEntries once to hook the graph's events.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SharcPubLib.Control;

namespace SharcPubLib.Forms {
	/// <summary>
	/// Summary description for SharcICForm.
	/// </summary>
	public class SharcICForm : System.Windows.Forms.Form {
		//	Member data
		/// <summary>
		/// Contain the graph control for monitoring MIPS performance.
		/// </summary>
		private GraphCtrl graphCtrlPerformance;
		/// <summary>
		/// The processor that this schematic was written for.
		/// This can be used to check that the correct schematic
		/// symbol was placed in Sigma Studio.
		/// </summary>
		private string _processor;
		/// <summary>
		/// Allow options for selecting the VISA memory interface.
		/// </summary>
		private bool _enablevisaselection;
		/// <summary>
		/// Available input output modes available for selection.
		/// </summary>
		private ArrayList _inoutmodes;
		/// <summary>
		/// The available APIs for selection.
		/// </summary>
		private ArrayList _apiversions;

		/// <summary>
		/// Index 0 to 3 of the selected extended precision block;
		/// ExtendedPrecisonBlock_SelectionChanged and UpdateEntries keep it matching the checked
		/// radio button.
		/// </summary>
		private int		extPreBlock;
		/// <summary>
		/// Text for the MIPS/version list, built in UpdateEntries; a "\n" separates its two rows.
		/// </summary>
		private string	sListBoxText;
		/// <summary>
		/// Row being built for the read-back list; it is reset whenever a read is requested.
		/// </summary>
		private string	sRdMemVal;
		/// <summary>
		/// Set by the Read MIPS and Read Version clicks and cleared once ListBoxUpdate has run, so
		/// each click refreshes the list once.
		/// </summary>
		private bool	bStringUpdate;
		/// <summary>
		/// Set by Read Memory, and cleared after one read-back row is added or when receiving the
		/// data fails.
		/// </summary>
		private bool	bMemRead;
		/// <summary>
		/// Latest on-load and peak MIPS values from UpdateEntries; a zero in either one hides the
		/// MIPS text.
		/// </summary>
		private double	nMIPS;
		private double	nPeakMIPS;
		/// <summary>
		/// Chooses what UpdateEntries shows: true for MIPS, false for the version.
		/// </summary>
		private bool	bDisplayMIPS;

		/// <summary>
		/// Designer container released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbPrecision;
		private System.Windows.Forms.GroupBox gbMemSize;
		private System.Windows.Forms.GroupBox gbChannelCount;
		private System.Windows.Forms.GroupBox gbIOChannels;
		private System.Windows.Forms.GroupBox gbAddress;
		private System.Windows.Forms.GroupBox gbMonitor;
		private System.Windows.Forms.GroupBox gbRead;
		private System.Windows.Forms.GroupBox gbDataReception;
		private System.Windows.Forms.GroupBox gbVISA;
		private System.Windows.Forms.GroupBox gbVersion;
		private System.Windows.Forms.GroupBox gbBypass;
		private System.Windows.Forms.RadioButton rbBlock3;
		private System.Windows.Forms.RadioButton rbBlock2;
		private System.Windows.Forms.RadioButton rbBlock1;
		private System.Windows.Forms.RadioButton rbBlock0;
		private System.Windows.Forms.RadioButton rbChBlock;
		private System.Windows.Forms.RadioButton rbChInter;
		private System.Windows.Forms.RadioButton rbVISADbl;
		private System.Windows.Forms.RadioButton rbVISAEbl;
		private System.Windows.Forms.RadioButton rbBlock;
		private System.Windows.Forms.RadioButton rbWord;
		/// <summary>
		/// Both channel boxes are ReadOnly, so their values change only through the spin buttons or
		/// from UpdateEntries.
		/// </summary>
		private System.Windows.Forms.NumericUpDown nudOPCh;
		private System.Windows.Forms.NumericUpDown nudIPCh;
		private System.Windows.Forms.Button btnVersion;
		private System.Windows.Forms.Button btnMIPS;
		private System.Windows.Forms.Button btnAddress;
		private System.Windows.Forms.Button btnMemory;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.CheckBox cbReadBack;
		private System.Windows.Forms.CheckBox cbVersion;
		private System.Windows.Forms.CheckBox cbBypass;
		/// <summary>
		/// Shows one or two rows, replaced on each refresh; Ctrl+C or Ctrl+X copies the selected
		/// row.
		/// </summary>
		private System.Windows.Forms.ListBox lbMIPSVesrion;
		/// <summary>
		/// Collects one row per memory read until Clear Output is pressed.
		/// </summary>
		private System.Windows.Forms.ListBox lbReadBack;
		private System.Windows.Forms.TextBox tbMemoryAddr;
		private System.Windows.Forms.TextBox tbState48Size;
		private System.Windows.Forms.TextBox tbCodeSize;
		private System.Windows.Forms.TextBox tbParamSize;
		private System.Windows.Forms.TextBox tbState32Size;
		/// <summary>
		/// Hidden in InitializeComponent, yet still filtered, compared in UpdateEntries and parsed
		/// by GlobalStateMemoryAddress.
		/// </summary>
		private System.Windows.Forms.TextBox tbStateAddr;
		private System.Windows.Forms.TextBox tbCodeAddr;
		private System.Windows.Forms.TextBox tbParamAddr;
		private System.Windows.Forms.TextBox tbCodeBAddr;
		private System.Windows.Forms.TextBox tbCodeBSize;
		private System.Windows.Forms.TextBox tbState32CSize;
		private System.Windows.Forms.TextBox tbState32BSize;
		private System.Windows.Forms.Label lblMIPS;
		private System.Windows.Forms.Label lblMemAddr;
		private System.Windows.Forms.Label lblCodeSize;
		private System.Windows.Forms.Label lblParamSize;
		private System.Windows.Forms.Label lblState32Size;
		private System.Windows.Forms.Label lblOutCount;
		private System.Windows.Forms.Label lblInCount;
		private System.Windows.Forms.Label lblState48Size;
		private System.Windows.Forms.Label lblParamAddr;
		private System.Windows.Forms.Label lblCodeAddr;
		private System.Windows.Forms.Label lblNotesAddr;
		private System.Windows.Forms.Label lblCodeBAddr;
		private System.Windows.Forms.Label lblCodeBSize;
		private System.Windows.Forms.Label lblState32CSize;
		private System.Windows.Forms.Label lblState32BSize;
		private System.Windows.Forms.Label lblSigmaStudio;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.ComboBox cbInOutMode;
		private System.Windows.Forms.ComboBox cbAPIVersion;
		private System.Windows.Forms.GroupBox gbAPIVer;
		private System.Windows.Forms.GroupBox gbInOutMode;

		//	Events
		public event System.EventHandler	io_value_changed;
		/// <summary>
		/// Raised after io_value_changed when the bypass box changes, and only when
		/// io_value_changed has subscribers.
		/// </summary>
		public event System.EventHandler	bypass_flag_changed;
		/// <summary>
		/// Raised by the Update Address button, with the button as sender.
		/// </summary>
		public event System.EventHandler	fetch_address;
		/// <summary>
		/// Raised by the graph's timer and by the Read MIPS button; the sender is this form for the
		/// timer and the button for the click.
		/// </summary>
		public event System.EventHandler	TimerTickUpdate;
		/// <summary>
		/// Raised by Read Version after the list is cleared; the version text appears when the host
		/// next calls a full UpdateEntries.
		/// </summary>
		public event System.EventHandler	VersionUpdate;
		/// <summary>
		/// Raised by Read Memory after bMemRead is set; the value is shown only if a later full
		/// UpdateEntries call carries the bytes in element 21.
		/// </summary>
		public event System.EventHandler	MemReadBack;
		/// <summary>
		/// Raised only when the user commits a new mode in the combo box, after io_value_changed.
		/// </summary>
		public event System.EventHandler	IOChanged;

		//	Parameters
		public bool		SchematicBypass {
			get {
				//	Return true if the user set the bypass flag.
				return this.cbBypass.Checked;
			}
		}

		public int		MaximumIPChannels {
			get {
				return (int)this.nudIPCh.Value;
			}
		}

		public int		MaximumOPChannels {
			get {
				return (int)this.nudOPCh.Value;
			}
		}

		public bool 	InterleavedBuffers {
			get {
				return this.rbChInter.Checked;
			}
		}

		public int		ExtendedPrecisionMemoryBlock {
			get {
				return this.extPreBlock;
			}
		}

		/// <summary>
		/// Size getters parse the decimal text of their boxes. The size handlers keep that text as
		/// digits, and MaxLength limits typed input to seven characters, so the value fits in an
		/// int.
		/// </summary>
		public int		State32MemorySize {
			get {
				return int.Parse(this.tbState32Size.Text);
			}
		}

		public int		State32BMemorySize {
			get {
				return int.Parse(this.tbState32BSize.Text);
			}
		}

		public int		State32CMemorySize {
			get {
				return int.Parse(this.tbState32CSize.Text);
			}
		}

		public int		ExtendedPrecisionStateMemorySize {
			get {
				return int.Parse(this.tbState48Size.Text);
			}
		}

		public int		ParameterMemorySize {
			get {
				return int.Parse(this.tbParamSize.Text);
			}
		}

		public int		InstructionMemorySize {
			get {
				return int.Parse(this.tbCodeSize.Text);
			}
		}

		public int		InstructionBMemorySize {
			get {
				return int.Parse(this.tbCodeBSize.Text);
			}
		}

		public bool		VISAEnabled {
			get {
				return this.rbVISAEbl.Checked;
			}
		}

		public bool 	ReadBackEnabled {
			get {
				return this.cbReadBack.Checked;
			}
		}

		public int		GraphMaxMIPS {
			get {
				return this.graphCtrlPerformance.MaxMIPSDisplay;
			}
		}

		public bool		GraphEnabled {
			get {
				return this.graphCtrlPerformance.GraphON;
			}
		}

		public bool 	BypassVersionCheck {
			get {
				return this.cbVersion.Checked;
			}
		}

		public bool		TargetSPIWordReceive {
			get {
				return this.rbWord.Checked;
			}
		}

		/// <summary>
		/// Parsed with NumberStyles.HexNumber, which accepts no "0x" prefix; seven hex digits fit
		/// easily in a uint.
		/// </summary>
		public uint		ReadBackAddress {
			get {
				return uint.Parse(this.tbMemoryAddr.Text,System.Globalization.NumberStyles.HexNumber);
			}
		}

		/// <summary>
		/// Address getters parse their box as hex; with at most seven typed digits the largest
		/// value, 0xFFFFFFF, still fits a positive int.
		/// </summary>
		public int		ParameterMemoryAddress {
			get {
				return int.Parse(this.tbParamAddr.Text,System.Globalization.NumberStyles.HexNumber);
			}
		}

		public int		InstructionMemoryAddress {
			get {
				return int.Parse(this.tbCodeAddr.Text,System.Globalization.NumberStyles.HexNumber);
			}
		}

		public int		InstructionBMemoryAddress {
			get {
				return int.Parse(this.tbCodeBAddr.Text,System.Globalization.NumberStyles.HexNumber);
			}
		}

		public int		GlobalStateMemoryAddress {
			get {
				return int.Parse(this.tbStateAddr.Text,System.Globalization.NumberStyles.HexNumber);
			}
		}

		/// <summary>
		/// Returns -1 when no mode is selected.
		/// </summary>
		public int		InputOutputSelection {
			get {
				return this.cbInOutMode.SelectedIndex;
			}
		}

		public string	APISelect {
			get {
				if ( this.cbAPIVersion.SelectedItem == null )
					return "";

				//	Send back the selected API version.
				return this.cbAPIVersion.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// Setting the processor name rewrites both the window title and the caption label at once.
		/// </summary>
		protected string Processor {
			set {
				this._processor = value;
				this.UpdateCaptions();
			}
		}

		/// <summary>
		/// Enables or disables the whole VISA group; the two radio buttons keep their checked
		/// state.
		/// </summary>
		protected bool EnableVISASelection {
			set {
				this._enablevisaselection = value;
				this.EnableDisableVISASelection();
			}
		}

		/// <summary>
		/// Items are appended, not replaced, so a second assignment lists the earlier modes twice,
		/// while the saved list is swapped for the new one.
		/// </summary>
		protected ArrayList AddInOutItems {
			set {
				//	Save the items for later disposing.
				this._inoutmodes = value;

				//	Populate the list box with the current modes.
				for ( int i = 0; i < this._inoutmodes.Count; i++ )
					this.cbInOutMode.Items.Add(this._inoutmodes[i]);				
			}
		}

		/// <summary>
		/// Same append behaviour as AddInOutItems, for the API combo box.
		/// </summary>
		protected ArrayList APIVersionItems {
			set {
				//	Save the items for later disposing.
				this._apiversions = value;

				//	Populate the list box with the current modes.
				for ( int i = 0; i < this._apiversions.Count; i++ )
					this.cbAPIVersion.Items.Add(this._apiversions[i]);				
			}
		}

		//	Override code
		protected void FollowUpdateEntries() {
			//	Making sure the controls are disable/enable if needed.
			if ( this.cbReadBack.Checked ) {
				this.btnMIPS.Enabled		= true;
				this.btnVersion.Enabled		= true;
				this.btnMemory.Enabled		= true;
			} else {
				this.btnMIPS.Enabled		= false;
				this.btnVersion.Enabled		= false;
				this.btnMemory.Enabled		= false;
			}

			// Hooks the graph's settings and timer events to this form. Each call adds another
			// pair of handlers, so calling this more than once makes every graph event raise
			// io_value_changed or TimerTickUpdate that many times.
			this.graphCtrlPerformance.SettingsModified += new EventHandler(GraphSettings_Modified);
			this.graphCtrlPerformance.TimerTickUpdate += new EventHandler(GraphTimer_TickUpdate);
		}

		/// <summary>
		/// Applies host state from a positional list, whose layout is in the comments below. With
		/// updateAll set, elements 0 to 31 are read in a fixed order; with it cleared, only the
		/// element chosen by index is applied. Many assignments trigger the controls' own change
		/// handlers, so one full update can raise io_value_changed several times, and a host that
		/// calls UpdateEntries from that event is re-entered.
		/// </summary>
		public void UpdateEntries(ArrayList ControlArr,bool updateAll,int index) {
			//	ControlArr should contain the values used to personalize the member 
			//	data GUI.
			//	
			//	ControlArr[0]	=	Maximum number of IP Channels.
			//	ControlArr[1]	=	Maximum number of OP Channels.
			//	ControlArr[2]	=	Is the schematic in chaining mode.
			//	ControlArr[3]	=	Does the User want to use the Interleave IO Channel Format.
			//	ControlArr[4]	=	Does the User want to use the Extend Precision Block Data.
			//	ControlArr[5]	=	32bit State Block Size.
			//	ControlArr[6]	=	48bit State Block Size.
			//	ControlArr[7]	=	Parameter Block Size.
			//	ControlArr[8]	=	Code Block Size.
			//	ControlArr[9]	=	Is the schematic in VISA enable mode.
			//	ControlArr[10]	=	Current onLoad MIPS performance.
			//	ControlArr[11]	=	Peak MIPS performance.
			//	ControlArr[12]	=	Get the version of the card.
			//	ControlArr[13]	=	Read back code enabled.
			//	ControlArr[14]	=	Message text for the display ListBox.
			//	ControlArr[15]	=	Get the Maximum MIPS display.
			//	ControlArr[16]	=	Is the graph display enabled.
			//	ControlArr[17]	=	Minimum limits on the IP channels.
			//	ControlArr[18]	=	Code memory address - 7 digit (Data memory start address)
			//	ControlArr[19]	=	Parameter memory address - 7 digits (Data memory end address)
			//	ControlArr[20]	=	Global Stack memory address - 7 digits (System memory start address)
			//	ControlArr[21]	=	Held data of the memory read.
			//	ControlArr[22]	=	SPI Word/Block selection.
			//	ControlArr[23]	=	Program memory block B start address.
			//	ControlArr[24]	=	32bit-B State Memory Block Size.
			//	ControlArr[25]	=	32bit-C State Memory Block Size.
			//	ControlArr[26]	=	Program memory block B Size.
			//	ControlArr[27]	=	Bypass version check.
			//	ControlArr[28]	=	Bypass flag.
			//	ControlArr[29]	=	Input Output Selection.
			//	ControlArr[30]	=	Target API version.
			//	ControlArr[31]	=	Schematic Update Frozen.
			if ( updateAll == true ) {
				//	Adjust the values of the internals.
				this.nudIPCh.Value			= (int)ControlArr[0];
				// ControlArr[0] must already lie within the box's current Minimum and Maximum (2
				// to 32 from the designer), or the Value setter above throws. Raising Minimum
				// afterwards pushes a smaller Value up to it: Value 3 with element 17 equal to 4
				// ends at 4. Each Value change raises io_value_changed through
				// MaxChannel_ValueChanged.
				this.nudIPCh.Minimum		= Math.Max((int)ControlArr[17],2);
				this.nudOPCh.Value			= (int)ControlArr[1];
				this.nudOPCh.Minimum		= Math.Max((int)ControlArr[2],2);
				this.rbChInter.Checked		= (bool)ControlArr[3];
				// Stored as given; the switch below checks the matching radio button, and a value
				// outside 0 to 3 leaves the buttons as they are while extPreBlock still holds it.
				this.extPreBlock			= (int)ControlArr[4];

				// Changing Checked runs DataReception_OptionChanged, which sets rbBlock to the
				// opposite value and raises io_value_changed.
				this.rbWord.Checked			= (bool)ControlArr[22];

				switch (extPreBlock) {
					case 0:
						this.rbBlock0.Checked = true;
						break;
					case 1:
						this.rbBlock1.Checked = true;
						break;
					case 2:
						this.rbBlock2.Checked = true;
						break;
					case 3:
						this.rbBlock3.Checked = true;
						break;
				}

				// Each size box is rewritten only when its parsed value differs, so an unchanged
				// box keeps its text and caret. A rewrite goes through MemorySize_ValueChanged and
				// raises io_value_changed. int.Parse relies on the box holding digits.
				if ( int.Parse(this.tbState32Size.Text.ToString()) != (int)ControlArr[5] ) 
					this.tbState32Size.Text		= ((int)ControlArr[5]).ToString();

				if ( int.Parse(this.tbState48Size.Text.ToString()) != (int)ControlArr[6] ) 
					this.tbState48Size.Text		= ((int)ControlArr[6]).ToString();

				if ( int.Parse(this.tbParamSize.Text.ToString()) != (int)ControlArr[7] ) 
					this.tbParamSize.Text		= ((int)ControlArr[7]).ToString();

				if ( int.Parse(this.tbCodeSize.Text.ToString()) != (int)ControlArr[8] ) 
					this.tbCodeSize.Text		= ((int)ControlArr[8]).ToString();
				
				if ( int.Parse(this.tbState32BSize.Text.ToString()) != (int)ControlArr[24] ) 
					this.tbState32BSize.Text		= ((int)ControlArr[24]).ToString();
				
				if ( int.Parse(this.tbState32CSize.Text.ToString()) != (int)ControlArr[25] ) 
					this.tbState32CSize.Text		= ((int)ControlArr[25]).ToString();
				
				if ( int.Parse(this.tbCodeBSize.Text.ToString()) != (int)ControlArr[26] ) 
					this.tbCodeBSize.Text		= ((int)ControlArr[26]).ToString();

				this.rbVISAEbl.Checked		= (bool)ControlArr[9];
				this.graphCtrlPerformance.SampleValue		= System.Convert.ToDouble(ControlArr[10]);
				this.nMIPS					= System.Convert.ToDouble(ControlArr[10]);
				this.nPeakMIPS				= System.Convert.ToDouble(ControlArr[11]);
				int nVersion				= (int)ControlArr[12];
				// Changing the read-back box runs BackChannelEnabled_Changed, which toggles the
				// read buttons and back channel and raises BackChannelStatus and io_value_changed.
				// The next line repeats the graph setting so it holds even when Checked did not
				// change.
				this.cbReadBack.Checked		= (bool)ControlArr[13];
				this.graphCtrlPerformance.BackChannelEnabled		= this.cbReadBack.Checked;
				this.sListBoxText			= (string)ControlArr[14];

				if ( bDisplayMIPS == true ) {
					//	Display the MIPS values on the screen.
					if ( this.nMIPS != 0 && this.nPeakMIPS != 0 ) {
						// Both values must be non-zero to show. Each is right-aligned in 11
						// characters with one to seven decimals, so 12.5 becomes "       12.5" and
						// 3 becomes "        3.0". The "\n" splits the text into two list rows in
						// ListBoxUpdate.
						this.sListBoxText = "On Load MIPS - " + string.Format("{0,11:0.0######}",nMIPS) + " MIPS\n" + "Peak MIPS     - " + string.Format("{0,11:0.0######}",nPeakMIPS);
					} else {
						this.sListBoxText = String.Empty;
					}
				} else {
					//	Display the version number on screen.
					if ( nVersion > 0 ) {
						//	Get the build component from the version.
						byte nBuild = (byte)((nVersion >> 16) & 0x0F);

						//	Build the String
						this.sListBoxText = "Version       - " + Convert.ToString(nVersion >> 28) + "." + Convert.ToString((nVersion >> 24) & 0x0F) + "." + Convert.ToString((nVersion >> 20) & 0x0F) + "." + nBuild.ToString("000");
					} else {
						this.sListBoxText = String.Empty;
					}
				}

				// Graph range and on/off come from elements 15 and 16.
				this.graphCtrlPerformance.MaxMIPSDisplay	= (int)ControlArr[15];
				this.graphCtrlPerformance.GraphON	= (bool)ControlArr[16];
				// Address boxes are compared as hex and rewritten in upper-case hex without a
				// prefix. Values below 0xF get a leading zero, so 10 becomes "0A", while 15
				// becomes "F" and 255 becomes "FF". A rewrite runs MemoryAddress_ValueChanged and
				// raises io_value_changed.
				if ( int.Parse(this.tbParamAddr.Text.ToString(),System.Globalization.NumberStyles.HexNumber) != (int)ControlArr[19] ) {
					//	Handle the efficiency of Hex strings.
					if ( (int)ControlArr[19] < 0xF ) 
						this.tbParamAddr.Text		= string.Format("0{0:X}",(int)ControlArr[19]);
					else
						this.tbParamAddr.Text		= string.Format("{0:X}",(int)ControlArr[19]);
				}

				if ( int.Parse(this.tbCodeAddr.Text.ToString(),System.Globalization.NumberStyles.HexNumber) != (int)ControlArr[18] ) {
					//	Handle the efficiency of Hex strings.
					if ( (int)ControlArr[18] < 0xF ) 
						this.tbCodeAddr.Text		= string.Format("0{0:X}",(int)ControlArr[18]);
					else
						this.tbCodeAddr.Text		= string.Format("{0:X}",(int)ControlArr[18]);
				}

				// The hidden state address box is kept in step here too, because
				// GlobalStateMemoryAddress reads it.
				if ( int.Parse(this.tbStateAddr.Text.ToString(),System.Globalization.NumberStyles.HexNumber) != (int)ControlArr[20] ) {
					//	Handle the efficiency of Hex strings.
					if ( (int)ControlArr[20] < 0xF ) 
						this.tbStateAddr.Text		= string.Format("0{0:X}",(int)ControlArr[20]);
					else
						this.tbStateAddr.Text		= string.Format("{0:X}",(int)ControlArr[20]);
				}

				if ( int.Parse(this.tbCodeBAddr.Text.ToString(),System.Globalization.NumberStyles.HexNumber) != (int)ControlArr[23] ) {
					//	Handle the efficiency of Hex strings.
					if ( (int)ControlArr[23] < 0xF ) 
						this.tbCodeBAddr.Text		= string.Format("0{0:X}",(int)ControlArr[23]);
					else
						this.tbCodeBAddr.Text		= string.Format("{0:X}",(int)ControlArr[23]);
				}

				// The list is refreshed only after a Read MIPS or Read Version click set
				// bStringUpdate. Invoke runs ListBoxUpdate on the thread that owns the list box,
				// and that method clears the flag, so one click shows one result. If Invoke
				// throws, for example before the window handle exists, the request is dropped
				// rather than retried.
				try {
					if ( bStringUpdate == true ) {
						this.lbMIPSVesrion.Invoke(new ListBoxUpdateCallBack(this.ListBoxUpdate),new object[] {this.sListBoxText});
					}
				}
				catch {
					bStringUpdate = false;
				}

				// Read-back bytes are taken only after a Read Memory click set bMemRead. Element
				// 21 must be an ArrayList of bytes with at least four items; a null, another
				// element type or a failure inside ReadBackUpdate lands in the catch, which drops
				// the request.
				try {
					if ( bMemRead == true ) {
						ArrayList dataTemp = ControlArr[21] as ArrayList;
                        byte[] temp = new byte[dataTemp.Count];
                        temp = (byte[])dataTemp.ToArray(typeof(byte));

						//	Send the array to the read back list using the callback.
						this.tbMemoryAddr.Invoke(new ReadBackUpdateCallBack(this.ReadBackUpdate),new object[] {temp});
					}
				}
				catch {
					bMemRead = false;
				}

				//	Handle the case for the bypass version check.
				try {
					// Elements 27 and 28 are read inside try blocks, so a list that is too short
					// or holds another type leaves the box unchecked rather than failing the
					// update. A change of state runs the box's handler, which for the bypass box
					// also raises bypass_flag_changed.
					this.cbVersion.Checked		= (bool)ControlArr[27];
				}
				catch {
					this.cbVersion.Checked		= false;
				}

				//	Handle the case for the Bypass selection.
				try {
					this.cbBypass.Checked		= (bool)ControlArr[28];
				}
				catch {
					this.cbBypass.Checked		= false;
				}
				
				//	Handle the case for the Input/Output mode selection.
				try {
					// Invoke marshals the selection to the combo box's thread, and if that fails
					// the index is set directly. Element 29 must be -1 or a valid index, or the
					// fallback throws out of UpdateEntries. Selection from code does not raise
					// SelectionChangeCommitted, so IOChanged is not fired from here.
					this.cbInOutMode.Invoke(new InOutSelectionUpdateCallBack(this.InOutSelectionUpdate),new object[] {(int)ControlArr[29]});
				}
				catch {
					//	Try updating without invoking
					this.cbInOutMode.SelectedIndex	= (int)ControlArr[29];
				}

				//	Handle the case for the API selection.
				try {
					// The API version is matched by item. Unlike the mode combo, a change here
					// raises SelectedIndexChanged and therefore io_value_changed.
					this.cbAPIVersion.Invoke(new APISelectionUpdateCallBack(this.APISelectionUpdate),new object[] {((string)ControlArr[30])});
				}
				catch {
					//	Try updating without invoking
					this.cbAPIVersion.SelectedItem	= (string)ControlArr[30];
				}

				//	Handle the control frozen states.
				if ( (bool)ControlArr[31] == true ) {
					// Element 31 is read last, so every value above has already been written when
					// the controls are locked or unlocked.
					this.FrozenSchematic(true);
				} else {
					this.FrozenSchematic(false);
				}
			} else {
				//	Update only the item that are flag that needed update.
				switch ( index ) {
					// With updateAll cleared only the channel counts can be refreshed; any index
					// other than 0 or 1 changes nothing.
					case 0:
						//	Update maximum allowed IP channels.
						this.nudIPCh.Value			= (int)ControlArr[0];
						break;
					case 1:
						//	Update maximum allowed OP channels.
						this.nudOPCh.Value			= (int)ControlArr[1];
						break;
				}
			}
		}

		/// <summary>
		/// Locks or unlocks the editable settings in one pass. Every full UpdateEntries ends by
		/// calling this, so the host's element 31 sets the state on each update.
		/// </summary>
		public void FrozenSchematic(bool IsFrozen) {
			//	Disable all control when the schematic is in the frozen mode.
			if ( IsFrozen == true ) {
				//	Diable all the needed control elements.
				this.nudIPCh.Enabled	= false;
				this.nudOPCh.Enabled	= false;
				this.rbChInter.Enabled	= false;
				this.rbWord.Enabled		= false;
				this.rbBlock0.Enabled	= false;
				this.rbBlock1.Enabled	= false;
				this.rbBlock2.Enabled	= false;
				this.rbBlock3.Enabled	= false;
				this.tbCodeAddr.Enabled	= false;
				this.tbCodeBAddr.Enabled= false;
				this.tbCodeBSize.Enabled= false;
				this.tbCodeSize.Enabled	= false;
				this.tbMemoryAddr.Enabled	= false;
				this.tbParamAddr.Enabled	= false;
				this.tbParamSize.Enabled	= false;
				this.tbState32BSize.Enabled	= false;
				this.tbState32CSize.Enabled	= false;
				this.tbState32Size.Enabled	= false;
				this.tbState48Size.Enabled	= false;
				this.tbStateAddr.Enabled	= false;
				this.rbBlock.Enabled	= false;
				this.rbChBlock.Enabled	= false;
				this.rbVISADbl.Enabled	= false;
				this.rbVISAEbl.Enabled	= false;
				this.cbAPIVersion.Enabled	= false;
			} else {
				//	Enable all the needed control elements.
				this.nudIPCh.Enabled	= true;
				this.nudOPCh.Enabled	= true;
				this.rbChInter.Enabled	= true;
				this.rbWord.Enabled		= true;
				this.rbBlock0.Enabled	= true;
				this.rbBlock1.Enabled	= true;
				this.rbBlock2.Enabled	= true;
				this.rbBlock3.Enabled	= true;
				this.tbCodeAddr.Enabled	= true;
				this.tbCodeBAddr.Enabled= true;
				this.tbCodeBSize.Enabled= true;
				this.tbCodeSize.Enabled	= true;
				this.tbMemoryAddr.Enabled	= true;
				this.tbParamAddr.Enabled	= true;
				this.tbParamSize.Enabled	= true;
				this.tbState32BSize.Enabled	= true;
				this.tbState32CSize.Enabled	= true;
				this.tbState32Size.Enabled	= true;
				this.tbState48Size.Enabled	= true;
				this.tbStateAddr.Enabled	= true;
				this.rbBlock.Enabled	= true;
				this.rbChBlock.Enabled	= true;
				this.rbVISADbl.Enabled	= true;
				this.rbVISAEbl.Enabled	= true;
				this.cbAPIVersion.Enabled	= true;
				this.cbBypass.Enabled		= true;
				this.cbInOutMode.Enabled	= true;
				this.cbReadBack.Enabled		= true;
				this.cbVersion.Enabled		= true;
				this.graphCtrlPerformance.Enabled	= true;
			}
		}

		/// <summary>
		/// Builds both captions from _processor; an empty name leaves only the fixed wording.
		/// </summary>
		private void UpdateCaptions() {
			//	Set the title caption to the processor specified by the implemented schematic..
			this.Text		= this._processor + " - Sigma Studio Hardware Settings";
			this.lblCaption.Text	= "Hardware settings for " + this._processor;
		}

		/// <summary>
		/// Disabling the group box also disables the two radio buttons inside it.
		/// </summary>
		private void EnableDisableVISASelection() {
			this.gbVISA.Enabled = this._enablevisaselection;
		}

		/// <summary>
		/// Runs on the list's KeyDown for Ctrl+C and Ctrl+X. It copies the selected row to the
		/// clipboard after cutting a fixed number of leading characters, chosen by the row's label.
		/// With no selection nothing is copied.
		/// </summary>
		private void ProcessCutCopy() {
			//	Keyboard activation to the Listbox for copy selection to clipboard.
			if ( !(this.lbMIPSVesrion.SelectedItem == null) ) {
				//	Get the selected item.
				string sCopy		= this.lbMIPSVesrion.SelectedItem.ToString();
				
				//	Remove the comment and white spaces.
				if ( sCopy.StartsWith("On Load MIPS - ") == true )
					sCopy			= sCopy.Substring(15,sCopy.Length - 15).Trim();
				else if ( sCopy.StartsWith("Peak MIPS     - ") == true )
					sCopy			= sCopy.Substring(16,sCopy.Length - 16).Trim();
				else if ( sCopy.StartsWith("Version       - ") == true )
					sCopy			= sCopy.Substring(16,sCopy.Length - 16).Trim();
			
				//	Copy the String out to the clipboard.
				Clipboard.SetText(sCopy.ToString());
			}
		}

		//	Callback implementation
		public delegate void ListBoxUpdateCallBack(string sInText);
        /// <summary>
        /// Signatures used with Control.Invoke in UpdateEntries, so the list, read-back and combo
        /// updates run on the controls' own thread.
        /// </summary>
        public delegate void ReadBackUpdateCallBack(byte[] nTempByte);
		public delegate void InOutSelectionUpdateCallBack(int nSelectIndex);
		public delegate void APISelectionUpdateCallBack(string nAPIVersion);
		
		//	GUI Events Definitions
		private void ListBoxUpdate(string sInText) {
			//	Split the string by looking for return characters.
			string[] sArry		= sInText.Split("\n".ToCharArray());
			
			//	Should only have 2 at the most
			this.lbMIPSVesrion.Items.Clear();
			// Split yields at least one element, so empty text still adds one empty row; a third
			// row and any after it are dropped.
			this.lbMIPSVesrion.Items.Add(sArry[0]);
			if ( sArry.Length > 1 )
				this.lbMIPSVesrion.Items.Add(sArry[1]);

			//	Disallow the string to update.
			this.bStringUpdate	= false;
		}

		private void InOutSelectionUpdate(int nSelectIndex) {
			//	Update Items
			this.cbInOutMode.SelectedIndex	= nSelectIndex;
		}

		private void APISelectionUpdate(string sAPI) {
			//	Update Items
            try 
            {
                this.cbAPIVersion.SelectedItem = sAPI;              
            }
            catch 
            {                
                // Falls back to the last API item if the selection cannot be set; with an empty
                // list this sets -1, which selects nothing.
                this.cbAPIVersion.SelectedIndex = this.cbAPIVersion.Items.Count - 1;
            }
		}

        /// <summary>
        /// Receives the bytes through Invoke from UpdateEntries, and does nothing unless bMemRead
        /// is set, so a stray call adds no row.
        /// </summary>
        private void ReadBackUpdate(byte[] nTempByte) {
			//	Update the text boxexs
			if ( this.bMemRead == true ) {
				this.sRdMemVal		= "0x";
				// Reads only the first four bytes; fewer than four throws, and UpdateEntries
				// catches that as a failed read.
				for ( int i = 0; i < 4; i++ ) {
                    if (nTempByte[i] <= 15)
                        this.sRdMemVal += "0";

					this.sRdMemVal		+= nTempByte[i].ToString("X");
				}
				// The finished row is "0x", the current address box text, five spaces and the
				// value built above.
				this.sRdMemVal	= "0x" + this.tbMemoryAddr.Text + "     " + this.sRdMemVal;

				//	Update the items list.
				this.lbReadBack.Items.Add(this.sRdMemVal);
				// Clearing the flag makes each Read Memory click add at most one row.
				this.bMemRead	= false;
			}
		}

		//	EventHandler Implementation
		//	Event Handler Definition
		/// <summary>
		/// Indicate that the variable where changed.
		/// </summary>
		/// <param name="sender">Object type activating event.</param>
		/// <param name="e">Argument list by sender.</param>
		private void MaxChannel_ValueChanged(object sender, System.EventArgs e) {
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				// Every setting handler funnels into io_value_changed with the form as sender, so
				// a subscriber cannot tell which setting moved and must read the properties again.
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// Only rbChInter is wired, and clicking Block unchecks it, which lands here too. When
		/// rbChInter is unchecked from code nothing checks Block, so it is set here to keep the
		/// pair consistent.
		/// </summary>
		private void IOChannelMode_SelectionChanged(object sender, System.EventArgs e) {
			//	Update the state of the channel format.
			this.rbChBlock.Checked	= !this.rbChInter.Checked;

			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// CheckedChanged fires both for the button losing its check and for the one gaining it.
		/// The guard on the sender's Checked means one switch, say from Block 0 to Block 2, raises
		/// io_value_changed once, with extPreBlock set to 2.
		/// </summary>
		private void ExtendedPrecisonBlock_SelectionChanged(object sender, System.EventArgs e) {
			//	Update the state of the extended precision memory block.
			if ( (sender as RadioButton).Checked == true ) {
				//	Update the byte amount state.
				if ( this.rbBlock0.Checked == true )
					this.extPreBlock	= 0;
				if ( this.rbBlock1.Checked == true )
					this.extPreBlock	= 1;
				if ( this.rbBlock2.Checked == true )
					this.extPreBlock	= 2;
				if ( this.rbBlock3.Checked == true )
					this.extPreBlock	= 3;

				//	Just fire the event that some value was changed.
				if ( this.io_value_changed != null ) {
					this.io_value_changed(this,e);
				}
			}
		}

		/// <summary>
		/// Same pairing as the channel format: only the Enabled button is wired, and Disabled is
		/// set to its opposite.
		/// </summary>
		private void VISAMode_Changed(object sender, System.EventArgs e) {
			//	Update the state of the channel format.
			this.rbVISADbl.Checked	= !this.rbVISAEbl.Checked;
			
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// Indicate that the variable where changed.
		/// </summary>
		/// <param name="sender">Object type activating event.</param>
		/// <param name="e">Argument list by sender.</param>
		private void MemorySize_ValueChanged(object sender, System.EventArgs e) {
			//	Make sure the x is allow.
			if ( (sender as TextBox).Text.Length == 0 )  {
				(sender as TextBox).Text	= "0";
				(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			}

			//	Make sure the data is in the correct format.
			string sTemp	= String.Empty;
			// An empty box first becomes "0" so the parse-based getters have a number. Then each
			// character that matches \d is kept and the rest are dropped, so pasted "12a4" becomes
			// "124". Rewriting Text moves the caret to the end, and io_value_changed is raised on
			// every edit.
			foreach ( char ch in (sender as TextBox).Text )
				if ( System.Text.RegularExpressions.Regex.IsMatch(ch.ToString(),@"\d+") == true )
					sTemp = sTemp + ch;

			(sender as TextBox).Text	= sTemp;
			(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// Blocks every key except digits, Backspace (8), and Ctrl+C, Ctrl+X and Ctrl+V (3, 24,
		/// 22). Enter (13) is blocked too, but it moves focus to the next control by sending Tab.
		/// </summary>
		private void MemSize_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			//	Only digits are allowed
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 3 && e.KeyChar != 24 && e.KeyChar != 22 ) //Value is not a digit, Back, Ctrl + C, X, V
				e.Handled = true;

			//	User pressed the enter key.
			if ( e.KeyChar == 13 )
				SendKeys.Send("{TAB}");
		}

		private void MemoryAddress_ValueChanged(object sender, System.EventArgs e) {
			//	Make sure the x is allow.
			if ( (sender as TextBox).Text.Length == 0 )  {
				(sender as TextBox).Text	= "0";
				(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			}

			//	Make sure the data is in the correct format.
			string sTemp	= String.Empty;
			// Same normalisation as the size boxes, using the address character pattern:
			// non-matching characters are dropped and an empty box becomes "0".
			foreach ( char ch in (sender as TextBox).Text )
				if ( System.Text.RegularExpressions.Regex.IsMatch(ch.ToString(),@"[a-fA-F£‡—8é•1û2•3—4î5R6ö7‰8ï9Ç0]{1,}") == true )
					sTemp = sTemp + ch;

			(sender as TextBox).Text	= sTemp;
			(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		private void MemAddress_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            // Letters a-f and A-F are accepted on top of the keys MemSize_KeyPress allows; Enter
            // is likewise swallowed and turned into Tab.
            char ch1 = (char)0x0061; // 'a'
            char ch2 = (char)0x0062; // 'b'
            char ch3 = (char)0x0063; // 'c'
            char ch4 = (char)0x0064; // 'd'
            char ch5 = (char)0x0065; // 'e'
            char ch6 = (char)0x0066; // 'f'
            char ch7 = (char)0x0041; // 'A'
            char ch8 = (char)0x0042; // 'B'
            char ch9 = (char)0x0043; // 'C'
            char ch10 = (char)0x0044; // 'D'
            char ch11 = (char)0x0045; // 'E'
            char ch12 = (char)0x0046; // 'F'

			//	Only hexadecimal digits are allowed
			if (!char.IsDigit(e.KeyChar) && (e.KeyChar != 8) && (e.KeyChar != 3) && (e.KeyChar != 24) && (e.KeyChar != 22) && (e.KeyChar != ch1) && 
				(e.KeyChar != ch2) && (e.KeyChar != ch3) && (e.KeyChar != ch4) && (e.KeyChar != ch5) && (e.KeyChar != ch6) && (e.KeyChar != ch7) && (e.KeyChar != ch8) && 
				(e.KeyChar != ch9) && (e.KeyChar != ch10) && (e.KeyChar != ch11) && (e.KeyChar != ch12) ) //Value is not a digit, Back, Ctrl + C, X, V, a-f
				e.Handled = true;
			
			//	User pressed the enter key.
			if ( e.KeyChar == 13 )
				SendKeys.Send("{TAB}");
		}

		private void BypassVersion_OptionChanged(object sender, System.EventArgs e) {
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		private void SchematicBypass_OptionChanged(object sender, System.EventArgs e) {
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				// bypass_flag_changed is raised only inside this block, so it stays silent when
				// io_value_changed has no subscribers.
				this.io_value_changed(this,e);
			
				//	Force the estimate to be generated.
                if (this.bypass_flag_changed != null)
				    this.bypass_flag_changed(this,e);
			}
		}

		/// <summary>
		/// Only rbWord is wired; rbBlock is kept as its opposite.
		/// </summary>
		private void DataReception_OptionChanged(object sender, System.EventArgs e) {
			//	Update the state of the channel format.
			this.rbBlock.Checked	= !this.rbWord.Checked;
			
			//	Just fire the event that some value was changed.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// Used by the radio buttons, check box and spinners so that Enter moves focus like Tab;
		/// the key itself is not suppressed.
		/// </summary>
		private void EnterKey_Pressed(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			//	User pressed the enter key.
			if ( e.KeyChar == 13 )
				SendKeys.Send("{TAB}");
		}

		private void ReadMIPS_Clicked(object sender, System.EventArgs e) {
			//	User requested the MIPS rating on the schematic.
			this.bDisplayMIPS	= true;
			// The MIPS text appears only when the host answers with a full UpdateEntries; the list
			// is emptied now so no stale version row remains.
			this.bStringUpdate	= true;
			this.lbMIPSVesrion.Items.Clear();
			
			if ( this.TimerTickUpdate != null ) {
				this.TimerTickUpdate(sender, e);
			}
		}

		private void ReadVersion_Clicked(object sender, System.EventArgs e) {
			//	User requested the version information.
			this.bDisplayMIPS	= false;
			// Clearing bDisplayMIPS makes the next full UpdateEntries build the version text from
			// element 12.
			this.bStringUpdate	= true;
			this.lbMIPSVesrion.Items.Clear();
			
			if ( this.VersionUpdate != null ) {
				this.VersionUpdate(this,e);
			}
		}

        /// <summary>
        /// A public delegate field rather than an event. It is called first, before the buttons and
        /// graph are toggled, so a subscriber sees the new Checked value but the old button states.
        /// </summary>
        public System.EventHandler BackChannelStatus;
		private void BackChannelEnabled_Changed(object sender, System.EventArgs e) {
			//	User requested that the readback channel should be enabled or disabled.
            if (this.BackChannelStatus != null)
            {
                this.BackChannelStatus(this, e);
            }

			// The read buttons and the graph's back channel follow the box, the same rule
			// FollowUpdateEntries applies once at setup.
			if ( this.cbReadBack.Checked == true ) {
				//	Enable the controls use to request readback from the schematic.
				this.graphCtrlPerformance.BackChannelEnabled	= true;
				this.btnMIPS.Enabled		= true;
				this.btnVersion.Enabled		= true;
				this.btnMemory.Enabled		= true;
			} else {
				//	Disable the controls use to request readback from the schematic.
				this.graphCtrlPerformance.BackChannelEnabled	= false;
				this.btnMIPS.Enabled		= false;
				this.btnVersion.Enabled		= false;
				this.btnMemory.Enabled		= false;
			}

			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		private void ReadMemory_Clicked(object sender, System.EventArgs e) {
			//	User requested that the memory in the target be read.
			if ( this.io_value_changed != null ) {
				// io_value_changed goes out before bMemRead is set, so a host that calls
				// UpdateEntries from that handler gets no read-back row from that call.
				this.io_value_changed(this,e);
			}

			//	Request should occurred.
			this.bMemRead	= true;
			// The row buffer is reset; MemReadBack then asks the host to perform the read.
			this.sRdMemVal	= "";
			if ( this.MemReadBack != null ) {
				this.MemReadBack(this,e);
			}
		}

		private void MemoryAddress_Modified(object sender, System.EventArgs e) {
			//	Make sure the x is allow.
			if ( (sender as TextBox).Text.Length == 0 )  {
				(sender as TextBox).Text	= "0";
				(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			}

			//	Make sure the data is in the correct format.
			string sTemp	= String.Empty;
			foreach ( char ch in (sender as TextBox).Text )
				if ( System.Text.RegularExpressions.Regex.IsMatch(ch.ToString(),@"[a-fA-F£‡—8é•1û2•3—4î5R6ö7‰8ï9Ç0]{1,}") == true )
					sTemp = sTemp + ch;

			(sender as TextBox).Text	= sTemp;
			(sender as TextBox).SelectionStart	= (sender as TextBox).Text.Length;
			
			//	Just fire the event that some value was changed.
			if ( this.cbReadBack.Checked == true && this.io_value_changed != null ) {
				// Unlike the other address boxes, this one reports changes only while the back
				// channel is enabled.
				this.io_value_changed(this,e);
			}
		}

		private void FetchAddress_Clicked(object sender, System.EventArgs e) {
			//	User requested the state of the current address in the schematic.
			if ( this.fetch_address != null ) {
				this.fetch_address(sender,e);
			}
		}

		/// <summary>
		/// Requires Control as the only modifier, so Ctrl+Shift+C is ignored; Ctrl+X copies without
		/// removing anything.
		/// </summary>
		private void MIPSVersion_KeyPressed(object sender, System.Windows.Forms.KeyEventArgs e) {
            //	User selected CNTRL + C
            if (e.KeyCode == Keys.C && System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                this.ProcessCutCopy();
            }
            //	User selected CNTRL + X
            else if (e.KeyCode == Keys.X && System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                this.ProcessCutCopy();
            }
		}

		/// <summary>
		/// Clears only the read-back rows; the MIPS/version list is untouched.
		/// </summary>
		private void Clear_Clicked(object sender, System.EventArgs e) {
			//	Clear the ListBox items.
			this.lbReadBack.Items.Clear();
		}

		/// <summary>
		/// Hooked up in FollowUpdateEntries; changes to the graph's settings are reported as
		/// ordinary setting changes.
		/// </summary>
		private void GraphSettings_Modified(object sender, System.EventArgs e) {
			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}
		}

		/// <summary>
		/// Timer tic propagation.
		/// </summary>
		private void GraphTimer_TickUpdate(object sender, System.EventArgs e) {
			//	Propagate the event.
			if ( this.TimerTickUpdate != null ) {
				// Re-raised with the form as sender.
				this.TimerTickUpdate(this,e);
			}
		}

		/// <summary>
		/// Entering the form raises io_value_changed, so the host hears from the form each time it
		/// gains focus.
		/// </summary>
		private void Sharc2146xReg_Enter(object sender, System.EventArgs e) {
			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}		
		}

		private void InOutSelection_SelectedChangeCommitted(object sender, System.EventArgs e) {
			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}

			// IOChanged follows io_value_changed, so subscribers to both see the general notice
			// first.
			if ( this.IOChanged != null ) {
				this.IOChanged(this,e);
			}		
		}

		
		/// <summary>
		/// Layout fires on every layout pass, including the ResumeLayout and PerformLayout calls at
		/// the end of InitializeComponent. No subscribers exist yet during construction, so those
		/// passes raise nothing.
		/// </summary>
		private void Sharc2146xReg_Layout(object sender, System.Windows.Forms.LayoutEventArgs e) {
			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}		
		}

		/// <summary>
		/// Fires for changes made from code too, including those from UpdateEntries and
		/// APISelectionUpdate.
		/// </summary>
		private void cbAPIVersion_SelectedIndexChanged(object sender, System.EventArgs e) {
			//	Propagate the event.
			if ( this.io_value_changed != null ) {
				this.io_value_changed(this,e);
			}		
		}

		//	constructors
		public SharcICForm() : this(new ArrayList()) {
		}

		public SharcICForm(ArrayList ControlArr) {
			//
			// Required for Windows Form Designer support
			//
			this._processor			= String.Empty;
			// The lists start empty; the protected setters replace them and fill the combo boxes.
			this._inoutmodes		= new ArrayList();
			this._apiversions		= new ArrayList();
			// The controls and their designer defaults (2 channels, Block 0, Interleaved, VISA
			// enabled, Word) exist only after this call, so the property getters and UpdateEntries
			// depend on it having run.
			InitializeComponent();
		}

		//	destructors
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only the designer container is released explicitly here; the base class disposes the
			// child controls.
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		//	initialize component
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SharcICForm));
            this.gbPrecision = new System.Windows.Forms.GroupBox();
            this.rbBlock3 = new System.Windows.Forms.RadioButton();
            this.rbBlock2 = new System.Windows.Forms.RadioButton();
            this.rbBlock1 = new System.Windows.Forms.RadioButton();
            this.rbBlock0 = new System.Windows.Forms.RadioButton();
            this.gbMemSize = new System.Windows.Forms.GroupBox();
            this.tbCodeBSize = new System.Windows.Forms.TextBox();
            this.lblCodeBSize = new System.Windows.Forms.Label();
            this.tbState32CSize = new System.Windows.Forms.TextBox();
            this.tbState32BSize = new System.Windows.Forms.TextBox();
            this.lblState32CSize = new System.Windows.Forms.Label();
            this.lblState32BSize = new System.Windows.Forms.Label();
            this.tbState48Size = new System.Windows.Forms.TextBox();
            this.lblState48Size = new System.Windows.Forms.Label();
            this.tbCodeSize = new System.Windows.Forms.TextBox();
            this.tbParamSize = new System.Windows.Forms.TextBox();
            this.tbState32Size = new System.Windows.Forms.TextBox();
            this.lblCodeSize = new System.Windows.Forms.Label();
            this.lblParamSize = new System.Windows.Forms.Label();
            this.lblState32Size = new System.Windows.Forms.Label();
            this.gbChannelCount = new System.Windows.Forms.GroupBox();
            this.nudOPCh = new System.Windows.Forms.NumericUpDown();
            this.lblOutCount = new System.Windows.Forms.Label();
            this.nudIPCh = new System.Windows.Forms.NumericUpDown();
            this.lblInCount = new System.Windows.Forms.Label();
            this.gbIOChannels = new System.Windows.Forms.GroupBox();
            this.rbChBlock = new System.Windows.Forms.RadioButton();
            this.rbChInter = new System.Windows.Forms.RadioButton();
            this.gbVISA = new System.Windows.Forms.GroupBox();
            this.rbVISADbl = new System.Windows.Forms.RadioButton();
            this.rbVISAEbl = new System.Windows.Forms.RadioButton();
            this.gbAddress = new System.Windows.Forms.GroupBox();
            this.btnAddress = new System.Windows.Forms.Button();
            this.lblCodeBAddr = new System.Windows.Forms.Label();
            this.tbCodeBAddr = new System.Windows.Forms.TextBox();
            this.lblNotesAddr = new System.Windows.Forms.Label();
            this.lblParamAddr = new System.Windows.Forms.Label();
            this.lblCodeAddr = new System.Windows.Forms.Label();
            this.tbCodeAddr = new System.Windows.Forms.TextBox();
            this.tbParamAddr = new System.Windows.Forms.TextBox();
            this.tbStateAddr = new System.Windows.Forms.TextBox();
            this.btnMIPS = new System.Windows.Forms.Button();
            this.lbMIPSVesrion = new System.Windows.Forms.ListBox();
            this.btnVersion = new System.Windows.Forms.Button();
            this.cbReadBack = new System.Windows.Forms.CheckBox();
            this.gbMonitor = new System.Windows.Forms.GroupBox();
            this.lblMIPS = new System.Windows.Forms.Label();
            this.graphCtrlPerformance = new SharcPubLib.Control.GraphCtrl();
            this.lbReadBack = new System.Windows.Forms.ListBox();
            this.btnMemory = new System.Windows.Forms.Button();
            this.tbMemoryAddr = new System.Windows.Forms.TextBox();
            this.gbRead = new System.Windows.Forms.GroupBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.lblMemAddr = new System.Windows.Forms.Label();
            this.gbDataReception = new System.Windows.Forms.GroupBox();
            this.rbBlock = new System.Windows.Forms.RadioButton();
            this.rbWord = new System.Windows.Forms.RadioButton();
            this.lblSigmaStudio = new System.Windows.Forms.Label();
            this.lblCaption = new System.Windows.Forms.Label();
            this.gbVersion = new System.Windows.Forms.GroupBox();
            this.cbVersion = new System.Windows.Forms.CheckBox();
            this.gbBypass = new System.Windows.Forms.GroupBox();
            this.cbBypass = new System.Windows.Forms.CheckBox();
            this.cbInOutMode = new System.Windows.Forms.ComboBox();
            this.cbAPIVersion = new System.Windows.Forms.ComboBox();
            this.gbAPIVer = new System.Windows.Forms.GroupBox();
            this.gbInOutMode = new System.Windows.Forms.GroupBox();
            this.gbPrecision.SuspendLayout();
            this.gbMemSize.SuspendLayout();
            this.gbChannelCount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOPCh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPCh)).BeginInit();
            this.gbIOChannels.SuspendLayout();
            this.gbVISA.SuspendLayout();
            this.gbAddress.SuspendLayout();
            this.gbMonitor.SuspendLayout();
            this.gbRead.SuspendLayout();
            this.gbDataReception.SuspendLayout();
            this.gbVersion.SuspendLayout();
            this.gbBypass.SuspendLayout();
            this.gbAPIVer.SuspendLayout();
            this.gbInOutMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPrecision
            // 
            this.gbPrecision.Controls.Add(this.rbBlock3);
            this.gbPrecision.Controls.Add(this.rbBlock2);
            this.gbPrecision.Controls.Add(this.rbBlock1);
            this.gbPrecision.Controls.Add(this.rbBlock0);
            this.gbPrecision.Location = new System.Drawing.Point(250, 170);
            this.gbPrecision.Name = "gbPrecision";
            this.gbPrecision.Size = new System.Drawing.Size(200, 90);
            this.gbPrecision.TabIndex = 5;
            this.gbPrecision.TabStop = false;
            this.gbPrecision.Text = "Extended Precision Block";
            // 
            // rbBlock3
            // 
            this.rbBlock3.AutoSize = true;
            this.rbBlock3.Location = new System.Drawing.Point(115, 55);
            this.rbBlock3.Name = "rbBlock3";
            this.rbBlock3.Size = new System.Drawing.Size(61, 17);
            this.rbBlock3.TabIndex = 18;
            this.rbBlock3.Text = "Block 3";
            this.rbBlock3.UseVisualStyleBackColor = true;
            this.rbBlock3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
            this.rbBlock3.CheckedChanged += new System.EventHandler(this.ExtendedPrecisonBlock_SelectionChanged);
            // 
            // rbBlock2
            // 
            this.rbBlock2.AutoSize = true;
            this.rbBlock2.Location = new System.Drawing.Point(20, 55);
            this.rbBlock2.Name = "rbBlock2";
            this.rbBlock2.Size = new System.Drawing.Size(61, 17);
            this.rbBlock2.TabIndex = 17;
            this.rbBlock2.Text = "Block 2";
            this.rbBlock2.UseVisualStyleBackColor = true;
            this.rbBlock2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
            this.rbBlock2.CheckedChanged += new System.EventHandler(this.ExtendedPrecisonBlock_SelectionChanged);        
			// 
			// rbBlock1
			// 
			this.rbBlock1.AutoSize = true;
			this.rbBlock1.Location = new System.Drawing.Point(115, 25);
			this.rbBlock1.Name = "rbBlock1";
			this.rbBlock1.Size = new System.Drawing.Size(61, 17);
			this.rbBlock1.TabIndex = 16;
			this.rbBlock1.Text = "Block 1";
			this.rbBlock1.UseVisualStyleBackColor = true;
			this.rbBlock1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			this.rbBlock1.CheckedChanged += new System.EventHandler(this.ExtendedPrecisonBlock_SelectionChanged);     
			// 
			// rbBlock0
			// 
			this.rbBlock0.AutoSize = true;
			this.rbBlock0.Checked = true;
			this.rbBlock0.Location = new System.Drawing.Point(20, 25);
			this.rbBlock0.Name = "rbBlock0";
			this.rbBlock0.Size = new System.Drawing.Size(61, 17);
			this.rbBlock0.TabIndex = 15;
			this.rbBlock0.TabStop = true;
			this.rbBlock0.Text = "Block 0";
			this.rbBlock0.UseVisualStyleBackColor = true;
			this.rbBlock0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			this.rbBlock0.CheckedChanged += new System.EventHandler(this.ExtendedPrecisonBlock_SelectionChanged);     
			// 
			// gbMemSize
			// 
			this.gbMemSize.Controls.Add(this.tbCodeBSize);
			this.gbMemSize.Controls.Add(this.lblCodeBSize);
			this.gbMemSize.Controls.Add(this.tbState32CSize);
			this.gbMemSize.Controls.Add(this.tbState32BSize);
			this.gbMemSize.Controls.Add(this.lblState32CSize);
			this.gbMemSize.Controls.Add(this.lblState32BSize);
			this.gbMemSize.Controls.Add(this.tbState48Size);
			this.gbMemSize.Controls.Add(this.lblState48Size);
			this.gbMemSize.Controls.Add(this.tbCodeSize);
			this.gbMemSize.Controls.Add(this.tbParamSize);
			this.gbMemSize.Controls.Add(this.tbState32Size);
			this.gbMemSize.Controls.Add(this.lblCodeSize);
			this.gbMemSize.Controls.Add(this.lblParamSize);
			this.gbMemSize.Controls.Add(this.lblState32Size);
			this.gbMemSize.Location = new System.Drawing.Point(30, 210);
			this.gbMemSize.Name = "gbMemSize";
			this.gbMemSize.Size = new System.Drawing.Size(200, 240);
			this.gbMemSize.TabIndex = 2;
			this.gbMemSize.TabStop = false;
			this.gbMemSize.Text = "Memory Size";
			// 
			// tbCodeBSize
			// 
			this.tbCodeBSize.Location = new System.Drawing.Point(115, 205);
			this.tbCodeBSize.MaxLength = 7;
			this.tbCodeBSize.Name = "tbCodeBSize";
			this.tbCodeBSize.Size = new System.Drawing.Size(63, 20);
			this.tbCodeBSize.TabIndex = 10;
			this.tbCodeBSize.Text = "0";
			this.tbCodeBSize.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbCodeBSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);
			// 
			// lblCodeBSize
			// 
			this.lblCodeBSize.AutoSize = true;
			this.lblCodeBSize.Location = new System.Drawing.Point(20, 210);
			this.lblCodeBSize.Name = "lblCodeBSize";
			this.lblCodeBSize.Size = new System.Drawing.Size(42, 13);
			this.lblCodeBSize.TabIndex = 28;
			this.lblCodeBSize.Text = "Code B";
			// 
			// tbState32CSize
			// 
			this.tbState32CSize.Location = new System.Drawing.Point(115, 85);
			this.tbState32CSize.MaxLength = 7;
			this.tbState32CSize.Name = "tbState32CSize";
			this.tbState32CSize.Size = new System.Drawing.Size(63, 20);
			this.tbState32CSize.TabIndex = 6;
			this.tbState32CSize.Text = "0";
			this.tbState32CSize.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbState32CSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);        
			// 
			// tbState32BSize
			// 
			this.tbState32BSize.Location = new System.Drawing.Point(115, 55);
			this.tbState32BSize.MaxLength = 7;
			this.tbState32BSize.Name = "tbState32BSize";
			this.tbState32BSize.Size = new System.Drawing.Size(63, 20);
			this.tbState32BSize.TabIndex = 5;
			this.tbState32BSize.Text = "0";
			this.tbState32BSize.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbState32BSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);       
			// 
			// lblState32CSize
			// 
			this.lblState32CSize.AutoSize = true;
			this.lblState32CSize.Location = new System.Drawing.Point(20, 90);
			this.lblState32CSize.Name = "lblState32CSize";
			this.lblState32CSize.Size = new System.Drawing.Size(72, 13);
			this.lblState32CSize.TabIndex = 25;
			this.lblState32CSize.Text = "32Bit State C";
			// 
			// lblState32BSize
			// 
			this.lblState32BSize.AutoSize = true;
			this.lblState32BSize.Location = new System.Drawing.Point(20, 60);
			this.lblState32BSize.Name = "lblState32BSize";
			this.lblState32BSize.Size = new System.Drawing.Size(72, 13);
			this.lblState32BSize.TabIndex = 24;
			this.lblState32BSize.Text = "32Bit State B";
			// 
			// tbState48Size
			// 
			this.tbState48Size.Location = new System.Drawing.Point(115, 115);
			this.tbState48Size.MaxLength = 7;
			this.tbState48Size.Name = "tbState48Size";
			this.tbState48Size.Size = new System.Drawing.Size(63, 20);
			this.tbState48Size.TabIndex = 7;
			this.tbState48Size.Text = "0";
			this.tbState48Size.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbState48Size.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);
			// 
			// lblState48Size
			// 
			this.lblState48Size.AutoSize = true;
			this.lblState48Size.Location = new System.Drawing.Point(20, 120);
			this.lblState48Size.Name = "lblState48Size";
			this.lblState48Size.Size = new System.Drawing.Size(62, 13);
			this.lblState48Size.TabIndex = 23;
			this.lblState48Size.Text = "48Bit State";
			// 
			// tbCodeSize
			// 
			this.tbCodeSize.Location = new System.Drawing.Point(115, 175);
			this.tbCodeSize.MaxLength = 7;
			this.tbCodeSize.Name = "tbCodeSize";
			this.tbCodeSize.Size = new System.Drawing.Size(63, 20);
			this.tbCodeSize.TabIndex = 9;
			this.tbCodeSize.Text = "0";
			this.tbCodeSize.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbCodeSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);        
			// 
			// tbParamSize
			// 
			this.tbParamSize.Location = new System.Drawing.Point(115, 145);
			this.tbParamSize.MaxLength = 7;
			this.tbParamSize.Name = "tbParamSize";
			this.tbParamSize.Size = new System.Drawing.Size(63, 20);
			this.tbParamSize.TabIndex = 8;
			this.tbParamSize.Text = "0";
			this.tbParamSize.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbParamSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);        
			// 
			// tbState32Size
			// 
			this.tbState32Size.Location = new System.Drawing.Point(115, 25);
			this.tbState32Size.MaxLength = 7;
			this.tbState32Size.Name = "tbState32Size";
			this.tbState32Size.Size = new System.Drawing.Size(63, 20);
			this.tbState32Size.TabIndex = 4;
			this.tbState32Size.Text = "0";
			this.tbState32Size.TextChanged += new System.EventHandler(this.MemorySize_ValueChanged);
			this.tbState32Size.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemSize_KeyPress);
			// 
			// lblCodeSize
			// 
			this.lblCodeSize.AutoSize = true;
			this.lblCodeSize.Location = new System.Drawing.Point(20, 180);
			this.lblCodeSize.Name = "lblCodeSize";
			this.lblCodeSize.Size = new System.Drawing.Size(32, 13);
			this.lblCodeSize.TabIndex = 19;
			this.lblCodeSize.Text = "Code";
			// 
			// lblParamSize
			// 
			this.lblParamSize.AutoSize = true;
			this.lblParamSize.Location = new System.Drawing.Point(20, 150);
			this.lblParamSize.Name = "lblParamSize";
			this.lblParamSize.Size = new System.Drawing.Size(55, 13);
			this.lblParamSize.TabIndex = 18;
			this.lblParamSize.Text = "Parameter";
			// 
			// lblState32Size
			// 
			this.lblState32Size.AutoSize = true;
			this.lblState32Size.Location = new System.Drawing.Point(20, 30);
			this.lblState32Size.Name = "lblState32Size";
			this.lblState32Size.Size = new System.Drawing.Size(62, 13);
			this.lblState32Size.TabIndex = 17;
			this.lblState32Size.Text = "32Bit State";
			// 
			// gbChannelCount
			// 
			this.gbChannelCount.Controls.Add(this.nudOPCh);
			this.gbChannelCount.Controls.Add(this.lblOutCount);
			this.gbChannelCount.Controls.Add(this.nudIPCh);
			this.gbChannelCount.Controls.Add(this.lblInCount);
			this.gbChannelCount.Location = new System.Drawing.Point(30, 30);
			this.gbChannelCount.Name = "gbChannelCount";
			this.gbChannelCount.Size = new System.Drawing.Size(200, 100);
			this.gbChannelCount.TabIndex = 1;
			this.gbChannelCount.TabStop = false;
			this.gbChannelCount.Text = "Max IO Channels";
			// 
			// nudOPCh
			// 
			this.nudOPCh.BackColor = System.Drawing.SystemColors.Window;
			this.nudOPCh.Location = new System.Drawing.Point(115, 55);
			this.nudOPCh.Maximum = new decimal(new int[] {
															 32,
															 0,
															 0,
															 0});
			this.nudOPCh.Minimum = new decimal(new int[] {
															 2,
															 0,
															 0,
															 0});
			this.nudOPCh.Name = "nudOPCh";
			this.nudOPCh.ReadOnly = true;
			this.nudOPCh.Size = new System.Drawing.Size(42, 20);
			this.nudOPCh.TabIndex = 1;
			this.nudOPCh.Value = new decimal(new int[] {
														   2,
														   0,
														   0,
														   0});
			this.nudOPCh.ValueChanged += new System.EventHandler(this.MaxChannel_ValueChanged);
			this.nudOPCh.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			// 
			// lblOutCount
			// 
			this.lblOutCount.AutoSize = true;
			this.lblOutCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOutCount.Location = new System.Drawing.Point(20, 60);
			this.lblOutCount.Name = "lblOutCount";
			this.lblOutCount.Size = new System.Drawing.Size(69, 13);
			this.lblOutCount.TabIndex = 10;
			this.lblOutCount.Text = "Output Count";
			// 
			// nudIPCh
			// 
			this.nudIPCh.AccessibleDescription = "";
			this.nudIPCh.BackColor = System.Drawing.SystemColors.Window;
			this.nudIPCh.Location = new System.Drawing.Point(115, 25);
			this.nudIPCh.Maximum = new decimal(new int[] {
															 32,
															 0,
															 0,
															 0});
			this.nudIPCh.Minimum = new decimal(new int[] {
															 2,
															 0,
															 0,
															 0});
			this.nudIPCh.Name = "nudIPCh";
			this.nudIPCh.ReadOnly = true;
			this.nudIPCh.Size = new System.Drawing.Size(42, 20);
			this.nudIPCh.TabIndex = 0;
			this.nudIPCh.Value = new decimal(new int[] {
														   2,
														   0,
														   0,
														   0});
			this.nudIPCh.ValueChanged += new System.EventHandler(this.MaxChannel_ValueChanged);
			this.nudIPCh.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			// 
			// lblInCount
			// 
			this.lblInCount.AutoSize = true;
			this.lblInCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblInCount.Location = new System.Drawing.Point(20, 30);
			this.lblInCount.Name = "lblInCount";
			this.lblInCount.Size = new System.Drawing.Size(61, 13);
			this.lblInCount.TabIndex = 8;
			this.lblInCount.Text = "Input Count";
			// 
			// gbIOChannels
			// 
			this.gbIOChannels.Controls.Add(this.rbChBlock);
			this.gbIOChannels.Controls.Add(this.rbChInter);
			this.gbIOChannels.Location = new System.Drawing.Point(30, 140);
			this.gbIOChannels.Name = "gbIOChannels";
			this.gbIOChannels.Size = new System.Drawing.Size(200, 60);
			this.gbIOChannels.TabIndex = 1;
			this.gbIOChannels.TabStop = false;
			this.gbIOChannels.Text = "Channel Format";
			// 
			// rbChBlock
			// 
			this.rbChBlock.AutoSize = true;
			this.rbChBlock.Location = new System.Drawing.Point(115, 25);
			this.rbChBlock.Name = "rbChBlock";
			this.rbChBlock.Size = new System.Drawing.Size(52, 17);
			this.rbChBlock.TabIndex = 3;
			this.rbChBlock.Text = "Block";
			this.rbChBlock.UseVisualStyleBackColor = true;
			this.rbChBlock.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);        
			// 
			// rbChInter
			// 
			this.rbChInter.AutoSize = true;
			this.rbChInter.Checked = true;
			this.rbChInter.Location = new System.Drawing.Point(20, 25);
			this.rbChInter.Name = "rbChInter";
			this.rbChInter.Size = new System.Drawing.Size(78, 17);
			this.rbChInter.TabIndex = 2;
			this.rbChInter.TabStop = true;
			this.rbChInter.Text = "Interleaved";
			this.rbChInter.UseVisualStyleBackColor = true;
			this.rbChInter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			this.rbChInter.CheckedChanged += new System.EventHandler(this.IOChannelMode_SelectionChanged);        
			// 
			// gbVISA
			// 
			this.gbVISA.Controls.Add(this.rbVISADbl);
			this.gbVISA.Controls.Add(this.rbVISAEbl);
			this.gbVISA.Location = new System.Drawing.Point(250, 100);
			this.gbVISA.Name = "gbVISA";
			this.gbVISA.Size = new System.Drawing.Size(200, 60);
			this.gbVISA.TabIndex = 4;
			this.gbVISA.TabStop = false;
			this.gbVISA.Text = "VISA Mode";
			// 
			// rbVISADbl
			// 
			this.rbVISADbl.AutoSize = true;
			this.rbVISADbl.Location = new System.Drawing.Point(115, 25);
			this.rbVISADbl.Name = "rbVISADbl";
			this.rbVISADbl.Size = new System.Drawing.Size(66, 17);
			this.rbVISADbl.TabIndex = 14;
			this.rbVISADbl.Text = "Disabled";
			this.rbVISADbl.UseVisualStyleBackColor = true;
			this.rbVISADbl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);        
			// 
			// rbVISAEbl
			// 
			this.rbVISAEbl.AutoSize = true;
			this.rbVISAEbl.Checked = true;
			this.rbVISAEbl.Location = new System.Drawing.Point(20, 25);
			this.rbVISAEbl.Name = "rbVISAEbl";
			this.rbVISAEbl.Size = new System.Drawing.Size(64, 17);
			this.rbVISAEbl.TabIndex = 13;
			this.rbVISAEbl.TabStop = true;
			this.rbVISAEbl.Text = "Enabled";
			this.rbVISAEbl.UseVisualStyleBackColor = true;
			this.rbVISAEbl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			this.rbVISAEbl.CheckedChanged += new System.EventHandler(this.VISAMode_Changed);        
			// 
			// gbAddress
			// 
			this.gbAddress.Controls.Add(this.btnAddress);
			this.gbAddress.Controls.Add(this.lblCodeBAddr);
			this.gbAddress.Controls.Add(this.tbCodeBAddr);
			this.gbAddress.Controls.Add(this.lblNotesAddr);
			this.gbAddress.Controls.Add(this.lblParamAddr);
			this.gbAddress.Controls.Add(this.lblCodeAddr);
			this.gbAddress.Controls.Add(this.tbCodeAddr);
			this.gbAddress.Controls.Add(this.tbParamAddr);
			this.gbAddress.Location = new System.Drawing.Point(250, 270);
			this.gbAddress.Name = "gbAddress";
			this.gbAddress.Size = new System.Drawing.Size(200, 180);
			this.gbAddress.TabIndex = 6;
			this.gbAddress.TabStop = false;
			this.gbAddress.Text = "Address";
			// 
			// btnAddress
			// 
			this.btnAddress.Location = new System.Drawing.Point(50, 115);
			this.btnAddress.Name = "btnAddress";
			this.btnAddress.Size = new System.Drawing.Size(100, 25);
			this.btnAddress.TabIndex = 67;
			this.btnAddress.Text = "Update Address";
			this.btnAddress.UseVisualStyleBackColor = true;
			this.btnAddress.Click += new System.EventHandler(this.FetchAddress_Clicked);        
			// 
			// lblCodeBAddr
			// 
			this.lblCodeBAddr.AutoSize = true;
			this.lblCodeBAddr.Location = new System.Drawing.Point(20, 60);
			this.lblCodeBAddr.Name = "lblCodeBAddr";
			this.lblCodeBAddr.Size = new System.Drawing.Size(42, 13);
			this.lblCodeBAddr.TabIndex = 40;
			this.lblCodeBAddr.Text = "Code B";
			// 
			// tbCodeBAddr
			// 
			this.tbCodeBAddr.Location = new System.Drawing.Point(90, 55);
			this.tbCodeBAddr.MaxLength = 7;
			this.tbCodeBAddr.Name = "tbCodeBAddr";
			this.tbCodeBAddr.Size = new System.Drawing.Size(90, 20);
			this.tbCodeBAddr.TabIndex = 20;
			this.tbCodeBAddr.Text = "0";
			this.tbCodeBAddr.TextChanged += new System.EventHandler(this.MemoryAddress_ValueChanged);
			this.tbCodeBAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemAddress_KeyPress);
			// 
			// lblNotesAddr
			// 
			this.lblNotesAddr.AutoSize = true;
			this.lblNotesAddr.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblNotesAddr.Location = new System.Drawing.Point(10, 150);
			this.lblNotesAddr.Name = "lblNotesAddr";
			this.lblNotesAddr.Size = new System.Drawing.Size(173, 13);
			this.lblNotesAddr.TabIndex = 38;
			this.lblNotesAddr.Text = "Notes: Use Processor Memory Map";
			// 
			// lblParamAddr
			// 
			this.lblParamAddr.AutoSize = true;
			this.lblParamAddr.Location = new System.Drawing.Point(20, 90);
			this.lblParamAddr.Name = "lblParamAddr";
			this.lblParamAddr.Size = new System.Drawing.Size(55, 13);
			this.lblParamAddr.TabIndex = 35;
			this.lblParamAddr.Text = "Parameter";
			// 
			// lblCodeAddr
			// 
			this.lblCodeAddr.AutoSize = true;
			this.lblCodeAddr.Location = new System.Drawing.Point(20, 30);
			this.lblCodeAddr.Name = "lblCodeAddr";
			this.lblCodeAddr.Size = new System.Drawing.Size(32, 13);
			this.lblCodeAddr.TabIndex = 34;
			this.lblCodeAddr.Text = "Code";
			// 
			// tbCodeAddr
			// 
			this.tbCodeAddr.Location = new System.Drawing.Point(90, 25);
			this.tbCodeAddr.MaxLength = 7;
			this.tbCodeAddr.Name = "tbCodeAddr";
			this.tbCodeAddr.Size = new System.Drawing.Size(90, 20);
			this.tbCodeAddr.TabIndex = 19;
			this.tbCodeAddr.Text = "0";
			this.tbCodeAddr.TextChanged += new System.EventHandler(this.MemoryAddress_ValueChanged);
			this.tbCodeAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemAddress_KeyPress);
			// 
			// tbParamAddr
			// 
			this.tbParamAddr.Location = new System.Drawing.Point(90, 85);
			this.tbParamAddr.MaxLength = 7;
			this.tbParamAddr.Name = "tbParamAddr";
			this.tbParamAddr.Size = new System.Drawing.Size(90, 20);
			this.tbParamAddr.TabIndex = 21;
			this.tbParamAddr.Text = "0";
			this.tbParamAddr.TextChanged += new System.EventHandler(this.MemoryAddress_ValueChanged);
			this.tbParamAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemAddress_KeyPress);
			// 
			// tbStateAddr
			// 
			this.tbStateAddr.Location = new System.Drawing.Point(12, 4);
			this.tbStateAddr.MaxLength = 7;
			this.tbStateAddr.Name = "tbStateAddr";
			this.tbStateAddr.Size = new System.Drawing.Size(90, 20);
			this.tbStateAddr.TabIndex = 22;
			this.tbStateAddr.Text = "0";
			this.tbStateAddr.Visible = false;
			this.tbStateAddr.TextChanged += new System.EventHandler(this.MemoryAddress_ValueChanged);
			this.tbStateAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemAddress_KeyPress);        
			// 
			// btnMIPS
			// 
			this.btnMIPS.Location = new System.Drawing.Point(24, 165);
			this.btnMIPS.Name = "btnMIPS";
			this.btnMIPS.Size = new System.Drawing.Size(82, 23);
			this.btnMIPS.TabIndex = 25;
			this.btnMIPS.Text = "Read MIPS";
			this.btnMIPS.UseVisualStyleBackColor = true;
			this.btnMIPS.Click += new System.EventHandler(this.ReadMIPS_Clicked);        
			// 
			// lbMIPSVesrion
			// 
			this.lbMIPSVesrion.ForeColor = System.Drawing.SystemColors.MenuHighlight;
			this.lbMIPSVesrion.FormattingEnabled = true;
			this.lbMIPSVesrion.Location = new System.Drawing.Point(23, 95);
			this.lbMIPSVesrion.Name = "lbMIPSVesrion";
			this.lbMIPSVesrion.Size = new System.Drawing.Size(175, 56);
			this.lbMIPSVesrion.TabIndex = 24;
			this.lbMIPSVesrion.TabStop = false;
			this.lbMIPSVesrion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MIPSVersion_KeyPressed);
			// 
			// btnVersion
			// 
			this.btnVersion.Location = new System.Drawing.Point(116, 165);
			this.btnVersion.Name = "btnVersion";
			this.btnVersion.Size = new System.Drawing.Size(82, 23);
			this.btnVersion.TabIndex = 26;
			this.btnVersion.Text = "Read Version";
			this.btnVersion.UseVisualStyleBackColor = true;
			this.btnVersion.Click += new System.EventHandler(this.ReadVersion_Clicked);
			// 
			// cbReadBack
			// 
			this.cbReadBack.AutoSize = true;
			this.cbReadBack.Location = new System.Drawing.Point(24, 31);
			this.cbReadBack.Name = "cbReadBack";
			this.cbReadBack.Size = new System.Drawing.Size(160, 17);
			this.cbReadBack.TabIndex = 23;
			this.cbReadBack.Text = "Back-Channel Enabled";
			this.cbReadBack.UseVisualStyleBackColor = true;
			this.cbReadBack.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EnterKey_Pressed);
			this.cbReadBack.CheckedChanged += new System.EventHandler(this.BackChannelEnabled_Changed);        
			// 
			// gbMonitor
			// 
			this.gbMonitor.Controls.Add(this.lblMIPS);
			this.gbMonitor.Controls.Add(this.graphCtrlPerformance);
			this.gbMonitor.Controls.Add(this.cbReadBack);
			this.gbMonitor.Controls.Add(this.btnVersion);
			this.gbMonitor.Controls.Add(this.lbMIPSVesrion);
			this.gbMonitor.Controls.Add(this.btnMIPS);
			this.gbMonitor.Location = new System.Drawing.Point(470, 30);
			this.gbMonitor.Name = "gbMonitor";
			this.gbMonitor.Size = new System.Drawing.Size(480, 205);
			this.gbMonitor.TabIndex = 7;
			this.gbMonitor.TabStop = false;
			this.gbMonitor.Text = "Monitor";
			// 
			// lblMIPS
			// 
			this.lblMIPS.AutoSize = true;
			this.lblMIPS.Location = new System.Drawing.Point(223, 90);
			this.lblMIPS.Name = "lblMIPS";
			this.lblMIPS.Size = new System.Drawing.Size(33, 13);
			this.lblMIPS.TabIndex = 48;
			this.lblMIPS.Text = "MIPS";
			// 
			// graphCtrlPerformance
			// 
			this.graphCtrlPerformance.GraphON = false;
			this.graphCtrlPerformance.Location = new System.Drawing.Point(216, 25);
			this.graphCtrlPerformance.MaxMIPSDisplay = 0;
			this.graphCtrlPerformance.MinMIPSDisplay = 0;
			this.graphCtrlPerformance.Name = "graphCtrlPerformance";
			this.graphCtrlPerformance.Size = new System.Drawing.Size(249, 168);
			this.graphCtrlPerformance.TabIndex = 27;
			// 
			// lbReadBack
			// 
			this.lbReadBack.ForeColor = System.Drawing.SystemColors.MenuHighlight;
			this.lbReadBack.FormattingEnabled = true;
			this.lbReadBack.Location = new System.Drawing.Point(262, 25);
			this.lbReadBack.Name = "lbReadBack";
			this.lbReadBack.ScrollAlwaysVisible = true;
			this.lbReadBack.Size = new System.Drawing.Size(198, 69);
			this.lbReadBack.TabIndex = 56;
			this.lbReadBack.TabStop = false;
			// 
			// btnMemory
			// 
			this.btnMemory.Location = new System.Drawing.Point(262, 105);
			this.btnMemory.Name = "btnMemory";
			this.btnMemory.Size = new System.Drawing.Size(93, 23);
			this.btnMemory.TabIndex = 29;
			this.btnMemory.Text = "Read Memory";
			this.btnMemory.UseVisualStyleBackColor = true;
			this.btnMemory.Click += new System.EventHandler(this.ReadMemory_Clicked);
			// 
			// tbMemoryAddr
			// 
			this.tbMemoryAddr.Location = new System.Drawing.Point(125, 46);
			this.tbMemoryAddr.MaxLength = 7;
			this.tbMemoryAddr.Name = "tbMemoryAddr";
			this.tbMemoryAddr.Size = new System.Drawing.Size(84, 20);
			this.tbMemoryAddr.TabIndex = 28;
			this.tbMemoryAddr.Text = "0";
			this.tbMemoryAddr.TextChanged += new System.EventHandler(this.MemoryAddress_Modified);
			this.tbMemoryAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MemAddress_KeyPress);
			// 
			// gbRead
			// 
			this.gbRead.Controls.Add(this.btnClear);
			this.gbRead.Controls.Add(this.lblMemAddr);
			this.gbRead.Controls.Add(this.btnMemory);
			this.gbRead.Controls.Add(this.lbReadBack);
			this.gbRead.Controls.Add(this.tbMemoryAddr);
			this.gbRead.Location = new System.Drawing.Point(470, 250);
			this.gbRead.Name = "gbRead";
			this.gbRead.Size = new System.Drawing.Size(480, 145);
			this.gbRead.TabIndex = 8;
			this.gbRead.TabStop = false;
			this.gbRead.Text = "Memory";
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(377, 105);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(82, 23);
			this.btnClear.TabIndex = 30;
			this.btnClear.Text = "Clear Output";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.Clear_Clicked);
			// 
			// lblMemAddr
			// 
			this.lblMemAddr.AutoSize = true;
			this.lblMemAddr.Location = new System.Drawing.Point(24, 49);
			this.lblMemAddr.Name = "lblMemAddr";
			this.lblMemAddr.Size = new System.Drawing.Size(85, 13);
			this.lblMemAddr.TabIndex = 57;
			this.lblMemAddr.Text = "Memory Address";
			// 
			// gbDataReception
			// 
			this.gbDataReception.Controls.Add(this.rbBlock);
			this.gbDataReception.Controls.Add(this.rbWord);
			this.gbDataReception.Location = new System.Drawing.Point(250, 30);
			this.gbDataReception.Name = "gbDataReception";
			this.gbDataReception.Size = new System.Drawing.Size(200, 60);
			this.gbDataReception.TabIndex = 3;
			this.gbDataReception.TabStop = false;
			this.gbDataReception.Text = "Data Reception";
			// 
			// rbBlock
			// 
			this.rbBlock.AutoSize = true;
			this.rbBlock.Location = new System.Drawing.Point(115, 25);
			this.rbBlock.Name = "rbBlock";
			this.rbBlock.Size = new System.Drawing.Size(52, 17);
			this.rbBlock.TabIndex = 12;
			this.rbBlock.Text = "Block";
			this.rbBlock.UseVisualStyleBackColor = true;
			// 
			// rbWord
			// 
			this.rbWord.AutoSize = true;
			this.rbWord.Checked = true;
			this.rbWord.Location = new System.Drawing.Point(20, 25);
			this.rbWord.Name = "rbWord";
			this.rbWord.Size = new System.Drawing.Size(51, 17);
			this.rbWord.TabIndex = 11;
			this.rbWord.TabStop = true;
			this.rbWord.Text = "Word";
			this.rbWord.UseVisualStyleBackColor = true;
			this.rbWord.CheckedChanged += new System.EventHandler(this.DataReception_OptionChanged);
			// 
			// lblSigmaStudio
			// 
			this.lblSigmaStudio.AutoSize = true;
			this.lblSigmaStudio.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSigmaStudio.Location = new System.Drawing.Point(24, 484);
			this.lblSigmaStudio.Name = "lblSigmaStudio";
			this.lblSigmaStudio.Size = new System.Drawing.Size(178, 31);
			this.lblSigmaStudio.TabIndex = 59;
			this.lblSigmaStudio.Text = "Sigma Studio";
			// 
			// lblCaption
			// 
			this.lblCaption.AutoSize = true;
			this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCaption.Location = new System.Drawing.Point(199, 497);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(153, 16);
			this.lblCaption.TabIndex = 60;
			this.lblCaption.Text = "Hardware settings for ";
			// 
			// gbVersion
			// 
			this.gbVersion.Controls.Add(this.cbVersion);
			this.gbVersion.Location = new System.Drawing.Point(470, 405);
			this.gbVersion.Name = "gbVersion";
			this.gbVersion.Size = new System.Drawing.Size(230, 45);
			this.gbVersion.TabIndex = 61;
			this.gbVersion.TabStop = false;
			this.gbVersion.Text = "Version Check";
			// 
			// cbVersion
			// 
			this.cbVersion.AutoSize = true;
			this.cbVersion.Location = new System.Drawing.Point(23, 19);
			this.cbVersion.Name = "cbVersion";
			this.cbVersion.Size = new System.Drawing.Size(132, 17);
			this.cbVersion.TabIndex = 0;
			this.cbVersion.Text = "Bypass Version Check";
			this.cbVersion.UseVisualStyleBackColor = true;
			this.cbVersion.CheckedChanged += new System.EventHandler(this.BypassVersion_OptionChanged);
			// 
			// gbBypass
			// 
			this.gbBypass.Controls.Add(this.cbBypass);
			this.gbBypass.Location = new System.Drawing.Point(720, 405);
			this.gbBypass.Name = "gbBypass";
			this.gbBypass.Size = new System.Drawing.Size(230, 45);
			this.gbBypass.TabIndex = 62;
			this.gbBypass.TabStop = false;
			this.gbBypass.Text = "Schematic Option";
			// 
			// cbBypass
			// 
			this.cbBypass.AutoSize = true;
			this.cbBypass.Location = new System.Drawing.Point(23, 19);
			this.cbBypass.Name = "cbBypass";
			this.cbBypass.Size = new System.Drawing.Size(113, 17);
			this.cbBypass.TabIndex = 0;
			this.cbBypass.Text = "Bypass Schematic";
			this.cbBypass.UseVisualStyleBackColor = true;
			this.cbBypass.CheckedChanged += new System.EventHandler(this.SchematicBypass_OptionChanged);
			// 
			// cbInOutMode
			// 
			this.cbInOutMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbInOutMode.FormattingEnabled = true;
			this.cbInOutMode.Location = new System.Drawing.Point(25, 20);
			this.cbInOutMode.Name = "cbInOutMode";
			this.cbInOutMode.Size = new System.Drawing.Size(225, 21);
			this.cbInOutMode.TabIndex = 63;
			this.cbInOutMode.SelectionChangeCommitted += new System.EventHandler(this.InOutSelection_SelectedChangeCommitted);
			// 
			// cbAPIVersion
			// 
			this.cbAPIVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAPIVersion.FormattingEnabled = true;
			this.cbAPIVersion.Location = new System.Drawing.Point(25, 20);
			this.cbAPIVersion.Name = "cbAPIVersion";
			this.cbAPIVersion.Size = new System.Drawing.Size(130, 21);
			this.cbAPIVersion.TabIndex = 65;
			this.cbAPIVersion.SelectedIndexChanged += new System.EventHandler(this.cbAPIVersion_SelectedIndexChanged);
			// 
			// gbAPIVer
			// 
			this.gbAPIVer.Controls.Add(this.cbAPIVersion);
			this.gbAPIVer.Location = new System.Drawing.Point(470, 465);
			this.gbAPIVer.Name = "gbAPIVer";
			this.gbAPIVer.Size = new System.Drawing.Size(180, 50);
			this.gbAPIVer.TabIndex = 66;
			this.gbAPIVer.TabStop = false;
			this.gbAPIVer.Text = "API Option";
			// 
			// gbInOutMode
			// 
			this.gbInOutMode.Controls.Add(this.cbInOutMode);
			this.gbInOutMode.Location = new System.Drawing.Point(670, 467);
			this.gbInOutMode.Name = "gbInOutMode";
			this.gbInOutMode.Size = new System.Drawing.Size(280, 50);
			this.gbInOutMode.TabIndex = 67;
			this.gbInOutMode.TabStop = false;
			this.gbInOutMode.Text = "Schematic Mode";
			// 
			// SharcICForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size(980, 539);
			this.Controls.Add(this.gbInOutMode);
			this.Controls.Add(this.gbAPIVer);
			this.Controls.Add(this.gbBypass);
			this.Controls.Add(this.gbVersion);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.lblSigmaStudio);
			this.Controls.Add(this.tbStateAddr);
			this.Controls.Add(this.gbDataReception);
			this.Controls.Add(this.gbRead);
			this.Controls.Add(this.gbAddress);
			this.Controls.Add(this.gbMonitor);
			this.Controls.Add(this.gbVISA);
			this.Controls.Add(this.gbPrecision);
			this.Controls.Add(this.gbMemSize);
			this.Controls.Add(this.gbChannelCount);
			this.Controls.Add(this.gbIOChannels);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SharcICForm";
			this.Text = "SigmaStudio Hardware Settings";
			this.Enter += new System.EventHandler(this.Sharc2146xReg_Enter);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Sharc2146xReg_Layout);
			this.gbPrecision.ResumeLayout(false);
			this.gbPrecision.PerformLayout();
			this.gbMemSize.ResumeLayout(false);
			this.gbMemSize.PerformLayout();
			this.gbChannelCount.ResumeLayout(false);
			this.gbChannelCount.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudOPCh)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudIPCh)).EndInit();
			this.gbIOChannels.ResumeLayout(false);
			this.gbIOChannels.PerformLayout();
			this.gbVISA.ResumeLayout(false);
			this.gbVISA.PerformLayout();
			this.gbAddress.ResumeLayout(false);
			this.gbAddress.PerformLayout();
			this.gbMonitor.ResumeLayout(false);
			this.gbMonitor.PerformLayout();
			this.gbRead.ResumeLayout(false);
			this.gbRead.PerformLayout();
			this.gbDataReception.ResumeLayout(false);
			this.gbDataReception.PerformLayout();
			this.gbVersion.ResumeLayout(false);
			this.gbVersion.PerformLayout();
			this.gbBypass.ResumeLayout(false);
			this.gbBypass.PerformLayout();
			this.gbAPIVer.ResumeLayout(false);
			this.gbInOutMode.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
