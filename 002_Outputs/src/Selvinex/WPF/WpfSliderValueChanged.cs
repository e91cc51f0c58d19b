/*
 * Carries a slider's new value as a TimeEvent raised by the given sender, and its ToString
 * combines the base text with that value.
 */
using Selvinex.Common;

namespace Selvinex.WPF
{
    class WpfSliderValueChanged : TimeEvent
    {
        public  double Value { get; private set; }

        public WpfSliderValueChanged(object sender, double value) : base(sender) { Value = value; }
        
        public override string ToString()
        {
             return Strings.WordSequence(base.ToString(), Value);
        }
    }
}
