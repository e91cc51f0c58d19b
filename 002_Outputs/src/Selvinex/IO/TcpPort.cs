/*
 * Implements a FlowPort over a TcpClient. A port is built from the text "TCP Generic <endpoint>",
 * from an endpoint, or from a client that is already connected. Reads and writes never wait for
 * data: they use only the bytes the socket reports as available. Check tests whether the link is
 * alive, updates Active and raises OnCheck, which Subscribe wires to listeners along with the base
 * events.
 */
using System;
using System.Net;
using System.Net.Sockets;

using Selvinex.Common;

namespace Selvinex.IO {
  internal partial class TcpPort : FlowPort {
    public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.TCP;
    public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Generic;

    private TcpClient tcp;

    /// <summary>
    /// Wraps a client that is already connected. The chained constructor names the port after the
    /// remote endpoint, then Active copies the client's Connected flag.
    /// </summary>
    public TcpPort(TcpClient tcp) : this(tcp.Client.RemoteEndPoint as IPEndPoint) {
      this.tcp = tcp;
      Active = tcp.Connected;
    }

    public TcpPort(IPEndPoint endpoint) : base(INTERFACE_TYPE, INTERFACE_VENDOR, endpoint.ToString()) {
      Endpoint = endpoint;
    }

    public IPEndPoint Endpoint { get; private set; }

    public static bool TryParse(string s, out TcpPort result) {
      result = null;

      string[] splitted = s.GetWords();
      IPEndPoint endpoint;
      if(splitted.Length == 3 && splitted[0] == CommunicationPortInterfaceType.TCP.ToString() && splitted[1] == CommunicationPortInterfaceVendor.Generic.ToString() && Utils.TryParseEndpoint(splitted[2], out endpoint)) {
        result = new TcpPort(endpoint);
      }

      return result != null;
    }

    protected override void OpenPort() {
      // Replaces any client held so far with a new one connected to Endpoint.
      tcp = new TcpClient();
      tcp.Connect(Endpoint);
    }

    protected override void ClosePort() {
      tcp.Close();
    }

    protected override void FlushPort() {
      // Discards only the bytes already buffered. Nothing waits for more to arrive.
      if(tcp.Available > 0) {
        tcp.Client.Receive(new byte[tcp.Available]);
      }
    }

    protected override void SendData(byte[] data) {
      tcp.Client.Send(data);
    }

    protected override void ReceiveData(int limit, out byte[] data) {
      // data stays null when nothing is buffered. Otherwise the array size is the smaller of the
      // buffered count and limit. For example, 100 buffered with a limit of 64 gives a 64-byte
      // array.
      data = null;

      if(tcp.Available > 0) {
        data = new byte[Math.Min(tcp.Available, limit)];
        tcp.Client.Receive(data);
      }
    }

    public void Check(int timeout, out bool alive) {
      try {
        lock(logger) {
          // Poll takes microseconds, so timeout is scaled by 1000. A readable socket with no bytes
          // buffered means the peer has closed, so alive needs either buffered data or Poll
          // returning false. The lock on logger serializes this check with other code that locks
          // the same object.
          alive = tcp != null && (tcp.Connected && (tcp.Available > 0 || !tcp.Client.Poll(timeout * 1000, SelectMode.SelectRead)));
        }
      } catch(Exception e) {
        throw new CommunicationPortError(TcpPortErrorCode.CheckFailed, this, e);
      }

      // Active is updated to the result before the event is raised.
      OnCheck(new CheckEvent(this, Active = alive));
    }

    public partial class CheckEvent : TimeEvent {
      public CheckEvent(TcpPort sender, bool alive) : base(sender) {
        Alive = alive;
      }

      public bool Alive {
        get;
        private set;
      }

      public override string ToString() {
        return Strings.WordSequence(base.ToString(), Alive);
      }
    }

    /// <summary>
    /// Starts with an empty delegate so the event can be raised without a null check.
    /// </summary>
    public event Action<CheckEvent> OnCheck = delegate { };

    public override void Subscribe(IListener listener) {
      base.Subscribe(listener);
      OnCheck += listener.OnEvent;
    }

    public override void Unsubscribe(IListener listener) {
      base.Unsubscribe(listener);
      OnCheck -= listener.OnEvent;
    }
  }
}
