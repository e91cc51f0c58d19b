/*
 * Provides a base form that applies the application's colours, icon and pixel-sized font when it
 * is constructed, and hides the appearance properties and events that would let users of the form
 * change that look. Each hidden member still forwards straight to Form, so setting it in code
 * works as before; the attributes only keep it out of the designer's property grid and out of code
 * completion. ShowCenteredDialog places the form over a given control and shows it modally, owned
 * by that control's form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selvinex.Common;
using Selvinex.GUI;

namespace Selvinex.GUI
{
    /// <summary>
    /// Derived forms get this styling before their own constructor body runs, because the base
    /// constructor runs first, so a derived constructor can still change these values.
    /// </summary>
    public class SelvinexForm : Form
    {
        public SelvinexForm()
        {
            // Painting goes through an off-screen buffer first, which avoids flicker when
            // custom-drawn content is repainted.
            DoubleBuffered = true;
            // Automatic scaling is switched off so the form keeps its designed pixel sizes; this
            // matches the font set below, whose size is given in pixels rather than points.
            AutoScaleMode = AutoScaleMode.None;
            Icon = Utils.GetAppIcon();
            BackColor = new SelvinexColor(SelvinexColorBrandDye.LayoutAzure).Color;
            ForeColor = new SelvinexColor(SelvinexColorBrandDye.LayoutText).Color;
            // Reading SelvinexGraphics.STANDARD_FONT runs that class's static initialisers, so the
            // first form created also loads the embedded font; the form gets its own Font built
            // from that shared one rather than the shared instance itself.
            Font = new Font(SelvinexGraphics.STANDARD_FONT, FontStyle.Regular);
        }

        /// <summary>
        /// Each member from here to Icon redeclares a Form member with new and passes every get,
        /// set, add and remove to base, so behaviour is unchanged and only tooling visibility
        /// differs. A caller holding the object as Form or Control reaches the same base member.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new AutoScaleMode AutoScaleMode
        {
            get
            {
                return base.AutoScaleMode;
            }
            set
            {
                base.AutoScaleMode = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackColorChanged
        {
            add
            {
                base.BackColorChanged += value;
            }
            remove
            {
                base.BackColorChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged
        {
            add
            {
                base.BackgroundImageChanged += value;
            }
            remove
            {
                base.BackgroundImageChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add
            {
                base.BackgroundImageLayoutChanged += value;
            }
            remove
            {
                base.BackgroundImageLayoutChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler FontChanged
        {
            add
            {
                base.FontChanged += value;
            }
            remove
            {
                base.FontChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged
        {
            add
            {
                base.ForeColorChanged += value;
            }
            remove
            {
                base.ForeColorChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler StyleChanged
        {
            add
            {
                base.StyleChanged += value;
            }
            remove
            {
                base.StyleChanged -= value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler SystemColorsChanged
        {
            add
            {
                base.SystemColorsChanged += value;
            }
            remove
            {
                base.SystemColorsChanged -= value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new global::System.Drawing.Icon Icon
        {
            get
            {
                return base.Icon;
            }
            set
            {
                base.Icon = value;
            }
        }

        public DialogResult ShowCenteredDialog(Control control)
        {
            // Manual start position is needed, otherwise ShowDialog would reposition the form and
            // discard the Left and Top computed below.
            StartPosition = FormStartPosition.Manual;

            // The control's client origin in screen coordinates, paired with its size.
            Rectangle ctrlRect = new Rectangle(
                control.PointToScreen(new Point()),
                control.Size
            );

            // Example: a control at screen x 100 with width 400 and a form 200 wide gives Left 100
            // + (400 - 200) / 2 = 200; a form wider than the control gets a smaller Left and
            // overhangs it equally on both sides, with integer division dropping any odd pixel.
            this.Left = ctrlRect.Left + (ctrlRect.Width - this.Width) / 2;
            this.Top = ctrlRect.Top + (ctrlRect.Height - this.Height) / 2;

            // The owner is the form that contains the control, which keeps the dialog above that
            // form while it is shown.
            return ShowDialog(control.FindForm());
        }
    }
}
