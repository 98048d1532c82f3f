namespace Pomelo.Protobuf
{
    using System.Collections.Generic;

    public class Encoder
    {
        /// <summary>
        /// Writes 7 bits per byte, low group first, with the high bit set on every byte but the
        /// last. Example: 300 gives 0xAC 0x02.
        /// </summary>
        public static byte[] encodeUInt32(uint n)
        {
            List<byte> bytes = new List<byte>();
            do
            {
                byte b = (byte) (n & 0x7f);
                n >>= 7;
                if (n != 0)
                {
                    b |= 0x80;
                }
                bytes.Add(b);
            }
            while (n != 0);
            return bytes.ToArray();
        }

        /// <summary>
        /// Zigzag, then as uint32: -2 gives 3 and 2 gives 4.
        /// </summary>
        public static byte[] encodeSInt32(int n)
        {
            return encodeUInt32((uint) ((n << 1) ^ (n >> 31)));
        }
    }
}
