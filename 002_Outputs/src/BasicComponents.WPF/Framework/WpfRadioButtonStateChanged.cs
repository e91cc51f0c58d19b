namespace Selvinex.WPF
{
    using Selvinex.Common;

    internal class WpfRadioButtonStateChanged : TimeEvent
    {
        #region Properties

        public bool Check { get; private set; }

        #endregion

        #region IMessage

        public override string ToString()
        {
            return Strings.WordSequence(base.ToString(), Check);
        }

        #endregion
    }
}
