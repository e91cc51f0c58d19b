using System;
using System.Net;
using System.Text;
using ModuleStub;
using Selvinex.Common;
using Selvinex.IO;
using Selvinex.SMP;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// SMP over TCP against the module stand-in (stubs/ModuleStub), through the library's ports and sockets.
    /// </summary>
    public class SmpTcpTests : IDisposable
    {
        const ushort MAX_VEL = 32036, MODULE_TYPE = 32193, UNKNOWN = 1;

        readonly Module module = new Module(0, 12);
        readonly ProtocolSocket socket;

        public SmpTcpTests()
        {
            CommunicationPort port;
            Assert.True(CommunicationPort.TryParse("TCP Generic 127.0.0.1:" + module.Port, out port));
            socket = ProtocolSocket.Create(port);
            socket.Initialize();
        }

        public void Dispose()
        {
            // The socket is closed before the module it talks to.
            socket.Deinitialize();
            module.Dispose();
        }

        [Fact]
        public void SearchFindsTheModuleAndItsQueryReturnsTheModuleInfo()
        {
            Assert.Equal(new byte[] { 12 }, socket.Search());

            ResponseMessage response;
            Assert.True(socket.Query(new RequestMessage(12, SmpCmdCode.GET_CONFIG), out response));
            var info = Assert.IsType<ModuleInfo>(response);
            Assert.Equal("SVX 40", info.TypeName);
            Assert.Equal(306010u, info.OrderNumber);
            Assert.Equal(123, info.FirmwareVersion);
            Assert.Equal(300, info.ProtocolVersion);
            Assert.Equal(110, info.HardwareVersion);
            Assert.Equal("Jan 10 2024 12:00:00", info.FirmwareTimestamp);
            Assert.Equal("PTA", info.FirmwareIdentifier);
        }

        [Fact]
        public void ParameterWrittenIsReadBack()
        {
            var connection = new ModuleConnection(socket, 12);
            // The payload is the parameter code (2 bytes), its type (1 byte) and the value (4
            // bytes). The reply carries the code at bytes 2-3.
            var written = connection.ExecuteCommand(SmpCmdCode.SET_CONFIG_EXT,
                Bytes.Combine(BitConverter.GetBytes(MAX_VEL), new byte[] { (byte)SmpDataType.DT_FLOAT }, BitConverter.GetBytes(250.5f)), 4);
            Assert.Equal(MAX_VEL, BitConverter.ToUInt16(written, 2));

            var value = Assert.IsType<ParameterData>(connection.QueryCommand(SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes(MAX_VEL)));
            Assert.Equal((SmpAdiParamCode)MAX_VEL, value.Code);
            Assert.Equal(SmpDataType.DT_FLOAT, value.Type);
            Assert.Equal(250.5f, BitConverter.ToSingle(value.Value, 0));

            // A value of variable size comes with its length
            var text = Assert.IsType<ParameterData>(connection.QueryCommand(SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes(MODULE_TYPE)));
            Assert.Equal("SVX 40", Encoding.ASCII.GetString(text.Value));
        }

        [Fact]
        public void ErrorReplyIsAnErrorNotificationAndFailsTheCommand()
        {
            var connection = new ModuleConnection(socket, 12);

            var reply = Assert.IsType<ErrorNotification>(connection.QueryCommand(SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes(UNKNOWN)));
            Assert.Equal(SmpErrorCode.INFO_UNKNOWN_PARAMETER, reply.Error);
            // ExecuteCommand throws on the same error reply that QueryCommand returns as a
            // notification.
            Assert.Throws<ErrorInfo>(() => connection.ExecuteCommand(SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes(UNKNOWN)));
        }

        [Fact]
        public void ReplyThatNeverComesFailsTheQuery()
        {
            ResponseMessage response;
            // No module has address 13, so no reply comes: Query returns false with no response,
            // and QueryCommand throws.
            Assert.False(socket.Query(new RequestMessage(13, SmpCmdCode.GET_STATE), out response));
            Assert.Null(response);
            Assert.Throws<ErrorInfo>(() => new ModuleConnection(socket, 13).QueryCommand(SmpCmdCode.GET_STATE));
        }
    }
}
