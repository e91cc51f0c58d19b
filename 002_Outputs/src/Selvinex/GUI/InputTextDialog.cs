using System;
using System.Drawing;
using System.Windows.Forms;
using Selvinex.Common;

namespace Selvinex.GUI
{
    /// <summary>
    /// Dialog asking for a line of text, e.g. a password.
    /// </summary>
    internal class InputTextDialog : SelvinexForm
    {
        private const int INDENT = 12;

        private SelvinexLabel label = new SelvinexLabel();
        private SelvinexTextBox text = new SelvinexTextBox();
        private SelvinexButton buttonOk;
        private SelvinexButton buttonCancel;

        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="label">The label above the input.</param>
        /// <param name="password">True if the input is hidden (password entry).</param>
        /// <param name="cancel">True if the input can be cancelled.</param>
        public InputTextDialog(string caption, string label, bool password, bool cancel)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            buttonOk = new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonOk), DialogResult.OK, SelvinexButtonColorScheme.Azure);
            this.label.Text = label;
            this.label.Location = new Point(INDENT, INDENT);
            // The label is two button widths plus the 6-pixel gap wide, so the text box below
            // lines up with the OK/Cancel row.
            this.label.Size = new Size(2 * buttonOk.Width + 6, SelvinexGraphics.FONT_HEIGHT + 4);
            // When password is true, typed characters are masked with the system password
            // character.
            text.UseSystemPasswordChar = password;
            text.Location = new Point(INDENT, this.label.Bottom + 6);
            text.Width = this.label.Width;
            buttonOk.Location = new Point(INDENT, text.Bottom + INDENT);
            Controls.AddRange(new Control[] { this.label, text, buttonOk });
            AcceptButton = buttonOk;

            // Without cancel, no CancelButton is set, so Esc does not close the dialog.
            if (cancel)
            {
                buttonCancel = new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonCancel), DialogResult.Cancel, SelvinexButtonColorScheme.Azure);
                buttonCancel.Location = new Point(buttonOk.Right + 6, buttonOk.Top);
                Controls.Add(buttonCancel);
                CancelButton = buttonCancel;
            }
            // Size is taken from the text box and OK button. A Cancel button fits inside this
            // width only if it is no wider than OK.
            ClientSize = new Size(text.Right + INDENT, buttonOk.Bottom + INDENT);
        }

        /// <summary>
        /// The text entered.
        /// </summary>
        public string Input
        {
            // Returned whichever button closed the dialog, so callers must check the DialogResult.
            get { return text.Text; }
        }
    }
}
