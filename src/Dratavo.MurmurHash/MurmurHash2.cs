/*
 * Hashes the first length bytes of data. Each full 4-byte block is read little-endian and mixed
 * into h. The one to three leftover bytes are folded in by a falling-through switch, and a final
 * shift-and-multiply spreads the bits.
 */
namespace Dratavo.MurmurHash {
    /// <summary>The 32-bit MurmurHash2.</summary>
    public static class MurmurHash2 {
        const uint M = 0x5bd1e995;
        const int R = 24;

        public static uint GetHashCode(ref byte[] data, int length, uint seed) {
            var h = seed ^ (uint)length;
            var index = 0;
            // Example: length 5 runs this loop once (index 0 to 4), leaving one byte for case 1.
            while (length - index >= 4) {
                var k = (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16 | data[index + 3] << 24);
                k *= M;
                k ^= k >> R;
                k *= M;
                h *= M;
                h ^= k;
                index += 4;
            }

            switch (length - index) {
                case 3:
                    h ^= (uint)data[index + 2] << 16;
                    goto case 2;
                case 2:
                    h ^= (uint)data[index + 1] << 8;
                    goto case 1;
                case 1:
                    h ^= data[index];
                    h *= M;
                    break;
            }

            h ^= h >> 13;
            h *= M;
            h ^= h >> 15;
            return h;
        }
    }
}
