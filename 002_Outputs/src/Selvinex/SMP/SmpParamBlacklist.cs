using System;

namespace Selvinex.SMP
{
    /// <summary>
    /// Kennzeichnung von Parametern, die auf bestimmten Interfaces nicht verfügbar sind
    /// </summary>
    [Flags]
    public enum SmpParamBlacklist
    {
        /// <summary>
        /// These are bit flags, so interfaces combine: Anybus | Profibus is 0x06. None (0) marks a
        /// parameter with no interface excluded.
        /// </summary>
        None    = 0x00,
        UsbHost = 0x01,   // PC USB als Host
        Anybus  = 0x02,
        Profibus = 0x04,
        Web  = 0x08
    }
}
