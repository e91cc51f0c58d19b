/*
 * Shows option items as a grouped checkbox list. Each row's Tag holds its OptionItem, and a user
 * or programmatic toggle is copied back into that item. When the item's state actually changes, a
 * CheckedChangedEvent goes to every listener handed to SetItems. SetItems must run first to fill
 * the list and attach the listener; CheckItem then flips rows through the same checked handler.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using Selvinex.Common;

namespace SolvoBex {
	partial class FilterView : UserControl
	{
		OptionList list;

		public FilterView() {
			list = new OptionList();

			list.Dock = DockStyle.Fill;
			list.Scrollable = false;
			list.CheckBoxes = true;
			list.ItemSpacing = 2;
			list.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			list.Columns.Add(Localizer.GetString(FilterViewCaption.ListHeader));
			list.Resize += ListResize;
			list.KeyDown += ListKeyDown;
			list.ItemChecked += ListItemChecked;

			Controls.Add(list);
		}

		private void ListResize(object sender, EventArgs e) {
			list.Columns[0].Width = list.Width*2;
		}

		private void ListKeyDown(object sender, KeyEventArgs e) {
			// Every key is swallowed before the list handles it.
			e.SuppressKeyPress = true;
		}

		private void ListItemChecked(object sender, ItemCheckedEventArgs e) {
			OptionItem item = e.Item.Tag as OptionItem;
			// Raising only on a real change keeps a reverted or repeated state from notifying
			// listeners again.
			if (item.Checked != e.Item.Checked) {
				item.Checked = e.Item.Checked;
				OnCheckedChanged(new CheckedChangedEvent(this, item));
			}
		}

		event Action<CheckedChangedEvent> OnCheckedChanged = delegate { };

		public partial class CheckedChangedEvent : TimeEvent {
			OptionItem m_Item;

			public OptionItem Item {
				get { return m_Item; }
				private set { m_Item = value; }
			}

			public override string ToString() {
				return Strings.WordSequence(base.ToString(), Item.Group, Item.Name, Item.Checked);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				list.Dispose();
			}

			base.Dispose(disposing);
		}

		public void SetItems(IEnumerable<OptionItem> items, IListener listener) {
			// Removing before re-adding keeps this listener from being subscribed twice; other
			// listeners stay attached.
			OnCheckedChanged -= listener.OnEvent;
			list.BeginUpdate();
			list.Items.Clear();
			list.Groups.Clear();
			foreach (OptionItem item in items) {
				ListViewItem newItem = new ListViewItem();
				newItem.Group = list.GetGroup(Localizer.GetString(item.Group), true);
				newItem.Checked = item.Checked;
				newItem.Tag = item;
				list.Items.Add(newItem);
			}
			list.EndUpdate();
			OnCheckedChanged += listener.OnEvent;
		}

		public void CheckItem(OptionItem item, bool state) {
			foreach (ListViewItem i in list.Items) {
				// Rows are matched by reference, not by value.
				if (i.Tag == item) {
					i.Checked = state;
				}
			}
		}
	}
}
