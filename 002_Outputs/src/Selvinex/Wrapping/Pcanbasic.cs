/*
 * Declares PCAN-Basic entry points and the native structures they exchange, so managed code can
 * open a USB channel with a bitrate code, write and read CAN frames, and query channel state.
 * Every call returns a PcanbasicReturnCode, which Assert turns into an ErrorInfo exception with a
 * localized message. The imports name explicit entry points and use the default platform calling
 * convention.
 */
using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping PCAN-Basic API (PEAK-System)
	//
	// http://www.peak-system.com/

	// --------------------------------------------------------------------------------

	internal static class Pcanbasic
	{
		public const string DLL_NAME = "PCANBasic.dll";

		// --------------------------------------------------------------------------------
		
		// DWORD CAN_Initialize(WORD Channel, WORD Btr0Btr1, BYTE HwType = 0x00, DWORD IOPort = 0x00, WORD Interrupt = 0x00);
		[DllImport(DLL_NAME, EntryPoint = "CAN_Initialize")]
		public static extern PcanbasicReturnCode CAN_Initialize(PcanbasicCanDevice handle, PcanbasicBitrateCode bitrate, Byte hardware, UInt32 io, UInt16 interrupt);

		// DWORD CAN_Uninitialize(WORD Channel);
		[DllImport(DLL_NAME, EntryPoint = "CAN_Uninitialize")]
		public static extern PcanbasicReturnCode CAN_Uninitialize(PcanbasicCanDevice handle);

		// DWORD CAN_Reset(WORD Channel);
		[DllImport(DLL_NAME, EntryPoint = "CAN_Reset")]
		public static extern PcanbasicReturnCode CAN_Reset(PcanbasicCanDevice handle);

		// DWORD CAN_GetValue(WORD Channel, BYTE Parameter, void *Buffer, DWORD BufferLength);
		[DllImport(DLL_NAME, EntryPoint = "CAN_GetValue")]
		public static extern PcanbasicReturnCode CAN_GetValue(PcanbasicCanDevice handle, PcanbasicParameterType parameter, out UInt32 value, UInt32 length);

		// DWORD CAN_SetValue(WORD Channel, BYTE Parameter, void *Buffer, DWORD BufferLength);
		[DllImport(DLL_NAME, EntryPoint = "CAN_SetValue")]
		public static extern PcanbasicReturnCode CAN_SetValue(PcanbasicCanDevice handle, PcanbasicParameterType parameter, ref UInt32 value, UInt32 length);

		// DWORD CAN_FilterMessages(WORD Channel, DWORD FromID, DWORD ToID, BYTE Mode);
		[DllImport(DLL_NAME, EntryPoint = "CAN_FilterMessages")]
		public static extern PcanbasicReturnCode CAN_FilterMessages(PcanbasicCanDevice handle, UInt32 first, UInt32 last, Byte mode);

		// DWORD CAN_GetStatus(WORD Channel);
		[DllImport(DLL_NAME, EntryPoint = "CAN_GetStatus")]
		public static extern PcanbasicReturnCode CAN_GetStatus(PcanbasicCanDevice handle);

		// DWORD CAN_Write(WORD Channel, TPCANMsg *MessageBuffer);
		[DllImport(DLL_NAME, EntryPoint = "CAN_Write")]
		public static extern PcanbasicReturnCode CAN_Write(PcanbasicCanDevice handle, ref PcanbasicCanMessage message);

		// DWORD CAN_Read(WORD Channel, TPCANMsg *MessageBuffer, TPCANTimestamp *TimestampBuffer);
		[DllImport(DLL_NAME, EntryPoint = "CAN_Read")]
		public static extern PcanbasicReturnCode CAN_Read(PcanbasicCanDevice handle, out PcanbasicCanMessage message, out PcanbasicCanTimestamp timestamp);

		// ------------------------------------------------------------

		public static void Assert(PcanbasicReturnCode code)
		{
			// Any code other than PCAN_ERROR_OK throws, including the bus-state values and
			// PCAN_ERROR_QRCVEMPTY, so a polling read has to test for the empty-queue code before
			// calling Assert.
			if (code != PcanbasicReturnCode.PCAN_ERROR_OK)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// TPCANStatus
	internal enum PcanbasicReturnCode : uint
	{
		/// <summary>
		/// BUSLIGHT 0x4, BUSHEAVY 0x8 and BUSOFF 0x10 occupy separate bits. Because the enum has no
		/// [Flags], a combined value has no member name and compares unequal to each of them.
		/// </summary>
		PCAN_ERROR_OK = 0x00000,
		PCAN_ERROR_BUSLIGHT = 0x00004,
		PCAN_ERROR_BUSHEAVY = 0x00008,
		PCAN_ERROR_BUSOFF = 0x00010,
		PCAN_ERROR_QRCVEMPTY = 0x00020
	}

	// TPCANHandle
	internal enum PcanbasicCanDevice : ushort
	{
		/// <summary>
		/// Channel handles run consecutively, so PCAN_USBBUSn equals 0x50 + n; bus 3, for example,
		/// is 0x53. The ushort type matches the WORD Channel parameter.
		/// </summary>
		PCAN_USBBUS1 = 0x51,
		PCAN_USBBUS2 = 0x52,
		PCAN_USBBUS3 = 0x53,
		PCAN_USBBUS4 = 0x54,
		PCAN_USBBUS5 = 0x55,
		PCAN_USBBUS6 = 0x56,
		PCAN_USBBUS7 = 0x57,
		PCAN_USBBUS8 = 0x58
	}

	// TPCANBaudrate
	internal enum PcanbasicBitrateCode : ushort
	{
		/// <summary>
		/// Each value fills the WORD Btr0Btr1 argument of CAN_Initialize. PCAN_BAUD_250K, 0x011C,
		/// gives a high byte of 0x01 and a low byte of 0x1C.
		/// </summary>
		PCAN_BAUD_1M = 0x0014,
		PCAN_BAUD_500K = 0x001C,
		PCAN_BAUD_250K = 0x011C,
		PCAN_BAUD_125K = 0x031C,
		PCAN_BAUD_100K = 0x432F,
		PCAN_BAUD_50K = 0x472F
	}

	// TPCANParameter
	internal enum PcanbasicParameterType : byte
	{
		/// <summary>
		/// This is the only parameter declared for CAN_GetValue and CAN_SetValue. Their length
		/// argument gives the byte size of the UInt32 value, which is 4.
		/// </summary>
		PCAN_CHANNEL_CONDITION = 0x0D
	}

	// TPCANMessageType
	[Flags]
	internal enum PcanbasicMessageType : byte
	{
		/// <summary>
		/// STANDARD is zero, meaning no bits are set. HasFlag(PCAN_MESSAGE_STANDARD) is therefore
		/// true for every value, and a standard frame is one with EXTENDED clear.
		/// </summary>
		PCAN_MESSAGE_STANDARD = 0x00,
		PCAN_MESSAGE_RTR = 0x01,
		PCAN_MESSAGE_EXTENDED = 0x02,
		PCAN_MESSAGE_STATUS = 0x80
	}

	// TPCANMsg
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	internal struct PcanbasicCanMessage
	{
		/// <summary>
		/// The layout is a fixed 16 bytes: Identifier at offset 0, Type at 4, Length at 5, and the
		/// eight data bytes packed into Frame at offsets 6 to 13, leaving two trailing bytes.
		/// </summary>
		[FieldOffset(0)] public UInt32 Identifier;
		[FieldOffset(4)] public PcanbasicMessageType Type;
		[FieldOffset(5)] public Byte Length;
		[FieldOffset(6)] public UInt64 Frame;
	}

	// TPCANTimestamp
	[StructLayout(LayoutKind.Sequential)]
	internal struct PcanbasicCanTimestamp
	{
		public UInt32 Milliseconds;
		public UInt16 Overflow;
		public UInt16 Microseconds;
	}
}
