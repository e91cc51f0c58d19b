using System;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Text box that reports the confirmation (Enter) and abort (Escape) of an input.
    /// </summary>
    class SelvinexTextBox : TextBox
    {
        public SelvinexTextBox()
        {
            Font = SelvinexGraphics.STANDARD_FONT;
        }

        public event EventHandler InputConfirmation;

        public event EventHandler InputAbort;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && InputConfirmation != null)
            {
                e.SuppressKeyPress = true;
                InputConfirmation(this, EventArgs.Empty);
            }
            else if (e.KeyCode == Keys.Escape && InputAbort != null)
            {
                e.SuppressKeyPress = true;
                InputAbort(this, EventArgs.Empty);
            }
            base.OnKeyDown(e);
        }
    }
}
