/*
 * Declares XL Driver Library entry points and the native structures they fill, covering driver
 * setup, port and channel control, acceptance filtering, and event-based CAN transmit and receive.
 * xlOpenPort yields the port handle that every channel call takes, and channels are chosen through
 * 64-bit access masks. Each call returns a 16-bit VxlapiReturnCode, which Assert turns into an
 * ErrorInfo with a localized message. Frames travel as VxlapiBusMessage events whose 32-byte Data
 * union is read according to Type. xlCanTransmit and xlReceive pass count by ref, and xlReceive
 * marks its array [Out] so that events written by the driver are copied back.
 */
using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping XL Driver Library API (Vector Informatik)
	//
	// http://www.vector.com/

	// --------------------------------------------------------------------------------

	using VxlapiHandle = IntPtr;

	// --------------------------------------------------------------------------------

	internal static class Vxlapi
	{
		/// <summary>
		/// Imports omit CallingConvention, so they use the default platform convention.
		/// </summary>
		public const string DLL_NAME = "vxlapi.dll";

		// --------------------------------------------------------------------------------

		// XLstatus xlOpenDriver(void);
		[DllImport(DLL_NAME, EntryPoint = "xlOpenDriver")]
		public static extern VxlapiReturnCode xlOpenDriver();

		// XLstatus xlCloseDriver(void);
		[DllImport(DLL_NAME, EntryPoint = "xlCloseDriver")]
		public static extern VxlapiReturnCode xlCloseDriver();

		// XLstatus xlGetDriverConfig(XLdriverConfig *pDriverConfig);
		[DllImport(DLL_NAME, EntryPoint = "xlGetDriverConfig")]
		public static extern VxlapiReturnCode xlGetDriverConfig(ref VxlapiDriverConfiguration configuration);

		// XLstatus xlOpenPort(XLportHandle *xlPortHandle, char *pAppName, XLaccess accessMask, XLaccess *permissionMask, unsigned int rxQueueSize, unsigned int xlInterfaceVersion, unsigned int busType);
		[DllImport(DLL_NAME, EntryPoint = "xlOpenPort")]
		public static extern VxlapiReturnCode xlOpenPort(out VxlapiHandle handle, Byte[] application, UInt64 access, ref UInt64 permission, UInt32 queue, UInt32 api, VxlapiBusType bus);

		// XLstatus xlClosePort(XLportHandle portHandle);
		[DllImport(DLL_NAME, EntryPoint = "xlClosePort")]
		public static extern VxlapiReturnCode xlClosePort(VxlapiHandle handle);

		// XLstatus xlActivateChannel(XLportHandle portHandle, XLaccess access, unsigned int busType, unsigned int flags);
		[DllImport(DLL_NAME, EntryPoint = "xlActivateChannel")]
		public static extern VxlapiReturnCode xlActivateChannel(VxlapiHandle handle, UInt64 access, VxlapiBusType bus, UInt32 flags);

		// XLstatus xlDeactivateChannel(XLportHandle portHandle, XLaccess access);
		[DllImport(DLL_NAME, EntryPoint = "xlDeactivateChannel")]
		public static extern VxlapiReturnCode xlDeactivateChannel(VxlapiHandle handle, UInt64 access);

		// XLstatus xlCanSetChannelBitrate(XLportHandle portHandle, XLaccess accessMask, unsigned long bitrate);
		[DllImport(DLL_NAME, EntryPoint = "xlCanSetChannelBitrate")]
		public static extern VxlapiReturnCode xlCanSetChannelBitrate(VxlapiHandle handle, UInt64 access, UInt32 bitrate);

		// XLstatus xlCanSetChannelMode(XLportHandle portHandle, XLaccess accessMask, int  tx, int  txrq);
		[DllImport(DLL_NAME, EntryPoint = "xlCanSetChannelMode")]
		public static extern VxlapiReturnCode xlCanSetChannelMode(VxlapiHandle handle, UInt64 access, Int32 tx, Int32 txrq);

		// XLstatus xlCanSetReceiveMode(XLportHandle portHandle, unsigned char err, unsigned char evt);
		[DllImport(DLL_NAME, EntryPoint = "xlCanSetReceiveMode")]
		public static extern VxlapiReturnCode xlCanSetReceiveMode(VxlapiHandle handle, Byte errors, Byte events);

		// XLstatus xlCanSetChannelAcceptance(XLportHandle portHandle, XLaccess accessMask, unsigned long code, unsigned long mask, unsigned char range);
		[DllImport(DLL_NAME, EntryPoint = "xlCanSetChannelAcceptance")]
		public static extern VxlapiReturnCode xlCanSetChannelAcceptance(VxlapiHandle handle, UInt64 access, UInt32 code, UInt32 mask, UInt32 range);

		// XLstatus xlCanAddAcceptanceRange (XLportHandle portHandle, XLaccess accessMask, unsigned long dwIdRange0, unsigned long dwIdRange1);
		[DllImport(DLL_NAME, EntryPoint = "xlCanAddAcceptanceRange")]
		public static extern VxlapiReturnCode xlCanAddAcceptanceRange(VxlapiHandle handle, UInt64 access, UInt32 first, UInt32 last);

		// XLstatus xlCanRemoveAcceptanceRange (XLportHandle portHandle, XLaccess accessMask, unsigned long dwIdRange0, unsigned long dwIdRange1);
		[DllImport(DLL_NAME, EntryPoint = "xlCanRemoveAcceptanceRange")]
		public static extern VxlapiReturnCode xlCanRemoveAcceptanceRange(VxlapiHandle handle, UInt64 access, UInt32 first, UInt32 last);

		// XLstatus xlFlushReceiveQueue(XLportHandle portHandle);
		[DllImport(DLL_NAME, EntryPoint = "xlFlushReceiveQueue")]
		public static extern VxlapiReturnCode xlFlushReceiveQueue(VxlapiHandle handle);

		// XLstatus xlCanFlushTransmitQueue(XLportHandle portHandle, XLaccess accessMask);
		[DllImport(DLL_NAME, EntryPoint = "xlCanFlushTransmitQueue")]
		public static extern VxlapiReturnCode xlCanFlushTransmitQueue(VxlapiHandle handle, UInt64 access);

		// XLstatus xlCanTransmit(XLportHandle portHandle, XLaccess accessMask, unsigned int *pMessageCount, void *pMessages);
		[DllImport(DLL_NAME, EntryPoint = "xlCanTransmit")]
		public static extern VxlapiReturnCode xlCanTransmit(VxlapiHandle handle, UInt64 access, ref UInt32 count, VxlapiBusMessage[] messages);

		// XLstatus xlGetReceiveQueueLevel(XLportHandle portHandle, unsigned int *level);
		[DllImport(DLL_NAME, EntryPoint = "xlGetReceiveQueueLevel")]
		public static extern VxlapiReturnCode xlGetReceiveQueueLevel(VxlapiHandle handle, out UInt32 count);

		// XLstatus xlReceive(XLportHandle portHandle, unsigned int *pMessageCount, XLevent *pEventList);
		[DllImport(DLL_NAME, EntryPoint = "xlReceive")]
		public static extern VxlapiReturnCode xlReceive(VxlapiHandle handle, ref UInt32 count, [Out] VxlapiBusMessage[] messages);

		// ------------------------------------------------------------

		public static void Assert(VxlapiReturnCode code)
		{
			// Any status other than zero throws, so a result the caller wants to tolerate must be
			// tested before Assert is called.
			if (code != VxlapiReturnCode.XL_SUCCESS)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// XLstatus
	internal enum VxlapiReturnCode : short
	{
		/// <summary>
		/// The short underlying type gives every import's return value a 16-bit width.
		/// </summary>
		XL_SUCCESS = 0
	}

	// XL_BUS_TYPE_...
	internal enum VxlapiBusType : uint
	{
		Can = 0x00000001
	}

	// XL_HWTYPE_...
	internal enum VxlapiHardwareType : byte
	{
		Virtual = 1
	}

	// XL_RECEIVE_MSG, XL_CHIP_STATE, XL_TRANSMIT_MSG
	internal enum VxlapiMessageType : byte
	{
		/// <summary>
		/// Type selects which overlay of Data to read: Chip for ChipState, and Can for the receive
		/// and transmit message kinds.
		/// </summary>
		ReceiveMessage = 1,
		ChipState = 4,
		TransmitMessage = 10
	}

	// XL_CAN_MSG_FLAG_...
	[Flags]
	internal enum VxlapiCanFlags : ushort
	{
		/// <summary>
		/// This is a single bit in VxlapiCanMessage.Flags. Other bits may be set too, so test it
		/// with a bitwise AND rather than with equality.
		/// </summary>
		RemoteFrame = 0x10
	}

	// XL_CHIPSTAT_...
	internal enum VxlapiBusState : byte
	{
		/// <summary>
		/// The values are single bits, but the enum has no [Flags]. A state byte holding two of
		/// them, such as 0x0A, matches no named member and prints as a number.
		/// </summary>
		Off = 0x01,
		Passive = 0x02,
		Warning = 0x04,
		Active = 0x08
	}

	// XLbusParams
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct VxlapiBusOptions
	{
		/// <summary>
		/// Pack = 1 gives a fixed 32-byte block: 4 bytes for Bus, 4 for Bitrate, and a 24-byte raw
		/// array for Data.
		/// </summary>
		public VxlapiBusType Bus;
		public UInt32 Bitrate;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public Byte[] Data;
	}

	// XLchannelConfig
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct VxlapiChannelInfo
	{
		/// <summary>
		/// Pack = 1 removes all padding, so ChannelMask sits unaligned at offset 42 and the whole
		/// entry is 227 bytes. Inserting, removing or resizing any field shifts every later offset
		/// and breaks the 64-entry array in VxlapiDriverConfiguration.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Name;
		public VxlapiHardwareType ChannelType;
		public Byte HardwareIndex;
		public Byte HardwareChannel;
		public UInt16 TransceiverType;
		public UInt16 TransceiverState;
		public UInt16 ConfigurationError;
		public Byte ChannelIndex;
		/// <summary>
		/// A 64-bit channel mask, the same width as the access arguments the channel imports take.
		/// </summary>
		public UInt64 ChannelMask;
		public UInt32 ChannelCapabilities;
		public UInt32 ChannelBusCapabilities;
		public Byte IsOnBus;
		public UInt32 ConnectedBusType;
		public VxlapiBusOptions BusOptions;
		public UInt32 Reserved1;
		public UInt32 DriverVersion;
		public UInt32 InterfaceVersion;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public UInt32[] RawData;
		public UInt32 SerialNumber;
		public UInt32 ArticleNumber;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String TransceiverName;
		public UInt32 SpecialCableFlags;
		public UInt32 DominantTimeout;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public Byte[] Reserved2;
		public UInt32 MaximalBaudrate;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public Byte[] Reserved3;
	}

	// XLdriverConfig
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct VxlapiDriverConfiguration
	{
		/// <summary>
		/// Marshalled by ref into xlGetDriverConfig as one block: 48 header bytes plus 64 × 227
		/// channel bytes, 14,576 bytes in all. Channels is a fixed 64-element array.
		/// </summary>
		public UInt32 DllVersion;
		public UInt32 ChannelCount;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public UInt32[] Reserved;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public VxlapiChannelInfo[] Channels;
	}

	// s_xl_can_msg
	[StructLayout(LayoutKind.Sequential)]
	internal struct VxlapiCanMessage
	{
		/// <summary>
		/// Default sequential layout places Identifier at 0, Flags at 4, Length at 6, Reserved1 at
		/// 8, Frame at 16 and Reserved2 at 24, for 32 bytes, the full size of VxlapiMessageData.
		/// </summary>
		public UInt32 Identifier;
		public VxlapiCanFlags Flags;
		public UInt16 Length;
		public UInt64 Reserved1;
		public UInt64 Frame;
		public UInt64 Reserved2;
	}

	// s_xl_chip_state
	[StructLayout(LayoutKind.Sequential)]
	internal struct VxlapiChipState
	{
		/// <summary>
		/// Three bytes overlaid on the start of the union, read when Type is ChipState.
		/// </summary>
		public VxlapiBusState State;
		public Byte TransmitErrors;
		public Byte ReceiveErrors;
	}

	// s_xl_tag_data
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	internal struct VxlapiMessageData
	{
		/// <summary>
		/// Both views start at offset 0 of a fixed 32-byte block, so writing one overwrites the
		/// other. Size = 32 keeps the union as large as the CAN message even when only Chip is
		/// used.
		/// </summary>
		[FieldOffset(0)] public VxlapiCanMessage Can;
		[FieldOffset(0)] public VxlapiChipState Chip;
	}

	// XLevent
	[StructLayout(LayoutKind.Sequential)]
	internal struct VxlapiBusMessage
	{
		/// <summary>
		/// The header takes 16 bytes: Type at 0, ChannelIndex at 1, TransactionId at 2, PortHandle
		/// at 4, Flags at 6, Reserved at 7 and TimeStamp at 8. Data follows at 16, giving 48 bytes
		/// per event in the arrays that xlCanTransmit and xlReceive exchange.
		/// </summary>
		public VxlapiMessageType Type;
		public Byte ChannelIndex;
		public UInt16 TransactionId;
		public UInt16 PortHandle;
		public Byte Flags;
		public Byte Reserved;
		public UInt64 TimeStamp;
		public VxlapiMessageData Data;
	}
}
