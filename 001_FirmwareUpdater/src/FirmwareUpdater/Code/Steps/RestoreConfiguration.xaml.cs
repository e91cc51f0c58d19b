using System.IO;
using System.Windows;

using Microsoft.Win32;

using Selvinex.Common;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Schreibt die gesicherte Konfiguration in das Modul mit der neuen Firmware zurück.
    /// </summary>
    public partial class RestoreConfiguration : WizardPage
    {
        public override WizardPage NextPage
        {
            // This step always leads to Done.
            get { return this.FindPage<Done>(); }
        }

        public RestoreConfiguration()
        {
            InitializeComponent();

            this.Description            = Localizer.GetString(RestoreConfigurationStrings.StepTitle);
            this.wpfTextBlockInfo1.Text = Localizer.GetString(RestoreConfigurationStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text = Localizer.GetString(RestoreConfigurationStrings.StepInfo2);
            this.wpfButton.Text         = Localizer.GetEllipsisString(RestoreConfigurationStrings.ButtonCaption);
        }

        protected override void OnPrepareStep()
        {
            this.wpfButton.IsEnabled = true;
            // The progress area stays hidden until a file has been chosen and the restore task
            // started.
            this.dockPanel.Visibility = Visibility.Hidden;
        }

        protected override void OnProcessEvent(TimeEvent e)
        {
            // Each message replaces the previous one, so only the latest is shown.
            if (e is TaskThread.MessageEvent)
                this.wpfTextBlockTask.Text = (e as TaskThread.MessageEvent).Message;

            if (e is TaskThread.FinishEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Green);
                this.wpfTextBlockTask.Text = Localizer.GetString(RestoreConfigurationStrings.MessageRestoreSuccessful);
                base.OnStepCompletion();
            }

            if (e is TaskThread.FailEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Red);
                this.wpfTextBlockTask.Text = Utils.GetExceptionOrigin((e as TaskThread.FailEvent).Fault).Message;
                // Enabling the button again allows another file to be chosen after a failed
                // restore.
                this.wpfButton.IsEnabled = true;
                base.OnStepFailure((e as TaskThread.FailEvent).Fault);
            }
        }

        void OnClick(WpfButtonClick e)
        {
            // The file saved by BackupConfiguration in this session is preselected. If no backup
            // was saved, its File is still null. The user may pick any other file.
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Title = Localizer.GetString(RestoreConfigurationStrings.ButtonCaption),
                DefaultExt = "cfg",
                FileName = this.FindPage<BackupConfiguration>().File,
            };
            dialog.Filter = Localizer.GetString(RestoreConfigurationStrings.OpenDialogFilter, dialog.DefaultExt);
            dialog.InitialDirectory = this.Window.Settings.ConfigurationFolder;

            if (dialog.ShowDialog() == true)
            {
                // Stores the folder in the same setting the backup dialog uses.
                this.Window.Settings.ConfigurationFolder = Path.GetDirectoryName(dialog.FileName);
                this.wpfButton.IsEnabled = false;
                this.dockPanel.Visibility = Visibility.Visible;
                this.wpfIndicator.StartSlowFlashing(WpfIndicatorColor.Cyan);
                this.wpfTextBlockTask.Text = string.Empty;
                base.OnStepReset();
                (this.Task = new RestoreConfigurationTask(this, dialog.FileName)).Launch();
            }
        }
    }
}
