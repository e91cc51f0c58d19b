/*
 * Matches outgoing requests to socket responses and lets callers block until each query gets a
 * reply, times out or is dropped. Callers put requests into the outgoing queue. Queries are
 * wrapped in ProtocolPipeQueryData, which becomes Pending with a deadline when the socket reports
 * a SendEvent for it, and later moves to Success, Skip or Timeout. ReceiveEvents settle pending
 * queries, a SearchEvent drops everything queued or pending, and a CounterChangeEvent updates the
 * counter stamped on new queries. The queue and the pending list are shared across threads and are
 * touched only under their own locks.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Selvinex.Common;

namespace Selvinex.SMP
{
    class ProtocolPipe : TaskThread, IListener
    {
        private readonly Queue<RequestMessage> outgoing = new Queue<RequestMessage>();
        private readonly List<ProtocolPipeQueryData> pending = new List<ProtocolPipeQueryData>();
        private bool search;
        /// <summary>
        /// Latest counter reported by a CounterChangeEvent, copied onto each query when it is sent.
        /// It is 0xFF until the first change event arrives.
        /// </summary>
        private byte counter = 0xFF;

        /// <summary>
        /// Time event that carries the exception from a socket failure; its text appends the
        /// exception message.
        /// </summary>
        public class SocketErrorEvent : TimeEvent
        {
            public Exception Fault { get; private set; }

            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), Fault.Message);
            }
        }

        public ProtocolSocket Socket { get; private set; }

        public ProtocolPipe(ProtocolSocket socket)
        {
            Socket = socket;
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event Action<SocketErrorEvent> OnSocketError = e => { };

        public void OnEvent(TimeEvent e)
        {
            if (e is ProtocolSocket.SendEvent && (e as ProtocolSocket.SendEvent).Request is ProtocolPipeQueryData)
            {
                ProtocolPipeQueryData query = (e as ProtocolSocket.SendEvent).Request as ProtocolPipeQueryData;

                query.Counter = counter;
                // With Processing at 500, the deadline falls 1500 ms after the send.
                query.Deadline = DateTime.Now.AddMilliseconds(query.Processing + 1000); // processing time + reserve
                query.State = ProtocolPipeQueryState.Pending;

                #region Skip all previous 'pending' queries for same address
                lock (pending)
                {
                    pending.FindAll(i => i.State == ProtocolPipeQueryState.Pending && i.Address == query.Address).
                        ForEach(i => i.State = ProtocolPipeQueryState.Skip);

                    // Because this add happens under the same lock as the skip above, the newest
                    // query is the only Pending one for its address.
                    pending.Add(query);
                }
                #endregion
            }
            else if (e is ProtocolSocket.ReceiveEvent && pending.Count > 0)
            {
                // A Pending query takes the response when CanTrigger accepts it, or
                // unconditionally if it was sent under a counter other than the current one. Every
                // such query in the list receives the same response.
                lock (pending)
                    foreach (ProtocolPipeQueryData i in pending)
                        if (i.State == ProtocolPipeQueryState.Pending)
                            if (i.CanTrigger((e as ProtocolSocket.ReceiveEvent).Response) || i.Counter != counter)
                            {
                                i.Response = (e as ProtocolSocket.ReceiveEvent).Response;
                                i.State = ProtocolPipeQueryState.Success;
                            }
            }
            else if (e is ProtocolSocket.SearchEvent)
            {
                // Queued queries are marked Skip so their waiting callers throw QueryDropped
                // instead of hanging. Plain requests are simply discarded.
                lock (outgoing)
                    while (outgoing.Count > 0)
                    {
                        RequestMessage q = outgoing.Dequeue();
                        if (q is ProtocolPipeQueryData) (q as ProtocolPipeQueryData).State = ProtocolPipeQueryState.Skip;
                    }

                lock (pending)
                    pending.FindAll(i => i.State == ProtocolPipeQueryState.Pending).
                        ForEach(i => i.State = ProtocolPipeQueryState.Skip);
            }
            else if (e is ProfibusSocket.CounterChangeEvent)
            {
                counter = (e as ProfibusSocket.CounterChangeEvent).Counter;
            }
        }

        public void InvokeSearch()
        {
            search = true;
        }

        /// <summary>
        /// Queues the request without a tracking wrapper, so nothing waits for its reply.
        /// </summary>
        public void SendCommand(RequestMessage request)
        {
            lock (outgoing) outgoing.Enqueue(request);
        }

        private static void QueryTimeout(ProtocolPipeQueryData i) { i.State = ProtocolPipeQueryState.Timeout; }
        private static bool QueryTimeoutCondition(ProtocolPipeQueryData i)
        {
            return i.State == ProtocolPipeQueryState.Pending && i.Deadline < DateTime.Now;
        }
        private static bool QueryReadyCondition(ProtocolPipeQueryData i)
        {
            return i.State != ProtocolPipeQueryState.Pending;
        }

        /// <summary>
        /// Blocks the calling thread until the query is settled. Each attempt wraps the request
        /// anew, so a retry starts with a fresh state, counter and deadline.
        /// </summary>
        public ResponseMessage QueryCommand(RequestMessage request, byte repeat)
        {
            ProtocolPipeQueryData query = new ProtocolPipeQueryData(request);

            lock (outgoing)
            {
                outgoing.Enqueue(query);
            }

            // This relies on the enum order: any state at or below Pending keeps the caller
            // waiting. Thread.Sleep(0) only yields the time slice. If the pipe stops running, the
            // wait ends with NoMessageExchange.
            while (query.State <= ProtocolPipeQueryState.Pending)
            {
                if (Running) Thread.Sleep(0);
                else throw new ErrorInfo(ProtocolPipeErrorCode.NoMessageExchange.GetString(request.Address));
            }

            // A timeout retries through recursion. With repeat 2 there are three attempts in total
            // before NoResponse is thrown.
            if (query.State == ProtocolPipeQueryState.Timeout)
                if (repeat > 0)
                    return QueryCommand(request, --repeat);
                else
                    throw new ErrorInfo(ProtocolPipeErrorCode.NoResponse.GetString(request.Address, request.Command));
            else if (query.State == ProtocolPipeQueryState.Skip)
                throw new ErrorInfo(ProtocolPipeErrorCode.QueryDropped.GetString(request.Command, request.Address));

            return query.Response;
        }

        public ResponseMessage QueryCommand(RequestMessage request) { return QueryCommand(request, 0); }

        /// <summary>
        /// Works like QueryCommand, but an ErrorNotification reply becomes an ErrorInfo.
        /// CMD_FAST_STOP is exempt, as is CMD_HWTEST whose two-byte data equals TEST_END; for those
        /// the notification is returned to the caller.
        /// </summary>
        public ResponseMessage ExecuteCommand(RequestMessage request, byte repeat)
        {
            ResponseMessage response = QueryCommand(request, repeat);

            if (response is ErrorNotification)
                if (request.Command != SmpCmdCode.CMD_FAST_STOP)
                    if (request.Command != SmpCmdCode.CMD_HWTEST || request.Data.Length != 2 || BitConverter.ToUInt16(request.Data, 0) != (ushort)SmpTestCode.TEST_END)
                        throw new ErrorInfo(ProtocolPipeErrorCode.ErrorResponse.GetString(request.Address, request.Command, (response as ErrorNotification).Error));

            return response;
        }

        public ResponseMessage ExecuteCommand(RequestMessage request) { return ExecuteCommand(request, 0); }

        /// <summary>
        /// Subscribers also get socket error events through OnSocketError, on top of what the base
        /// class delivers.
        /// </summary>
        public override void Subscribe(IListener listener)
        {
            base.Subscribe(listener);
            OnSocketError += listener.OnEvent;
        }

        public override void Unsubscribe(IListener listener)
        {
            base.Unsubscribe(listener);
            OnSocketError -= listener.OnEvent;
        }
    }
}
