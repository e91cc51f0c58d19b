using System;
using System.Threading;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	internal class RobustModule: ProtocolModule
	{
		private RobustConfiguration configuration = new RobustConfiguration();

		public RobustModule(Byte address, ProtocolSocket socket, ProtocolModuleSummary summary): base(address, socket, summary)
		{
		}
		public override string ToString()
		{
			return Strings.WordSequence(Summary.TypeName, Address, Socket.Port.Channel);
		}
		/// <summary>
		/// GetParameter throws on a missing, error or non-compliant answer, which aborts the
		/// refresh before Summary is reassigned. The Validity checks only skip answers whose data
		/// is not Ok.
		/// </summary>
		public override ProtocolModuleSummary RefreshSummary()
		{
			ProtocolModuleSummary summary = this.Summary;
			ConfigurationParameter parameter;

			// Update the device type name if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.ModuleType, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.TypeName = parameter.Text;
			}

			// Update the device order number if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.OrderNumber, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				// The explicit Decimal cast drops any fraction and throws OverflowException
				// outside the UInt32 range. The UInt16 casts below behave the same way.
				summary.OrderNumber = (UInt32) (parameter as INumericValue).Number;
			}

			// Update the protocol version if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.ProtocolVersion, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.ProtocolVersion = (UInt16) (parameter as INumericValue).Number;
			}

			// Update the hardware version if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.HwVersionMain, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.HardwareVersion = (UInt16) (parameter as INumericValue).Number;
			}

			// Update the firmware version if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.SwVersionMain, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.FirmwareVersion = (UInt16) (parameter as INumericValue).Number;
			}

			// Update the firmware timestamp if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.DateSWMain, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.FirmwareTimestamp = parameter.Text;
				// The time is appended only to a valid date. A valid time on its own is never
				// used.
				this.GetParameter(SmpAdiParamCode.TimeSWMain, out parameter);
				if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
				{
					summary.FirmwareTimestamp = Strings.WordSequence(summary.FirmwareTimestamp, parameter.Text);
				}
			}

			// Update the firmware identifier if possible, or keep the previous one otherwise.
			this.GetParameter(SmpAdiParamCode.SwType, out parameter);
			if(parameter.Validity == ConfigurationParameterDataValidity.Ok)
			{
				summary.FirmwareIdentifier = parameter.Text;
			}

			// Returns the update summary.
			return this.Summary = summary;
		}
		public void GetParameter(SmpAdiParamCode code, out ConfigurationParameter parameter)
		{
			Thread.Sleep(10);
			ResponseMessage response;

			// The request carries the parameter code as 16 bits in host byte order.
			if(!this.Socket.Query(new RequestMessage(this.Address, SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes((UInt16) code)), out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, this.Address, code));
			}
			else if(response is ErrorNotification)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, this.Address, code, (response as ErrorNotification).Error));
			}
			else if(!(response is ParameterData))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotProtocolCompliant, this.Address, code));
			}
			else if((response as ParameterData).Code != code)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, this.Address, code, (response as ParameterData).Code));
			}

			// Clone a prototypal default parameter instance based on the intended code, and update its value.
			parameter = this.configuration.CloneParameter(code);

			// Verify the protocol specification allows this interpretation.
			if((response as ParameterData).Type != parameter.Type)
			{
				// Some ADI parameters have enumeration type, represented internally as unsigned 16-bit integers.
				if((response as ParameterData).Type != SmpDataType.DT_ENUM ||
				   parameter.Type != SmpDataType.DT_UINT16)
				{
					throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotProtocolCompliant, this.Address, code));
				}
			}

			// Upate the configuration parameter using the data received.
			parameter.Data = (response as ParameterData).Value;
		}
		/// <summary>
		/// This throws NotSupportedException when the code's parameter is not numeric.
		/// </summary>
		public void GetParameter(SmpAdiParamCode code, out Decimal value)
		{
			ConfigurationParameter parameter;

			this.GetParameter(code, out parameter);

			if(parameter is INumericValue)
			{
				value = (parameter as INumericValue).Number;
			}
			else
			{
				throw new NotSupportedException();
			}
		}
		public void SetParameter(ConfigurationParameter parameter)
		{
			// The request holds the 2-byte code in host byte order, then the 1-byte type, then the
			// data. For a variable-size type, a single length byte precedes the data: 4 data bytes
			// give 2+1+1+4 = 8 bytes.
			Byte[] request = Bytes.Combine(BitConverter.GetBytes((UInt16) parameter.Code), new[] { (Byte) parameter.Type });

			// If the parameter data size constant (then the data length does not have to be specified).
			Int32 expectedDataSize;
			if(ParameterData.HasConstantValueSize(parameter.Type, out expectedDataSize))
			{
				request = Bytes.Combine(request, parameter.Data);
			}
			else // Otherwise, specify the data length before appending the data.
			{
				request = Bytes.Combine(request, new Byte[] { (Byte) parameter.Data.Length }, parameter.Data);
			}

			Thread.Sleep(10);
			ResponseMessage response;

			if(!this.Socket.Query(new RequestMessage(this.Address, SmpCmdCode.SET_CONFIG_EXT, request), out response))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, this.Address, parameter.Code));
			}
			else if(response is ErrorNotification)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, this.Address, parameter.Code, (response as ErrorNotification).Error));
			}
			else if(response.Data.Length != sizeof(UInt32))
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.WrongLength, this.Address, parameter.Code, response.Data.Length));
			}

			// Acquire the parameter code the response is indicating success for.
			SmpAdiParamCode responseCode = (SmpAdiParamCode) BitConverter.ToUInt16(response.Data, 2);

			// Verify that the response is referring to the same parameter code as was specified for this request.
			if(responseCode != parameter.Code)
			{
				throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, this.Address, parameter.Code, responseCode));
			}
		}
		public void SetParameter(SmpAdiParamCode code, Decimal value)
		{
			ConfigurationParameter parameter = this.configuration.CloneParameter(code);

			if(parameter is INumericValue)
			{
				(parameter as INumericValue).Number = value;
				this.SetParameter(parameter);
			}
			else
			{
				throw new NotSupportedException();
			}
		}
		public void SetParameter(SmpAdiParamCode code, Enum value)
		{
			// Convert.ToDecimal takes the enum's underlying integer value.
			this.SetParameter(code, Convert.ToDecimal(value));
		}
		/// <summary>
		/// This polls received messages for up to 10 seconds and ignores those for other commands.
		/// An error notification ends the wait at once.
		/// </summary>
		public void CalibrateSensors(out UInt16 A, out UInt16 B, out UInt16 C)
		{
			const SmpCmdCode command = SmpCmdCode.CMD_CALIB_CUR;
			this.Execute(command, (Byte) 2);
			DateTime deadline = DateTime.Now.AddSeconds(10);
			while(deadline > DateTime.Now)
			{
				ResponseMessage response;

				if(this.Socket.Receive(out response))
				{
					if(response is ErrorNotification)
					{
						throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.ErrorResponse, this.Address, command,
						                                        (response as ErrorNotification).Error));
					}
					else if(response.Command == SmpCmdCode.CMD_CALIB_CUR)
					{
						// The answer must be 6 bytes, holding A, B and C as UInt16 values at
						// offsets 0, 2 and 4.
						if(response.Data.Length == 6)
						{
							A = BitConverter.ToUInt16(response.Data, 0);
							B = BitConverter.ToUInt16(response.Data, 2);
							C = BitConverter.ToUInt16(response.Data, 4);

							return;
						}
						else
						{
							throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NotProtocolCompliant, this.Address, command));
						}
					}
				}
			}

			throw new ErrorInfo(Localizer.GetString(ProtocolModuleErrorCode.NoResponse, this.Address, command));
		}

		public void GetRawCurrent(out Int16 A, out Int16 B, out Int16 C)
		{
			// The test result is read as three signed 16-bit values at offsets 0, 2 and 4.
			Byte[] response = this.HardwareTest(SmpTestCode.TEST_RAWCURRENT_PTA62, 6);

			A = BitConverter.ToInt16(response, 0);
			B = BitConverter.ToInt16(response, 2);
			C = BitConverter.ToInt16(response, 4);
		}
	}
}
