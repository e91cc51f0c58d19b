using System;
using System.Linq;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.SMP.Legacy;


namespace Selvinex.SMP
{
	/// <summary>
	/// Protocol module data and functions for persistent torque controllers
	/// </summary>
	internal class PtaModule : ProtocolModule
	{
		/// <summary>
		/// Gets the configuration of the protocol module (non-persistent)
		/// </summary>
		public PtaConfiguration Configuration;

		/// <summary>
		/// The configuration is stored exactly as given and is not read from the module here;
		/// RefreshConfiguration does that.
		/// </summary>
		public PtaModule(byte address, ProtocolSocket socket, ProtocolModuleSummary summary, PtaConfiguration configuration)
			: base(address, socket, summary)
		{
			Configuration = configuration;
		}

		/// <summary>
		/// Converts to a string representation
		/// </summary>
		public override string ToString()
		{
			// Module identity in the form type name, controller serial number, bus address, port
			// channel.
			return Strings.WordSequence(Summary.TypeName, Configuration.Device.Controller.DeviceSerNo, Address, Socket.Port.Channel);
		}

		/// <summary>
		/// Retrieves the module summary from the protocol module
		/// </summary>
		public override ProtocolModuleSummary RefreshSummary()
		{
			// The summary comes from a GET_CONFIG request with no payload; the reply must be
			// ModuleInfo.
			RequestMessage request = new RequestMessage(Address, SmpCmdCode.GET_CONFIG);
			ResponseMessage response;
			// Three distinct failures are reported: no reply at all, an error notification, and a
			// reply of any other type.
			if (!Socket.Query(request, out response))
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, Address, request.Command));

			if (response is ErrorNotification)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, Address, request.Command, (response as ErrorNotification).Error));

			if (!(response is ModuleInfo))
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotProtocolCompliant, Address, request.Command));

			// The cached Summary is replaced only after a valid ModuleInfo arrives.
			return Summary = new ProtocolModuleSummary(response as ModuleInfo);
		}


		#region Common Commands

		/// <summary>
		/// Performs the GET_STATE protocol command and returns its results
		/// </summary>
		/// <param name="position">Position, integer format</param>
		/// <param name="velocity">Velocity, integer format</param>
		/// <param name="current">Current, integer format</param>
		/// <param name="state">State flags</param>
		/// <param name="error">Error code</param>
		public void GetState(out float position, out float velocity, out float current, out SmpStateFlags state, out SmpErrorCode error)
		{
			// The 14-byte answer holds position, velocity and current as 4-byte values at offsets
			// 0, 4 and 8, then the state byte at 12 and the error byte at 13.
			byte[] answer = Execute(SmpCmdCode.GET_STATE, new byte[5] { 0, 0, 0, 0, 0x07 }, 14);
			// IntegerUnits decides whether each value is read as Int32 or as float. Integers are
			// widened to float, so magnitudes above 16,777,216 lose precision.
			position = (Configuration.IntegerUnits) ? System.BitConverter.ToInt32(answer, 0) : System.BitConverter.ToSingle(answer, 0);
			velocity = (Configuration.IntegerUnits) ? System.BitConverter.ToInt32(answer, 4) : System.BitConverter.ToSingle(answer, 4);
			current = (Configuration.IntegerUnits) ? System.BitConverter.ToInt32(answer, 8) : System.BitConverter.ToSingle(answer, 8);
			state = (SmpStateFlags)(answer[12]);
			error = (SmpErrorCode)(answer[13]);
		}
		#endregion

		#region PTA Reading / Writing
		/// <summary>
		/// Stores the configuration to the protocol module
		/// </summary>
		/// <param name="configuration">New configuration</param>
		public void SetConfiguration(PtaConfiguration configuration)
		{
			// Checksums must be adjusted before ToBytes so the serialized block carries them; the
			// result depends on the module's firmware version.
			configuration.AdjustChecksums(Summary.FirmwareVersion);

			// The payload is the section code followed by the configuration bytes; a 3-byte answer
			// is expected.
			byte[] answer = Execute(SmpCmdCode.SET_CONFIG, Bytes.Combine(new byte[][] { new byte[] { (byte)SmpParamList.SECT_CONFIG }, configuration.ToBytes() }), 3);
			// The last answer byte must echo the section code. If it does not, the call throws and
			// Configuration keeps its old value.
			if (answer[answer.Length - 1] != (byte)SmpParamList.SECT_CONFIG)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, Address, SmpParamList.SECT_CONFIG, (SmpParamList)answer[answer.Length - 1]));

			// The local copy is replaced only after the module has confirmed the write.
			Configuration = configuration;
		}

		/// <summary>
		/// Retrieves the configuration from the protocol module
		/// </summary>
		public void RefreshConfiguration()
		{
			// The reply starts with the section code, so it is DATA_LENGTH + 1 bytes long and
			// parsing starts at offset 1.
			Configuration = PtaConfiguration.Create(Execute(SmpCmdCode.GET_CONFIG, new byte[] { (byte)SmpParamList.SECT_CONFIG }, (byte)(PtaConfiguration.DATA_LENGTH + 1)), 1);
		}
		#endregion

		#region Hardware Test
		/// <summary>
		/// Requests a calibration of the current sensors
		/// </summary>
		public void CalibrateSensors(out ushort a, out ushort b)
		{
			// Two unsigned 16-bit values at offsets 0 and 2 of a 4-byte answer.
			byte[] answer = HardwareTest(SmpTestCode.CALIB_CURRENT, 4);
			a = System.BitConverter.ToUInt16(answer, 0);
			b = System.BitConverter.ToUInt16(answer, 2);
		}

		/// <summary>
		/// Requests the raw current sensor value
		/// </summary>
		public void GetRawCurrent(out short a, out short b)
		{
			// Same layout as the calibration result, but the values are signed 16-bit.
			byte[] answer = HardwareTest(SmpTestCode.TEST_RAWCURRENT, 4);
			a = System.BitConverter.ToInt16(answer, 0);
			b = System.BitConverter.ToInt16(answer, 2);
		}

		/// <summary>
		/// Performs the SET_PARAMETER protocol command for writable parameters in the VOLATILE section
		/// </summary>
		/// <param name="code">Request code</param>
		/// <param name="type">Request type</param>
		/// <param name="value">Request value</param>
		public void SetParameter(SmpParamList code, SmpDataType type, byte[] value)
		{
			// The payload is the 2-byte parameter code in BitConverter byte order, one type byte,
			// then the value bytes. Byte 2 of the 4-byte answer is checked against the code.
			byte[] answer = Execute(SmpCmdCode.SET_CONFIG_EXT, Bytes.Combine(new byte[][] { System.BitConverter.GetBytes((ushort)code), new byte[] { (byte)type }, value }), 4);
			if (answer[2] != (int)code)
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, Address, code, (SmpParamList)answer[2]));
		}

		/// <summary>
		/// Performs the SET_PARAMETER protocol command for volatile single precision FP32 registers
		/// </summary>
		/// <param name="code">Request code</param>
		/// <param name="value">Request value</param>
		public void SetParameter(SmpParamList code, float value)
		{
			// The float is sent as its 4 BitConverter bytes, tagged DT_FLOAT.
			SetParameter(code, SmpDataType.DT_FLOAT, System.BitConverter.GetBytes(value));
		}

		/// <summary>
		/// Performs the SET_PARAMETER protocol command for volatile UINT32 registers
		/// </summary>
		/// <param name="code">Request code</param>
		/// <param name="value">Request value</param>
		public void SetParameter(SmpParamList code, uint value)
		{
			// The value is sent as 4 BitConverter bytes, tagged DT_UINT32.
			SetParameter(code, SmpDataType.DT_UINT32, System.BitConverter.GetBytes(value));
		}
		#endregion
	}
}
