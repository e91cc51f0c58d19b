using System;

namespace Selvinex.SMP
{
    class ProtocolPipeQueryData : RequestMessage
    {
        public ProtocolPipeQueryState State { get; set; }

        public byte Counter { get; set; }

        public DateTime Deadline { get; set; }

        public ResponseMessage Response { get; set; }

    }
}
