/*
 * Implements a CAN port on top of the Ntcan wrapper, where a bus is selected by its net number.
 * Opening a net sets the configured bit rate and registers the state-event identifier. Receiving
 * can then report bus state changes as well as data frames. Sending and receiving translate
 * between CanFrame and NtcanCanMessage, with the data length and remote flag packed into Flags.
 * Find probes nets 0 to 100 on a background task.
 */
using System;
using System.Collections.Generic;

using Selvinex.Wrapping;

namespace Selvinex.IO {
internal partial class EsdCan : CanPort {
  public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.ESD;
  const string NET_PREFIX = "Net";
  /// <summary>
  /// Registered on open and compared with each received identifier, to tell bus state messages from
  /// data.
  /// </summary>
  const uint STATE_EVENT = 0x40000000;
  /// <summary>
  /// Bit in NtcanCanMessage.Flags marking a remote frame; the low four bits carry the DLC.
  /// </summary>
  const byte RTR_FRAME = 0x10;


  // State
  public byte Net { get; private set; }


  // Data
  IntPtr handle;


  // Construction
  public EsdCan(byte net, CanPortBaudRate rate) : base(INTERFACE_VENDOR, NET_PREFIX + net, rate) {
    this.Net = net;
  }


  // Parsing
  public static bool TryParse(string s, out EsdCan result) {
    result = null;
    var words = Common.Strings.GetWords(s);
    // Text is accepted only as exactly four words, for example "CAN ESD Net3 <baud word>". The
    // third word must be "Net" plus a value from 0 to 255, so "Net300" fails. The fourth word is
    // BAUD_PREFIX plus a CanPortBaudRate name.
    if (words.Length == 4)
      if (words[0] == CommunicationPortInterfaceType.CAN.ToString() && words[1] == CommunicationPortInterfaceVendor.ESD.ToString() && words[2].StartsWith(NET_PREFIX) && byte.TryParse(words[2].Substring(NET_PREFIX.Length), out byte net) && words[3].StartsWith(BAUD_PREFIX) && Enum.TryParse(words[3].Substring(BAUD_PREFIX.Length), out CanPortBaudRate rate))
        result = new EsdCan(net, rate);
    return result != null;
  }


  // Materialization
  protected override void OpenCan() {
    Ntcan.Assert(
        Ntcan.canOpen(this.Net,
                      0,
                      1,
                      1000,
                      1000,
                      0,
                      out handle));

    // Only six rates map to a bit rate code, and any other value throws NotSupportedException
    // after the net is already open.
    switch (this.Rate) {
    case CanPortBaudRate.KBaud50:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit50000));
      break;
    case CanPortBaudRate.KBaud100:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit100000));
      break;
    case CanPortBaudRate.KBaud125:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit125000));
      break;
    case CanPortBaudRate.KBaud250:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit250000));
      break;
    case CanPortBaudRate.KBaud500:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit500000));
      break;
    case CanPortBaudRate.KBaud1000:
      Ntcan.Assert(
          Ntcan.canSetBaudrate(handle,
                               NtcanBaudrateCode.Bit1000000));
      break;
    default:
      throw new NotSupportedException();
    }

    // Without this, state messages would not be delivered and ReceiveFrame could never update the
    // bus state.
    Ntcan.Assert(
        Ntcan.canIdAdd(handle,
                       STATE_EVENT));
  }

  protected override void ClosePort() {
    Ntcan.Assert(
        Ntcan.canClose(handle));
  }

  protected override void FlushPort() {
    Ntcan.Assert(
        Ntcan.canIoctl(handle,
                       NtcanIoctlCode.FlushRxFifo,
                       null));
  }


  // Sending
  protected override void SendFrame(CanFrame frame) {
    // Assemble message
    var message = new NtcanCanMessage();
    message.Identifier = frame.Identifier;
    message.Flags = frame.Dlc;
    // A remote frame keeps its DLC but sends no data.
    if (frame is RemoteFrame) 
      message.Flags |= RTR_FRAME;
    else
      message.Frame = frame.Value;
    // Send message
    var messages = new NtcanCanMessage[] { message };
    // canWrite takes count by ref together with an array holding this one message.
    int count = messages.Length;
    Ntcan.Assert(
        Ntcan.canWrite(handle,
                       messages,
                       ref count,
                       IntPtr.Zero));
  }


  // Receiving
  protected override void ReceiveFrame(out CanFrame frame, ref CanPortBusState state) {
    frame = null;
    // Count receive queue
    int count;
    Ntcan.Assert(
        Ntcan.canIoctl(handle,
                       NtcanIoctlCode.GetRxMsgCount,
                       out count));
    // Reads at most one message per call. When the queue is empty, frame stays null and state is
    // left as given.
    if (count > 0) {
      // Receive message
      count = 1;
      var messages = new NtcanCanMessage[count];
      Ntcan.Assert(
          Ntcan.canTake(handle,
                        messages,
                        ref count));
      if (count > 0) {
        // Process message
        if (messages[0].Identifier == STATE_EVENT) {
          // Catch bus state event
          switch ((messages[0].Frame >> 8) & 0xFF) {
          case 0x00:
            state = CanPortBusState.Active;
            break;
          case 0x40:
            state = CanPortBusState.Warning;
            break;
          case 0x80:
            state = CanPortBusState.Passive;
            break;
          case 0xC0:
            state = CanPortBusState.Off;
            break;
          }
        } else {
          // Restore frame
          if ((messages[0].Flags & RTR_FRAME) == 0) {
            frame = new CanFrame(
                messages[0].Identifier,
                Math.Min((messages[0].Flags & 0x0F), CanFrame.MAX_LENGTH),
                (messages[0].Flags & 0x0F),
                messages[0].Frame);
          }
        }
      }
    }
  }


  // Filtering
  protected override void AcceptRange(uint first, uint last) {
    // The range is inclusive and each identifier is added with its own call, so 0x100 to 0x10F
    // takes 16 calls. If first is greater than last, nothing is added.
    for (uint id = first; id <= last; id++)
      Ntcan.Assert(
          Ntcan.canIdAdd(handle,
                         id));
  }


  // Static
  public static byte[] Find() {
    var scan = new EsdCanScan();
    scan.Launch();
    // Result is replaced only after the whole loop ends, so a scan that has not finished leaves
    // the empty array.
    scan.Terminate(3000);
    return scan.Result;
  }
}

internal class EsdCanScan : Common.TaskThread {
  // Result
  public byte[] Result = new byte[0];

  // Scanning
  protected override void ExecuteTask() {
    var found = new List<byte>();
    // The return code is checked directly instead of through Assert, so a net that fails to open
    // is skipped without throwing.
    for (byte net = 0; net <= 100; net++) {
      IntPtr handle;
      if (Ntcan.canOpen(net,
                        0,
                        -1,
                        -1,
                        0,
                        0,
                        out handle) == NtcanReturnCode.NTCAN_SUCCESS) {
        // Each net that opens is recorded and closed again at once.
        found.Add(net);
        Ntcan.canClose(handle);
      }
    }
    Result = found.ToArray();
  }
}
}
