/*
 * Brake settings record: type, timeout, usage and a Crc, with a leading Dummy field.
 */
namespace Selvinex.SMP
{
    internal struct PtaConfigurationBrakeSettings
    {
        public ushort Dummy;
        public SmpBrakeType Type;
        public float BrakeTimeout;
        public SmpBrakeUsageType Usage;
        public ushort Crc;
    }
}
