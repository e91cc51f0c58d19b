/*
 * Represents a combo box selection change: it keeps the new selection's index and item, and
 * ToString appends both to the base event text.
 */
using System;

namespace Selvinex.WPF
{
	internal class WpfComboBoxSelectionChanged : Common.TimeEvent
	{
		public int Index
		{
			get;
			private set;
		}

		public object Item
		{
			get;
			private set;
		}

		public WpfComboBoxSelectionChanged(object sender, int index, object item) : base(sender)
		{
			Index = index;
			Item = item;
		}

		public override string ToString()
		{
			return Common.Strings.WordSequence(base.ToString(), Index, Item);
		}
	}
}
