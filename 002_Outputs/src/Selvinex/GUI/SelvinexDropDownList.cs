using System;
using System.Windows.Forms;

namespace Selvinex.GUI
{
    /// <summary>
    /// Drop down list that reports the confirmation (Enter) and abort (Escape) of an input.
    /// </summary>
    class SelvinexDropDownList : ComboBox
    {
        public SelvinexDropDownList()
        {
            // DropDownList allows only the listed items, with no free text entry.
            DropDownStyle = ComboBoxStyle.DropDownList;
            FlatStyle = FlatStyle.Flat;
            Font = SelvinexGraphics.STANDARD_FONT;
        }

        /// <summary>
        /// Tells if the list is shown with a border (a flat list without border fits into a group box).
        /// </summary>
        public bool ShowBorder
        {
            get { return FlatStyle != FlatStyle.Flat; }
            // Flat stands for no border, Standard for a border.
            set { FlatStyle = value ? FlatStyle.Standard : FlatStyle.Flat; }
        }

        /// <summary>
        /// Selects the first item, if there is one.
        /// </summary>
        public void SelectFirst()
        {
            // On an empty list the selection stays unchanged; setting SelectedIndex to 0 there
            // would throw.
            if (Items.Count > 0)
                SelectedIndex = 0;
        }

        public event EventHandler InputConfirmation;

        public event EventHandler InputAbort;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Confirmation and abort are reported before the base class handles the key.
            SelvinexTextBox.ReportInput(this, e, InputConfirmation, InputAbort);
            base.OnKeyDown(e);
        }
    }
}
