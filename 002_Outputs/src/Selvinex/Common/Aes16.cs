/*
 * Encrypts and decrypts exactly one 16-byte block with AES in ECB mode and no padding, using a
 * 16-byte key fixed at construction. A key or data array of any other length throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Security.Cryptography;

namespace Selvinex.Common
{
    class Aes16
    {
        public const byte DATA_LENGTH = 16;
        /// <summary>
        /// Shared by every call; each Encrypt or Decrypt builds a fresh transform from it and
        /// disposes it when done.
        /// </summary>
        AesManaged aes = new AesManaged();
        public Aes16(byte[] key)
        {
            if (key.Length == DATA_LENGTH)
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = Bytes.Extract(key, DATA_LENGTH);
            }
            else throw new ArgumentOutOfRangeException();
        }

        public byte[] Encrypt(byte[] data)
        {
            if (data.Length == DATA_LENGTH)
            {
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
            throw new ArgumentOutOfRangeException();
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data.Length == DATA_LENGTH)
            {
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
            throw new ArgumentOutOfRangeException();
        }
    }
}
