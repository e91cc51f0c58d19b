/*
 * A copy of a request that carries what ProtocolPipe tracks while waiting: state, the counter and
 * deadline set at send time, and the matched response.
 */
using System;

namespace Selvinex.SMP
{
    class ProtocolPipeQueryData : RequestMessage
    {
        public ProtocolPipeQueryData(RequestMessage request) : base(request.Address, request.Command, request.Data) { }

        public ProtocolPipeQueryState State { get; set; }

        public byte Counter { get; set; }

        public DateTime Deadline { get; set; }

        public ResponseMessage Response { get; set; }

    }
}
