/*
 * Records a progress bar's new value as a time event, passing the sender to the base and rendering
 * the base text followed by that value.
 */
using Selvinex.Common;

namespace Selvinex.WPF
{
    class WpfProgressBarValueChanged : Common.TimeEvent
    {
        //--------------------------------------------------------------------
        public double Value {get;private set;}
        //--------------------------------------------------------------------
        public WpfProgressBarValueChanged(object sender, double value) : base(sender) { Value = value; }
        //--------------------------------------------------------------------
        public override string ToString()
        {
            // The base event's text comes first and the new value follows it.
            return Strings.WordSequence(base.ToString(),Value);
        }
    }
}
