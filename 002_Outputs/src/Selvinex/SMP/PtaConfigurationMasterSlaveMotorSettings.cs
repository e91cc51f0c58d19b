/*
 * Master-slave motor settings: SingleBit and MultiBit values, a float ratio, a mode and a Dummy
 * field.
 */
namespace Selvinex.SMP
{
    internal struct PtaConfigurationMasterSlaveMotorSettings
    {
        public ushort SingleBit;
        public ushort MultiBit;
        public float Ratio;
        public ushort Mode;
        public ushort Dummy;
    }
}
