/*
 * Failure kinds for sending and receiving on a Profibus port.
 */
namespace Selvinex.IO
{
    internal enum ProfibusPortErrorCode
    {
        SendFailed,
        ReceiveFailed
    }
}
