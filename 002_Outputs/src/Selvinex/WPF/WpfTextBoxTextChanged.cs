/*
 * Carries a WPF text box's new text as a TimeEvent, and formats it by combining the base event's
 * string with that text.
 */
using System.Windows;
using System.Windows.Controls;
using Selvinex.Common;

namespace Selvinex.WPF
{
    internal class WpfTextBoxTextChanged : TimeEvent
    {
        public string Text { get; private set; }

        /// <summary>
        /// The text is stored as given, so it may be null.
        /// </summary>
        public WpfTextBoxTextChanged(object sender, string text) : base(sender) { Text = text; }

        public override string ToString()
        {
            return Strings.WordSequence(base.ToString(), Text);
        }
    }
}
