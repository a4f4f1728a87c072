/*
 * Decodes a reply buffer of 32-bit words into a PackageReturn, choosing how to read it from the
 * requested parameter name. For two names the first word comes back unchecked. For the rest, bits
 * 4–7 of word 1 must equal an expected code chosen by name; otherwise only Name is filled. Bits
 * 8–15 of word 0 give a size that sets how many values are decoded. A status reply yields the top
 * half of word 1, and every other matching reply yields floats built from the top halves of word
 * pairs.
 */
using System;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    public partial class SPIProtocolSh
    {
        public PackageReturn RetrieveSubPktData(uint[] aInBuf, string paramname)
        {
            bool bStatusCorrect = false, bReadRequestPacket = false;
            uint pktcheck = 0, tmp, packetsize;
            PackageReturn pr = new PackageReturn();
            pr.Name = paramname;
            string targetName = paramname;

            // pktcheck is the expected code, matched against bits 4–7 of aInBuf[1]; names that
            // match none of these expect 10.
            if (targetName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11196))
            {
                pktcheck = 9;
            }
            else if (targetName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11208))
            {
                pktcheck = 2;
                bStatusCorrect = true;
            }
            else if (targetName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11138))
            {
                pktcheck = 8;
            }
            else if (targetName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11226))
            {
                pktcheck = SS_CMD_CMD4;
                pktcheck &= 0xF;

                bReadRequestPacket = true;
            }
            else if (targetName == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(11248))
            {
                pktcheck = SS_CMD_CMD4;
                pktcheck &= 0xF;

                bReadRequestPacket = true;
            }
            else
            {
                pktcheck = 10;
            }

            if (bReadRequestPacket)
            {
                byte[] val = new byte[4];
                uint[] aTmp = new uint[1];
                
                // Word 0 is returned as-is, with ReturnBytes holding it most significant byte
                // first.
                aTmp[0] = Convert.ToUInt32(aInBuf[0]);
                
                pr.ReturnData = aTmp;
                
                val[3] = (byte)((aTmp[0] & 0x000000FF));
                val[2] = (byte)((aTmp[0] & 0x0000FF00) >> 8);
                val[1] = (byte)((aTmp[0] & 0x00FF0000) >> 16);
                val[0] = (byte)((aTmp[0] & 0xFF000000) >> 24);
                pr.ReturnBytes = val;
                return pr;
            }
            else
            {
                // For example, aInBuf[0] = 0x00000C00 gives packetsize 12, and aInBuf[1] =
                // 0x000000A0 gives tmp 10.
                tmp = (aInBuf[1] >> 4) & 0xF;
                packetsize = (aInBuf[0] >> 8) & 0xFF;
            }

            if (tmp == pktcheck)
            {
                if (bStatusCorrect)
                {
                    // Only the first element is filled, with word 1's lower 16 bits cleared.
                    uint packetSize = packetsize / 3;
                    byte[] val = new byte[4];
                    uint[] aTmp = new uint[packetSize];
                    aTmp[0] = Convert.ToUInt32(aInBuf[1] & 0xFFFF0000);
                    pr.ReturnData = aTmp;
                    val[3] = (byte)((aTmp[0] & 0x000000FF));
                    val[2] = (byte)((aTmp[0] & 0x0000FF00) >> 8);
                    val[1] = (byte)((aTmp[0] & 0x00FF0000) >> 16);
                    val[0] = (byte)((aTmp[0] & 0xFF000000) >> 24);
                    pr.ReturnBytes = val;
                }
                else
                {
                    // Each float takes two words, so a size of 12 yields 2 floats.
                    uint packetSize = packetsize / 6;
                    double[] aTmp = new double[packetSize];
                    uint i;
                    int j;
                    byte[] byteret = new byte[packetSize * 4];
                    byte[] zeroth;
                    
                    for (i = 0, j = 0; i < packetSize; i++, j++)
                    {
                        // On a little-endian machine GetBytes puts a word's upper half in bytes 2
                        // and 3. So the float's low 16 bits come from word 2i+1 and its high 16
                        // bits from word 2i+2, and the words 0x0000xxxx then 0x3F80xxxx decode to
                        // 1.0.
                        zeroth = BitConverter.GetBytes(aInBuf[2 * i + 1]);
                        byteret[4 * i] = zeroth[2];
                        byteret[4 * i + 1] = zeroth[3];
                        zeroth = BitConverter.GetBytes(aInBuf[2 * i + 2]);
                        byteret[4 * i + 2] = zeroth[2];
                        byteret[4 * i + 3] = zeroth[3];
                        aTmp[j] = BitConverter.ToSingle(byteret, (4 * j));
                    }
                    // Reversing the whole buffer puts each float's bytes most significant first,
                    // but it also reverses the float order. ReturnBytes therefore lists the last
                    // float first, while ReturnData keeps packet order.
                    Array.Reverse(byteret, 0, (int)packetSize * 4);
                    pr.ReturnData = aTmp;
                    pr.ReturnBytes = byteret;
                }
            }
            return pr;
        }
    }
}
