/*
 * Runs a step-by-step wizard for updating device firmware, with one tab per step page. The
 * constructor loads start options, wires every button to one click handler, adds the pages in a
 * fixed order and starts a 100 ms timer that lets the current page process its queued events.
 * OnLoaded loads the registry settings and starts a device watcher whose notifications arrive in
 * OnEvent and go to the selected page. Leaving a step by Back, Next, Restart or closing the window
 * first goes through CanLeaveCurrentStep, which can stop a running task. OnClosing saves the
 * settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selvinex;
using Selvinex.Common;
using Selvinex.IO;
using Selvinex.WPF;
using FirmwareUpdater.Steps;
using SolvoBex;

namespace FirmwareUpdater
{
    public partial class MainWindow : ZoomWindow, IListener
    {
        private DebugLogger logger;

        internal StartOptions Options { get; private set; }

        internal RegistrySettings Settings { get; private set; }

        /// <summary>
        /// Started in OnLoaded with this window as listener and stopped in OnClosing, but only when
        /// closing is allowed.
        /// </summary>
        private DeviceWatcher watcher = new DeviceWatcher();

        public MainWindow()
        {
            this.logger = new DebugLogger(this);
            (this.Options = new StartOptions()).Load();
            this.InitializeComponent();
            this.Title = Utils.GetAppCaption();
            // Every button in the logical tree shares OnClick, which tells them apart by sender.
            foreach (WpfButton button in Helpers.FindLogicalChildren<WpfButton>(this))
                button.Click += this.OnClick;
            // Tab order follows this array: index 0 is the first page and the last index is the
            // final page, which is what the Restart and Back checks in OnSelectionChanged rely on.
            foreach (WizardPage page in new WizardPage[] { new Welcome(), new SelectPort(), new SelectModule(), new SelectFirmware(), new BackupConfiguration(),
                new FlashFirmware(), new ManualRestart(), new RestoreConfiguration(), new AdjustConfiguration(), new Done() })
                this.pageControl.Items.Add(new TabItem() { Content = page });
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            // The timer ticks on the UI thread, so page event handlers may touch controls
            // directly.
            timer.Tick += (o, e) => this.SelectedPage.ProcessEvents();
            timer.Start();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            (this.Settings = new RegistrySettings()).Load();
            // Device notifications for this USB class reach OnEvent, because this window is passed
            // as the listener.
            this.watcher.Start(this, SelvinexUsb.CLASS_GUID);
            this.wpfButtonClose.Text = Localizer.GetString(LocalizerCaption.ButtonClose);
            this.wpfButtonRestart.Text = Localizer.GetString(LocalizerCaption.ButtonRestart);
            this.wpfButtonError.Text = Localizer.GetString(LocalizerCaption.ButtonError);
            this.wpfButtonBack.Text = Localizer.GetString(LocalizerCaption.ButtonBack);
            this.wpfButtonNext.Text = Localizer.GetString(LocalizerCaption.ButtonNext);
        }
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If the user declines to stop a running task, the close is cancelled and the watcher
            // and settings are left as they are.
            if (this.CanLeaveCurrentStep())
            {
                this.watcher.Stop();
                this.Settings.Save();
            }
            else
                e.Cancel = true;
        }
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only with Ctrl held: each wheel step multiplies the zoom by 1.1 upward or 0.9
            // downward, then passes it through AdjustToRange with the default zoom and 3 as
            // bounds. Example: 1.0 becomes 1.1, then 1.21.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                this.ContentZoom = (this.ContentZoom * (e.Delta > 0 ? 1.1 : 0.9)).AdjustToRange(ZoomWindow.DEFAULT_ZOOM, 3);
        }
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.wpfTextBlockStepDescription.Text = this.SelectedPage.Description;
            // A sequence number of 0 shows no step label; numbers are only set when Next is used.
            this.wpfTextBlockStepNumber.Text = this.SelectedPage.SequenceNumber == 0 ? string.Empty : Localizer.GetString(LocalizerCaption.LabelStepX, this.SelectedPage.SequenceNumber);
            this.wpfButtonRestart.IsEnabled = this.pageControl.SelectedIndex != 0;
            // Back is disabled on the first and the last page. With ten pages it is enabled only
            // for indices 1 to 8.
            this.wpfButtonBack.IsEnabled = this.pageControl.SelectedIndex > 0 && this.pageControl.SelectedIndex < this.pageControl.Items.Count - 1;
            // Runs on every selection, including Back and Restart, so a page is set up again each
            // time it is entered.
            this.SelectedPage.PrepareStep();
        }
        private void OnClick(WpfButtonClick e)
        {
            if (e.Sender == this.wpfButtonClose)
                this.Close();
            else if (e.Sender == this.wpfButtonRestart && this.CanLeaveCurrentStep())
                this.pageControl.SelectedIndex = 0;
            else if (e.Sender == this.wpfButtonError)
                WpfExceptionDialog.Show(this.wpfButtonError.Text, this, this.wpfButtonError.Tag as Exception);
            else if (e.Sender == this.wpfButtonBack && this.CanLeaveCurrentStep())
                this.SelectedPage = this.SelectedPage.PreviousPage;
            else if (e.Sender == this.wpfButtonNext && this.CanLeaveCurrentStep())
            {
                // The next page is numbered before it is selected, so OnSelectionChanged already
                // shows the new number. Example: leaving step 3 numbers the next page 4. Because
                // NextPage can depend on earlier choices, the numbers follow the path actually
                // taken.
                this.SelectedPage.NextPage.SequenceNumber = this.SelectedPage.SequenceNumber + 1;
                this.SelectedPage = this.SelectedPage.NextPage;
            }
        }
        public void OnEvent(TimeEvent e)
        {
            this.SelectedPage.OnEvent(e);
        }

        private WizardPage SelectedPage
        {
            // Each tab's content is a WizardPage, so this cast chain yields the current page. The
            // setter selects the page's own TabItem.
            get { return (this.pageControl.SelectedItem as TabItem).Content as WizardPage; }
            set { this.pageControl.SelectedItem = value.TabItem; }
        }
        private bool CanLeaveCurrentStep()
        {
            // With no running task this returns true. With an empty warning the task is stopped
            // without asking. On Yes it is stopped with a 1000 ms wait; on No the step cannot be
            // left.
            if (this.SelectedPage.HasRunningTask)
                if (string.IsNullOrEmpty(this.SelectedPage.Task.TerminationWarning) || WpfMessageDialog.Show(this.SelectedPage.Task.TerminationWarning,
                  Localizer.GetString(LocalizerCaption.WordWarning), WpfMessageDialogPicture.Warning, WpfMessageDialogButtons.YesNo, WpfMessageDialogResult.No,
                  this) == WpfMessageDialogResult.Yes)
                    this.SelectedPage.Task.Terminate(1000);
                else
                    return false;
            return true;
        }
    }
}
