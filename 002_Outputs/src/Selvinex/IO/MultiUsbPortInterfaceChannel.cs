/*
 * Channels of a multi-USB port; only one, with value 0, is defined.
 */
namespace Selvinex.IO
{
    internal enum MultiUsbPortInterfaceChannel
    {
        SELVINEX = 0,
    }
}
