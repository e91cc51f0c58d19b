/*
 * Profibus failures where the master or a slave is not ready.
 */
namespace Selvinex.IO
{
    internal enum SiemensProfibusErrorCode
    {
        MasterNotReady,
        SlaveNotReady
    }
}
