/*
 * Request header for SCardTransmit. The constructor sets PciLength to 8, the byte size of the
 * struct's two 32-bit fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// --------------------------------------------------------------------------------

	[StructLayout(LayoutKind.Sequential)]
	internal struct WinscardIoRequest
	{
		public WinscardProtocol Protocol;
		public UInt32    PciLength;

		// ------------------------------------------------------------

		public WinscardIoRequest(WinscardProtocol protocol)
		{
			Protocol  = protocol;
			PciLength = 8U;
		}
	}
}
