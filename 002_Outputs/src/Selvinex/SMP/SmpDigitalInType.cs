/*
 * Digital input types, implicitly numbered from 0 (DIGITAL_IN_NORMAL) to 6
 * (DIGITAL_IN_TRIGGER_INPUT).
 */
namespace Selvinex.SMP
{
    internal enum SmpDigitalInType
    {
        DIGITAL_IN_NORMAL,
        DIGITAL_IN_PROGRAM,
        DIGITAL_IN_HW1_EXT,
        DIGITAL_IN_HW1_HW2_EXT,
        DIGITAL_IN_HW1_REF_EXT,
        DIGITAL_IN_HW1_REF_HW2_EXT,
        DIGITAL_IN_TRIGGER_INPUT
    }
}
