/*
 * Patches 32-bit values in place inside a loader image. Replace walks the image block by block
 * from a fixed offset, reads each block's 12-byte header and uses the header tag as an index into
 * dataSize to learn each data word's width. Only blocks with 4-byte words are searched, and every
 * word equal to the original value is overwritten with the replacement. All other blocks are
 * stepped over by their computed length. The walk ends at a zero tag, at a tag beyond the table,
 * or at the end of the array.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
    class ParseLDR
    {
        private Int32 FINAL_INIT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        
        private Int32 INIT_L16
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3; }
        }
        
        private Int32 INIT_L48
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 5; }
        }
        
        /// <summary>
        /// Bytes per data word, indexed by block tag; a zero entry means only the 12-byte header is
        /// stepped over.
        /// </summary>
        private int[] dataSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParseLDR() 
        {
            dataSize = new int[] {
                                    0,  // 0x00000000  Zero block
                                    0,  // 0x0000000n  Not a valid block or final block init
                                    0,  // 0x0000000n Not a valid block or final block init
                                    2,  // 0x1100000n  16-bit/block Target Address Init Block[3]
                                    4,  // 0x1200000n  32-bit/block Target Address Init Block[5]
                                    6,  // 0x1300000n  48-bit/block Target Address Init Block (UNPACK = 0)
                                    8,  // 0x1400000n  64-bit/block Target Address Init Block (UNPACK = 1)
                                    0,  // 0x0000000n not valid block or final block init
                                    0,  // 0x0000000n not valid block or final block intit
                                    1,  // 0x2100000n Block that is all 8-bit data type
                                    2 // 0x2200000n Block that is all 16-bit zero extended to 48 bits
                                  };         
        }
        
        /// <summary>
        /// Replaces the original data with replaced data, if found.
        /// </summary>
        /// <param name="bytearray">The .LDR file we are replacing the data in as a byte array </param>
        /// <param name="originalData">The data we are looking to replace </param>
        /// <param name="replaceData">The data we are replacing it with</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Replace(byte[] bytearray, Int32 originalData, Int32 replaceData)
        {
            // Scanning starts at byte 1536, so nothing before that offset is ever compared or
            // changed.
            int i = 1536;
            Int32 x = 0; //header
            Int32 y = 0; //size                                                          

            while(i <= bytearray.Length - 12)
            {
                x = BitConverter.ToInt32(bytearray, i);     //LDR Block Header

                if (x == FINAL_INIT) { break; }
                // Returns instead of breaking on an unknown tag, because without its word width
                // the block's length cannot be worked out.
                if (x < 0 || x > dataSize.Length - 1) { return; }

                y = BitConverter.ToInt32(bytearray, i + 4); //LDR block byte count    
                Int32 dummy = BitConverter.ToInt32(bytearray, i + 8); //LDR block byte address 
                // Step past the header of tag, count and address, so i now points at the first
                // data word.
                i = i + 12;

                if (dataSize[x] > 0)
                {
                    Int32 currentData = 0;
                    for (Int32 j = 0; j < y; j++)
                    {
                        switch (dataSize[x])
                        {
                            // Only whole words at word boundaries are compared, so a match
                            // spanning two words is not found. For example, tag 4 with count 2
                            // checks the 4 bytes at i and then the 4 bytes at i+4.
                            case 4:
                                currentData = BitConverter.ToInt32(bytearray, i);
                                if (currentData == originalData)
                                {
                                    byte[] replaceArray = new byte[4];
                                    replaceArray = BitConverter.GetBytes(replaceData);
                                    for (Int32 t = 0; t < 4; t++)
                                    {
                                        bytearray[i + t] = replaceArray[t];
                                    }                                                                        
                                }
                                break;
                            default:
                                break;
                        }
                        i = i + dataSize[x];
                    }
                }

                if (x == INIT_L16 || x == INIT_L48)
                {
                    // For tags 3 and 5, an odd word count is followed by one extra word that is
                    // skipped. For example, tag 5 with count 3 steps 18 bytes and then 6 more, 24
                    // in all.
                    if (y % 2 != 0)
                    {
                        i = i + dataSize[x];
                    }
                }                                                               
            }
        }
    }
}
