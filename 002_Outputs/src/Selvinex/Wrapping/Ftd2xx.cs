using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping FTDI D2XX API
	//
	// http://www.ftdichip.com/

	// --------------------------------------------------------------------------------

	internal static class Ftd2xx
	{
		public const string DLL_NAME = "ftd2xx.dll";

		// --------------------------------------------------------------------------------

		// FT_STATUS FT_Open(int deviceNumber, FT_HANDLE *pHandle);
		[DllImport(DLL_NAME, EntryPoint = "FT_Open")]
		public static extern Ftd2xxReturnCode FT_Open(UInt32 index, out IntPtr handle);

		// FT_STATUS FT_Close(FT_HANDLE ftHandle);
		[DllImport(DLL_NAME, EntryPoint = "FT_Close")]
		public static extern Ftd2xxReturnCode FT_Close(IntPtr handle);

		// FT_STATUS FT_Purge(FT_HANDLE ftHandle, ULONG Mask);
		[DllImport(DLL_NAME, EntryPoint = "FT_Purge")]
		public static extern Ftd2xxReturnCode FT_Purge(IntPtr handle, PURGE mask);

		// FT_STATUS FT_Write(FT_HANDLE ftHandle, LPVOID lpBuffer, DWORD dwBytesToWrite, LPDWORD lpBytesWritten);
		[DllImport(DLL_NAME, EntryPoint = "FT_Write")]
		public static extern Ftd2xxReturnCode FT_Write(IntPtr handle, Byte[] data, Int32 length, out UInt32 written);

		// FT_STATUS FT_Read(FT_HANDLE ftHandle, LPVOID lpBuffer, DWORD dwBytesToRead, LPDWORD lpBytesReturned);
		[DllImport(DLL_NAME, EntryPoint = "FT_Read")]
		public static extern Ftd2xxReturnCode FT_Read(IntPtr handle, [Out] Byte[] data, UInt32 length, out UInt32 read);

		// FT_STATUS FT_GetQueueStatus(FT_HANDLE ftHandle, DWORD *dwRxBytes);
		[DllImport(DLL_NAME, EntryPoint = "FT_GetQueueStatus")]
		public static extern Ftd2xxReturnCode FT_GetQueueStatus(IntPtr handle, out UInt32 queue);

		// FT_STATUS FT_SetBaudRate(FT_HANDLE ftHandle, ULONG BaudRate);
		[DllImport(DLL_NAME, EntryPoint = "FT_SetBaudRate")]
		public static extern Ftd2xxReturnCode FT_SetBaudRate(IntPtr handle, UInt32 rate);

		// FT_STATUS FT_SetDataCharacteristics(FT_HANDLE ftHandle, UCHAR WordLength, UCHAR StopBits, UCHAR Parity);
		[DllImport(DLL_NAME, EntryPoint = "FT_SetDataCharacteristics")]
		public static extern Ftd2xxReturnCode FT_SetDataCharacteristics(IntPtr handle, Byte bits, Byte stop, Byte parity);

		// FT_STATUS FT_SetTimeouts(FT_HANDLE ftHandle, ULONG ReadTimeout, ULONG WriteTimeout);
		[DllImport(DLL_NAME, EntryPoint = "FT_SetTimeouts")]
		public static extern Ftd2xxReturnCode FT_SetTimeouts(IntPtr handle, UInt32 read, UInt32 write);

		// FT_STATUS FT_CreateDeviceInfoList(LPDWORD lpdwNumDevs);
		[DllImport(DLL_NAME, EntryPoint = "FT_CreateDeviceInfoList")]
		public static extern Ftd2xxReturnCode FT_CreateDeviceInfoList(out UInt32 count);

		// FT_STATUS FT_GetDeviceInfoList(FT_DEVICE_LIST_INFO_NODE *pDest, LPDWORD lpdwNumDevs);
		[DllImport(DLL_NAME, EntryPoint = "FT_GetDeviceInfoList")]
		public static extern Ftd2xxReturnCode FT_GetDeviceInfoList(out Ftd2xxDeviceList list, out UInt32 count);

		// FT_STATUS FT_EE_Read(FT_HANDLE ftHandle, PFT_PROGRAM_DATA pData);
		[DllImport(DLL_NAME, EntryPoint = "FT_EE_Read")]
		public static extern Ftd2xxReturnCode FT_EE_Read(IntPtr handle, ref Ftd2xxEepromData data);

		// FT_STATUS FT_EE_Program(FT_HANDLE ftHandle, PFT_PROGRAM_DATA pData);
		[DllImport(DLL_NAME, EntryPoint = "FT_EE_Program")]
		public static extern Ftd2xxReturnCode FT_EE_Program(IntPtr handle, ref Ftd2xxEepromData data);

		// ------------------------------------------------------------

		public static void Assert(Ftd2xxReturnCode code)
		{
			// Only Ok passes. DeviceNotFound also throws, so a caller that treats a missing device
			// as normal must test the code before calling this.
			if (code != Ftd2xxReturnCode.Ok)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// FT_STATUS
	internal enum Ftd2xxReturnCode : uint
	{
		Ok = 0,
		DeviceNotFound = 2
	}

	// FT_PURGE_RX, FT_PURGE_TX
	[Flags]
	internal enum PURGE : uint
	{
		/// <summary>
		/// These are bit flags. RX | TX (3) purges both directions in one call.
		/// </summary>
		RX = 1,
		TX = 2
	}

	// FT_DEVICE
	internal enum Ftd2xxDeviceType : uint
	{
		BM = 0,
		AM = 1,
		AX100 = 2,
		Unknown = 3,
		FT2232C = 4,
		FT232R = 5,
		FT2232H = 6,
		FT4232H = 7,
		FT232H = 8,
		XSeries = 9
	}

	// FT_DEVICE_LIST_INFO_NODE
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct Ftd2xxDeviceInfo
	{
		/// <summary>
		/// With default alignment the entry is 96 bytes up to Handle. Handle then makes it 100
		/// bytes in a 32-bit process and 104 in a 64-bit one.
		/// </summary>
		public UInt32 Flags;
		public Ftd2xxDeviceType Chip;
		public UInt32 Id;
		public UInt32 Location;
		/// <summary>
		/// ByValTStr keeps one char for the terminator, so Serial holds at most 15 characters and
		/// Description 63.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public String Serial;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public String Description;
		public IntPtr Handle;
	}

	// FT_DEVICE_LIST_INFO_NODE[]
	[StructLayout(LayoutKind.Sequential)]
	internal struct Ftd2xxDeviceList
	{
		/// <summary>
		/// There is room for 64 entries. The count reported by the library must not exceed 64, and
		/// only that many entries are meaningful.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public Ftd2xxDeviceInfo[] Devices;
	}

	// FT_PROGRAM_DATA (up to version 2, FT232R)
	[StructLayout(LayoutKind.Sequential)]
	internal struct Ftd2xxEepromData
	{
		/// <summary>
		/// One layout serves both FT_EE_Read and FT_EE_Program. It is passed by ref, so values the
		/// library writes come back.
		/// </summary>
		public UInt32 Signature1;
		public UInt32 Signature2;
		public UInt32 Version;
		public UInt16 VendorID;
		public UInt16 ProductID;
		/// <summary>
		/// These are raw pointers, not strings. The marshaler neither allocates nor frees them, so
		/// the caller owns the char buffers they point at and must keep them alive across the call.
		/// </summary>
		public IntPtr Manufacturer;
		public IntPtr ManufacturerID;
		public IntPtr Description;
		public IntPtr SerialNumber;
		/// <summary>
		/// Because of the four IntPtr fields above, offsets from here on differ between 32-bit and
		/// 64-bit processes.
		/// </summary>
		public UInt16 MaxPower;
		public UInt16 PnP;
		public UInt16 SelfPowered;
		public UInt16 RemoteWakeup;
		// FT232B
		public Byte Rev4;
		public Byte IsoIn;
		public Byte IsoOut;
		public Byte PullDownEnable;
		public Byte SerNumEnable;
		public Byte USBVersionEnable;
		public UInt16 USBVersion;
		// FT2232C
		public Byte Rev5;
		public Byte IsoInA;
		public Byte IsoInB;
		public Byte IsoOutA;
		public Byte IsoOutB;
		public Byte PullDownEnable5;
		public Byte SerNumEnable5;
		public Byte USBVersionEnable5;
		public UInt16 USBVersion5;
		public Byte AIsHighCurrent;
		public Byte BIsHighCurrent;
		public Byte IFAIsFifo;
		public Byte IFAIsFifoTar;
		public Byte IFAIsFastSer;
		public Byte AIsVCP;
		public Byte IFBIsFifo;
		public Byte IFBIsFifoTar;
		public Byte IFBIsFastSer;
		public Byte BIsVCP;
		// FT232R
		public Byte UseExtOsc;
		public Byte HighDriveIOs;
		public Byte EndpointSize;
		public Byte PullDownEnableR;
		public Byte SerNumEnableR;
		public Byte InvertTXD;
		public Byte InvertRXD;
		public Byte InvertRTS;
		public Byte InvertCTS;
		public Byte InvertDTR;
		public Byte InvertDSR;
		public Byte InvertDCD;
		public Byte InvertRI;
		public Byte Cbus0;
		public Byte Cbus1;
		public Byte Cbus2;
		public Byte Cbus3;
		public Byte Cbus4;
		public Byte RIsD2XX;
	}
}
