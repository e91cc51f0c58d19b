/*
 * Shows parameter items in a grouped, checkable four-column list and lets the user edit the third
 * column in place, using a floating text box or drop-down that sits over the focused row. The
 * list's Edit event and the Return key call EnterEditMode, which places one editor over the row
 * and stores the edited ParameterItem in the editor's Tag. The confirm, abort and leave handlers
 * then read the item back from that Tag, write or restore its Parameter, and hide the editor.
 * Check-state, focus and value changes are raised through three private events, and SetItems
 * connects all three to a single listener after it refills the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Selvinex.Common;
using Selvinex.GUI;
using Selvinex.SMP;

using Microsoft.Win32;

namespace SolvoBex {
    partial class ConfigurationView : UserControl {
        #region Members
        #region Variables
        #region Private
        /// <summary>
        /// Free-text editor, hidden until EnterEditMode places it over the third column; its Tag
        /// holds the ParameterItem being edited.
        /// </summary>
        SelvinexTextBox text;
        /// <summary>
        /// Drop-down editor for enumeration and boolean parameters; a selection is written to the
        /// parameter as soon as the index changes, not on confirmation.
        /// </summary>
        SelvinexDropDownList combo;
        ParameterList list;
        #endregion
        #endregion
        #region Constructors
        public ConfigurationView() {
            text = new SelvinexTextBox();
            combo = new SelvinexDropDownList();
            list = new ParameterList();

            // Empty handlers let every raise site invoke the events directly, without null checks,
            // even before SetItems attaches a listener.
            OnCheckedChanged = delegate { };
            OnSelectedChanged = delegate { };
            OnParameterChanged = delegate { };

            // The editors are children of this control rather than of the list and stay hidden;
            // they are overlaid on a row purely by setting their location.
            text.Visible = false;
            text.Leave += TextLeave;
            text.InputConfirmation += TextInputConfirmation;
            text.InputAbort += TextInputAbort;
            Controls.Add(text);

            combo.Visible = false;
            combo.Leave += ComboLeave;
            combo.InputConfirmation += ComboInputConfirmation;
            combo.InputAbort += ComboInputAbort;
            combo.SelectedIndexChanged += ComboSelectedIndexChanged;
            Controls.Add(combo);

            list.Dock = DockStyle.Fill;
            list.CheckBoxes = true;
            list.ItemSpacing = 2;
            list.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            list.Columns.Add(Localizer.GetString(ConfigurationViewCaption.ListHeader1));
            list.Columns.Add(Localizer.GetString(ConfigurationViewCaption.ListHeader2));
            list.Columns.Add(Localizer.GetString(ConfigurationViewCaption.ListHeader3));
            list.Columns.Add(Localizer.GetString(ConfigurationViewCaption.ListHeader4));
            list.Edit += ListEdit;
            list.KeyDown += ListKeyDown;
            list.Scroll += ListScroll;
            list.ColumnWidthChanging += ListColumnWidthChanging;
            list.ItemChecked += ListItemChecked;
            list.SelectedIndexChanged += ListSelectedIndexChanged;
            Controls.Add(list);

            // The list is still empty here, so only header texts are measured and column 0 gets
            // the smaller 8-pixel padding.
            AutoResizeColumns();
        }
        #endregion
        #region Destructors

        #endregion

        #region Events

        public partial class SelectedChangedEvent : TimeEvent {
            #region Accessors

            public ParameterItem Item { get; private set; }
            #endregion

            #region Methods

            /// <summary>
            /// Item is null when no row had focus, so an empty string replaces the parameter code
            /// in that case.
            /// </summary>
            public override string ToString() {
                return Strings.WordSequence(
                    base.ToString(), 
                    Item != null 
                        ? Item.Parameter.Descriptor.Code.ToString() 
                        : String.Empty);
            }
            #endregion
        }

        private event Action<SelectedChangedEvent> OnSelectedChanged; // Event


        /// <summary>
        /// Reports the focused row rather than the selected rows, and passes a null item when
        /// nothing has focus.
        /// </summary>
        private void ListSelectedIndexChanged(object sender, EventArgs e) {
            OnSelectedChanged(
                new SelectedChangedEvent(
                    this,
                    list.FocusedItem == null 
                        ? null 
                        : list.FocusedItem.Tag as ParameterItem));
        }

        public partial class CheckedChangedEvent : TimeEvent {
            #region Accessors

            public ParameterItem Item { get; private set; }
            #endregion

            #region Methods

            /// <summary>
            /// Unlike SelectedChangedEvent, this assumes Item is never null.
            /// </summary>
            public override string ToString() {
                return Strings.WordSequence(
                    base.ToString(),
                    Item.Parameter.Descriptor.Code,
                    Item.Selected);
            }
            #endregion
        }
        private event Action<CheckedChangedEvent> OnCheckedChanged;

        public partial class ParameterChangedEvent : TimeEvent {
            #region Accessors

            public ParameterItem Item { get; private set; }

            #endregion

            #region Methods

            public override string ToString() {
                return Strings.WordSequence(
                    base.ToString(),
                    Item.Parameter.Descriptor.Code,
                    Item.Parameter);
            }

            #endregion
        }
        private event Action<ParameterChangedEvent> OnParameterChanged;

        #endregion

        #region Methods
        protected override void Dispose(bool disposing) {
            if (disposing) {
                text.Dispose();
                combo.Dispose();
                list.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Protected
        #endregion

        #region Private
        /// <summary>
        /// Losing focus only hides the editor; text that was typed but not confirmed is discarded
        /// and the row repaints with the stored value.
        /// </summary>
        private void TextLeave(
            object sender, 
            EventArgs e)
        {
            text.Visible = false;
            // to repaint to editing-State
            list.Invalidate();
        }

        private void TextInputConfirmation(
            object sender, 
            EventArgs e)
        {
            ParameterItem item = text.Tag as ParameterItem;

            // A write happens only when the parameter is invalid or the typed text differs from
            // its current string form, so confirming unchanged text just closes the editor and
            // raises no event.
            if ((item.Parameter.IsValid == false)
                ||
                item.Parameter.ToString() != text.Text)
            {
                // An exception from the TextValue setter counts as rejected input: the editor
                // stays visible and no change event is raised.
                try {
                    item.Parameter.TextValue = text.Text;
                    text.Visible = false;

                    OnParameterChanged(
                        new ParameterChangedEvent(this, item));

                } catch { /*correct value was not submitted!*/
                    SelvinexDialog.ShowOkError(
                         Localizer.GetString(
                         ConfigurationViewCaption.InvalidInput, 
                         text.Text),
                         Localizer.GetString(item.Parameter.Descriptor.Code),
                         this);
                    
                    // Selecting the rejected text lets the user type over it right away.
                    text.SelectAll();
                }
            } else {
                text.Visible = false;
            }
        }

        private void TextInputAbort(
            object sender, 
            EventArgs e)
        {
            text.Visible = false;
        }

        /// <summary>
        /// The value was already written by ComboSelectedIndexChanged, so leaving keeps the current
        /// choice.
        /// </summary>
        private void ComboLeave(
            object sender, 
            EventArgs e)
        {
            combo.Visible = false;
            //repaint to rewrite parameter back to readOnly-State
            list.Invalidate();
        }

        private void ComboInputConfirmation(
            object sender,
            EventArgs e)
        {
            // A negative index means the text matches no entry; the error is shown and the
            // drop-down stays open.
            if (combo.SelectedIndex < 0) {
                SelvinexDialog.ShowOkError(
                    Localizer.GetString(
                    ConfigurationViewCaption.InvalidInput,
                    combo.Text),
                    Localizer.GetString((
                    combo.Tag as ParameterItem).Parameter.Descriptor.Code),
                    this);
            } else {
                combo.Visible = false;
            }

        }

        private void ComboInputAbort(
            object sender,
            EventArgs e)
        {
            // Because selections write through immediately, abort undoes them with Restore when
            // the item reports Changed, then repaints and reports the reverted value.
            ParameterItem item = combo.Tag as ParameterItem;

            if (item.Changed) {
                item.Restore();
                list.Invalidate();
                OnParameterChanged(
                    new ParameterChangedEvent(this, item));
            }
            combo.Visible = false;
        }

        private void ComboSelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            // A negative index occurs while the items are cleared in EnterEditMode or while no
            // entry matches, so it is ignored. The text comparison skips writes and events when
            // the chosen name already equals the parameter's TextValue.
            if (combo.SelectedIndex >= 0
                &&
                (combo.Tag as ParameterItem).Parameter.TextValue != combo.Text)
            {
                (combo.Tag as ParameterItem).Parameter.TextValue = combo.Text;
                OnParameterChanged(
                    new ParameterChangedEvent(this, combo.Tag as ParameterItem));
            }
        }

        private void ListEdit(
            object sender,
            EventArgs e)
        {
            EnterEditMode();
        }

        private void ListKeyDown(
            object sender,
            KeyEventArgs e)
        {
            // Return opens the editor for the focused row. Escape reverts a changed item in the
            // same way ComboInputAbort does, without needing an editor to be open.
            if (e.KeyCode == Keys.Return) {
                EnterEditMode();
            } else if (e.KeyCode == Keys.Escape) {
                if (list.FocusedItem != null) {
                    var item = list.FocusedItem.Tag as ParameterItem;
                    if (item.Changed) {
                        item.Restore();
                        list.Invalidate();
                        OnParameterChanged(
                            new ParameterChangedEvent(this, item));
                    }
                }
            }
        }

        private void ListScroll(
            object sender,
            ScrollEventArgs e)
        {
            // The editors are positioned once, in list coordinates, so they are hidden on scroll
            // instead of being moved with the rows.
            text.Visible = false;
            combo.Visible = false;
        }

        private void ListColumnWidthChanging(
            object sender,
            ColumnWidthChangingEventArgs e)
        {
            // Keeps whichever editor is visible over column 2: its left edge is the sum of the
            // first two column widths, for example 120 + 200 gives 320.
            if (text.Visible) {
                text.Left = list.Columns[0].Width + list.Columns[1].Width;
                text.Width = list.Columns[2].Width;
            } else if (combo.Visible) {
                combo.Left = list.Columns[0].Width + list.Columns[1].Width;
                combo.Width = list.Columns[2].Width;
            }
        }

        private void ListItemChecked(
            object sender,
            ItemCheckedEventArgs e)
        {
            ParameterItem item = e.Item.Tag as ParameterItem;

            // Only items of type Selectable or higher store a check state. The equality test also
            // suppresses events when Checked is set to the value the item already holds, as
            // SetItems does when it fills the list.
            if (item.Type >= ParameterItemType.Selectable
                &&
                item.Selected != e.Item.Checked) 
            {
                item.Selected = e.Item.Checked;
                OnCheckedChanged(
                    new CheckedChangedEvent(this, item));
            }
        }
        #endregion
        #endregion

        #region Internal
        /// <summary>
        /// The listener is removed first so the ItemChecked and SelectedIndexChanged events raised
        /// while rebuilding do not reach it. Removing before adding also keeps repeated calls with
        /// the same listener from subscribing it twice.
        /// </summary>
        public void SetItems(
            IEnumerable<ParameterItem> items,
            IListener listener)
        {
            OnCheckedChanged -= listener.OnEvent;
            OnSelectedChanged -= listener.OnEvent;
            OnParameterChanged -= listener.OnEvent;

            list.BeginUpdate();
            list.Items.Clear();
            list.Groups.Clear();

            foreach (ParameterItem item in items) {
                ListViewItem listViewItem = new ListViewItem();
                listViewItem.Group = list.GetGroup(Localizer.GetString(item.Parameter.Descriptor.Group), true);

                // Items below Selectable keep the default unchecked box.
                if (item.Type >= ParameterItemType.Selectable) {
                    listViewItem.Checked = item.Selected;
                }
                listViewItem.Tag = item;
                list.Items.Add(listViewItem);
            }
            list.EndUpdate();

            OnCheckedChanged += listener.OnEvent;
            OnSelectedChanged += listener.OnEvent;
            OnParameterChanged += listener.OnEvent;
        }

        public void AutoResizeColumns() {

            // Each column gets the width of its widest text, header or cell, in the standard font
            // plus padding. Column 0 gets 24 pixels once rows exist, leaving room for the
            // checkbox, and every other case gets 8. For example, a header of 60 and a widest cell
            // of 90 in column 0 gives 114.
            int totalSize = 0;
            foreach (ColumnHeader header in list.Columns) {
                int maxWidth = TextRenderer.MeasureText(header.Text, SelvinexGraphics.STANDARD_FONT).Width;

                foreach (ListViewItem item in list.Items) {
                    maxWidth = Math.Max(maxWidth, TextRenderer.MeasureText(list.GetCellText(header.Index, item.Index), SelvinexGraphics.STANDARD_FONT).Width);
                }
                totalSize += header.Width = maxWidth + ((header.Index == 0 && list.Items.Count > 0) ? 24 : 8);
            }

            // compensate left space with last column
            if (list.ClientSize.Width > totalSize) {
                // Spare client width goes to the last column; for example, a client width of 500
                // and a total of 430 widen it by 70. When the total is larger than the client
                // width, no column is shrunk.
                list.Columns[list.Columns.Count - 1].Width += list.ClientSize.Width - totalSize;
            }
        }

        /// <summary>
        /// Does nothing when no row has focus. Only Editable items open an editor; any other type
        /// gets a warning dialog instead.
        /// </summary>
        public void EnterEditMode()
        {
            if (list.FocusedItem != null) {
                var item = list.FocusedItem.Tag as ParameterItem;
                if (item.Type == ParameterItemType.Editable) {
                    // An enumeration takes precedence over the boolean type, so a boolean
                    // parameter with named values gets its names in the list.
                    if (item.Parameter.Descriptor.Enumeration.Length > 0
                        ||
                        item.Parameter.Descriptor.Type == SmpDataType.DT_BOOL) {
                        
                        // Start comboBox editing

                        combo.Location = new Point(
                            list.Columns[0].Width + list.Columns[1].Width,
                            list.FocusedItem.Bounds.Top + (list.FocusedItem.Bounds.Height - combo.Height) / 2);

                        combo.Width = list.Columns[2].Width;

                        // Clearing first drops the previous entries and selection; the Tag is set
                        // before any new index is chosen, so the change handler writes to the
                        // right item.
                        combo.Items.Clear();
                        combo.Tag = item;

                        if (item.Parameter.Descriptor.Enumeration.Length > 0) {
                            // choose enumeration
                            foreach (var namedValue in item.Parameter.Descriptor.Enumeration) {
                                combo.Items.Add(namedValue.Name);
                                // An entry is preselected only for a valid value; if several names
                                // share that value, the last one wins. Setting SelectedIndex here
                                // passes through ComboSelectedIndexChanged.
                                if (item.Parameter.IsValid) {
                                    if (namedValue.Value == item.Parameter.NumericValue) {
                                        combo.SelectedIndex = combo.Items.Count - 1;
                                    }
                                }
                            }
                        } else {
                            // choose bool
                            if (item.Parameter.Descriptor.Type == SmpDataType.DT_BOOL) {
                                // Index 0 is false and index 1 is true, so the numeric value is
                                // used directly as the index, which requires it to be 0 or 1.
                                combo.Items.Add(Localizer.GetBooleanString(false));
                                combo.Items.Add(Localizer.GetBooleanString(true));
                                if (item.Parameter.IsValid) {
                                    combo.SelectedIndex = (int)item.Parameter.NumericValue;
                                }
                            }
                        }
                        
                        combo.Visible = true;
                        
                        combo.Focus();

                    } else {
                        // Start textbox editing
                        text.Location = new Point(
                            list.Columns[0].Width + list.Columns[1].Width,
                            list.FocusedItem.Bounds.Top + (list.FocusedItem.Bounds.Height - text.Height) / 2);

                        text.Width = list.Columns[2].Width;

                        text.Tag = item;
                        // The current value is pre-filled and selected, so typing replaces it.
                        text.Text = item.Parameter.TextValue;
                        text.SelectAll();
                        text.Visible = true;
                        text.Focus();
                    }
                } else {
                    // A Write level above USER_ROOT is reported as read-only; otherwise the
                    // warning names the user level stored in Write.
                    if (item.Parameter.Descriptor.Write > SmpUserType.USER_ROOT) {
                        // readonly:
                        SelvinexDialog.ShowOkWarning(
                            Localizer.GetString(ConfigurationViewCaption.ReadOnly),
                            Localizer.GetString(item.Parameter.Descriptor.Code),
                            this);
                    } else {
                        SelvinexDialog.ShowOkWarning(
                            Localizer.GetString(
                            ConfigurationViewCaption.NotEditable,
                            Localizer.GetString(item.Parameter.Descriptor.Write)),
                            Localizer.GetString(item.Parameter.Descriptor.Code),
                            this);
                    }
                }
            }
        }

        /// <summary>
        /// Setting Checked on each row raises ItemChecked, so every selectable item whose state
        /// actually changes is updated and reported separately.
        /// </summary>
        public void CheckAll(bool state) {
            foreach (ListViewItem item in list.Items) {
                item.Checked = state;
            }
        }

        #endregion
        #endregion
    }
}
