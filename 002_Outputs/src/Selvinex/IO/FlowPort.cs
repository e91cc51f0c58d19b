/*
 * Defines the byte-stream port base that SerialPort and TcpPort derive from. Subclasses supply
 * SendData and ReceiveData; Send and Receive wrap them under a lock on the logger object, turn any
 * failure into a CommunicationPortError, and then raise OnSend or OnReceive with an event carrying
 * the bytes. Subscribe attaches a listener to both events after the base registration, and
 * Unsubscribe detaches it in the reverse order. TryParse tries the serial description first and
 * the TCP description only if that fails.
 */
using System;

using Selvinex.Common;

namespace Selvinex.IO {
  internal abstract partial class FlowPort:CommunicationPort {
    public partial class SendEvent:TimeEvent {
      public SendEvent(FlowPort sender, byte[] data):base(sender) {this.Data=data;}
      private byte[] _Data;
      public byte[] Data {
        get { return this._Data; }
        private set { this._Data=value; }
      }
      /// <summary>
      /// Appends the bytes in BitConverter form, so {0x01, 0xAB} prints as "01-AB".
      /// </summary>
      public override string ToString() {return Strings.WordSequence(base.ToString(),BitConverter.ToString(this.Data));}
    }
    public partial class ReceiveEvent:TimeEvent {
      public ReceiveEvent(FlowPort sender, byte[] data):base(sender) {this.Data=data;}
      private byte[] _Data;
      public byte[] Data {
        get { return this._Data; }
        private set { this._Data=value; }
      }
      public override string ToString() {return Strings.WordSequence(base.ToString(),BitConverter.ToString(this.Data));}
    }
    public event Action<SendEvent> OnSend;
    public event Action<ReceiveEvent> OnReceive;
    protected abstract void SendData(byte[] data);
    /// <summary>
    /// Implementations set data to null when nothing was read; Receive treats null as "nothing
    /// received".
    /// </summary>
    protected abstract void ReceiveData(int limit, out byte[] data);
    /// <summary>
    /// A string both parsers would accept always becomes a SerialPort, because TcpPort.TryParse is
    /// only tried after the serial parse fails.
    /// </summary>
    public static bool TryParse(string s, out FlowPort result) {
      result=null;
      SerialPort serial;
      if(SerialPort.TryParse(s,out serial)) {
        result=serial;
      } else {
        TcpPort tcp;
        if(TcpPort.TryParse(s,out tcp)) {
          result=tcp;
        }
      }
      return (result!=null);
    }
    protected FlowPort(CommunicationPortInterfaceType type, CommunicationPortInterfaceVendor vendor, string channel):base(type,vendor,channel) {
      // Empty handlers let Send and Receive invoke the events without null checks. Removing
      // listeners never empties the events, because these lambdas are never removed.
      this.OnSend=(e)=>{};
      this.OnReceive=(e)=>{};
    }
    public void Send(byte[] data) {
      try {
        // Locking on the logger keeps sends and receives on this port from running at the same
        // time, and also excludes any other code that locks the same object.
        lock(this.logger) {
          this.SendData(data);
        }
      } catch(Exception ex) {
        // Any exception from the subclass is wrapped with the SendFailed code and this port, and
        // OnSend is then not raised.
        throw new CommunicationPortError(FlowPortErrorCode.SendFailed,this,ex);
      }
      // Raised outside the lock, and only after SendData returned normally.
      this.OnSend(new SendEvent(this,data));
    }
    public bool Receive(int limit, out byte[] data) {
      try {
        lock(this.logger) {
          this.ReceiveData(limit,out data);
        }
      } catch(Exception ex) {
        throw new CommunicationPortError(FlowPortErrorCode.ReceiveFailed,this,ex);
      }
      // OnReceive fires only when bytes arrived, so listeners never see an empty receive.
      if(data!=null) {
        this.OnReceive(new ReceiveEvent(this,data));
      }
      return (data!=null);
    }
    public override void Subscribe(IListener listener) {
      //Listener 처리
      base.Subscribe(listener);
      //Event 처리
      this.OnSend+=listener.OnEvent;
      // The listener is registered with the base before its handlers are attached to both events.
      this.OnReceive+=listener.OnEvent;
    }
    public override void Unsubscribe(IListener listener) {
      //Event 처리
      this.OnSend-=listener.OnEvent;
      // Handlers are detached before the base unregisters the listener, which mirrors the order in
      // Subscribe.
      this.OnReceive-=listener.OnEvent;
      //Listener 처리
      base.Unsubscribe(listener);
    }
  }
}
