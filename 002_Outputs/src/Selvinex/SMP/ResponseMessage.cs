/*
 * Turns a received address, command and payload into the most specific response type available,
 * falling back to a plain ResponseMessage.
 */
namespace Selvinex.SMP {
	/// <summary>
	/// incomming smp message (response or notification)
	/// </summary>
	partial class ResponseMessage : ProtocolMessage {
		new public static ResponseMessage Interpret(byte address, SmpCmdCode command, byte[] data, int offset, int length) {
			ResponseMessage response;

			// The factories are tried in order and the first TryCreate that returns true supplies
			// the response.
			if (ErrorNotification.TryCreate(address, command, data, offset, length, out response)
			|| ModuleInfo.TryCreate(address, command, data, offset, length, out response)
			|| ParameterData.TryCreate(address, command, data, offset, length, out response)) {
				// ok
			} else
				response = new ResponseMessage(address, command, data, offset, length);

			return response;
		}
		new public static ResponseMessage Interpret(byte address, SmpCmdCode command, byte[] data) {
			return ResponseMessage.Interpret(address, command, data, 0, data.Length);
		}
	}
}
