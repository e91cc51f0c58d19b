/*
 * Failure kinds for the multi-USB socket; the only one is an unknown member.
 */
namespace Selvinex.SMP
{
    internal enum MultiUsbSocketErrorCode
    {
        UnknownMember
    }
}
