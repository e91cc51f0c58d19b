namespace Selvinex.SMP {
	partial class ResponseMessage {
		/// <summary>
		/// Passes the framed fields to the base message unchanged.
		/// </summary>
		public ResponseMessage(byte address, SmpCmdCode command, byte[] data, int offset, int length) : base(address, command, data, offset, length) { }
	}
}
