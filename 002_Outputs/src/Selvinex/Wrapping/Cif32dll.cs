using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Hilscher CIF device driver API
	//
	// http://www.hilscher.com/

	// --------------------------------------------------------------------------------

	internal static class Cif32dll
	{
		public const string DLL_NAME = "cif32dll.dll";

		// --------------------------------------------------------------------------------

		// short DevOpenDriver(unsigned short usDevNumber);
		[DllImport(DLL_NAME, EntryPoint = "DevOpenDriver")]
		public static extern Cif32dllReturnCode DevOpenDriver(UInt16 device);

		// short DevCloseDriver(unsigned short usDevNumber);
		[DllImport(DLL_NAME, EntryPoint = "DevCloseDriver")]
		public static extern Cif32dllReturnCode DevCloseDriver(UInt16 device);

		// short DevGetBoardInfo(unsigned short usDevNumber, unsigned short usSize, void *pvData);
		[DllImport(DLL_NAME, EntryPoint = "DevGetBoardInfo")]
		public static extern Cif32dllReturnCode DevGetBoardInfo(UInt16 device, UInt16 size, out Cif32dllDriverInfo info);

		// short DevInitBoard(unsigned short usDevNumber, void *pDevAddress);
		[DllImport(DLL_NAME, EntryPoint = "DevInitBoard")]
		public static extern Cif32dllReturnCode DevInitBoard(UInt16 device, IntPtr address);

		// short DevExitBoard(unsigned short usDevNumber);
		[DllImport(DLL_NAME, EntryPoint = "DevExitBoard")]
		public static extern Cif32dllReturnCode DevExitBoard(UInt16 device);

		// short DevSetHostState(unsigned short usDevNumber, unsigned short usMode, unsigned long ulTimeout);
		[DllImport(DLL_NAME, EntryPoint = "DevSetHostState")]
		public static extern Cif32dllReturnCode DevSetHostState(UInt16 device, Cif32dllHostState state, UInt32 timeout);

		// short DevGetTaskState(unsigned short usDevNumber, unsigned short usNumber, unsigned short usSize, void *pvData);
		[DllImport(DLL_NAME, EntryPoint = "DevGetTaskState")]
		public static extern Cif32dllReturnCode DevGetTaskState(UInt16 device, UInt16 task, UInt16 size, out Cif32dllDpmState state);

		// short DevPutTaskParameter(unsigned short usDevNumber, unsigned short usNumber, unsigned short usSize, void *pvData);
		[DllImport(DLL_NAME, EntryPoint = "DevPutTaskParameter")]
		public static extern Cif32dllReturnCode DevPutTaskParameter(UInt16 device, UInt16 task, UInt16 size, ref Cif32dllDpmSetup setup);

		// short DevReset(unsigned short usDevNumber, unsigned short usMode, unsigned long ulTimeout);
		[DllImport(DLL_NAME, EntryPoint = "DevReset")]
		public static extern Cif32dllReturnCode DevReset(UInt16 device, Cif32dllResetMode mode, UInt32 timeout);

		// short DevExchangeIO(unsigned short usDevNumber, unsigned short usSendOffset, unsigned short usSendSize, void *pvSendData, unsigned short usReceiveOffset, unsigned short usReceiveSize, void *pvReceiveData, unsigned long ulTimeout);
		[DllImport(DLL_NAME, EntryPoint = "DevExchangeIO")]
		public static extern Cif32dllReturnCode DevExchangeIO(UInt16 device, UInt16 sendOffset, UInt16 sendSize, Byte[] send, UInt16 receiveOffset, UInt16 receiveSize, [Out] Byte[] receive, UInt32 timeout);

		// short DevGetMBXState(unsigned short usDevNumber, unsigned short *pusDevMBXState, unsigned short *pusHostMBXState);
		[DllImport(DLL_NAME, EntryPoint = "DevGetMBXState")]
		public static extern Cif32dllReturnCode DevGetMBXState(UInt16 device, out UInt16 deviceState, out UInt16 hostState);

		// short DevPutMessage(unsigned short usDevNumber, MSG_STRUC *ptMessage, unsigned long ulTimeout);
		[DllImport(DLL_NAME, EntryPoint = "DevPutMessage")]
		public static extern Cif32dllReturnCode DevPutMessage(UInt16 device, ref Cif32dllBoardMessage message, UInt32 timeout);

		// short DevGetMessage(unsigned short usDevNumber, unsigned short usSize, MSG_STRUC *ptMessage, unsigned long ulTimeout);
		[DllImport(DLL_NAME, EntryPoint = "DevGetMessage")]
		public static extern Cif32dllReturnCode DevGetMessage(UInt16 device, UInt16 size, out Cif32dllBoardMessage message, UInt32 timeout);

		// ------------------------------------------------------------

		public static void Assert(Cif32dllReturnCode code)
		{
			// Only the zero code passes. Any nonzero driver code throws.
			if (code != Cif32dllReturnCode.NotifyDeviceOk)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// DRV_NO_ERROR
	internal enum Cif32dllReturnCode : short
	{
		NotifyDeviceOk = 0
	}

	// HOST_READY
	internal enum Cif32dllHostState : ushort
	{
		Ready = 1
	}

	// WARMSTART
	internal enum Cif32dllResetMode : ushort
	{
		Warm = 3
	}

	// bDPM_state of DPM_DIAGNOSTICS
	internal enum Cif32dllOperationMode : byte
	{
		/// <summary>
		/// Only this state is named. Any other bDPM_state value compares unequal to Operate.
		/// </summary>
		Operate = 0xC0
	}

	// bMode of the DP master task parameters
	internal enum Cif32dllProcessMode : byte
	{
		BufferedTransferHostControlled = 3
	}

	// tBoard of BOARD_INFO
	[StructLayout(LayoutKind.Sequential)]
	internal struct Cif32dllBoardInfo
	{
		/// <summary>
		/// No Pack is set, so default alignment applies: PhysicalAddress sits at offset 4,
		/// Interrupt at 8, and the struct pads to 12 bytes.
		/// </summary>
		public UInt16 Index;
		public UInt16 Availability;
		public UInt32 PhysicalAddress;
		public UInt16 Interrupt;
	}

	// BOARD_INFO
	[StructLayout(LayoutKind.Sequential)]
	internal struct Cif32dllDriverInfo
	{
		/// <summary>
		/// 16 version bytes plus 4 boards of 12 bytes each give 64 bytes, which is what
		/// Marshal.SizeOf yields for the size argument.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public Byte[] Version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public Cif32dllBoardInfo[] Boards;
	}

	// DPM_DIAGNOSTICS
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct Cif32dllDpmState
	{
		/// <summary>
		/// Pack = 1 removes padding. BusErrors is at offset 4 and the whole struct is 64 bytes.
		/// </summary>
		public Byte GlobalBits;
		public Cif32dllOperationMode Mode;
		public Byte ErrorAddress;
		public Byte ErrorEvent;
		public UInt16 BusErrors;
		public UInt16 Timeouts;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public Byte[] Reserved;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public Byte[] Configurations;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public Byte[] Operations;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public Byte[] Diagnostics;
	}

	// DP master task parameters
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct Cif32dllDpmSetup
	{
		/// <summary>
		/// Pack = 1 puts Watchdog at offset 4, and the struct is 16 bytes in total.
		/// </summary>
		public Cif32dllProcessMode Mode;
		public Byte CycleTime;
		public Byte AlarmMode;
		public Byte Reserved1;
		public UInt16 Watchdog;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public Byte[] Reserved2;
	}

	// MSG_STRUC (rx, tx, ln, nr, a, f, b, e, data)
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct Cif32dllBoardMessage
	{
		/// <summary>
		/// Header and Data marshal inline as 8 plus 280 bytes, 288 bytes in all.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public Byte[] Header;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 280)]
		public Byte[] Data;

		/// <summary>
		/// Splits a flat byte message: the first 8 bytes become Header and the rest become Data.
		/// message must not be null and must be at most 288 bytes long, or the copy throws.
		/// </summary>
		public Cif32dllBoardMessage(Byte[] message)
		{
			// Both arrays are sized to their SizeConst lengths so the fixed layout is complete.
			// Bytes not copied stay zero.
			Header = new Byte[8];
			Data = new Byte[280];
			// A message shorter than 8 bytes fills only the start of Header and leaves Data all
			// zero.
			Buffer.BlockCopy(message, 0, Header, 0, Math.Min(message.Length, Header.Length));
			if (message.Length > Header.Length)
				Buffer.BlockCopy(message, Header.Length, Data, 0, message.Length - Header.Length);
		}
	}
}
