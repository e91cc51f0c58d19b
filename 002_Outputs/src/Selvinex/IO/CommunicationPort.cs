/*
 * Base for named communication ports, identified by an interface type, a vendor and a channel.
 * Open, Close and Flush each run a subclass hook under a lock on the logger and wrap any exception
 * in a CommunicationPortError. Only when the hook succeeds do they raise their event. TryParse
 * turns text into a concrete port by trying each port family in turn. Subscribe attaches one
 * listener to all three events.
 */
using System;

namespace Selvinex.IO {
internal abstract partial class CommunicationPort
{
  /// <summary>
  /// Also serves as the lock object for the open, close and flush hooks, so these hook calls on one
  /// port never overlap.
  /// </summary>
  internal Common.DebugLogger logger;

  // State
  public CommunicationPortInterfaceType Type { get; private set; }
  public CommunicationPortInterfaceVendor Vendor { get; private set; }
  public string Channel { get; private set; }
  public bool Active { get; protected set; }


  // Methods
  protected abstract void OpenPort();
  protected abstract void ClosePort();
  protected abstract void FlushPort();


  // Construction
  protected CommunicationPort(CommunicationPortInterfaceType type, CommunicationPortInterfaceVendor vendor, string channel) {
    logger = new Common.DebugLogger(this);
    this.Type = type;
    this.Vendor = vendor;
    this.Channel = channel;
  }

  public string Name {
    // Shared by ToString and by every event, which copies it as Port when the event is created.
    get { return Common.Strings.WordSequence(this.Type, this.Vendor, this.Channel); }
  }

  public override string ToString() {
    return this.Name;
  }

  public static bool TryParse(string s, out CommunicationPort result) {
    result = null;
    // The parsers are tried in a fixed order and the first match wins, so text accepted by two
    // parsers yields the earlier family. When none matches, result stays null and false is
    // returned.
    if (FlowPort.TryParse(s, out var flow))
      result = flow;
    else if (CanPort.TryParse(s, out var can))
      result = can;
    else if (ProfibusPort.TryParse(s, out var profibus))
      result = profibus;
    else if (SingleUsbPort.TryParse(s, out var singleUsb))
      result = singleUsb;
    else if (MultiUsbPort.TryParse(s, out var multiUsb))
      result = multiUsb;
    return result != null;
  }


  // Emission: Open
  public partial class OpenEvent : Common.TimeEvent {
    public OpenEvent(CommunicationPort sender) : base(sender) { this.Port = sender.Name; }

    // State
    public string Port { get; private set; }

    // Data
    public override string ToString() {
      return Common.Strings.WordSequence(base.ToString(), this.Port);
    }
  }

  public void Open() {
    try {
      lock(logger)
        OpenPort();
    }
    catch (Exception e) {
      // A failed open leaves Active unchanged and raises no OnOpen.
      throw new CommunicationPortError(CommunicationPortErrorCode.OpenFailed, this, e);
    }
    // Set only after OpenPort returns without throwing.
    Active = true;
    OnOpen(new OpenEvent(this));
  }

  /// <summary>
  /// Starting with an empty handler lets Open raise the event without a null check, even after
  /// every listener is removed.
  /// </summary>
  public event Action<OpenEvent> OnOpen = (_) => {};


  // Emission: Close
  public partial class CloseEvent : Common.TimeEvent {
    public CloseEvent(CommunicationPort sender) : base(sender) { this.Port = sender.Name; }

    // State
    public string Port { get; private set; }

    // Data
    public override string ToString() {
      return Common.Strings.WordSequence(base.ToString(), this.Port);
    }
  }

  public void Close() {
    // Cleared before ClosePort runs, so the port counts as inactive even if closing throws.
    Active = false;
    try {
      lock(logger)
        ClosePort();
    }
    catch (Exception e) {
      throw new CommunicationPortError(CommunicationPortErrorCode.CloseFailed, this, e);
    }
    OnClose(new CloseEvent(this));
  }

  public event Action<CloseEvent> OnClose = (_) => {};


  // Emission: Flush
  public partial class FlushEvent : Common.TimeEvent {
    public FlushEvent(CommunicationPort sender) : base(sender) { this.Port = sender.Name; }

    // State
    public string Port { get; private set; }

    // Data
    public override string ToString() {
      return Common.Strings.WordSequence(base.ToString(), this.Port);
    }
  }

  public void Flush() {
    try {
      lock(logger)
        FlushPort();
    }
    catch (Exception e) {
      throw new CommunicationPortError(CommunicationPortErrorCode.FlushFailed, this, e);
    }
    OnFlush(new FlushEvent(this));
  }

  public event Action<FlushEvent> OnFlush = (_) => {};


  // Subscription
  public virtual void Subscribe(Common.IListener listener) {
    // The same listener method must convert to each event's Action type for these three additions
    // to compile.
    this.OnOpen  += listener.OnEvent;
    this.OnClose += listener.OnEvent;
    this.OnFlush += listener.OnEvent;
  }

  public virtual void Unsubscribe(Common.IListener listener) {
    // Removing a handler that was never added leaves a C# event unchanged, so this is harmless for
    // a listener that was never subscribed.
    this.OnOpen  -= listener.OnEvent;
    this.OnClose -= listener.OnEvent;
    this.OnFlush -= listener.OnEvent;
  }
}
}
