using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows User API

	// --------------------------------------------------------------------------------

	internal static class User32
	{
		/// <summary>
		/// RegisterDeviceNotification returns zero on failure, with the reason in
		/// Marshal.GetLastWin32Error. A non-zero handle must later go to
		/// UnregisterDeviceNotification.
		/// </summary>
		public const string DLL_NAME = "user32.dll";

		// --------------------------------------------------------------------------------

		// HDEVNOTIFY RegisterDeviceNotification(HANDLE hRecipient, LPVOID NotificationFilter, DWORD Flags);
		[DllImport(DLL_NAME, EntryPoint = "RegisterDeviceNotificationW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr filter, Int32 flags);

		// BOOL UnregisterDeviceNotification(HDEVNOTIFY Handle);
		[DllImport(DLL_NAME, EntryPoint = "UnregisterDeviceNotification", SetLastError = true)]
		public static extern Boolean UnregisterDeviceNotification(IntPtr handle);
	}

	// --------------------------------------------------------------------------------

	// DEV_BROADCAST_DEVICEINTERFACE
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal class User32DeviceInterfaceBroadcast
	{
		/// <summary>
		/// Marshal.SizeOf gives 540: 28 bytes of header plus 510 for Name's 255 UTF-16 characters,
		/// padded to a multiple of 4.
		/// </summary>
		public Int32 Size;
		public Int32 DeviceType;
		public Int32 Reserved;
		public Guid ClassGuid;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
		public String Name;
	}
}
