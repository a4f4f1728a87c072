// Stand-in for the host's Analog.BaseLib.Channel: the hardware drivers an IC writes through.
// USBiHWDriver sends its framed bytes to the board stand-in (USBiBoard) and reads back what the
// board answers.
using System;
using System.Collections.Specialized;
using Analog.BaseLib.IC;

namespace Analog.BaseLib.Channel
{
    public enum ComStatus { NONE, WRITE_SUCCESSFUL, WRITE_FAILED, READ_SUCCESSFUL, READ_FAILED }

    /// <summary>A connection from the PC to ICs: writes packages and reads replies.</summary>
    public abstract class HWDriver
    {
        /// <summary>The address of the chip on the bus (the host's chip-select).</summary>
        public int _chipAddress;

        public abstract bool Write(Package pack);

        public virtual bool Write(Package[] packs)
        {
            bool ok = true;
            foreach (Package p in packs)
                ok &= Write(p);
            return ok;
        }

        public abstract PackageReturn Read(Package pack);

        public virtual PackageReturn Read(Package[] packs) => Read(packs[0]);

        public virtual PackageReturn ReadWrite(Package[] packs) => Read(packs);

        public virtual void Halt(bool OnOff)
        {
        }

        protected virtual bool SafeLoad(Package pack) => false;

        protected virtual bool WriteSafeLoad(int pageNum, int numWordinPage, int zeroPading, byte[] addresses, params Package[] packs) => false;

        /// <summary>One 4-byte address per word of the package, counting up from its address.</summary>
        protected virtual byte[] GetAddresses(Package pack, int blocks, bool safeLoad)
        {
            byte[] a = new byte[4 * blocks];
            for (int i = 0; i < blocks; i++)
            {
                uint addr = pack.address + (uint)i;
                a[4 * i] = (byte)(addr >> 24);
                a[4 * i + 1] = (byte)(addr >> 16);
                a[4 * i + 2] = (byte)(addr >> 8);
                a[4 * i + 3] = (byte)addr;
            }
            return a;
        }
    }

    /// <summary>The PC side of the connection a driver class serves (e.g. "USBi").</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PCprotocol : Attribute
    {
        public string Protocol;

        public PCprotocol(string protocol)
        {
            Protocol = protocol;
        }
    }

    /// <summary>The part side of the connection a driver class serves (e.g. "SPI").</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PartProtocol : Attribute
    {
        public string Protocol;

        public PartProtocol(string protocol)
        {
            Protocol = protocol;
        }
    }

    /// <summary>
    /// Stand-in for the SHARC board behind the USBi adapter. It takes the SPI frames written to it
    /// (begin word, command, length, data words, checksum, address, end word; all words of a
    /// frame add up to zero), keeps parameter and program words in a memory (a block after a
    /// partial end frame continues where the previous one ended), and answers read-back requests
    /// with a framed reply: a begin word carrying the size (3 per payload word) in bits 8-15,
    /// payload words holding 16 data bits in their top half and their index in the low
    /// nibble (the first one also the reply type in bits 4-7: 10 values, 8 version, 2 status),
    /// and an end word carrying the checksum in bits 8-15. Boot bytes written through the adapter's boot path are kept as they come.
    /// </summary>
    public class USBiBoard
    {
        public const uint BEGIN = 0xF4190BE6, END = 0xF1D20E2D, PARTIAL_END = 0xE1D21E2D, PROGRAM_APP = 0xF5440ABB,
            PARAM_SAFE = 0xA5015AFE, PARAM_NO_SAFE = 0xFFA1F05E, CMD3 = 0xF3D20C2D,
            MIPS_VALUE = 0xCE6319, VERSION_INFO = 0x3EDC12, READBACK_VALUE = 0xBC543A, ERROR_CODE = 0xF7E808;

        public static USBiBoard Default = new USBiBoard();

        /// <summary>Every frame received, as words, with the chip address it went to.</summary>
        public readonly System.Collections.Generic.List<(int chip, uint[] words, bool checksumOk)> Frames =
            new System.Collections.Generic.List<(int, uint[], bool)>();
        /// <summary>The board's memory: word address to word.</summary>
        public readonly System.Collections.Generic.SortedDictionary<uint, uint> Memory =
            new System.Collections.Generic.SortedDictionary<uint, uint>();
        /// <summary>Boot bytes received (kernel and application), in order.</summary>
        public readonly System.Collections.Generic.List<byte> BootBytes = new System.Collections.Generic.List<byte>();
        /// <summary>Number of transfers on the boot path.</summary>
        public int BootTransfers;
        /// <summary>Number of words loaded by continuous (program and parameter) frames.</summary>
        public int LoadedWords;
        /// <summary>Firmware version the board reports.</summary>
        public uint Version = 0x0101;
        public uint ErrorCode;
        private uint[] pending;
        /// <summary>Where the next continuous block goes after a partial end frame.</summary>
        private uint? next;

        /// <summary>Prints every frame as it comes when set.</summary>
        public System.IO.TextWriter Log;

        public static uint Word(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        /// <summary>Takes one SPI transfer: a zero byte, then big-endian frame words.</summary>
        public bool Write(int chip, byte[] data, int size)
        {
            int n = (size - 1) / 4;
            if (n < 6) return false;
            uint[] w = new uint[n];
            uint sum = 0;
            for (int i = 0; i < n; i++) { w[i] = Word(data, 1 + 4 * i); sum += w[i]; }
            bool ok = sum == 0 && (w[0] & 0xFFFF0000) == (BEGIN & 0xFFFF0000);
            Frames.Add((chip, w, ok));
            Log?.WriteLine("board <- chip " + chip + (ok ? "" : " (bad frame)") + ": " +
                string.Join(" ", Array.ConvertAll(w, x => x.ToString("X8"))));
            if (!ok) return false;
            uint count = w[2] - 1, addr = w[n - 2];
            uint[] d = new uint[Math.Min(count, (uint)(n - 6))];
            Array.Copy(w, 3, d, 0, d.Length);
            switch (w[1])
            {
                case PARAM_NO_SAFE: // continuous words from the frame address, after a partial end frame where the previous block ended
                    if (next.HasValue) addr = next.Value;
                    for (int i = 0; i < d.Length; i++) Memory[addr + (uint)i] = d[i];
                    LoadedWords += d.Length;
                    next = w[n - 1] == PARTIAL_END ? addr + (uint)d.Length : (uint?)null;
                    break;
                case PARAM_SAFE: // data/address pairs
                    for (int i = 0; i + 1 < d.Length; i += 2) Memory[d[i + 1]] = d[i];
                    break;
                case PROGRAM_APP:
                    LoadedWords += d.Length;
                    break;
                case CMD3: // read-back request: count, then request words
                    Answer(d);
                    break;
            }
            return true;
        }

        /// <summary>Takes bytes sent on the boot path.</summary>
        public bool WriteBoot(int chip, byte header, byte[] data, int size)
        {
            BootTransfers++;
            BootBytes.Add(header);
            for (int i = 0; i < size; i++) BootBytes.Add(data[i]);
            Log?.WriteLine("board <- boot chip " + chip + ": " + (size + 1) + " bytes");
            return true;
        }

        /// <summary>Reply type codes (bits 4-7 of the first payload word).</summary>
        public const uint REPLY_STATUS = 2, REPLY_VERSION = 8, REPLY_VALUES = 10;
        /// <summary>The board's status word, answered to a read with no request word.</summary>
        public uint Status = 1;

        private void Answer(uint[] d)
        {
            if (d.Length < 2) return;
            System.Collections.Generic.List<float> values = new System.Collections.Generic.List<float>();
            uint tag = REPLY_VALUES;
            switch (d[1])
            {
                case MIPS_VALUE:
                    // Load in MIPS at 48 kHz, one cycle per loaded word: current and peak.
                    values.Add(LoadedWords * 48000f / 1e6f);
                    values.Add(LoadedWords * 48000f / 1e6f);
                    break;
                case VERSION_INFO:
                    values.Add(Version);
                    tag = REPLY_VERSION;
                    break;
                case ERROR_CODE:
                    values.Add(ErrorCode);
                    break;
                case READBACK_VALUE:
                    // Request word: the kind in bits 28-31 (3: a memory block counted in bytes,
                    // otherwise words) and the count in bits 0-11; then the address. The two top
                    // addresses are the board's metadata: load (current and peak MIPS) and version.
                    if (d.Length < 4) return;
                    if (d[3] == 0xFFFFFFFF) goto case MIPS_VALUE;
                    if (d[3] == 0xFFFFFFFE) goto case VERSION_INFO;
                    if (d[2] == 0)
                    {
                        // A read with no request word asks for the board's status.
                        pending = Frame(new[] { BitConverter.ToSingle(BitConverter.GetBytes(Status << 16), 0) }, REPLY_STATUS);
                        return;
                    }
                    uint count = d[2] & 0xFFF;
                    uint words = Math.Max(1, Math.Min(7, d[2] >> 28 == 3 ? count / 4 : count));
                    for (uint i = 0; i < words; i++)
                    {
                        Memory.TryGetValue(d[3] + i, out uint m);
                        values.Add(BitConverter.ToSingle(BitConverter.GetBytes(m), 0));
                    }
                    break;
                default:
                    return;
            }
            pending = Frame(values.ToArray(), tag);
        }

        /// <summary>Frames floats as a read-back reply of the given type.</summary>
        public static uint[] Frame(float[] values, uint tag)
        {
            int n = 2 * values.Length;
            uint[] f = new uint[n + 2];
            f[0] = (BEGIN & 0xFFFF0000) | (uint)(3 * n) << 8;
            for (int i = 0; i < values.Length; i++)
            {
                uint v = BitConverter.ToUInt32(BitConverter.GetBytes(values[i]), 0);
                f[2 * i + 1] = (v << 16) | (uint)(2 * i + 1);
                f[2 * i + 2] = (v & 0xFFFF0000) | (uint)(2 * i + 2);
            }
            f[1] |= tag << 4;
            uint root = 0, crc = 0;
            for (int i = 1; i <= n; i++) root += f[i];
            for (int s = 0; s < 32; s += 8) crc += (root >> s) & 0xFF;
            f[n + 1] = (END & 0xFFFF0000) | ((~crc + 1) & 0xFF) << 8 | (uint)(n + 1);
            return f;
        }

        /// <summary>Fills a read buffer (a zero byte, then big-endian words) with the pending reply, once.</summary>
        public bool Read(int chip, byte[] buffer)
        {
            Array.Clear(buffer, 0, buffer.Length);
            if (pending == null) return true;
            for (int i = 0; i < pending.Length && 4 * i + 4 < buffer.Length; i++)
            {
                buffer[1 + 4 * i] = (byte)(pending[i] >> 24);
                buffer[2 + 4 * i] = (byte)(pending[i] >> 16);
                buffer[3 + 4 * i] = (byte)(pending[i] >> 8);
                buffer[4 + 4 * i] = (byte)pending[i];
            }
            Log?.WriteLine("board -> chip " + chip + ": " + string.Join(" ", Array.ConvertAll(pending, x => x.ToString("X8"))));
            pending = null;
            return true;
        }
    }

    /// <summary>The USBi adapter: bytes go to the board (USBiBoard) and replies come back from it.</summary>
    public abstract class USBiHWDriver : HWDriver
    {
        // Splits an address word into its bytes, as the SPI address phase sends them.
        protected BitVector32 bv1;
        protected static readonly BitVector32.Section lsb = BitVector32.CreateSection(0xFF);
        protected static readonly BitVector32.Section msb = BitVector32.CreateSection(0xFF, lsb);
        protected static readonly BitVector32.Section all = BitVector32.CreateSection(0x7FFF);

        /// <summary>The board the adapter is plugged into.</summary>
        public USBiBoard Board = USBiBoard.Default;

        /// <summary>Stamps the package with the part protocol of the driver class (its PartProtocol attribute).</summary>
        protected void SetPackPartProtocol(Package pack)
        {
            PartProtocol p = (PartProtocol)Attribute.GetCustomAttribute(GetType(), typeof(PartProtocol));
            pack.protocol = p != null && p.Protocol == "SPI" ? 1 : 0;
        }

        protected void SetPackPartProtocol(Package[] packs)
        {
            foreach (Package p in packs)
                SetPackPartProtocol(p);
        }

        /// <summary>Sends bytes to the board at the chip address.</summary>
        protected bool WriteData(uint address, int registerByteLength, byte[] data, int size)
        {
            return Board.Write(_chipAddress, data, size);
        }

        /// <summary>Fills pack.values with the bytes the board has ready.</summary>
        public override PackageReturn Read(Package pack)
        {
            if (!Board.Read(_chipAddress, pack.values))
                return null;
            PackageReturn r = new PackageReturn();
            r.Name = pack.parameterName;
            r.ReturnBytes = pack.values;
            return r;
        }
    }
}
