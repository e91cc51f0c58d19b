/*
 * CAN bus error states from Active through Off, with Active as the default 0.
 */
namespace Selvinex.IO
{
    internal enum CanPortBusState
    {
        Active,
        Warning,
        Passive,
        Off
    }
}
