/*
 * Carries a port failure with a message localized from its code and port, keeping the cause.
 */
namespace Selvinex.IO {
internal partial class CommunicationPortError : Common.ErrorInfo {
  // State
  public CommunicationPort Port { get; private set; }

  // Construction
  public CommunicationPortError(System.Enum code, CommunicationPort port, System.Exception inner)
    : base(Common.Localizer.GetString(code, port), inner) {
    this.Port = port;
  }
}
}
