/*
 * Wraps a radio button's new checked state in a TimeEvent from the given sender, and its text
 * combines the base event text with that flag.
 */
namespace Selvinex.WPF
{
    using Selvinex.Common;

    internal class WpfRadioButtonStateChanged : TimeEvent
    {
        #region Properties

        public bool Check { get; private set; }

        public WpfRadioButtonStateChanged(object sender, bool check) : base(sender) { Check = check; }

        #endregion

        #region IMessage

        public override string ToString()
        {
            return Strings.WordSequence(base.ToString(), Check);
        }

        #endregion
    }
}
