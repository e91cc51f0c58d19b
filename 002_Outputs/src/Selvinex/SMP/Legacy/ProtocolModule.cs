/*
 * Drives one module at a bus address over a ProtocolSocket by sending request messages and
 * checking the replies. Initialize sends three queries in a fixed order: state, fast stop, then
 * configuration. The configuration reply decides what is returned: a RobustModule if the firmware
 * rejects the command, a PtaModule if the firmware identifier parses as a PTA board, and an
 * ErrorInfo otherwise. The Execute overloads turn a missing reply, an error notification or a
 * wrong reply length into an ErrorInfo, and the state, user and hardware-test helpers are built on
 * them. PtaModule keeps a summary and a parsed configuration and replaces them through the same
 * Execute path.
 */
using System;
using System.Text;
using System.Threading;

using Selvinex.Common;
using Selvinex.Flash;

namespace Selvinex.SMP.Legacy
{
	#region ProtocolModule

	internal abstract partial class ProtocolModule
	{
		/// <summary>
		/// Address and Socket have private setters, so only ProtocolModule itself can change them.
		/// Summary has a protected setter, so subclasses such as PtaModule can replace it after a
		/// refresh.
		/// </summary>
		private byte address;
		private ProtocolSocket socket;
		private ProtocolModuleSummary summary;

		/// <summary>
		/// Re-queries the module for a fresh summary. Initialize calls it on a RobustModule before
		/// returning it.
		/// </summary>
		public abstract ProtocolModuleSummary RefreshSummary();

		public byte Address
		{
			get
			{
				return address;
			}
			private set
			{
				address = value;
			}
		}
		public ProtocolSocket Socket
		{
			get
			{
				return socket;
			}
			private set
			{
				socket = value;
			}
		}
		public ProtocolModuleSummary Summary
		{
			get
			{
				return summary;
			}
			protected set
			{
				summary = value;
			}
		}

		/// <exception cref="ErrorInfo" />
		public static ProtocolModule Initialize(byte address, ProtocolSocket socket)
		{
			// The GET_STATE and CMD_FAST_STOP replies are only required to arrive; their content
			// is not checked. Only the GET_CONFIG reply is inspected afterwards.
			RequestMessage request;
			ResponseMessage response;
			// Query the module state.
			request = new RequestMessage(address, SmpCmdCode.GET_STATE);
			if (!socket.Query(request, out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { request.Address, request.Command }), new string[0]);
			}
			// Send a fast stop command.
			request = new RequestMessage(address, SmpCmdCode.CMD_FAST_STOP);
			if (!socket.Query(request, out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { request.Address, request.Command }), new string[0]);
			}
			// Read the module configuration.
			request = new RequestMessage(address, SmpCmdCode.GET_CONFIG);
			if (!socket.Query(request, out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { request.Address, request.Command }), new string[0]);
			}

			// If the module software is really old, fall back to the robust module handling.
			if (response is ErrorNotification)
			{
				// UNKNOWN_COMMAND or WRONG_PARAMETER means the firmware does not understand
				// GET_CONFIG, so a RobustModule starts with a default summary and refreshes it.
				// Any other error code leaves the switch and reaches the checks below.
				switch ((response as ErrorNotification).Error)
				{
					case SmpErrorCode.INFO_UNKNOWN_COMMAND:
					case SmpErrorCode.INFO_WRONG_PARAMETER:
						RobustModule robust = new RobustModule(address, socket, default(ProtocolModuleSummary));
						robust.RefreshSummary();
						return robust;
				}
			}
			// If module info is available, extract module name and firmware string.
			ProtocolModuleSummary summary;
			if (response is ModuleInfo)
			{
				summary = new ProtocolModuleSummary(response as ModuleInfo);
				// Create configuration management type for PTA.
				if (InfoView.ParseBoardType(summary.FirmwareIdentifier) == InfoViewBoardType.Pta)
				{
					// Try to read the basic configuration state.
					request = new RequestMessage(address, SmpCmdCode.GET_CONFIG, new byte[] { (byte)SmpParamList.SECT_CONFIG });
					// This second GET_CONFIG carries the SECT_CONFIG selector byte. Both a missing
					// reply and an error notification throw here, because the PTA path has no
					// fallback.
					if (!socket.Query(request, out response))
					{
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { request.Address, request.Command }), new string[0]);
					}
					if (response is ErrorNotification)
					{
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { request.Address, request.Command, (response as ErrorNotification).Error }), new string[0]);
					}
					// The reply must be exactly DATA_LENGTH + 1 bytes, and PtaConfiguration.Create
					// is given offset 1. A reply one byte short throws WrongLength carrying the
					// length that actually arrived.
					if (response.Data.Length == PtaConfiguration.DATA_LENGTH + 1)
					{
						return new PtaModule(address, socket, summary, PtaConfiguration.Create(response.Data, 1));
					}
					throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongLength, new object[] { request.Address, request.Command, response.Data.Length }), new string[0]);
				}
				// Unknown module type.
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotSupported, new object[] { address, summary.FirmwareIdentifier }), new string[0]);
			}
			// Reached when GET_CONFIG was answered by neither ModuleInfo nor one of the two
			// tolerated error codes.
			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongIdentification, new object[] { request.Address }), new string[0]);
		}

		/// <exception cref="ErrorInfo" />
		public void Send(SmpCmdCode command, byte[] request)
		{ Socket.Send(new RequestMessage(Address, command, request)); }

		/// <exception cref="ErrorInfo" />
		public void Send(SmpCmdCode command)
		{ Socket.Send(new RequestMessage(Address, command)); }

		/// <exception cref="ErrorInfo" />
		public byte[] Execute(SmpCmdCode command, byte[] request)
		{
			// A false result from Query becomes NoResponse, carrying the address and command.
			ResponseMessage response;
			if (!Socket.Query(new RequestMessage(Address, command, request), out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { Address, command }), new string[0]);
			}
			if (response is ErrorNotification)
			{
				if (command != SmpCmdCode.CMD_FAST_STOP)
				{
					// An error notification is tolerated, and its Data returned, for any
					// CMD_FAST_STOP and for CMD_HWTEST whose request is exactly the two-byte
					// TEST_END code. For example, HardwareTest(TEST_END) sends two bytes and
					// passes, but the same code followed by parameter bytes throws ErrorResponse.
					if (command != SmpCmdCode.CMD_HWTEST || request.Length != 2 || global::System.BitConverter.ToUInt16(request, 0) != (ushort)SmpTestCode.TEST_END)
					{
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { Address, command, (response as ErrorNotification).Error }), new string[0]);
					}
				}
			}
			return response.Data;
		}

		/// <exception cref="ErrorInfo" />
		public byte[] Execute(SmpCmdCode command)
		{ return Execute(command, new byte[0]); }

		/// <exception cref="ErrorInfo" />
		public byte[] Execute(SmpCmdCode command, byte[] request, byte response)
		{
			// The reply payload must match the expected byte count exactly. GetState expects 2, so
			// a 3-byte reply throws WrongLength with 3.
			byte[] data = this.Execute(command, request);
			if (data.Length != response)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongLength, new object[] { Address, command, data.Length }), new string[0]);
			}
			return data;
		}

		/// <exception cref="ErrorInfo" />
		public byte[] Execute(SmpCmdCode command, byte response)
		{ return this.Execute(command, new byte[0], response); }

		/// <exception cref="ErrorInfo" />
		public void Await(int duration)
		{
			// Polls Socket.Receive until a message from this address arrives or duration
			// milliseconds pass, and messages from other addresses are ignored. The do-while
			// checks at least once even when duration is zero or negative. It sleeps 1 ms when
			// nothing arrived and yields with Sleep(0) after a foreign message.
			DateTime start = DateTime.Now;
			DateTime stop = start.AddMilliseconds(duration);
			do
			{
				ResponseMessage response;
				if (!Socket.Receive(out response))
				{
					// Sleep to prevent busy waiting on the CPU.
					Thread.Sleep(1);
					continue;
				}
				if (response.Address == Address)
				{
					// Return now because we received the right data.
					return;
				}
				// Sleep to prevent busy waiting on the CPU.
				Thread.Sleep(0);
			}
			while (stop > DateTime.Now);
			// Throw exception because we did not receive data before reaching the timeout.
			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoMessage, new object[] { Address }), new string[0]);
		}

		/// <exception cref="ErrorInfo" />
		public void Ping(int duration)
		{
			// Sends UNKNOWN_COMMAND_00, then listens for up to 200 ms before resending. Any
			// message from this address ends the wait, whatever its type. For example, a duration
			// of 1000 allows about five requests before NoMessage is thrown.
			DateTime start = DateTime.Now;
			DateTime stop = start.AddMilliseconds(duration);
			do
			{
				// Send a new request for data to the module.
				Socket.Send(new RequestMessage(Address, SmpCmdCode.UNKNOWN_COMMAND_00));
				DateTime time = DateTime.Now;
				// Each listening window ends at the earlier of the resend point and the overall
				// stop time.
				DateTime next = time.AddMilliseconds(200);
				// Wait for another amount of time.
				while ((stop > DateTime.Now) && (next > DateTime.Now))
				{
					ResponseMessage response;
					if (!Socket.Receive(out response))
					{
						// Sleep to prevent busy waiting on the CPU.
						Thread.Sleep(1);
						continue;
					}
					if (response.Address == Address)
					{
						return;
					}
					// Sleep to prevent busy waiting on the CPU.
					Thread.Sleep(0);
				}
			}
			while (stop > DateTime.Now);
			// Throw exception because we did not receive data before reaching the timeout.
			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoMessage, new object[] { Address }), new string[0]);
		}

		/// <exception cref="ErrorInfo" />
		public void GetState(out SmpStateFlags state, out SmpErrorCode error)
		{
			// GET_STATE is sent with a five-byte zero parameter block. The reply must be exactly 2
			// bytes: state flags, then the error code.
			byte[] response = this.Execute(SmpCmdCode.GET_STATE, new byte[5], 2);
			state = (SmpStateFlags)response[0];
			error = (SmpErrorCode)response[1];
		}

		/// <exception cref="ErrorInfo" />
		public void ChangeUser(byte[] password, out SmpUserType user)
		{
			// The password bytes are sent unchanged. The reply must be 3 bytes, and only the third
			// is read as the user type. The string overloads use Encoding.ASCII, which turns
			// non-ASCII characters into '?'.
			byte[] response = this.Execute(SmpCmdCode.CHANGE_USER, password, 3);
			user = (SmpUserType)response[2];
		}

		/// <exception cref="ErrorInfo" />
		public void ChangeUser(string password, out SmpUserType user)
		{ this.ChangeUser(Encoding.ASCII.GetBytes(password), out user); }

		/// <exception cref="ErrorInfo" />
		public SmpUserType ChangeUser(byte[] password)
		{
			// Return-value form of the out-parameter overload.
			SmpUserType user;
			this.ChangeUser(password, out user);
			return user;
		}

		/// <exception cref="ErrorInfo" />
		public SmpUserType ChangeUser(string password)
		{ return this.ChangeUser(Encoding.ASCII.GetBytes(password)); }

		/// <exception cref="ErrorInfo" />
		public byte[] HardwareTest(SmpTestCode code, byte[] parameters, byte response)
		{
			// The request is the test code as two BitConverter bytes in machine byte order,
			// followed by the parameters. The reply must be response + 2 bytes, and its
			// second-to-last byte must equal the code, else ErrorResponse reports what came back.
			// For example, CalibrateSensors asks for 4 payload bytes, so 6 must arrive.
			byte[] data = this.Execute(SmpCmdCode.CMD_HWTEST, Bytes.Combine(new byte[][] { global::System.BitConverter.GetBytes((ushort)code), parameters }), (byte)(response + 2));
			if (data[data.Length - 2] != (int)code)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { Address, code, (SmpTestCode)data[data.Length - 2] }), new string[0]);
			}
			return Bytes.Extract(data, response);
		}

		/// <exception cref="ErrorInfo" />
		public byte[] HardwareTest(SmpTestCode code, byte response)
		{ return this.HardwareTest(code, new byte[0], response); }

		/// <exception cref="ErrorInfo" />
		public void HardwareTest(SmpTestCode code)
		{
			// TEST_END goes through plain Execute with no length or echo check, and Execute
			// tolerates an error reply to it. Every other code expects a 2-byte payload.
			if (code == SmpTestCode.TEST_END)
			{
				this.Execute(SmpCmdCode.CMD_HWTEST, global::System.BitConverter.GetBytes((ushort)code));
				return;
			}
			this.HardwareTest(code, 2);
		}
	}

	#endregion

	#region ProtocolModuleSummary

	/// <summary>
	/// Copies a module's identification out of ModuleInfo field by field. Initialize parses
	/// FirmwareIdentifier to detect a PTA board, and SetConfiguration passes FirmwareVersion to
	/// AdjustChecksums. The default value, used for RobustModule, has null strings and zero
	/// numbers.
	/// </summary>
	internal struct ProtocolModuleSummary
	{
		public string TypeName;
		public uint OrderNumber;
		public ushort ProtocolVersion;
		public ushort HardwareVersion;
		public ushort FirmwareVersion;
		public string FirmwareTimestamp;
		public string FirmwareIdentifier;

		public ProtocolModuleSummary(ModuleInfo info)
			: this()
		{
			this.TypeName = info.TypeName;
			this.OrderNumber = info.OrderNumber;
			this.ProtocolVersion = info.ProtocolVersion;
			this.HardwareVersion = info.HardwareVersion;
			this.FirmwareVersion = info.FirmwareVersion;
			this.FirmwareTimestamp = info.FirmwareTimestamp;
			this.FirmwareIdentifier = info.FirmwareIdentifier;
		}
	}

	#endregion

	#region PtaModule

	/// <summary>
	/// Adds the parsed configuration to the base module. Configuration is a public field;
	/// SetConfiguration and RefreshConfiguration overwrite it, and IntegerUnits steers how GetState
	/// decodes its values.
	/// </summary>
	internal class PtaModule : ProtocolModule
	{
		public PtaConfiguration Configuration;

		public PtaModule(byte address, ProtocolSocket socket, ProtocolModuleSummary summary, PtaConfiguration configuration)
			: base(address, socket, summary)
		{
			this.Configuration = configuration;
		}

		/// <summary>
		/// Joins type name, controller serial number, address and port channel, so it reads through
		/// Configuration.Device.Controller and Socket.Port.
		/// </summary>
		public override string ToString()
		{ return Strings.WordSequence(new object[] { this.Summary.TypeName, this.Configuration.Device.Controller.DeviceSerNo, this.Address, this.Socket.Port.Channel }); }
		/// <exception cref="ErrorInfo" />
		public override ProtocolModuleSummary RefreshSummary()
		{
			// GET_CONFIG without a selector must return ModuleInfo. An error notification throws
			// ErrorResponse and any other message type throws NotProtocolCompliant. On success the
			// new summary is both stored and returned.
			RequestMessage request = new RequestMessage(this.Address, SmpCmdCode.GET_CONFIG);
			ResponseMessage response;
			if (!Socket.Query(request, out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, new object[] { this.Address, request.Command }), new string[0]);
			}
			if (response is ErrorNotification)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { this.Address, request.Command, (response as ErrorNotification).Error }), new string[0]);
			}
			if (!(response is ModuleInfo))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotProtocolCompliant, new object[] { this.Address, request.Command }), new string[0]);
			}
			return this.Summary = new ProtocolModuleSummary(response as ModuleInfo);
		}

		/// <exception cref="ErrorInfo" />
		public void GetState(out float position, out float velocity, out float current, out SmpStateFlags state, out SmpErrorCode error)
		{
			// The reply must be 14 bytes: three 4-byte values at offsets 0, 4 and 8, then the
			// state byte and the error byte.
			byte[] request = new byte[5];
			request[4] = 0x07;
			byte[] response = this.Execute(SmpCmdCode.GET_STATE, request, 14);
			// With IntegerUnits set, the same four bytes are read as Int32 and widened to float,
			// otherwise they are read as a Single. For example, integer 1000 becomes 1000f.
			position = (this.Configuration.IntegerUnits == false) ? global::System.BitConverter.ToSingle(response, 0) : global::System.BitConverter.ToInt32(response, 0);
			velocity = (this.Configuration.IntegerUnits == false) ? global::System.BitConverter.ToSingle(response, 4) : global::System.BitConverter.ToInt32(response, 4);
			current = (this.Configuration.IntegerUnits == false) ? global::System.BitConverter.ToSingle(response, 8) : global::System.BitConverter.ToInt32(response, 8);
			state = (SmpStateFlags)response[12];
			error = (SmpErrorCode)response[13];
		}

		/// <exception cref="ErrorInfo" />
		public void SetConfiguration(PtaConfiguration configuration)
		{
			// Checksums are adjusted for the module's firmware version before serialising. The
			// request is the SECT_CONFIG selector followed by the configuration bytes, and the
			// 3-byte reply must end with that selector.
			configuration.AdjustChecksums(this.Summary.FirmwareVersion);
			byte[] response = this.Execute(SmpCmdCode.SET_CONFIG, Bytes.Combine(new byte[][] { new byte[] { (byte)SmpParamList.SECT_CONFIG }, configuration.ToBytes() }), 3);
			if (response[response.Length - 1] != (byte)SmpParamList.SECT_CONFIG)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { this.Address, SmpParamList.SECT_CONFIG, (SmpParamList)response[response.Length - 1] }), new string[0]);
			}
			// The cached configuration is replaced only after the module echoed the section, so a
			// failed write leaves the old one in place.
			this.Configuration = configuration;
		}

		/// <exception cref="ErrorInfo" />
		public void RefreshConfiguration()
		{ this.Configuration = PtaConfiguration.Create(this.Execute(SmpCmdCode.GET_CONFIG, new byte[] { (byte)SmpParamList.SECT_CONFIG }, (byte)(PtaConfiguration.DATA_LENGTH + 1)), 1); }

		/// <exception cref="ErrorInfo" />
		public void CalibrateSensors(out ushort a, out ushort b)
		{
			// The CALIB_CURRENT payload holds two unsigned 16-bit values, at offsets 0 and 2.
			byte[] response = this.HardwareTest(SmpTestCode.CALIB_CURRENT, 4);
			a = global::System.BitConverter.ToUInt16(response, 0);
			b = global::System.BitConverter.ToUInt16(response, 2);
		}

		/// <exception cref="ErrorInfo" />
		public void GetRawCurrent(out short a, out short b)
		{
			// Same layout as calibration, but the two 16-bit values are signed.
			byte[] response = this.HardwareTest(SmpTestCode.TEST_RAWCURRENT, 4);
			a = global::System.BitConverter.ToInt16(response, 0);
			b = global::System.BitConverter.ToInt16(response, 2);
		}

		/// <exception cref="ErrorInfo" />
		public void SetParameter(SmpParamList code, SmpDataType type, byte[] value)
		{
			// The request is a 2-byte parameter code, a 1-byte data type, then the value bytes.
			// The reply must be 4 bytes, with byte 2 echoing the code. The float and uint
			// overloads pass 4-byte BitConverter encodings tagged TYPE_FLOAT and TYPE_UINT32.
			byte[] response = this.Execute(SmpCmdCode.SET_CONFIG_EXT, Bytes.Combine(new byte[][] { global::System.BitConverter.GetBytes((ushort)code), new byte[] { (byte)type }, value }), 4);
			if (response[2] != (int)code)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, new object[] { this.Address, code, (SmpParamList)response[2] }), new string[0]);
			}
		}

		/// <exception cref="ErrorInfo" />
		public void SetParameter(SmpParamList code, float value)
		{ this.SetParameter(code, SmpDataType.TYPE_FLOAT, global::System.BitConverter.GetBytes(value)); }

		/// <exception cref="ErrorInfo" />
		public void SetParameter(SmpParamList code, uint value)
		{ this.SetParameter(code, SmpDataType.TYPE_UINT32, global::System.BitConverter.GetBytes(value)); }
	}

	#endregion
}
