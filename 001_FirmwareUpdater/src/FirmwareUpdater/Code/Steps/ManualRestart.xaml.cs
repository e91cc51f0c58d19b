/*
 * Wizard step that waits for the user to restart the device by hand. While waiting it flashes a
 * cyan indicator. When a device-arrival event matches the USB path of the port chosen on the
 * SelectPort page and no task is running, it launches a ManualRestartTask to check that the device
 * answers. A finished task turns the indicator green and enables Next. A failed task turns it red,
 * shows an error message, enables the error button and enables the local retry button.
 */
using System;
using System.Windows.Controls;

using Selvinex.WPF;
using Selvinex.Common;
using Selvinex.IO;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Schnittstelle: öffentliche Eigenschaften, Methoden und Ereignisse
    /// </summary>
    public partial class ManualRestart : WizardPage
    {
        public override WizardPage NextPage
        {
            // The next step depends on the Upgrade flag of the SelectFirmware page:
            // RestoreConfiguration when it is set, otherwise Done. The cast gives both branches of
            // the conditional a common type.
            get { return this.FindPage<SelectFirmware>().Upgrade ? this.FindPage<RestoreConfiguration>() as WizardPage : this.FindPage<Done>(); }
        }

        /// <summary>
        /// Schnittstellenobjekt
        /// </summary>
        public ManualRestart()
        {
            InitializeComponent();

            this.Description              = Localizer.GetString(ManualRestartStrings.StepTitle);
            this.wpfTextBlockInfo1.Text   = Localizer.GetString(ManualRestartStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text   = Localizer.GetString(ManualRestartStrings.StepInfo2);
            this.wpfButton.Text           = Localizer.GetString(ManualRestartStrings.ButtonCaption);
        }

        protected override void OnPrepareStep()
        {
            this.wpfIndicator.StartSlowFlashing(WpfIndicatorColor.Cyan);
            this.wpfTextBlockTask.Text = Localizer.GetString(ManualRestartStrings.MessageExpectingRestart);
            this.wpfButton.IsEnabled = false;
        }

        protected override void OnProcessEvent(TimeEvent e)
        {
            // The device path is compared without regard to case. The HasRunningTask check keeps
            // repeated arrival events from starting a second task on the same port.
            if (e is DeviceWatcher.ChangeEvent && (e as DeviceWatcher.ChangeEvent).Code == DeviceWatcherEventCode.DeviceArrival &&
                (e as DeviceWatcher.ChangeEvent).Device.Equals((this.FindPage<SelectPort>().Port as SingleUsbPort).Path, StringComparison.InvariantCultureIgnoreCase) && !HasRunningTask)
            {
                (this.Task = new ManualRestartTask(this)).Launch();
            }

            if (e is TaskThread.FinishEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Green);
                this.wpfTextBlockTask.Text = Localizer.GetString(ManualRestartStrings.MessageRestartSuccessful);
                base.OnStepCompletion();
            }

            if (e is TaskThread.FailEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Red);
                // The text shown is the message of the exception that Utils.GetExceptionOrigin
                // picks from the task's fault. The full fault goes to OnStepFailure.
                this.wpfTextBlockTask.Text = Utils.GetExceptionOrigin((e as TaskThread.FailEvent).Fault).Message;
                this.wpfButton.IsEnabled = true;
                base.OnStepFailure((e as TaskThread.FailEvent).Fault);
            }
        }

        void OnClick(WpfButtonClick e)
        {
            // PrepareStep drops queued events and restarts the waiting state. The step then waits
            // again for the next device arrival.
            PrepareStep();
            base.OnStepReset();
        }
    }
}
