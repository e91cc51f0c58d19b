/*
 * Failure kinds for sending and receiving on a single-USB port.
 */
namespace Selvinex.IO
{
    internal enum SingleUsbPortErrorCode
    {
        SendFailed,
        ReceiveFailed
    }
}
