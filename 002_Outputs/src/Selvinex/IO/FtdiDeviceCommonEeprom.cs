/*
 * USB device EEPROM settings held as plain fields; a default instance has null strings, zero
 * numbers and false flags.
 */
namespace Selvinex.IO
{
    internal struct FtdiDeviceCommonEeprom
    {
        public ushort VendorIdentifier;
        public ushort ProductIdentifier;
        public string ManufacturerName;
        public string ManufacturerIdentifier;
        public string DeviceName;
        public string SerialNumber;
        public ushort MaximumPower;
        public bool PlugAndPlay;
        public bool SelfPowered;
        public bool RemoteWakeup;
    }
}
