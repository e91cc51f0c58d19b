/*
 * Single-USB socket failures caused by a wrong or unknown identifier.
 */
namespace Selvinex.SMP
{
    internal enum SingleUsbSocketErrorCode
    {
        WrongIdentifier,
        UnknownIdentifier
    }
}
