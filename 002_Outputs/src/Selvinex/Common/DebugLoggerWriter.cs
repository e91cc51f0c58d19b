/*
 * Writes each categorized trace line through the base text listener as local time, then the
 * bracketed category, then the message.
 */
using System;
using System.Diagnostics;

namespace Selvinex.Common
{
    internal class DebugLoggerWriter : TextWriterTraceListener
    {
        public override void WriteLine(string message, string category)
        {
            base.WriteLine(String.Format("{0}  [{1}]  {2}", DateTime.Now, category, message));
        }
    }
}
