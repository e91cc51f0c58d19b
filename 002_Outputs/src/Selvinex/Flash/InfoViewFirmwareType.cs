/*
 * Firmware codes whose set bits never overlap: Pta 0x7 covers bits 0 to 2 and Ers 0x18 covers bits
 * 3 to 4. Unknown sets only bit 31.
 */
namespace Selvinex.Flash
{
	//********************************************************************************
	// Known firmware type codes.
	//********************************************************************************
	public enum InfoViewFirmwareType: uint
	{
		Pta				= 0x00000007,
		Ers             = 0x00000018,
		Evg             = 0x00000060,
		Rentevik   = 0x00000180,
		Eamv            = 0x0001FE00, 
		Mag             = 0x00060000,
		Ddfi            = 0x00180000,
		CanOpen         = 0x07E00000,
		Unknown         = 0x80000000,
	}
}
