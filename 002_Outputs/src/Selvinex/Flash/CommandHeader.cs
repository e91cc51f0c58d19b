/*
 * Holds one flash command's code, block, address and length, and packs them into a fixed 12-byte
 * sequence protected by a CRC-16.
 */
using System;
using Selvinex.Common;

namespace Selvinex.Flash
{
    class CommandHeader
    {
        public CommandHeader(CommandHeaderFlashCode command, ushort block, uint address, ushort length)
        {
            this.Command = command;
            this.Block = block;
            this.Address = address;
            this.Length = length;
        }

        /// <summary>
        /// Gets the command code.
        /// </summary>
        public CommandHeaderFlashCode Command { get; private set; }

        /// <summary>
        /// Gets the block address.
        /// </summary>
        public ushort Block { get; private set; }

        /// <summary>
        /// Gets the absolute memory address.
        /// </summary>
        public uint Address { get; private set; }

        /// <summary>
        /// Gets the memory size.
        /// </summary>
        public ushort Length { get; private set; }

        public override string ToString()
        {
            // Address is shown as eight uppercase hex digits, so 0x8000 prints as 00008000.
            return Strings.WordSequence(
                Command, Block, Address.ToString("X8"), Length);
        }

        /// <summary>
        /// Bytes 0-3 hold the address, 4-5 the length, 6-7 the block, 8-9 the command, and 10-11 a
        /// CRC-16 over bytes 0-9. BitConverter writes each field in the host's byte order.
        /// </summary>
        public byte[] GetSequence()
        {
            var data = new byte[12];
            Buffer.BlockCopy(BitConverter.GetBytes(
                this.Address), 0, data,  0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(
                this.Length), 0,  data, 4, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(
                this.Block), 0, data, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(
                (UInt16)this.Command), 0, data, 8, 2);
            // The checksum is written last because it covers the ten bytes filled before it.
            Buffer.BlockCopy(BitConverter.GetBytes(Bytes.Crc16(
                data, 0, 10)), 0, data, 10, 2);
            return data;
        }
    }
}
