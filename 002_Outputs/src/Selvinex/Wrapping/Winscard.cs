using System;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.Wrapping
{
	// Wrapping Microsoft Smart Card API
	//
	// http://www.microsoft.com/
	
	// --------------------------------------------------------------------------------
	
	using WinscardHandle = IntPtr;
	using WinscardBufferSize = UInt32;
	
	// --------------------------------------------------------------------------------
	
	internal static class Winscard
	{
		/// <summary>
		/// Every import below binds by this name, so all entry points resolve from the same
		/// library, and their Win32 LONG results are read as the unsigned WinscardReturnCode.
		/// </summary>
		public const string DLL_NAME = "winscard.dll";

		// --------------------------------------------------------------------------------

		// WINSCARDAPI LONG WINAPI SCardEstablishContext(DWORD dwScope, LPCVOID pvReserved1, LPCVOID pvReserved2, LPSCARDCONTEXT phContext);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardEstablishContext(WinscardContextScope scope, IntPtr reserved1, IntPtr reserved2, out WinscardHandle context);

		// WINSCARDAPI LONG WINAPI SCardReleaseContext(SCARDCONTEXT hContext);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardReleaseContext(WinscardHandle handle);

		// WINSCARDAPI LONG WINAPI SCardListReaders(SCARDCONTEXT hContext, LPCTSTR mszGroups, LPTSTR mszReaders, LPDWORD pcchReaders);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardListReaders(WinscardHandle context, Byte[] groups, Byte[] readers, ref UInt32 length);

		// WINSCARDAPI LONG WINAPI SCardConnect(SCARDCONTEXT hContext, LPCTSTR szReader, DWORD dwShareMode, DWORD dwPreferredProtocols, LPSCARDHANDLE phCard, LPDWORD pdwActiveProtocol);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardConnect(WinscardHandle context, String reader, WinscardShareMode mode, WinscardProtocol protocols, out WinscardHandle card, out WinscardProtocol protocol);

		// WINSCARDAPI LONG WINAPI SCardDisconnect(SCARDHANDLE hCard, DWORD dwDisposition);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardDisconnect(WinscardHandle card, WinscardDispositionAction action);

		// WINSCARDAPI LONG WINAPI SCardStatus(SCARDHANDLE hCard, LPTSTR mszReaderNames, LPDWORD pcchReaderLen, LPDWORD pdwState, LPDWORD pdwProtocol, LPBYTE pbAtr, LPDWORD pcbAtrLen);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardStatus(WinscardHandle card, Byte[] readers, ref UInt32 rlength, out WinscardState state, out WinscardProtocol protocol, Byte[] attributes, ref UInt32 alength);

		// WINSCARDAPI LONG WINAPI SCardGetAttrib(SCARDHANDLE hCard, DWORD dwAttrId, LPBYTE pbAttr, LPDWORD pcbAttrLen);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardGetAttrib(WinscardHandle card, WinscardAttribute attribute, Byte[] buffer, ref UInt32 length);

		// WINSCARDAPI LONG WINAPI SCardTransmit(SCARDHANDLE hCard, LPCSCARD_IO_REQUEST pioSendPci, LPCBYTE pbSendBuffer, DWORD cbSendLength, LPSCARD_IO_REQUEST pioRecvPci, LPBYTE pbRecvBuffer, LPDWORD pcbRecvLength);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardTransmit(WinscardHandle card, ref WinscardIoRequest header, Byte[] output, WinscardBufferSize olength, IntPtr pci, Byte[] input, ref WinscardBufferSize ilength);
		
		// WINSCARDAPI LONG WINAPI SCardControl(SCARDHANDLE hCard, DWORD dwControlCode, LPCVOID pvInBuffer, DWORD cbInBufferSize, LPVOID pvOutBuffer, DWORD cbOutBufferSize, LPDWORD lpBytesReturned);
		[DllImport(DLL_NAME, SetLastError = true)]
		public static extern WinscardReturnCode SCardControl(WinscardHandle card, UInt32 code, Byte[] output, WinscardBufferSize olength, Byte[] input, WinscardBufferSize ilength, out WinscardBufferSize size);
		
		// ------------------------------------------------------------
		
		public static void Assert(WinscardReturnCode code)
		{
			// Any result other than success throws, including informational codes, so a caller
			// that treats a given code as a normal outcome must test it before calling Assert.
			if (code != WinscardReturnCode.SCARD_S_SUCCESS)
			{
				// Only the localized text reaches ErrorInfo, so each code that should give a
				// readable message needs a Localizer entry.
				throw new ErrorInfo(Localizer.GetString(code));
			}
		}
	}

	// --------------------------------------------------------------------------------

	// SCARD_S_SUCCESS
	internal enum WinscardReturnCode : uint
	{
		/// <summary>
		/// Zero is the only declared member; other codes arrive as undeclared enum values that
		/// still compare unequal to it, which is all Assert relies on.
		/// </summary>
		SCARD_S_SUCCESS = 0x00000000
	}

	// SCARD_SCOPE_...
	internal enum WinscardContextScope : uint
	{
	}

	// SCARD_SHARE_...
	internal enum WinscardShareMode : uint
	{
	}

	// SCARD_PROTOCOL_...
	[Flags]
	internal enum WinscardProtocol : uint
	{
	}

	// SCARD_LEAVE_CARD, SCARD_RESET_CARD, SCARD_UNPOWER_CARD, SCARD_EJECT_CARD
	internal enum WinscardDispositionAction : uint
	{
	}

	// SCARD_UNKNOWN ... SCARD_SPECIFIC
	internal enum WinscardState : uint
	{
	}

	// SCARD_ATTR_...
	internal enum WinscardAttribute : uint
	{
	}
}
