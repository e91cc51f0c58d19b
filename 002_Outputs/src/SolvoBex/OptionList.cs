/*
 * Owner-draws a grid of options: each row's Tag holds an OptionItem, whose enum name is drawn as
 * text beside a square frame that is filled while the item is checked.
 */
using Selvinex.GUI;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Selvinex.Common;

namespace SolvoBex
{
    class OptionItem
    {
        public OptionItem(Enum name, Enum group, bool isChecked)
        {
            Name = name;
            Group = group;
            Checked = isChecked;
        }

        public Enum Name { get; private set; }
        public Enum Group { get; private set; }
        public bool Checked { get; set; }
    }

    class OptionList : SelvinexGrid
    {
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            using (SolidBrush brush = new SolidBrush(Parent.BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // The row is inset 2 px on the left. With a 20 px row, the 10x10 frame starts at Y+5
            // and the 6x6 fill at Y+7, leaving a 2 px gap on each side.
            Rectangle bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 7, e.Bounds.Height - 1);
            g.DrawFrame(new Rectangle(bounds.X + 2, bounds.Y + bounds.Height / 2 - 5, 10, 10), new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray, Enabled), DashStyle.Solid);

            // Every item's Tag must be an OptionItem; any other Tag makes option null, and the
            // next line throws.
            OptionItem option = (e.Item.Tag as OptionItem);
            if (option.Checked)
                g.FillFrame(new Rectangle(bounds.X + 4, bounds.Y + bounds.Height / 2 - 3, 6, 6), new SelvinexColor(SelvinexColorBrandDye.PrimaryDarkBlue, Enabled));

            g.DrawText(option.Name.GetString(), SelvinexColor.TextColor(Enabled), ContentAlignment.MiddleLeft, new Rectangle(bounds.X + 16, bounds.Y, Width - 37, bounds.Height));
        }
    }
}
