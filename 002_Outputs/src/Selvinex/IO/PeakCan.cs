using System;
using System.Collections.Generic;

using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal class PeakCan : CanPort {
    public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.PEAK;

    public PcanbasicCanDevice Device { get; private set; }

    /// <summary>
    /// The channel text is the device name, the same word TryParse reads back as the third word.
    /// </summary>
    public PeakCan(PcanbasicCanDevice device, CanPortBaudRate rate) : base(INTERFACE_VENDOR, device.ToString(), rate) {
      Device = device;
    }

    public static bool TryParse(string s, out PeakCan result) {
      result = null;

      string[] splitted = s.GetWords();
      // Exactly four words: interface type, vendor, a PcanbasicCanDevice name, and BAUD_PREFIX
      // plus a CanPortBaudRate name.
      if(splitted.Length == 4 && splitted[0] == CommunicationPortInterfaceType.CAN.ToString() && splitted[1] == CommunicationPortInterfaceVendor.PEAK.ToString() && splitted[3].StartsWith(BAUD_PREFIX)) {
        PcanbasicCanDevice device;
        CanPortBaudRate baudrate;
        if(Enum.TryParse(splitted[2], out device) && Enum.TryParse(splitted[3].Substring(BAUD_PREFIX.Length), out baudrate)) {
          result = new PeakCan(device, baudrate);
        }
      }

      return result != null;
    }

    protected override void OpenCan() {
      PcanbasicBitrateCode bitrate;
      switch(Rate) {
      case CanPortBaudRate.KBaud50:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_50K;
        break;
      case CanPortBaudRate.KBaud100:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_100K;
        break;
      case CanPortBaudRate.KBaud125:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_125K;
        break;
      case CanPortBaudRate.KBaud250:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_250K;
        break;
      case CanPortBaudRate.KBaud500:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_500K;
        break;
      case CanPortBaudRate.KBaud1000:
        bitrate = PcanbasicBitrateCode.PCAN_BAUD_1M;
        break;
      default:
        throw new NotSupportedException();
      }

      // Unsupported rates have already thrown above, before the device is touched.
      Pcanbasic.Assert(Pcanbasic.CAN_Initialize(Device, bitrate, 0, 0, 0));
    }

    protected override void ClosePort() {
      Pcanbasic.Assert(Pcanbasic.CAN_Uninitialize(Device));
    }

    protected override void FlushPort() {
      Pcanbasic.Assert(Pcanbasic.CAN_Reset(Device));
    }

    protected override void SendFrame(CanFrame frame) {
      PcanbasicCanMessage message = new PcanbasicCanMessage();
      message.Identifier = frame.Identifier;
      // Identifiers up to 0x7FF go out as standard frames, larger ones as extended; e.g. 0x7FF is
      // standard, 0x800 extended.
      message.Type = frame.Identifier <= 0x7FF ? PcanbasicMessageType.PCAN_MESSAGE_STANDARD : PcanbasicMessageType.PCAN_MESSAGE_EXTENDED;
      message.Length = frame.Dlc;
      if(frame is RemoteFrame) {
        message.Type |= PcanbasicMessageType.PCAN_MESSAGE_RTR;
      } else {
        message.Frame = frame.Value;
      }

      Pcanbasic.Assert(Pcanbasic.CAN_Write(Device, ref message));
    }

    protected override void ReceiveFrame(out CanFrame frame, ref CanPortBusState state) {
      frame = null;

      PcanbasicCanMessage message;
      PcanbasicCanTimestamp timestamp;
      PcanbasicReturnCode result = Pcanbasic.CAN_Read(Device, out message, out timestamp);
      // An empty receive queue is not an error: frame stays null and state is unchanged.
      if(result == PcanbasicReturnCode.PCAN_ERROR_QRCVEMPTY) {
        return;
      }
      Pcanbasic.Assert(result);

      // A status message yields no frame; the bus state comes from CAN_GetStatus and is tested
      // from most to least severe, so bus-off wins over heavy and light.
      if((message.Type & PcanbasicMessageType.PCAN_MESSAGE_STATUS) != 0) {
        PcanbasicReturnCode status = Pcanbasic.CAN_GetStatus(Device);
        if((status & PcanbasicReturnCode.PCAN_ERROR_BUSOFF) != 0) {
          state = CanPortBusState.Off;
        } else if((status & PcanbasicReturnCode.PCAN_ERROR_BUSHEAVY) != 0) {
          state = CanPortBusState.Passive;
        } else if((status & PcanbasicReturnCode.PCAN_ERROR_BUSLIGHT) != 0) {
          state = CanPortBusState.Warning;
        } else {
          state = CanPortBusState.Active;
        }
      } else if((message.Type & PcanbasicMessageType.PCAN_MESSAGE_RTR) == 0) {
        // Only the low four bits of Length are the DLC; the payload length is capped at
        // CanFrame.MAX_LENGTH.
        frame = new CanFrame(message.Identifier, Math.Min(message.Length & 0xF, CanFrame.MAX_LENGTH), message.Length & 0xF, message.Frame);
      }
    }

    protected override void AcceptRange(uint first, uint last) {
      // The filter mode follows last: standard when last is at most 0x7FF, extended otherwise.
      Pcanbasic.Assert(Pcanbasic.CAN_FilterMessages(Device, first, last, (byte)(last <= 0x7FF ? 0 : 1)));
    }

    public static PcanbasicCanDevice[] Find() {
      PeakCanScan thread = new PeakCanScan();
      thread.Launch();
      thread.Terminate(3000);
      return thread.Result;
    }
  }

  internal class PeakCanScan : TaskThread {
    // PCAN_CHANNEL_AVAILABLE
    private const uint CHANNEL_AVAILABLE = 0x01;

    public PcanbasicCanDevice[] Result = new PcanbasicCanDevice[0];

    protected override void ExecuteTask() {
      List<PcanbasicCanDevice> result = new List<PcanbasicCanDevice>();

      // Every enum member is probed; only devices whose condition has the available bit set are
      // kept, and a failing query just skips the device.
      foreach(PcanbasicCanDevice device in Enum.GetValues(typeof(PcanbasicCanDevice))) {
        uint condition;
        if(Pcanbasic.CAN_GetValue(device, PcanbasicParameterType.PCAN_CHANNEL_CONDITION, out condition, sizeof(uint)) == PcanbasicReturnCode.PCAN_ERROR_OK && (condition & CHANNEL_AVAILABLE) != 0) {
          result.Add(device);
        }
      }

      Result = result.ToArray();
    }
  }
}
