/*
 * Device-change event codes: configuration notices lie below 0x0020, device notices run from
 * 0x8000 to 0x8006, and UserDefined is 0xFFFF. Members are listed out of numeric order.
 */
namespace Selvinex.Common
{
	internal enum DeviceWatcherEventCode
	{
		ConfigurationChangeCanceled  = 0x0019,
		ConfigurationChanged         = 0x0018,
		CustomEvent                  = 0x8006,
		DeviceArrival                = 0x8000,
		DeviceQueryRemove            = 0x8001,
		DeviceQueryRemoveFailed      = 0x8002,
		DeviceRemoveComplete         = 0x8004,
		DeviceRemovePending          = 0x8003,
		DeviceTypeSpecific           = 0x8005,
		DeviceNodesChanged           = 0x0007,
		QueryChangeConfiguration     = 0x0017,
		UserDefined                  = 0xFFFF
	}
}
