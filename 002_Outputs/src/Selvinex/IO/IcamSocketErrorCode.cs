/*
 * Failure kinds for this socket's setup, teardown, reset, transfer and query steps.
 */
namespace Selvinex.IO
{
    internal enum IcamSocketErrorCode
    {
        InitializeFailed,
        DeinitializeFailed,
        ResetFailed,
        SendFailed,
        ReceiveFailed,
        QueryFailed
    }
}
