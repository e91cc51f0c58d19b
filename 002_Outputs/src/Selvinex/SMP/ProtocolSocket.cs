/*
 * Defines the abstract base for protocol sockets. Its public operations (initialize, deinitialize,
 * reset, send, receive, query and search) each call a protected abstract hook that a
 * transport-specific subclass implements. Every hook except the query hook runs inside a lock on
 * the logger instance. A failing hook is rethrown as a ProtocolSocketError tagged with the failed
 * operation, except in Search, which swallows failures. After a successful call the matching event
 * is raised with a TimeEvent subclass describing it. Create picks the subclass from the runtime
 * type of the port, and Subscribe attaches one listener to all seven events at once.
 */
using Selvinex.Common;
using Selvinex.IO;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selvinex.SMP
{
    internal abstract partial class ProtocolSocket
    {
        #region Events

        /// <summary>
        /// Raised after InitializeSocket returns without throwing.
        /// </summary>
        public class InitializeEvent : TimeEvent
        {
            public InitializeEvent(ProtocolSocket sender) : base(sender) { }
        }

        /// <summary>
        /// Raised after DeinitializeSocket returns without throwing.
        /// </summary>
        public class DeinitializeEvent : TimeEvent
        {
            public DeinitializeEvent(ProtocolSocket sender) : base(sender) { }
        }

        /// <summary>
        /// Raised after ResetSocket returns without throwing.
        /// </summary>
        public class ResetEvent : TimeEvent
        {
            public ResetEvent(ProtocolSocket sender) : base(sender) { }
        }

        /// <summary>
        /// Raised by Query only when the hook produced a non-null response, so Response is never
        /// null when created there.
        /// </summary>
        public class QueryEvent : TimeEvent
        {
            /// <summary>
            /// Both messages are stored as given. The setters are private, so the pair cannot
            /// change after the event is raised.
            /// </summary>
            public QueryEvent(ProtocolSocket sender, RequestMessage request, ResponseMessage response) : base(sender)
            {
                Request = request;
                Response = response;
            }

            public RequestMessage Request
            {
                get;
                private set;
            }

            public ResponseMessage Response
            {
                get;
                private set;
            }

            /// <summary>
            /// A <see cref="String"/> that represents the current <see cref="QueryEvent"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="String"/> that represents the current <see cref="QueryEvent"/>.
            /// </returns>
            public override string ToString()
            {
                // Appends the request and then the response to the base event text.
                return Strings.WordSequence(base.ToString(), Request, Response);
            }
        }

        /// <summary>
        /// Raised by Receive only when a response arrived, so Response is non-null when created
        /// there.
        /// </summary>
        public class ReceiveEvent : TimeEvent
        {
            public ReceiveEvent(ProtocolSocket sender, ResponseMessage response) : base(sender)
            {
                Response = response;
            }

            public ResponseMessage Response
            {
                get;
                private set;
            }

            /// <summary>
            /// A <see cref="String"/> that represents the current <see cref="ReceiveEvent"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="String"/> that represents the current <see cref="ReceiveEvent"/>.
            /// </returns>
            public override string ToString()
            {
                // Appends the received response to the base event text.
                return Strings.WordSequence(base.ToString(), Response);
            }
        }

        /// <summary>
        /// Instances trigger event in case of low level searching members for device. 
        /// </summary>
        public class SearchEvent : TimeEvent
        {
            public SearchEvent(ProtocolSocket sender, byte[] members) : base(sender)
            {
                // Search passes its own copy of the found addresses, which can be empty when the
                // search failed or found nothing.
                Members = members;
            }

            public byte[] Members
            {
                get;
                private set;
            }

            /// <summary>
            /// A <see cref="String"/> that represents the current <see cref="SearchEvent"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="String"/> that represents the current <see cref="SearchEvent"/>.
            /// </returns>
            public override string ToString()
            {
                // Each byte is written in decimal, and the separator goes only between items. For
                // example, members {1, 18} give "1h 0x18", and an empty array adds an empty
                // string.
                return Strings.WordSequence(base.ToString(), string.Join("h 0x", Members));
            }
        }

        /// <summary>
        /// Instances trigger event in case of low level send command.
        /// </summary>
        public class SendEvent : TimeEvent
        {
            /// <summary>
            /// Raised by Send only after SendRequest returned without throwing.
            /// </summary>
            public SendEvent(ProtocolSocket sender, RequestMessage request) : base(sender)
            {
                Request = request;
            }

            public RequestMessage Request
            {
                get;
                private set;
            }

            /// <summary>
            /// A <see cref="String"/> that represents the current <see cref="SendEvent"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="String"/> that represents the current <see cref="SendEvent"/>.
            /// </returns>
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), Request);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Also serves as the lock object that serializes the abstract hooks. It is internal, so
        /// other code in the assembly that locks it shares the same lock.
        /// </summary>
        internal DebugLogger logger;

        /// <summary>
        /// Each backing delegate starts as an empty handler, so raising an event needs no null
        /// check. Removing every subscriber through the event still leaves that empty handler in
        /// place, because no outside reference to it exists.
        /// </summary>
        private Action<InitializeEvent> onInitialize;

        private Action<DeinitializeEvent> onDeinitialize;

        private Action<ResetEvent> onReset;

        private Action<SendEvent> onSend;

        private Action<ReceiveEvent> onReceive;

        private Action<QueryEvent> onQuery;

        private Action<SearchEvent> onSearch;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a socket for the given communication port.
        /// </summary>
        protected ProtocolSocket(CommunicationPort port)
        {
            // These must be set before any event can be raised or subscribed to. The add and
            // remove loops and the raise calls all rely on a non-null starting value.
            onInitialize = delegate { };
            onDeinitialize = delegate { };
            onReset = delegate { };
            onSend = delegate { };
            onReceive = delegate { };
            onQuery = delegate { };
            onSearch = delegate { };

            // Passes the still-constructing instance to the logger, so subclass constructors have
            // not yet run at this point.
            logger = new DebugLogger(this);

            Port = port;
        }

        #endregion

        #region Properties

        public CommunicationPort Port
        {
            get;
            private set;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Maps a port to its socket subclass by testing runtime types in order, and the first
        /// match wins. The order matters if one of these port types derives from another. A null
        /// port or any other port type fails every test and ends in NotSupportedException.
        /// </summary>
        public static ProtocolSocket Create(CommunicationPort port)
        {
            if (port is SerialPort)
            {
                return new SerialSocket(port as SerialPort);
            }

            if (port is CanPort)
            {
                return new CanSocket(port as CanPort);
            }

            if (port is ProfibusPort)
            {
                return new ProfibusSocket(port as ProfibusPort);
            }

            if (port is SingleUsbPort)
            {
                return new SingleUsbSocket(port as SingleUsbPort);
            }

            if (port is MultiUsbPort)
            {
                return new MultiUsbSocket(port as MultiUsbPort);
            }

            if (port is TcpPort)
            {
                return new TcpSocket(port as TcpPort);
            }

            throw new NotSupportedException();
        }

        #endregion

        #region Initiate

        /// <summary>
        /// Runs the subclass setup under the lock. Any exception becomes a ProtocolSocketError with
        /// code InitializeFailed, and in that case no event is raised.
        /// </summary>
        public void Initialize()
        {
            try
            {
                lock (logger)
                {
                    InitializeSocket();
                }
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.InitializeFailed, this, exception);
            }

            // Raised outside the try block, so an exception thrown by a subscriber reaches the
            // caller unwrapped.
            onInitialize(new ProtocolSocket.InitializeEvent(this));
        }

        protected abstract void InitializeSocket();

        /// <summary>
        /// Add and remove use a lock-free retry loop. The loop reads the current delegate and
        /// builds a new combined one, since delegates are immutable. It then stores the new
        /// delegate only if the field still holds the value it read. If another thread changed the
        /// field in between, CompareExchange returns that other value, the comparison fails, and
        /// the loop retries with the fresh value.
        /// </summary>
        public event Action<ProtocolSocket.InitializeEvent> OnInitialize
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.InitializeEvent> initalizeAction = onInitialize;
                    var newValue = (Action<ProtocolSocket.InitializeEvent>)Delegate.Combine(initalizeAction, value);
                    if (initalizeAction == Interlocked.CompareExchange(ref onInitialize, newValue, initalizeAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.InitializeEvent> initalizeAction = onInitialize;
                    var newValue = (Action<ProtocolSocket.InitializeEvent>)Delegate.Remove(initalizeAction, value);
                    if (initalizeAction == Interlocked.CompareExchange(ref onInitialize, newValue, initalizeAction))
                        break;
                }
            }
        }

        #endregion

        #region Deinitiate

        /// <summary>
        /// Same pattern as Initialize, with the code DeinitializeFailed. The event fires only when
        /// teardown did not throw.
        /// </summary>
        public void Deinitialize()
        {
            try
            {
                lock (logger)
                {
                    DeinitializeSocket();
                }
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.DeinitializeFailed, this, exception);
            }

            onDeinitialize(new ProtocolSocket.DeinitializeEvent(this));
        }

        protected abstract void DeinitializeSocket();

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onDeinitialize.
        /// </summary>
        public event Action<ProtocolSocket.DeinitializeEvent> OnDeinitialize
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.DeinitializeEvent> deinitalizeAction = onDeinitialize;
                    var newValue = (Action<ProtocolSocket.DeinitializeEvent>)Delegate.Combine(deinitalizeAction, value);
                    if (deinitalizeAction == Interlocked.CompareExchange(ref onDeinitialize, newValue, deinitalizeAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.DeinitializeEvent> deinitalizeAction = onDeinitialize;
                    var newValue = (Action<ProtocolSocket.DeinitializeEvent>)Delegate.Remove(deinitalizeAction, value);
                    if (deinitalizeAction == Interlocked.CompareExchange(ref onDeinitialize, newValue, deinitalizeAction))
                        break;
                }
            }
        }

        #endregion

        #region Reset

        /// <summary>
        /// Resets the underlying socket.
        /// </summary>
        public void Reset()
        {
            try
            {
                lock (logger)
                {
                    ResetSocket();
                }
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.ResetFailed, this, exception);
            }

            onReset(new ProtocolSocket.ResetEvent(this));
        }

        protected abstract void ResetSocket();

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onReset.
        /// </summary>
        public event Action<ProtocolSocket.ResetEvent> OnReset
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.ResetEvent> resetAction = onReset;
                    var newValue = (Action<ProtocolSocket.ResetEvent>)Delegate.Combine(resetAction, value);
                    if (resetAction == Interlocked.CompareExchange(ref onReset, newValue, resetAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.ResetEvent> resetAction = onReset;
                    var newValue = (Action<ProtocolSocket.ResetEvent>)Delegate.Remove(resetAction, value);
                    if (resetAction == Interlocked.CompareExchange(ref onReset, newValue, resetAction))
                        break;
                }
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// The request is handed to the hook under the lock. Failures are wrapped with SendFailed,
        /// and the SendEvent carries the same request object the caller passed in.
        /// </summary>
        public void Send(RequestMessage request)
        {
            try
            {
                lock (logger)
                {
                    SendRequest(request);
                }
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.SendFailed, this, exception);
            }

            onSend(new ProtocolSocket.SendEvent(this, request));
        }

        protected abstract void SendRequest(RequestMessage request);

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onSend.
        /// </summary>
        public event Action<ProtocolSocket.SendEvent> OnSend
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.SendEvent> sendAction = onSend;
                    var newValue = (Action<ProtocolSocket.SendEvent>)Delegate.Combine(sendAction, value);
                    if (sendAction == Interlocked.CompareExchange(ref onSend, newValue, sendAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.SendEvent> sendAction = onSend;
                    var newValue = (Action<ProtocolSocket.SendEvent>)Delegate.Remove(sendAction, value);
                    if (sendAction == Interlocked.CompareExchange(ref onSend, newValue, sendAction))
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true exactly when the hook produced a non-null response. A null response means
        /// nothing was received: it returns false and raises no event. A thrown exception is
        /// wrapped with ReceiveFailed instead.
        /// </summary>
        public bool Receive(out ResponseMessage response)
        {
            try
            {
                lock (logger)
                {
                    ReceiveResponse(out response);
                }
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.ReceiveFailed, this, exception);
            }

            // Only a non-null response raises OnReceive, so subscribers never see an empty
            // receive.
            if (null != response) onReceive(new ProtocolSocket.ReceiveEvent(this, response));

            return null != response;
        }

        protected abstract void ReceiveResponse(out ResponseMessage response);

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onReceive.
        /// </summary>
        public event Action<ProtocolSocket.ReceiveEvent> OnReceive
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.ReceiveEvent> receiveAction = onReceive;
                    var newValue = (Action<ProtocolSocket.ReceiveEvent>)Delegate.Combine(receiveAction, value);
                    if (receiveAction == Interlocked.CompareExchange(ref onReceive, newValue, receiveAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.ReceiveEvent> receiveAction = onReceive;
                    var newValue = (Action<ProtocolSocket.ReceiveEvent>)Delegate.Remove(receiveAction, value);
                    if (receiveAction == Interlocked.CompareExchange(ref onReceive, newValue, receiveAction))
                        break;
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Unlike the other operations, this method does not take the logger lock around its hook.
        /// Otherwise it follows Receive: failures become QueryFailed, and the result is true and
        /// OnQuery fires only for a non-null response.
        /// </summary>
        public bool Query(RequestMessage request, out ResponseMessage response)
        {
            try
            {
                QueryCommand(request, out response);
            }
            catch (Exception exception)
            {
                throw new ProtocolSocketError(ProtocolSocketErrorCode.QueryFailed, this, exception);
            }

            if (null != response) onQuery(new ProtocolSocket.QueryEvent(this, request, response));

            return null != response;
        }

        protected abstract void QueryCommand(RequestMessage request, out ResponseMessage response);

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onQuery.
        /// </summary>
        public event Action<ProtocolSocket.QueryEvent> OnQuery
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.QueryEvent> queryAction = onQuery;
                    var newValue = (Action<ProtocolSocket.QueryEvent>)Delegate.Combine(queryAction, value);
                    if (queryAction == Interlocked.CompareExchange(ref onQuery, newValue, queryAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.QueryEvent> queryAction = onQuery;
                    var newValue = (Action<ProtocolSocket.QueryEvent>)Delegate.Remove(queryAction, value);
                    if (queryAction == Interlocked.CompareExchange(ref onQuery, newValue, queryAction))
                        break;
                }
            }
        }

        #endregion

        #region Search for members in network

        /// <summary>
        /// Asks the subclass for network member addresses using the GET_CONFIG_EXT command. Any
        /// exception is swallowed. If SearchMembers throws, nothing is added, so the method returns
        /// an empty array and still raises OnSearch with that empty array.
        /// </summary>
        public byte[] Search()
        {
            List<byte> addresses = new List<byte>();

            try
            {
                lock (logger)
                {
                    addresses.AddRange(SearchMembers(SmpCmdCode.GET_CONFIG_EXT));
                }
            }
            catch
            {
            }

            // Each ToArray call creates its own copy. The array given to subscribers and the array
            // returned to the caller are therefore separate, and changing one does not affect the
            // other.
            onSearch(new ProtocolSocket.SearchEvent(this, addresses.ToArray()));

            return addresses.ToArray();
        }

        protected abstract byte[] SearchMembers(SmpCmdCode command);

        /// <summary>
        /// Uses the same compare-and-swap loop as OnInitialize, applied to onSearch.
        /// </summary>
        public event Action<ProtocolSocket.SearchEvent> OnSearch
        {
            add
            {
                while (true)
                {
                    Action<ProtocolSocket.SearchEvent> searchAction = onSearch;
                    var newValue = (Action<ProtocolSocket.SearchEvent>)Delegate.Combine(searchAction, value);
                    if (searchAction == Interlocked.CompareExchange(ref onSearch, newValue, searchAction))
                        break;
                }
            }
            remove
            {
                while (true)
                {
                    Action<ProtocolSocket.SearchEvent> searchAction = onSearch;
                    var newValue = (Action<ProtocolSocket.SearchEvent>)Delegate.Remove(searchAction, value);
                    if (searchAction == Interlocked.CompareExchange(ref onSearch, newValue, searchAction))
                        break;
                }
            }
        }

        #endregion

        #region Subscription

        /// <summary>
        /// Registers the listener's OnEvent handler on all seven events through the thread-safe
        /// accessors. Calling it twice registers the handler twice, and each event then reaches the
        /// listener twice. It is virtual so subclasses can attach further events.
        /// </summary>
        public virtual void Subscribe(IListener listener)
        {
            OnInitialize += listener.OnEvent;
            OnDeinitialize += listener.OnEvent;
            OnReset += listener.OnEvent;
            OnSend += listener.OnEvent;
            OnReceive += listener.OnEvent;
            OnQuery += listener.OnEvent;
            OnSearch += listener.OnEvent;
        }

        /// <summary>
        /// Removes one registration of the listener's OnEvent from each event. Delegate.Remove
        /// drops the last matching entry, so a listener subscribed twice needs two calls. An
        /// unknown listener leaves the events unchanged.
        /// </summary>
        public virtual void Unsubscribe(IListener listener)
        {
            OnInitialize -= listener.OnEvent;
            OnDeinitialize -= listener.OnEvent;
            OnReset -= listener.OnEvent;
            OnSend -= listener.OnEvent;
            OnReceive -= listener.OnEvent;
            OnQuery -= listener.OnEvent;
            OnSearch -= listener.OnEvent;
        }

        #endregion
    }

    /// <summary>
    /// Carries the failing socket alongside the original exception as its inner error. The message
    /// is localized from the error code and the socket.
    /// </summary>
    internal class ProtocolSocketError : ErrorInfo
    {
        #region Properties

        public ProtocolSocket Socket
        {
            get;
            private set;
        }

        #endregion

        #region Constructor

        public ProtocolSocketError(ProtocolSocketErrorCode code, ProtocolSocket socket, Exception inner)
            : base(Localizer.GetString(code, socket), inner)
        {
            // Set after the base constructor has already built the message from the same socket
            // reference.
            Socket = socket;
        }

        #endregion
    }
}
