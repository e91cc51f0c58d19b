/*
 * Sends flash-protocol data to a single PROFIBUS slave, chosen by its bus address, and reads
 * replies from it. SendData splits the payload into frames and stops sending as soon as the
 * slave's reply signals an answer. That answer is stored in a buffer that the next ReceiveData
 * returns before it polls the port again.
 */
using System;
using System.Linq;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.Flash
{
    /// <summary>
    /// Specialized flash-protocol port for flashing targets via PROFIBUS
    /// </summary>
    class ProfibusFlash : FlashProtocol
    {
        /// <summary>
        /// Pre-incremented for each frame, so the first frame carries 1, and the UInt16 value wraps
        /// after 65535.
        /// </summary>
        private UInt16 counter = 0;

        public Byte Address { get; private set; }

        /// <summary>
        /// Holds a reply received during SendData until ReceiveData collects it.
        /// </summary>
        byte[] incoming;

        public ProfibusFlash(ProfibusPort port, Byte address)
            : base(port)
        {
            this.Address = address;
        }


        protected override void SendData(byte[] data)
        {
            ProfibusSlave slave = null;

            // try to find target by address
            foreach (ProfibusSlave available in (Port as ProfibusPort).Configuration.Slaves)
            {
                if (available.Address == this.Address)
                {
                    slave = available;
                    break;
                }
            }

            // If no configured slave has this address, nothing is sent and no error is raised.
            if (slave == null)
                return;

            int left = data.Length;

            do
            {
                // prepare packet with output length (data + 2byte transfer counter)
                byte[] send = new byte[slave.OutputLength];

                // The last two bytes of each frame hold the counter. For example, an OutputLength
                // of 10 and 20 bytes of data give chunks of 8, 8 and 4 bytes, and the final frame
                // is padded with zeros.
                int write = Math.Min(left, send.Length - 2);
                Buffer.BlockCopy(data, data.Length - left, send, 0, write);

                Buffer.BlockCopy(BitConverter.GetBytes(this.counter += 1), 0, send, send.Length - 2, 2);

                // send data to that address
                (Port as ProfibusPort).Send(slave, send);

                // get acknowledge answer
                DateTime end = DateTime.Now.AddSeconds(1);

                byte[] recvd;

                // Polls about every millisecond for up to one second.
                while (!(Port as ProfibusPort).Receive(slave, out recvd) && end > DateTime.Now)
                {
                    System.Threading.Thread.Sleep(1);
                }

                // If no reply arrives in time, sending stops and any remaining chunks are dropped.
                if (recvd == null)
                    return;

                // Pads the reply with zeros or truncates it to exactly 6 bytes, so the read of
                // bytes 4–5 below always stays in range.
                Array.Resize(ref recvd, 6);

                // A non-zero value in bytes 4–5 counts as a response rather than a plain
                // acknowledgement. The response is buffered and the rest of the send is abandoned.
                if (BitConverter.ToUInt16(recvd, 4) != 0)
                {
                    this.incoming = Bytes.Combine(this.incoming, recvd);
                    return;
                }

                left -= write;
            }

            while (left > 0);
        }

        protected override bool ReceiveData(out byte[] data)
        {
            data = null;

            if (this.incoming != null)
            {
                // A buffered reply takes precedence over polling, and it is cleared so it is
                // returned only once.
                data = Bytes.Extract(this.incoming, this.incoming.Length);
                this.incoming = null;
            }
            else
            {
                // try to find target by address
                foreach (ProfibusSlave available in (Port as ProfibusPort).Configuration.Slaves)
                {
                    if (available.Address == this.Address)
                    {
                        // Polls the port once with no waiting, and returns false if nothing is
                        // available.
                        if (!(Port as ProfibusPort).Receive(available, out data))
                            break;

                        Array.Resize(ref data, 6);
                        break;
                    }
                }
            }

            return data != null;
        }
    }
}
