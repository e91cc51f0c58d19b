using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    class SelvinexLabel : Label
    {
        /// <summary>
        /// The initial dye is only stored; ForeColor follows the dye once the ColorDye setter runs.
        /// </summary>
        private SelvinexColorBrandDye colorDye = SelvinexColor.TEXT_DYE;
        private SelvinexLabelFontProfile fontProfile = SelvinexLabelFontProfile.Standard;

        /// <summary>
        /// Colour of the text (from the brand colours).
        /// </summary>
        public SelvinexColorBrandDye ColorDye
        {
            get { return colorDye; }
            // Storing the dye alone would not change the label, so ForeColor is set here as well.
            set { colorDye = value; ForeColor = new SelvinexColor(value).Color; }
        }

        /// <summary>
        /// Font of the text; the standard profile, the only one used, sets the standard font.
        /// </summary>
        public SelvinexLabelFontProfile FontProfile
        {
            get { return fontProfile; }
            set { fontProfile = value; Font = SelvinexGraphics.STANDARD_FONT; }
        }
    }
}
