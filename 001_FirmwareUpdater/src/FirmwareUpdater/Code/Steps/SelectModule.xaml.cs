/*
 * Wizard step that lists the modules found on the port chosen on the SelectPort page and lets the
 * user pick one. Each scan clears the combo box, disables Next and launches a SelectModuleTask.
 * Scans start when the step is prepared, when the symbol button is clicked, and on device arrival
 * or removal while no task runs. When the task finishes or fails, its Devices list fills the combo
 * box. Choosing an entry without an Issue stores it in Device and enables Next. Choosing one with
 * an Issue shows that text and keeps Next disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Selvinex.IO;
using Selvinex.SMP;
using Selvinex.Common;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Schnittstelle: öffentliche Eigenschaften, Methoden und Ereignisse
    /// </summary>
    public partial class SelectModule : WizardPage
    {
        /// <summary>
        /// Ausgewähltes Gerät
        /// </summary>
        internal TargetDevice Device {
            // Set only when an entry without an Issue is selected. Selecting an entry with an
            // Issue leaves the previous value in place.
            get;
            set;
        }

        /// <summary>
        /// Schnittstellenobjekt
        /// </summary>
        public SelectModule()
        {
            InitializeComponent();

            this.Description                 = Localizer.GetString(SelectModuleStrings.StepTitle);
            this.wpfTextBlockInfo1.Text      = Localizer.GetString(SelectModuleStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text      = Localizer.GetString(SelectModuleStrings.StepInfo2);
            this.wpfTextBlockCaption.Text    = Localizer.GetString(SelectModuleStrings.ComboBoxCaption);
            this.wpfSymbolButton.ToolTip     = Localizer.GetString(SelectModuleStrings.SymbolButtonHint);
        }

        protected override void OnPrepareStep()
        {
            // The handler ignores its argument, so null is passed to start the initial scan.
            OnClickSymbol(null);
        }

        protected override void OnProcessEvent(TimeEvent e)
        {
            if (e is DeviceWatcher.ChangeEvent)
            {
                if ((e as DeviceWatcher.ChangeEvent).Code == DeviceWatcherEventCode.DeviceArrival || (e as DeviceWatcher.ChangeEvent).Code == DeviceWatcherEventCode.DeviceRemoveComplete)
                {
                    // Skipping while a task runs prevents two scans from using the port at the
                    // same time.
                    if (!HasRunningTask)
                    {
                        // NOTE: Eine Gerätehinzufüge- oder Geräteabbauereignis löst hier
                        // einen neuen Suchvorgang aus, der als Task ausgeführt wird.
                        OnClickSymbol(null);
                    }
                }
            }

            if (e is TaskThread.FinishEvent || e is TaskThread.FailEvent)
            {
                // NOTE: Folgendes kann erst jetzt geschehen, da es Cross-Thread-Operationen
                // mit den UI-Controls gibt. Diese sind nur in Verbindung mit Events gestattet.

                this.wpfComboBox.HintEmpty = Localizer.GetString(LocalizerCaption.HintNoneFound);

                // Devices is filled while the scan runs, so entries found before a failure are
                // still listed.
                if ((this.Task as SelectModuleTask).Devices.Count > 0)
                {
                    foreach (TargetDevice i in (this.Task as SelectModuleTask).Devices)
                    {
                        this.wpfComboBox.Items.Add(i);
                    }
                    // When an LWA group was detected, the first entry is the combined arm target,
                    // because SelectModuleTask inserts it at index 0.
                    this.wpfComboBox.SelectFirst();
                }
                else if (e is TaskThread.FailEvent &&
                         this.FindPage<SelectPort>().Port.Type == CommunicationPortInterfaceType.USB)
                {
                    this.wpfTextBlockModuleInfo.TextFontColor = WpfTextBlockFontColor.Orange;
                    this.wpfTextBlockModuleInfo.Text = Localizer.GetString(SelectModuleStrings.ScanWarning);
                }
            }
        }

        void OnSelectionChanged(WpfComboBoxSelectionChanged e)
        {
            // A negative index means nothing is selected, and the event is ignored.
            if (e.Index >= 0)
            {
                TargetDevice device = this.wpfComboBox.SelectedItem as TargetDevice;
                this.wpfTextBlockModuleInfo.TextFontColor = WpfTextBlockFontColor.Black;
                this.wpfTextBlockModuleInfo.Text = device.Description;

                // Issue is always set by TargetDevice's factories, with an empty string meaning
                // the entry can be used.
                if (device.Issue != String.Empty)
                {
                    this.wpfTextBlockIssue.Text = device.Issue;
                    this.dockPanelIssue.Visibility = Visibility.Visible;
                    // Disables Next and the error button, so that a previously valid selection
                    // cannot be carried forward.
                    OnStepReset();
                }
                else
                {
                    this.Device = device;
                    this.dockPanelIssue.Visibility = Visibility.Collapsed;
                    base.OnStepCompletion();
                }
            }
        }

        void OnClickSymbol(WpfSymbolButtonClick e)
        {
            // The searching hint shows while the list is empty. It is replaced by the none-found
            // hint once the task ends.
            this.wpfComboBox.HintEmpty = Localizer.GetString(LocalizerCaption.HintSearching);
            this.wpfComboBox.Items.Clear();
            this.wpfTextBlockModuleInfo.Text = String.Empty;
            this.dockPanelIssue.Visibility = Visibility.Collapsed;
            OnStepReset();
            (this.Task = new SelectModuleTask(this)).Launch();
        }
    }
}
