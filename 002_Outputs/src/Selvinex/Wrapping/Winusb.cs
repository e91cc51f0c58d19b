using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows WinUSB API

	// --------------------------------------------------------------------------------

	internal static class Winusb
	{
		public const string DLL_NAME = "winusb.dll";

		/// <summary>
		/// These mirror Kernel32 so the code opening the device handle for WinUsb_Initialize can
		/// use this class alone; the values must stay identical to Kernel32's.
		/// </summary>
		public const UInt32 GENERIC_READ = Kernel32.GENERIC_READ;
		public const UInt32 GENERIC_WRITE = Kernel32.GENERIC_WRITE;
		public const UInt32 OPEN_EXISTING = Kernel32.OPEN_EXISTING;
		/// <summary>
		/// WinUsb_Initialize expects the device handle to have been opened with this flag.
		/// </summary>
		public const UInt32 FILE_FLAG_OVERLAPPED = Kernel32.FILE_FLAG_OVERLAPPED;

		// --------------------------------------------------------------------------------

		// BOOL WinUsb_Initialize(HANDLE DeviceHandle, PWINUSB_INTERFACE_HANDLE InterfaceHandle);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_Initialize", SetLastError = true)]
		public static extern Boolean WinUsb_Initialize(IntPtr device, out IntPtr usb);

		// BOOL WinUsb_Free(WINUSB_INTERFACE_HANDLE InterfaceHandle);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_Free", SetLastError = true)]
		public static extern Boolean WinUsb_Free(IntPtr usb);

		// BOOL WinUsb_GetDescriptor(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR DescriptorType, UCHAR Index, USHORT LanguageID, PUCHAR Buffer, ULONG BufferLength, PULONG LengthTransferred);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
		public static extern Boolean WinUsb_GetDescriptor(IntPtr usb, Byte type, Byte index, UInt16 language, [Out] Byte[] buffer, Int32 length, out Int32 transferred);

		// BOOL WinUsb_QueryInterfaceSettings(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR AlternateInterfaceNumber, PUSB_INTERFACE_DESCRIPTOR UsbAltInterfaceDescriptor);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_QueryInterfaceSettings", SetLastError = true)]
		public static extern Boolean WinUsb_QueryInterfaceSettings(IntPtr usb, Byte alternate, out WinusbInterfaceDescriptor descriptor);

		// BOOL WinUsb_QueryPipe(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR AlternateInterfaceNumber, UCHAR PipeIndex, PWINUSB_PIPE_INFORMATION PipeInformation);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_QueryPipe", SetLastError = true)]
		public static extern Boolean WinUsb_QueryPipe(IntPtr usb, Byte alternate, Byte index, out WinusbPipeInformation information);

		// BOOL WinUsb_SetPipePolicy(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR PipeID, ULONG PolicyType, ULONG ValueLength, PVOID Value);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
		public static extern Boolean WinUsb_SetPipePolicy(IntPtr usb, Byte pipe, WinusbPolicyType policy, UInt32 length, Byte[] value);

		// BOOL WinUsb_ReadPipe(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR PipeID, PUCHAR Buffer, ULONG BufferLength, PULONG LengthTransferred, LPOVERLAPPED Overlapped);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
		public static extern Boolean WinUsb_ReadPipe(IntPtr usb, Byte pipe, [Out] Byte[] buffer, Int32 length, out Int32 transferred, IntPtr overlapped);

		// BOOL WinUsb_WritePipe(WINUSB_INTERFACE_HANDLE InterfaceHandle, UCHAR PipeID, PUCHAR Buffer, ULONG BufferLength, PULONG LengthTransferred, LPOVERLAPPED Overlapped);
		[DllImport(DLL_NAME, EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
		public static extern Boolean WinUsb_WritePipe(IntPtr usb, Byte pipe, Byte[] buffer, Int32 length, out Int32 transferred, IntPtr overlapped);
	}

	// --------------------------------------------------------------------------------

	internal enum WinusbDescriptorType : byte
	{
		/// <summary>
		/// Type codes for WinUsb_GetDescriptor; only String descriptors make use of the index and
		/// language arguments.
		/// </summary>
		Device = 0x01,
		String = 0x03
	}

	// USBD_PIPE_TYPE
	internal enum WinusbPipeType : int
	{
		/// <summary>
		/// Only bulk is declared; other USBD_PIPE_TYPE values still marshal in as undeclared
		/// members.
		/// </summary>
		Bulk = 2
	}

	/// <summary>
	/// The byte[] passed with each policy must have the size that policy expects: four bytes of
	/// milliseconds for PipeTransferTimeout and one byte for RawIo.
	/// </summary>
	internal enum WinusbPolicyType : uint
	{
		PipeTransferTimeout = 0x03,
		RawIo = 0x07
	}

	// USB_DEVICE_DESCRIPTOR
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct WinusbDeviceDescriptor
	{
		/// <summary>
		/// Field order and sizes give the 18-byte device descriptor, so Length as read from the
		/// device should be 18.
		/// </summary>
		public Byte Length;
		public Byte DescriptorType;
		/// <summary>
		/// Multi-byte fields arrive little-endian; a BCD version of 2.00 reads as 0x0200.
		/// </summary>
		public UInt16 UsbVersion;
		public Byte DeviceClass;
		public Byte DeviceSubClass;
		public Byte DeviceProtocol;
		public Byte MaxPacketSize;
		public UInt16 VendorId;
		public UInt16 ProductId;
		public UInt16 DeviceVersion;
		public Byte ManufacturerStringIndex;
		public Byte ProductStringIndex;
		public Byte SerialStringIndex;
		public Byte Configurations;
	}

	// USB_INTERFACE_DESCRIPTOR
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct WinusbInterfaceDescriptor
	{
		/// <summary>
		/// All nine fields are single bytes, so the marshalled size is 9 whatever the packing.
		/// </summary>
		public Byte Length;
		public Byte DescriptorType;
		public Byte InterfaceNumber;
		public Byte AlternateSetting;
		public Byte EndPoints;
		public Byte InterfaceClass;
		public Byte InterfaceSubClass;
		public Byte InterfaceProtocol;
		public Byte InterfaceStringIndex;
	}

	// WINUSB_PIPE_INFORMATION
	[StructLayout(LayoutKind.Sequential)]
	internal struct WinusbPipeInformation
	{
		/// <summary>
		/// Default packing is needed here: after the 4-byte type, Id sits at offset 4,
		/// MaxPacketSize at 6 and Interval at 8, for 12 bytes in all.
		/// </summary>
		public WinusbPipeType Type;
		public Byte Id;
		public UInt16 MaxPacketSize;
		public Byte Interval;
	}
}
