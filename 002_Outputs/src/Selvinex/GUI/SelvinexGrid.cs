using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Owner drawn list of grouped items in detail view; derived lists draw their items in <see cref="ListView.OnDrawItem"/>.
    /// </summary>
    class SelvinexGrid : ListView
    {
        private int itemSpacing;

        public SelvinexGrid()
        {
            OwnerDraw = true;
            View = View.Details;
            FullRowSelect = true;
            MultiSelect = false;
            HideSelection = false;
            BorderStyle = BorderStyle.None;
            Font = SelvinexGraphics.STANDARD_FONT;
            DoubleBuffered = true;
            // Setting the spacing also creates the image list that sets the row height.
            ItemSpacing = 0;
        }

        /// <summary>
        /// Additional space above and below each item in pixels.
        /// </summary>
        public int ItemSpacing
        {
            get { return itemSpacing; }
            set
            {
                itemSpacing = value;
                if (SmallImageList != null) SmallImageList.Dispose();
                SmallImageList = new ImageList();
                // Row height comes from the image height; the images are only 1 pixel wide.
                // Example: if FONT_HEIGHT were 16, spacing 3 would give 22-pixel rows. The
                // previous list is disposed first because the grid owns it.
                SmallImageList.ImageSize = new Size(1, SelvinexGraphics.FONT_HEIGHT + 2 * value);
            }
        }

        /// <summary>
        /// Gets the group with a header, optionally creating it.
        /// </summary>
        /// <param name="header">The header of the group.</param>
        /// <param name="create">True to create the group if it does not exist.</param>
        /// <returns>The group or null if it does not exist and should not be created.</returns>
        public ListViewGroup GetGroup(string header, bool create)
        {
            foreach (ListViewGroup group in Groups)
                if (group.Header == header)
                    return group;
            // The header doubles as the group key. The lookup compares headers exactly, so a
            // header differing only in case creates a new group.
            return create ? Groups[Groups.Add(new ListViewGroup(header, header))] : null;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            using (SolidBrush brush = new SolidBrush(new SelvinexColor(SelvinexColorBrandDye.LayoutLavender).Color))
                e.Graphics.FillRectangle(brush, e.Bounds);
            // The text is inset 4 pixels on each side.
            g.DrawText(e.Header.Text, SelvinexColor.TextColor(Enabled), ContentAlignment.MiddleLeft, new Rectangle(e.Bounds.X + 4, e.Bounds.Y, e.Bounds.Width - 8, e.Bounds.Height));
        }

        protected override void Dispose(bool disposing)
        {
            // The image list is created by ItemSpacing and owned by the grid.
            if (disposing && SmallImageList != null) SmallImageList.Dispose();
            base.Dispose(disposing);
        }
    }
}
