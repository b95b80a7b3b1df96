/*
 * Computes a CRC-16 with polynomial 0x1021, initial value 0, most significant bit first and no
 * final XOR, the CRC-16/XMODEM variant; the two overloads differ only in the type of the length.
 */
using System;

namespace ElviTor
{
    public class CRC
    {
        public CRC()
        {

        }

        public static ushort GetCRC(byte[] str, int len)
        {
            int p = 0;
            ushort crc = 0;

            while (len-- > 0)
            {
                // Each byte is folded into the high half, then eight shifts apply the polynomial
                // whenever the top bit is set. For the single byte 0x01 the result is 0x1021.
                crc = (ushort)(crc ^ ((str[p++]) << 8));
                for (Byte i = 0; i < 8; i++)
                {

                    if ((crc & 0x8000) > 0)
                    {
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }

            }
            return (crc);
        }
        public static ushort GetCRC(byte[] str, uint len)
        {
            int p = 0;
            ushort crc = 0;

            while (len-- > 0)
            {
                crc = (ushort)(crc ^ ((str[p++]) << 8));
                for (Byte i = 0; i < 8; i++)
                {

                    if ((crc & 0x8000) > 0)
                    {
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }

            }
            return (crc);
        }
    }

}
