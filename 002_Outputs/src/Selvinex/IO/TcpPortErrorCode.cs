/*
 * Failure kinds for a TCP port; the only one is a failed check.
 */
namespace Selvinex.IO
{
    internal enum TcpPortErrorCode
    {
        CheckFailed
    }
}
