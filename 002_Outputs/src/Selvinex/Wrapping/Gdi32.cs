using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows GDI API

	// --------------------------------------------------------------------------------

	internal static class Gdi32
	{
		/// <summary>
		/// AddFontMemResourceEx returns a zero handle on failure. Fonts it adds are private to this
		/// process.
		/// </summary>
		public const string DLL_NAME = "gdi32.dll";

		// --------------------------------------------------------------------------------

		// HANDLE AddFontMemResourceEx(PVOID pbFont, DWORD cbFont, PVOID pdv, DWORD *pcFonts);
		[DllImport(DLL_NAME, EntryPoint = "AddFontMemResourceEx")]
		public static extern IntPtr AddFontMemResourceEx(IntPtr font, UInt32 length, IntPtr reserved, ref UInt32 count);
	}
}
