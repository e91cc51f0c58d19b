/*
 * Drives slave devices over a Profibus port with SMP telegrams, splitting requests that exceed a
 * slave's output area into acknowledged fragments and joining incoming fragments back into one
 * response. SendRequest writes whole output buffers per slave. While it waits for a fragment
 * acknowledgement, it buffers other slaves' responses in a queue that ReceiveResponse drains
 * before polling. ReceiveResponse polls the devices in turn and answers each incoming start or
 * middle fragment with an acknowledgement through SendRequest. Ordinary telegrams also raise
 * counter, state and position events. InitializeSocket must run first because it creates the
 * device list and the queue that every other method uses.
 */
using System;
using System.Collections.Generic;
using Selvinex.IO;
using Selvinex.Common;

namespace Selvinex.SMP
{
  internal partial class ProfibusSocket : FragmentationSocket
  {
    /// <summary>
    /// Slaves that passed the filter in InitializeSocket, each with its own fragment list, last
    /// input, last output and tracked counter, state and position.
    /// </summary>
    List<ProfibusSocketDevice> devices;
    /// <summary>
    /// Responses from other slaves that were read while SendRequest waited for an acknowledgement;
    /// ReceiveResponse returns these before it polls the port again.
    /// </summary>
    Queue<ResponseMessage> responses;
    /// <summary>
    /// Round-robin cursor; ReceiveResponse uses it modulo the device count, so wrapping at 65535
    /// only shifts which device is polled next.
    /// </summary>
    UInt16 access;

    #region Initialization

    public ProfibusSocket(ProfibusPort port) : base(port) { }

    protected override void InitializeSocket()
    {
      Port.Open();

      // Both collections are rebuilt on every initialization. A slave is kept only if it has at
      // least 8 output bytes, at least 16 input bytes and an ident number from the listed set.
      devices = new List<ProfibusSocketDevice>();
      responses = new Queue<ResponseMessage>();

      // Look for available slaves
      foreach (var slave in ((ProfibusPort)Port).Configuration.Slaves)
        if (slave.OutputLength >= 8 && slave.InputLength >= 16)
          if (Array.Exists(new UInt16[] { 0xb11, 0xd05, 0xd93, 0xec0 }, i => i == slave.IdentNumber))
            devices.Add(new ProfibusSocketDevice(slave));

      // With no usable slave the socket cannot work, so initialization fails here instead of at
      // the first request.
      if (devices.Count == 0)
        throw new ErrorInfo(Localizer.GetString(ProfibusSocketErrorCode.NoSlaves));
    }

    /// <summary>
    /// Clears partial fragments without raising trash events and drops queued responses, so nothing
    /// from before the reset reaches a caller.
    /// </summary>
    protected override void ResetSocket()
    {
      Port.Flush();

      foreach (var device in devices)
        device.Fragments.Clear();

      responses.Clear();
    }

    #endregion

    #region Additional events

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// no listener is subscribed.
    /// </summary>
    public event Action<CounterChangeEvent> OnCounterChange = i => { };
    public event Action<StateChangeEvent> OnStateChange = i => { };
    public event Action<PositionChangeEvent> OnPositionChange = i => { };
    public event Action<DataTrashEvent> OnDataTrash = i => { };
    public event Action<FragmentationTrashEvent> OnFragmentationTrash = i => { };

    #endregion

    #region Sending

    /// <summary>
    /// Throws if the address is not among the filtered devices. A frame buffer always has the
    /// slave's full output length, and byte 0 is the length of everything from the command onward.
    /// </summary>
    protected override void SendRequest(RequestMessage request)
    {
      var device = devices.Find(i => i.Slave.Address == request.Address);
      if (device == null)
        throw new ErrorInfo(Localizer.GetString(ProfibusSocketErrorCode.UnknownSlave, request.Address));

      var data = new byte[device.Slave.OutputLength];

      // fits in ordinary SMP telegram
      if (request.Data.Length <= data.Length - 2)
      {
        // prepare telegram
        data[0] = (byte)(request.Data.Length + 1);  // NFC + CMD + Params
        data[1] = (byte)request.Command;            // CMD

        Buffer.BlockCopy(request.Data, 0, data, 2, request.Data.Length);

        // fill rest with counter
        if (request.Data.Length < data.Length - 2 && device.Output != null)
          data[data.Length - 1] = ++device.Output[data.Length - 1];

        // send it
        ((ProfibusPort)Port).Send(device.Slave, data);
        // The frame is kept so that the next short telegram can increment its last byte, which
        // makes two identical requests differ. No counter is written when the payload reaches the
        // last byte, for example 6 parameter bytes in an 8-byte frame.
        device.Output = data;
      }

      // fragmented SMP telegram
      else
        for (var written = 0; written < request.Data.Length; )
        {
          // first fragment
          if (written == 0)
          {
            // Example with 8 output bytes and 12 parameter bytes: the start frame has length byte
            // 13 and carries 5 bytes; a middle frame has length 7 and carries 6; the end frame has
            // length 1 and carries the last byte.
            data[0] = (byte)(request.Data.Length + 1);  // NFC + CMD + Params
            data[1] = (byte)SmpCmdCode.FRAG_START;                             // PNO: Fragmentierter PKW-Auftrag (FFIV = 9)
            data[2] = (byte)request.Command;            // SMP: Kommando

            Buffer.BlockCopy(request.Data, written, data, 3, data.Length - 3);
            written += data.Length - 3;
          }

          // next full fragment
          else if (request.Data.Length - written > data.Length - 2)
          {
            // The length byte holds the bytes still to send, counted before this fragment. The
            // receiver checks that it drops by exactly the previous fragment's capacity.
            data[0] = (byte)(request.Data.Length - written);  // CMD + Params
            data[1] = (byte)SmpCmdCode.FRAG_MIDDLE;                                   // PNO: Fragmentierter PKW-Auftrag (FFIV = 10)

            Buffer.BlockCopy(request.Data, written, data, 2, data.Length - 2);
            written += data.Length - 2;
          }

          // last fragment
          else
          {
            // Only the remaining bytes are copied. Bytes after them in the reused buffer still
            // hold the previous fragment's data.
            data[0] = (byte)(request.Data.Length - written);  // CMD + Params
            data[1] = (byte)SmpCmdCode.FRAG_END;                                   // PNO: Fragmentierter PKW-Auftrag (FFIV = 11)

            Buffer.BlockCopy(request.Data, written, data, 2, request.Data.Length - written);
            written = request.Data.Length;
          }

          // send fragment
          ((ProfibusPort)Port).Send(device.Slave, data);
          // The same array is reused for each fragment, so Output ends up pointing at the final
          // fragment's contents.
          device.Output = data;

          // wait for ack unless last fragment
          if (data[1] != (byte)SmpCmdCode.FRAG_END)
          {
            // Polls for up to 500 ms and sleeps 1 ms per pass. The loop ends only on a one-byte
            // FRAG_ACK whose byte equals the length byte just sent; otherwise it throws
            // NoAcknowledge. A non-ack response from the same slave is dropped.
            for (var now = DateTime.Now; ; )
            {
              ResponseMessage collect;

              // 500 milliseconds with handling of other responses
              if (now.AddMilliseconds(500) > System.DateTime.Now)
              {
                System.Threading.Thread.Sleep(1);

                ReceiveResponse(out collect);

                // Responses from other slaves are queued rather than lost, and ReceiveResponse
                // hands them out later.
                if (collect != null && collect.Address != device.Slave.Address)
                {
                  responses.Enqueue(collect);
                  collect = null;
                }
              }
              else
                throw new ErrorInfo(Localizer.GetString(ProfibusSocketErrorCode.NoAcknowledge));

              // ack arrived
              if (collect != null && collect.Data.Length == 1 && collect.Command == SmpCmdCode.FRAG_ACK && collect.Data[0] == data[0])
                break;
            }
          }
        }
    }

    #endregion
    #region Receiving

    protected override void ReceiveResponse(out ResponseMessage response)
    {
      // Queued responses come first. Otherwise each device is polled at most once, starting at the
      // cursor, until one yields a response; if none does, response stays null.
      if ((response = (responses.Count > 0 ? responses.Dequeue() : null)) == null)
        for (var i = 0; i < devices.Count && (response == null); i++)
        {
          // round robin scheduler between devices
          var device = devices[access++ % devices.Count];
          byte[] data = null;

          // received something from list: expired or new
          if (((ProfibusPort)Port).Receive(device.Slave, out data))
          {
            // is valid fragmentation protocol
            if (ValidFragment(data, device.Slave.InputLength))
            {
              // fragment start
              if (data[1] == (byte)SmpCmdCode.FRAG_START)
              {
                // A new start frame discards any unfinished sequence from this slave and raises
                // trash events for its fragments.
                FlushFragmentation(device);
                device.Fragments.Add((byte[])data.Clone());

                // The sequence expires one second after the last accepted fragment unless the next
                // one arrives; the no-data branch below enforces this.
                device.Expiration = DateTime.Now.AddSeconds(1);
                // The acknowledgement echoes the length byte. Its one-byte payload always fits a
                // single telegram, so this call never waits for an acknowledgement itself.
                SendRequest(new RequestMessage(device.Slave.Address, SmpCmdCode.FRAG_ACK, new[] { data[0] }));
              }

              // fragment next
              else if (data[1] == (byte)SmpCmdCode.FRAG_MIDDLE)
              {
                // Continuity check: the previous length byte minus this one must equal the
                // previous frame's length minus 2. With 16 input bytes, a start frame of 31 (30
                // bytes) carries 13 bytes, so the next frame must say 17, a drop of 14.
                if (device.Fragments.Count > 0 && device.Fragments[device.Fragments.Count - 1][0] - data[0] == (device.Fragments[device.Fragments.Count - 1].Length - 2))
                {
                  device.Fragments.Add((byte[])data.Clone());

                  device.Expiration = DateTime.Now.AddSeconds(1);
                  SendRequest(new RequestMessage(device.Slave.Address, SmpCmdCode.FRAG_ACK, new[] { data[0] }));
                }
                else
                {
                  // A frame out of sequence is stored first so that the trash events report it
                  // together with the fragments it failed to follow.
                  device.Fragments.Add((byte[])data.Clone());
                  FlushFragmentation(device);
                }
              }

              // fragment stop
              else if (data[1] == (byte)SmpCmdCode.FRAG_END)
              {
                if (device.Fragments.Count > 0 && device.Fragments[device.Fragments.Count - 1][0] - data[0] == device.Fragments[device.Fragments.Count - 1].Length - 2)
                {
                  // The total size is the start frame's length byte minus 1. The start frame
                  // contributes bytes from index 3 onward, middle frames from index 2, and the end
                  // frame exactly its length byte.
                  var full = new byte[device.Fragments[0][0] - 1];
                  {
                    var offset = device.Fragments[0].Length - 3;
                    Buffer.BlockCopy(device.Fragments[0], 3, full, 0, offset);

                    for (var j = 1; j < device.Fragments.Count; j++)
                    {
                      Buffer.BlockCopy(device.Fragments[j], 2, full, offset, device.Fragments[j].Length - 2);
                      offset += device.Fragments[j].Length - 2;
                    }
                    Buffer.BlockCopy(data, 2, full, offset, data[0]);
                  }

                  // The command comes from byte 2 of the start frame, because middle and end
                  // frames carry no command.
                  response = ResponseMessage.Interpret(device.Slave.Address, (SmpCmdCode)device.Fragments[0][2], full);
                  device.Fragments.Clear();
                }
                else
                {
                  device.Fragments.Add((byte[])data.Clone());
                  FlushFragmentation(device);
                }
              }

              // ordinary telegram
              else
              {
                FlushFragmentation(device);

                // A telegram is reported only if something changed: the counter byte, the absence
                // of a previous input, or the first data[0]+1 bytes (length, command and
                // parameters). Repeated identical reads therefore produce no response.
                if (device.Counter != data[data.Length - 1] || device.Input == null || !Bytes.Identical(device.Input, data, data[0] + 1))
                  response = ResponseMessage.Interpret(device.Slave.Address, (SmpCmdCode)data[1], data, 2, data[0] - 1);

                // The last input byte is the slave's counter, and the byte before it is its state.
                if (device.Counter != data[data.Length - 1])
                  OnCounterChange(new CounterChangeEvent(this, device.Slave, device.Counter = data[data.Length - 1]));

                if (device.State != data[data.Length - 2])
                  OnStateChange(new StateChangeEvent(this, device.Slave, device.State = data[data.Length - 2]));

                // The position is read from the four bytes starting 6 from the end, but only when
                // they lie past the payload. With 16 bytes and length 10 they would overlap index
                // 10, so none is read.
                if (data.Length - data[0] > 6 && device.Position != BitConverter.ToInt32(data, data.Length - 6))
                  OnPositionChange(new PositionChangeEvent(this, device.Slave, device.Position = BitConverter.ToInt32(data, data.Length - 6)));
              }
            }

            // received invalid data fragment
            else if (Array.Exists(data, value => value != 0))
              OnDataTrash(new DataTrashEvent(this, device.Slave, data));

            // Every received frame, including trashed ones, becomes the baseline for the next
            // change check.
            device.Input = (byte[])data.Clone();
          }

          // potentially expired fragments
          else if (device.Expiration < DateTime.Now)
          {
            FlushFragmentation(device);
            // MaxValue stops the flush from repeating on every poll until a new fragment sets a
            // real deadline.
            device.Expiration = DateTime.MaxValue;
          }
        }
    }

    #endregion

    #region Fragmentation events

    public partial class CounterChangeEvent : TimeEvent
    {
      public CounterChangeEvent(ProfibusSocket sender, ProfibusSlave slave, byte counter) : base(sender)
      {
        Slave = slave;
        Counter = counter;
      }

      public ProfibusSlave Slave { get; private set; }
      public byte Counter { get; private set; }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Slave.Address, Counter.ToString("X2"));
      }
    }
    public partial class StateChangeEvent : TimeEvent
    {
      public StateChangeEvent(ProfibusSocket sender, ProfibusSlave slave, byte state) : base(sender)
      {
        Slave = slave;
        State = state;
      }

      public ProfibusSlave Slave { get; private set; }
      public byte State { get; private set; }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Slave.Address, State.ToString("X2"));
      }
    }
    public partial class PositionChangeEvent : TimeEvent
    {
      public PositionChangeEvent(ProfibusSocket sender, ProfibusSlave slave, int position) : base(sender)
      {
        Slave = slave;
        // The position is stored as bytes in platform byte order, which ToString prints as
        // dash-separated hex.
        Position = BitConverter.GetBytes(position);
      }

      public ProfibusSlave Slave { get; private set; }
      public byte[] Position { get; private set; }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Slave.Address, BitConverter.ToString(Position));
      }
    }
    public partial class DataTrashEvent : TimeEvent
    {
      public DataTrashEvent(ProfibusSocket sender, ProfibusSlave slave, byte[] data) : base(sender)
      {
        Slave = slave;
        Data = data;
      }

      public ProfibusSlave Slave { get; private set; }
      public byte[] Data { get; private set; }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Slave.Address, BitConverter.ToString(Data));
      }
    }
    public partial class FragmentationTrashEvent : TimeEvent
    {
      public FragmentationTrashEvent(ProfibusSocket sender, ProfibusSlave slave, byte[] data) : base(sender)
      {
        Slave = slave;
        Data = data;
      }

      public ProfibusSlave Slave { get; private set; }
      public byte[] Data { get; private set; }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Slave.Address, BitConverter.ToString(Data));
      }
    }

    #endregion

    #region Querying

    protected override void QueryCommand(RequestMessage request, out ResponseMessage response)
    {
      Send(request);

      var device = devices.Find(i => i.Slave.Address == request.Address);
      // The counter is snapshotted after sending, so a counter change during the wait also ends
      // the query with the last response received.
      var counter = device.Counter;

      // Waits at least one second, or longer if the request's processing time is longer. Sleep(0)
      // only yields between polls. On timeout the response is null.
      for (var now = DateTime.Now; now.AddMilliseconds(Math.Max(request.Processing, 1000)) > DateTime.Now; System.Threading.Thread.Sleep(0))
        if (Receive(out response))
          if (request.CanTrigger(response) || device.Counter != counter)
            return;

      response = null;
    }

    #endregion

    #region Searching

    protected override byte[] SearchMembers(SmpCmdCode command)
    {
      var result = new List<byte>();
      // Queued responses and fragments are cleared without trash events, so search traffic starts
      // from a clean state.
      responses.Clear();

      foreach (var device in devices)
      {
        device.Fragments.Clear();

        // A failure on one slave skips it, and the search continues with the remaining devices.
        try
        {
          var data = new byte[device.Slave.OutputLength];
          // Length 1 means a bare command with no parameters; the counter byte is bumped as in
          // SendRequest.
          data[0] = 0x01;
          data[1] = (byte)command;

          if (device.Output != null)
            data[data.Length - 1] = ++device.Output[data.Length - 1];

          ((ProfibusPort)Port).Send(device.Slave, data);
          device.Output = data;

          // The slave gets 50 ms before its input is read once. Only a frame that passes
          // ValidFragment counts as a member.
          System.Threading.Thread.Sleep(50);

          byte[] input = null;
          if (((ProfibusPort)Port).Receive(device.Slave, out input) && ValidFragment(input, device.Slave.InputLength))
            result.Add(device.Slave.Address);
        }
        catch
        { continue; }
      }

      return result.ToArray();
    }

    #endregion

    #region Fragmentation methods

    /// <summary>
    /// Raises one trash event per stored fragment in arrival order and removes each fragment as it
    /// goes, leaving the list empty.
    /// </summary>
    private void FlushFragmentation(ProfibusSocketDevice device)
    {
      while (device.Fragments.Count > 0)
      {
        OnFragmentationTrash(new FragmentationTrashEvent(this, device.Slave, device.Fragments[0]));
        device.Fragments.RemoveAt(0);
      }
    }

    #endregion

    #region Defaults

    /// <summary>
    /// The listener also receives the five events this socket adds; Unsubscribe removes the same
    /// handlers.
    /// </summary>
    public override void Subscribe(IListener listener)
    {
      base.Subscribe(listener);

      OnCounterChange += listener.OnEvent;
      OnStateChange += listener.OnEvent;
      OnPositionChange += listener.OnEvent;
      OnDataTrash += listener.OnEvent;
      OnFragmentationTrash += listener.OnEvent;
    }

    public override void Unsubscribe(IListener listener)
    {
      base.Unsubscribe(listener);

      OnCounterChange -= listener.OnEvent;
      OnStateChange -= listener.OnEvent;
      OnPositionChange -= listener.OnEvent;
      OnDataTrash -= listener.OnEvent;
      OnFragmentationTrash -= listener.OnEvent;
    }

    #endregion
  }
}
