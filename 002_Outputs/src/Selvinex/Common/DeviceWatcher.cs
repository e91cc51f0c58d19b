using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Selvinex.Wrapping;

namespace Selvinex.Common
{
	/// <summary>
	/// This class searches for changes in the device tree and report them to the registered callers.
	/// </summary>
	internal partial class DeviceWatcher : NativeWindow
	{
		/// <summary>
		/// A change event object
		/// </summary>
		public partial class ChangeEvent : TimeEvent
		{
			public ChangeEvent(DeviceWatcher sender, DeviceWatcherEventCode code, String device) : base(sender)
			{
				Code = code;
				Device = device;
			}

			/// <summary>
			/// The type of change
			/// </summary>
			public DeviceWatcherEventCode Code
			{
				get;
				private set;
			}

			/// <summary>
			/// The device concerned
			/// </summary>
			public String Device
			{
				get;
				private set;
			}

			public override string ToString()
			{
				return Strings.WordSequence(base.ToString(), Code, Device);
			}
		}

		internal DebugLogger logger;
		/// <summary>
		/// IntPtr.Zero means not registered, and WndProc ignores device messages while it is zero.
		/// The window handle is created in the constructor because Start passes it as the
		/// notification target.
		/// </summary>
		private IntPtr registration = IntPtr.Zero;
		private IListener listener = null;

		/// <summary>
		/// Constructor for class member initialization.
		/// </summary>
		public DeviceWatcher()
		{
			this.logger = new DebugLogger(this);

			// Create the handle before registering
			this.CreateHandle(new CreateParams());
		}

		/// <summary>
		/// Registers a listener for a generic device tree.
		/// </summary>
		/// <param name="listener">Listener to be registered.</param>
		/// <param name="guid">A generic device interface GUID</param>
		public void Start(IListener listener, Guid guid)
		{
			// Save the listener for future processing
			this.listener = listener;

			// Set the event filter and get the structure size
			var broadcast = new User32DeviceInterfaceBroadcast
			{
				Size = Marshal.SizeOf(typeof(User32DeviceInterfaceBroadcast)),
				// Device interface
				DeviceType = 5,
				ClassGuid = guid
			};

			// Allocate memory for the broadcast structure
			var pointer = Marshal.AllocHGlobal(broadcast.Size);

			// Copy the device structure to an unmanaged pointer
			Marshal.StructureToPtr(broadcast, pointer, true);

			// Register to receive device change notifications for the interface
			registration = User32.RegisterDeviceNotification(Handle, pointer, 0);

			// Free the unmanaged pointer
			Marshal.FreeHGlobal(pointer);
		}

		/// <summary>
		/// Unregisters the device notification.
		/// </summary>
		public void Stop()
		{
			// After Stop the registration is zero, so WndProc no longer forwards change events,
			// even if messages still arrive.
			User32.UnregisterDeviceNotification(registration);

			// Clear the registration handle
			registration = IntPtr.Zero;
		}

		/// <summary>
		/// Sends change events for processing.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			// Device change message
			if (registration != IntPtr.Zero && message.Msg == 0x0219 && message.LParam != IntPtr.Zero && Marshal.ReadInt32(message.LParam, 4) == 5)
			{
				// 0x0219 is WM_DEVICECHANGE. The Int32 at offset 4 of the header is the device
				// type, and only type 5, a device interface, is marshalled into the interface
				// broadcast structure. registration is only non-zero after Start, which also
				// assigns listener. WParam carries the event code. The listener runs on the thread
				// that processes this window's messages.
				var broadcast = new User32DeviceInterfaceBroadcast();

				// Convert the reference pointer to a structure
				Marshal.PtrToStructure(message.LParam, broadcast);

				// Process the event
				listener.OnEvent(new DeviceWatcher.ChangeEvent(this, (DeviceWatcherEventCode) message.WParam.ToInt32(), broadcast.Name));
			}

			// Every message, including a handled device change, still goes through the default
			// processing.
			base.WndProc(ref message);
		}
	}
}
