/*
 * Physical interface kinds a communication port can use; Serial is the default 0.
 */
namespace Selvinex.IO
{
    internal enum CommunicationPortInterfaceType
    {
        Serial,
        CAN,
        Profibus,
        USB,
        TCP
    }
}
