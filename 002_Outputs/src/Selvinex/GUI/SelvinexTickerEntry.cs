/*
 * Pairs a text with a brand dye; both properties are privately settable.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace Selvinex.GUI
{
    class SelvinexTickerEntry
    {
        public string Text { get; private set; }
        public SelvinexColorBrandDye Dye { get; private set; }
    }
}
