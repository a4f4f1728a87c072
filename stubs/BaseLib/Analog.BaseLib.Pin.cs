// Stand-in for the host's Analog.BaseLib.Pin: BasePin, a Go port on a block, with the pin enums
// in every spelling the callers use.
using System;
using Northwoods.Go;

namespace Analog.BaseLib.Pin
{
    [Serializable]
    public class BasePin : GoPort
    {
        public enum PinDirection { Input, Output }

        public enum PinSignal { Audio, Control }

        public enum PinData { Float, Fixed, Control }
    }
}
