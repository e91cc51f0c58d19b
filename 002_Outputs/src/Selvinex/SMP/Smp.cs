/*
 * Builds and parses SMP frames laid out as start byte, address, length byte, command, data and a
 * trailing CRC16. SerializeMessage writes that layout; DeserializeMessage scans a buffer for the
 * first position where start byte, length and CRC all check out, then builds a request or response
 * from it.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP
{
	/// <summary>
	/// Provides functions for SMP protocol handling and message serialization/deserialization.
	/// </summary>
	internal static class Smp
	{
		public static byte[] SerializeMessage(ProtocolMessage message)
		{
			byte[] stream = new byte[message.Data.Length + 6];

			// Start byte 5 marks a request, 3 an error notification carrying CMD_ERROR, and 7 any
			// other message.
			stream[0] = (byte)((message is RequestMessage) ? 5 : ((message is ErrorNotification && message.Command == SmpCmdCode.CMD_ERROR) ? 3 : 7));
			stream[1] = message.Address;
			stream[2] = (byte)(message.Data.Length + 1);
			stream[3] = (byte)message.Command;
			Buffer.BlockCopy(message.Data, 0, stream, 4, message.Data.Length);
			// The CRC covers every byte before the last two and is stored in BitConverter byte
			// order.
			Buffer.BlockCopy(BitConverter.GetBytes(Bytes.Crc16(stream, 0, stream.Length - 2)), 0, stream, stream.Length - 2, 2);

			return stream;
		}

		public static bool DeserializeMessage(byte[] data, int start, int amount, out int offset, out ProtocolMessage message)
		{
			offset = -1;
			message = null;
			
			for (int i = start; i <= start + amount - 6; i++)
			{
				// The length byte holds data length plus one, so 3 data bytes give 4 + 5 = 9, the
				// full frame size.
				int length = data[i + 2] + 5;

				// Check length
				if (length >= 6 && length <= start + amount - i)
				{
					// Check start byte
					if (data[i] == 3 || data[i] == 5 || data[i] == 7)
					{
						// Check CRC
						if (Bytes.Crc16(data, i, length - 2) == BitConverter.ToUInt16(data, i + length - 2))
						{
							// Offset is the frame start, not its end; callers skip Data.Length + 6
							// themselves.
							offset = i;

							if (data[i] == 5)
							{
								message = new RequestMessage(data[i + 1], (SmpCmdCode)data[i + 3], data, i + 4, length - 6);
							}
							else
							{
								message = ResponseMessage.Interpret(data[i + 1], (SmpCmdCode)data[i + 3], data, i + 4, length - 6);
							}

							return true;
						}
					}
				}
			}

			return false;
		}

		public static bool DeserializeMessage(byte[] data, out ProtocolMessage message)
		{
			return DeserializeMessage(data, 0, data.Length, out int _, out message);
		}

		/// <summary>
		/// Formats the specified SMP version number.
		/// </summary>
		/// <param name="version">The version number.</param>
		/// <returns>Formatted firmware version.</returns>
		public static string FormatVersion(UInt16 version)
		{
			// Version 123 is split into 1 and 23.
			return string.Format(g.S.A.cc(-1577292243), version / 100, version % 100);
		}
	}
}
