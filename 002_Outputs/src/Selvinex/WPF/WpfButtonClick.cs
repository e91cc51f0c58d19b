using Selvinex.Common;

namespace Selvinex.WPF
{
    /// <summary>
    /// Raised by WpfButton.Click. It carries nothing beyond what TimeEvent holds.
    /// </summary>
    internal class WpfButtonClick : TimeEvent
    {
        public WpfButtonClick(object sender) : base(sender) { }
    }
}
