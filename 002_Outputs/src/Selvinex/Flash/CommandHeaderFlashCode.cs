/*
 * Flash protocol command codes. None is zero, and the commands run consecutively from 1 to 10.
 */
namespace Selvinex.Flash
{
	internal enum CommandHeaderFlashCode
	{
		None            = 0,
		Erase           = 1,
		Program         = 2,
		Abort           = 3,
		GetMemory       = 4,
		GetCpuType      = 5,
		GetVersionSelvinex= 6,
		GetVersionTi    = 7,
		GetErrorInfo    = 8,
		GetHardwareId   = 9,
		GetCpuCount     = 10
	}
}
