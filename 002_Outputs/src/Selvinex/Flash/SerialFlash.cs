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
            Byte[] rev;
            if (ReceiveData(out rev))
            {
                if (rev[rev.Length - 1] == (Byte)'\xf2')
                    return true;
                else if (Strings.FromNullTerminated(rev).Contains("\xf2"))
                {
                    raw = true;
                    return true;
                }
            }

            return false;
        }

        public bool TransmitBootloader(Byte[] bootloader)
        {
            Int32 e = bootloader.Length; // remaining length of data to be sent over serial port

            do
            {
                // limit data length to maximum length of host serial port
                Int32 l = Math.Min(e, 100);

                // slice data
                Byte[] dataHost = Selvinex.Common.Bytes.Extract(bootloader, bootloader.Length - e, l);

                // send
                SendData(dataHost);

                e -= l;

                // calculate end of timeout
                DateTime timeout = DateTime.Now;
                timeout = timeout.AddMilliseconds((Port as SerialPort).TransferTime(dataHost.Length) + 1000);
                while (true)
                {
                    if (ReceiveData(out dataHost))
                        l -= dataHost.Length;
                    else
                    {
                        if (timeout < DateTime.Now)
                            return false;
                        Thread.Sleep(1);
                    }

                    if (l <= 0)
                        break;
                }
            } while (e > 0);
            return true;
        }
    }
}
