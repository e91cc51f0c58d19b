using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Siemens DP library (dpn_...)
	//
	// http://www.siemens.com/

	// --------------------------------------------------------------------------------

	internal static class Dplib
	{
		public const string DLL_NAME = "dp_base.dll";

		// --------------------------------------------------------------------------------

		[DllImport(DLL_NAME, EntryPoint = "dpn_init")]
		public static extern DplibReturnCode dpn_init(ref DplibExchangeBuffer buffer);

		/// <summary>
		/// Every dpn_ call takes the same exchange buffer by ref. It therefore marshals in both
		/// directions, and fields set by the library come back to the caller.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "dpn_reset")]
		public static extern DplibReturnCode dpn_reset(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_read_bus_par")]
		public static extern DplibReturnCode dpn_read_bus_par(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_read_cfg")]
		public static extern DplibReturnCode dpn_read_cfg(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_read_slv_par")]
		public static extern DplibReturnCode dpn_read_slv_par(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_read_sys_info")]
		public static extern DplibReturnCode dpn_read_sys_info(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_slv_diag")]
		public static extern DplibReturnCode dpn_slv_diag(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_in_slv")]
		public static extern DplibReturnCode dpn_in_slv(ref DplibExchangeBuffer buffer);

		[DllImport(DLL_NAME, EntryPoint = "dpn_out_slv")]
		public static extern DplibReturnCode dpn_out_slv(ref DplibExchangeBuffer buffer);

		// ------------------------------------------------------------

		public static void Assert(DplibReturnCode code)
		{
			// Only Ok (zero) passes. Any other code throws.
			if (code != DplibReturnCode.Ok)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	internal enum DplibReturnCode : short
	{
		Ok = 0
	}

	/// <summary>
	/// These are bit flags, and both rights can be set together (0x03).
	/// </summary>
	[Flags]
	internal enum DplibAccessRights : byte
	{
		SystemNotCentral = 0x01,
		RoleNotCentral = 0x02
	}

	internal enum DplibMasterState : byte
	{
		Clear = 0x80,
		Operate = 0xC0
	}

	internal enum DplibSlaveState : byte
	{
		NotActive = 0x01,
		Ready = 0x02,
		ReadyDiag = 0x03,
		NotReadyDiag = 0x04
	}

	// The exchange buffer of all dpn_ functions
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct DplibExchangeBuffer
	{
		/// <summary>
		/// Pack = 1 keeps the header at 8 bytes, so Data starts at offset 8 and the buffer is 264
		/// bytes.
		/// </summary>
		public UInt16 Reference;
		public DplibAccessRights Rights;
		public Byte Address;
		public DplibMasterState Master;
		public DplibSlaveState Slave;
		public Byte Length;
		public Byte Reserved;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public Byte[] Data;
	}
}
