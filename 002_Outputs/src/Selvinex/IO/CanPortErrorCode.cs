/*
 * Failure kinds for CAN port send, receive and accept operations.
 */
namespace Selvinex.IO
{
    internal enum CanPortErrorCode
    {
        SendFailed,
        ReceiveFailed,
        AcceptFailed
    }
}
