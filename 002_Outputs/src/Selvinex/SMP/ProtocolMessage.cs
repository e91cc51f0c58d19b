/*
 * A protocol message made of an address byte, a command code and a data payload taken from a slice
 * of the caller's buffer through Bytes.Extract. ToString joins the type name, address, command and
 * the data as dash-separated hex pairs.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP
{
    class ProtocolMessage
    {
        public const byte MAX_LENGTH = 254;

        public ProtocolMessage(byte address, SmpCmdCode command, byte[] data, int offset, int length)
        {
            Address = address;
            Command = command;
            Data = Bytes.Extract(data, offset, length);
        }

        public byte Address { get; private set; }

        public SmpCmdCode Command { get; private set; }

        public byte[] Data { get; private set; }

        public override string ToString()
        {
            return Strings.WordSequence(GetType().Name, Address, Command, BitConverter.ToString(Data));
        }
    }
}
