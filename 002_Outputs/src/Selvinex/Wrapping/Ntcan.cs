using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping NTCAN API

	// --------------------------------------------------------------------------------

	using NtcanHandle = IntPtr;

	// --------------------------------------------------------------------------------

	internal static class Ntcan
	{
		/// <summary>
		/// Every import here states Cdecl explicitly. On 32-bit, a convention that differs from the
		/// library's unbalances the stack on each call.
		/// </summary>
		public const string DLL_NAME = "ntcan.dll";

		// --------------------------------------------------------------------------------

		// NICAPI NTSTATUS NTCAN_API canOpen(int32_t net, uint32_t flags, int32_t txqueue, int32_t rxqueue, int32_t txtimeout, int32_t rxtimeout, NTCAN_HANDLE *handle);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canOpen(Int32 net, UInt32 flags, Int32 writeQueue, Int32 readQueue, Int32 writeTimeout, Int32 readTimeout, out NtcanHandle handle);

		// NICAPI NTSTATUS NTCAN_API canClose(NTCAN_HANDLE handle);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canClose(NtcanHandle handle);

		// NICAPI NTSTATUS NTCAN_API canSetBaudrate(NTCAN_HANDLE handle, CAN_BAUDRATE baudrate);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canSetBaudrate(NtcanHandle handle, NtcanBaudrateCode baudrate);

		// NICAPI NTSTATUS NTCAN_API canGetBaudrate(NTCAN_HANDLE handle, CAN_BAUDRATE *status);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canGetBaudrate(NtcanHandle handle, out NtcanBaudrateCode baudrate);

		// NICAPI NTSTATUS NTCAN_API canIdAdd(NTCAN_HANDLE handle, uint32_t identifier);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canIdAdd(NtcanHandle handle, UInt32 identifier);

		// NICAPI NTSTATUS NTCAN_API canIdDelete(NTCAN_HANDLE handle, uint32_t identifier);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canIdDelete(NtcanHandle handle, UInt32 identifier);

		// NICAPI NTSTATUS NTCAN_API canStatus(NTCAN_HANDLE handle, CAN_BOARD_STATUS *status);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canStatus(NtcanHandle handle, out NtcanBoardStatus status);

		// NICAPI NTSTATUS NTCAN_API canWrite(NTCAN_HANDLE handle, CMSG *messages, int32_t *count, void *overlapped);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canWrite(NtcanHandle handle, NtcanCanMessage[] messages, ref Int32 count, IntPtr overlapped);

		// NICAPI NTSTATUS NTCAN_API canTake(NTCAN_HANDLE handle, CMSG *messages, int32_t *count);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canTake(NtcanHandle handle, [Out] NtcanCanMessage[] messages, ref Int32 count);

		// NICAPI NTSTATUS NTCAN_API canIoctl(NTCAN_HANDLE handle, unsigned long code, std::vector<unsigned char> &buffer);
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canIoctl(NtcanHandle handle, NtcanIoctlCode code, Byte[] buffer);

		/// <summary>
		/// Overload of the same entry point for codes whose result is one 32-bit integer. The
		/// native side receives a pointer to a four-byte slot.
		/// </summary>
		[DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern NtcanReturnCode canIoctl(NtcanHandle handle, NtcanIoctlCode code, out Int32 value);
		
		// ------------------------------------------------------------

		public static void Assert(NtcanReturnCode code)
		{
			// Any status but NTCAN_SUCCESS throws, so callers that treat some non-zero status as
			// normal must check before calling Assert.
			if (code != NtcanReturnCode.NTCAN_SUCCESS)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// NTSTATUS
	internal enum NtcanReturnCode : uint
	{
		NTCAN_SUCCESS = 0x00000000
	}

	// CAN_BAUDRATE (index of the baud rate table)
	internal enum NtcanBaudrateCode : uint
	{
		/// <summary>
		/// Values are positions in the driver's baud rate table, not rates. Casting Bit125000 gives
		/// 6, and the skipped indices are not offered here.
		/// </summary>
		Bit1000000 = 0,
		Bit500000 = 2,
		Bit250000 = 4,
		Bit125000 = 6,
		Bit100000 = 7,
		Bit50000 = 9
	}

	// NTCAN_IOCTL_...
	internal enum NtcanIoctlCode : uint
	{
		FlushRxFifo = 0x0001,
		GetRxMsgCount = 0x0002
	}

	// CMSG
	[StructLayout(LayoutKind.Sequential)]
	internal struct NtcanCanMessage
	{
		/// <summary>
		/// Sequential layout puts Identifier at 0, Flags at 4, Lost at 5, Reserved at 6 and Frame
		/// at 8, for 16 bytes per message. The count passed to canWrite and canTake must not exceed
		/// the array length.
		/// </summary>
		public UInt32 Identifier;
		public Byte Flags;
		public Byte Lost;
		public UInt16 Reserved;
		/// <summary>
		/// Frame carries the eight data bytes as one little-endian value, so data byte 0 is the
		/// lowest byte.
		/// </summary>
		public UInt64 Frame;
	}

	// CAN_IF_STATUS
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct NtcanBoardStatus
	{
		public UInt16 Hardware;
		public UInt16 Firmware;
		public UInt16 Driver;
		public UInt16 Library;
		public UInt32 Status;
		/// <summary>
		/// 14 ANSI bytes are inline and one is kept for the terminator, so Board shows at most 13
		/// characters. Features then lands at offset 26.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
		public String Board;
		public UInt16 Features;
	}
}
