namespace Pomelo.DotNetClient
{
    using System;

    /// <summary>
    /// A package is 1 byte of type, 3 bytes of body length (big-endian), then the body.
    /// </summary>
    public class PackageProtocol
    {
        public const int HEADER_LENGTH = 4;

        public static byte[] encode(PackageType type, byte[] body)
        {
            int length = body == null ? 0 : body.Length;
            byte[] buffer = new byte[HEADER_LENGTH + length];
            buffer[0] = (byte) type;
            buffer[1] = (byte) (length >> 16);
            buffer[2] = (byte) (length >> 8);
            buffer[3] = (byte) length;
            if (length > 0)
            {
                Array.Copy(body, 0, buffer, HEADER_LENGTH, length);
            }
            return buffer;
        }
    }
}
