/*
 * Moves register data, boot kernels and command words between the host and the chip, through an
 * SPI repacketizer and the USB adapter's write call. Write(Package) picks a path from the package
 * names and mode. Kernels go out in variable-length chunks through AppWriteData. Command and
 * read-back requests are built as 32-bit words, converted to big-endian bytes, framed by
 * SPIProtocolUSBiSh and sent with WriteData, while register data goes in 4000-byte blocks or as
 * data/address pairs five at a time. A read sends a request; ReadDecode then polls the chip and
 * rebuilds a checksummed frame in the shared aInBuf, a Quit command is written, and
 * RetrieveSubPktData pulls the named result out, so overlapping reads on one instance interfere.
 */
using System;
using Analog.BaseLib.IC;
using Analog.BaseLib.Channel;

using Analog.ADIUSBi;
using USB = Analog.ADIUSBi;
using Usbi = Analog.ADIUSBi.ADIUSBi;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace SharcPubLib
{
    [Analog.BaseLib.Channel.PCprotocol("USBi")]
    [PartProtocol("SPI")]
    [PartNumber("SHARC")]
    public class RALDAREN_SHARC_USBi : USBiHWDriver
    {
        /// <summary>
        /// Framing helper used by every write and read path. It wraps outgoing packages
        /// (rePacketize), supplies the command words placed in read-back requests, recognises the
        /// begin and end words of incoming frames, and extracts named results from a received word
        /// buffer.
        /// </summary>
        public SPIProtocolSh SPIProtocolUSBiSh;
        /// <summary>
        /// Received-word buffer. Index 0 holds the begin word, the following indexes hold payload
        /// words by their message number, and the checksum word follows the payload. Read(Package)
        /// zeroes it first, but Read(Package[]) and ReadWrite do not, so they see whatever the last
        /// decode left.
        /// </summary>
        private uint[] aInBuf;
        #region C'tor
        public RALDAREN_SHARC_USBi()
        {
            // 1024 entries is more than any path here fills. ReadDecode writes only indexes 0 to
            // 15 because it masks the index to four bits, and the MipsControl branch of Read
            // unpacks 127 words from its 512-byte block.
            aInBuf = new uint[1024];
            SPIProtocolUSBiSh = new SPIProtocolSh();


        }

        #endregion Done
        /// <summary>
        /// Chooses the select ID passed to rePacketize. A SHARC chip with its ID enabled supplies
        /// its own _SSnID, truncated to a byte; otherwise the ID is 1 when _chipAddress exceeds 4
        /// and 0 for lower addresses.
        /// </summary>
        private byte GetSSnID(Package pack)
        {
            if (pack.chip is BaseSharcIC && (pack.chip as BaseSharcIC)._SSnIDEnable)
            {
                return (byte)(pack.chip as BaseSharcIC)._SSnID;
            }
            else
            {
                if (_chipAddress > 4)
                    return 1;
                return 0;
            }
        }
        /// <summary>
        /// Splits each 32-bit word into four bytes, most significant first, so 0x12345678 becomes
        /// 12 34 56 78 and an n-word array yields 4n bytes. A null array returns null rather than
        /// an empty array.
        /// </summary>
        private byte[] ConvUintToByte(uint[] pPacket)
        {
            byte[] pBytePacket = null;
            int count = 0, j = 0;
            uint temp;
            if (pPacket != null)
            {
                pBytePacket = new byte[pPacket.Length * 4];
                j = 0;
                for (count = 0; count < pPacket.Length; count++)
                {
                    // Only handles 32 bit DSP words.
                    temp = pPacket[count];
                    pBytePacket[j + 3] = (byte)((temp & 0x000000FF));
                    pBytePacket[j + 2] = (byte)((temp & 0x0000FF00) >> 8);
                    pBytePacket[j + 1] = (byte)((temp & 0x00FF0000) >> 16);
                    pBytePacket[j + 0] = (byte)((temp & 0xFF000000) >> 24);
                    j = j + 4;
                }
            }
            return pBytePacket;
        }

        /// <summary>
        /// Routes one package by name and mode. A parameterName of "Kernel" is tested first and
        /// wins over every other field. Next, FriendlyName "MipsControl" or "BF-Read" selects a
        /// command write; anything else is register data, sent continuously when mode is 0 and as
        /// data/address pairs for any other mode. Returns the result of the last transfer
        /// attempted, so empty values on a data path give false.
        /// </summary>
        public override bool Write(Package pack)
        {
            SetPackPartProtocol(pack);
            // A zero or negative RegisterByteLength is replaced by 4 on the caller's own package,
            // so later uses of that package see 4.
            if (pack.RegisterByteLength <= 0)
                pack.RegisterByteLength = 4;
            if (pack.parameterName == "Kernel")
            {
                return WriteKernel(pack);
            }
            bool success = false;
            if (pack.FriendlyName == "MipsControl")
            {
                // Two-word command. The first word is fixed at 4, and the second is one of two
                // command words, with any parameterName other than "Set" (including "Quit") taking
                // the second.
                uint[] packets = new uint[2];
                packets[0] = 4;
                switch (pack.parameterName)
                {
                    case "Set":
                        packets[1] = 0x44444444;
                        break;
                    default:
                        packets[1] = 0x77777777;
                        break;
                }
                // Sized as two words times the register length, but values is replaced just below
                // by the converted 8-byte array, which is what rePacketize and WriteData receive.
                Package MipsPackage = new Package(this, this, 0, packets.Length * pack.RegisterByteLength);
                MipsPackage.parameterName = "MipsControl";
                MipsPackage.values = ConvUintToByte(packets);
                MipsPackage.mode = 3;
                MipsPackage.RegisterByteLength = 4;

                // Passing true marks this as a final packet, the same flag the continuous path
                // gives only to its last block.
                SPIProtocolUSBiSh.rePacketize(MipsPackage, true, GetSSnID(pack));
                // The framed bytes are sent, and this call's result is the method's return value
                // on this path.
                success = WriteData(MipsPackage.address, MipsPackage.RegisterByteLength, MipsPackage.values, MipsPackage.values.Length);
            }
            else if (pack.FriendlyName == "BF-Read")
            {
                SetPackPartProtocol(pack);
                // Slot 0 is skipped here and filled with the header word after the switch; each
                // case writes its words from slot 1 on.
                int nReadCounter = 1;
                uint[] readbackPackets;
                switch (pack.parameterName)
                {
                    // Single-command requests use three words: the header, the command word taken
                    // from SPIProtocolUSBiSh, and a trailing word left at zero.
                    case "Mips Version":
                        {
                            readbackPackets = new uint[3];
                            readbackPackets[nReadCounter++] = SPIProtocolUSBiSh.get_MIPS_VALUE();
                        } break;
                    case "Version Info":
                        {
                            readbackPackets = new uint[3];
                            readbackPackets[nReadCounter++] = SPIProtocolUSBiSh.get_VERSION_INFO();
                        } break;
                    case "Last Error Code":
                        {
                            readbackPackets = new uint[3];
                            readbackPackets[nReadCounter++] = SPIProtocolUSBiSh.get_ERROR_CODE();
                        } break;
                    // Quit sends two zero words after the header.
                    case "Quit":
                        {
                            readbackPackets = new uint[3];
                            readbackPackets[nReadCounter++] = 0;
                            readbackPackets[nReadCounter++] = 0;
                        } break;
                    // Any other name asks for a read-back made of the read-back command, the
                    // package's data converted to uint, and its address. Convert.ToUInt32 throws
                    // OverflowException when data holds a negative number.
                    default:
                        {
                            readbackPackets = new uint[4];
                            readbackPackets[nReadCounter++] = SPIProtocolUSBiSh.get_READBACK_VALUE();
                            readbackPackets[nReadCounter++] = Convert.ToUInt32(pack.data);
                            readbackPackets[nReadCounter++] = pack.address;
                        } break;
                }
                // The header word is set to 1 whichever case ran.
                readbackPackets[0] = 1;
                Package ReadbackPackage = new Package(this, this, 0, readbackPackets.Length * pack.RegisterByteLength);
                ReadbackPackage.parameterName = "BF-Read";
                ReadbackPackage.values = ConvUintToByte(readbackPackets);
                ReadbackPackage.mode = 3;
                ReadbackPackage.RegisterByteLength = 4;

                SPIProtocolUSBiSh.rePacketize(ReadbackPackage, true, GetSSnID(pack));
                success = WriteData(ReadbackPackage.address, ReadbackPackage.RegisterByteLength, ReadbackPackage.values, ReadbackPackage.values.Length);
            }
            else
                if (pack.mode == 0)//Continuous
            {

                // Continuous data goes out in blocks of 1000 four-byte words (4000 bytes). For
                // example, 9000 bytes become blocks of 4000, 4000 and 1000, each sent with the
                // package's own address.
                int registerByteLengthInPacket = 4;
                int PacketSize = 1000;
                int blockSize = PacketSize * registerByteLengthInPacket;

                int totalBytes = 0;
                while (totalBytes < pack.values.Length)
                {
                    int byteIterator = 0;

                    int currentBlockSize = Math.Min(blockSize, pack.values.Length - totalBytes);
                    byte[] packetBytes = new byte[currentBlockSize];

                    while (byteIterator < currentBlockSize)
                    {
                        packetBytes[byteIterator] = pack.values[totalBytes + byteIterator];
                        byteIterator++;
                    }
                    Package Packet = new Package(this, this, 0, byteIterator);
                    Packet.mode = pack.mode;
                    Packet.values = packetBytes;
                    Packet.address = pack.address;
                    Packet.parameterName = pack.parameterName;
                    Packet.RegisterByteLength = pack.RegisterByteLength;
                    totalBytes += byteIterator;
                    // Only the block that reaches the end of values is repacketized with true;
                    // earlier blocks get false, so a single-block write is marked final straight
                    // away.
                    if (totalBytes == pack.values.Length)
                        SPIProtocolUSBiSh.rePacketize(Packet, true, GetSSnID(pack));
                    else
                        SPIProtocolUSBiSh.rePacketize(Packet, false, GetSSnID(pack));
                    success = WriteData(Packet.address, Packet.RegisterByteLength, Packet.values, Packet.values.Length);
                    // The first failed block stops the transfer, and blocks already sent stay
                    // sent.
                    if (!success)
                        break;
                }
            }
            else
            {
                // Non-continuous data is sent five registers per packet, each register as its four
                // data bytes followed by four address bytes. With RegisterByteLength 4 and 28
                // bytes (7 registers), noOfPacket is 1 and remainder is 2, giving one 40-byte
                // packet and one 16-byte packet.
                int noOfPacket = pack.values.Length / (pack.RegisterByteLength * 5);
                int remainder = pack.values.Length / pack.RegisterByteLength % 5;
                // One four-byte address entry per register, starting from pack.address and indexed
                // (j*5+i)*4 below.
                byte[] addresses = GetAddresses(pack, pack.values.Length / pack.RegisterByteLength, true);
                for (int j = 0; j < noOfPacket; j++)
                {
                    // 10 × RegisterByteLength bytes, which with the length of 4 is exactly five
                    // 8-byte data/address entries.
                    Package Packet = new Package(this, this, 0, 10 * pack.RegisterByteLength);
                    Packet.mode = 1;
                    Packet.RegisterByteLength = 4;
                    Packet.parameterName = "Single Mode";
                    for (int i = 0; i < 5; i++)
                    {
                        // With RegisterByteLength 4, entry i occupies bytes 8i to 8i+7, and its
                        // source register is j*5+i, so packet 1 entry 2 takes register 7.
                        Packet.values[2 * pack.RegisterByteLength * i] = pack.values[(j * 5 + i) * pack.RegisterByteLength];
                        Packet.values[2 * pack.RegisterByteLength * i + 1] = pack.values[(j * 5 + i) * pack.RegisterByteLength + 1];
                        Packet.values[2 * pack.RegisterByteLength * i + 2] = pack.values[(j * 5 + i) * pack.RegisterByteLength + 2];
                        Packet.values[2 * pack.RegisterByteLength * i + 3] = pack.values[(j * 5 + i) * pack.RegisterByteLength + 3];
                        Packet.values[2 * pack.RegisterByteLength * i + 4] = addresses[(j * 5 + i) * 4];
                        Packet.values[2 * pack.RegisterByteLength * i + 5] = addresses[(j * 5 + i) * 4 + 1];
                        Packet.values[2 * pack.RegisterByteLength * i + 6] = addresses[(j * 5 + i) * 4 + 2];
                        Packet.values[2 * pack.RegisterByteLength * i + 7] = addresses[(j * 5 + i) * 4 + 3];
                    }
                    SPIProtocolUSBiSh.rePacketize(Packet, true, GetSSnID(pack));
                    success = WriteData(Packet.address, Packet.RegisterByteLength, Packet.values, Packet.values.Length);
                    if (!success)
                    {
                        // Zeroing remainder makes a failed full packet also skip the tail packet,
                        // so the method returns false at once.
                        remainder = 0;
                        break;
                    }
                }
                if (remainder > 0)
                {
                    // Tail packet for the last 1 to 4 registers, built with the same layout as the
                    // full packets.
                    Package Packet = new Package(this, this, 0, 2 * remainder * pack.RegisterByteLength);
                    Packet.mode = 1;
                    Packet.RegisterByteLength = 4;
                    Packet.parameterName = "Single Mode";
                    for (int i = 0; i < remainder; i++)
                    {
                        Packet.values[2 * pack.RegisterByteLength * i] = pack.values[(noOfPacket * 5 + i) * pack.RegisterByteLength];
                        Packet.values[2 * pack.RegisterByteLength * i + 1] = pack.values[(noOfPacket * 5 + i) * pack.RegisterByteLength + 1];
                        Packet.values[2 * pack.RegisterByteLength * i + 2] = pack.values[(noOfPacket * 5 + i) * pack.RegisterByteLength + 2];
                        Packet.values[2 * pack.RegisterByteLength * i + 3] = pack.values[(noOfPacket * 5 + i) * pack.RegisterByteLength + 3];
                        Packet.values[2 * pack.RegisterByteLength * i + 4] = addresses[(noOfPacket * 5 + i) * 4];
                        Packet.values[2 * pack.RegisterByteLength * i + 5] = addresses[(noOfPacket * 5 + i) * 4 + 1];
                        Packet.values[2 * pack.RegisterByteLength * i + 6] = addresses[(noOfPacket * 5 + i) * 4 + 2];
                        Packet.values[2 * pack.RegisterByteLength * i + 7] = addresses[(noOfPacket * 5 + i) * 4 + 3];
                    }
                    SPIProtocolUSBiSh.rePacketize(Packet, true, GetSSnID(pack));
                    success = WriteData(Packet.address, Packet.RegisterByteLength, Packet.values, Packet.values.Length);
                }
            }
            return success;
        }

        /// <summary>
        /// Sends an array of packages, choosing a path from the first package only. Mode 1 packs
        /// single registers five per packet, FriendlyName "BF-Read" merges all read-back requests
        /// into one command packet, and anything else falls back to writing each package singly. An
        /// empty array throws IndexOutOfRangeException on packs[0].
        /// </summary>
        public override bool Write(Package[] packs)
        {
            SetPackPartProtocol(packs);
            bool success = false;
            if (packs[0].mode == 1)//Non Continuous
            {
                // Each package contributes one register, so 12 packages make two 40-byte packets
                // plus a 16-byte tail of two entries.
                int noOfPacket = packs.Length / 5;
                int remainder = packs.Length % 5;
                for (int j = 0; j < noOfPacket; j++)
                {
                    Package Packet = new Package(this, this, 0, 5 * 4 * 2);
                    Packet.mode = 1;
                    Packet.RegisterByteLength = 4;
                    Packet.parameterName = "Single Mode";
                    for (int i = 0; i < 5; i++)
                    {
                        // Each package gets its own one-entry address list, so every entry carries
                        // that package's own address.
                        byte[] addresses = GetAddresses(packs[j * 5 + i], 1, true);
                        // Only the first four bytes of each package's values are taken; values
                        // shorter than four bytes throw.
                        Packet.values[2 * i * Packet.RegisterByteLength] = packs[j * 5 + i].values[0];
                        Packet.values[2 * i * Packet.RegisterByteLength + 1] = packs[j * 5 + i].values[1];
                        Packet.values[2 * i * Packet.RegisterByteLength + 2] = packs[j * 5 + i].values[2];
                        Packet.values[2 * i * Packet.RegisterByteLength + 3] = packs[j * 5 + i].values[3];
                        Packet.values[2 * i * Packet.RegisterByteLength + 4] = addresses[0];
                        Packet.values[2 * i * Packet.RegisterByteLength + 5] = addresses[1];
                        Packet.values[2 * i * Packet.RegisterByteLength + 6] = addresses[2];
                        Packet.values[2 * i * Packet.RegisterByteLength + 7] = addresses[3];
                    }
                    SPIProtocolUSBiSh.rePacketize(Packet, true, GetSSnID(packs[0]));
                    success = WriteData(Packet.address, Packet.RegisterByteLength, Packet.values, Packet.values.Length);
                    if (!success)
                    {
                        remainder = 0;
                        break;
                    }
                }
                if (remainder > 0)
                {
                    Package Packet = new Package(this, this, 0, 2 * remainder * 4);
                    Packet.mode = 1;
                    Packet.RegisterByteLength = 4;
                    Packet.parameterName = "Single Mode";
                    for (int i = 0; i < remainder; i++)
                    {
                        byte[] addresses = GetAddresses(packs[noOfPacket * 5 + i], 1, true);
                        Packet.values[2 * i * Packet.RegisterByteLength] = packs[noOfPacket * 5 + i].values[0];
                        Packet.values[2 * i * Packet.RegisterByteLength + 1] = packs[noOfPacket * 5 + i].values[1];
                        Packet.values[2 * i * Packet.RegisterByteLength + 2] = packs[noOfPacket * 5 + i].values[2];
                        Packet.values[2 * i * Packet.RegisterByteLength + 3] = packs[noOfPacket * 5 + i].values[3];
                        Packet.values[2 * i * Packet.RegisterByteLength + 4] = addresses[0];
                        Packet.values[2 * i * Packet.RegisterByteLength + 5] = addresses[1];
                        Packet.values[2 * i * Packet.RegisterByteLength + 6] = addresses[2];
                        Packet.values[2 * i * Packet.RegisterByteLength + 7] = addresses[3];
                    }
                    SPIProtocolUSBiSh.rePacketize(Packet, true, GetSSnID(packs[0]));
                    success = WriteData(Packet.address, Packet.RegisterByteLength, Packet.values, Packet.values.Length);
                }
            }
            else if (packs[0].FriendlyName == "BF-Read")
            {
                // A little tricky, but usefull. Lumps all reads together into one packet
                uint[] packets = new uint[packs.Length + 2];
                // Slot 0 is reserved for the header, which on this path counts the command words
                // that follow it.
                int nIndexNextWrite = 1;
                for (int i = 0; i < packs.Length; i++)
                {
                    switch (packs[i].parameterName)
                    {
                        case "Mips Version":
                            {
                                packets[nIndexNextWrite++] = SPIProtocolUSBiSh.get_MIPS_VALUE();
                            } break;
                        case "Version Info":
                            {
                                packets[nIndexNextWrite++] = SPIProtocolUSBiSh.get_VERSION_INFO();
                            } break;
                        case "Last Error Code":
                            {
                                packets[nIndexNextWrite++] = SPIProtocolUSBiSh.get_ERROR_CODE();
                            } break;
                        case "Quit":
                            {
                                packets[nIndexNextWrite++] = 0;
                                packets[nIndexNextWrite++] = 0;
                            } break;
                        default:
                            {
                                // A read-back takes three words where the array counted one.
                                Array.Resize(ref packets, packets.Length + 2);
                                packets[nIndexNextWrite++] = SPIProtocolUSBiSh.get_READBACK_VALUE();
                                packets[nIndexNextWrite++] = Convert.ToUInt32(packs[i].data);
                                packets[nIndexNextWrite++] = packs[i].address;
                            } break;
                    }
                }
                // For "Mips Version" followed by "Quit", the words written are the MIPS command, 0
                // and 0, so nIndexNextWrite ends at 4 and the header is 3. The array of
                // packs.Length + 2 = 4 slots holds exactly those.
                packets[0] = (uint)(nIndexNextWrite-1);
                Package ReadbackPackage = new Package(this, this, 0, packets.Length * packs[0].RegisterByteLength);
                ReadbackPackage.parameterName = "BF-Read";
                ReadbackPackage.values = ConvUintToByte(packets);
                ReadbackPackage.mode = 3;
                ReadbackPackage.RegisterByteLength = 4;

                SPIProtocolUSBiSh.rePacketize(ReadbackPackage, true, GetSSnID(packs[0]));
                success = WriteData(ReadbackPackage.address, ReadbackPackage.RegisterByteLength, ReadbackPackage.values, ReadbackPackage.values.Length);
            }
            else
            {
                // Other arrays go one package at a time through Write(Package), stopping at the
                // first failure.
                for (int i = 0; i < packs.Length; i++)
                {
                    success = Write(packs[i]);
                    if (!success)
                        break;
                }
            }
            // The first package is marked WRITE_SUCCESSFUL on every path, whatever success holds;
            // the returned bool carries the outcome.
            packs[0].status = ComStatus.WRITE_SUCCESSFUL;
            return success;
        }
        /// <summary>
        /// Sends raw bytes straight to the USB adapter without rePacketize. The first byte of data
        /// travels as the separate header argument and bytes 1 to size-1 as the payload, so only
        /// the first size bytes of data are used; size 0 returns true without sending anything.
        /// </summary>
        protected bool AppWriteData(uint addr, int RegByteLen, byte[] data, int size)
        {
            byte[] buffer;
            if (size == 0)
                return true;
            buffer = new byte[size - 1];
            for (int i = 1; i < size; i++)
            {
                buffer[i - 1] = data[i];
            }
            byte headerData = data[0];
            uint shardChipID;
            // The adapter's chip number comes from _chipAddress: addresses 0 to 4 map to 1 to 5,
            // and higher addresses start again at 1, so 5 gives 1 and 6 gives 2.
            if (_chipAddress > 4)
                shardChipID = (uint)(_chipAddress - 4);
            else shardChipID = (uint)(_chipAddress + 1);
            return Usbi.USBi.WriteData(ref buffer, buffer.Length, RegByteLen, Usbi.CommsFormat.SPI, headerData, (int)shardChipID);
        }
        /// <summary>
        /// Streams a kernel image in chunks through AppWriteData. Each chunk holds at least 1028
        /// bytes (half of 514 four-byte words) unless the image ends first. It then keeps growing,
        /// up to the block size, while still inside a four-byte group or while the next group's
        /// first byte has bit 0 set. An empty image returns false.
        /// </summary>
        public bool WriteKernel(Package pack)
        {
            bool success = false;
            int registerByteLengthInPacket = 4;
            int PacketSize = 514;
            int blockSize = PacketSize * registerByteLengthInPacket;
            int blockSizeHalf = blockSize / 2;
            int totalBytes = 0;
            // One buffer is reused for every chunk. Bytes left over from a longer earlier chunk
            // stay in it but are not sent, because AppWriteData uses only the first byteIterator
            // bytes.
            byte[] packetBytes = new byte[blockSize];
            while (totalBytes < pack.values.Length)
            {
                int byteIterator = 0;
                // Example: after 1028 bytes the loop sits on a group boundary. If byte 1028 is
                // 0x03, the group 1028 to 1031 is added; if byte 1032 is 0x02, the chunk stops at
                // 1032 bytes and that group starts the next chunk.
                while ((byteIterator + totalBytes) < pack.values.Length
                    && ((byteIterator < blockSizeHalf)
                    || ((byteIterator < blockSize)
                    && ((pack.values[totalBytes + byteIterator] & 0x01) != 0 || byteIterator % 4 != 0))))
                {
                    packetBytes[byteIterator] = pack.values[totalBytes + byteIterator];
                    byteIterator++;
                }

                // A failed chunk ends the load with false; totalBytes has already counted that
                // chunk.
                success = AppWriteData(pack.address, pack.RegisterByteLength, packetBytes, byteIterator);
                totalBytes += byteIterator;
                if (!success)
                    break;
            }
            return success;
        }
        /// <summary>
        /// Reads back the given package through the base driver.
        /// As input package you need to specify the register size you want to readback.
        /// Note: Currently there is no validity check done
        /// </summary>
        /// <param name="pack"></param>
        public PackageReturn ReadPack(Package pack)
        {
            SetPackPartProtocol(pack);
            // Callers here read the received bytes from the package's values afterwards and only
            // test the returned object for null.
            return base.Read(pack);
        }

        /// <summary>
        /// Readback reads back the address specified in the package
        /// </summary>
        /// <param name="InPack"></param>
        /// <returns></returns>
        public override PackageReturn Read(Package InPack)
        {
            // pReturn is created here, so the failure branches always find it non-null.
            PackageReturn pReturn = new PackageReturn();
            bool bReadOk = true;
            // Clearing aInBuf keeps words from an earlier read from being taken for this one.
            for (int i = 0; i < aInBuf.Length; i++)
                aInBuf[i] = 0;
            // MipsControl reads are a single poll: the command is written, then one 512-byte block
            // is read back and unpacked without framing or checksum checks.
            if (InPack.FriendlyName == "MipsControl")
            {
                Write(InPack);
                byte[] pBuffer = new byte[512];
                Package PackNew = new Package(this, null, "ControlBlockRead");
                PackNew.mode = 1;
                PackNew.values = pBuffer;
                PackNew.protocol = 0;
                PackageReturn pReturnAck = ReadPack(PackNew);
                if (pReturnAck != null)
                {
                    int count = 0;
                    // Starting at byte 1 and stopping before byte 508, the loop unpacks 127
                    // big-endian words from bytes 1 to 508, storing them in aInBuf from index 0.
                    for (int j = 1; j < (PackNew.values.Length - 4); j++)
                    {
                        uint temp = ((uint)PackNew.values[j++]) << 24;
                        temp = temp + (((uint)PackNew.values[j++]) << 16);
                        temp = temp + (((uint)PackNew.values[j++]) << 08);
                        temp = temp + (uint)PackNew.values[j];
                        aInBuf[count++] = (temp);
                        // bReadOk is overwritten for every word, so only the last unpacked word
                        // decides, with 0xFFFFFFFF there meaning failure. If ReadPack returns
                        // null, bReadOk stays true and the Quit and result extraction still run.
                        bReadOk = temp == 0xFFFFFFFF ? false : true;
                    }
                }

                if (bReadOk)
                {

                    // The Quit package carries an 8-byte zero buffer and goes through the
                    // MipsControl branch of Write, where its name selects the second command word.
                    byte[] QuitPackageBuffer = new byte[8];
                    Package QuitPackage = new Package(this, InPack.chip, "SP-Quit");
                    QuitPackage.values = QuitPackageBuffer;
                    QuitPackage.FriendlyName = "MipsControl";
                    QuitPackage.parameterName = "Quit";
                    Write(QuitPackage);
                    pReturn = RetrieveSubPktData(InPack, aInBuf);///Retrive back whatever result has accumulated so far. A quit even implies no more packet are expected from the DUT, yet whatever set was sent to get here, returns the result in that packet.
                }
                else
                if (pReturn != null)
                {
                    pReturn.Name = InPack.parameterName;
                    pReturn.ReturnBytes = null;
                    pReturn.ReturnData = null;
                }
            }
            else
            {
                // Renames the caller's package so Write takes the read-back branch and ReadDecode
                // polls with "BurstRead"; the new FriendlyName stays on the package afterwards.
                InPack.FriendlyName = "BF-Read";
                Write(InPack);
                // ReadDecode fills aInBuf and returns true only once a complete frame with a
                // matching checksum has been received.
                bReadOk = ReadDecode(InPack);
                if (bReadOk)
                {
                    byte[] QuitPackageBuffer = new byte[8];
                    Package QuitPackage = new Package(this, InPack.chip, "SP-Quit");
                    QuitPackage.values = QuitPackageBuffer;
                    QuitPackage.FriendlyName = "BF-Read";
                    QuitPackage.parameterName = "Quit";
                    // Quit here goes through the BF-Read branch of Write as a header followed by
                    // two zero words.
                    Write(QuitPackage);
                    pReturn = RetrieveSubPktData(InPack, aInBuf);///Retrive back whatever result has accumulated so far. A quit even implies no more packet are expected from the DUT, yet whatever set was sent to get here, returns the result in that packet.
                }
                else if (pReturn != null)
                {
                    // On failure the caller gets an empty result named after its parameterName,
                    // with ReturnBytes and ReturnData null.
                    pReturn.Name = InPack.parameterName;
                    pReturn.ReturnBytes = null;
                    pReturn.ReturnData = null;
                }
            }
            return pReturn;
        }
        /// <summary>
        /// Polls the chip until a complete frame arrives and passes CRCCheck, rebuilding it in
        /// aInBuf. Each poll reads 512 bytes and scans them as big-endian words from byte 1. A word
        /// with a zero low nibble that IsBegin accepts starts a frame, and later words are stored
        /// at the index given by their low nibble. bBuildPacket, nExpectedWords and dwMessageRegNum
        /// persist across polls, so a frame may span several reads, and after 21 polls without
        /// success it returns false.
        /// </summary>
        public bool ReadDecode(Package InPack)
        {
            uint dwWordCount = 0;
            // MaxLoops only sizes the poll buffer: 128 words, 512 bytes.
            uint MaxLoops = 128;
            uint dwMessageRegNum = 0;
            uint nExpectedWords = 0;
            bool bSync = true;
            bool bBuildPacket = false;
            uint dwMessageReg = 0;
            bool bCRCgood = false;
            bool bEOTfound = false;
            bool bPreamble = false;
            byte[] buffer = new byte[MaxLoops * sizeof(uint)];
            string FriendlyName;
            if (InPack.FriendlyName == "MipsControl")
                FriendlyName = "ControlBlockRead";
            else
                FriendlyName = "BurstRead";
            Package PackNew = new Package(this, null, FriendlyName);
            while (bSync)
            {
                dwWordCount++;
                PackNew.mode = 1;
                PackNew.values = buffer;
                PackNew.protocol = 0;
                PackageReturn pReturnAck = ReadPack(PackNew);
                if (pReturnAck != null)
                {
                    bSync = true;
                    bCRCgood = false;
                    dwMessageReg = 1;
                    // Words are taken from bytes 1 to 4, 5 to 8 and so on up to 505 to 508; the
                    // final bytes 509 to 511 form a word with no fourth byte, handled below.
                    for (int j = 1; j < PackNew.values.Length; j++)
                    {
                        bPreamble = false;
                        uint dwWord = ((uint)PackNew.values[j++]) << 24;
                        dwWord += ((uint)PackNew.values[j++]) << 16;
                        dwWord += ((uint)PackNew.values[j++]) << 8;
                        // When a frame is being built, the missing low byte of that last partial
                        // word is synthesized. Its message number is the one after the last seen
                        // (low nibble of dwMessageRegNum plus one), with an upper nibble chosen
                        // from nExpectedWords unless that number is the checksum slot. With
                        // nExpectedWords 6 and last message number 0, nextID is 1 and the low byte
                        // becomes 0x91; outside a frame it stays zero.
                        if (j == PackNew.values.Length)
                        {
                            if (bBuildPacket)
                            {
                                uint nextID = (dwMessageRegNum & 0xF) + 1;
                                uint padding = 0;
                                if (nextID != nExpectedWords - 1)
                                {
                                    switch (nExpectedWords)
                                    {
                                        case 3:
                                            padding = 0x20;
                                            break;
                                        case 6:
                                            padding = nextID == 1 ? 0x90u : 0u;
                                            break;
                                        case 4:
                                        case 16:
                                            padding = nextID % 2 == 1 ? 0xA0u : 0u;
                                            break;
                                    }
                                }
                                // The sum fills the empty low byte, and bPreamble marks the word
                                // as synthesized.
                                dwWord += 0xFF & (padding | nextID);
                                bPreamble = true;
                            }
                        }
                        else
                            dwWord += PackNew.values[j];
                        dwMessageReg = dwWord & 0xF;
                        if (dwMessageReg != 0)
                        {
                            // A synthesized word whose upper 24 bits are all zero does not update
                            // dwMessageRegNum, so the next guess still counts from the last real
                            // message number.
                            if (!bPreamble || (dwWord & 0xFFFFFF00) != 0)
                                dwMessageRegNum = (dwWord & 0xFF);
                            uint dwMessageWord;
                            dwMessageWord = dwWord;
                            // An end word stored at index nExpectedWords - 1 sits in the checksum
                            // slot. Only then is CRCCheck run on aInBuf, and a pass ends both the
                            // scan and the polling.
                            if ((SPIProtocolUSBiSh.IsEnd(dwMessageWord, true)))
                            {
                                if (bBuildPacket)
                                {
                                    aInBuf[dwMessageReg] = dwMessageWord;
                                    if (dwMessageReg == (nExpectedWords - 1))
                                    {
                                        bCRCgood = CRCCheck(aInBuf);
                                        if (bCRCgood)
                                        {
                                            bSync = false;
                                            bEOTfound = true;
                                            // break leaves only the word scan; bSync false then
                                            // ends the outer loop.
                                            break;
                                        }
                                    }

                                }


                            }
                            // Every nonzero-nibble word inside a frame is stored by its nibble,
                            // end word or not. Indexes therefore stay within 1 to 15, and a later
                            // word with the same nibble overwrites an earlier one.
                            if (bBuildPacket)
                                aInBuf[dwMessageReg] = dwMessageWord;
                        }
                        else if (SPIProtocolUSBiSh.IsBegin(dwWord, true))
                        {
                            // A begin word goes to aInBuf[0], and its bits 8 to 15 set the frame
                            // length. The payload word count is rounded up, as in CRCCheck: a
                            // value of 9 gives 9/3 + 2 = 5 expected words, so the payload sits at
                            // indexes 1 to 3 and the checksum at 4, and 10 gives 6. A later begin
                            // word restarts the count without clearing aInBuf.
                            aInBuf[0] = dwWord;
                            nExpectedWords = (((((dwWord >> 08) & 0xFF) + 2) / 3) + 2);
                            bBuildPacket = true;
                        }
                    }
                }
                if (bSync)
                {
                    System.Threading.Thread.Sleep(1);//Important since we cross the watchdog cycle. Not a good idea to rapid fire with USB
                }
                // After the 21st unsuccessful poll the loop stops with false, and aInBuf keeps
                // whatever partial frame was gathered.
                if (bSync && dwWordCount > 20)
                {
                    bSync = false;
                    bEOTfound = false;
                }
            }
            return bEOTfound;
        }
        /// <summary>
        /// Checks the checksum word that follows the payload words of a received packet
        /// against the byte sum of those payload words.
        /// </summary>
        /// <param name="aInBuf"></param>
        /// <returns></returns>
        public bool CRCCheck(uint[] aInBuf)
        {
            bool bCRCgood = false;
            // The payload word count is bits 8 to 15 of aInBuf[0] divided by 3, rounded up: 9
            // gives 3 words, 10 gives 4.
            uint command = ((aInBuf[0] >> 08) & 0xFF);
            uint nExpectedWords = command / 3;
            if ((command - (nExpectedWords * 3)) > 0)
                nExpectedWords++;

            // The checksum word sits right after the payload at index nExpectedWords + 1, so the
            // buffer must hold nExpectedWords + 2 words.
            if ((nExpectedWords + 2) > aInBuf.Length)
                return false;//Space for CRC in packet!
            if (nExpectedWords < 1)
                return false;//Not enough words
            uint root = 0;
            uint CRC = 0;
            // Payload words are summed as uint, wrapping on overflow. The four bytes of that sum
            // are then added, and the low byte of their two's-complement negation is compared with
            // bits 8 to 15 of the checksum word.
            for (int ndx = 1; ndx <= nExpectedWords; ndx++)
            {
                root += aInBuf[ndx];
            }

            CRC += (root & 0xFF000000) >> 24;
            CRC += (root & 0x00FF0000) >> 16;
            CRC += (root & 0x0000FF00) >> 8;
            CRC += (root & 0x000000FF);
            // Example: one payload word 0x01020304 gives a byte sum of 0x0A, whose negation has
            // low byte 0xF6, so the check passes when the checksum word's bits 8 to 15 hold 0xF6,
            // as in 0x0000F600.
            uint lossCRC = ((~CRC + 1) & 0xFF) << 8;
            uint expectCRC = aInBuf[nExpectedWords+1] & 0x0000FF00;
            if ((lossCRC == expectCRC))
            {
                bCRCgood = true;
            }
            else
            {
                bCRCgood = false;
            }

            return bCRCgood;
        }

        /// <summary>
        /// Polls for a read-back without sending a request itself and without clearing aInBuf
        /// first, decoding with the first package's names only. Results are extracted for every
        /// package even when decoding fails. Only the last package's result is returned, with
        /// ReturnBytes set to that package's values, and an empty array throws on InPack[0].
        /// </summary>
        public override PackageReturn Read(Package[] InPack)
        {
            PackageReturn pReturn = null;
            bool bReadOk = true;
            Package pack = new Package(this, null, "BurstRead");
            pack.mode = 1;

            bReadOk = ReadDecode(InPack[0]);
            if (bReadOk)
            {
                byte[] QuitPackageBuffer = new byte[8];
                Package QuitPackage = new Package(this, InPack[0].chip, "SP-Quit");
                QuitPackage.values = QuitPackageBuffer;
                QuitPackage.FriendlyName = "BF-Read";
                QuitPackage.parameterName = "Quit";
                // Quit is written only after a successful decode.
                Write(QuitPackage);
            }

            for (int i = 0; i < InPack.Length; i++)
            {
                pReturn = RetrieveSubPktData(InPack[i], aInBuf);
                pReturn.ReturnBytes = InPack[i].values;
            }
            return pReturn;
        }
        /// <summary>
        /// Same polling and Quit sequence as Read(Package[]), but the returned result, again for
        /// the last package only, keeps whatever ReturnBytes RetrieveSubPktData gave it.
        /// </summary>
        public override PackageReturn ReadWrite(Package[] InPack)
        {
            PackageReturn pReturn = null;
            bool bReadOk = true;
            Package pack = new Package(this, null, "BurstRead");
            pack.mode = 1;

            bReadOk = ReadDecode(InPack[0]);
            if (bReadOk)
            {
                byte[] QuitPackageBuffer = new byte[8];
                Package QuitPackage = new Package(this, InPack[0].chip, "SP-Quit");
                QuitPackage.values = QuitPackageBuffer;
                QuitPackage.FriendlyName = "BF-Read";
                QuitPackage.parameterName = "Quit";
                Write(QuitPackage);
            }

            for (int i = 0; i < InPack.Length; i++)
            {
                pReturn = RetrieveSubPktData(InPack[i], aInBuf);
            }
            return pReturn;
        }
        /// <summary>
        /// Looks up the result named by the package's parameterName in the given word buffer and
        /// stamps that name on it. The buffer is used as it stands, decoded frame or not.
        /// </summary>
        public PackageReturn RetrieveSubPktData(Package pack, uint[] aInbuf)
        {
            PackageReturn pReturn = SPIProtocolUSBiSh.RetrieveSubPktData(aInbuf, pack.parameterName);
            pReturn.Name = pack.parameterName;
            return pReturn;
        }

        /// <summary>
        /// Both safe-load overrides return false without sending anything.
        /// </summary>
        protected override bool SafeLoad(Package pack)
        {
            return false;
        }

        protected override bool WriteSafeLoad(int pageNum, int numWordinPage, int zeroPading, byte[] addresses, params Package[] packs)
        {
            return false;
        }
        public override void Halt(bool OnOff)
        {

        }

        /// <summary>
        /// Builds four bytes per block: two zero bytes, then the values of the msb and lsb sections
        /// of bv1, which is loaded with pack.address. After each entry the all section is set to
        /// the current data plus one, advancing the value for the next block, so blocks = 3 yields
        /// 12 bytes.
        /// </summary>
        protected override byte[] GetAddresses(Package pack, int blocks, bool safeLoad)
        {
            byte[] addrList = null;
            int counter = 0;
            addrList = new byte[4 * blocks];
            bv1 = new BitVector32((int)pack.address);
            counter = 0;
            while (counter < addrList.Length)
            {
                addrList[counter] = 0x00;
                addrList[counter + 1] = 0x00;
                addrList[counter + 2] = (byte)bv1[msb];
                addrList[counter + 3] = (byte)bv1[lsb];
                bv1[all] = bv1.Data + 1;
                counter = counter + 4;
            }
            return addrList;
        }

        protected void WriteWait(byte microseconds)
        {

        }
    }
}
