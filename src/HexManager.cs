using System;
using System.IO;

namespace ElviTor
{
    /// <summary>
    /// Reads an Intel-HEX file line by line and hands out each record decoded into bytes.
    /// </summary>
    class HexManager
    {
        String[] lines;
        int pointer = 0;

        /// <summary>
        /// False when the file cannot be read.
        /// </summary>
        public bool LoadHexfile(String path)
        {
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return false;
            }
            pointer = 0;
            return true;
        }

        public int GetHexfileLineNumber()
        {
            return lines.Length;
        }

        /// <summary>
        /// The next record without its ':', one char per byte: length, address high, address
        /// low, type, data, checksum. null after the last line.
        /// </summary>
        public char[] GetNextHexRecord()
        {
            if (pointer >= lines.Length)
            {
                return null;
            }
            String line = lines[pointer++].Trim();
            char[] record = new char[(line.Length - 1) / 2];
            for (int i = 0; i < record.Length; i++)
            {
                record[i] = (char)Convert.ToByte(line.Substring(1 + 2 * i, 2), 16);
            }
            return record;
        }

        public void ResetHexFilePointer()
        {
            pointer = 0;
        }
    }
}
