/*
 * Serves as a base for USB communication ports: it serializes sends and receives and broadcasts
 * them as events. Derived classes implement OpenUsb, SendData and ReceiveData. Send and Receive
 * call these under a lock on the base logger, wrap any exception in a CommunicationPortError, and
 * raise OnSend or OnReceive outside the lock. SplitPath breaks a '#'-separated device path into
 * vendor id, product id, serial and GUID.
 */
using System;
using System.Globalization;
using Selvinex.Common;

namespace Selvinex.IO
{
    internal abstract class SingleUsbPort :
        CommunicationPort
    {
        public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.USB;

        private const char PATH_SEPARATOR = '#';

        protected const string VID_PREFIX = "VID_";
        protected const string PID_PREFIX = "PID_";
        protected const string HARDWARE_PREFIX = WinUsbPipe.DEVICE_PREFIX;

        /// <summary>
        /// Set by OpenPort from OpenUsb; Summary exposes it only while the port is Active and
        /// throws otherwise.
        /// </summary>
        private WinUsbPipeDeviceSummary summary;

        /// <summary>
        /// Both start as the no-op Ignore handlers, so raising an event never needs a null check;
        /// handlers are added and removed with compare-and-swap loops.
        /// </summary>
        private Action<SendEvent> sendEvent;
        private Action<ReceiveEvent> receiveEvent;

        private string path;

        protected SingleUsbPort(CommunicationPortInterfaceVendor vendor, string channel, string path)
            : base(INTERFACE_TYPE, vendor, channel)
        {
            this.Path = path;
            this.sendEvent = Ignore;
            this.receiveEvent = Ignore;
        }

        public string Path
        {
            get
            {
                return this.path;
            }

            private set
            {
                this.path = value;
            }
        }

        public WinUsbPipeDeviceSummary Summary
        {
            get
            {
                if (this.Active)
                    return this.summary;
                else
                    throw new InvalidOperationException();
            }
        }

        public class SendEvent : TimeEvent
        {
            public SendEvent(SingleUsbPort sender, byte[] data)
                : base(sender)
            {
                this.data = data;
            }

            private byte[] data;

            public byte[] Data
            {
                get
                {
                    return this.data;
                }

                private set
                {
                    this.data = value;
                }
            }

            public override string ToString()
            {
                // Appends the payload as dash-separated hex; for example, bytes 1 and 171 give
                // "01-AB".
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Data));
            }
        }

        public class ReceiveEvent : TimeEvent
        {
            public ReceiveEvent(SingleUsbPort sender, byte[] data)
                : base(sender)
            {
                this.data = data;
            }

            private byte[] data;

            public byte[] Data
            {
                get
                {
                    return this.data;
                }

                private set
                {
                    this.data = value;
                }
            }

            public override string ToString()
            {
                // Same format as SendEvent.ToString.
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Data));
            }
        }

        /// <summary>
        /// Only SelvinexUsb is recognized; any string it rejects returns false with result null.
        /// </summary>
        public static bool TryParse(string s, out SingleUsbPort result)
        {
            result = null;

            SelvinexUsb res;
            if (SelvinexUsb.TryParse(s, out res))
                result = res;

            return result != null;
        }

        protected abstract WinUsbPipeDeviceSummary OpenUsb();
        protected override void OpenPort()
        {
            this.summary = this.OpenUsb();
        }

        protected abstract void SendData(byte[] data);
        /// <summary>
        /// Holding the logger lock for the whole SendData call keeps sends and receives on this
        /// port from interleaving. OnSend is raised only after a successful send; a failure throws
        /// CommunicationPortError with SendFailed and raises no event.
        /// </summary>
        public void Send(byte[] data)
        {
            try
            {
                lock (this.logger)
                {
                    this.SendData(data);
                }
            }
            catch (Exception x)
            {
                throw new CommunicationPortError(SingleUsbPortErrorCode.SendFailed, this, x);
            }

            // Notify
            this.sendEvent(new SendEvent(this, data));
        }
        public event Action<SendEvent> OnSend
        {
            add
            {
                Action<SendEvent> o, n;
                // Retries until no other thread has replaced the delegate between the read and the
                // swap, so concurrent adds are not lost.
                do
                {
                    o = this.sendEvent;
                    n = (Action<SendEvent>)Delegate.Combine(o, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.sendEvent, n, o) != o);
            }
            remove
            {
                Action<SendEvent> o, n;
                // Same retry loop as add, so a concurrent add or remove is not overwritten.
                do
                {
                    o = this.sendEvent;
                    n = (Action<SendEvent>)Delegate.Remove(o, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.sendEvent, n, o) != o);
            }
        }

        protected abstract void ReceiveData(int limit, out byte[] data);
        /// <summary>
        /// limit is passed unchanged to ReceiveData. Returns true and raises OnReceive only when
        /// ReceiveData produced non-null data; a null result returns false with no event.
        /// </summary>
        public bool Receive(int limit, out byte[] data)
        {
            // Receive
            try
            {
                lock (this.logger)
                {
                    this.ReceiveData(limit, out data);
                }
            }
            catch (Exception x)
            {
                throw new CommunicationPortError(SingleUsbPortErrorCode.ReceiveFailed, this, x);
            }

            // Notify
            if (data != null)
                this.receiveEvent(new ReceiveEvent(this, data));

            // Result
            return data != null;
        }
        public event Action<ReceiveEvent> OnReceive
        {
            add
            {
                Action<ReceiveEvent> o, n;
                // Same compare-and-swap loop as OnSend.
                do
                {
                    o = this.receiveEvent;
                    n = (Action<ReceiveEvent>)Delegate.Combine(o, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.receiveEvent, n, o) != o);
            }
            remove
            {
                Action<ReceiveEvent> o, n;
                // Same compare-and-swap loop as OnSend.
                do
                {
                    o = this.receiveEvent;
                    n = (Action<ReceiveEvent>)Delegate.Remove(o, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.receiveEvent, n, o) != o);
            }
        }

        /// <summary>
        /// The listener gets both send and receive events on top of the base subscription;
        /// Unsubscribe removes the same two handlers.
        /// </summary>
        public override void Subscribe(IListener listener)
        {
            base.Subscribe(listener);
            this.OnSend += listener.OnEvent;
            this.OnReceive += listener.OnEvent;
        }
        public override void Unsubscribe(IListener listener)
        {
            base.Unsubscribe(listener);
            this.OnSend -= listener.OnEvent;
            this.OnReceive -= listener.OnEvent;
        }

        private static void Ignore(SendEvent e)
        {
        }
        private static void Ignore(ReceiveEvent e)
        {
        }

        /// <summary>
        /// Expects at least four '#'-separated parts. The second part holds VID_ and PID_ (matched
        /// case-insensitively), each followed by four hex digits; the third is the serial and the
        /// fourth a GUID. For "x#VID_1234&amp;PID_ABCD#SN1#{guid}" it gives vid 0x1234, pid 0xABCD
        /// and serial "SN1". Any exception, such as too few parts or bad hex, returns false with
        /// zero ids, an empty serial and an empty GUID.
        /// </summary>
        public static bool SplitPath(string path, out ushort vid, out ushort pid, out string serial, out Guid guid)
        {
            try
            {
                string[] words = path.Split(PATH_SEPARATOR);
                vid = ushort.Parse(words[1].Substring(words[1].IndexOf(VID_PREFIX, StringComparison.InvariantCultureIgnoreCase) + VID_PREFIX.Length, 4), NumberStyles.HexNumber);
                pid = ushort.Parse(words[1].Substring(words[1].IndexOf(PID_PREFIX, StringComparison.InvariantCultureIgnoreCase) + PID_PREFIX.Length, 4), NumberStyles.HexNumber);
                serial = words[2];
                guid = Guid.Parse(words[3]);
                return true;
            }
            catch
            {
                vid = 0;
                pid = 0;
                serial = string.Empty;
                guid = new Guid();
                return false;
            }
        }
    }
}
