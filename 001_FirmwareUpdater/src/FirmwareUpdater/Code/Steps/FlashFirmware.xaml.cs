using Selvinex.Common;
using Selvinex.IO;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Schreibt die ausgewählte Firmware in das Modul (bzw. in alle Module des LWA).
    /// </summary>
    public partial class FlashFirmware : WizardPage
    {
        public override WizardPage PreviousPage
        {
            // The backup step lies in between only when SelectFirmware reports an upgrade;
            // otherwise going back leads straight to SelectFirmware.
            get { return this.FindPage<SelectFirmware>().Upgrade ? this.FindPage<BackupConfiguration>() as WizardPage : this.FindPage<SelectFirmware>(); }
        }

        /// <summary>
        /// Über USB muss das Modul von Hand neu gestartet werden, sonst wird die Konfiguration angepasst.
        /// </summary>
        public override WizardPage NextPage
        {
            // The "is" test also matches types derived from SingleUsbPort.
            get { return this.FindPage<SelectPort>().Port is SingleUsbPort ? this.FindPage<ManualRestart>() as WizardPage : this.FindPage<AdjustConfiguration>(); }
        }

        public FlashFirmware()
        {
            InitializeComponent();

            this.Description              = Localizer.GetString(FlashFirmwareStrings.StepTitle);
            this.wpfTextBlockInfo1.Text   = Localizer.GetString(FlashFirmwareStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text   = Localizer.GetString(FlashFirmwareStrings.StepInfo2);
            this.wpfTextBlockCaption.Text = Localizer.GetString(FlashFirmwareStrings.TextBoxCaption);
            this.wpfButton.Text           = Localizer.GetString(FlashFirmwareStrings.ButtonCaption);
        }

        protected override void OnPrepareStep()
        {
            this.wpfButton.IsEnabled = true;
            this.wpfIndicator.SwitchOn(WpfIndicatorColor.Gray);
            // Drops the messages of an earlier run.
            this.wpfTextQueue.Clear();
        }

        protected override void OnProcessEvent(TimeEvent e)
        {
            // Messages are appended rather than replaced, so the whole run stays readable as a
            // log.
            if (e is TaskThread.MessageEvent)
                this.wpfTextQueue.Append((e as TaskThread.MessageEvent).Message);

            if (e is TaskThread.FinishEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Green);
                base.OnStepCompletion();
            }

            if (e is TaskThread.FailEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Red);
                // A failure adds two maroon lines: the general failure text, then the message
                // returned by Utils.GetExceptionOrigin for the fault.
                this.wpfTextQueue.Append(Localizer.GetString(FlashFirmwareStrings.FlashFailed), BrandStyle.BRUSH_MAROON);
                this.wpfTextQueue.Append(Utils.GetExceptionOrigin((e as TaskThread.FailEvent).Fault).Message, BrandStyle.BRUSH_MAROON);
                this.wpfButton.IsEnabled = true;
                base.OnStepFailure((e as TaskThread.FailEvent).Fault);
            }
        }

        void OnClick(WpfButtonClick e)
        {
            // "No" is the default answer. Only an explicit "Yes" starts the flash; any other
            // result leaves the step unchanged.
            if (WpfMessageDialog.Show(Localizer.GetString(FlashFirmwareStrings.ExecutionWarning), this.Description, WpfMessageDialogPicture.Warning,
                WpfMessageDialogButtons.YesNo, WpfMessageDialogResult.No, this.Window) == WpfMessageDialogResult.Yes)
            {
                // After success the button stays disabled. Only a failure or OnPrepareStep enables
                // it again.
                this.wpfButton.IsEnabled = false;
                this.wpfTextQueue.Clear();
                this.wpfIndicator.StartSlowFlashing(WpfIndicatorColor.Cyan);
                base.OnStepReset();
                (this.Task = new FlashFirmwareTask(this)).Launch();
            }
        }
    }
}
