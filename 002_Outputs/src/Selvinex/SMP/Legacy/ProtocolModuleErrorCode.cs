/*
 * Lists protocol module error kinds, with NoResponse at 0 and the rest counting up from 1 to
 * NoMessage at 6.
 */
namespace Selvinex.SMP.Legacy
{
    internal enum ProtocolModuleErrorCode
    {
        NoResponse = 0, ErrorResponse, NotProtocolCompliant, WrongLength, NotSupported, WrongIdentification, NoMessage
    }
}
