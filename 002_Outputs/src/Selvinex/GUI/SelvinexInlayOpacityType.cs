/*
 * Direction in which an inlay's opacity runs, with TopToBottom as the default 0.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexInlayOpacityType
    {
        TopToBottom,
        LeftToRight,
        BottomToTop,
        RightToLeft,
    }
}
