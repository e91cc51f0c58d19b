using Selvinex.Common;
using Selvinex.OBMENO4u.XmlFile;

namespace Selvinex.WPF
{
    class WpfProgressBarValueChanged : Common.TimeEvent
    {
        //--------------------------------------------------------------------
        public double Value {get;private set;}
        //--------------------------------------------------------------------
        public override string ToString()
        {
            return Strings.WordSequence(base.ToString(),Value);
        }
    }
}
