/*
 * Failure kinds for protocol socket setup, teardown, reset, transfer and query steps.
 */
namespace Selvinex.SMP
{
    internal enum ProtocolSocketErrorCode
    {
        InitializeFailed,
        DeinitializeFailed,
        ResetFailed,
        SendFailed,
        ReceiveFailed,
        QueryFailed
    }
}
