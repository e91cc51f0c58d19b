namespace Selvinex.IO {
internal partial class CommunicationPortError : Common.ErrorInfo {
  // State
  public CommunicationPort Port { get; private set; }
}
}
