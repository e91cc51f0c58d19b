/*
 * Styles a WinForms tooltip to match the Selvinex look. The stock delay, colour, icon, title and
 * animation properties, and the Draw and Popup events, are hidden from the designer and editor,
 * but each one still reads and writes the base ToolTip. OnPopup sizes the tip to fit its caption
 * in the standard font. OnDraw paints a lavender box with centred text. SetToolTip gives one
 * caption to a control and its immediate children.
 */
#region Using Directives

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace Selvinex.GUI
{
    class SelvinexToolTip : ToolTip
    {
        #region Package Properties

        /// <summary>
        /// Each of these members keeps its base behaviour: it only hides the member from the
        /// property grid and from editor completion, and passes every read and write straight to
        /// the base ToolTip.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int AutomaticDelay
        {
            get => base.AutomaticDelay;
            set => base.AutomaticDelay = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int AutoPopDelay
        {
            get => base.AutoPopDelay;
            set => base.AutoPopDelay = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int InitialDelay
        {
            get => base.InitialDelay;
            set => base.InitialDelay = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsBalloon
        {
            get => base.IsBalloon;
            set => base.IsBalloon = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool OwnerDraw
        {
            get => base.OwnerDraw;
            set => base.OwnerDraw = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int ReshowDelay
        {
            get => base.ReshowDelay;
            set => base.ReshowDelay = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ShowAlways
        {
            get => base.ShowAlways;
            set => base.ShowAlways = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool StripAmpersands
        {
            get => base.StripAmpersands;
            set => base.StripAmpersands = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new object Tag
        {
            get => base.Tag;
            set => base.Tag = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new ToolTipIcon ToolTipIcon
        {
            get => base.ToolTipIcon;
            set => base.ToolTipIcon = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new string ToolTipTitle
        {
            get => base.ToolTipTitle;
            set => base.ToolTipTitle = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool UseAnimation
        {
            get => base.UseAnimation;
            set => base.UseAnimation = value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool UseFading
        {
            get => base.UseFading;
            set => base.UseFading = value;
        }

        #endregion

        #region Package Events

        /// <summary>
        /// Handlers added here go into the base event's list, so adding through this type and
        /// removing through a ToolTip reference still pairs up.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new event DrawToolTipEventHandler Draw
        {
            add => base.Draw += value;
            remove => base.Draw -= value;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new event PopupEventHandler Popup
        {
            add => base.Popup += value;
            remove => base.Popup -= value;
        }
        #region Custom methods

        /// <summary>
        /// Sizes the tip from the caption registered for the associated control, measured with the
        /// standard font, plus 8 pixels each way. For example, text measuring 60×13 gives a 68×21
        /// tip.
        /// </summary>
        private void OnPopup(object sender, PopupEventArgs e)
        {
            Size contentSize = TextRenderer.MeasureText(GetToolTip(e.AssociatedControl), SelvinexGraphics.STANDARD_FONT);
            contentSize.Width += 8;
            contentSize.Height += 8;

            e.ToolTipSize = contentSize;
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            // The rectangle is one pixel narrower and shorter than the bounds. With 68×21 bounds
            // it becomes 67×20.
            Rectangle rect = new Rectangle(0, 0, e.Bounds.Width - 1, e.Bounds.Height - 1);

            SelvinexGraphics g = new SelvinexGraphics(e.Graphics);
            g.DrawBox(rect,
                new SelvinexColor(SelvinexColorBrandDye.LayoutLavender), new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray), 0.0f);

            // The point is the rectangle's centre (33,10 in the 67×20 case), and MiddleCenter
            // alignment centres the caption on it.
            g.DrawText(e.ToolTipText, new SelvinexColor(SelvinexColorBrandDye.LayoutText), ContentAlignment.MiddleCenter,
                new Point(rect.Width / 2, rect.Height / 2));
        }

        #endregion
        #endregion
        #region Added methods

        /// <summary>
        /// Same signature as the base method, so it hides it; calls made through a plain ToolTip
        /// reference skip the child loop. Only direct children get the caption; grandchildren and
        /// later-added children are not covered.
        /// </summary>
        public void SetToolTip (Control control, string caption)
        {
            base.SetToolTip(control, caption);

            foreach (Control child in control.Controls) 
            {
                base.SetToolTip(child, caption);
            }
        }

        #endregion
    }
}
