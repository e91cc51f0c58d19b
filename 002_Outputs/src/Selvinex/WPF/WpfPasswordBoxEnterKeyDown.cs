using Selvinex.Common;

namespace Selvinex.WPF
{
    /// <summary>
    /// Carries only the sender; no key or text data travels with it.
    /// </summary>
    internal class WpfPasswordBoxEnterKeyDown : TimeEvent
    {
        public WpfPasswordBoxEnterKeyDown(object sender) : base(sender) { }
    }
}
