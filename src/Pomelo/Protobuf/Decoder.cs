namespace Pomelo.Protobuf
{
    using System;

    public class Decoder
    {
        /// <summary>
        /// Reads 7 bits per byte, low group first, and stops after a byte below 0x80. Example: 0xAC
        /// 0x02 gives 44 + 2*128 = 300, length 2.
        /// </summary>
        public static uint decodeUInt32(int offset, byte[] bytes, out int length)
        {
            uint num = 0;
            length = 0;
            for (int i = offset; i < bytes.Length; i++)
            {
                length++;
                uint num3 = Convert.ToUInt32(bytes[i]);
                num += Convert.ToUInt32(((double) (num3 & 0x7f)) * Math.Pow(2.0, (double) (7 * (i - offset))));
                if (num3 < 0x80)
                {
                    break;
                }
            }
            return num;
        }

        public static uint decodeUInt32(byte[] bytes)
        {
            int num;
            return decodeUInt32(0, bytes, out num);
        }

        /// <summary>
        /// Undoes zigzag: 3 gives -2 and 4 gives 2.
        /// </summary>
        public static int decodeSInt32(byte[] bytes)
        {
            uint num = decodeUInt32(bytes);
            int num2 = ((num % 2u) == 1u) ? -1 : 1;
            return Convert.ToInt32(((num % 2u) + num) / 2u * num2);
        }
    }
}
