/*
 * Holds the data the designer passes around: table and parameter descriptions, a block's pin
 * counts and pin labels, growth limits, control-event bindings, and the inputs and outputs of a
 * plugin build. CellProperties is the class with behaviour; it rebuilds its pin collection from
 * pin arrays and label lists. ParamInfo creates a TableInfo when a parameter is a table.
 * DLLBuilderInfo gathers GrowthInfo, AlgControlEventData and the other holders into one object,
 * and its constructor leaves most of its collections null for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.CodeDom;

namespace SharcDesigner
{
	/// <summary>
	/// Describes a table parameter by its name and point count. TitleText wraps the same field that
	/// the constructor fills from title, and both name lists start empty.
	/// </summary>
	public class TableInfo
	{
		public string Name;
		public bool Incremented;
		public int Points;
		private string titletext;
		public string NameList;
		public string NameListLong;

		public string TitleText
		{
			get { return titletext; }
			set { titletext = value; }
		}

		public TableInfo(string name, int points, bool incremented,
			string title)
		{
			Name = name;
			Points = points;
			Incremented = incremented;
			titletext = title;
			NameList = "";
			NameListLong = "";
		}
	}

	/// <summary>
	/// Exposes read-only pin and module facts to a property grid. Values change only through
	/// ClearValues, SetValues and SetMaxValues, and each of these also rebuilds the pin collection.
	/// </summary>
	public class CellProperties
	{
		private int _numIP=0;
		private int _numOP=0;
		private int _numSM=0;
		private int _numPM=0;
		private string _processor;
		private string _library;
		private string _module;
		private bool _isswc=false;
		private int _maxIP=0;
		private int _maxOP=0;
		private PinCollection _inoutpins;

		/// <summary>
		/// This is nonzero only after SetMaxValues; SetValues leaves the previous maxima as they
		/// were.
		/// </summary>
		[Browsable(false)]
		public int MaxIP
		{
			get { return _maxIP; }
		}

		[Browsable(false)]
		public int MaxOP
		{
			get { return _maxOP; }
		}

		[Category("Misc")]
		[DefaultValue("N/A")]
		[Description("Name of the selected external module")]
		public string ModuleName
		{
			get{return this._module;}
		}

		[DefaultValue("N/A")]
		[Description("Input DLM(s) for building the plugin DLL")]
		[Category("Misc")]
		public string FileName
		{
			get
			{
				return this._library;
			}
		}

		[Browsable(false)]
		[Category("Misc")]
		[DefaultValue("N/A")]
		[Description("Target processor family")]
		public string ProcessorFamily
		{
			get
			{
				return this._processor;
			}
		}

		[Browsable(false)]
		[DefaultValue("N/A")]
		[Category("Misc")]
		[Description("Is code built with VISA")]
		public bool ShortWordCode
		{
			get
			{
				return this._isswc;
			}
		}

		[Category("I/O Pins")]
		[Description("Number of input pins on the block")]
		public int Input
		{
			get{return this._numIP;}
		}

		[Category("I/O Pins")]
		[Description("Number of output pins on the block")]
		public int Output
		{
			get{return this._numOP;}
		}

		/// <summary>
		/// Being private, this property stays out of a property grid, which lists only public
		/// properties.
		/// </summary>
		private int Data32
		{
			get{return this._numSM;}
		}

		private int Parameter
		{
			get{return this._numPM;}
		}

		[Category("I/O Pins")]
		[TypeConverter(typeof(PinCollectionConverter))]
		public PinCollection PinLabel
		{
			get{return this._inoutpins;}
		}

		/// <summary>
		/// The pin collection is created once here and is only cleared and refilled afterwards, so
		/// PinLabel always returns the same collection object.
		/// </summary>
		public CellProperties()
		{
			this._inoutpins = new PinCollection();
		}

		/// <summary>
		/// A copy of other with its own pins, so labels edited in the property grid stay with the
		/// copy.
		/// </summary>
		public CellProperties(CellProperties other)
		{
			this._numIP = other._numIP;
			this._numOP = other._numOP;
			this._numSM = other._numSM;
			this._numPM = other._numPM;
			this._processor = other._processor;
			this._library = other._library;
			this._module = other._module;
			this._isswc = other._isswc;
			this._maxIP = other._maxIP;
			this._maxOP = other._maxOP;
			this._inoutpins = new PinCollection();
			for (int i = 0; i < other._inoutpins.Count; i++)
			{
				InOutPin p = new InOutPin(other._inoutpins[i].Index, other._inoutpins[i].IsInput);
				p.Label = other._inoutpins[i].Label;
				this._inoutpins.Add(p);
			}
		}

		public void ClearValues()
		{
			this._numIP = 0;
			this._numOP = 0;
			this._numSM = 0;
			this._numPM = 0;
			this._maxIP = 0;
			this._maxOP = 0;
			this._processor = string.Empty;
			this._library = string.Empty;
			this._module = string.Empty;
			this._isswc = false;
			this._inoutpins.Clear();
		}

		/// <summary>
		/// Pin counts come only from the array lengths, with null counting as zero; the array
		/// contents are ignored. Labels come from one combined list, inputs first and then outputs.
		/// With 2 inputs, 1 output and labels [a,b,c], input pins 0 and 1 get a and b, and output
		/// pin 0 gets c. A pin whose index lies beyond the list keeps the label set by InOutPin's
		/// constructor.
		/// </summary>
		public void SetValues(int[] IPPins, int[] OPPins, int DataMem, int ParamMen,
			string Processor, string library, string module,
			System.Collections.ArrayList pinlabel, bool VISA)
		{
			int ipPinCount,opPinCount;
			if(IPPins == null)
				this._numIP = 0;
			else
				this._numIP = IPPins.Length;
			if(OPPins == null)
				this._numOP = 0;
			else
				this._numOP = OPPins.Length;
			this._inoutpins.Clear();
			this._numSM = DataMem;
			this._numPM = ParamMen;
			this._processor = Processor;
			this._library = library;
			this._module = module;
			this._isswc = VISA;
			for(ipPinCount=0;ipPinCount<this._numIP;ipPinCount++)
			{
				InOutPin p=new InOutPin(ipPinCount,true);
				if((pinlabel != null) && (pinlabel.Count > ipPinCount))
					p.Label = (string) pinlabel[ipPinCount];
				this._inoutpins.Add(p);
			}
			for(opPinCount=0;opPinCount<this._numOP;opPinCount++)
			{
				InOutPin p = new InOutPin(opPinCount,false);
				if((pinlabel != null) && (pinlabel.Count > (opPinCount+this._numIP)))
					p.Label = (string)pinlabel[opPinCount+this._numIP];
				this._inoutpins.Add(p);
			}
		}

		/// <summary>
		/// Pins are created up to MaxIPPin and MaxOPPin; the array lengths only set Input and
		/// Output. Input and output labels come from separate lists, each indexed from zero. With
		/// MaxIPPin 3 and pinlabelIn [x], input pin 0 is labelled x, and pins 1 and 2 keep their
		/// constructor label.
		/// </summary>
		public void SetMaxValues(int[] IPPins, int[] OPPins, int DataMem, int ParamMen,
			string Processor, string library, string module,
			System.Collections.ArrayList pinlabelIn, System.Collections.ArrayList pinLableOut, 
			bool VISA, int MaxIPPin, int MaxOPPin)
		{
			int ipPinCount,opPinCount;
		
			if(IPPins == null)
				this._numIP = 0;
			else
				this._numIP = IPPins.Length;
			if(OPPins == null)
				this._numOP = 0;
			else
				this._numOP = OPPins.Length;
			this._inoutpins.Clear();
			this._numSM = DataMem;
			this._numPM = ParamMen;
			this._processor = Processor;
			this._library = library;
			this._module = module;
			this._isswc = VISA;
			this._maxIP = MaxIPPin;
			this._maxOP = MaxOPPin;

			for(ipPinCount=0;ipPinCount < MaxIPPin; ipPinCount++)
			{
				InOutPin p=new InOutPin(ipPinCount,true);
				if((pinlabelIn != null) && (pinlabelIn.Count > ipPinCount))
					p.Label = (string) pinlabelIn[ipPinCount];
				this._inoutpins.Add(p);
			}
			for(opPinCount = 0;opPinCount < MaxOPPin; opPinCount++)
			{
				InOutPin p=new InOutPin(opPinCount,false);
				if((pinLableOut != null) && (pinLableOut.Count > opPinCount))
					p.Label = (string) pinLableOut[opPinCount];
				this._inoutpins.Add(p);
			}
		}
	}

	/// <summary>
	/// Holds growth limits behind read-only properties; a new instance reports zero for every limit
	/// and false for both flags.
	/// </summary>
	public class GrowthInfo
	{
		private int _mingrowth = 0;
		private int _maxgrowth = 0;
		private int _ctrlgrowth = 0;
		private int _ipgrowth = 0;
		private int _opgrowth = 0;
		private bool _growable = false;
		private bool _ctrlgrowable = false;

		public int MinGrowth{get{return this._mingrowth;}}
		public int MaxGrowth{get{return this._maxgrowth;}}
		public int CtrlGrowth{get{return this._ctrlgrowth;}}
		public int InputGrowth{get{return this._ipgrowth;}}
		public int OutputGrowth{get{return this._opgrowth;}}
		public bool Growable{get{return this._growable;}}
		public bool CtrlGrowable{get{return this._ctrlgrowable;}}

		public GrowthInfo()
		{
			this._growable = false;
			this._ctrlgrowable = false;
		}

		/// <summary>
		/// Growth from the settings pane. mode is None=1, Single=0, Horizontal=2 or Multiple=3 and
		/// is kept as CtrlGrowth; any mode but None makes the cell growable, and Multiple also
		/// grows its controls.
		/// </summary>
		public GrowthInfo(int min, int max, int mode, int ip, int op)
		{
			this._mingrowth = min;
			this._maxgrowth = max;
			this._ctrlgrowth = mode;
			this._ipgrowth = ip;
			this._opgrowth = op;
			this._growable = mode != 1;
			this._ctrlgrowable = mode == 3;
		}
	}

	public class ParamInfo
	{
		public TableInfo TblInfo;
		public string Name;
		public bool IsFloat;
		public bool IsTable;
		public int IntBits;
		public int DecBits;
		public int ParamOffset;
		public string Formula;

		/// <summary>
		/// Spaces in the name become underscores. A total bit width of zero marks a floating-point
		/// parameter: intwidth 0 and fracwidth 0 give IsFloat true, while 1 and 31 give false. A
		/// tablesize of 2 or more makes the parameter a table, and its TableInfo uses the
		/// unmodified method text as both name and title.
		/// </summary>
		public ParamInfo(string method, int tablesize, int intwidth,
			int fracwidth, int offset)
		{
			ParamOffset = offset;
			Name = method.Replace(' ','_');
			IntBits = intwidth;
			DecBits = fracwidth;
			Formula = string.Empty;
			if ((intwidth + fracwidth) == 0)
				IsFloat = true;
			else
				IsFloat = false;
			if(tablesize >= 2)
			{
				IsTable = true;
				TblInfo = new TableInfo(method, tablesize,
					false, method);
			}
			else
				IsTable = false;
		}

		/// <summary>
		/// For a formula parameter, the name is kept as given, spaces included. The other fields
		/// keep their defaults, so TblInfo is null and IsFloat and IsTable are false.
		/// </summary>
		public ParamInfo(string method, string formula)
		{
			Name = method;
			Formula = formula;
		}
	}

	/// <summary>
	/// Records how one control event is bound. A new instance counts as a parameter event of type
	/// Event, and ToString returns the event name so that lists display it.
	/// </summary>
	public class AlgControlEventData
	{
		public string _eventName;
		public string _controlName;
		public string _controlTypeName;
		public string _uiDataName;
		public string _propertyName;
		public string _rtControlName;
		public bool _isParamEvent;
		public string _eventType;

		public AlgControlEventData()
		{
			_isParamEvent = true;
			_eventType = "Event";
		}

		public override string ToString()
		{
			return _eventName;
		}
	}

	public class DLLBuilderInfo
	{
		/// <summary>The values of paramArrangeType: Interleave is 0, any other arrangement 1.</summary>
		public static class ParamArrangeType
		{
			public const int PAT_Interleave = 0;
			public const int PAT_Trace = 1;
		}

		//Cell Properties
		public string cellName;
		public string toolboxCategory;
		public string treetoolboxCategory;
		public string description;
		public string tooltip;
		public string cellfriendlyName;
		public string algfriendlyName;
		public GrowthInfo aGrowthInfoA;
		public GrowthInfo aGrowthInfoB;
		public string stackType;
		public string precision;
		public int paramArrangeType;
		public bool bPinLabelScheme;
		public List<Analog.BaseLib.IC.Package> aParamPacks;

		//Runtime(ALM) Info
		public Dictionary<string, double> rtParameters;
		public Dictionary<string, double> rtBuffers;
		public Dictionary<string, List<string>> rtParamDependencies;
		public Dictionary<string, List<string>> rtBufferDependencies;
		public Dictionary<string, List<string>> rtSizeParamDependencies;
		public Dictionary<string, List<string>> rtSizeBufferDependencies;

		public string paramMem;
		public string stateMem;
		public string extPreStateMem;
		public string stateBMem;
		public string stateCMem;
		public string scratchDMMem;
		public string scratchPMMem;

		//Build Output
		public string AIProductName;
		public string AIDescription;
		public string AIVersion;
		public string AICopyright;
		public System.Collections.ArrayList AICompVersions;
		public System.Collections.ArrayList aCode;
		public System.Collections.ArrayList aCodeB;
		public System.Collections.ArrayList aRelInfo;
		public System.Collections.ArrayList aDtaSectCodeRelInfo;
		public System.Collections.ArrayList aDtaSectDataRelInfo;
		public System.Collections.ArrayList aGlobTab;
		public System.Collections.ArrayList aGlobTabB;
		public System.Collections.ArrayList aGlobBuff;
		public Byte[] aDLM;
		public Byte[] aDLM_SWC;
		public List<string> aDPSs;
		public bool bIsVISA;
		public bool IsBlockProcessing;
		public Int64 nInitCodeOffset;
		public System.Collections.ArrayList aExtSymbols;
		public System.Collections.ArrayList aPinLabel;
		public System.Collections.ArrayList aInPinLabel;
		public System.Collections.ArrayList aOutPinLabel;
		public Dictionary<string, int> ins_and_outs;

		//Visual Elements
		public System.CodeDom.CodeCompileUnit ctrlCompileUnit;
		public string ctrlName;
		public List<AlgControlEventData> algControlEvents;

		public string assemblyCode;

		/// <summary>
		/// Strings start empty except stackType and precision, and nInitCodeOffset starts at -1.
		/// Every collection, array, GrowthInfo and compile unit stays null until a caller assigns
		/// it.
		/// </summary>
		public DLLBuilderInfo()
		{
			cellName = string.Empty;
			toolboxCategory = string.Empty;
			treetoolboxCategory = string.Empty;
			description = string.Empty;
			tooltip = string.Empty;
			cellfriendlyName = string.Empty;
			algfriendlyName = string.Empty;
			stackType = "ParamMem";
			precision = "Parameters";
			nInitCodeOffset = -1;
			ctrlName = string.Empty;
			assemblyCode = string.Empty;
		}
	}
}
