using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Advantech DAQNavi API (biodaq)
	//
	// http://www.advantech.com/

	// --------------------------------------------------------------------------------

	internal static class Biodaq
	{
		public const string DLL_NAME = "biodaq.dll";

		// --------------------------------------------------------------------------------

		// ErrorCode AdxDeviceOpen(int32 deviceNumber, AccessMode accessMode, HANDLE *deviceHandle);
		[DllImport(DLL_NAME, EntryPoint = "AdxDeviceOpen")]
		public static extern BiodaqReturnCode AdxDeviceOpen(UInt32 number, BiodaqAccessMode mode, out IntPtr device);

		// ErrorCode AdxDeviceClose(HANDLE deviceHandle);
		[DllImport(DLL_NAME, EntryPoint = "AdxDeviceClose")]
		public static extern BiodaqReturnCode AdxDeviceClose(IntPtr device);

		// ErrorCode AdxDeviceReset(HANDLE deviceHandle, int32 state);
		[DllImport(DLL_NAME, EntryPoint = "AdxDeviceReset")]
		public static extern BiodaqReturnCode AdxDeviceReset(IntPtr device, Int32 state);

		// ErrorCode AdxDeviceGetModuleHandle(HANDLE deviceHandle, ModuleType type, int32 index, HANDLE *moduleHandle);
		[DllImport(DLL_NAME, EntryPoint = "AdxDeviceGetModuleHandle")]
		public static extern BiodaqReturnCode AdxDeviceGetModuleHandle(IntPtr device, BiodaqModuleType type, Int32 index, out IntPtr module);

		// ErrorCode AdxPropertyRead(HANDLE objHandle, PropertyId id, int32 bufferSize, void *buffer, int32 *dataLength, int32 *attribute);
		[DllImport(DLL_NAME, EntryPoint = "AdxPropertyRead")]
		private static extern BiodaqReturnCode AdxPropertyRead(IntPtr handle, BiodaqDeviceProperty id, Int32 size, out Int32 value, IntPtr length, IntPtr attribute);

		// ErrorCode AdxPropertyWrite(HANDLE objHandle, PropertyId id, int32 dataLength, void *buffer, int32 notifyNow);
		[DllImport(DLL_NAME, EntryPoint = "AdxPropertyWrite")]
		private static extern BiodaqReturnCode AdxPropertyWrite(IntPtr handle, BiodaqDeviceProperty id, Int32 length, Int32[] values, Int32 notify);

		// ErrorCode AdxDiReadPorts(HANDLE dioHandle, int32 portStart, int32 portCount, uint8 *dataBuffer);
		[DllImport(DLL_NAME, EntryPoint = "AdxDiReadPorts")]
		public static extern BiodaqReturnCode AdxDiReadPorts(IntPtr dio, Int32 start, Int32 count, [Out] Byte[] data);

		// ErrorCode AdxDoWritePorts(HANDLE dioHandle, int32 portStart, int32 portCount, uint8 *dataBuffer);
		[DllImport(DLL_NAME, EntryPoint = "AdxDoWritePorts")]
		public static extern BiodaqReturnCode AdxDoWritePorts(IntPtr dio, Int32 start, UInt32 count, Byte[] data);

		// ErrorCode AdxAiReadSamples(HANDLE aiHandle, int32 channelStart, int32 channelCount, void *rawData, double *scaledData);
		[DllImport(DLL_NAME, EntryPoint = "AdxAiReadSamples")]
		private static extern BiodaqReturnCode AdxAiReadSamples(IntPtr ai, Int32 start, Int32 count, IntPtr raw, [Out] Double[] scaled);

		// ErrorCode AdxAoWriteSamples(HANDLE aoHandle, int32 channelStart, int32 channelCount, void *rawData, double *scaledData);
		[DllImport(DLL_NAME, EntryPoint = "AdxAoWriteSamples")]
		private static extern BiodaqReturnCode AdxAoWriteSamples(IntPtr ao, Int32 start, Int32 count, IntPtr raw, Double[] scaled);

		// ------------------------------------------------------------

		public static BiodaqReturnCode GetProperty(IntPtr handle, BiodaqDeviceProperty id, out Int32 value)
		{
			// Reads exactly one Int32, since the buffer size is fixed at 4 bytes. The length and
			// attribute outputs are passed as null pointers.
			return AdxPropertyRead(handle, id, sizeof(Int32), out value, IntPtr.Zero, IntPtr.Zero);
		}

		public static BiodaqReturnCode SetProperty(IntPtr handle, BiodaqDeviceProperty id, Int32 count, Int32[] values)
		{
			// count is the number of Int32 elements and becomes a byte length, e.g. count 3 gives
			// 12 bytes. values must hold at least count items. The final 1 is notifyNow.
			return AdxPropertyWrite(handle, id, count * sizeof(Int32), values, 1);
		}

		public static BiodaqReturnCode ReadAnalogPort(IntPtr ai, UInt32 channel, out Double value)
		{
			var scaled = new Double[1];
			// Reads a single channel. The raw pointer is null, so only the scaled value is
			// requested.
			var result = AdxAiReadSamples(ai, (Int32)channel, 1, IntPtr.Zero, scaled);
			// value is copied out whatever the result, so check the returned code before using it.
			value = scaled[0];
			return result;
		}

		public static BiodaqReturnCode WriteAnalogPort(IntPtr ao, UInt32 channel, Double value)
		{
			// The single value is wrapped in a one-element array because the native call takes a
			// buffer of channelCount samples.
			return AdxAoWriteSamples(ao, (Int32)channel, 1, IntPtr.Zero, new Double[] { value });
		}

		public static void Assert(BiodaqReturnCode code)
		{
			// Only Success passes. Every other code, ErrorFunctionNotSupported included, throws.
			if (code != BiodaqReturnCode.Success)
			{
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// ErrorCode
	internal enum BiodaqReturnCode : uint
	{
		Success = 0x00000000,
		/// <summary>
		/// The underlying type is uint because error codes use the high bit, e.g. 0xE0000008 is
		/// above Int32.MaxValue.
		/// </summary>
		ErrorFunctionNotSupported = 0xE0000008
	}
}
