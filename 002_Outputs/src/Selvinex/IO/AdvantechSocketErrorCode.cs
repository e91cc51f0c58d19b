/*
 * Failure kinds for this socket's setup, teardown, requests and digital or analog reads and
 * writes.
 */
namespace Selvinex.IO
{
    internal enum AdvantechSocketErrorCode
    {
        InitializeFailed,
        DeinitializeFailed,
        RequestFailed,
        SetDigitalFailed,
        GetDigitalFailed,
        SetAnalogFailed,
        GetAnalogFailed
    }
}
