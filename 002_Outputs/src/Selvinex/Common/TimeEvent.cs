/*
 * Event arguments recording the given sender and the local time at construction; ToString returns
 * the runtime type name.
 */
using System;

namespace Selvinex.Common
{
    public class TimeEvent : EventArgs
    {
        public object Sender  { get; private set; }
        public DateTime Time { get; private set; }

        public TimeEvent(object sender)
        {
            Sender = sender;
            Time = DateTime.Now;
        }

        public override string ToString()
        {
            return this.GetType().Name;
        }
    }
}
