using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows Shell API

	// --------------------------------------------------------------------------------

	internal static class Shell32
	{
		/// <summary>
		/// Icons returned through large and small belong to the caller and stay allocated until
		/// passed to DestroyIcon.
		/// </summary>
		public const string DLL_NAME = "shell32.dll";

		// --------------------------------------------------------------------------------

		// UINT ExtractIconEx(LPCTSTR lpszFile, int nIconIndex, HICON *phiconLarge, HICON *phiconSmall, UINT nIcons);
		[DllImport(DLL_NAME, EntryPoint = "ExtractIconExW", CharSet = CharSet.Unicode)]
		public static extern UInt32 ExtractIconEx(String file, Int32 index, out IntPtr large, out IntPtr small, UInt32 count);
	}
}
