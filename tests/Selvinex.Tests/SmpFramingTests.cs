using Selvinex.Common;
using Selvinex.IO;
using Selvinex.SMP;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// Framing and CRC rules of Smp.DeserializeMessage, and the port names the program stores and parses again.
    /// </summary>
    public class SmpFramingTests
    {
        static byte[] Response(byte address, SmpCmdCode command, params byte[] data)
        {
            return Smp.SerializeMessage(new ResponseMessage(address, command, data, 0, data.Length));
        }

        [Fact]
        public void SplitFrameIsReadOnlyWhenComplete()
        {
            var frame = Response(3, SmpCmdCode.GET_STATE, 1, 2);
            ProtocolMessage message;
            int offset;

            // With one byte short, the frame is not complete and no message is read.
            Assert.False(Smp.DeserializeMessage(frame, 0, frame.Length - 1, out offset, out message));
            Assert.True(Smp.DeserializeMessage(frame, 0, frame.Length, out offset, out message));
            // offset is where the frame starts in the buffer, not where it ends.
            Assert.Equal(0, offset);
            Assert.Equal(new byte[] { 1, 2 }, message.Data);
        }

        [Fact]
        public void GarbledFrameIsSkipped()
        {
            var good = Response(3, SmpCmdCode.GET_STATE, 1, 2);
            var bad = Response(4, SmpCmdCode.GET_STATE, 1, 2);
            // Flipping one byte makes the frame fail its check.
            bad[4] ^= 0xFF;
            ProtocolMessage message;
            int offset;

            Assert.False(Smp.DeserializeMessage(bad, out message));

            var stream = Bytes.Combine(bad, good);
            Assert.True(Smp.DeserializeMessage(stream, 0, stream.Length, out offset, out message));
            // The garbled frame is passed over and the good one is found right behind it.
            Assert.Equal(bad.Length, offset);
            Assert.Equal(3, message.Address);
        }

        [Fact]
        public void BackToBackFramesAreReadInTurn()
        {
            var request = Smp.SerializeMessage(new RequestMessage(7, SmpCmdCode.GET_CONFIG));
            var error = Smp.SerializeMessage(new ErrorNotification(7, SmpCmdCode.CMD_ERROR, new byte[] { (byte)SmpErrorCode.ERROR_FAST_STOP }, 0, 1));
            var stream = Bytes.Combine(request, error);
            ProtocolMessage message;
            int offset;

            Assert.True(Smp.DeserializeMessage(stream, 0, stream.Length, out offset, out message));
            Assert.IsType<RequestMessage>(message);
            Assert.Equal(0, offset);

            // A frame is its data plus 6 bytes, so this is where the request ends and the error
            // frame begins.
            int next = offset + message.Data.Length + 6;
            Assert.True(Smp.DeserializeMessage(stream, next, stream.Length - next, out offset, out message));
            // offset counts from the start of the stream, not from next.
            Assert.Equal(request.Length, offset);
            Assert.Equal(3, stream[offset]);
            Assert.Equal(SmpErrorCode.ERROR_FAST_STOP, Assert.IsType<ErrorNotification>(message).Error);
        }

        [Theory]
        [InlineData("Serial Generic COM3 @9600")]
        [InlineData("Serial SELVINEX USB1 @115200")]
        [InlineData("CAN ESD Net0 @500000")]
        [InlineData("CAN Vector Channel1 @1000000")]
        [InlineData("CAN PEAK PCAN_USBBUS1 @250000")]
        [InlineData("CAN IXXAT Id42 @125000")]
        [InlineData("CAN Softing CANusb_1 @500000")]
        [InlineData("Profibus Hilscher Card0")]
        [InlineData("Profibus Siemens Card1")]
        [InlineData("USB SELVINEX DEV0")]
        [InlineData("USB Generic SELVINEX")]
        [InlineData("TCP Generic 127.0.0.1:5000")]
        public void PortNameIsParsedBackToTheSamePort(string name)
        {
            CommunicationPort port;
            Assert.True(CommunicationPort.TryParse(name, out port));
            Assert.Equal(name, port.ToString());
        }

        [Fact]
        public void TcpPortNameWithAPortOutOfRangeIsNoPort()
        {
            CommunicationPort port;
            // 70000 is above the 16-bit TCP port range, so parsing fails.
            Assert.False(CommunicationPort.TryParse("TCP Generic 127.0.0.1:70000", out port));
        }
    }
}
