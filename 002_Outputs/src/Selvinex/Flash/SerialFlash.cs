/*
 * Flashes a module over a serial port by casting the base protocol's port to SerialPort for all
 * sends and receives. LockAutobaud probes the link by sending a single byte, and
 * TransmitBootloader then streams the image, waiting after each chunk until as many bytes have
 * come back as were sent.
 */
namespace Selvinex.Flash
{
    using System;
    using System.Linq;
    using System.Threading;
    using Selvinex.IO;
    using Selvinex.Common;

    internal class SerialFlash : FlashProtocol
    {
        public SerialFlash(SerialPort port)
            : base(port)
        {
        }

        protected override void SendData(byte[] data)
        {
            (Port as SerialPort).Send(data);
        }

        protected override bool ReceiveData(out byte[] data)
        {
            return (Port as SerialPort).Receive(255, out data);
        }

        public bool LockAutobaud(out bool raw)
        {
            raw = false;

            // Send 0xf2 character and check for a valid answer
            Byte[] send = new Byte[] { (Byte)'\xf2' };
            SendData(send);
            Thread.Sleep(100);
            Byte[] received;
            if (ReceiveData(out received))
            {
                // A reply whose last byte is the sent byte counts as locked with raw left false;
                // if that byte appears anywhere else in the reply, raw is set true.
                if (received[received.Length - 1] == (Byte)'\xf2')
                    return true;
                else if (Strings.FromNullTerminated(received).Contains("\xf2"))
                {
                    raw = true;
                    return true;
                }
            }

            return false;
        }

        public bool TransmitBootloader(Byte[] bootloader)
        {
            Int32 remaining = bootloader.Length; // remaining length of data to be sent over serial port

            do
            {
                // limit data length to maximum length of host serial port
                Int32 pending = Math.Min(remaining, 100);

                // slice data
                Byte[] dataHost = Selvinex.Common.Bytes.Extract(bootloader, bootloader.Length - remaining, pending);

                // send
                SendData(dataHost);

                remaining -= pending;

                // calculate end of timeout
                DateTime timeout = DateTime.Now.AddMilliseconds((Port as SerialPort).TransferTime(dataHost.Length) + 1000);
                while (true)
                {
                    // dataHost is reused for the reply bytes, and each reply reduces pending;
                    // surplus bytes drive pending negative, which also ends the wait.
                    if (ReceiveData(out dataHost))
                        pending -= dataHost.Length;
                    else
                    {
                        if (timeout < DateTime.Now)
                            return false;
                        Thread.Sleep(1);
                    }

                    if (pending <= 0)
                        break;
                }
            } while (remaining > 0);
            return true;
        }
    }
}
