using System.IO;
using System.Windows;

using Microsoft.Win32;

using Selvinex.Common;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Sichert die Konfiguration des Moduls vor dem Wechsel der Firmware-Generation in eine Datei.
    /// </summary>
    public partial class BackupConfiguration : WizardPage
    {
        /// <summary>
        /// Datei mit der gesicherten Konfiguration
        /// </summary>
        public string File { get; private set; }

        public BackupConfiguration()
        {
            InitializeComponent();

            this.Description            = Localizer.GetString(BackupConfigurationStrings.StepTitle);
            this.wpfTextBlockInfo1.Text = Localizer.GetString(BackupConfigurationStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text = Localizer.GetString(BackupConfigurationStrings.StepInfo2);
            this.wpfButton.Text         = Localizer.GetEllipsisString(BackupConfigurationStrings.ButtonCaption);
        }

        protected override void OnPrepareStep()
        {
            this.wpfButton.IsEnabled = true;
            // The progress area stays hidden until a file has been chosen and the backup task
            // started.
            this.dockPanel.Visibility = Visibility.Hidden;
        }

        protected override void OnProcessEvent(TimeEvent e)
        {
            // Each message replaces the previous one, so only the latest task message is visible.
            if (e is TaskThread.MessageEvent)
                this.wpfTextBlockTask.Text = (e as TaskThread.MessageEvent).Message;

            if (e is TaskThread.FinishEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Green);
                this.wpfTextBlockTask.Text = Localizer.GetString(BackupConfigurationStrings.MessageBackupSuccessful);
                base.OnStepCompletion();
            }

            if (e is TaskThread.FailEvent)
            {
                this.wpfIndicator.SwitchOn(WpfIndicatorColor.Red);
                this.wpfTextBlockTask.Text = Utils.GetExceptionOrigin((e as TaskThread.FailEvent).Fault).Message;
                // Enabling the button again lets the user choose a file and retry the backup after
                // a failure.
                this.wpfButton.IsEnabled = true;
                base.OnStepFailure((e as TaskThread.FailEvent).Fault);
            }
        }

        void OnClick(WpfButtonClick e)
        {
            // The suggested name is the device name with ':' and '#' replaced by spaces and then
            // trimmed, e.g. "Mod:A#1" becomes "Mod A 1".
            SaveFileDialog dialog = new SaveFileDialog()
            {
                Title = Localizer.GetString(BackupConfigurationStrings.ButtonCaption),
                DefaultExt = "cfg",
                FileName = this.FindPage<SelectModule>().Device.Name.Replace(':', ' ').Replace('#', ' ').Trim(),
            };
            dialog.Filter = Localizer.GetString(BackupConfigurationStrings.SaveDialogFilter, dialog.DefaultExt);
            dialog.InitialDirectory = this.Window.Settings.ConfigurationFolder;

            if (dialog.ShowDialog() == true)
            {
                // The folder setting is shared with RestoreConfiguration, so its open dialog
                // starts where the backup was saved.
                this.Window.Settings.ConfigurationFolder = Path.GetDirectoryName(dialog.FileName);
                // RestoreConfiguration reads this path to preselect the file to restore.
                this.File = dialog.FileName;
                this.wpfButton.IsEnabled = false;
                this.dockPanel.Visibility = Visibility.Visible;
                this.wpfIndicator.StartSlowFlashing(WpfIndicatorColor.Cyan);
                this.wpfTextBlockTask.Text = string.Empty;
                base.OnStepReset();
                (this.Task = new BackupConfigurationTask(this, this.File)).Launch();
            }
        }
    }
}
