// Stand-in for the host's Analog.BaseLib.IC: BaseIC (an IC node on the schematic), the Package
// family that carries values to an IC, PackageReturn, and the IC marker interfaces and attributes.
// BaseIC.Write/Read address each package (SetAddress) and route it to the hardware driver the host
// connected (Driver); a reply read back is handed to the IC's DataReady when it implements
// IReadCallback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Channel;
using Analog.BaseLib.HWCommsCallback;
using Northwoods.Go;

namespace Analog.BaseLib.IC
{
    /// <summary>Package access modes (Package.mode): a write is sent as one continuous block.</summary>
    public static class AccessModes
    {
        public const int Write = 0;
    }

    /// <summary>An IC on the schematic: its address map, program and parameter data and the link to the hardware.</summary>
    [Serializable]
    public abstract class BaseIC : GoNode, ISerializable
    {
        /// <summary>The document the IC sits in (the host's document implements IDesignDoc).</summary>
        public GoDocument _doc;
        public bool _is_frozen;
        protected int _maxAddressMapSize;
        protected Hashtable _proptable;
        protected Hashtable addressMap = new Hashtable();
        protected ArrayList otherpacks = new ArrayList();
        public Package Programdata = new Package(null, null, 0, 0);
        public Package Paramdata = new Package(null, null, 0, 0);
        public Form[] forms;
        public Form regwin;
        public Control panelCtrl;
        public bool DEBUG;
        public bool enablessnidDyColumnForUSB;
        /// <summary>The host's version as a number (2.1.0 gives 210), from the entry assembly.</summary>
        public int SIGMASTUDIOVERSION
        {
            get
            {
                Version v = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0);
                return v.Major * 100 + v.Minor * 10 + Math.Max(0, v.Build);
            }
        }
        private int icBlockSize = 1;
        private string name = "";

        /// <summary>The hardware driver the host connected to this IC; null while no board is connected.</summary>
        public HWDriver Driver;

        protected BaseIC()
        {
        }

        protected BaseIC(SerializationInfo info, StreamingContext context)
        {
            name = info.GetString("Name");
            Text = info.GetString("Text");
            icBlockSize = info.GetInt32("ICBlockSize");
            _is_frozen = info.GetBoolean("IsFrozen");
            addressMap = (Hashtable)info.GetValue("AddressMap", typeof(Hashtable));
            Programdata = (Package)info.GetValue("Programdata", typeof(Package));
            Paramdata = (Package)info.GetValue("Paramdata", typeof(Package));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", name);
            info.AddValue("Text", Text);
            info.AddValue("ICBlockSize", icBlockSize);
            info.AddValue("IsFrozen", _is_frozen);
            info.AddValue("AddressMap", addressMap);
            info.AddValue("Programdata", Programdata);
            info.AddValue("Paramdata", Paramdata);
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public Hashtable AddressMap
        {
            get => addressMap;
            set => addressMap = value;
        }

        /// <summary>Puts one entry of the address map (an algorithm's base address, by key).</summary>
        public void AddressMapFill(string key, uint address)
        {
            addressMap[key] = address;
        }

        public ArrayList OtherPacks
        {
            get => otherpacks;
            set => otherpacks = value;
        }

        public virtual int ICBlockSize
        {
            get => icBlockSize;
            set => icBlockSize = value;
        }

        public bool DebugEnabled => DEBUG;

        /// <summary>The IC type's name as the host lists it (its Description attribute).</summary>
        public string TypeFriendlyName =>
            ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(GetType(), typeof(System.ComponentModel.DescriptionAttribute)))?.Description ?? GetType().Name;

        /// <summary>The full path of the schematic file the IC is in.</summary>
        public string WorkingSchematicName => (Document as Analog.BaseLib.Document)?.FileName ?? Document?.Name ?? "";

        /// <summary>True while a hardware link is connected, so reads and writes can reach the board.</summary>
        public bool AllowCommunication => Driver != null;

        /// <summary>The kind of hardware link the IC talks through (the connected driver's type name, or "None").</summary>
        public string GetInterfaceType() => Driver?.GetType().Name ?? "None";

        /// <summary>The host's feature (licence) check: this stand-in grants no feature.</summary>
        public bool IsFeatureAvailable(string feature)
        {
            return false;
        }

        /// <summary>Turns a package's local address into an absolute one; false stops the write.</summary>
        protected virtual bool SetAddress(Package pack)
        {
            return true;
        }

        public virtual bool Write(Package pack)
        {
            return Write(pack, false);
        }

        public virtual bool Write(Package pack, bool forceAllowCommunication)
        {
            if (pack == null || !SetAddress(pack))
                return false;
            if (pack.sender is Analog.BaseLib.Algorithm.BaseAlgorithm)
                KeepParameters(pack);
            if (Driver == null)
                return false;
            pack.chip = pack.chip ?? this;
            return Driver.Write(pack);
        }

        /// <summary>Keeps an algorithm's values in the parameter image (Paramdata) at their word address, for download.</summary>
        private void KeepParameters(Package pack)
        {
            int at = (int)pack.address * ParamWordLengthInBytes;
            if (Paramdata.values.Length < at + pack.values.Length)
            {
                byte[] grown = new byte[at + pack.values.Length];
                Array.Copy(Paramdata.values, grown, Paramdata.values.Length);
                Paramdata.values = grown;
            }
            Array.Copy(pack.values, 0, Paramdata.values, at, pack.values.Length);
        }

        public virtual bool Write(Package[] packs)
        {
            bool ok = true;
            foreach (Package p in packs)
                ok &= Write(p);
            return ok;
        }

        public virtual bool Read(Package pack)
        {
            return Read(pack, false);
        }

        public virtual bool Read(Package pack, bool forceAllowCommunication)
        {
            if (Driver == null)
                return false;
            pack.chip = pack.chip ?? this;
            PackageReturn ret = Driver.Read(pack);
            if (this is IReadCallback cb)
                cb.DataReady(ret);
            if (pack.sender is IReadCallback acb && pack.sender != this)
                acb.DataReady(ret);
            if (pack.sender is BaseAlgorithm alg && ret != null)
                alg.ReadCallBack(ret);
            return ret != null && ret.ReturnData != null;
        }

        public virtual bool UpdateICControlProperties(string cmd, object arg) => false;
        public virtual int ReadTargetStatus(string cmd) => -1;
        public virtual bool DownLoad() => false;
        public virtual void SendParameterInfo() { }
        public virtual bool BuildExternalModule(string input, string output) => false;
        public virtual void CheckPlugInCompatibility(List<string> aSchematicAssembly) { }
        public virtual bool BootTargetIC(string bootFile, ArrayList bootArgs) => false;
        public virtual Form[] GetICForms() => new Form[0];
        public virtual void UpdateFrozenState(bool IsFrozen) { _is_frozen = IsFrozen; }
        public virtual int GetPackWordLengthForAddress(int address) => 4;
        public virtual void MutePart() { }
        public virtual void UnmutePart() { }
        public virtual int OtherPackMaxLength => 0;
        public virtual int OtherPackWordLengthInBytes => 4;
        public virtual int ParamWordLengthInBytes => 4;
        public virtual void ReadMemoryAddresses(string filename) { }
        public virtual void ShowParticularICRegisters() { }
        protected virtual void CloseWindow(object sender, EventArgs evt) { }
    }

    /// <summary>A package of 32-bit fixed-point words (intWidth.fracWidth), one or more.</summary>
    [Serializable]
    public class FixInt32ArrayPackage : Package
    {
        protected int intbits, fracbits;
        private double[] doubles;

        public FixInt32ArrayPackage(object sender, object chip, string parameterName, int intWidth, int fracWidth, int numWord)
            : base(sender, chip, parameterName)
        {
            intbits = intWidth;
            fracbits = fracWidth;
            doubles = new double[numWord];
            values = new byte[4 * numWord];
        }

        /// <summary>The fixed-point format of the words.</summary>
        public FixIntFormat FixIntArray => new FixIntFormat(intbits, fracbits);

        public double[] DoubleValues
        {
            get => (double[])doubles.Clone();
            set
            {
                doubles = (double[])value.Clone();
                values = new byte[4 * doubles.Length];
                for (int i = 0; i < doubles.Length; i++)
                    PutWord(values, i, FixInt32Package.ToFixed(doubles[i], fracbits));
            }
        }
    }

    /// <summary>One 32-bit fixed-point word (intWidth.fracWidth).</summary>
    [Serializable]
    public class FixInt32Package : Package
    {
        protected int intbits, fracbits;
        private double doubleValue;

        public FixInt32Package(object sender, object chip, string parameterName, int intWidth, int fracWidth)
            : this(sender, chip, parameterName, intWidth, fracWidth, -1, "")
        {
        }

        public FixInt32Package(object sender, object chip, string parameterName, int intWidth, int fracWidth, int rep, string friendlyName)
            : base(sender, chip, parameterName)
        {
            intbits = intWidth;
            fracbits = fracWidth;
            FriendlyName = friendlyName;
            values = new byte[4];
        }

        /// <summary>The fixed-point format of the word.</summary>
        public FixIntFormat FixInt => new FixIntFormat(intbits, fracbits);

        /// <summary>Scales by 2^fracWidth and saturates to 32 bits.</summary>
        public static uint ToFixed(double v, int frac)
        {
            double s = Math.Round(v * Math.Pow(2, frac));
            if (s > int.MaxValue) s = int.MaxValue;
            if (s < int.MinValue) s = int.MinValue;
            return unchecked((uint)(int)s);
        }

        public double DoubleValue
        {
            get => doubleValue;
            set
            {
                doubleValue = value;
                PutWord(values, 0, ToFixed(value, fracbits));
            }
        }

        /// <summary>The value as the IC will hold it after fixed-point rounding.</summary>
        public double TruncatedValue => (int)ToFixed(doubleValue, fracbits) / Math.Pow(2, fracbits);
    }

    /// <summary>A fixed-point format: its Size gives the integer and fraction bits.</summary>
    public class FixIntFormat
    {
        public FixIntFormat(int integer, int fraction)
        {
            Size = new FixIntSize { Integer = integer, Fraction = fraction };
        }

        public FixIntSize Size { get; }
    }

    /// <summary>The integer and fraction bits of a fixed-point format.</summary>
    public struct FixIntSize
    {
        public int Integer;
        public int Fraction;
    }

    /// <summary>A package of 32-bit floating-point words.</summary>
    [Serializable]
    public class FloatArrayPackage : Package
    {
        private double[] doubles;

        public FloatArrayPackage(object sender, object chip, string parameterName, int numWord)
            : base(sender, chip, parameterName)
        {
            doubles = new double[numWord];
            values = new byte[4 * numWord];
        }

        public double[] DoubleValues
        {
            get => (double[])doubles.Clone();
            set
            {
                doubles = (double[])value.Clone();
                values = new byte[4 * doubles.Length];
                for (int i = 0; i < doubles.Length; i++)
                    PutWord(values, i, FloatPackage.ToWord(doubles[i]));
            }
        }
    }

    /// <summary>One 32-bit floating-point word.</summary>
    [Serializable]
    public class FloatPackage : Package
    {
        private double doubleValue;

        public FloatPackage(object sender, object chip, string parameterName)
            : base(sender, chip, parameterName)
        {
            values = new byte[4];
        }

        public FloatPackage(object sender, object chip, string parameterName, int rep)
            : this(sender, chip, parameterName)
        {
        }

        public FloatPackage(object sender, object chip, string parameterName, int rep, string friendlyName)
            : this(sender, chip, parameterName)
        {
            FriendlyName = friendlyName;
        }

        public static uint ToWord(double v) => BitConverter.ToUInt32(BitConverter.GetBytes((float)v), 0);

        public double DoubleValue
        {
            get => doubleValue;
            set
            {
                doubleValue = value;
                PutWord(values, 0, ToWord(value));
            }
        }

        /// <summary>The value as the IC will hold it (single precision).</summary>
        public double TruncatedValue => (float)doubleValue;
    }

    /// <summary>Marks an IC class as a block-processing IC.</summary>
    public interface IBlockIC
    {
        bool SupportsStream { get; }
        bool IsBlockDefault { get; }
        int NumBlockInputs { get; }
        int NumBlockOutput { get; }
        int AddBlockInput();
        int RemoveBlockInput();
        int AddBlockOutput();
        int RemoveBlockOutput();
        bool ReceiveOrderedBlockAlgorithms(ArrayList orderedblockalgs);
        ArrayList LinkedBlockCodeFromAlgorithms { get; set; }
    }

    /// <summary>Which algorithm interface an IC supports, its colour and its pin limits.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ICSupport : Attribute
    {
        public KnownColor Color;
        public Type AlgInterface;
        public int MinPins, MaxPins;

        public ICSupport(KnownColor color, Type algInterface, int minPins, int maxPins)
        {
            Color = color;
            AlgInterface = algInterface;
            MinPins = minPins;
            MaxPins = maxPins;
        }
    }

    /// <summary>An IC the host can compile a schematic for and download to.</summary>
    public interface IProgramableIC
    {
        bool Compile(ArrayList algorithmarray);
        int GetAvailableDataMemory();
        int GetAvailableParameterMemory();
        int GetAvailableProgramMemory();
        int InitialOtherPackAddress { get; }
        int InitialParameterAddress { get; }
        int InitialProgramAddress { get; }
        int MaxDataMemory { get; }
        int MaxParameterMemory { get; }
        int MaxProgramMemory { get; }
        int ProgramOpcodeLengthInBytes { get; }
        void ReadOtherCompilerInfo(string filename);
        void ReceiveICAlgorithmArray(ArrayList algorithmarray, string path);
        void ShowParticularICCompiler();
    }

    /// <summary>Marks algorithms that run on a SHARC 2146x IC.</summary>
    public interface ISharc46xDSP
    {
    }

    /// <summary>Marks algorithms that run on a SHARC IC.</summary>
    public interface ISharcDSP
    {
    }

    /// <summary>Values addressed to one IC: a name, an address, a mode and the bytes to write.</summary>
    [Serializable]
    public class Package
    {
        public object sender;
        public object chip;
        public uint address;
        /// <summary>The safe-load group a parameter package belongs to (0: none).</summary>
        public int deviceAddress;
        public int algbaseaddress;
        public int algbaseaddressoffset;
        public bool isstatic;
        public byte[] values = new byte[0];
        public object data;
        public int mode;
        public string parameterName = "";
        public string FriendlyName = "";
        public bool read;
        public bool capture = true;
        public bool export;
        public int RegisterByteLength = 4;
        /// <summary>Where a read's reply goes in the requester's parameter memory.</summary>
        public int ReadBackAddress;
        public int protocol;
        public ComStatus status;

        public Package(object sender, object chip, string parameterName)
        {
            this.sender = sender;
            this.chip = chip;
            this.parameterName = parameterName;
        }

        public Package(object sender, object chip, int address, int length)
        {
            this.sender = sender;
            this.chip = chip;
            this.address = (uint)address;
            values = new byte[length];
        }

        public Package(object sender, object chip, string parameterName, int rep)
            : this(sender, chip, parameterName)
        {
        }

        /// <summary>Writes one word into a byte array, most significant byte first, as the IC reads it.</summary>
        protected static void PutWord(byte[] dest, int index, uint word)
        {
            dest[4 * index] = (byte)(word >> 24);
            dest[4 * index + 1] = (byte)(word >> 16);
            dest[4 * index + 2] = (byte)(word >> 8);
            dest[4 * index + 3] = (byte)word;
        }
    }

    public enum PackageMode { ALWAYS, DefinedValue, IN, MP, MemMap, SinglewriteToParam, absolute }

    /// <summary>What a read brings back: the request's name, its decoded data and raw bytes.</summary>
    public class PackageReturn
    {
        public string Name;
        public Array ReturnData;
        public Array ReturnBytes;
    }

    /// <summary>The part number an IC or driver class stands for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PartNumber : Attribute
    {
        public string Number;

        public PartNumber(string number)
        {
            Number = number;
        }
    }

    /// <summary>The processor generation the host builds for (SHARC; SIGMA300 is the host's other DSP family).</summary>
    public static class Sharc
    {
        public static SharcVersion Version = SharcVersion.SHARC;
    }

    public enum SharcVersion { SHARC, SIGMA300 }
}
