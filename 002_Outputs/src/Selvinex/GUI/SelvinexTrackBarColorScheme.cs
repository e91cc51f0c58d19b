/*
 * Colors for track bars as integer values: the button scheme without Purple.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexTrackBarColorScheme
    {
        Azure = 15397625,
        Blue = 15722,
        Cyan = 40672,
        Gray = 4144959,
        Green = 37475,
        Lavender = 14148333,
        Red = 10551296,
        Orange = 13526016,
        Brown = 5182208,
    }
}
