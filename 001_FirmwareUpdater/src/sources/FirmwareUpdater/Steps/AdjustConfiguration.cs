/*
 * Wizard step that runs an AdjustConfigurationTask when its button is pressed and shows the task's
 * progress. Task messages replace the status text. A finish turns the indicator green and
 * completes the step. A failure turns it red, shows the originating exception's message and
 * enables the button again for a retry.
 */
using Selvinex.Common;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    public partial class AdjustConfiguration : WizardPage
    {
        /// <summary>
        /// Fixed neighbours: Back always returns to FlashFirmware and Next always leads to Done.
        /// </summary>
        public override WizardPage PreviousPage { get { return this.FindPage<FlashFirmware>(); } }
        public override WizardPage NextPage { get { return this.FindPage<Done>(); } }
        public AdjustConfiguration()
        {
            this.InitializeComponent();
            this.Description = Localizer.GetString(AdjustConfigurationStrings.StepTitle);
            this.wpfTextBlockInfo1.Text = Localizer.GetString(AdjustConfigurationStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text = Localizer.GetString(AdjustConfigurationStrings.StepInfo2);
            this.wpfButton.Text = Localizer.GetString(AdjustConfigurationStrings.ButtonCaption);
        }
        protected override void OnPrepareStep()
        {
            // Each time the step is entered, the button is ready and the status panel is hidden
            // until a run starts.
            this.wpfButton.IsEnabled = true;
            this.dockPanel.Visibility = System.Windows.Visibility.Hidden;
        }
        protected override void OnProcessEvent(TimeEvent e)
        {
            if (e is TaskThread.FinishEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Green);
                this.OnStepCompletion();
            }
            else if (e is TaskThread.FailEvent)
            {
                this.wpfButton.IsEnabled = true;
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Red);
                // Shows the message of GetExceptionOrigin of the fault; the whole fault is still
                // passed to OnStepFailure.
                this.wpfTextBlockTask.Text = ((TaskThread.FailEvent)e).Fault.GetExceptionOrigin().Message;
                this.OnStepFailure(((TaskThread.FailEvent)e).Fault);
            }
            else if (e is TaskThread.MessageEvent)
                this.wpfTextBlockTask.Text = ((TaskThread.MessageEvent)e).Message;
        }
        private void OnClick(WpfButtonClick e)
        {
            // The button stays disabled while the task runs, so only one task is launched at a
            // time; only a failure enables it again.
            this.wpfButton.IsEnabled = false;
            this.dockPanel.Visibility = System.Windows.Visibility.Visible;
            this.wpfIndicator.StartSlowFlashing(WpfIndicatorColor.Cyan);
            this.wpfTextBlockTask.Text = string.Empty;
            // The step is reset before the new task is created and launched, so the outcome of an
            // earlier run does not carry over.
            this.OnStepReset();
            (this.Task = new AdjustConfigurationTask(this)).Launch();
        }
    }
}
