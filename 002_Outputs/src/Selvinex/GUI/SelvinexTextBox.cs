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
            // Reporting runs before base.OnKeyDown, so KeyDown subscribers already see
            // SuppressKeyPress set for a handled Enter or Escape.
            ReportInput(this, e, InputConfirmation, InputAbort);
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Reports the confirmation (Enter) or abort (Escape) of an input in a control to its handler, if there is one.
        /// </summary>
        internal static void ReportInput(Control control, KeyEventArgs e, EventHandler confirmation, EventHandler abort)
        {
            EventHandler handler = e.KeyCode == Keys.Return ? confirmation : e.KeyCode == Keys.Escape ? abort : null;
            if (handler != null)
            {
                // The key is suppressed only when a handler exists, so an unhandled Enter or
                // Escape still goes through normally.
                e.SuppressKeyPress = true;
                handler(control, EventArgs.Empty);
            }
        }
    }
}
