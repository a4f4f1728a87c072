// Stand-in for the host's Analog.BaseLib.Pin: BasePin, a Go port on a block, with the pin enums
// holding every member name their callers use.
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;
using Northwoods.Go;

namespace Analog.BaseLib.Pin
{
    /// <summary>A link between two pins, as the host draws it.</summary>
    [Serializable]
    public class BaseLink : GoLink, IBaseLink
    {
        private static int count;
        /// <summary>The wire's name on the schematic (unique per run).</summary>
        public string Name = "Link" + (++count);

        public BaseLink(BasePin from, BasePin to)
        {
            FromPort = from;
            ToPort = to;
        }

        public IGoPort GetOtherPort(IGoPort port) => port == FromPort ? ToPort : FromPort;
    }

    [Serializable]
    public class BasePin : GoPort, ISerializable
    {
        public enum PinDirection { Input, Output }

        public enum PinSignal { Audio, Control, ANALOG, Analog, Bitstream, ByRef, CHARACTER, DIGITAL, Digital, IQ, None, POS, Tempo_Int, generic, sTypeAnalog }

        public enum PinData { Float, Fixed, Control, Audio, AUDIO, Audio32_PCMx, BOTH, BitStream, Byte, COMPLEX, Chained, Circular, Complex, Cont, DATA_FLOAT, Data, FLOAT, FixedIntegerData, Float32, Int, Int32, Int32_Digital, PCM, PCM48, Parameter, REAL, Short, Simd, Single, Type1Fixed, _16Bit, dTypeAudio, u4_Digital,
            CONSTANT, CarryCellSize, Const, DATA, DATA_NEWSEL, DATA_SIGMA, DTData, EXTDATA, Ext_Aud, FLOAT64, Fix32, Fixed32, FixedType, INT, Init, IntVar, Linear, PARAMETER, PAccumulate, PAnalog, PM_static, Param, Pick, PinData40, Real, Sample, Stereo, Uint32, UserPin, VALUE, Value, float_data, int_data, Address, Array, BLOCK, Bit32, DSPFIX32, Data32N, Disale, FIX32COEFF, Fix, FixInt, NIL, STATE, Standard, State, Variable, Wave, fix, ulong_precision }

        protected PinDirection _direction;
        protected PinSignal _signal;
        protected PinData _data;
        protected int _pinAlgIdx;
        private bool active = true;
        private string name = "";
        [NonSerialized]
        private BaseAlgorithm algorithm;
        /// <summary>The transfer function at this pin (frequency response), filled by CalculateTF.</summary>
        public ComplexArr TFarr;
        public string GPToolTipName = "";
        public Pen Pen = Pens.Black;

        public BasePin(PinDirection dir, PinSignal signal, PinData data, int pinAlgIdx)
        {
            _direction = dir;
            _signal = signal;
            _data = data;
            _pinAlgIdx = pinAlgIdx;
        }

        public BasePin(SerializationInfo info, StreamingContext context)
        {
            _direction = (PinDirection)info.GetValue("Direction", typeof(PinDirection));
            _signal = (PinSignal)info.GetValue("Signal", typeof(PinSignal));
            _data = (PinData)info.GetValue("Data", typeof(PinData));
            name = info.GetString("Name");
            active = info.GetBoolean("Active");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Direction", _direction);
            info.AddValue("Signal", _signal);
            info.AddValue("Data", _data);
            info.AddValue("Name", name);
            info.AddValue("Active", active);
        }

        public PinDirection Direction => _direction;

        public PinSignal Signal => _signal;

        public PinData Data => _data;

        public bool Active
        {
            get => active;
            set => active = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public string ToolTipName => string.IsNullOrEmpty(GPToolTipName) ? name : GPToolTipName;

        public BaseAlgorithm Algorithm
        {
            get => algorithm;
            set => algorithm = value;
        }

        /// <summary>Hands this pin's transfer function to every linked pin and recalculates their algorithms.</summary>
        public void SendToOpposedPin()
        {
            foreach (IGoLink l in Links)
            {
                BasePin other = (l.FromPort == this ? l.ToPort : l.FromPort) as BasePin;
                if (other == null) continue;
                other.TFarr = TFarr;
                other.Algorithm?.CalculateTF();
            }
        }

        /// <summary>The pin's first link, or null when it is not linked.</summary>
        public BaseLink Link
        {
            get
            {
                foreach (IGoLink l in Links)
                    return l as BaseLink;
                return null;
            }
        }

        /// <summary>Takes the name, index and tooltip given in an editor and redraws the pin.</summary>
        public void UpdateFromEditor(string name, int pinAlgIdx, string toolTip)
        {
            this.name = name;
            _pinAlgIdx = pinAlgIdx;
            GPToolTipName = toolTip;
            InvalidateViews();
        }

        /// <summary>The algorithm at the other end of this pin's first link, if any.</summary>
        public BaseAlgorithm LinkedAlg
        {
            get
            {
                foreach (IGoLink l in Links)
                {
                    IGoPort other = l.FromPort == this ? l.ToPort : l.FromPort;
                    return (other as BasePin)?.Algorithm;
                }
                return null;
            }
        }
    }

    /// <summary>Marks pins that take several links.</summary>
    public interface IAcceptMultipleLinks
    {
    }

    /// <summary>A link as pins see it.</summary>
    public interface IBaseLink : IGoLink
    {
        IGoPort GetOtherPort(IGoPort port);
    }

    /// <summary>An algorithm's pins as the host hands them out: a view of its pin list indexed as BasePin.</summary>
    public class PinList : IList
    {
        private readonly ArrayList pins;

        public PinList(ArrayList pins)
        {
            this.pins = pins;
        }

        public BasePin this[int index]
        {
            get => (BasePin)pins[index];
            set => pins[index] = value;
        }

        object IList.this[int index]
        {
            get => pins[index];
            set => pins[index] = value;
        }

        public int Count => pins.Count;
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public bool IsSynchronized => false;
        public object SyncRoot => pins.SyncRoot;
        public int Add(object value) => pins.Add(value);
        public void Clear() => pins.Clear();
        public bool Contains(object value) => pins.Contains(value);
        public void CopyTo(Array array, int index) => pins.CopyTo(array, index);
        public IEnumerator GetEnumerator() => pins.GetEnumerator();
        public int IndexOf(object value) => pins.IndexOf(value);
        public void Insert(int index, object value) => pins.Insert(index, value);
        public void Remove(object value) => pins.Remove(value);
        public void RemoveAt(int index) => pins.RemoveAt(index);
    }
}
