using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.IO;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// The bootloader command Program of FlashProtocol over a TcpPort, against a bootloader peer in the test.
    /// </summary>
    public class FlashProtocolTests : IDisposable
    {
        // FlashProtocol carried by a stream port (the library's carriers need serial, CAN or PROFIBUS hardware)
        class StreamFlash : FlashProtocol
        {
            public StreamFlash(FlowPort port) : base(port) { }
            protected override void SendData(byte[] data) { ((FlowPort)Port).Send(data); }
            /// <summary>
            /// The cast holds because the only constructor takes a FlowPort.
            /// </summary>
            protected override bool ReceiveData(out byte[] data) { return ((FlowPort)Port).Receive(255, out data); }
        }

        /// <summary>
        /// Port 0 lets the system pick a free port, which the constructor reads back for the
        /// client.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<byte[]> headers = new List<byte[]>();
        readonly Dictionary<uint, byte[]> memory = new Dictionary<uint, byte[]>();
        readonly TcpPort port;
        bool refuse;

        public FlashProtocolTests()
        {
            listener.Start();
            port = new TcpPort(new IPEndPoint(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port));
            // A peer cut off halfway ends quietly: the test then fails on what the peer did not get
            new Thread(() => { try { Serve(listener.AcceptSocket()); } catch (Exception) { } }) { IsBackground = true }.Start();
            port.Open();
        }

        public void Dispose()
        {
            port.Close();
            listener.Stop();
        }

        /// <summary>
        /// Receive may return fewer bytes than asked, so this loops until count bytes are in. It
        /// returns null if the peer closes first, which ends Serve.
        /// </summary>
        static byte[] Read(Socket socket, int count)
        {
            var data = new byte[count];
            for (int n = 0, r; n < count; n += r)
                if ((r = socket.Receive(data, n, count - n, SocketFlags.None)) == 0)
                    return null;
            return data;
        }

        // Answer of the bootloader: block, stage ("_H", "_D", "_F"), "OK" or "!!"
        static byte[] Answer(ushort block, ushort stage, bool ok)
        {
            // Each field is two bytes, so an answer is always 6 bytes.
            return Bytes.Combine(BitConverter.GetBytes(block), BitConverter.GetBytes(stage), BitConverter.GetBytes((ushort)(ok ? 0x4B4F : 0x2121)));
        }

        // The bootloader: echoes the recovery bytes 12 34, takes a Program header (with its CRC), then the data block (with its CRC)
        void Serve(Socket socket)
        {
            byte[] header;
            while ((header = Read(socket, 2)) != null)
            {
                if (header[0] == 0x12 && header[1] == 0x34)
                {
                    socket.Send(header);
                    continue;
                }
                // A header is 12 bytes: address (bytes 0-3), word count (4-5), block (6-7), a
                // field that must be 2 (8-9), and a CRC over the first 10 (10-11).
                header = Bytes.Combine(header, Read(socket, 10));
                lock (headers)
                    headers.Add(header);
                ushort block = BitConverter.ToUInt16(header, 6);
                // While refuse is set, every header gets the failing answer and no data is read.
                bool ok = !refuse && BitConverter.ToUInt16(header, 8) == 2 && Bytes.Crc16(header, 0, 10) == BitConverter.ToUInt16(header, 10);
                socket.Send(Answer(block, 0x5F48, ok));
                if (!ok)
                    continue;
                // The data is the word count times two plus a 2-byte CRC, so 256 words arrive as
                // 514 bytes.
                var data = Read(socket, BitConverter.ToUInt16(header, 4) * 2 + 2);
                ok = Bytes.Crc16(data, 0, data.Length - 2) == BitConverter.ToUInt16(data, data.Length - 2);
                socket.Send(Answer(block, 0x5F44, ok));
                if (ok)
                {
                    lock (memory)
                        memory[BitConverter.ToUInt32(header, 0)] = Bytes.Extract(data, data.Length - 2);
                    socket.Send(Answer(block, 0x5F46, true));
                }
            }
        }

        [Fact]
        public void ProgramWritesTheDataInBlocksOf512Bytes()
        {
            var data = new byte[604];
            new Random(5).NextBytes(data);
            ushort index = 0;

            // 600 bytes from offset 4 make a 512-byte block and an 88-byte block. The second
            // address is 0x3F4000 + 0x100, 256 words on, and index counts the two blocks.
            var result = new StreamFlash(port).Program(0x3F4000, data, 4, 600, ref index);

            Assert.Equal(FlashProtocolCommandResult.FlashSuccess, result & FlashProtocolCommandResult.FlashSuccess);
            Assert.Equal(2, index);
            Assert.Equal(new uint[] { 0x3F4000, 0x3F4100 }, memory.Keys);
            Assert.Equal(Bytes.Extract(data, 4, 600), Bytes.Combine(memory[0x3F4000], memory[0x3F4100]));
            Assert.Equal(1, BitConverter.ToUInt16(headers[1], 6));
        }

        [Fact]
        public void RefusedProgramIsTriedFiveTimesAndFails()
        {
            refuse = true;
            ushort index = 0;

            var result = new StreamFlash(port).Program(0x3F4000, new byte[16], 0, 16, ref index);

            // The header is tried five times and never followed by data.
            Assert.Equal(FlashProtocolCommandResult.FeedbackReceipt | FlashProtocolCommandResult.HeaderFailure, result);
            Assert.Equal(5, headers.Count);
            Assert.Empty(memory);
        }
    }
}
