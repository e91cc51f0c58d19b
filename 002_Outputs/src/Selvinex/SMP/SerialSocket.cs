/*
 * Drives a serial line. QueryCommand resends a request until a response passing CanTrigger
 * arrives, and raises OnRequestRepeat for each resend. SearchMembers probes every byte address in
 * random order over two passes and collects those that answer. Subscribe and Unsubscribe attach
 * listeners to both the base events and the repeat event.
 */
namespace Selvinex.SMP {
	using System;
	using System.Linq;
	using System.Threading;
	using System.Collections.Generic;

	using Selvinex.IO;
	using Selvinex.Common;

	partial class SerialSocket : FlowSocket {
		/// <summary>
		/// The empty default delegate lets the event be raised with no subscribers.
		/// </summary>
		public event Action<RequestRepeatEvent> OnRequestRepeat = delegate(RequestRepeatEvent e) { };

		public SerialSocket(SerialPort port)
			: base(port) {}

		protected override void QueryCommand(RequestMessage request, out ResponseMessage response) {
			// The overall deadline is the larger of 2000 ms and the command's Processing time, so
			// CALIB_CURRENT gets 12000 ms.
			DateTime timeout = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, 2000));

			// Stops after five sends or once the overall deadline has passed, whichever comes
			// first.
			for (int attempt = 0; attempt < 5 && timeout > DateTime.Now; attempt++) {
				Send(request);
				// Raised only for resends, so the reported counter runs from 1 to 4.
				if (attempt > 0)
					this.OnRequestRepeat(new RequestRepeatEvent(this, request, attempt));

				// Each attempt waits for the larger of the processing time and the transfer time
				// of 302 bytes, plus attempt³ ms plus 100 ms; attempt 2 adds 8 ms.
				DateTime delay = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, (Port as SerialPort).TransferTime(302)) + Math.Pow(attempt, 3) + 100);

				while (delay > DateTime.Now && timeout > DateTime.Now) {
					// A response that does not match is discarded and polling continues.
					if (Receive(out response))
						if (request.CanTrigger(response))
							return;

					// Between polls, sleeps for the transfer time of one byte.
					Thread.Sleep((Port as SerialPort).TransferTime(1));
				}
			}
			// Null means no matching response arrived within the attempts and the deadline.
			response = null;
		}

		public partial class RequestRepeatEvent : TimeEvent {
			RequestMessage request;
			int counter;

			public RequestRepeatEvent(SerialSocket sender, RequestMessage request, int counter) : base(sender) {
				this.Request = request;
				this.Counter = counter;
			}
			
			public RequestMessage Request { get { return this.request; } private set { this.request = value; } }
			public int Counter { get { return this.counter; } private set { this.counter = value; } }
			
			public override string ToString() {
				return Strings.WordSequence(base.ToString(), Request, Counter);
			}
		}

		protected override byte[] SearchMembers(SmpCmdCode command) {
			List<byte> result = new List<byte>();
			charge = 0;
			
			// generate buffer of randomized addresses
			byte[] addresses = new byte[256];
			// Fills the array with 0 to 255, then shuffles it by swapping each position with a
			// random one.
			for (int i = 0; i < addresses.Length; i++)
				addresses[i] = (byte)i;
			
			Random random = new Random();
			int index, swap;
			byte temp;
			for (index = 0; index < addresses.Length; index++) {
				swap = random.Next(addresses.Length);
				temp = addresses[swap];
				addresses[swap] = addresses[index];
				addresses[index] = temp;
			}
			
			// Counts bytes gathered in the shared buffer, because one read may hold a partial
			// message or a late reply to an earlier probe.
			int length = 0;
			
			// go trough buffer
			for (int pass = 0; pass < 2; pass++)
				foreach (byte address in addresses)
					if (!result.Contains(address)) {
						
						(Port as SerialPort).Send(Smp.SerializeMessage(new RequestMessage(address, command)));
						// Gives the device the transfer time of 10 bytes plus 1 ms to answer
						// before the port is read.
						Thread.Sleep((Port as SerialPort).TransferTime(10) + 1);
						
						byte[] bytes;
						// Reads no more than the space left in the buffer.
						if ((Port as SerialPort).Receive(buffer.Length - length, out bytes)) {
								
							Buffer.BlockCopy(bytes, 0, buffer, length, bytes.Length);
							length += bytes.Length;
							
							int offset;
							ProtocolMessage message;
							// On success, the consumed message ends at offset plus payload plus 6
							// bytes, and the rest is shifted to the front. On failure, a full
							// buffer is emptied so the search cannot stall.
							if (Smp.DeserializeMessage(buffer, 0, length, out offset, out message)) {
								// ok
								offset += message.Data.Length + 6;
								Buffer.BlockCopy(buffer, offset, buffer, 0, length -= offset);
								
								// Skips anything that is not a response, and any address already
								// recorded.
								if (!(message is ResponseMessage) || result.Contains(message.Address))
									continue;
								
								result.Add(message.Address);
								// With this port type the search ends at the first responding
								// address.
								if (Port is SelvinexSerial)
									return result.ToArray(); // access to other devices seems impossible with rs...
								
							} else
								if (length == buffer.Length)
									length = 0;
						}
					}
			
			// Sorted ascending, because the probe order was random.
			result.Sort();
			return result.ToArray();
		}

		/// <summary>
		/// Besides the base subscription, the listener also receives repeat events; Unsubscribe
		/// removes both.
		/// </summary>
		public override void Subscribe(IListener listener) {
			base.Subscribe(listener);
			this.OnRequestRepeat += listener.OnEvent;
		}
		public override void Unsubscribe(IListener listener) {
			base.Unsubscribe(listener);
			this.OnRequestRepeat -= listener.OnEvent;
		}
	}
}
