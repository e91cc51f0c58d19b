using Selvinex.Common;

namespace Selvinex.WPF
{
    /// <summary>
    /// Carries only the sender; raised by WpfSymbolButton when its inner Button is clicked.
    /// </summary>
    internal class WpfSymbolButtonClick : TimeEvent
    {
        public WpfSymbolButtonClick(object sender) : base(sender) { }
    }
}
