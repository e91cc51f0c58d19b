/*
 * Shows module parameters in an owner-drawn grid and tracks edits to them. Each ListView item's
 * Tag holds a ParameterItem, which snapshots its parameter when constructed so that Changed
 * reports any later difference and Restore rolls it back. ParameterList paints four columns (name,
 * write access, value with unit, information) from GetCellText and shades changed editable rows.
 * It raises Scroll on vertical scrolling, and Edit when message 515 arrives over the value column.
 */
using Selvinex.GUI;
using Selvinex.SMP;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Selvinex.Common;

namespace SolvoBex
{
    public class ParameterItem : IComparable
    {
        public ParameterItem(ModuleParameter parameter, ParameterItemType type, string information, bool selected)
        {
            Parameter = parameter;
            Parameter.CopyDataToSnapshot();
            Type = type;
            Information = information;
            Selected = selected;
        }

        public ModuleParameter Parameter { get; private set; }
        public ParameterItemType Type { get; set; }
        public string Information { get; set; }
        public bool Selected { get; set; }

        public bool Changed { get { return !Parameter.IsSnapshotAlike; } }
        
        /// <summary>
        /// Items in group Device sort before items of any other group; otherwise, including two
        /// different non-Device groups, order is by descriptor Code. For example, a Device item
        /// with Code 50 precedes a non-Device item with Code 3. obj must be a ParameterItem, or the
        /// cast yields null and this throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this.Parameter.Descriptor.Group != (obj as ParameterItem).Parameter.Descriptor.Group)
            {
                if (this.Parameter.Descriptor.Group == SmpParamGroup.Device) return -1;
                if ((obj as ParameterItem).Parameter.Descriptor.Group == SmpParamGroup.Device) return 1;
            }

            return (Parameter.Descriptor.Code).CompareTo((obj as ParameterItem).Parameter.Descriptor.Code);
        }

        public void Restore()
        {
            Parameter.CopyDataFromSnapshot();
        }
    }

    class ParameterList : SelvinexGrid
    {
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            using (SolidBrush brush = new SolidBrush(Parent.BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 7, e.Bounds.Height - 1);

            ParameterItem item = (e.Item.Tag as ParameterItem);
            // Only types above ReadOnly in the enum get the selection frame; the rest get none but
            // keep the same 16 px indent set below.
            if (item.Type > ParameterItemType.ReadOnly)
            {
                g.DrawFrame(new Rectangle(bounds.X + 2, bounds.Y + bounds.Height / 2 - 5, 10, 10), new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray, Enabled));
                if (item.Selected)
                    g.FillFrame(new Rectangle(bounds.X + 4, bounds.Y + bounds.Height / 2 - 3, 6, 6), new SelvinexColor(SelvinexColorBrandDye.PrimaryDarkBlue, Enabled));
            }
            bounds.X += 16;
            bounds.Width -= 16;

            // Changed editable rows get cyan shading, which takes precedence over the lavender
            // striping. Striping marks odd positions counted within e.Item.Group, so this branch
            // needs the item to belong to a group.
            if (item.Type > ParameterItemType.ReadOnly && item.Changed)
            {
                g.FillFrame(bounds, new SelvinexColor(SelvinexColorBrandDye.LayoutCyan50), 2f);
            }
            else if (e.Item.Group.Items.IndexOf(e.Item) % 2 != 0)
            {
                g.FillFrame(bounds, new SelvinexColor(SelvinexColorBrandDye.LayoutLavender, Enabled), 2f);
            }

            SelvinexColor color = SelvinexColor.TextColor(Enabled);

            int left = 0;

            // bounds already starts 16 px in, so adding Columns[0].Width - 16 puts column 1 at
            // e.Bounds.X + 2 + Columns[0].Width; with a 100 px first column, that is X + 102.
            g.DrawText(GetCellText(0, e.Item.Index), color, ContentAlignment.MiddleLeft, new Rectangle(bounds.X + left, bounds.Y, Columns[0].Width - 21, bounds.Height));
            left += Columns[0].Width - 16;

            g.DrawText(GetCellText(1, e.Item.Index), item.Type == ParameterItemType.Editable ? color : new SelvinexColor(SelvinexColorBrandDye.SecondaryGray), ContentAlignment.MiddleLeft, new Rectangle(bounds.X + left, bounds.Y, Columns[1].Width - 5, bounds.Height));
            left += Columns[1].Width;

            // Values that are neither valid nor irrelevant are drawn in maroon.
            g.DrawText(GetCellText(2, e.Item.Index), item.Parameter.IsValid || item.Parameter.IsIrrelevant ? color : new SelvinexColor(SelvinexColorBrandDye.SecondaryMaroon), ContentAlignment.MiddleLeft, new Rectangle(bounds.X + left, bounds.Y, Columns[2].Width - 5, bounds.Height));
            left += Columns[2].Width;

            g.DrawText(GetCellText(3, e.Item.Index), new SelvinexColor(SelvinexColorBrandDye.SecondaryMaroon), ContentAlignment.MiddleLeft, new Rectangle(bounds.X + left, bounds.Y, Columns[3].Width - 5, bounds.Height));

            // The focused row gets a dashed frame around the value column only, placed at the same
            // x as the column-2 text.
            if ((e.State & ListViewItemStates.Focused) == ListViewItemStates.Focused)
            {
                bounds.X += Columns[0].Width + Columns[1].Width - 16;
                bounds.Width = Columns[2].Width;
                g.DrawFrame(bounds, item.Type == ParameterItemType.Editable ? color : new SelvinexColor(SelvinexColorBrandDye.SecondaryGray), DashStyle.Dash, 2f);
            }
        }

        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if (Scroll != null)
            {
                Scroll(this, e);
            }
        }

        internal event ScrollEventHandler Scroll;

        protected virtual void OnEdit(EventArgs e)
        {
            if (Edit != null)
            {
                Edit(this, e);
            }
        }

        internal event EventHandler Edit;

        protected override void WndProc(ref Message m)
        {
            const int WM_VSCROLL = 0x0115;

            if (m.Msg == WM_VSCROLL)
            {
                // The low word of WParam carries the scroll request code; the new position is
                // passed as 0, not read from the message.
                OnScroll(new ScrollEventArgs((ScrollEventType)((int)m.WParam & 0xFFFF), 0));
            }
            // For message 515 over the value column, measured against raw column widths from the
            // client's left edge, Edit is raised and the message is not passed to the base
            // handler.
            if (m.Msg == 515)
            {
                Point point = PointToClient(Control.MousePosition);
                if (point.X >= Columns[0].Width + Columns[1].Width && point.X <= Columns[0].Width+ Columns[1].Width + Columns[2].Width)
                {
                    OnEdit(new EventArgs());
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// row indexes Items; any column other than 0 to 3 throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetCellText(int column, int row)
        {
            switch (column)
            {
                case 0:
                    return (Items[row].Tag as ParameterItem).Parameter.Descriptor.Name;
                case 1:
                    return (Items[row].Tag as ParameterItem).Parameter.Descriptor.Write.GetString();
                case 2:
                    return (Items[row].Tag as ParameterItem).Parameter.TextValueWithUnit;
                case 3:
                    return (Items[row].Tag as ParameterItem).Information;
                default:
                    throw new ArgumentOutOfRangeException();                
            }
        }
   }
}
