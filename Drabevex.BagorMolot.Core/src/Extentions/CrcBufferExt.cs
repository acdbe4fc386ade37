/*
 * Appends an 8-bit CRC to a byte array. It uses a 256-entry lookup table built once in the static
 * constructor from polynomial 0x31, shifting out the most significant bit first, with initial
 * value 0xFF and no final XOR.
 */
namespace Drabevex.BagorMolot.Core.Extentions
{
    public static class CrcBufferExt
    {
        private static readonly byte[] Table;
        private const byte Poly = 0x31;

        /// <summary>
        /// Each entry is the remainder of its index byte after eight shift steps. For example,
        /// index 1 reaches 0x80 after seven plain shifts, and the eighth step gives (0x80 &lt;&lt;
        /// 1) ^ 0x31, which the byte cast cuts to 0x31, so Table[1] is 0x31; Table[0] stays 0.
        /// </summary>
        static CrcBufferExt()
        {
            Table = new byte[256];

            for (int i = 0; i < 256; i++)
            {
                var temp = (byte)i;
                for (int j = 0; j < 8; j++)
                {
                    if ((temp & 0x80) != 0)
                    {
                        temp = (byte)((temp << 1) ^ Poly);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                }

                Table[i] = temp;
            }
        }

        /// <summary>
        /// Returns a new array one byte longer than the input, whose last byte is the CRC of all
        /// input bytes. A null or empty buffer comes back as is, without a CRC byte, so the
        /// two-byte trainer request becomes three bytes.
        /// </summary>
        public static byte[] WithCrc8(this byte[] buffer)
        {
            byte crc = 0xFF;

            if (buffer == null || buffer.Length == 0) return buffer;

            foreach (var b in buffer)
            {
                // Each step XORs one whole byte into the running CRC and replaces the result with
                // the table entry for that value.
                crc = Table[b ^ crc];
            }

            var result = new byte[buffer.Length + 1];
            System.Array.Copy(buffer, 0, result, 0, buffer.Length);
            result[result.Length - 1] = crc;

            return result;
        }
    }
}
