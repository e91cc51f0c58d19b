/*
 * Interface vendors a port can target, with Generic as the default value 0.
 */
namespace Selvinex.IO
{
    internal enum CommunicationPortInterfaceVendor
    {
        Generic,
        SELVINEX,
        ESD,
        Vector,
        PEAK,
        IXXAT,
        Softing,
        Hilscher,
        Siemens,
    }
}
