namespace g.S.B
{
    /// <summary>
    /// Декодер закодированных данных.
    ///
    /// Заголовок ключа:
    ///   header[0], header[2] — младший и старший байты начального состояния LCG
    ///   header[1]            — XOR-ключ
    ///
    /// Каждый байт снимается XOR-ом с ключом, с (предыдущий закодированный байт + 3)
    /// и с очередным байтом LCG (state = state * 214013 + 2531011, берутся старшие 16 бит,
    /// по 8 бит на байт). Данные декодируются на месте.
    /// </summary>
    internal static class BlobDecoder
    {
        public static byte[] Decode(byte[] header, byte[] data)
        {
            byte key = header[1];
            int length = data.Length;
            byte previous = unchecked((byte)((length + 11) ^ (key + 7)));
            uint state = (uint)(header[0] | (header[2] << 8)) + ((uint)previous << 3);
            ushort random = 0;
            for (int i = 0; i < length; i++)
            {
                if ((i & 1) == 0)
                {
                    state = unchecked(state * 214013 + 2531011);
                    random = (ushort)(state >> 16);
                }
                byte maskByte = (byte)random;
                random >>= 8;

                byte encoded = data[i];
                data[i] = unchecked((byte)(encoded ^ key ^ (previous + 3) ^ maskByte));
                previous = encoded;
            }

            return data;
        }
    }
}
