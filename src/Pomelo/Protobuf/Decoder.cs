/*
 * Decodes protobuf varints, unsigned from a given offset and zigzag-signed from the start of the
 * array.
 */
namespace Pomelo.Protobuf
{
    using System;

    public class Decoder
    {
        public static uint decodeUInt32(int offset, byte[] bytes, out int length)
        {
            uint value = 0;
            length = 0;
            // Adds each byte's low seven bits at weight 128^position until a byte below 0x80;
            // {0xAC, 0x02} gives 44 + 256 = 300 with length 2.
            for (int i = offset; i < bytes.Length; i++)
            {
                length++;
                uint b = Convert.ToUInt32(bytes[i]);
                value += Convert.ToUInt32((b & 0x7f) * Math.Pow(2.0, 7 * (i - offset)));
                if (b < 0x80)
                {
                    break;
                }
            }
            return value;
        }

        public static uint decodeUInt32(byte[] bytes)
        {
            int length;
            return decodeUInt32(0, bytes, out length);
        }

        public static int decodeSInt32(byte[] bytes)
        {
            uint n = decodeUInt32(bytes);
            int sign = ((n % 2u) == 1u) ? -1 : 1;
            // Zigzag: odd 3 gives (1+3)/2 negated, -2, and even 4 gives 2.
            return Convert.ToInt32(((n % 2u) + n) / 2u * sign);
        }
    }
}
