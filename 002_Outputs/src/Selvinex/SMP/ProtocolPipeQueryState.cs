/*
 * States a protocol pipe query can be in; Ready is the default 0.
 */
namespace Selvinex.SMP
{
    internal enum ProtocolPipeQueryState
    {
        Ready,
        Pending,
        Timeout,
        Skip,
        Success
    }
}
