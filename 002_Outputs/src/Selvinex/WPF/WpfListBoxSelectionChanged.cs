/*
 * Captures a list box selection change as a TimeEvent carrying the new index and item, both set
 * once in the constructor, and adds them to the base event's text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selvinex.WPF
  {
  internal class WpfListBoxSelectionChanged : Selvinex.Common.TimeEvent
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

    /// <summary>
    /// The sender goes to the TimeEvent base; index and item are stored as given, with no range or
    /// null check.
    /// </summary>
    public WpfListBoxSelectionChanged (object sender, int index, object item) : base(sender)
      {
      Index = index;
      Item = item;
      }

    public override string ToString ()
      {
      return
        Common.Strings.WordSequence
          (
          base.ToString(),
          Index,
          Item
          );
      }
    }
  }
