/*
 * A TaskThread whose ExecuteTask override does nothing.
 */
using Selvinex.Common;
using Selvinex.SMP;

namespace SolvoBex
{
    class MainTask : TaskThread
    {
        protected override void ExecuteTask()
        {
        }
    }
}
