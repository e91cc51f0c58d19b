using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Texas Instruments USB DFU API (lmdfu)
	//
	// http://www.ti.com/

	// --------------------------------------------------------------------------------

	internal static class Lmdfu
	{
		/// <summary>
		/// No CallingConvention is given, so the imports use the platform default, which on Windows
		/// is stdcall and matches the __stdcall prototypes.
		/// </summary>
		public const string DLL_NAME = "lmdfu.dll";

		// --------------------------------------------------------------------------------

		// tLMDFUErr __stdcall LMDFUInit(void);
		[DllImport(DLL_NAME, EntryPoint = "LMDFUInit")]
		public static extern LmdfuReturnCode LMDFUInit();

		// tLMDFUErr __stdcall LMDFUDeviceOpen(int iDeviceIndex, tLMDFUDeviceInfo *psDevInfo, tLMDFUHandle *phHandle);
		[DllImport(DLL_NAME, EntryPoint = "LMDFUDeviceOpen")]
		public static extern LmdfuReturnCode LMDFUDeviceOpen(Int32 index, out LmdfuDeviceInfo information, out IntPtr handle);

		// tLMDFUErr __stdcall LMDFUModeSwitch(tLMDFUHandle hHandle);
		[DllImport(DLL_NAME, EntryPoint = "LMDFUModeSwitch")]
		public static extern LmdfuReturnCode LMDFUModeSwitch(IntPtr handle);

		// tLMDFUErr __stdcall LMDFUDownload(tLMDFUHandle hHandle, unsigned char *pcDFUImage, unsigned long ulImageLen, bool bVerify, bool bIgnoreIDs, HWND hwndNotify);
		[DllImport(DLL_NAME, EntryPoint = "LMDFUDownload")]
		public static extern LmdfuReturnCode LMDFUDownload(IntPtr handle, Byte[] image, UInt32 length, [MarshalAs(UnmanagedType.U1)] Boolean verify, [MarshalAs(UnmanagedType.U1)] Boolean ignoreIds, IntPtr notify);

		// ------------------------------------------------------------

		public static void Assert(LmdfuReturnCode code)
		{
			// Every code other than LMDFU_OK throws. Only success is named, so any failure reaches
			// Localizer as a bare number.
			if (code != LmdfuReturnCode.LMDFU_OK)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// tLMDFUErr
	internal enum LmdfuReturnCode : int
	{
		LMDFU_OK = 0
	}

	// tLMDFUDeviceInfo
	[StructLayout(LayoutKind.Sequential)]
	internal struct LmdfuDeviceInfo
	{
		public UInt16 Vid;
		public UInt16 Pid;
		public UInt16 Device;
		public UInt16 DetachTimeout;
		public UInt16 TransferSize;
		public Byte Attributes;
		public Byte ManufacturerString;
		public Byte ProductString;
		public Byte SerialString;
		public Byte InterfaceString;
		/// <summary>
		/// U1 marshals the flag as one byte, like a C++ bool. The default four-byte BOOL would
		/// shift DfuMode and every later field.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public Boolean SupportsExtensions;
		[MarshalAs(UnmanagedType.U1)]
		public Boolean DfuMode;
		public UInt32 PartNumber;
		public Byte RevisionMajor;
		public Byte RevisionMinor;
	}
}
