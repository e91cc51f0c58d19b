namespace Selvinex.SMP {
	using System;
	using IO;
	using Common;

	/// <summary>
	/// outgoing smp message
	/// </summary>
	class RequestMessage : ProtocolMessage {
		public RequestMessage(byte address, SmpCmdCode command, byte[] data, int offset, int length) : base(address, command, data, offset, length) { }

		/// <summary>
		/// data must not be null, because its Length is read.
		/// </summary>
		public RequestMessage(byte address, SmpCmdCode command, byte[] data) : this(address, command, data, 0, data.Length) { }

		public RequestMessage(byte address, SmpCmdCode command) : this(address, command, new byte[0]) { }

		/// <summary>
		/// Returns the expected processing time of this action in milliseconds.
		/// </summary>
		public int Processing {
			// Extra time in ms that the device needs for this command. 0 means none, and the
			// sockets then apply their own minimum timeouts.
			get {
				if (this.Command == SmpCmdCode.SET_CONFIG) return 500;
				if (this.Command == SmpCmdCode.GET_TEMPERATURE) return 200;
				if (this.Command == SmpCmdCode.CMD_DEFAULT) return 450;
				if (this.Command == SmpCmdCode.CMD_FLASH_MODE) return 4000;
				// For hardware tests the test code is the first two data bytes; requests with less
				// data fall through to 0.
				if (this.Command == SmpCmdCode.CMD_HWTEST && this.Data.Length >= 2) {
					switch ((SmpTestCode)BitConverter.ToUInt16(this.Data, 0)) {
						case SmpTestCode.TEST_TEMPERATURE: return 350;
						case SmpTestCode.TEST_ERASE_EEPROM: return 5000;
						case SmpTestCode.CALIB_CURRENT: return 12000;
						case SmpTestCode.COMMUTATION_TABLE: return 3000;
						case SmpTestCode.FERRULE_RESISTOR: return 8000;
						case SmpTestCode.INDUCTANCE: return 4000;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Checks if this request can be triggered by the required response.
		/// </summary>
		public bool CanTrigger(ResponseMessage response) {
			// Legacy firmware answers CMD_FAST_STOP, and a hardware test whose 2-byte payload is
			// exactly TEST_END, with an error notification instead of an echo. That notification
			// still counts as the matching response.
			return
				// first check for same address...
				this.Address == response.Address
				&& (
					// ...then for same command...
					this.Command == response.Command
					// ...or when using legacy firmware, the error notification is also fine.
					|| ((
						this.Command == SmpCmdCode.CMD_FAST_STOP ||
						(this.Command == SmpCmdCode.CMD_HWTEST && this.Data.Length == 2 && BitConverter.ToUInt16(this.Data, 0) == (ushort)SmpTestCode.TEST_END)
					) && response.Command == SmpCmdCode.CMD_ERROR && response is ErrorNotification));
		}
	}
}
