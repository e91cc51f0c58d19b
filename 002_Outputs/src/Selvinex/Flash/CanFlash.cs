/*
 * Carries flash protocol payloads over a CAN port. Outgoing byte blocks are cut into frames tagged
 * with Outgoing, and incoming frames tagged with Incoming are joined back into one block.
 */
using Selvinex.IO;
using Selvinex.Common;
using System;

namespace Selvinex.Flash
{
    class CanFlash : FlashProtocol
    {
        public CanFlash(CanPort port, uint outgoing, uint incoming)
            : base(port)
        {
            this.Outgoing = outgoing;
            this.Incoming = incoming;
        }

        /// <summary>
        /// Gets the CAN identifier of the messages the device sends.
        /// </summary>
        public uint Outgoing { get; private set; }

        /// <summary>
        /// Gets the CAN identifier of the messages the device receives.
        /// </summary>
        public uint Incoming { get; private set; }

        /// <summary>
        /// Splits data into consecutive frames of at most CanFrame.MAX_LENGTH bytes each. With a
        /// limit of 8, 20 bytes go out as 8, 8 and 4. The do-while sends one frame even for an
        /// empty array.
        /// </summary>
        protected override void SendData(byte[] data)
        {
            int remaining = data.Length;
            do
            {
                int count = Math.Min(remaining, CanFrame.MAX_LENGTH);
                (Port as CanPort).Send(new CanFrame(Outgoing, data, data.Length - remaining, count));
                remaining -= count;
            }
            while (remaining > 0);
        }

        protected override bool ReceiveData(out byte[] data)
        {
            data = null; CanFrame frame;
            // Reads every frame the port currently yields. Frames with any other identifier are
            // dropped, and the method returns false when none matched.
            while ((Port as CanPort).Receive(out frame))
                if (frame.Identifier == Incoming)
                    data = Bytes.Combine(data, frame.Data);
            return data != null;
        }
    }
}
