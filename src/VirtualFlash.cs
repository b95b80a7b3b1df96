using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviTor
{
    /// <summary>
    /// The flash image a hex file programs, from its lowest to its highest data address; bytes
    /// that no record sets stay 0xFF as in erased flash.
    /// </summary>
    class VirtualFlash
    {
        HexManager hexManager;
        byte[] image;
        uint startAddress;
        uint progLen;

        public VirtualFlash(HexManager hexManager)
        {
            this.hexManager = hexManager;
        }

        /// <summary>
        /// Type 04 sets the upper 16 address bits, 02 a segment base, 00 writes data, 01 ends.
        /// False when a record is malformed or its checksum is wrong, or the file holds no data.
        /// </summary>
        public bool Build()
        {
            Dictionary<uint, byte> data = new Dictionary<uint, byte>();
            char[] record;
            uint baseAddress = 0;

            while ((record = hexManager.GetNextHexRecord()) != null)
            {
                byte sum = 0;
                foreach (char c in record)
                {
                    sum += (byte)c;
                }
                if (record.Length < 5 || record.Length != record[0] + 5 || sum != 0)
                {
                    return false;
                }
                uint address = baseAddress + (uint)((record[1] << 8) + record[2]);
                if (record[3] == 0x04)
                {
                    baseAddress = (uint)((record[4] << 8) + record[5]) << 16;
                }
                else if (record[3] == 0x02)
                {
                    baseAddress = (uint)((record[4] << 8) + record[5]) * 16;
                }
                else if (record[3] == 0x01)
                {
                    break;
                }
                else if (record[3] == 0x00)
                {
                    for (int i = 0; i < record[0]; i++)
                    {
                        data[address + (uint)i] = (byte)record[4 + i];
                    }
                }
            }
            if (data.Count == 0)
            {
                return false;
            }

            startAddress = data.Keys.Min();
            progLen = data.Keys.Max() - startAddress + 1;
            image = new byte[progLen];
            for (int i = 0; i < image.Length; i++)
            {
                image[i] = 0xFF;
            }
            foreach (KeyValuePair<uint, byte> b in data)
            {
                image[b.Key - startAddress] = b.Value;
            }
            return true;
        }

        public ushort GetCrc()
        {
            return CRC.GetCRC(image, progLen);
        }

        public uint GetProgLen()
        {
            return progLen;
        }

        public uint GetStartAddress()
        {
            return startAddress;
        }
    }
}
