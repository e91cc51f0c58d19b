using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    class SelvinexGroupBox : GroupBox
    {
        public SelvinexGroupBox()
        {
            // ResizeRedraw repaints the rounded border whenever the size changes.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Font = SelvinexGraphics.STANDARD_FONT;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            g.Clear();
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.DrawBox(new RectangleF(0, 0, Width - 1, Height - 1), new SelvinexColor(SelvinexColorBrandDye.LayoutLavender, Enabled), new SelvinexColor(SelvinexColor.BORDER_DYE, Enabled), 3f);
            // The caption is drawn inside the box on the lavender fill, not cut into the frame
            // line.
            g.DrawText(Text, SelvinexColor.TextColor(Enabled), ContentAlignment.TopLeft, new PointF(6, 4));
        }
    }
}
