using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Header bar of a window showing its title.
    /// </summary>
    class SelvinexTop : Control
    {
        public SelvinexTop()
        {
            // Double buffering avoids flicker, and ResizeRedraw repaints on resize so the ellipsis
            // is recomputed.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The title is painted by OnPaint only, so a text change must force a repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            g.Clear(SelvinexColorBrandDye.PrimaryDarkBlue);
            // A 400-pixel bar leaves 352 pixels for text, which is ellipsised if longer; NoPrefix
            // shows '&' as-is.
            using (Font font = new Font(SelvinexGraphics.FONT_FAMILY, 22f, FontStyle.Regular, GraphicsUnit.Pixel))
                TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(24, 0, Width - 48, Height), new SelvinexColor(SelvinexColorBrandDye.PrimaryText).Color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
