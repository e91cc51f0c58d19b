using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Selvinex.Wrapping
{
	// Wrapping Windows Kernel API

	// --------------------------------------------------------------------------------

	internal static class Kernel32
	{
		public const string DLL_NAME = "kernel32.dll";

		public const UInt32 GENERIC_READ = 0x80000000;
		public const UInt32 GENERIC_WRITE = 0x40000000;
		public const UInt32 OPEN_EXISTING = 3;
		/// <summary>
		/// This has the same value as GENERIC_WRITE, but it belongs in the flags argument of
		/// CreateFile, not the access one.
		/// </summary>
		public const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
		/// <summary>
		/// Read it with Marshal.GetLastWin32Error after ReadFile or WriteFile returns false on an
		/// overlapped handle. It means the I/O is still running, and GetOverlappedResult finishes
		/// it. SetLastError = true on the imports is what makes the value available.
		/// </summary>
		public const Int32 ERROR_IO_PENDING = 997;

		public const Byte NOPARITY = 0;
		/// <summary>
		/// Zero here means one stop bit, not none.
		/// </summary>
		public const Byte ONESTOPBIT = 0;
		/// <summary>
		/// This is bit 0 of Kernel32Dcb.Flags, the binary-mode bit.
		/// </summary>
		public const UInt32 DCB_BINARY = 0x00000001;
		public const UInt32 EV_RXCHAR = 0x0001;

		/// <summary>
		/// ABORT flags cancel pending overlapped operations and CLEAR flags empty the buffers. They
		/// combine, e.g. all four give 0x0F.
		/// </summary>
		public const UInt32 PURGE_TXABORT = 0x0001;
		public const UInt32 PURGE_RXABORT = 0x0002;
		public const UInt32 PURGE_TXCLEAR = 0x0004;
		public const UInt32 PURGE_RXCLEAR = 0x0008;

		// --------------------------------------------------------------------------------

		// HMODULE LoadLibrary(LPCTSTR lpFileName);
		[DllImport(DLL_NAME, EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibrary(String file);

		// BOOL FreeLibrary(HMODULE hModule);
		[DllImport(DLL_NAME, EntryPoint = "FreeLibrary", SetLastError = true)]
		public static extern Boolean FreeLibrary(IntPtr module);

		// HANDLE CreateFile(LPCTSTR lpFileName, DWORD dwDesiredAccess, DWORD dwShareMode, LPSECURITY_ATTRIBUTES lpSecurityAttributes, DWORD dwCreationDisposition, DWORD dwFlagsAndAttributes, HANDLE hTemplateFile);
		[DllImport(DLL_NAME, EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr CreateFile(String file, UInt32 access, UInt32 share, IntPtr security, UInt32 creation, UInt32 flags, IntPtr template);

		// BOOL CloseHandle(HANDLE hObject);
		[DllImport(DLL_NAME, EntryPoint = "CloseHandle", SetLastError = true)]
		public static extern Boolean CloseHandle(IntPtr handle);

		// BOOL GetCommState(HANDLE hFile, LPDCB lpDCB);
		[DllImport(DLL_NAME, EntryPoint = "GetCommState", SetLastError = true)]
		public static extern Boolean GetCommState(IntPtr handle, ref Kernel32Dcb dcb);

		// BOOL SetCommState(HANDLE hFile, LPDCB lpDCB);
		[DllImport(DLL_NAME, EntryPoint = "SetCommState", SetLastError = true)]
		public static extern Boolean SetCommState(IntPtr handle, ref Kernel32Dcb dcb);

		// BOOL SetCommTimeouts(HANDLE hFile, LPCOMMTIMEOUTS lpCommTimeouts);
		[DllImport(DLL_NAME, EntryPoint = "SetCommTimeouts", SetLastError = true)]
		public static extern Boolean SetCommTimeouts(IntPtr handle, ref Kernel32CommTimeouts timeouts);

		// BOOL SetCommMask(HANDLE hFile, DWORD dwEvtMask);
		[DllImport(DLL_NAME, EntryPoint = "SetCommMask", SetLastError = true)]
		public static extern Boolean SetCommMask(IntPtr handle, UInt32 mask);

		// BOOL ClearCommError(HANDLE hFile, LPDWORD lpErrors, LPCOMSTAT lpStat);
		[DllImport(DLL_NAME, EntryPoint = "ClearCommError", SetLastError = true)]
		public static extern Boolean ClearCommError(IntPtr handle, out UInt32 errors, out Kernel32CommStat status);

		// BOOL PurgeComm(HANDLE hFile, DWORD dwFlags);
		[DllImport(DLL_NAME, EntryPoint = "PurgeComm", SetLastError = true)]
		public static extern Boolean PurgeComm(IntPtr handle, UInt32 flags);

		// BOOL FlushFileBuffers(HANDLE hFile);
		[DllImport(DLL_NAME, EntryPoint = "FlushFileBuffers", SetLastError = true)]
		public static extern Boolean FlushFileBuffers(IntPtr handle);

		// BOOL WriteFile(HANDLE hFile, LPCVOID lpBuffer, DWORD nNumberOfBytesToWrite, LPDWORD lpNumberOfBytesWritten, LPOVERLAPPED lpOverlapped);
		[DllImport(DLL_NAME, EntryPoint = "WriteFile", SetLastError = true)]
		public static extern Boolean WriteFile(IntPtr handle, Byte[] data, UInt32 length, out UInt32 written, ref NativeOverlapped overlapped);

		// BOOL ReadFile(HANDLE hFile, LPVOID lpBuffer, DWORD nNumberOfBytesToRead, LPDWORD lpNumberOfBytesRead, LPOVERLAPPED lpOverlapped);
		[DllImport(DLL_NAME, EntryPoint = "ReadFile", SetLastError = true)]
		public static extern Boolean ReadFile(IntPtr handle, [Out] Byte[] data, UInt32 length, out UInt32 read, ref NativeOverlapped overlapped);

		// BOOL GetOverlappedResult(HANDLE hFile, LPOVERLAPPED lpOverlapped, LPDWORD lpNumberOfBytesTransferred, BOOL bWait);
		[DllImport(DLL_NAME, EntryPoint = "GetOverlappedResult", SetLastError = true)]
		public static extern Boolean GetOverlappedResult(IntPtr handle, ref NativeOverlapped overlapped, out UInt32 transferred, Boolean wait);
	}

	// --------------------------------------------------------------------------------

	// DCB
	[StructLayout(LayoutKind.Sequential)]
	internal struct Kernel32Dcb
	{
		/// <summary>
		/// Length must be set to Marshal.SizeOf of this struct, 28 bytes, before GetCommState or
		/// SetCommState. Flags packs the DCB bit fields into one UInt32.
		/// </summary>
		public UInt32 Length;
		public UInt32 BaudRate;
		public UInt32 Flags;
		public UInt16 Reserved;
		public UInt16 XonLimit;
		public UInt16 XoffLimit;
		public Byte ByteSize;
		public Byte Parity;
		public Byte StopBits;
		public Byte XonChar;
		public Byte XoffChar;
		public Byte ErrorChar;
		public Byte EofChar;
		public Byte EvtChar;
		public UInt16 Reserved1;
	}

	// COMMTIMEOUTS
	[StructLayout(LayoutKind.Sequential)]
	internal struct Kernel32CommTimeouts
	{
		/// <summary>
		/// Values are in milliseconds. A read's total timeout is ReadTotalMultiplier times the
		/// bytes requested plus ReadTotalConstant, e.g. 10 × 100 + 50 = 1050 ms.
		/// </summary>
		public UInt32 ReadInterval;
		public UInt32 ReadTotalMultiplier;
		public UInt32 ReadTotalConstant;
		public UInt32 WriteTotalMultiplier;
		public UInt32 WriteTotalConstant;
	}

	// COMSTAT
	[StructLayout(LayoutKind.Sequential)]
	internal struct Kernel32CommStat
	{
		public UInt32 Flags;
		/// <summary>
		/// Bytes received but not yet read, as filled in by ClearCommError.
		/// </summary>
		public UInt32 InQueue;
		public UInt32 OutQueue;
	}
}
