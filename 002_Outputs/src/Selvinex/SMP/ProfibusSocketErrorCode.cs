/*
 * Profibus socket failures: no slaves, an unknown slave, or no acknowledge.
 */
namespace Selvinex.SMP
{
    internal enum ProfibusSocketErrorCode
    {
        NoSlaves,
        UnknownSlave,
        NoAcknowledge
    }
}
