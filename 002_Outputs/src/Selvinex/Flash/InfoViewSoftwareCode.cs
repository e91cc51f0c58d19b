/*
 * Bit flags for software variants, where each variant and its Debug build take adjacent single
 * bits. Values combine with | and are tested with &, e.g. Pta | PtaDebug is 0x00000003.
 */
namespace Selvinex.Flash
{
    using System;

    [Flags]
    public enum InfoViewSoftwareCode : uint
    {
        Pta = 0x00000001,
        PtaDebug = 0x00000002,
        PtaObsolete = 0x00000004,
        Ers = 0x00000008,
        ErsDebug = 0x00000010,
        Evg = 0x00000020,
        EvgDebug = 0x00000040,
        Wintertechnik = 0x00000080,
        WintertechnikDebug = 0x00000100,
        Eamv = 0x00000200,
        EamvDebug = 0x00000400,
        Vcu = 0x00000800,
        VcuDebug = 0x00001000,
        Ppu = 0x00002000,
        PpuDebug = 0x00004000,
        Sru = 0x00008000,
        SruDebug = 0x00010000,
        Mag = 0x00020000,
        MagDebug = 0x00040000,
        Ddfi = 0x00080000,
        DdfiDebug = 0x00100000,
        PtaCanOpen = 0x00200000,
        PtaCanOpenDebug = 0x00400000,
        ErbCanOpen = 0x00800000,
        ErbCanOpenDebug = 0x01000000,
        LwaCanOpen = 0x02000000,
        LwaCanOpenDebug = 0x04000000,
        /// <summary>
        /// Unknown takes the top bit of the uint, away from the others; bits 0x08000000 through
        /// 0x40000000 are not assigned.
        /// </summary>
        Unknown = 0x80000000,
    }
}
