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
        /// <summary>
        /// The scheme is cast to a brand dye in OnPaint, so its members must match dye values.
        /// </summary>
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

        /// <summary>
        /// Direction in which the lines fade out (they are drawn top to bottom, the only type used).
        /// </summary>
        public SelvinexInlayOpacityType OpacityType
        {
            get { return opacityType; }
            set { opacityType = value; }
        }

        /// <summary>
        /// Distance of the lines in pixels.
        /// </summary>
        public int LineSpacing
        {
            get { return lineSpacing; }
            // Must be positive; with zero or a negative value the paint loop never advances.
            set { lineSpacing = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            new SelvinexGraphics(e.Graphics).Clear();
            for (int position = 0; position < Height; position += lineSpacing)
            {
                // Opacity falls linearly from 255 at the top. Multiplying before dividing keeps
                // integer precision. Example: Height 70 and position 35 give 255 - 127 = 128.
                // Since position < Height, the value stays between 1 and 255.
                byte opacity = (byte)(255 - 255 * position / Height);
                using (Pen pen = new Pen(new SelvinexColor((SelvinexColorBrandDye)colorScheme, 0f, opacity).Color))
                    e.Graphics.DrawLine(pen, 0, position, Width, position);
            }
        }
    }
}
