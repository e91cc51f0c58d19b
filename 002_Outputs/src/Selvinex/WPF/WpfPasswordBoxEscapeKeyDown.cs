using Selvinex.Common;

namespace Selvinex.WPF
{
    /// <summary>
    /// Like the Enter event, this carries the sender and no payload.
    /// </summary>
    internal class WpfPasswordBoxEscapeKeyDown : TimeEvent
    {
        public WpfPasswordBoxEscapeKeyDown(object sender) : base(sender) { }
    }
}
