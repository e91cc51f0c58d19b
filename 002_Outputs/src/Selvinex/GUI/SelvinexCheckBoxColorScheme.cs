/*
 * Colors offered for check boxes as integer values, identical in names and values to the inlay and
 * radio button schemes.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexCheckBoxColorScheme
    {
        Blue = 15722,
        Brown = 5182208,
        Cyan = 40672,
        Gold = 14203426,
        Gray = 4144959,
        Green = 37475,
        Pink = 13762671,
        Purple = 7667815,
        Red = 10551296,
        Orange = 13526016,
    }
}
