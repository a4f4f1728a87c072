using System;
using System.Collections.Generic;
using SharcPubLib;
using Xunit;

namespace SharcTests.SharcPubLib
{
    public class ParseLdrTests
    {
        // One LDR block: tag, word count, target address, then the data bytes.
        static void Block(List<byte> ldr, int tag, int count, params byte[] data)
        {
            ldr.AddRange(BitConverter.GetBytes(tag));
            ldr.AddRange(BitConverter.GetBytes(count));
            ldr.AddRange(BitConverter.GetBytes(0x80000));
            ldr.AddRange(data);
        }

        static byte[] Words(params int[] words)
        {
            var b = new List<byte>();
            foreach (int w in words) b.AddRange(BitConverter.GetBytes(w));
            return b.ToArray();
        }

        [Fact]
        public void Replace_patches_only_32_bit_words_of_blocks_after_the_kernel()
        {
            const int original = 0x12345678, replacement = 0x0BADCAFE;
            var ldr = new List<byte>();
            ldr.AddRange(Words(original));                      // inside the 1536-byte kernel: kept
            ldr.AddRange(new byte[1536 - 4]);
            // A 16-bit block with an odd count (3 words + 1 padding word), whose bytes hold the
            // value across word boundaries: never compared.
            Block(ldr, 3, 3, 0x78, 0x56, 0x34, 0x12, 0, 0, 0, 0);
            int block32 = ldr.Count + 12;
            Block(ldr, 4, 3, Words(7, original, original));     // 32-bit block: both patched
            ldr.AddRange(Words(0, 0, 0));                       // final block

            byte[] image = ldr.ToArray();
            new ParseLDR().Replace(image, original, replacement);

            Assert.Equal(original, BitConverter.ToInt32(image, 0));
            Assert.Equal(original, BitConverter.ToInt32(image, 1536 + 12));
            Assert.Equal(7, BitConverter.ToInt32(image, block32));
            Assert.Equal(replacement, BitConverter.ToInt32(image, block32 + 4));
            Assert.Equal(replacement, BitConverter.ToInt32(image, block32 + 8));
        }

        [Fact]
        public void Replace_stops_at_a_short_tail_or_a_tag_with_its_high_bit_set()
        {
            const int original = 0x12345678, replacement = 0x0BADCAFE;
            // no final block: 4 bytes after the last block, or a header whose tag has the high bit set
            foreach (int[] tail in new[] { new[] { 3 }, new[] { unchecked((int)0x80000004), 0, 0 } })
            {
                var ldr = new List<byte>(new byte[1536]);
                Block(ldr, 4, 1, Words(original));
                ldr.AddRange(Words(tail));

                byte[] image = ldr.ToArray();
                new ParseLDR().Replace(image, original, replacement);
                Assert.Equal(replacement, BitConverter.ToInt32(image, 1536 + 12));
            }
        }
    }
}
