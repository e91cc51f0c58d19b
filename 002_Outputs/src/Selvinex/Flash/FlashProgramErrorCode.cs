/*
 * Values are numbered from zero, so a default-initialized FlashProgramErrorCode reads as
 * WrongCoffVersion. UnknownTargetProcessor is a separate case from WrongTargetProcessor.
 */
namespace Selvinex.Flash
{
	//****************************************************************************************
	// Error code when parsing a flash program image file.
	//****************************************************************************************
	internal enum FlashProgramErrorCode
	{
		WrongCoffVersion     = 0x00,
		NoSectionHeaders     = 0x01,
		NoEntryPoint         = 0x02,
		WrongTargetProcessor = 0x03,
		NoFlashableData      = 0x04,
		UnknownTargetProcessor     = 0x05
	}
}
