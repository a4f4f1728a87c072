/*
 * Builds a framed SPI packet of 32-bit words from a Package's byte values, then turns it back into
 * bytes for sending. rePacketize picks a begin word and a command word from the parameter name, or
 * from pack.mode when no name matches. It then appends a length word, the data packed big-endian
 * four bytes per word, a checksum, the target address and an end marker, and overwrites
 * pack.values with get_byte_packet's output. The target address is kept in _targetAddr across
 * calls, and only modes 0 and 1 change it. IsBegin and IsEnd let a reader find the frame markers
 * in received words.
 */
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    public partial class SPIProtocolSh
    {
        /// <summary>
        /// Only rePacketize writes this, and only for modes 0 and 1, so every other packet carries
        /// whatever was stored last, or zero before any such call.
        /// </summary>
        private uint _targetAddr;

        uint nTargetAddress
        {
            get { return _targetAddr; }
        }

        /// <summary>
        /// Fixed frame and command words; each packet gets exactly one begin word, one command word
        /// and one end or partial-end word from this set.
        /// </summary>
        uint SS_CMD_BEGIN
        {
            get { return 4095282150u; }
        }

        uint SS_CMD_END
        {
            get { return 4057075245u; }
        }

        uint SS_CMD_PARTIAL_END
        {
            get { return 3788643885u; }
        }

        uint SS_CMD_PROGRAM_APP
        { 
            get { return 4114877115u; }
        }

        uint SS_CMD_PROGRAM_SSN
        {
            get { return 4205643090u; }
        }

        uint SS_CMD_PROGRAM_SSNB 
        {
            get { return 2866042155u; }
        }

        uint SS_CMD_PARAM_SAFE
        {
            get { return 2768329470u; }
        }

        uint SS_CMD_PARAM_NO_SAFE
        {
            get { return 4288802910u; }
        }

        uint SS_CMD_DATA
        {
            get { return 623237850u; }
        }

        uint SS_CMD_CMD1
        {
            get { return 4092726285u; }
        }

        uint SS_CMD_CMD2
        {
            get { return 4091677725u; }
        }

        uint SS_CMD_CMD3
        {
            get { return 4090629165u; }
        }

        uint SS_CMD_CMD4
        {
            get { return 4089580605u; }
        }

        uint SS_CMD_CMD5
        {
            get { return 4088532045u; }
        }

        uint SS_CMD_CMD6
        {
            get { return 4087483485u; }
        }


        /// <summary>
        /// Compares against the full 32-bit begin marker; IsEnd below does the same for the end
        /// marker.
        /// </summary>
        public bool IsBegin(uint nVal)
        {
            bool ret = false;
            if (nVal == SS_CMD_BEGIN)
                ret = true;
            return ret;
        }

        public bool IsEnd(uint nVal)
        {
            bool ret = false;
            if (nVal == SS_CMD_END)
                ret = true;
            return ret;
        }

        //
        // Use the following methods in case you want to do packing with 16-bit buffer
        //

        public bool IsBegin(uint nVal, bool bCheckHalf)
        {
            bool ret = false;
            // Only the upper 16 bits are compared, so any word whose top half equals the marker's
            // top half counts, whatever its lower half holds; IsEnd(uint, bool) applies the same
            // mask.
            nVal &= 0xFFFF0000;
            if (nVal == (SS_CMD_BEGIN & 0xFFFF0000))
                ret = true;
            return ret;
        }

        public bool IsEnd(uint nVal, bool bCheckHalf)
        {
            bool ret = false;
            nVal &= 0xFFFF0000;
            if (nVal == (SS_CMD_END & 0xFFFF0000))
                ret = true;
            return ret;
        }

        /// <summary>
        /// Serializes the words as one leading zero byte followed by each word, most significant
        /// byte first, so n words give 4n+1 bytes; for example 0x11223344 becomes 11 22 33 44.
        /// </summary>
        byte[] get_byte_packet(uint[] pPacket)
        {

            byte[] bPacket = null;
            int i, j;
            uint nVal = 0;

            bPacket = new byte[(pPacket.Length * 4) + 1];
            // Byte 0 stays zero, so word j starts at byte 4j+1.
            bPacket[0] = 0;
            for (i = 1, j = 0; i < (pPacket.Length * 4) + 1; i += 4, j++)
            {
                nVal = pPacket[ j ];

                /* for byte order big endian keep this as is */
                bPacket[i + 3] = (byte)((nVal & 0x000000FF));
                bPacket[i + 2] = (byte)((nVal & 0x0000FF00) >> 8);
                bPacket[i + 1] = (byte)((nVal & 0x00FF0000) >> 16);
                bPacket[i + 0] = (byte)((nVal & 0xFF000000) >> 24);
            }
            return bPacket;
        }

        /// <summary>
        /// Rewrites pack.values in place as a framed byte packet and returns 0. It returns -1 and
        /// leaves pack.values untouched when no name matches and pack.mode is not 0, 1 or 3.
        /// fullPack chooses between the full and partial end marker. instanceNo is shifted left 12
        /// bits and ORed into the begin word, except for the first named packet type, which uses
        /// the bare begin marker.
        /// </summary>
        public int rePacketize(Package pack, bool fullPack, byte instanceNo)
        {
            int i = 0;
            uint nDataLen = (uint)pack.values.Length;
            uint xbyte = nDataLen >> 2;
            uint extravalues = nDataLen % 4;
            uint nCommand_Begin = SS_CMD_BEGIN | ((uint)instanceNo << 12);

            int result = 0;
            int index = 0;
            uint checkSum = 0;
            uint nSum;
            uint[] aOutBuf;
            // The buffer holds three header words, the data words and three trailer words
            // (checksum, address, end marker); a length not divisible by four reserves one more
            // word.
            if (extravalues > 0)
            {
                aOutBuf = new uint[xbyte + 7]; /* 7 intead of 6 */
            }
            else
            {
                aOutBuf = new uint[xbyte + 6]; /* 6 intead of 5 */
            }
            string strPktName = pack.parameterName;

            if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41512))
            {
                aOutBuf[index++] = SS_CMD_BEGIN;
                aOutBuf[index++] = SS_CMD_PROGRAM_APP;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41538))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_PROGRAM_SSN;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41566))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_PROGRAM_SSNB;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41598))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_DATA;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11936))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_CMD1;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11950))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_CMD2;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11110))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_CMD3;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11166))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_CMD4;
            }
            else if (strPktName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39330))
            {
                aOutBuf[index++] = nCommand_Begin;
                aOutBuf[index++] = SS_CMD_CMD6;
            }
            else
            {
                // Mode 0 sends the pack's own address and mode 1 sends address zero; mode 3 reuses
                // the CMD3 command and keeps the stored address.
                switch (pack.mode)
                {
                    case 0:
                        aOutBuf[index++] = nCommand_Begin;
                        aOutBuf[index++] = SS_CMD_PARAM_NO_SAFE;
                        _targetAddr = pack.address;
                    break;
                    case 1:
                        aOutBuf[index++] = nCommand_Begin;
                        aOutBuf[index++] = SS_CMD_PARAM_SAFE;
                        _targetAddr = 0x0;
                    break;
                    case 3:
                        aOutBuf[index++] = nCommand_Begin;
                        aOutBuf[index++] = SS_CMD_CMD3;
                    break;
                    default:
                        result = -1;
                    break;
                }
            }

            if (result != -1)
            {

                if (extravalues > 0)
                {
                    // The length word counts the data words plus one; for 8 data bytes xbyte is 2
                    // and this word is 3.
                    aOutBuf[index++] = xbyte + 2; /* 2 intead of 1 */
                }
                else
                {
                    aOutBuf[index++] = xbyte + 1; /* for length of the packet */
                }

                // Each pass packs four bytes with the first as most significant. For 8 bytes the
                // loop runs at i = 0 and 4, then stops at 8 because 8 + 3 is not below 8.
                for (i = 0; (i + 3) < nDataLen; i += 4) /* whole four-byte groups only */
                {

                    uint packetValue = (uint)(pack.values[i + 3] + (pack.values[i + 2] << 8) +
                          (pack.values[i + 1] << 16) + (pack.values[i] << 24));

                    aOutBuf[index++] = packetValue;
                }

                // A zero placeholder, so the sum below can run over the whole frame before the
                // real checksum is stored.
                aOutBuf[index++] = checkSum;

                aOutBuf[index++] = nTargetAddress;

                if (fullPack)
                    aOutBuf[index++] = SS_CMD_END;
                else
                    aOutBuf[index++] = SS_CMD_PARTIAL_END;

                // Adds every word written so far, with 32-bit wraparound, including the
                // placeholder zero.
                for (i = 0; i < index; i++)
                {
                    nSum = aOutBuf[i];
                    checkSum += (nSum);
                }

                // The two's complement of the sum; once it replaces the placeholder, all words of
                // the frame add up to zero modulo 2^32. For example, a sum of 5 gives 0xFFFFFFFB.
                checkSum = ~checkSum + 1;

                // The checksum slot sits three words before the end, followed by the address and
                // the end marker.
                aOutBuf[index - 3] = checkSum;
                pack.values = get_byte_packet(aOutBuf);
            }
            return result;
        }

        /// <summary>
        /// Fixed values returned as-is; rePacketize does not use them.
        /// </summary>
        public uint get_MIPS_VALUE()
        {
            return (uint)13525785; }

        public uint get_VERSION_INFO()
        {
            return (uint)4119570; }

        public uint get_READBACK_VALUE()
        {
            return (uint)12342330; }

        public uint get_ERROR_CODE()
        {
            return (uint)16246792; }
    }
}
