/*
 * Internal switch usages with implicit values 0 to 2 in declaration order.
 */
namespace Selvinex.SMP
{
    internal enum SmpInternalInUsage
    {
        INTERNAL_SWITCH_NONE,
        INTERNAL_SWITCH_HW1,
        INTERNAL_SWITCH_HW1_HW2
    }
}
