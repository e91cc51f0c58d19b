/*
 * Info view error kinds. NotSupported is zero, the default value.
 */
namespace Selvinex.Flash
{
	internal enum InfoViewErrorCode
	{
		NotSupported        = 0,
		IncompatibleSettings= 1
	}
}
