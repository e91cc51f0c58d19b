using System;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.SMP.Legacy;


namespace Selvinex.SMP
{
	/// <summary>
	/// Selvinex Module Protocol module connection via a protocol channel. This class represents one module connection and provides functions for extended communication
	/// </summary>
	internal abstract partial class ProtocolModule
	{
		/// <summary>
		/// Gets the module address
		/// </summary>
		public byte Address { get; private set; }

		/// <summary>
		/// Gets the socket on which the module is connected
		/// </summary>
		public ProtocolSocket Socket { get; private set; }

		/// <summary>
		/// Gets the module summary (class-independent configuration)
		/// </summary>
		public ProtocolModuleSummary Summary { get; protected set; }

		/// <summary>
		/// Creates a module connection
		/// </summary>
		protected ProtocolModule(byte address, ProtocolSocket socket, ProtocolModuleSummary summary)
		{
			Address = address;
			Socket = socket;
			Summary = summary;
		}

		/// <summary>
		/// Performs a protocol module information query
		/// </summary>
		/// <returns>Protocol module type</returns>
		public static ProtocolModule Initialize(byte address, ProtocolSocket socket)
		{
			RequestMessage request;
			ResponseMessage response;

			// The three queries run in order and stop at the first one that gets no reply. The
			// request variable then holds that query, so the error names the right command. Only
			// the reply to the plain GET_CONFIG is examined below.
			if (!socket.Query(request = new RequestMessage(address, SmpCmdCode.GET_STATE), out response)
				|| !socket.Query(request = new RequestMessage(address, SmpCmdCode.CMD_FAST_STOP), out response)
				|| !socket.Query(request = new RequestMessage(address, SmpCmdCode.GET_CONFIG), out response)
				)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, request.Address, request.Command));

			// If the plain GET_CONFIG is refused as an unknown command or a wrong parameter, a
			// RobustModule is created. Since it starts with a default summary, the summary is read
			// from the module before the module is returned.
			if (response is ErrorNotification && ((response as ErrorNotification).Error == SmpErrorCode.INFO_UNKNOWN_COMMAND || (response as ErrorNotification).Error == SmpErrorCode.INFO_WRONG_PARAMETER))
			{
				var module = new RobustModule(address, socket, default(ProtocolModuleSummary));
				module.RefreshSummary();
				return module;
			}

			if (response is ModuleInfo)
			{
				var summary = new ProtocolModuleSummary(response as ModuleInfo);
				// From here on, only firmware whose identifier parses as the Pta board type is
				// accepted.
				if (InfoView.ParseBoardType(summary.FirmwareIdentifier) != InfoViewBoardType.Pta)
					throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotSupported, address, summary.FirmwareIdentifier));

				// This second GET_CONFIG asks for the SECT_CONFIG section. One byte comes before
				// the configuration in the reply, so the length must be DATA_LENGTH + 1 and
				// parsing starts at offset 1.
				if (socket.Query(request = new RequestMessage(address, SmpCmdCode.GET_CONFIG, new byte[] { (byte)SmpParamList.SECT_CONFIG }), out response))
				{
					if (response is ErrorNotification)
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, request.Address, request.Command, (response as ErrorNotification).Error));

					if (response.Data.Length == PtaConfiguration.DATA_LENGTH + 1)
						return new PtaModule(address, socket, summary, PtaConfiguration.Create(response.Data, 1));
					else
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongLength, request.Address, request.Command, response.Data.Length));
				}
				else
					throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, request.Address, request.Command));


			}

			// This is reached when GET_CONFIG returned neither ModuleInfo nor one of the two
			// tolerated error codes. Any other error code also ends here.
			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongIdentification, request.Address));
		}

		/// <summary>
		/// Sends a request message to the protocol module
		/// </summary>
		/// <param name="command">Protocol request command</param>
		/// <param name="request">Protocol request data</param>
		public void Send(SmpCmdCode command, byte[] request)
		{
			Socket.Send(new RequestMessage(Address, command, request));
		}

		/// <summary>
		/// Sends a request message to the protocol module
		/// </summary>
		/// <param name="command">Protocol request command</param>
		public void Send(SmpCmdCode command)
		{
			Socket.Send(new RequestMessage(Address, command));
		}

		/// <summary>
		/// Retrieves the module summary from the protocol module
		/// </summary>
		public abstract ProtocolModuleSummary RefreshSummary();

		/// <summary>
		/// Performs a protocol module query
		/// </summary>
		/// <param name="command">Protocol request command</param>
		/// <param name="request">Protocol request data</param>
		/// <returns>Module response</returns>
		public byte[] Execute(SmpCmdCode command, byte[] request)
		{
			ResponseMessage response;
			if (!Socket.Query(new RequestMessage(Address, command, request), out response))
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, Address, command));

			// An error notification is accepted as a normal reply for CMD_FAST_STOP, and for
			// HWTEST when the request is exactly the two-byte TEST_END code. In that case the
			// caller gets the notification's data.
			if (response is ErrorNotification && command != SmpCmdCode.CMD_FAST_STOP)
				if (command != SmpCmdCode.CMD_HWTEST || request.Length != 2 || System.BitConverter.ToUInt16(request, 0) != (ushort)SmpTestCode.TEST_END)
					throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, Address, command, (response as ErrorNotification).Error));
			return response.Data;
		}

		/// <summary>
		/// Performs a protocol module query
		/// </summary>
		/// <param name="command">Protocol request command</param>
		/// <returns>Module response</returns>
		public byte[] Execute(SmpCmdCode command)
		{
			return Execute(command, new byte[] { });
		}

		/// <summary>
		/// Performs a protocol module query
		/// </summary>
		/// <param name="command">Protocol request command</param>
		/// <param name="request">Protocol request data</param>
		/// <param name="length">Expected response data length</param>
		/// <returns>Module response</returns>
		public byte[] Execute(SmpCmdCode command, byte[] request, byte length)
		{
			byte[] data = Execute(command, request);
			// The length check is exact. A longer reply fails just as a shorter one does.
			if (data.Length != length)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongLength, Address, command, data.Length));
			return data;
		}

		/// <summary>
		/// Performs a protocol module query
		/// </summary>
		/// <param name="command">Protocol request command</param>
		/// <param name="length">Expected response data length</param>
		/// <returns>Module response</returns>
		public byte[] Execute(SmpCmdCode command, byte length)
		{
			return Execute(command, new byte[] { }, length);
		}


		/// <summary>
		/// Waits for a message from the protocol module for a given duration
		/// </summary>
		/// <param name="duration">Waiting duration in milliseconds</param>
		public void Await(int duration)
		{
			DateTime end = DateTime.Now.AddMilliseconds(duration);
			do
			{
				ResponseMessage response;
				// Messages from other addresses do not end the wait. Sleep(0) only yields while
				// messages keep arriving, and Sleep(1) backs off when nothing was received.
				if (Socket.Receive(out response))
				{
					if (response.Address == Address)
						return;
					Thread.Sleep(0);
				}
				else
					Thread.Sleep(1);
			} while (end > DateTime.Now);

			// This is reached only when no message from this address arrived before the duration
			// ran out.
			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoMessage, Address));
		}

		/// <summary>
		/// Pings the protocol module for a given duration
		/// </summary>
		/// <param name="duration">Ping duration in milliseconds</param>
		public void Ping(int duration)
		{
			DateTime end = DateTime.Now.AddMilliseconds(duration);

			do
			{
				// The ping is re-sent every 200 ms until any message from this address arrives or
				// the total duration ends. For example, a duration of 1000 ms sends about five
				// pings.
				Socket.Send(new RequestMessage(Address, SmpCmdCode.UNKNOWN_COMMAND_00));
				DateTime replyDeadline = DateTime.Now.AddMilliseconds(200);

				while (end > DateTime.Now && replyDeadline > DateTime.Now)
				{
					ResponseMessage response;
					if (Socket.Receive(out response))
					{
						if (response.Address == Address)
							return;
						Thread.Sleep(0);
					}
					else
						Thread.Sleep(1);
				}
			}
			while (end > DateTime.Now);

			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoMessage, Address));
		}


		#region Common Commands
		/// <summary>
		/// Performs the GET_STATE protocol command and returns its results
		/// </summary>
		/// <param name="state">State flags</param>
		/// <param name="error">Error code</param>
		public void GetState(out SmpStateFlags state, out SmpErrorCode error)
		{
			// GET_STATE is sent with five zero bytes and must be answered with exactly two bytes:
			// the state flags, then the error code.
			var answer = Execute(SmpCmdCode.GET_STATE, new byte[5], 2);
			state = (SmpStateFlags)answer[0];
			error = (SmpErrorCode)answer[1];
		}

		/// <summary>
		/// Performs the CHANGE_USER protocol command and returns its results
		/// </summary>
		/// <param name="password">Password data</param>
		/// <param name="user">Current user</param>
		public void ChangeUser(byte[] password, out SmpUserType user)
		{
			// The reply must be three bytes long, and only the third byte is read, as the user
			// type.
			var answer = Execute(SmpCmdCode.CHANGE_USER, password, 3);
			user = (SmpUserType)answer[2];
		}

		/// <summary>
		/// Performs the CHANGE_USER protocol command and returns its results
		/// </summary>
		/// <param name="password">Password data</param>
		/// <param name="user">Current user</param>
		public void ChangeUser(string password, out SmpUserType user)
		{
			// Encoding.ASCII replaces characters outside ASCII with '?', so such passwords are
			// sent altered.
			ChangeUser(Encoding.ASCII.GetBytes(password), out user);
		}

		/// <summary>
		/// Performs the CHANGE_USER protocol command and returns its results
		/// </summary>
		/// <param name="password">Password data</param>
		/// <returns>Current user</returns>
		public SmpUserType ChangeUser(byte[] password)
		{
			SmpUserType user;
			ChangeUser(password, out user);
			return user;
		}

		/// <summary>
		/// Performs the CHANGE_USER protocol command and returns its results
		/// </summary>
		/// <param name="password">Password data</param>
		/// <returns>Current user</returns>
		public SmpUserType ChangeUser(string password)
		{
			return ChangeUser(Encoding.ASCII.GetBytes(password));
		}
		#endregion

		#region Hardware Test
		/// <summary>
		/// Requests a hardware test using the HWTEST protocol command and returns its results if successful
		/// </summary>
		/// <param name="code">Test code</param>
		/// <param name="parameters">Test parameters</param>
		/// <returns>Test results</returns>
		public byte[] HardwareTest(SmpTestCode code, byte[] parameters, byte response)
		{
			// The request is the test code as a 16-bit value in BitConverter byte order, followed
			// by the parameters. The reply must be response + 2 bytes; for example, response 4
			// means 6 bytes. The byte cast wraps when response is above 253.
			byte[] answer = Execute(SmpCmdCode.CMD_HWTEST, Bytes.Combine(new byte[][] { System.BitConverter.GetBytes((ushort)code), parameters }), (byte)(response + 2));
			// The second-to-last reply byte must equal the requested test code.
			if (answer[answer.Length - 2] != (int)code)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, Address, code, (SmpTestCode)answer[answer.Length - 2]));
			return Bytes.Extract(answer, response);
		}

		/// <summary>
		/// Requests a hardware test using the HWTEST protocol command and returns its results if successful
		/// </summary>
		/// <param name="code">Test code</param>
		/// <returns>Test results</returns>
		public byte[] HardwareTest(SmpTestCode code, byte response)
		{
			return HardwareTest(code, new byte[] { }, response);
		}

		/// <summary>
		/// Requests a hardware test using the HWTEST protocol command
		/// </summary>
		/// <param name="code">Test code</param>
		public void HardwareTest(SmpTestCode code)
		{
			// TEST_END goes through Execute without a length check, because Execute accepts an
			// error notification for exactly this request.
			if (code == SmpTestCode.TEST_END)
			{
				Execute(SmpCmdCode.CMD_HWTEST, System.BitConverter.GetBytes((ushort)code));
				return;
			}

			// Every other code with no explicit result size expects a 4-byte reply (2 + 2).
			HardwareTest(code, 2);
		}
		#endregion
	}


	/// <summary>
	/// Storing of re-useable meta information on a protocol module
	/// </summary>
	internal struct ProtocolModuleSummary
	{
		/// <summary>
		/// Controller type name
		/// </summary>
		public string TypeName;

		/// <summary>
		/// Order number
		/// </summary>
		public uint OrderNumber;

		/// <summary>
		/// Protocol version
		/// </summary>
		public ushort ProtocolVersion;

		/// <summary>
		/// Hardware version
		/// </summary>
		public ushort HardwareVersion;

		/// <summary>
		/// Firmware version
		/// </summary>
		public ushort FirmwareVersion;

		/// <summary>
		/// Firmware timestamp
		/// </summary>
		public string FirmwareTimestamp;

		/// <summary>
		/// Firmware identifier
		/// </summary>
		public string FirmwareIdentifier;

		/// <summary>
		/// Creates a data set
		/// </summary>
		public ProtocolModuleSummary(ModuleInfo info)
			: this()
		{
			TypeName = info.TypeName;
			OrderNumber = info.OrderNumber;
			ProtocolVersion = info.ProtocolVersion;
			HardwareVersion = info.HardwareVersion;
			FirmwareVersion = info.FirmwareVersion;
			FirmwareTimestamp = info.FirmwareTimestamp;
			FirmwareIdentifier = info.FirmwareIdentifier;
		}
	}
}
