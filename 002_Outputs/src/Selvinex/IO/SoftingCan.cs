/*
 * Connects a CanPort to the Softing CANL2 native API. The constructor turns the baud rate into
 * bit-timing settings. OpenCan opens the named channel in FIFO mode, and later calls reuse the
 * handle it stores. SendFrame and ReceiveFrame move frames and bus-state changes through that
 * handle. AcceptRange adds each requested range to a list and rebuilds one hardware code/mask pair
 * that covers every range so far. OpenCan clears that list, so filters last only for one open
 * session.
 */
using System;
using System.Collections.Generic;

using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  /// <summary>
  /// Each supported rate pair differs only in Prescaler or segment lengths. 50k/100k use 1+11+8 =
  /// 20 quanta per bit with prescaler 8 then 4. 125k/250k/500k use 1+8+7 = 16 quanta with prescaler
  /// 4, 2, 1. 1000k keeps prescaler 1 and shortens the bit to 1+4+3 = 8 quanta.
  /// </summary>
  internal class SoftingCan : CanPort {
    public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Softing;

    private uint handle;

    private Canl2InitializationSettings settings;

    private List<ulong> filter;

    public SoftingCan(string channel, CanPortBaudRate rate) : base(INTERFACE_VENDOR, channel, rate) {
      settings = new Canl2InitializationSettings();

      if(Rate == CanPortBaudRate.KBaud50) {
        settings.Prescaler = 8;
        settings.Sjw = 4;
        settings.Tseg1 = 11;
        settings.Tseg2 = 8;
      } else if(Rate == CanPortBaudRate.KBaud100) {
        settings.Prescaler = 4;
        settings.Sjw = 4;
        settings.Tseg1 = 11;
        settings.Tseg2 = 8;
      } else if(Rate == CanPortBaudRate.KBaud125) {
        settings.Prescaler = 4;
        settings.Sjw = 1;
        settings.Tseg1 = 8;
        settings.Tseg2 = 7;
      } else if(Rate == CanPortBaudRate.KBaud250) {
        settings.Prescaler = 2;
        settings.Sjw = 1;
        settings.Tseg1 = 8;
        settings.Tseg2 = 7;
      } else if(Rate == CanPortBaudRate.KBaud500) {
        settings.Prescaler = 1;
        settings.Sjw = 1;
        settings.Tseg1 = 8;
        settings.Tseg2 = 7;
      } else if(Rate == CanPortBaudRate.KBaud1000) {
        settings.Prescaler = 1;
        settings.Sjw = 1;
        settings.Tseg1 = 4;
        settings.Tseg2 = 3;
      }
      settings.ControlRegister = 0xFB;

      settings.EventHandle = -1;

      filter = new List<ulong>();
    }

    /// <summary>
    /// Accepts exactly four words: the CAN type name, the Softing vendor name, a channel name taken
    /// as is, and BAUD_PREFIX followed by a CanPortBaudRate name. The result is null and false is
    /// returned whenever any check fails.
    /// </summary>
    public static bool TryParse(string s, out SoftingCan result) {
      result = null;

      string[] splitted = s.GetWords();
      if(splitted.Length == 4 && splitted[0] == CommunicationPortInterfaceType.CAN.ToString() && splitted[1] == CommunicationPortInterfaceVendor.Softing.ToString() && splitted[3].StartsWith(BAUD_PREFIX)) {
        CanPortBaudRate baudrate;
        if(Enum.TryParse(splitted[3].Substring(BAUD_PREFIX.Length), out baudrate)) {
          result = new SoftingCan(splitted[2], baudrate);
        }
      }

      return result != null;
    }

    protected override void OpenCan() {
      // Array.Resize pads a short name with zero bytes and cuts a longer one, so the native call
      // always gets an 80-byte buffer.
      byte[] channel = System.Text.Encoding.ASCII.GetBytes(Channel);
      Array.Resize(ref channel, 80);

      Canl2.Assert(Canl2.INIL2_initialize_channel(out handle, channel));

      // Setting all four acceptance fields to -1 here, together with filter.Clear below, drops any
      // ranges added in an earlier session before FIFO mode starts.
      settings.AccCodeStd = settings.AccCodeExt = settings.AccMaskStd = settings.AccMaskExt = -1;
      Canl2.Assert(Canl2.CANL2_initialize_fifo_mode(handle, settings));
      filter.Clear();
    }

    protected override void ClosePort() {
      Canl2.Assert(Canl2.INIL2_close_channel(handle));
    }

    protected override void FlushPort() {
      Canl2.Assert(Canl2.CANL2_reset_rcv_fifo(handle));
    }

    protected override void SendFrame(CanFrame frame) {
      // Identifiers up to 0x7FF go out as standard (0) and anything higher as extended (1). For
      // example, 0x7FF is standard and 0x800 is extended.
      if(frame is RemoteFrame) {
        Canl2.Assert(Canl2.CANL2_send_remote(handle, frame.Identifier, frame.Identifier <= 0x7FF ? 0 : 1, frame.Dlc));
      } else {
        Canl2.Assert(Canl2.CANL2_send_data(handle, frame.Identifier, frame.Identifier <= 0x7FF ? 0 : 1, frame.Dlc, frame.Data));
      }
    }

    protected override void ReceiveFrame(out CanFrame frame, ref CanPortBusState state) {
      frame = null;

      // A positive return code is the number of queued entries. It is cast to a loop count below.
      Canl2ReturnCode result = Canl2.CANL2_read_rcv_fifo_level(handle);
      Canl2.Assert(result);

      if(result > 0) {
        Canl2CanMessage message = new Canl2CanMessage();
        ushort level = (ushort)result;

        // Reads at most the entries queued at entry. It returns on the first data message. A state
        // message updates state and reading continues, and other entry kinds are skipped. If no
        // data message turns up, frame stays null.
        for(ushort i = 0; i < level; i++) {
          Canl2.Assert(result = Canl2.CANL2_read_ac(handle, message));
          if(result == Canl2ReturnCode.Fifo_CAN_MESSAGE_RECEIVED) {
            // The low nibble of DataLength is the DLC, 0 to 15. It is kept as the DLC, while the
            // byte count passed along is capped at CanFrame.MAX_LENGTH.
            frame = new CanFrame(message.Identifier, Math.Min(message.DataLength & 0xF, CanFrame.MAX_LENGTH), message.DataLength & 0xF, message.Frame);
            return;
          } else if(result == Canl2ReturnCode.Fifo_CAN_STATE_MESSAGE_RECEIVED) {
            // Bus-state values other than 0, 1 and 2 leave the caller's state unchanged.
            switch(message.BusState) {
            case 0:
              state = CanPortBusState.Active;
              break;
            case 1:
              state = CanPortBusState.Passive;
              break;
            case 2:
              state = CanPortBusState.Off;
              break;
            }
          }
        }
      }
    }

    protected override void AcceptRange(uint first, uint last) {
      // Packs the range as first in the upper 32 bits and last in the lower 32, so the loops below
      // can unpack both from one ulong.
      filter.Add((ulong)first << 32 | last);

      uint highest = 0;
      foreach(ulong range in filter) {
        if(highest < (uint)range) {
          highest = (uint)range;
        }
      }

      uint mask = 0;
      // ORs highest XOR every identifier in every stored range. The set bits are those that differ
      // from highest somewhere. Inverting keeps only the bits shared by all accepted identifiers.
      // Example: one range 0x100–0x103 gives highest 0x103 and XORs 3, 2, 1, 0, so mask becomes
      // ~0x3. The standard mask is 0x7FC and the code is 0x103 & 0x7FC = 0x100. The loop runs once
      // per identifier, so wide ranges cost time in proportion to their width.
      foreach(ulong range in filter) {
        for(uint j = (uint)(range >> 32); j <= (uint)range; j++) {
          mask |= highest ^ j;
        }
      }
      mask = ~mask;

      // Whether the filter is standard or extended depends only on the largest last value. The
      // unused group is set back to -1.
      if(highest <= 0x7FF) {
        settings.AccCodeStd = (int)highest & (settings.AccMaskStd = (int)(mask & 0x7FF));
        settings.AccCodeExt = settings.AccMaskExt = -1;
      } else {
        settings.AccCodeStd = settings.AccMaskStd = -1;
        settings.AccCodeExt = (int)highest & (settings.AccMaskExt = (int)mask);
      }

      // The new acceptance settings take effect only through a reinitialize followed by FIFO setup
      // again, which needs the handle from OpenCan.
      Canl2.Assert(Canl2.CANL2_reinitialize(handle));
      Canl2.Assert(Canl2.CANL2_initialize_fifo_mode(handle, settings));
    }

    /// <summary>
    /// Runs the scan on a worker thread, passes 3000 to Terminate, and returns whatever Result then
    /// holds. That is the initial empty array if the scan has not assigned it.
    /// </summary>
    public static string[] Find() {
      SoftingCanScan thread = new SoftingCanScan();
      thread.Launch();
      thread.Terminate(3000);
      return thread.Result;
    }
  }
}
