/*
 * Abstract CAN port built on CommunicationPort. Subclasses supply the vendor-specific open, send,
 * receive and acceptance-filter steps. This class runs each of those steps while holding a lock on
 * the inherited logger, wraps any exception in a CommunicationPortError with its own code, and
 * raises a timed event only after the step succeeds. The bus state is held in a field that
 * OpenPort sets to Active and the receive step may change, and each change raises a state event.
 * TryParse builds the right vendor subclass from a string.
 */
using System;
using Selvinex.Common;

namespace Selvinex.IO
{
  abstract class CanPort : CommunicationPort
  {
    public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.CAN;
    protected const string BAUD_PREFIX = "@";
    public const int LENGTH = CanFrame.MAX_LENGTH;

    private CanPortBusState state;
    /// <summary>
    /// Each handler starts as a no-op lambda, so raising an event never needs a null check, even
    /// after every subscriber has been removed.
    /// </summary>
    Action<SendEvent> onSend = _ => {};
    Action<ReceiveEvent> onReceive = _ => {};
    Action<StateEvent> onState = _ => {};
    Action<AcceptEvent> onAccept = _ => {};
    CanPortBaudRate rate;

    protected CanPort(CommunicationPortInterfaceVendor vendor, string channel,
      CanPortBaudRate rate)
      : base(INTERFACE_TYPE, vendor, channel)
    {
      Rate = rate;
    }

    public CanPortBaudRate Rate
    {
      get { return rate; }
      private set { rate = value; }
    }

    public override string ToString()
    {
      // Adds the baud prefix and the rate cast to its integer value to the base text, as one more
      // word.
      return Strings.WordSequence(
        base.ToString(),
        BAUD_PREFIX + (int) Rate
      );
    }

    /// <summary>
    /// Tries the vendor parsers in a fixed order: Esd, Vector, Peak, Ixxat, then Softing. The first
    /// success wins, so a string two parsers accept goes to the earlier one. If none match, result
    /// stays null and the method returns false.
    /// </summary>
    public static bool TryParse(string s, out CanPort result)
    {
      result = null;
      EsdCan esd;
      if (EsdCan.TryParse(s, out esd))
        result = esd;
      else
      {
        VectorCan vector;
        if (VectorCan.TryParse(s, out vector))
          result = vector;
        else
        {
          PeakCan peak;
          if (PeakCan.TryParse(s, out peak))
            result = peak;
          else
          {
            IxxatCan ixxat;
            if (IxxatCan.TryParse(s, out ixxat))
              result = ixxat;
            else
            {
              SoftingCan softing;
              if (SoftingCan.TryParse(s, out softing))
                result = softing;
            }
          }
        }
      }
      return result != null;
    }

    protected abstract void OpenCan();

    protected override void OpenPort()
    {
      OpenCan();
      // Set only after OpenCan returns, so a failed open leaves the earlier state in place.
      state = CanPortBusState.Active;
    }

    protected abstract void SendFrame(CanFrame frame);

    public void Send(CanFrame frame)
    {
      try
      {
        // The logger lock serializes sending, receiving and filter changes for threads that share
        // this port.
        lock (logger)
        {
          SendFrame(frame);
        }
      }
      catch (Exception exc)
      {
        // Any failure becomes SendFailed, and the send event is then not raised.
        throw new CommunicationPortError(CanPortErrorCode.SendFailed,
          this, exc);
      }

      // Handlers run outside the lock; an exception thrown by a handler reaches the caller
      // unwrapped.
      onSend(new SendEvent(this, frame));
    }

    public event Action<SendEvent> OnSend
    {
      add { onSend += value; }
      remove { onSend -= value; }
    }

    public class SendEvent : TimeEvent
    {
      public SendEvent(CanPort sender, CanFrame frame) : base(sender)
      {
        Frame = frame;
      }

      CanFrame frame;

      public CanFrame Frame
      {
        get { return frame; }
        private set { frame = value; }
      }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Frame);
      }
    }

    protected abstract void ReceiveFrame(out CanFrame frame,
      ref CanPortBusState state);

    public bool Receive(out CanFrame frame)
    {
      // Keeps the state from before the call, because the receive step may update the field
      // through the ref argument.
      var originalState = state;
      try
      {
        lock (logger)
        {
          // The receive step leaves frame null when nothing arrived.
          ReceiveFrame(out frame, ref state);
        }
      }
      catch (Exception exc)
      {
        throw new CommunicationPortError(CanPortErrorCode.ReceiveFailed,
          this, exc);
      }

      // The state event fires before the receive event, and it fires even when no frame came in.
      if(state != originalState) onState(new StateEvent(this, state));
      if(frame != null) onReceive(new ReceiveEvent(this, frame));

      // False means no frame arrived; errors are thrown, not returned.
      return frame != null;
    }

    public event Action<ReceiveEvent> OnReceive
    {
      add { onReceive += value; }
      remove { onReceive -= value; }
    }

    public event Action<StateEvent> OnState
    {
      add { onState += value; }
      remove { onState -= value; }
    }

    public class ReceiveEvent : TimeEvent
    {
      public ReceiveEvent(CanPort sender, CanFrame frame) : base(sender)
      {
        Frame = frame;
      }

      CanFrame frame;

      public CanFrame Frame
      {
        get { return frame; }
        private set { frame = value; }
      }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), Frame);
      }
    }

    public class StateEvent : TimeEvent
    {
      public StateEvent(CanPort sender, CanPortBusState state) : base(sender)
      {
        State = state;
      }

      CanPortBusState state;

      public CanPortBusState State
      {
        get { return state; }
        private set { state = value; }
      }

      public override string ToString()
      {
        return Strings.WordSequence(base.ToString(), State);
      }
    }

    protected abstract void AcceptRange(uint first, uint last);

    public void Accept(uint first, uint last)
    {
      try
      {
        lock (logger)
        {
          AcceptRange(first, last);
        }
      }
      catch (Exception exc)
      {
        throw new CommunicationPortError(CanPortErrorCode.AcceptFailed,
          this, exc);
      }

      // The event carries the same range that was passed to the vendor filter.
      onAccept(new AcceptEvent(this, first, last));
    }

    public event Action<AcceptEvent> OnAccept
    {
      add { onAccept += value; }
      remove { onAccept -= value; }
    }

    public class AcceptEvent : TimeEvent
    {
      public AcceptEvent(CanPort sender, uint first, uint last) : base(sender)
      {
        First = first;
        Last = last;
      }

      uint first;
      uint last;

      public uint First
      {
        get { return first; }
        private set { first = value; }
      }

      public uint Last
      {
        get { return last; }
        private set { last = value; }
      }

      public override string ToString()
      {
        // Identifiers print in hex, so 256 and 511 appear as 100 and 1FF.
        return Strings.WordSequence(base.ToString(), First.ToString("X"),
          Last.ToString("X"));
      }
    }

    public override void Subscribe(IListener listener)
    {
      // Attaches one listener's OnEvent to the base events and all four CAN events. Subscribing
      // twice attaches it twice, so it needs two matching Unsubscribe calls.
      base.Subscribe(listener);
      OnSend += listener.OnEvent;
      OnReceive += listener.OnEvent;
      OnState += listener.OnEvent;
      OnAccept += listener.OnEvent;
    }

    public override void Unsubscribe(IListener listener)
    {
      base.Unsubscribe(listener);
      OnSend -= listener.OnEvent;
      OnReceive -= listener.OnEvent;
      OnState -= listener.OnEvent;
      OnAccept -= listener.OnEvent;
    }
  }
}
