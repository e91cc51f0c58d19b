namespace Selvinex.SMP
{
    partial class ModuleInfo
    {
        /// <summary>
        /// Creates a module information from the data of a `GET_CONFIG` response.
        /// </summary>
        public ModuleInfo(byte address, SmpCmdCode command, byte[] data, int offset, int length)
            : base(address, command, data, offset, length)
        {
        }
    }
}
