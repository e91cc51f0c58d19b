using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.SMP
{
	/// <summary>
	/// Gives access to the modules of a <see cref="MultiUsbPort"/>, one <see cref="SingleUsbSocket"/> per device.
	/// </summary>
	internal class MultiUsbSocket : ProtocolSocket
	{
		/// <summary>
		/// One socket per member device, rebuilt on every initialization and emptied on
		/// deinitialization.
		/// </summary>
		private List<SingleUsbSocket> sockets;
		/// <summary>
		/// Round-robin position; it persists across calls so each receive starts at the device
		/// after the last one polled.
		/// </summary>
		private int access;

		public MultiUsbSocket(MultiUsbPort port)
			: base(port)
		{
			this.sockets = new List<SingleUsbSocket>();
		}

		protected override void InitializeSocket()
		{
			// The shared port is opened before the member sockets are initialized, and closed only
			// after they are deinitialized.
			this.Port.Open();

			this.sockets.Clear();
			foreach (SingleUsbPort member in (this.Port as MultiUsbPort).Members)
			{
				SingleUsbSocket socket = new SingleUsbSocket(member);
				socket.Initialize();
				this.sockets.Add(socket);
			}
		}

		protected override void DeinitializeSocket()
		{
			foreach (SingleUsbSocket socket in this.sockets)
				socket.Deinitialize();
			this.sockets.Clear();

			this.Port.Close();
		}

		protected override void ResetSocket()
		{
			foreach (SingleUsbSocket socket in this.sockets)
				socket.Reset();
		}

		protected override void SendRequest(RequestMessage request)
		{
			this.Member(request.Address).Send(request);
		}

		protected override void ReceiveResponse(out ResponseMessage response)
		{
			// Each device is polled at most once per call; the response stays null if none of them
			// has one.
			response = null;

			// Round robin between the devices
			for (int i = 0; i < this.sockets.Count && response == null; i++)
				this.sockets[this.access++ % this.sockets.Count].Receive(out response);
		}

		protected override void QueryCommand(RequestMessage request, out ResponseMessage response)
		{
			this.Member(request.Address).Query(request, out response);
		}

		protected override byte[] SearchMembers(SmpCmdCode command)
		{
			List<byte> result = new List<byte>();

			foreach (SingleUsbSocket socket in this.sockets)
				result.AddRange(socket.Search());

			// Addresses from all devices are merged and sorted, so the result does not follow
			// device order.
			result.Sort();
			return result.ToArray();
		}

		/// <summary>
		/// Returns the socket of the device connected to the module with the given address.
		/// </summary>
		private SingleUsbSocket Member(byte address)
		{
			// An address that no member socket has throws instead of returning null.
			SingleUsbSocket socket = this.sockets.Find(i => i.Address == address);
			if (socket == null)
				throw new ErrorInfo(Localizer.GetString(MultiUsbSocketErrorCode.UnknownMember, address));
			return socket;
		}
	}
}
