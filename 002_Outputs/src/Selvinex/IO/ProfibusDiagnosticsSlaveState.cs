/*
 * Profibus slave diagnostic bits packed in a ushort, one member per bit from 0 through 15,
 * combined with |.
 */
namespace Selvinex.IO
{
    using System;
    
    [Flags]
    internal enum ProfibusDiagnosticsSlaveState : ushort
    {
        /// <summary>
        /// None is 0, so HasFlag(None) is true for every value; compare with None to test for no
        /// bits set.
        /// </summary>
        None = 0,
        NonExistent = 1 << 0,
        NotReady = 1 << 1,
        ConfigFault = 1 << 2,
        ExtDiag = 1 << 3,
        NotSupported = 1 << 4,
        WrongResponse = 1 << 5,
        ParamFault = 1 << 6,
        MasterLock = 1 << 7,
        ParamRequired = 1 << 8,
        StatisticDiag = 1 << 9,
        Reserved1 = 1 << 10,
        Watchdog = 1 << 11,
        FreezeMode = 1 << 12,
        SyncMode = 1 << 13,
        Reserved2 = 1 << 14,
        Deactivated = 1 << 15,
    }
}
