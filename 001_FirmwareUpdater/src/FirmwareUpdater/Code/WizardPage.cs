/*
 * Base class for wizard steps, each hosted as the content of a TabItem inside a PageControl.
 * Events arrive through OnEvent, possibly from a task thread, and are queued under a lock.
 * ProcessEvents later hands them to OnProcessEvent one by one. PrepareStep drops old events,
 * disables the MainWindow's Next and error buttons, and calls the page's OnPrepareStep. Derived
 * pages then call OnStepCompletion or OnStepFailure. Pages find each other by type through
 * FindPage, and Task holds the page's current background task.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;

using Selvinex.Common;
using Selvinex.IO;
using Selvinex.SMP;
using Selvinex.WPF;

namespace FirmwareUpdater
{
    /// <summary>
    /// Base class provides properties and methods to implement actions for a step.
    /// </summary>
    public class WizardPage : UserControl, IListener
    {
        /// <summary>
        /// Registering Description as a dependency property lets the UI bind to a step's title.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(WizardPage));

        internal WizardPageTask Task {
            get;
            // Only derived pages assign a task, as ManualRestart and SelectModule do when
            // launching one.
            private protected set;
        }

        /// <summary>
        /// Reihenfolgenummer
        /// </summary>
        public UInt32 SequenceNumber {
            get;
            set;
        }

        /// <summary>
        /// Für den TabControl wichtig.
        /// </summary>
        public TabItem TabItem {
            // PageControl, FindPage, PreviousPage and NextPage all rely on the parent being a
            // TabItem whose own parent is the PageControl.
            get { return Parent as TabItem; }
        }

        protected PageControl PageControl {
            get { return TabItem.Parent as PageControl; }
        }

        internal DebugLogger logger;

        /// <summary>
        /// Initializes the new instance.
        /// </summary>
        public WizardPage()
        {
            this.logger = new DebugLogger(this);
            this.Background = BrandStyle.BRUSH_AZURE;
            // Description falls back to the type name until a derived constructor sets the
            // localized title.
            this.Description = this.GetType().Name;
        }

        public MainWindow Window
        {
            get { return Application.Current.MainWindow as MainWindow; }
        }

        public virtual WizardPage PreviousPage
        {
            get
            {
                // Finds this page's tab by reference and returns the content of the tab before it.
                for (int i = 0; i < PageControl.Items.Count; i++)
                {
                    if ((PageControl.Items[i] as TabItem).Content == this) { return (PageControl.Items[i - 1] as TabItem).Content as WizardPage; }
                }
                return null;
            }
        }

        /// <summary>
        /// Derived pages may override this to branch, as ManualRestart does.
        /// </summary>
        public virtual WizardPage NextPage
        {
            get
            {
                for (int i = 0; i < PageControl.Items.Count; i++)
                {
                    // Returns the content of the tab after this page's tab. The result is null
                    // only when this page is in no tab.
                    if ((PageControl.Items[i] as TabItem).Content == this) { return (PageControl.Items[i + 1] as TabItem).Content as WizardPage; }
                }
                return null;
            }
        }

        public bool HasRunningTask
        {
            get { return Task != null && Task.Running; }
        }

        Queue<TimeEvent> events = new Queue<TimeEvent>();

        public void OnEvent(TimeEvent e)
        {
            // The lock is needed because events can be queued from another thread while
            // ProcessEvents drains the queue.
            lock (events) { events.Enqueue(e); }
        }

        public string Description
        {
            get { return (string)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }

        protected void OnStepReset()
        {
            Window.wpfButtonError.IsEnabled = false;
            Window.wpfButtonNext.IsEnabled = false;
        }

        protected void OnStepCompletion()
        {
            Window.wpfButtonNext.IsEnabled = true;
        }

        protected void OnStepFailure(Exception failure)
        {
            // The exception is stored in the error button's Tag, so the button's handler can show
            // it.
            Window.wpfButtonError.Tag = failure;
            Window.wpfButtonError.IsEnabled = true;
        }

        public T FindPage<T>()
        {
            foreach (TabItem i in PageControl.Items)
            {
                // Returns the first tab content of type T. If no tab holds one,
                // NotSupportedException is thrown.
                if (i.Content is T) { return (T)i.Content; }
            }
            throw new NotSupportedException();
        }

        public void PrepareStep()
        {
            // Clearing first means events queued before the step was prepared are never processed.
            events.Clear();
            OnStepReset();
            OnPrepareStep();
        }

        protected virtual void OnPrepareStep()
        {
        }

        public void ProcessEvents()
        {
            if (this.events.Count <= 0) { return; }
            // Moves all queued events to a local queue while holding the lock, then processes them
            // outside it. New events can be queued while OnProcessEvent runs, and they wait for
            // the next call.
            Queue<TimeEvent> events = new Queue<TimeEvent>();
            lock (this.events)
            {
                while (this.events.Count > 0) { events.Enqueue(this.events.Dequeue()); }
            }
            while (events.Count > 0) { OnProcessEvent(events.Dequeue()); }
        }

        /// <summary>
        /// Verarbeitet die aufgelaufenen Ereignisse.
        /// </summary>
        protected virtual void OnProcessEvent(TimeEvent e)
        {
        }
    }
}
