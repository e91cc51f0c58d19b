using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Button that paints itself entirely in brand colours, ignoring the standard button look.
    /// </summary>
    class SelvinexButton : Button
    {
        private SelvinexButtonColorScheme colorScheme = SelvinexButtonColorScheme.Azure;

        public SelvinexButton()
        {
            // UserPaint hands all drawing to OnPaint, and double buffering keeps it from
            // flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Size = new Size(110, 30);
            Font = SelvinexGraphics.STANDARD_FONT;
        }

        public SelvinexButton(string text, DialogResult result, SelvinexButtonColorScheme scheme)
            : this()
        {
            Text = text;
            DialogResult = result;
            ColorScheme = scheme;
        }

        /// <summary>
        /// Background colour of the button (from the brand colours).
        /// </summary>
        public SelvinexButtonColorScheme ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            g.Clear();
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // The scheme is cast straight to a brand dye, so every scheme member must share its
            // numeric value with a dye member.
            SelvinexColor background = new SelvinexColor((SelvinexColorBrandDye)colorScheme, Enabled);
            // Width - 1 and Height - 1 keep the one-pixel border inside the client area.
            g.DrawBox(new RectangleF(0, 0, Width - 1, Height - 1), background, new SelvinexColor(SelvinexColor.BORDER_DYE, Enabled), 3f);
            if (Focused && ShowFocusCues)
                g.DrawFrame(new RectangleF(2, 2, Width - 5, Height - 5), new SelvinexColor(SelvinexColor.BORDER_DYE, Enabled), System.Drawing.Drawing2D.DashStyle.Dot, 2f);

            // Only Azure and Lavender count as light backgrounds; every other scheme gets the text
            // colour for dark backgrounds.
            bool dark = colorScheme != SelvinexButtonColorScheme.Azure && colorScheme != SelvinexButtonColorScheme.Lavender;
            g.DrawText(Text, SelvinexColor.TextColor(Enabled, dark), ContentAlignment.MiddleCenter, new RectangleF(0, 0, Width, Height), false);
        }
    }
}
