/*
 * Describes one USB device by its device descriptor plus manufacturer, product and serial number
 * strings.
 */
namespace Selvinex.IO
{
    using Wrapping;

    internal struct WinUsbPipeDeviceSummary
    {
        public WinusbDeviceDescriptor DeviceDescriptor;
        public string ManufacturerName;
        public string ProductName;
        public string SerialNumber;
    }
}
