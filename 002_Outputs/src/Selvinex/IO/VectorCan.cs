/*
 * Connects a CanPort to the Vector XL driver API for the channel whose mask bit is Index. Every
 * driver call uses Access, the single-bit mask for that channel. OpenCan opens the driver, finds
 * the matching non-virtual CAN channel, and opens a port that stores the handle. It sets the
 * bitrate only when the channel's bitrate differs, then activates the channel. ClosePort undoes
 * these steps in reverse. ReceiveFrame drains the receive queue until it finds a plain data frame
 * and reports chip-state changes on the way. Acceptance ranges are passed straight to the driver.
 */
using System;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal partial class VectorCan : CanPort {
    public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Vector;

    private const string CHANNEL_PREFIX = "Channel";

    private IntPtr handle;

    public byte Index { get; private set; }

    /// <summary>
    /// A mask with only bit Index set. For example, Index 3 gives 0x8.
    /// </summary>
    private UInt64 Access {
      get {
        return (UInt64)(1L << Index);
      }
    }

    /// <summary>
    /// The port's channel text is CHANNEL_PREFIX plus the index. For example, index 2 gives
    /// "Channel2", which TryParse can read back.
    /// </summary>
    public VectorCan(byte index, CanPortBaudRate rate) : base(INTERFACE_VENDOR, CHANNEL_PREFIX + index, rate) {
      Index = index;
    }

    /// <summary>
    /// Needs four words: the CAN type name, the Vector vendor name, CHANNEL_PREFIX followed by a
    /// number that parses as a byte (0–255), and BAUD_PREFIX followed by a CanPortBaudRate name.
    /// </summary>
    public static bool TryParse(string s, out VectorCan result) {
      result = null;

      string[] splitted = s.GetWords();
      if(splitted.Length == 4 && splitted[0] == CommunicationPortInterfaceType.CAN.ToString() && splitted[1] == CommunicationPortInterfaceVendor.Vector.ToString() && splitted[2].StartsWith(CHANNEL_PREFIX)) {
        CanPortBaudRate baudrate;
        byte channel;
        if(Byte.TryParse(splitted[2].Substring(CHANNEL_PREFIX.Length), out channel) && splitted[3].StartsWith(BAUD_PREFIX) && Enum.TryParse(splitted[3].Substring(BAUD_PREFIX.Length), out baudrate)) {
          result = new VectorCan(channel, baudrate);
        }
      }

      return result != null;
    }

    protected override void OpenCan() {
      Vxlapi.Assert(Vxlapi.xlOpenDriver());

      VxlapiDriverConfiguration configuration = new VxlapiDriverConfiguration();
      Vxlapi.Assert(Vxlapi.xlGetDriverConfig(ref configuration));

      // Only the first channel whose mask equals Access, runs a CAN bus and is not virtual is
      // opened. break stops the search there.
      foreach(VxlapiChannelInfo channel in configuration.Channels) {
        if(channel.ChannelMask == Access && channel.BusOptions.Bus == VxlapiBusType.Can && channel.ChannelType != VxlapiHardwareType.Virtual) {
          // Requests init permission for the channel only when its current bitrate differs from
          // Rate's numeric value. The same test below decides whether xlCanSetChannelBitrate runs.
          UInt64 permissionMask = channel.BusOptions.Bitrate == (UInt32)Rate ? 0 : Access;
          Vxlapi.Assert(Vxlapi.xlOpenPort(out handle, System.Text.Encoding.ASCII.GetBytes(this.GetType().Name), Access, ref permissionMask, 32768, 3, VxlapiBusType.Can));
          if(channel.BusOptions.Bitrate != (UInt32)Rate) {
            Vxlapi.Assert(Vxlapi.xlCanSetChannelBitrate(handle, Access, (uint)Rate));
          }
          Vxlapi.Assert(Vxlapi.xlCanSetChannelMode(handle, Access, 0, 0));
          Vxlapi.Assert(Vxlapi.xlCanSetReceiveMode(handle, 1, 0));
          Vxlapi.Assert(Vxlapi.xlCanSetChannelAcceptance(handle, Access, 0xFFF, 0xFFF, 1));
          break;
        }
      }

      Vxlapi.Assert(Vxlapi.xlActivateChannel(handle, Access, VxlapiBusType.Can, 0));
    }

    protected override void ClosePort() {
      // Deactivate, close the port, then close the driver, which is the reverse of OpenCan.
      Vxlapi.Assert(Vxlapi.xlDeactivateChannel(handle, Access));
      Vxlapi.Assert(Vxlapi.xlClosePort(handle));
      Vxlapi.Assert(Vxlapi.xlCloseDriver());
    }

    /// <summary>
    /// Empties the receive queue and also this channel's transmit queue.
    /// </summary>
    protected override void FlushPort() {
      Vxlapi.Assert(Vxlapi.xlFlushReceiveQueue(handle));
      Vxlapi.Assert(Vxlapi.xlCanFlushTransmitQueue(handle, Access));
    }

    protected override void SendFrame(CanFrame frame) {
      // Remote frames carry only the remote flag, the identifier and the DLC. Data frames also
      // copy frame.Value. count 1 matches the one-message array passed in.
      VxlapiBusMessage message = new VxlapiBusMessage();
      message.Type = VxlapiMessageType.TransmitMessage;
      message.Data.Can.Identifier = frame.Identifier;
      message.Data.Can.Length = (ushort)frame.Dlc;
      if(frame is RemoteFrame) {
        message.Data.Can.Flags = VxlapiCanFlags.RemoteFrame;
      } else {
        message.Data.Can.Frame = frame.Value;
      }

      uint count = 1;
      Vxlapi.Assert(Vxlapi.xlCanTransmit(handle, Access, ref count, new VxlapiBusMessage[] { message }));
    }

    protected override void ReceiveFrame(out CanFrame frame, ref CanPortBusState state) {
      frame = null;
      uint level = 0;
      Vxlapi.Assert(Vxlapi.xlGetReceiveQueueLevel(handle, out level));

      if(level > 0) {
        VxlapiBusMessage[] messages = new VxlapiBusMessage[1];
        // Reads one message per call, at most as many times as the queue level read at entry. It
        // returns on the first received message whose flags are all zero, so flagged messages are
        // skipped. Chip-state messages update state and reading continues. frame stays null if no
        // plain frame was found.
        for(uint i = 0; i < level; i++) {
          uint count = (uint)messages.Length;
          Vxlapi.Assert(Vxlapi.xlReceive(handle, ref count, messages));
          if(count > 0) {
            if(messages[0].Type == VxlapiMessageType.ReceiveMessage && (UInt16)messages[0].Data.Can.Flags == 0) {
              // The driver length is capped separately at MAX_LENGTH for the byte count and at
              // MAX_DLC for the DLC.
              frame = new CanFrame(messages[0].Data.Can.Identifier, Math.Min(messages[0].Data.Can.Length, CanFrame.MAX_LENGTH), Math.Min(messages[0].Data.Can.Length, CanFrame.MAX_DLC), messages[0].Data.Can.Frame);
              return;
            }
            if(messages[0].Type == VxlapiMessageType.ChipState) {
              switch(messages[0].Data.Chip.State) {
              case VxlapiBusState.Active:
                state = CanPortBusState.Active;
                break;
              case VxlapiBusState.Warning:
                state = CanPortBusState.Warning;
                break;
              case VxlapiBusState.Passive:
                state = CanPortBusState.Passive;
                break;
              case VxlapiBusState.Off:
                state = CanPortBusState.Off;
                break;
              }
            }
          }
        }
      }
    }

    protected override void AcceptRange(uint first, uint last) {
      // Unlike the Softing port, the range goes straight to the driver for this channel, with no
      // mask computed here.
      Vxlapi.Assert(Vxlapi.xlCanAddAcceptanceRange(handle, Access, first, last));
    }

    /// <summary>
    /// Scans on a worker thread, passes 3000 to Terminate, and returns Result, which is the initial
    /// empty array if the scan has not assigned it.
    /// </summary>
    public static byte[] Find() {
      VectorCanScan thread = new VectorCanScan();
      thread.Launch();
      thread.Terminate(3000);
      return thread.Result;
    }
  }
}
