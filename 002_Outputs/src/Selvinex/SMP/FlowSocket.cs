using System;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.SMP
{
    /// <summary>
    /// Implements the SMP protocol on a flow port.
    /// Provides an input buffer as well as an invalid data event.
    /// </summary>
    internal abstract class FlowSocket : ProtocolSocket
    {
        protected byte[] buffer;

        /// <summary>
        /// The count of unparsed bytes at the start of the buffer, kept between 0 and
        /// buffer.Length.
        /// </summary>
        protected int charge;

        protected FlowSocket(FlowPort port)
            : base(port)
        {
            // Holds up to 500 unparsed bytes. A full buffer with no message is discarded.
            buffer = new byte[500];
        }

        protected override void InitializeSocket()
        {
            Port.Open();
        }

        protected override void DeinitializeSocket()
        {
            Port.Close();
        }

        protected override void ResetSocket()
        {
            Port.Flush();

            // Clearing the charge along with the port flush keeps old partial frames from joining
            // new data.
            charge = 0;
        }

        protected override void SendRequest(RequestMessage request)
        {
            (Port as FlowPort).Send(Smp.SerializeMessage(request));
        }

        DateTime expiration;

        protected override void ReceiveResponse(out ResponseMessage response)
        {
            response = null;

            byte[] dataReceived;

            // Asking for no more than the free space keeps the copy below inside the buffer.
            if ((Port as FlowPort).Receive(buffer.Length - charge, out dataReceived))
            {
                // Cross-copy the buffer bytes onto the end of the charge bytes.
                Buffer.BlockCopy(dataReceived, 0, buffer, charge, dataReceived.Length);

                // Add the augmentation to the charge.
                charge += dataReceived.Length;

                // Each arrival moves the deadline one second ahead, so a partial message is
                // dropped only after a second with nothing new.
                expiration = DateTime.Now.AddSeconds(1);
            }

            int bytesUsed;
            ProtocolMessage message;

            // On success, bytesUsed counts the bytes skipped before the message. The message
            // itself takes its data length plus 6 bytes, so a 4-byte payload consumes 10.
            if (Smp.DeserializeMessage(buffer, 0, charge, out bytesUsed, out message))
            {
                // If data was skipped before the message, raise an invalid data event.
                if (bytesUsed > 0)
                    OnDataTrash(new DataTrashEvent(this, Bytes.Extract(buffer, bytesUsed)));

                // Accept the message only if it is a response.
                if (message is ResponseMessage)
                    response = message as ResponseMessage;
                else
                    // Otherwise raise an invalid data event for the message.
                    OnDataTrash(new DataTrashEvent(this, Bytes.Extract(buffer, bytesUsed, message.Data.Length + 6)));

                // Add the length of the message to the skipped bytes.
                bytesUsed += message.Data.Length + 6;

                // Move the remaining data to the start of the buffer.
                Buffer.BlockCopy(buffer, bytesUsed, buffer, 0, charge -= bytesUsed);
            }
            // Otherwise, if the charge has become too big or has expired, discard all data in the buffer.
            else if (charge == buffer.Length || (charge > 0 && expiration < DateTime.Now))
            {
                // This is reached when the buffer is full with no message, or when bytes have
                // waited past the deadline.
                OnDataTrash(new DataTrashEvent(this, Bytes.Extract(buffer, charge)));

                charge = 0;
            }
        }

        /// <summary>
        /// Event raised if invalid data is loaded.
        /// </summary>
        public event Action<DataTrashEvent> OnDataTrash = delegate { };

        public override void Subscribe(IListener listener)
        {
            base.Subscribe(listener);

            // Listeners also receive discarded-data events, and Unsubscribe removes them the same
            // way.
            OnDataTrash += listener.OnEvent;
        }

        public override void Unsubscribe(IListener listener)
        {
            base.Unsubscribe(listener);

            OnDataTrash -= listener.OnEvent;
        }

        /// <summary>
        /// Represents an event for handling discarded data.
        /// </summary>
        public class DataTrashEvent : TimeEvent
        {
            public DataTrashEvent(FlowSocket sender, byte[] data)
                : base(sender)
            {
                Data = data;
            }

            /// <summary>
            /// Gets the data.
            /// </summary>
            public byte[] Data { get; private set; }

            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(Data));
            }
        }
    }
}
