using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows Setup API

	// --------------------------------------------------------------------------------

	internal static class Setupapi
	{
		/// <summary>
		/// SetupDiGetClassDescription binds to the ANSI entry point, so the Byte[] buffer receives
		/// single-byte text ending in a zero byte. The other string-taking imports bind to Unicode
		/// entry points.
		/// </summary>
		public const string DLL_NAME = "setupapi.dll";

		// --------------------------------------------------------------------------------

		// BOOL SetupDiGetClassDescription(const GUID *ClassGuid, PTSTR ClassDescription, DWORD ClassDescriptionSize, PDWORD RequiredSize);
		[DllImport(DLL_NAME, EntryPoint = "SetupDiGetClassDescriptionA", SetLastError = true)]
		public static extern Boolean SetupDiGetClassDescription(ref Guid guid, Byte[] description, Int32 length, out Int32 size);

		// HDEVINFO SetupDiGetClassDevs(const GUID *ClassGuid, PCTSTR Enumerator, HWND hwndParent, DWORD Flags);
		[DllImport(DLL_NAME, EntryPoint = "SetupDiGetClassDevsW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr SetupDiGetClassDevs(ref Guid guid, IntPtr enumerator, IntPtr parent, Int32 flags);

		// BOOL SetupDiEnumDeviceInterfaces(HDEVINFO DeviceInfoSet, PSP_DEVINFO_DATA DeviceInfoData, const GUID *InterfaceClassGuid, DWORD MemberIndex, PSP_DEVICE_INTERFACE_DATA DeviceInterfaceData);
		[DllImport(DLL_NAME, EntryPoint = "SetupDiEnumDeviceInterfaces", SetLastError = true)]
		public static extern Boolean SetupDiEnumDeviceInterfaces(IntPtr set, IntPtr device, ref Guid guid, Int32 index, ref SetupapiDeviceInterfaceData data);

		// BOOL SetupDiGetDeviceInterfaceDetail(HDEVINFO DeviceInfoSet, PSP_DEVICE_INTERFACE_DATA DeviceInterfaceData, PSP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData, DWORD DeviceInterfaceDetailDataSize, PDWORD RequiredSize, PSP_DEVINFO_DATA DeviceInfoData);
		[DllImport(DLL_NAME, EntryPoint = "SetupDiGetDeviceInterfaceDetailW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern Boolean SetupDiGetDeviceInterfaceDetail(IntPtr set, ref SetupapiDeviceInterfaceData data, IntPtr detail, Int32 length, ref Int32 size, IntPtr device);

		// BOOL SetupDiDestroyDeviceInfoList(HDEVINFO DeviceInfoSet);
		[DllImport(DLL_NAME, EntryPoint = "SetupDiDestroyDeviceInfoList", SetLastError = true)]
		public static extern Boolean SetupDiDestroyDeviceInfoList(IntPtr set);
	}

	// --------------------------------------------------------------------------------

	// SP_DEVICE_INTERFACE_DATA
	[StructLayout(LayoutKind.Sequential)]
	internal struct SetupapiDeviceInterfaceData
	{
		/// <summary>
		/// Size has to hold Marshal.SizeOf of this struct before the call: 32 in a 64-bit process,
		/// 28 in a 32-bit one.
		/// </summary>
		public Int32 Size;
		public Guid InterfaceClass;
		public Int32 Flags;
		/// <summary>
		/// IntPtr keeps this field pointer-sized, which is why the total size follows the process
		/// bitness.
		/// </summary>
		public IntPtr Reserved;
	}
}
