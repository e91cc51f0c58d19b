using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.SMP
{
	/// <summary>
	/// Gives basic access functions to a <see cref="TcpPort"/> with multiple <see cref="SingleUsbPort"/> connected.
	/// </summary>
	internal class TcpSocket : FlowSocket
	{
		/// <summary>
		/// Creates a socket for the given <see cref="TcpPort"/>.
		/// </summary>
		/// <param name="port">The port.</param>
		public TcpSocket(TcpPort port)
			: base(port)
		{
		}

		/// <summary>
		/// Sends a <paramref name="request"/> and waits for the matching response - no fragmentation is performed.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response - if received.</param>
		/// <remarks>
		/// Outgoing fragmentation of a TCP connection is unnecessary as it only introduces electronical fragmentation to the single.
		/// </remarks>
		protected override void QueryCommand(RequestMessage request, out ResponseMessage response)
		{
			Send(request);
			// The deadline starts after the send and is never shorter than 2000 ms, whatever
			// Processing asks for.
			DateTime timeout = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, 2000));

			while (timeout > DateTime.Now)
			{
				// Responses the request cannot trigger on are dropped, and polling continues.
				if (this.Receive(out response) && request.CanTrigger(response))
				{
					return;
				}

				System.Threading.Thread.Sleep(0);
			}

			// null means no matching response arrived before the deadline.
			response = null;
		}

		/// <summary>
		/// Searches all addresses for cards.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>All card's addresses.</returns>
		protected override byte[] SearchMembers(SmpCmdCode command)
		{
			List<byte> result = new List<byte>();
			charge = 0;

			// Request addresses
			for (int i = 0; i < 256; i++)
			{
				(this.Port as TcpPort).Send(Smp.SerializeMessage(new RequestMessage((byte)i, command)));
			}

			// All 256 requests go out without waiting. Only replies that arrive within this one
			// second and fit in the single read below are counted.
			System.Threading.Thread.Sleep(1000);

			if ((this.Port as TcpPort).Receive(buffer.Length, out byte[] stream))
			{
				Buffer.BlockCopy(stream, 0, buffer, 0, stream.Length);
				int length = stream.Length, offset;
				ProtocolMessage message;

				while (Smp.DeserializeMessage(buffer, 0, length, out offset, out message))
				{
					// offset was the frame start, so this moves past the frame. Bytes before the
					// frame are dropped along with it.
					offset += message.Data.Length + 6;
					Buffer.BlockCopy(buffer, offset, buffer, 0, length -= offset);

					// Only responses count, and each address is counted once.
					if (message is ResponseMessage && !result.Contains(message.Address))
					{
						result.Add(message.Address);
					}
				}
			}

			result.Sort();
			return result.ToArray();
		}
	}
}
