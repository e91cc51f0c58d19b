/*
 * Wraps a Graphics object with drawing helpers that use the application's colour scheme,
 * rounded-corner boxes and one shared text font. All box shapes come from CreateBox, which builds
 * a path with a separate radius per corner; DrawBox fills and outlines it, DrawFrame only outlines
 * it and FillFrame only fills it, and the shorter overloads pass one radius to all corners, or
 * zero. Text is drawn through TextRenderer with STANDARD_FONT, positioned either around an anchor
 * point or inside a rectangle. The font family is read from an embedded resource once, when the
 * class's static fields are first touched.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Selvinex.Common;
using S = g.S;
using static Selvinex.Wrapping.Gdi32;

namespace Selvinex.GUI
{
    class SelvinexGraphics
    {
        /// <summary>
        /// Supplied by the caller and used for every draw call; this class never disposes it, so
        /// its lifetime stays with whoever created it.
        /// </summary>
        private Graphics graphics;

        public SelvinexGraphics(Graphics graphics)
        {
            this.graphics = graphics;
        }

        /// <summary>
        /// Static initialisers run in source order: FONT_FAMILY must be set before STANDARD_FONT is
        /// built from it, and STANDARD_FONT before FONT_HEIGHT measures with it, so reordering
        /// these three lines would leave a null font.
        /// </summary>
        public static readonly FontFamily FONT_FAMILY = LoadFont();
        /// <summary>
        /// Size 13 in GraphicsUnit.Pixel, so text height is fixed in device pixels and does not
        /// follow screen DPI.
        /// </summary>
        public static readonly Font STANDARD_FONT = new Font(FONT_FAMILY, 13f, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Height of one line of the standard font, obtained by measuring the font's own name drawn
        /// in it.
        /// </summary>
        public static readonly int FONT_HEIGHT = TextRenderer.MeasureText(STANDARD_FONT.Name, STANDARD_FONT).Height;



        public void Clear(SelvinexColorBrandDye dye)
        {
            graphics.Clear(new SelvinexColor(dye).Color);
        }
        /// <summary>
        /// Uses the same background colour that SelvinexForm gives its forms.
        /// </summary>
        public void Clear()
        {
            Clear(SelvinexColorBrandDye.LayoutAzure);
        }
        /// <summary>
        /// Radii go clockwise from the top-left: radius1 top-left, radius2 top-right, radius3
        /// bottom-right, radius4 bottom-left. Each side is a straight line shortened by the radii
        /// at its ends, followed by a quarter arc inside a square twice the radius wide; a radius
        /// of 0 skips the arc and leaves a square corner. Example: a 100 by 40 rectangle at the
        /// origin with radius2 of 8 draws the top edge to x 92, then an arc in the 16-wide square
        /// starting at (84, 0), sweeping from 270 degrees.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath CreateBox(RectangleF rectangle, float radius1, float radius2, float radius3, float radius4)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            path.AddLine(rectangle.X + radius1, rectangle.Y, rectangle.X + rectangle.Width - radius2, rectangle.Y);
            if (radius2 != 0f)
                path.AddArc(rectangle.X + rectangle.Width - radius2 * 2f, rectangle.Y, radius2 * 2f, radius2 * 2f, 270f, 90f);

            path.AddLine(rectangle.X + rectangle.Width, rectangle.Y + radius2, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height - radius3);
            if (radius3 != 0f)
                path.AddArc(rectangle.X + rectangle.Width - radius3 * 2f, rectangle.Y + rectangle.Height - radius3 * 2f, radius3 * 2f, radius3 * 2f, 0f, 90f);

            path.AddLine(rectangle.X + rectangle.Width - radius3, rectangle.Y + rectangle.Height, rectangle.X + radius4, rectangle.Y + rectangle.Height);
            if (radius4 != 0f)
                path.AddArc(rectangle.X, rectangle.Y + rectangle.Height - radius4 * 2f, radius4 * 2f, radius4 * 2f, 90f, 90f);

            path.AddLine(rectangle.X, rectangle.Y + rectangle.Height - radius4, rectangle.X, rectangle.Y + radius1);
            if (radius1 != 0f)
                path.AddArc(rectangle.X, rectangle.Y, radius1 * 2f, radius1 * 2f, 180f, 90f);

            // Closing joins the end of the top-left arc back to the start of the top line.
            path.CloseFigure();
            return path;
        }
        public void DrawBox(RectangleF rectangle, SelvinexColor background, SelvinexColor border, float radius1, float radius2, float radius3, float radius4)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateBox(rectangle, radius1, radius2, radius3, radius4))
            using (Brush brush = new SolidBrush(background.Color))
            {
                // Filling first and stroking second keeps the one-pixel border on top of the fill.
                graphics.FillPath(brush, path);

                using (Pen pen = new Pen(border.Color))
                    graphics.DrawPath(pen, path);
            }
        }
        public void DrawBox(RectangleF rectangle, SelvinexColor background, SelvinexColor border, float radius)
        {
            DrawBox(rectangle, background, border, radius, radius, radius, radius);
        }
        public void DrawFrame(RectangleF rectangle, SelvinexColor border, System.Drawing.Drawing2D.DashStyle dash, float radius1, float radius2, float radius3, float radius4)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateBox(rectangle, radius1, radius2, radius3, radius4))
            using (Pen pen = new Pen(border.Color))
            {
                pen.DashStyle = dash;
                graphics.DrawPath(pen, path);
            }
        }
        public void DrawFrame(RectangleF rectangle, SelvinexColor border, System.Drawing.Drawing2D.DashStyle dash, float radius)
        {
            DrawFrame(rectangle, border, dash, radius, radius, radius, radius);
        }
        public void DrawFrame(RectangleF rectangle, SelvinexColor border, System.Drawing.Drawing2D.DashStyle dash)
        {
            DrawFrame(rectangle, border, dash, 0f);
        }
        public void DrawFrame(RectangleF rectangle, SelvinexColor border)
        {
            DrawFrame(rectangle, border, System.Drawing.Drawing2D.DashStyle.Solid);
        }
        public void FillFrame(RectangleF rectangle, SelvinexColor background, float radius1, float radius2, float radius3, float radius4)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateBox(rectangle, radius1, radius2, radius3, radius4))
            using (Brush brush = new SolidBrush(background.Color))
            {
                graphics.FillPath(brush, path);
            }
        }
        public void FillFrame(RectangleF rectangle, SelvinexColor background, float radius)
        {
            FillFrame(rectangle, background, radius, radius, radius, radius);
        }
        public void FillFrame(RectangleF rectangle, SelvinexColor background)
        {
            FillFrame(rectangle, background, 0f);
        }
        /// <summary>
        /// The point is an anchor whose meaning depends on alignment: for MiddleCenter it is the
        /// centre of the text, for BottomRight its bottom-right corner. Example: text measuring 60
        /// by 16 anchored MiddleCenter at (100, 50) moves to (70, 42) and, after the 1-pixel nudge
        /// below, is drawn at (71, 43). Because point is a copy, the caller's value is untouched.
        /// </summary>
        public void DrawText(string text, SelvinexColor color, ContentAlignment alignment, PointF point)
        {
            SizeF size = TextRenderer.MeasureText(text, STANDARD_FONT);

            // Left alignments match neither case and keep their X.
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    point.X -= size.Width / 2;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    point.X -= size.Width;
                    break;
            }

            // Top alignments match neither case and keep their Y.
            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    point.Y -= size.Height / 2;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    point.Y -= size.Height;
                    break;
            }

            TextRenderer.DrawText(
                graphics,
                text,
                STANDARD_FONT,
                new Rectangle((int)point.X + 1, (int)point.Y + 1, (int)size.Width, (int)size.Height),
                color.Color,
                TextFormatFlags.NoPrefix
            );
        }
        /// <summary>
        /// Single-line variant: text that does not fit is cut off with an ellipsis.
        /// </summary>
        public void DrawText(string text, SelvinexColor color, ContentAlignment alignment, RectangleF rectangle)
        {
            DrawText(text, color, alignment, rectangle, false);
        }
        public void DrawText(string text, SelvinexColor color, ContentAlignment alignment, RectangleF rectangle, Boolean wrap)
        {
            // Wrapping breaks lines at words; without it, overlong text ends in an ellipsis.
            TextFormatFlags flags = TextFormatFlags.NoPrefix | (wrap ? TextFormatFlags.WordBreak : TextFormatFlags.EndEllipsis);

            // TopLeft matches no branch and adds nothing, because left and top are the zero values
            // of TextFormatFlags and therefore the defaults.
            if (alignment == ContentAlignment.TopCenter) flags |= TextFormatFlags.HorizontalCenter;
            else if (alignment == ContentAlignment.TopRight) flags |= TextFormatFlags.Right;
            else if (alignment == ContentAlignment.MiddleLeft) flags |= TextFormatFlags.VerticalCenter;
            else if (alignment == ContentAlignment.MiddleCenter) flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
            else if (alignment == ContentAlignment.MiddleRight) flags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
            else if (alignment == ContentAlignment.BottomLeft) flags |= TextFormatFlags.Bottom;
            else if (alignment == ContentAlignment.BottomCenter) flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
            else if (alignment == ContentAlignment.BottomRight) flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;

            // Only X gets the 1-pixel offset here, unlike the point overload, which moves both X
            // and Y.
            TextRenderer.DrawText(
                graphics,
                text,
                STANDARD_FONT,
                new Rectangle((int)rectangle.X + 1, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height),
                color.Color,
                flags
            );
        }

        private static FontFamily LoadFont()
        {
            byte[] fontBytes;
            Type type = typeof(SelvinexGraphics);

            // The resource name is this class's full name with its simple name replaced, so the
            // resource is looked up in the same namespace as the class.
            using (Stream stream = Utils.FindResource(type.Assembly, type.FullName.Replace(type.Name, S.A.cc(-1577295575))))
            {
                fontBytes = new byte[stream.Length];
                stream.Read(fontBytes, 0, fontBytes.Length);
            }

            // The bytes are copied to unmanaged memory because both font registration calls take a
            // pointer, and that memory has to stay valid while the fonts are in use.
            IntPtr fontData = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(fontBytes.Length);
            System.Runtime.InteropServices.Marshal.Copy(fontBytes, 0, fontData, fontBytes.Length);

            PrivateFontCollection pfc = new PrivateFontCollection();
            uint numFonts = 0;
            // Registers the font with GDI, which TextRenderer draws through; the
            // PrivateFontCollection on the next line serves GDI+ instead.
            AddFontMemResourceEx(fontData, (uint)fontBytes.Length, IntPtr.Zero, ref numFonts);
            pfc.AddMemoryFont(fontData, fontBytes.Length);
            // The block is freed only when the process exits, so it lives as long as any Font that
            // uses it.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => System.Runtime.InteropServices.Marshal.FreeCoTaskMem(fontData);
            // Mono's libgdiplus cannot measure fonts added from memory: there the installed family of the same name is used
            return Type.GetType("Mono.Runtime") == null ? pfc.Families[0] : new FontFamily(pfc.Families[0].Name);
        }
    }
}
