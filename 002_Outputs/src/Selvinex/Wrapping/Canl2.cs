using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Softing CAN Layer 2 API
	//
	// http://www.softing.com/

	// --------------------------------------------------------------------------------

	internal static class Canl2
	{
		/// <summary>
		/// This library name is the 64-bit build, so it can only be loaded into a 64-bit process.
		/// </summary>
		public const string DLL_NAME = "canL2_64.dll";

		// --------------------------------------------------------------------------------

		// int INIL2_initialize_channel(CAN_HANDLE *pu32ChannelHandle, char *pChannelName);
		[DllImport(DLL_NAME, EntryPoint = "INIL2_initialize_channel")]
		public static extern Canl2ReturnCode INIL2_initialize_channel(out UInt32 handle, Byte[] channel);

		// int INIL2_close_channel(CAN_HANDLE can);
		[DllImport(DLL_NAME, EntryPoint = "INIL2_close_channel")]
		public static extern Canl2ReturnCode INIL2_close_channel(UInt32 handle);

		// int CANL2_initialize_fifo_mode(CAN_HANDLE can, L2CONFIG *pUserCfg);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_initialize_fifo_mode")]
		public static extern Canl2ReturnCode CANL2_initialize_fifo_mode(UInt32 handle, Canl2InitializationSettings settings);

		// int CANL2_reinitialize(CAN_HANDLE can);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_reinitialize")]
		public static extern Canl2ReturnCode CANL2_reinitialize(UInt32 handle);

		// int CANL2_reset_rcv_fifo(CAN_HANDLE can);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_reset_rcv_fifo")]
		public static extern Canl2ReturnCode CANL2_reset_rcv_fifo(UInt32 handle);

		// int CANL2_read_rcv_fifo_level(CAN_HANDLE can);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_read_rcv_fifo_level")]
		public static extern Canl2ReturnCode CANL2_read_rcv_fifo_level(UInt32 handle);

		// int CANL2_send_data(CAN_HANDLE can, unsigned long Ident, int Xtd, int DataLength, unsigned char *pData);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_send_data")]
		public static extern Canl2ReturnCode CANL2_send_data(UInt32 handle, UInt32 identifier, Int32 extended, Int32 length, Byte[] data);

		// int CANL2_send_remote(CAN_HANDLE can, unsigned long Ident, int Xtd, int DataLength);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_send_remote")]
		public static extern Canl2ReturnCode CANL2_send_remote(UInt32 handle, UInt32 identifier, Int32 extended, Int32 length);

		// int CANL2_read_ac(CAN_HANDLE can, PARAM_CLASS *param);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_read_ac")]
		public static extern Canl2ReturnCode CANL2_read_ac(UInt32 handle, [In, Out] Canl2CanMessage message);

		// int CANL2_get_all_CAN_channels_dot_net(u32 *pu32NeededBufferSize, PCHDSNAPSHOT pBuffer[]);
		[DllImport(DLL_NAME, EntryPoint = "CANL2_get_all_CAN_channels_dot_net")]
		public static extern Canl2ReturnCode CANL2_get_all_CAN_channels_dot_net(ref UInt32 count, IntPtr[] channels);

		// ------------------------------------------------------------

		public static void Assert(Canl2ReturnCode code)
		{
			// Non-negative results are successful (counters or event types)
			if (code < Canl2ReturnCode.API_OK)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// Results: errors are negative, events of CANL2_read_ac are positive
	internal enum Canl2ReturnCode : int
	{
		/// <summary>
		/// Only some values are named here. Other non-negative results, such as the level from
		/// CANL2_read_rcv_fifo_level, arrive as unnamed values of this enum and must be cast to int
		/// to be read.
		/// </summary>
		API_OK = 0,
		/// <summary>
		/// These are event types that CANL2_read_ac can return. Both are positive, so they pass
		/// Assert.
		/// </summary>
		Fifo_CAN_MESSAGE_RECEIVED = 1,
		Fifo_CAN_STATE_MESSAGE_RECEIVED = 8
	}

	// L2CONFIG
	[StructLayout(LayoutKind.Sequential)]
	internal class Canl2InitializationSettings
	{
		/// <summary>
		/// Declared as a class, so passing it by value marshals a pointer, matching L2CONFIG *.
		/// Field order and types must match the native layout.
		/// </summary>
		public Double Baudrate;
		public Int32 Prescaler;
		public Int32 Sjw;
		public Int32 Tseg1;
		public Int32 Tseg2;
		public Int32 Sam;
		public Int32 AccCodeStd;
		public Int32 AccMaskStd;
		public Int32 AccCodeExt;
		public Int32 AccMaskExt;
		public Int32 ControlRegister;
		public Int32 EnableAcknowledge;
		public Int32 EnableErrorFrame;
		public Int32 EventHandle;
	}

	// PARAM_CLASS
	[StructLayout(LayoutKind.Sequential)]
	internal class Canl2CanMessage
	{
		/// <summary>
		/// Declared as a class, so CANL2_read_ac gets a pointer. [In, Out] on that parameter copies
		/// the fields the library writes back into this object.
		/// </summary>
		public UInt32 Identifier;
		public Int32 DataLength;
		public Int32 ReceiveOverrun;
		public Int32 ReceiveLost;
		public UInt64 Frame;
		public Int32 AcknowledgeOverrun;
		public Int32 AcknowledgeLost;
		public Int32 RemoteLost;
		public Int32 BusState;
		public Int32 ErrorState;
		public UInt32 Channel;
		public UInt32 Time;
	}

	// CHDSNAPSHOT
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal class Canl2ChannelInfo
	{
		/// <summary>
		/// A fixed inline buffer of 80 ANSI chars. ByValTStr keeps one for the terminator, so at
		/// most 79 characters of the name survive.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public String Name;
		public UInt32 Serial;
		public UInt32 DeviceType;
		public UInt32 PhysicalChannel;
		public UInt32 FirmwareId;
		public Int32 IsOpen;
		public UInt32 CanType;
		public UInt32 Reserved;
	}
}
