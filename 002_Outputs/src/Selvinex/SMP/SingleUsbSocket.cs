using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.SMP
{
	/// <summary>
	/// Gives basic access functions to a single <see cref="SingleUsbPort"/>. This socket is used for e.g. <see cref="OBMENO"/>
	/// and provides an auto address discover mechanism.
	/// </summary>
	internal partial class SingleUsbSocket : FragmentationSocket
	{
		/// <summary>
		/// Maximum length of a SMP frame. SingleUSB device doesn't accept longer packages.
		/// </summary>
		public const byte MAX_PACKET = 8;

		/// <summary>
		/// Fragments of one incoming message, kept in arrival order until FRAG_END.
		/// </summary>
		private List<byte[]> packets;
		/// <summary>
		/// Received bytes beyond the current frame, kept for the next receive call.
		/// </summary>
		private byte[] overflow;
		/// <summary>
		/// Set to one second after the last received chunk; MaxValue means no reception is pending.
		/// </summary>
		private DateTime expiration;
		/// <summary>
		/// Holds null until an address has been discovered, then a boxed byte.
		/// </summary>
		private object address;

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleUsbSocket"/> class.
		/// </summary>
		/// <param name="port">A <see cref="SingleUsbPort"/> instance. The caller is responsible for disposing the
		/// port after disposing the socket.</param>
		public SingleUsbSocket(SingleUsbPort port)
			: base(port)
		{
			this.packets = new List<byte[]>();
			this.expiration = DateTime.MaxValue;

			// Empty handlers let the events be raised without null checks.
			this.OnDataTrash += delegate { };
			this.OnRequestRepeat += delegate { };
			this.OnFragmentationTrash += delegate { };
			this.OnAddressDiscover += delegate { };
		}

		/// <summary>
		/// The SMP address of the device. Attempts to auto discover the address until it is known.
		/// </summary>
		public byte Address
		{
			get
			{
				if (this.Port.Active)
				{
					// Double check whether address was initialized
					if (this.address != null)
					{
						return Convert.ToByte(this.address);
					}

					// Discovery runs under the logger lock and throws if the device does not
					// answer.
					lock (logger)
					{
						return this.DiscoverAddress();
					}
				}
				else
				{
					throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Opens the physical connection channel.
		/// </summary>
		protected override void InitializeSocket()
		{
			this.Port.Open();

			// The address is cleared on every open so it is discovered again.
			this.address = null;
		}

		/// <summary>
		/// Resets the state of the low-level protocol and the state of the device to initial values.
		/// </summary>
		protected override void ResetSocket()
		{
			this.Port.Flush();

			// Drops partly received fragments and leftover bytes together with the port buffer.
			this.packets.Clear();
			this.overflow = null;
		}

		/// <summary>
		/// Sends a request by performing fragmentation.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <exception cref="ErrorInfo"><see cref="SingleUsbSocketErrorCode.WrongIdentifier"/>
		/// <br/>The address of the <paramref name="request"/> does not match the address of the device.</exception>
		protected override void SendRequest(RequestMessage request)
		{
			if (this.address == null)
			{
				this.DiscoverAddress();
			}

			// Only one device is reachable, so a request for any other address is rejected.
			if (request.Address != this.Address)
			{
				throw new ErrorInfo(Localizer.GetString(SingleUsbSocketErrorCode.WrongIdentifier, this.Address, request.Address));
			}

			// Single frame: byte 0 is the data length + 1 (the command byte is counted), byte 1 is
			// the command, then the data. This fits in 8 bytes only when the data is 6 bytes or
			// fewer.
			if (request.Data.Length <= MAX_PACKET - 2)
			{
				byte[] data = new byte[request.Data.Length + 2];

				data[0] = (byte)(request.Data.Length + 1);
				data[1] = (byte)request.Command;
				Buffer.BlockCopy(request.Data, 0, data, 2, request.Data.Length);

				(this.Port as SingleUsbPort).Send(data);
			}
			else
			{
				int offset = 0;
				byte[] data;

				// Start fragment: total + 1, FRAG_START, command, 5 data bytes. Middle fragment:
				// remaining count, FRAG_MIDDLE, 6 bytes. End fragment: remaining count, FRAG_END,
				// the rest. Example with 14 bytes: headers 15, 9, 3 carrying 5, 6 and 3 bytes.
				do
				{
					if (offset == 0)
					{
						data = new byte[MAX_PACKET];

						data[0] = (byte)(request.Data.Length + 1);
						data[1] = (byte)SmpCmdCode.FRAG_START;
						data[2] = (byte)request.Command;
						Buffer.BlockCopy(request.Data, offset, data, 3, data.Length - 3);
						offset += data.Length - 3;
					}
					else if (request.Data.Length - offset > MAX_PACKET - 2)
					{
						data = new byte[MAX_PACKET];

						data[0] = (byte)(request.Data.Length - offset);
						data[1] = (byte)SmpCmdCode.FRAG_MIDDLE;
						Buffer.BlockCopy(request.Data, offset, data, 2, data.Length - 2);
						offset += data.Length - 2;
					}
					else
					{
						data = new byte[request.Data.Length - offset + 2];

						data[0] = (byte)(request.Data.Length - offset);
						data[1] = (byte)SmpCmdCode.FRAG_END;
						Buffer.BlockCopy(request.Data, offset, data, 2, request.Data.Length - offset);
						offset = request.Data.Length;
					}

					(this.Port as SingleUsbPort).Send(data);
				} while (offset < request.Data.Length);
			}
		}

		/// <summary>
		/// Reception process including fragmentation and address handling.
		/// </summary>
		/// <param name="response">The response - if received.</param>
		/// <exception cref="ErrorInfo"><see cref="SingleUsbSocketErrorCode.UnknownIdentifier"/>
		/// <br/>The address of the device could not be discovered.</exception>
		/// <remarks>Raises <see cref="OnDataTrash"/> when received bytes cannot be used, e.g. when the reception expired
		/// and there are bytes waiting in <see cref="overflow"/>.</remarks>
		protected override void ReceiveResponse(out ResponseMessage response)
		{
			response = null;
			if (this.address == null)
			{
				this.DiscoverAddress();
			}

			// A complete frame left over from the last call is served first, without reading the
			// port.
			if (overflow != null && ValidFragment(overflow, MAX_PACKET))
			{
				response = ResponseMessage.Interpret(this.Address, (SmpCmdCode)overflow[1], overflow, 2, overflow[0] - 1);
				// That frame spans byte 0 + 1 bytes; anything after it stays in overflow.
				overflow = (overflow.Length > overflow[0] + 1 ? Bytes.Extract(overflow, overflow[0] + 1, overflow.Length - overflow[0] - 1) : null);
			}

			// Eight or more bytes that do not form a valid fragment can never become one, so they
			// are discarded.
			if (overflow != null && overflow.Length >= MAX_PACKET && !ValidFragment(overflow, MAX_PACKET))
			{
				OnDataTrash(new DataTrashEvent(this, overflow));
				overflow = null;
			}

			// Reads only enough to fill one 8-byte packet together with the bytes already in
			// overflow.
			while (response == null && (this.Port as SingleUsbPort).Receive(overflow != null ? SingleUsbSocket.MAX_PACKET - (overflow.Length) : SingleUsbSocket.MAX_PACKET, out byte[] input))
			{
				// Each received chunk pushes the reassembly deadline one second ahead.
				expiration = (DateTime.Now.AddSeconds(1));
				if (overflow != null)
				{
					input = (Bytes.Combine(overflow, input));
					overflow = null;
				}

				if (ValidFragment(input, MAX_PACKET))
				{
					// Start of fragmentation
					if (input[1] == (byte)SmpCmdCode.FRAG_START)
					{
						// A new start fragment discards any unfinished sequence.
						FlushFragmentation();
						packets.Add(input);
					}
					// Continued fragmentation
					else if (input[1] == (byte)SmpCmdCode.FRAG_MIDDLE)
					{
						// Continuity rule: the previous header minus this header must equal the
						// previous fragment length minus 2. For the 14-byte example: 15 − 9 = 6
						// and 9 − 3 = 6.
						if (packets.Count > 0 && packets[packets.Count - 1][0] - input[0] == packets[packets.Count - 1].Length - 2)
						{
							packets.Add(input);
						}
						else
						{
							// If fragmentation is wrong flush it and add this packet again.
							packets.Add(input);
							// The out-of-order fragment is appended so that it is flushed as trash
							// together with the sequence.
							FlushFragmentation();
						}
					}
					// End of fragmentation
					else if (input[1] == (byte)SmpCmdCode.FRAG_END)
					{
						if (packets.Count > 0 && packets[packets.Count - 1][0] - input[0] == packets[packets.Count - 1].Length - 2)
						{
							// Recombine fragments
							byte[] combi = new byte[packets[0][0] - 1];
							int offset = packets[0].Length - 3;
							Buffer.BlockCopy(packets[0], 3, combi, 0, offset);
							for (int n = 1; n < packets.Count; n++)
							{
								Buffer.BlockCopy(packets[n], 2, combi, offset, packets[n].Length - 2);
								offset += packets[n].Length - 2;
							}
							// The end header is the number of data bytes it still carries.
							Buffer.BlockCopy(input, 2, combi, offset, input[0]);

							// The command is taken from byte 2 of the start fragment.
							response = ResponseMessage.Interpret(this.Address, (SmpCmdCode)packets[0][2], combi);
							// The end frame spans byte 0 + 2 bytes; trailing bytes become
							// overflow.
							overflow = (input.Length > input[0] + 2 ? Bytes.Extract(input, input[0] + 2, input.Length - input[0] - 2) : null);

							// After a read shorter than 8 bytes, trailing bytes are not kept.
							if (overflow != null && input.Length < MAX_PACKET)
							{
								OnDataTrash(new DataTrashEvent(this, overflow));
								overflow = null;
							}

							packets.Clear();
						}
						else
						{
							// If fragmentation is wrong flush it and add this packet again.
							packets.Add(input);
							FlushFragmentation();
						}
					}
					// Normal packet
					else
					{
						FlushFragmentation();
						// Byte 0 counts the command plus data, so the data is byte 0 − 1 bytes
						// starting at offset 2.
						response = ResponseMessage.Interpret(this.Address, (SmpCmdCode)input[1], input, 2, input[0] - 1);
						overflow = (input.Length > input[0] + 1 ? Bytes.Extract(input, input[0] + 1, input.Length - input[0] - 1) : null);
						
						// After a read shorter than 8 bytes, trailing bytes are kept only if they
						// form a valid fragment.
						if (overflow != null && input.Length < MAX_PACKET && !ValidFragment(overflow, MAX_PACKET))
						{
							OnDataTrash(new DataTrashEvent(this, overflow));
							overflow = null;
						}
					}
				}
				else
				{
					// Input that is not a valid fragment is discarded whole.
					OnDataTrash(new DataTrashEvent(this, input));
				}
			}

			// After one second without data, pending fragments and overflow are discarded and the
			// timer goes idle.
			if (expiration < DateTime.Now)
			{
				// Flush lost fragmentation
				FlushFragmentation();

				// Process broken overflow
				if (overflow != null)
				{
					OnDataTrash(new DataTrashEvent(this, overflow));
					overflow = null;
				}

				expiration = DateTime.MaxValue;
			}
		}

		/// <summary>
		/// Occurs when received data is discarded.
		/// </summary>
		/// <remarks>DataTrashEvent.</remarks>
		public event Action<DataTrashEvent> OnDataTrash;

		/// <summary>
		/// Queries the specified request and waits for the matching response.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response - if received.</param>
		/// <remarks>Limits the packet repetition to three and ensures the <paramref name="request"/> timeout.
		/// Raises <see cref="OnRequestRepeat"/> when the <paramref name="request"/> is re-sent.</remarks>
		protected override void QueryCommand(RequestMessage request, out ResponseMessage response)
		{
			// The deadline is at least 1000 ms. There are up to three sends, each waiting
			// max(processing, 200·(i+1)) ms. With no processing time that is 200, 400 and 600 ms,
			// so the third attempt is cut short by the deadline.
			DateTime timeout = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, 1000));

			for (int i = 0; i < 3 && timeout > DateTime.Now; i++)
			{
				this.Send(request);

				if (i > 0)
				{
					OnRequestRepeat(new RequestRepeatEvent(this, request, i));
				}

				DateTime segment = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, (i + 1) * 200));

				while (segment > DateTime.Now && timeout > DateTime.Now)
				{
					if (this.Receive(out response) && request.CanTrigger(response))
					{
						return;
					}

					// Yields the time slice without a fixed delay.
					System.Threading.Thread.Sleep(0);
				}
			}

			response = null;
		}

		/// <summary>
		/// Occurs when the request is repeated.
		/// </summary>
		/// <remarks>RequestRepeatEvent.</remarks>
		public event Action<RequestRepeatEvent> OnRequestRepeat;

		/// <summary>
		/// Searches for the card connected to this port.
		/// </summary>
		/// <param name="command">The command that should initiate an answer.</param>
		/// <returns>The discovered address, or an empty array if no card answered.</returns>
		protected override byte[] SearchMembers(SmpCmdCode command)
		{
			if (this.address == null)
			{
				this.DiscoverAddress();
			}
			
			// The search command goes out as a bare single frame. Any reply within 100 ms counts,
			// and the already discovered address is returned rather than one parsed from the
			// reply.
			this.packets.Clear();

			(this.Port as SingleUsbPort).Send(new byte[] { 1, (byte)command });

			DateTime wait = DateTime.Now.AddMilliseconds(100);
			while (wait > DateTime.Now)
			{
				System.Threading.Thread.Sleep(1);
				if ((this.Port as SingleUsbPort).Receive(1, out byte[] packet))
				{
					// Flush out additional addresses
					this.Port.Flush();
					this.overflow = null;
					
					return new byte[] { this.Address };
				}
			}

			return new byte[] { };
		}

		/// <summary>
		/// Discards broken and waiting fragmentation bytes. This causes a <see cref="OnFragmentationTrash"/>.
		/// </summary>
		private void FlushFragmentation()
		{
			// One trash event is raised per fragment, oldest first.
			while (packets.Count > 0)
			{
				OnFragmentationTrash(new FragmentationTrashEvent(this, packets[0]));
				packets.RemoveAt(0);
			}
		}

		/// <summary>
		/// Occurs when a fragment of a <see cref="Packet"/> is removed or discarded.
		/// </summary>
		/// <remarks>DebugEvent.</remarks>
		public event Action<FragmentationTrashEvent> OnFragmentationTrash;

		/// <summary>
		/// Discovers the address by requesting the card to transmit its reply address.
		/// </summary>
		/// <returns>Discovered address.</returns>
		/// <remarks>Raises <see cref="OnDataTrash"/> if too many unusable bytes are waiting.</remarks>
		/// <exception cref="ErrorInfo"><see cref="SingleUsbSocketErrorCode.UnknownIdentifier"/>
		/// <br/>Transmission / reception failures and no or wrong response.</exception>
		private byte DiscoverAddress()
		{
			try
			{
				for (int i = 0; i < 3; i++)
				{
					// The request frame is: length 3, GET_CONFIG_EXT, then the 2-byte Id parameter
					// code.
					byte[] request = new byte[4];
					request[0] = (byte)(request.Length - 1);
					request[1] = (byte)SmpCmdCode.GET_CONFIG_EXT;
					Buffer.BlockCopy(BitConverter.GetBytes((ushort)SmpAdiParamCode.Id), 0, request, 2, 2);
					(Port as SingleUsbPort).Send(request);

					// Expected reply header: length 5, the same command and code, DT_UINT8. The
					// address byte follows it.
					byte[] check = new byte[5];
					check[0] = (byte)check.Length;
					Buffer.BlockCopy(request, 1, check, 1, 3);
					check[4] = (byte)SmpDataType.DT_UINT8;
					DateTime timeout = DateTime.Now.AddMilliseconds(200);
					while (timeout > DateTime.Now)
					{
						// request is reused for the received bytes, which are appended to
						// overflow.
						if ((this.Port as SingleUsbPort).Receive(255, out request))
						{
							// Insert overflow if available
							overflow = (overflow == null ? request : Bytes.Combine(overflow, request));

							// Search for package
							int index = Bytes.Search(overflow, check);
							if (index >= 0)
							{
								// Store address
								if (overflow.Length - index > check.Length)
								{
									address = overflow[index + check.Length];

									do
									{
										// Strips the matched reply from overflow, repeating while
										// more complete replies are found.
										overflow = (overflow.Length > check.Length + 1 ? Bytes.Combine(Bytes.Extract(overflow, index), Bytes.Extract(overflow, index + check.Length + 1, overflow.Length - index - check.Length - 1)) : null);
									} while (overflow != null && (index = Bytes.Search(overflow, check)) >= 0 && overflow.Length - index > check.Length);
									
									OnAddressDiscover(new AddressDiscoverEvent(this, Convert.ToByte(address)));

									return Convert.ToByte(address);
								}
							}
						}
						else
						{
							System.Threading.Thread.Sleep(1);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// More than 255 waiting bytes are discarded.
			if (overflow != null && overflow.Length > 255)
			{
				OnDataTrash(new DataTrashEvent(this, overflow));
				overflow = null;
			}

			System.Threading.Thread.Sleep(100);

			throw new ErrorInfo(Localizer.GetString(SingleUsbSocketErrorCode.UnknownIdentifier));
		}

		/// <summary>
		/// Occurs when a SMP identifier is determined for this single USB port.
		/// </summary>
		/// <remarks>AddressDiscoverEvent.</remarks>
		public event Action<AddressDiscoverEvent> OnAddressDiscover;

		/// <summary>
		/// Subscribes the specified listener.
		/// </summary>
		/// <param name="listener">The listener.</param>
		/// <remarks>Additional subscriptions are <see cref="OnDataTrash" />, <see cref="OnRequestRepeat" />, <see cref="OnFragmentationTrash" /> and <see cref="OnAddressDiscover" />.</remarks>
		public override void Subscribe(IListener listener)
		{
			base.Subscribe(listener);

			// Delegates created from the same listener method compare equal, so Unsubscribe
			// removes exactly these.
			this.OnDataTrash += new Action<DataTrashEvent>(listener.OnEvent);
			this.OnRequestRepeat += new Action<RequestRepeatEvent>(listener.OnEvent);
			this.OnFragmentationTrash += new Action<FragmentationTrashEvent>(listener.OnEvent);
			this.OnAddressDiscover += new Action<AddressDiscoverEvent>(listener.OnEvent);
		}

		/// <summary>
		/// Unsubscribes the specified listener.
		/// </summary>
		/// <param name="listener">The listener.</param>
		/// <remarks>Additional subscriptions are <see cref="OnDataTrash" />, <see cref="OnRequestRepeat" />, <see cref="OnFragmentationTrash" /> and <see cref="OnAddressDiscover" />.</remarks>
		public override void Unsubscribe(IListener listener)
		{
			base.Unsubscribe(listener);

			this.OnDataTrash -= new Action<DataTrashEvent>(listener.OnEvent);
			this.OnRequestRepeat -= new Action<RequestRepeatEvent>(listener.OnEvent);
			this.OnFragmentationTrash -= new Action<FragmentationTrashEvent>(listener.OnEvent);
			this.OnAddressDiscover -= new Action<AddressDiscoverEvent>(listener.OnEvent);
		}

		/// <summary>
		/// Occurs when a <see cref="RequestMessage"/> is repeated, because no response was received for a certain time.
		/// </summary>
		public partial class RequestRepeatEvent : TimeEvent
		{
			/// <summary>
			/// Gets the request.
			/// </summary>
			/// <value>The request.</value>
			public RequestMessage Request
			{
				get
				{
					return this.request;
				}
				private set
				{
					this.request = value;
				}
			}

			/// <summary>
			/// Gets the amount of repetition.
			/// </summary>
			/// <value>The counter.</value>
			public int Counter
			{
				get
				{
					return this.counter;
				}
				private set
				{
					this.counter = value;
				}
			}

			/// <summary>
			/// Returns a <see cref="string" /> that represents this instance.
			/// </summary>
			/// <returns>A <see cref="string" /> that represents this instance.</returns>
			public override string ToString()
			{
				return Strings.WordSequence(base.ToString(), this.Request, this.Counter);
			}

			private RequestMessage request;
			private int counter;

			public RequestRepeatEvent(SingleUsbSocket sender, RequestMessage request, int counter)
				: base(sender)
			{
				this.request = request;
				this.counter = counter;
			}
		}

		/// <summary>
		/// Occurs when an address is detected.
		/// </summary>
		public partial class AddressDiscoverEvent : TimeEvent
		{
			/// <summary>
			/// Gets the address.
			/// </summary>
			/// <value>The address.</value>
			public byte Address
			{
				get
				{
					return this.address;
				}
				private set
				{
					this.address = value;
				}
			}

			/// <summary>
			/// Returns a <see cref="string" /> that represents this instance.
			/// </summary>
			/// <returns>A <see cref="string" /> that represents this instance.</returns>
			public override string ToString()
			{
				return Strings.WordSequence(base.ToString(), this.Address);
			}

			private byte address;

			public AddressDiscoverEvent(SingleUsbSocket sender, byte address)
				: base(sender)
			{
				this.address = address;
			}
		}

		/// <summary>
		/// Occurs when a packet is part of a <see cref="MultipartCommand"/>, but not according to its consecutive fragmentation ids.
		/// </summary>
		/// <remarks>DebugEvent.</remarks>
		public partial class FragmentationTrashEvent : TimeEvent
		{
			/// <summary>
			/// Gets the packet.
			/// </summary>
			/// <value>The packet.</value>
			public byte[] Packet
			{
				get
				{
					return this.packet;
				}
				private set
				{
					this.packet = value;
				}
			}

			/// <summary>
			/// Returns a <see cref="string" /> that represents this instance.
			/// </summary>
			/// <returns>A <see cref="string" /> that represents this instance.</returns>
			public override string ToString()
			{
				return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Packet));
			}

			private byte[] packet;

			public FragmentationTrashEvent(SingleUsbSocket sender, byte[] packet)
				: base(sender)
			{
				this.packet = packet;
			}
		}

		/// <summary>
		/// Occurs when <see cref="Bytes"/> of dynamic size appear.
		/// </summary>
		public partial class DataTrashEvent : TimeEvent
		{
			/// <summary>
			/// Gets the packet.
			/// </summary>
			/// <value>The packet.</value>
			public byte[] Packet
			{
				get
				{
					return this.packet;
				}
				private set
				{
					this.packet = value;
				}
			}

			/// <summary>
			/// Returns a <see cref="string" /> that represents this instance.
			/// </summary>
			/// <returns>A <see cref="string" /> that represents this instance.</returns>
			public override string ToString()
			{
				return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Packet));
			}

			private byte[] packet;

			public DataTrashEvent(SingleUsbSocket sender, byte[] packet)
				: base(sender)
			{
				this.packet = packet;
			}
		}
	}
}
