/*
 * Board type codes. Ddfi's 0x00180000 lies wholly inside Eamv's 0x001FFE00, and Unknown uses only
 * the top bit.
 */
namespace Selvinex.Flash
{
	//********************************************************************************
	// Known board type codes.
	//********************************************************************************
	public enum InfoViewBoardType: uint
	{
		Pta              = 0x07E001FF,
        Eamv             = 0x001FFE00,
		Ddfi             = 0x00180000,
		Unknown          = 0x80000000,
	}
}
