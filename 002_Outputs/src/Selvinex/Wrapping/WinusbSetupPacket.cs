/*
 * An eight-byte USB control setup packet: two byte fields followed by three 16-bit fields, laid
 * out in sequence with no padding (1 + 1 + 2 + 2 + 2). The constructor copies each argument into
 * its field.
 */
using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// --------------------------------------------------------------------------------

	[StructLayout(LayoutKind.Sequential)]
	internal struct WinusbSetupPacket
	{
		public Byte Type;
		public Byte Request;
		public UInt16 Value;
		public UInt16 Index;
		public UInt16 Length;

		// ------------------------------------------------------------

		public WinusbSetupPacket(Byte type, Byte request, UInt16 value, UInt16 index, UInt16 length)
			: this()
		{
			Type    = type;
			Request = request;
			Value   = value;
			Index   = index;
			Length  = length;
		}
	}
}
