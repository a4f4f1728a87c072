// Stand-in for the host's Analog.BaseLib.Algorithm: BaseAlgorithm, the base of every block
// placed on an IC, its repeaters and its attributes. Initialize does what the host does when a
// cell takes an algorithm: it makes the pins named by the Pins attribute through MakePin, makes
// the repeater, and names the pins.
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Analog.BaseLib.Cell;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace Analog.BaseLib.Algorithm
{
    /// <summary>The name the host's toolbox shows for an algorithm class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AlgFriendlyName : Attribute
    {
        public string Name;

        public AlgFriendlyName(string name)
        {
            Name = name;
        }

        public static AlgFriendlyName GetAttr(Type t) => (AlgFriendlyName)GetCustomAttribute(t, typeof(AlgFriendlyName));
    }

    /// <summary>The memory an algorithm reports using, by kind (words).</summary>
    [Serializable]
    public class AlgMemoryInfo
    {
        public int Memory32Used;
    }

    /// <summary>A block the host places on an IC: pins, repeat count, values in and code out.</summary>
    [Serializable]
    public abstract class BaseAlgorithm : ISerializable
    {
        protected string _text;
        protected BaseCell _cell;
        protected ArrayList _pins = new ArrayList();
        protected BaseRepeater _rep;
        public ArrayList algcontrols = new ArrayList();
        protected int _algCellIdx = -1;
        protected int blockSize = 1;
        [NonSerialized]
        private BaseIC dsp;
        private string dspName = "";
        private double fs = 48000;
        public bool HasFSBeenSet;
        public bool EnableTF = true;
        /// <summary>False while the host leaves the algorithm out of the compiled code.</summary>
        public bool CompileCode = true;
        /// <summary>The colour the host draws the block in.</summary>
        public System.Drawing.Color Color = System.Drawing.SystemColors.Control;
        /// <summary>The memory the algorithm reports using (words).</summary>
        public AlgMemoryInfo MemoryInfo = new AlgMemoryInfo();
        /// <summary>False while the host has the block switched off: it writes no values and gives no code.</summary>
        public bool Enabled = true;
        /// <summary>True once the host has asked a running download to stop.</summary>
        public bool Request_To_Break;
        /// <summary>True for the placeholder the host makes for a block whose plug-in it cannot load: it gives no code.</summary>
        public bool STUB;
        /// <summary>The host and protocol versions the block was written for.</summary>
        public string VersionSynergy = "", VersionProtocol = "";
        public StringBuilder MessageStr = new StringBuilder();

        protected BaseAlgorithm()
        {
            _rep = new BaseRepeater();
        }

        protected BaseAlgorithm(SerializationInfo info, StreamingContext context) : this()
        {
            _text = info.GetString("Text");
            dspName = info.GetString("DspName");
            _rep.RepeatCount = info.GetInt64("RepCount");
            blockSize = info.GetInt32("BlockSize");
            fs = info.GetDouble("FS");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Text", _text);
            info.AddValue("DspName", dspName);
            info.AddValue("RepCount", RepCount);
            info.AddValue("BlockSize", blockSize);
            info.AddValue("FS", fs);
        }

        public virtual string Text
        {
            get => _text;
            set => _text = value;
        }

        /// <summary>The IC the algorithm runs on: the IC named DspName in the cell's document.</summary>
        public virtual BaseIC Dsp
        {
            get
            {
                if (dsp == null && _cell?.Document != null)
                    foreach (Northwoods.Go.GoObject o in _cell.Document)
                        if (o is BaseIC ic && ic.Name == dspName)
                            dsp = ic;
                return dsp;
            }
            set => dsp = value;
        }

        /// <summary>The name the algorithm's module (function) has in generated code.</summary>
        public string ModuleText => _text;

        public string DspName
        {
            get => dspName;
            set => dspName = value;
        }

        /// <summary>True while the algorithm's cell is shown in a designer rather than on a schematic.</summary>
        public bool DesignMode => _cell != null && _cell.DesignMode;

        public string FriendlyName => AlgFriendlyName.GetAttr(GetType())?.Name ?? GetType().Name;

        public BaseCell Cell
        {
            get => _cell;
            set => _cell = value;
        }

        public PinList Pins => new PinList(_pins);

        public int PinCount => _pins.Count;

        public virtual long InputPinCount => PinsAttribute.GetAttr(GetType())?.Inputs ?? 0;

        public virtual long OutputPinCount => PinsAttribute.GetAttr(GetType())?.Outputs ?? 0;

        public int GetCurrentInputPins
        {
            get
            {
                int n = 0;
                foreach (BasePin p in _pins)
                    if (p.Direction == BasePin.PinDirection.Input) n++;
                return n;
            }
        }

        public int GetCurrentOutputPins
        {
            get
            {
                int n = 0;
                foreach (BasePin p in _pins)
                    if (p.Direction == BasePin.PinDirection.Output) n++;
                return n;
            }
        }

        public long RepCount
        {
            get => _rep.RepeatCount;
            set => _rep.RepeatCount = value;
        }

        public int CellIndex => _algCellIdx;

        public virtual int BlockSize
        {
            get => blockSize;
            set => blockSize = value;
        }

        public double FS
        {
            get => fs;
            set { fs = value; HasFSBeenSet = true; }
        }

        /// <summary>True while the IC is frozen: the block then sends no values.</summary>
        public bool Locked => Dsp != null && Dsp._is_frozen;

        public virtual RepeaterAttribute RepAttr => RepeaterAttribute.GetAttr(GetType()) ?? new RepeaterAttribute(1, 1);

        /// <summary>Makes one pin of the algorithm; subclasses choose its signal and data type.</summary>
        public virtual BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            BasePin p = new BasePin(dir, signal, data, _pins.Count);
            p.Algorithm = this;
            return p;
        }

        public void AddPin(BasePin pin)
        {
            pin.Algorithm = this;
            _pins.Add(pin);
            _cell?.Add(pin);
        }

        public void InsertPins(int index, BasePin pin)
        {
            pin.Algorithm = this;
            _pins.Insert(index, pin);
            _cell?.Add(pin);
        }

        /// <summary>What the host does when a cell takes the algorithm: pins from the Pins attribute, repeater, pin names.</summary>
        public virtual void Initialize(BaseCell cell, string sDspName, int iAlgCellIdx)
        {
            _cell = cell;
            dspName = sDspName;
            _algCellIdx = iAlgCellIdx;
            if (_pins.Count == 0)
            {
                // the block's own pins come before any repeat: the repeat count reads 0 meanwhile
                long repeats = RepCount;
                RepCount = 0;
                for (long i = 0; i < InputPinCount; i++)
                    AddPin(MakePin(BasePin.PinDirection.Input, BasePin.PinSignal.Audio, BasePin.PinData.Float));
                for (long i = 0; i < OutputPinCount; i++)
                    AddPin(MakePin(BasePin.PinDirection.Output, BasePin.PinSignal.Audio, BasePin.PinData.Float));
                RepCount = repeats;
            }
            _rep.Initialize(cell, this);
            for (int i = 0; i < _pins.Count; i++)
            {
                BasePin p = (BasePin)_pins[i];
                if (string.IsNullOrEmpty(p.Name))
                    p.Name = (_text ?? GetType().Name) + "_" + i;
            }
            SetToolTipPinName();
        }

        /// <summary>Sets the repeat count, adding one repeat's pins for each repeat beyond the first, as the attribute's pin growth says.</summary>
        internal void GrowRepeats(int count)
        {
            RepeaterAttribute rep = RepAttr;
            bool inputs = rep.InputGrowth != RepeaterAttribute.PinGrowth.None && rep.InputGrowth != RepeaterAttribute.PinGrowth.Stay;
            bool outputs = rep.OutputGrowth != RepeaterAttribute.PinGrowth.None && rep.OutputGrowth != RepeaterAttribute.PinGrowth.Stay;
            long outs = rep.OutputGrowth == RepeaterAttribute.PinGrowth.DoubleOut ? 2 * OutputPinCount : OutputPinCount;
            for (long r = RepCount; r < count; r++)
            {
                for (long i = 0; inputs && i < InputPinCount; i++)
                    AddPin(MakePin(BasePin.PinDirection.Input, BasePin.PinSignal.Audio, BasePin.PinData.Float));
                for (long i = 0; outputs && i < outs; i++)
                    AddPin(MakePin(BasePin.PinDirection.Output, BasePin.PinSignal.Audio, BasePin.PinData.Float));
            }
            RepCount = count;
            for (int i = 0; i < _pins.Count; i++)
                if (string.IsNullOrEmpty(((BasePin)_pins[i]).Name))
                    ((BasePin)_pins[i]).Name = (_text ?? GetType().Name) + "_" + i;
            SetToolTipPinName();
        }

        /// <summary>Tells the host that the block's memory sizes follow its repeat count (it asks the sizes again after each growth).</summary>
        protected void SetDynMemoryConfig()
        {
        }

        public virtual void SetToolTipPinName()
        {
        }

        public virtual bool SetOutputBufferSize(int nOutBufSize) => false;

        public virtual bool SetOutputBlockSize(int nPCMxBlocksize) => false;

        public virtual void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
        {
        }

        /// <summary>Values from the cell's controls for repeat number repcount.</summary>
        public virtual void ReceiveData(ArrayList arr, int repcount)
        {
        }

        /// <summary>A read the algorithm asked of its IC (Dsp.Read) comes back here.</summary>
        public virtual void ReadCallBack(PackageReturn packs)
        {
        }

        public virtual bool ReserveResources(int a) => true;

        public virtual void ReturnResources()
        {
        }

        /// <summary>Fills the output pins' transfer functions (TFarr) from the input pins'.</summary>
        public virtual void CalculateTF()
        {
        }

        public virtual bool SetFS() => true;

        public virtual void SetParamFlags()
        {
        }

        public virtual void FinishDeserialize()
        {
        }

        /// <summary>The block's code lines, as the IC's code generator emits them.</summary>
        public virtual ArrayList Code => new ArrayList();
    }

    /// <summary>A repeater: how many times the algorithm's pins and controls repeat, with its panel.</summary>
    [Serializable]
    public class BaseRepeater
    {
        private long count = 1;
        [NonSerialized]
        public Panel Panel;
        protected int index;

        public virtual long RepeatCount
        {
            get => count;
            set => count = value;
        }

        public virtual void Initialize(BaseCell cell, BaseAlgorithm alg)
        {
        }
    }

    /// <summary>Marks an algorithm class as a debug-only block (shown by the host in debug mode).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DebugAttr : Attribute
    {
        public bool Debug;

        public DebugAttr(bool debug)
        {
            Debug = debug;
        }
    }

    /// <summary>Marks an algorithm that processes blocks of samples.</summary>
    public interface IBlockAlg
    {
    }

    /// <summary>Marks an input algorithm.</summary>
    public interface IInput
    {
    }

    /// <summary>Marks an output algorithm.</summary>
    public interface IOutput
    {
    }

    /// <summary>An algorithm with two repeat counts, N and M.</summary>
    public interface IMultiRepeaterAlgorithm
    {
        long RepCountN { get; set; }
        long RepCountM { get; set; }
    }

    /// <summary>One of the two repeaters of a multi-repeater algorithm.</summary>
    [Serializable]
    public class MultiRepeater : BaseRepeater
    {
        /// <summary>Repeater 0 counts N (from 1); repeater 1 counts the M repeats beyond the first (from 0: M is its count + 1).</summary>
        public MultiRepeater(int index)
        {
            this.index = index;
            if (index == 1)
                RepeatCount = 0;
        }
    }

    /// <summary>The limits of the two repeat counts of a multi-repeater algorithm.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class MultiRepeaterAttribute : Attribute
    {
        public int MaxN, MaxM;

        public MultiRepeaterAttribute(int maxN, int maxM)
        {
            MaxN = maxN;
            MaxM = maxM;
        }

        public static MultiRepeaterAttribute GetAttr(Type t) => (MultiRepeaterAttribute)GetCustomAttribute(t, typeof(MultiRepeaterAttribute));
    }

    /// <summary>The names of an algorithm's input and output pins, for tooltips.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PinNameAtt : Attribute
    {
        public string[] InPinNames, OutPinNames;

        public PinNameAtt(string[] inPinNames, string[] outPinNames)
        {
            InPinNames = inPinNames;
            OutPinNames = outPinNames;
        }

        public static PinNameAtt GetAttr(Type t) => (PinNameAtt)GetCustomAttribute(t, typeof(PinNameAtt));
    }

    /// <summary>How many input and output pins an algorithm has for one repeat.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PinsAttribute : Attribute
    {
        public int Inputs, Outputs;

        public PinsAttribute(int inputs, int outputs)
        {
            Inputs = inputs;
            Outputs = outputs;
        }

        public static PinsAttribute GetAttr(Type t) => (PinsAttribute)GetCustomAttribute(t, typeof(PinsAttribute));
    }

    /// <summary>How an algorithm repeats: limits, control, code and pin growth.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RepeaterAttribute : Attribute
    {
        public enum RepeaterControl { Unaffected, FullControl, OneCtrMultAlg, Up_Down, Relaxed }

        [Flags]
        public enum RepeaterCode { NoCode = 0, Rerun = 1, Linear = 2, Power2 = 4 }

        public enum PinGrowth { None, Stay, Down, Right, Left, DoubleOut }

        public int Min, Max;
        public RepeaterControl RepeatControl;
        public RepeaterCode Code;
        public PinGrowth InputGrowth, OutputGrowth;

        public RepeaterAttribute(int min, int max)
            : this(min, max, RepeaterControl.Unaffected, RepeaterCode.NoCode, PinGrowth.None, PinGrowth.None)
        {
        }

        public RepeaterAttribute(int min, int max, RepeaterControl control, RepeaterCode code, PinGrowth inputGrowth, PinGrowth outputGrowth)
        {
            Min = min;
            Max = max;
            RepeatControl = control;
            Code = code;
            InputGrowth = inputGrowth;
            OutputGrowth = outputGrowth;
        }

        public static RepeaterAttribute GetAttr(Type t) => (RepeaterAttribute)GetCustomAttribute(t, typeof(RepeaterAttribute));
    }

    /// <summary>Where the host's toolbox tree lists an algorithm ("Folder.Sub").</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TreeToolBoxAtt : Attribute
    {
        public string Path;

        public TreeToolBoxAtt(string path)
        {
            Path = path;
        }

        public static TreeToolBoxAtt GetAttr(Type t) => (TreeToolBoxAtt)GetCustomAttribute(t, typeof(TreeToolBoxAtt));
    }
}
