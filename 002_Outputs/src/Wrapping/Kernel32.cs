using System;
using System.Runtime.InteropServices;

namespace Selvinex.Wrapping
{
	// Wrapping Windows Kernel API

	// --------------------------------------------------------------------------------

	internal static class Kernel32
	{
		public const string DLL_NAME = "kernel32.dll";

		// --------------------------------------------------------------------------------

		// HMODULE LoadLibrary(LPCTSTR lpFileName);
		[DllImport(DLL_NAME, EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibrary(String file);

		// BOOL FreeLibrary(HMODULE hModule);
		[DllImport(DLL_NAME, EntryPoint = "FreeLibrary", SetLastError = true)]
		public static extern Boolean FreeLibrary(IntPtr module);
	}
}
