/*
 * Target processor codes. F281X and F281x are distinct members that differ only in letter case.
 */
namespace Selvinex.Flash
{
	public enum FlashProgramTargetProcessor
	{
		Unknown = 0x0000,
		F281X = 0x0001,
		F281x = 0x0002,
		F28035 = 0x00BF
	}
}
