/*
 * Base class for background tasks owned by a wizard page: it passes the page to TaskThread and
 * adds a TerminationWarning text that only subclasses can set.
 */
using System;
using System.Windows;

using Selvinex.Common;
using Selvinex.IO;
using Selvinex.SMP;

namespace FirmwareUpdater
{
    abstract class WizardPageTask : TaskThread
    {
        public String TerminationWarning
        {
            get;
            protected set;
        }

        public WizardPageTask(WizardPage page) : base(page) { }
    }
}
