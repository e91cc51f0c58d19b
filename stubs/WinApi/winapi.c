/*
 * Stand-in for the Windows API functions that SolvoBex calls while it starts
 * (shell32 ExtractIconExW, gdi32 AddFontMemResourceEx). Mono on Linux has no
 * shell32.dll and maps gdi32.dll to libgdiplus, which lacks these functions.
 * Selvinex.dll.config maps both DLLs to this library when not on Windows.
 * The application icon is not available here (no icon is extracted); the font
 * is registered by PrivateFontCollection.AddMemoryFont, which works on Mono.
 */
#include <stddef.h>
#include <stdint.h>

/* UINT ExtractIconExW(LPCWSTR, int, HICON*, HICON*, UINT): no icons found. */
uint32_t ExtractIconExW(const void *file, int32_t index, void **large, void **small, uint32_t count)
{
    if (large != NULL) *large = NULL;
    if (small != NULL) *small = NULL;
    return 0;
}

/* HANDLE AddFontMemResourceEx(PVOID, DWORD, PVOID, DWORD*): one font, a handle that is not null. */
void *AddFontMemResourceEx(void *font, uint32_t length, void *reserved, uint32_t *count)
{
    if (count != NULL) *count = 1;
    return font;
}
