using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping VCI API

	// --------------------------------------------------------------------------------

	using VcinplHandle = IntPtr;

	// --------------------------------------------------------------------------------

	internal static class Vcinpl
	{
		/// <summary>
		/// No CallingConvention is set, so the platform default applies. Unannotated Boolean
		/// parameters marshal as four-byte BOOL, matching the BOOL prototypes.
		/// </summary>
		public const string DLL_NAME = "vcinpl.dll";
		
		// --------------------------------------------------------------------------------

		// VCIAPI HRESULT VCIFUNC vciEnumDeviceOpen(PHANDLE phEnumHandle);
		[DllImport(DLL_NAME, EntryPoint = "vciEnumDeviceOpen")]
		public static extern VcinplReturnCode vciEnumDeviceOpen(out VcinplHandle handleEnumeration);

		// VCIAPI HRESULT VCIFUNC vciEnumDeviceClose(HANDLE hEnum);
		[DllImport(DLL_NAME, EntryPoint = "vciEnumDeviceClose")]
		public static extern VcinplReturnCode vciEnumDeviceClose(VcinplHandle handleEnumeration);

		// VCIAPI HRESULT VCIFUNC vciEnumDeviceReset(HANDLE hEnum);
		[DllImport(DLL_NAME, EntryPoint = "vciEnumDeviceReset")]
		public static extern VcinplReturnCode vciEnumDeviceReset(VcinplHandle handleEnumeration);

		// VCIAPI HRESULT VCIFUNC vciEnumDeviceNext(HANDLE hEnum, PVCIDEVICEINFO pInfo);
		[DllImport(DLL_NAME, EntryPoint = "vciEnumDeviceNext")]
		public static extern VcinplReturnCode vciEnumDeviceNext(VcinplHandle handleEnumeration, out VcinplDeviceInfo info);

		// VCIAPI HRESULT VCIFUNC vciDeviceOpen(VCIID VciObjectId, PHANDLE phDevice);
		[DllImport(DLL_NAME, EntryPoint = "vciDeviceOpen")]
		public static extern VcinplReturnCode vciDeviceOpen(ref Int64 id, out VcinplHandle handleDevice);

		// VCIAPI HRESULT VCIFUNC vciDeviceClose(HANDLE hDevice);
		[DllImport(DLL_NAME, EntryPoint = "vciDeviceClose")]
		public static extern VcinplReturnCode vciDeviceClose(VcinplHandle handleDevice);

		// VCIAPI HRESULT VCIFUNC vciDeviceGetInfo(HANDLE hDevice, PVCIDEVICEINFO pInfo);
		[DllImport(DLL_NAME, EntryPoint = "vciDeviceGetInfo")]
		public static extern VcinplReturnCode vciDeviceGetInfo(VcinplHandle handleDevice, out VcinplDeviceInfo info);

		// VCIAPI HRESULT VCIFUNC vciDeviceGetCaps(HANDLE hDevice, PVCIDEVICECAPS pCaps);
		[DllImport(DLL_NAME, EntryPoint = "vciDeviceGetCaps")]
		public static extern VcinplReturnCode vciDeviceGetCaps(VcinplHandle handleDevice, out VcinplDeviceHardware hardware);

		// VCIAPI HRESULT VCIFUNC canControlOpen(HANDLE hDevice, UINT32 Connection, PHANDLE phControl);
		[DllImport(DLL_NAME, EntryPoint = "canControlOpen")]
		public static extern VcinplReturnCode canControlOpen(VcinplHandle handleDevice, UInt32 connection, out VcinplHandle handleController);

		// VCIAPI HRESULT VCIFUNC canControlClose(HANDLE hControl);
		[DllImport(DLL_NAME, EntryPoint = "canControlClose")]
		public static extern VcinplReturnCode canControlClose(VcinplHandle handleController);

		// VCIAPI HRESULT VCIFUNC canControlGetStatus(HANDLE hControl, PCANCHANSTATUS pChannelStatus);
		[DllImport(DLL_NAME, EntryPoint = "canControlGetStatus")]
		public static extern VcinplReturnCode canControlGetStatus(VcinplHandle handleController, out VcinplControllerStatus status);

		// VCIAPI HRESULT VCIFUNC canControlInitialize(HANDLE hControl, UINT8 Mode, UINT8 Btr0, UINT8 Btr1);
		[DllImport(DLL_NAME, EntryPoint = "canControlInitialize")]
		public static extern VcinplReturnCode canControlInitialize(VcinplHandle handleController, Byte mode, Byte btr0, Byte btr1);

		// VCIAPI HRESULT VCIFUNC canControlSetAccFilter(HANDLE hControl, BOOL bExtended, UINT32 dwCode, UINT32 dwMask);
		[DllImport(DLL_NAME, EntryPoint = "canControlSetAccFilter")]
		public static extern VcinplReturnCode canControlSetAccFilter(VcinplHandle handleController, Boolean extended, UInt32 code, UInt32 mask);

		// VCIAPI HRESULT VCIFUNC canControlAddFilterIds(HANDLE hControl, BOOL bExtended, UINT32 dwCode, UINT32 dwMask);
		[DllImport(DLL_NAME, EntryPoint = "canControlAddFilterIds")]
		public static extern VcinplReturnCode canControlAddFilterIds(VcinplHandle handleController, Boolean extended, UInt32 code, UInt32 mask);

		// VCIAPI HRESULT VCIFUNC canControlRemFilterIds(HANDLE hControl, BOOL bExtended, UINT32 dwCode, UINT32 dwMask);
		[DllImport(DLL_NAME, EntryPoint = "canControlRemFilterIds")]
		public static extern VcinplReturnCode canControlRemFilterIds(VcinplHandle handleController, Boolean extended, UInt32 code, UInt32 mask);

		// VCIAPI HRESULT VCIFUNC canControlStart(HANDLE hControl, BOOL fStart);
		[DllImport(DLL_NAME, EntryPoint = "canControlStart")]
		public static extern VcinplReturnCode canControlStart(VcinplHandle handleController, Boolean start);

		// VCIAPI HRESULT VCIFUNC canChannelOpen(HANDLE hDevice, UINT32 Connection, BOOL Exclusive, PHANDLE phChannel);
		[DllImport(DLL_NAME, EntryPoint = "canChannelOpen")]
		public static extern VcinplReturnCode canChannelOpen(VcinplHandle handleDevice, UInt32 connection, Boolean exclusive, out VcinplHandle handleChannel);

		// VCIAPI HRESULT VCIFUNC canChannelClose(HANDLE hChannel);
		[DllImport(DLL_NAME, EntryPoint = "canChannelClose")]
		public static extern VcinplReturnCode canChannelClose(VcinplHandle handleChannel);

		// VCIAPI HRESULT VCIFUNC canChannelGetStatus(HANDLE hChannel, PCANCHANSTATUS pChannelStatus);
		[DllImport(DLL_NAME, EntryPoint = "canChannelGetStatus")]
		public static extern VcinplReturnCode canChannelGetStatus(VcinplHandle handleChannel, out VcinplChannelStatus status);

		// VCIAPI HRESULT VCIFUNC canChannelInitialize(HANDLE hChannel, UINT16 wRxFifoSize, UINT16 wRxThreshold, UINT16 wTxFifoSize, UINT16 wTxThreshold);
		[DllImport(DLL_NAME, EntryPoint = "canChannelInitialize")]
		public static extern VcinplReturnCode canChannelInitialize(VcinplHandle handleChannel, UInt16 readQueue, UInt16 readEvent, UInt16 writeQueue, UInt16 writeEvent);

		// VCIAPI HRESULT VCIFUNC canChannelActivate(HANDLE hChannel, BOOL fEnable);
		[DllImport(DLL_NAME, EntryPoint = "canChannelActivate")]
		public static extern VcinplReturnCode canChannelActivate(VcinplHandle handleChannel, Boolean activate);

		// VCIAPI HRESULT VCIFUNC canChannelSendMessage(HANDLE hChannel, UINT32 dwTimeOut, OUT PCANMSG pCanMessage);
		[DllImport(DLL_NAME, EntryPoint = "canChannelSendMessage")]
		public static extern VcinplReturnCode canChannelSendMessage(VcinplHandle handleChannel, UInt32 timeout, ref VcinplCanMessage message);

		// VCIAPI HRESULT VCIFUNC canChannelPeekMessage(HANDLE hChannel, OUT PCANMSG pCanMessage);
		[DllImport(DLL_NAME, EntryPoint = "canChannelPeekMessage")]
		public static extern VcinplReturnCode canChannelPeekMessage(VcinplHandle handleChannel, out VcinplCanMessage message);

		// ------------------------------------------------------------

		public static void Assert(VcinplReturnCode code)
		{
			// VCI_E_RXQUEUE_EMPTY also throws here, so a peek loop must test for it before calling
			// Assert.
			if (code != VcinplReturnCode.VCI_OK)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// HRESULT (VCI_OK, VCI_E_...)
	internal enum VcinplReturnCode : uint
	{
		/// <summary>
		/// The underlying type is uint because HRESULT failures set the top bit. 0xE0010012 is
		/// above Int32.MaxValue and would not compile in an int enum without unchecked.
		/// </summary>
		VCI_OK = 0x00000000,
		VCI_E_RXQUEUE_EMPTY = 0xE0010012
	}

	// CAN_MSGTYPE_...
	internal enum VcinplMessageType : byte
	{
		/// <summary>
		/// Only these two type codes are named. Other codes arrive as unnamed numeric values and
		/// match neither member.
		/// </summary>
		DataFrame = 0,
		StatusFrame = 3
	}

	// CAN_MSGFLAGS_...
	[Flags]
	internal enum VcinplMessageFlags : byte
	{
		/// <summary>
		/// The message struct keeps Flags as a plain Byte, so test this bit with a cast: (Flags
		/// &amp; (Byte)VcinplMessageFlags.Remote) != 0.
		/// </summary>
		Remote = 0x40
	}

	// CANMSG
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	internal struct VcinplCanMessage
	{
		/// <summary>
		/// Pack 4 puts Frame at offset 12 and makes the message 20 bytes. Default packing would
		/// align Frame to 16 and give 24.
		/// </summary>
		public UInt32 Time;
		public UInt32 Identifier;
		public VcinplMessageType Type;
		public Byte Reserved;
		public Byte Flags;
		public Byte Accept;
		public UInt64 Frame;
	}

	// VCIDEVICEINFO
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct VcinplDeviceInfo
	{
		/// <summary>
		/// Same 64-bit type as the id that vciDeviceOpen takes by reference.
		/// </summary>
		public Int64 ObjectIdentifier;
		public Guid DeviceClass;
		public Byte DriverMajorVersion;
		public Byte DriverMinorVersion;
		public UInt16 DriverBuildVersion;
		public Byte HardwareBranchVersion;
		public Byte HardwareMajorVersion;
		public Byte HardwareMinorVersion;
		public Byte HardwareBuildVersion;
		public Guid UniqueHardwareId;
		/// <summary>
		/// Both strings are ANSI and inline, and one byte goes to the terminator, so Description
		/// holds up to 127 characters and Manufacturer 125.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public String Description;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 126)]
		public String Manufacturer;
		/// <summary>
		/// 48 bytes of ids and versions and 254 of text put this field at 302. The Int64 member
		/// rounds the total to 304.
		/// </summary>
		public UInt16 DriverReleaseVersion;
	}

	// VCIDEVICECAPS
	[StructLayout(LayoutKind.Sequential)]
	internal struct VcinplDeviceHardware
	{
		public UInt16 BusControllers;
		/// <summary>
		/// The marshaller always allocates 32 entries on return, whatever BusControllers holds.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public UInt16[] BusControllerTypes;
	}

	// CANLINESTATUS
	[StructLayout(LayoutKind.Sequential)]
	internal struct VcinplControllerStatus
	{
		public Byte Mode;
		public Byte BitTiming0;
		public Byte BitTiming1;
		public Byte BusLoad;
		/// <summary>
		/// Status starts at offset 4 after the four single-byte fields, for 8 bytes in total.
		/// </summary>
		public UInt32 Status;
	}

	// CANCHANSTATUS
	[StructLayout(LayoutKind.Sequential)]
	internal struct VcinplChannelStatus
	{
		/// <summary>
		/// Line fills bytes 0 to 7, Activated 8, ReceiveOverrun 12, the two levels 16 and 17, and
		/// Reserved 18, for 20 bytes in total.
		/// </summary>
		public VcinplControllerStatus Line;
		/// <summary>
		/// Int32 rather than Boolean, so any non-zero value means true.
		/// </summary>
		public Int32 Activated;
		public Int32 ReceiveOverrun;
		public Byte ReceiveLevel;
		public Byte TransmitLevel;
		public UInt16 Reserved;
	}
}
