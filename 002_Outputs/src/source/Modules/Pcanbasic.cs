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
			if (code != PcanbasicReturnCode.PCAN_ERROR_OK)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}
}
