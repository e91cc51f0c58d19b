using System;
using System.Text;
using g.S.B;

namespace g.S
{
    /// <summary>
    /// String table of the protected assembly. All strings are kept in one encoded blob
    /// (3-byte key header followed by the data, decoded by <see cref="BlobDecoder"/>);
    /// each call site names its string by a key.
    /// </summary>
    internal static class A
    {
        private static readonly byte[] blob =
        {
            0x5A, 0xC3, 0x17, 0x4A, 0x9B, 0x95, 0x96, 0x46, 0x73, 0xD0, 0x66, 0x1F, 0xA3, 0xE8, 0xC0, 0xD3,
            0xF8, 0xE6, 0x0D, 0xC3, 0x6B, 0x7D, 0xF8, 0x14, 0xF2, 0x2A, 0x50, 0x50, 0xB5, 0x1C, 0x1E, 0x80,
            0xCB, 0xC8, 0x69, 0x19, 0xF1, 0x66, 0x78, 0x1F, 0x2D, 0x86, 0x4B, 0xDF, 0xAB, 0x07, 0xE2, 0x9C,
            0x28, 0xD9, 0x5F, 0xE1, 0xB9, 0x2B, 0xAF, 0xD2, 0x53, 0x4B, 0x64, 0xA0, 0xE1, 0x6B, 0xB5, 0xE4,
            0xC2, 0x08, 0x58, 0x2B, 0xFC, 0x70, 0xB7, 0x0C, 0x5F, 0x93, 0x0A, 0xB4, 0x56, 0xAD, 0xDD,
        };

        /// <summary>
        /// keys and lengths are parallel arrays; the lengths sum to 76, which is the blob length of
        /// 79 minus the 3 header bytes.
        /// </summary>
        private static readonly int[] keys = { -1577303784, -1577303571, -1577295575, -1577295440, -1577293666, -1577293657, -1577293649, -1577293641, -1577292243, -1577289909 };

        private static readonly int[] lengths = { 8, 29, 16, 1, 4, 1, 1, 2, 10, 4 };

        private static string[] strings;

        public static string cc(int key)
        {
            // The first call decodes the whole blob; later calls only look up the key.
            if (strings == null)
            {
                byte[] data = new byte[blob.Length - 3];
                Buffer.BlockCopy(blob, 3, data, 0, data.Length);
                BlobDecoder.Decode(new byte[] { blob[0], blob[1], blob[2] }, data);
                string[] table = new string[keys.Length];
                // Each string starts where the previous one ended, so offsets run 0, 8, 37 and
                // onward.
                for (int i = 0, offset = 0; i < keys.Length; offset += lengths[i++])
                    table[i] = Encoding.UTF8.GetString(data, offset, lengths[i]);
                strings = table;
            }
            // An unknown key gives IndexOf -1, which throws IndexOutOfRangeException.
            return strings[Array.IndexOf(keys, key)];
        }
    }
}
