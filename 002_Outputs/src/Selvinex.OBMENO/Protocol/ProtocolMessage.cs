using System;
using Selvinex.Common;

namespace Selvinex.SMP
{
    class ProtocolMessage
    {
        public const byte MAX_LENGTH = 254;

        public byte Address { get; private set; }

        public SmpCmdCode Command { get; private set; }

        public byte[] Data { get; private set; }

        public override string ToString()
        {
            return Strings.WordSequence(GetType().Name, Address, Command, BitConverter.ToString(Data));
        }
    }
}
