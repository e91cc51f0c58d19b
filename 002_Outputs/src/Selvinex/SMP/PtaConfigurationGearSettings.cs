/*
 * Two gear ratio values held as floats.
 */
namespace Selvinex.SMP
{
    internal struct PtaConfigurationGearSettings
    {
        public float Ratio;
        public float Ratio1;
    }
}
