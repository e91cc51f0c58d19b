/*
 * Failure kinds of a protocol pipe exchange, from no exchange to an error response.
 */
namespace Selvinex.SMP
{
    internal enum ProtocolPipeErrorCode
    {
        NoMessageExchange,
        NoResponse,
        QueryDropped,
        ErrorResponse
    }
}
