// Stand-in for the host's Analog.ADIUSBi: the USBi adapter's direct write, used for the boot
// stream. It hands the bytes to the board stand-in (Analog.BaseLib.Channel.USBiBoard).
using Analog.BaseLib.Channel;

namespace Analog.ADIUSBi
{
    public class ADIUSBi
    {
        public enum CommsFormat { I2C, SPI }

        public static class USBi
        {
            /// <summary>Sends a header byte and data bytes to the chip, as the boot path does.</summary>
            public static bool WriteData(ref byte[] buffer, int size, int regByteLength, CommsFormat format, byte header, int chipId)
            {
                return USBiBoard.Default.WriteBoot(chipId, header, buffer, size);
            }
        }
    }
}
