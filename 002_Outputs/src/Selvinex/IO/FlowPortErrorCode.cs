/*
 * Failure kinds for sending and receiving on a flow port.
 */
namespace Selvinex.IO
{
    internal enum FlowPortErrorCode
    {
        SendFailed,
        ReceiveFailed
    }
}
