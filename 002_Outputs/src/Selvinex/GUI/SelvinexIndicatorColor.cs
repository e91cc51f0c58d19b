/*
 * Indicator colors as integer values; Green here differs from the Green of the other schemes.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexIndicatorColor
    {
        Cyan = 40672,
        Green = 7715643,
        Orange = 13526016,
        Gold = 14203426,
        Pink = 13762671,
    }
}
