/*
 * Font profiles for labels; Standard is the default value 0.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexLabelFontProfile
    {
        Standard,
        Bold,
        Medium,
        Large
    }
}
