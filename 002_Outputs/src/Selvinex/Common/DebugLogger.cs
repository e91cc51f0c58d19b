/*
 * Gives each logger a sequential numeric identifier and exposes level-named logging calls marked
 * Conditional("DEBUG"), which the compiler removes, with their argument evaluation, from callers
 * built without the DEBUG symbol. The object constructor forwards the owner's type name to the
 * string constructor, which does the numbering.
 */
using System;
using System.Diagnostics;

namespace Selvinex.Common
{
    internal class DebugLogger
    {
        /// <summary>
        /// Static and shared by all instances, starting at 0, so the first logger gets Identifier 0
        /// and the next gets 1.
        /// </summary>
        private static ulong counter;

        public DebugLogger(string name)
        {
            this.Identifier = counter++;
        }

        /// <summary>
        /// GetType is called on owner, so owner must be non-null, and the runtime type name is
        /// forwarded rather than the declared one.
        /// </summary>
        public DebugLogger(object owner)
            : this(owner.GetType().Name)
        {
        }

        public ulong Identifier
        {
            get;
            private set;
        }

        [ConditionalAttribute("DEBUG")]
        private void Output(bool condition, object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void Error(params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void ErrorIf(bool condition, params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void Warning(params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void WarningIf(bool condition, params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void Info(params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void InfoIf(bool condition, params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void Verbose(params object[] args)
        {
        }

        [ConditionalAttribute("DEBUG")]
        public void VerboseIf(bool condition, params object[] args)
        {
        }

        private TraceSwitch trace;

        [ConditionalAttribute("DEBUG")]
        public void Exception(Exception e)
        {
            // Follows InnerException to the deepest exception, so for a wrapper around an
            // IOException the loop ends on the IOException.
            for (; e.InnerException != null; e = e.InnerException)
                continue;

            if (e.StackTrace != null)
            {
                // Splitting only on '\n' leaves any '\r' at the end of each line.
                string[] lines = e.StackTrace.Split(new char[] { '\n' });

                foreach (string s in lines)
                {
                }
            }
        }
    }
}
