using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    class SelvinexLabel : Label
    {
        private SelvinexColorBrandDye colorDye = SelvinexColor.TEXT_DYE;
        private SelvinexLabelFontProfile fontProfile = SelvinexLabelFontProfile.Standard;

        /// <summary>
        /// Colour of the text (from the brand colours).
        /// </summary>
        public SelvinexColorBrandDye ColorDye
        {
            get { return colorDye; }
            set { colorDye = value; ForeColor = new SelvinexColor(value).Color; }
        }

        /// <summary>
        /// Font of the text.
        /// </summary>
        public SelvinexLabelFontProfile FontProfile
        {
            get { return fontProfile; }
            set
            {
                fontProfile = value;
                if (value == SelvinexLabelFontProfile.Bold)
                    Font = new Font(SelvinexGraphics.STANDARD_FONT, FontStyle.Bold);
                else if (value == SelvinexLabelFontProfile.Medium)
                    Font = new Font(SelvinexGraphics.FONT_FAMILY, 16f, FontStyle.Regular, GraphicsUnit.Pixel);
                else if (value == SelvinexLabelFontProfile.Large)
                    Font = new Font(SelvinexGraphics.FONT_FAMILY, 22f, FontStyle.Regular, GraphicsUnit.Pixel);
                else
                    Font = SelvinexGraphics.STANDARD_FONT;
            }
        }
    }
}
