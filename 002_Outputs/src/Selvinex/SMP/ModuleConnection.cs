using System;
using System.Text;
using BitConverter = System.BitConverter;
using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents the connection to a SMP module, providing high-level
    /// communication functionality.
    /// </summary>
    class ModuleConnection
    {
        /// <summary>
        /// Creates a connection to the module at the given bus address.
        /// </summary>
        /// <param name="socket">The communication channel.</param>
        /// <param name="address">The bus address of the module.</param>
        public ModuleConnection(ProtocolSocket socket, byte address)
        {
            Socket = socket;
            Address = address;
        }

        /// <summary>
        /// Identifies the communication channel for the connection.
        /// </summary>
        public ProtocolSocket Socket { get; private set; }

        /// <summary>
        /// The bus address of the module.
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Sends an untracked command to the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <param name="data">An array of optional command arguments.</param>
        public void SendCommand(SmpCmdCode command, byte[] data)
        {
            // No reply is awaited or checked.
            Socket.Send(new RequestMessage(Address, command, data));
        }

        /// <summary>
        /// Sends an untracked command to the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        public void SendCommand(SmpCmdCode command)
        {
            SendCommand(command, new byte[0]);
        }

        /// <summary>
        /// Sends a tracked command to the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <param name="data">An array of optional command arguments.</param>
        public ResponseMessage QueryCommand(SmpCmdCode command, byte[] data)
        {
            ResponseMessage response;
            // Only a missing reply throws here. An ErrorNotification is returned as is;
            // ExecuteCommand is the one that checks for it.
            if (!Socket.Query(new RequestMessage(Address, command, data), out response))
                throw new ErrorInfo(Localizer.GetString(
                    ModuleConnectionErrorCode.NoResponse, Address, command));
            return response;
        }

        /// <summary>
        /// Sends a tracked command to the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        public ResponseMessage QueryCommand(SmpCmdCode command)
        {
            return QueryCommand(command, new byte[0]);
        }

        /// <summary>
        /// Checks whether a module is present at the current address.
        /// </summary>
        /// <param name="duration">
        /// The time to wait for a response, in milliseconds.
        /// </param>
        /// <param name="command">The command selector.</param>
        /// <param name="data">An array of optional command arguments.</param>
        /// <returns>The received response.</returns>
        public ResponseMessage PingCommand(int duration, SmpCmdCode command, byte[] data)
        {
            // Uses wall-clock time. The do-while queries at least once even when duration is 0 or
            // negative. Each Query's own wait adds to the total, so the real wait can exceed
            // duration.
            var timeout = DateTime.Now.AddMilliseconds(duration);
            do
            {
                ResponseMessage response;
                if (Socket.Query(new RequestMessage(Address, command, data), out response))
                    return response;
            } while (timeout > DateTime.Now);
            throw new ErrorInfo(Localizer.GetString(
                ModuleConnectionErrorCode.NoResponse, Address, command));
        }

        /// <summary>
        /// Checks whether a module is present at the current address.
        /// </summary>
        /// <param name="duration">
        /// The time to wait for a response, in milliseconds.
        /// </param>
        /// <param name="command">The command selector.</param>
        /// <returns>The received response.</returns>
        public ResponseMessage PingCommand(int duration, SmpCmdCode command)
        {
            return PingCommand(duration, command, new byte[0]);
        }

        /// <summary>
        /// Executes a tracked command on the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <param name="data">An array of optional command arguments.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteCommand(SmpCmdCode command, byte[] data)
        {
            var response = QueryCommand(command, data);
            // An error reply to CMD_FAST_STOP never throws. An error reply to CMD_HWTEST is
            // tolerated only when data is exactly the 2-byte TEST_END code; its Data is then
            // returned. For CMD_HWTEST, data must not be null.
            if (response is ErrorNotification)
                if (command != SmpCmdCode.CMD_FAST_STOP &&
                    (command != SmpCmdCode.CMD_HWTEST || data.Length != 2 ||
                    BitConverter.ToUInt16(data, 0) != (ushort)SmpTestCode.TEST_END))
                        throw new ErrorInfo(Localizer.GetString(
                            ModuleConnectionErrorCode.ErrorResponse,
                            Address, command,
                            (response as ErrorNotification).Error));
            return response.Data;
        }

        /// <summary>
        /// Executes a tracked command on the module.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteCommand(SmpCmdCode command)
        {
            return ExecuteCommand(command, new byte[0]);
        }

        /// <summary>
        /// Executes a tracked command on the module and checks the length of
        /// the returned data.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <param name="data">An array of optional command arguments.</param>
        /// <param name="length">The required length of the returned data.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteCommand(SmpCmdCode command, byte[] data, byte length)
        {
            var response = ExecuteCommand(command, data);
            // length is a byte, so at most 255 bytes can be required.
            if (response.Length != length)
                throw new ErrorInfo(Localizer.GetString(
                    ModuleConnectionErrorCode.WrongLength,
                    Address, command, response.Length));
            return response;
        }

        /// <summary>
        /// Executes a tracked command on the module and checks the length of
        /// the returned data.
        /// </summary>
        /// <param name="command">The command selector.</param>
        /// <param name="length">The required length of the returned data.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteCommand(SmpCmdCode command, byte length)
        {
            return ExecuteCommand(command, new byte[0], length);
        }

        /// <summary>
        /// Executes a tracked test command on the module and checks the length
        /// of the returned data.
        /// </summary>
        /// <param name="code">The hardware test code.</param>
        /// <param name="data">An array of optional command arguments.</param>
        /// <param name="length">The required length of the returned data.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteTest(SmpTestCode code, byte[] data, byte length)
        {
            // Arguments are the 2-byte test code followed by data, and the reply must hold length
            // + 2 bytes. Example: length 4 requires a 6-byte reply.
            var response = ExecuteCommand(SmpCmdCode.CMD_HWTEST, Bytes.Combine(
                BitConverter.GetBytes((ushort)code), data), (byte)(length + 2));
            // Only the single byte at Length - 2 is compared with code.
            if ((SmpTestCode)response[response.Length - 2] != code)
                throw new ErrorInfo(Localizer.GetString(
                    ModuleConnectionErrorCode.WrongCode, Address,
                    SmpCmdCode.CMD_HWTEST,
                    (SmpTestCode)response[response.Length - 2]));
            return Bytes.Extract(response, length);
        }

        /// <summary>
        /// Executes a tracked test command on the module and checks the length
        /// of the returned data.
        /// </summary>
        /// <param name="code">The hardware test code.</param>
        /// <param name="length">The required length of the returned data.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] ExecuteTest(SmpTestCode code, byte length)
        {
            return ExecuteTest(code, new byte[0], length);
        }

        /// <summary>
        /// Executes a tracked test command on the module.
        /// </summary>
        /// <param name="code">The hardware test code.</param>
        public void ExecuteTest(SmpTestCode code)
        {
            // TEST_END skips the length check and relies on ExecuteCommand tolerating an error
            // reply for it. Other codes expect a 4-byte reply.
            if (code == SmpTestCode.TEST_END)
                ExecuteCommand(SmpCmdCode.CMD_HWTEST, BitConverter.GetBytes(
                    (ushort)code));
            else
                ExecuteTest(code, 2);
        }

        /// <summary>
        /// Changes the current user mode of the module.
        /// </summary>
        /// <param name="user">The new user mode.</param>
        /// <param name="password">The user password.</param>
        public void ChangeUser(SmpUserType user, byte[] password)
        {
            // The reply must be exactly 3 bytes, and byte 2 must equal the requested user mode.
            if (ExecuteCommand(SmpCmdCode.CHANGE_USER, password, 3)[2] !=
                (byte)user)
                throw new ErrorInfo(Localizer.GetString(
                    ModuleConnectionErrorCode.WrongUser, Address,
                    Localizer.GetString(user)));
        }

        /// <summary>
        /// Changes the current user mode of the module.
        /// </summary>
        /// <param name="user">The new user mode.</param>
        /// <param name="password">The user password.</param>
        public void ChangeUser(SmpUserType user, string password)
        {
            // ASCII encoding turns non-ASCII characters into '?'. A null password throws.
            ChangeUser(user, Encoding.ASCII.GetBytes(password));
        }

        /// <summary>
        /// Enables or disables the flash mode of the module.
        /// </summary>
        /// <param name="password">The specified password.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] SetFlashMode(byte[] password)
        {
            const SmpCmdCode command = SmpCmdCode.CMD_FLASH_MODE;
            var response = QueryCommand(command, password);
            // INFO_WRONG_PARAMETER is reported as a wrong password. Any other error throws a
            // generic error response. The reply length is not checked.
            if (response is ErrorNotification)
                if ((response as ErrorNotification).Error ==
                    SmpErrorCode.INFO_WRONG_PARAMETER)
                    throw new ErrorInfo(Localizer.GetString(
                        ModuleConnectionErrorCode.WrongPassword,
                        Address));
                else
                    throw new ErrorInfo(Localizer.GetString(
                        ModuleConnectionErrorCode.ErrorResponse,
                        Address, command,
                        (response as ErrorNotification).Error));
            return response.Data;
        }

        /// <summary>
        /// Enables or disables the flash mode of the module.
        /// </summary>
        /// <param name="password">The specified password.</param>
        /// <returns>An array of data received from the module.</returns>
        public byte[] SetFlashMode(string password)
        {
            return SetFlashMode(Encoding.ASCII.GetBytes(password));
        }

        /// <summary>
        /// Requests the current state and error information from the module.
        /// </summary>
        /// <param name="state">Receives the current module state.</param>
        /// <param name="error">Receives the last error information.</param>
        public void GetState(out SmpStateFlags state, out SmpErrorCode error)
        {
            // Sends 5 zero bytes and expects exactly 2 bytes back: state flags, then error code.
            var response = ExecuteCommand(SmpCmdCode.GET_STATE, new byte[5], 2);
            state = (SmpStateFlags)response[0];
            error = (SmpErrorCode)response[1];
        }
    }
}
