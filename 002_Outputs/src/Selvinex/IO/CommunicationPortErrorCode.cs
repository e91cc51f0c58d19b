/*
 * Failure kinds for opening, closing and flushing a communication port.
 */
namespace Selvinex.IO
{
    internal enum CommunicationPortErrorCode
    {
        OpenFailed,
        CloseFailed,
        FlushFailed
    }
}
