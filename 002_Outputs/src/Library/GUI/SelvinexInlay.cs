using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Decorative area of lines that fade out in one direction.
    /// </summary>
    class SelvinexInlay : Control
    {
        private SelvinexInlayColorScheme colorScheme = SelvinexInlayColorScheme.Blue;
        private SelvinexInlayOpacityType opacityType = SelvinexInlayOpacityType.TopToBottom;
        private int lineSpacing = 7;

        public SelvinexInlay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public SelvinexInlayColorScheme ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; Invalidate(); }
        }

        public SelvinexInlayOpacityType OpacityType
        {
            get { return opacityType; }
            set { opacityType = value; Invalidate(); }
        }

        /// <summary>
        /// Distance of the lines in pixels.
        /// </summary>
        public int LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = Math.Max(1, value); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            new SelvinexGraphics(e.Graphics).Clear();
            bool vertical = opacityType == SelvinexInlayOpacityType.TopToBottom || opacityType == SelvinexInlayOpacityType.BottomToTop;
            bool reverse = opacityType == SelvinexInlayOpacityType.BottomToTop || opacityType == SelvinexInlayOpacityType.RightToLeft;
            int extent = vertical ? Height : Width;
            for (int position = 0; position < extent; position += lineSpacing)
            {
                int distance = reverse ? extent - 1 - position : position;
                byte opacity = (byte)(255 - 255 * distance / Math.Max(1, extent));
                using (Pen pen = new Pen(new SelvinexColor((SelvinexColorBrandDye)colorScheme, 0f, opacity).Color))
                {
                    if (vertical) e.Graphics.DrawLine(pen, 0, position, Width, position);
                    else e.Graphics.DrawLine(pen, position, 0, position, Height);
                }
            }
        }
    }
}
