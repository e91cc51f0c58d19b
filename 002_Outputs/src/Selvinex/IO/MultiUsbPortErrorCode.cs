/*
 * Failure kinds for sending and receiving on a multi-USB port.
 */
namespace Selvinex.IO
{
    internal enum MultiUsbPortErrorCode
    {
        SendFailed,
        ReceiveFailed
    }
}
