/*
 * Keys for one wizard step's texts, including a save dialog filter, in the pattern the shown steps
 * pass to Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum BackupConfigurationStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        ButtonCaption,
        SaveDialogFilter,
        MessageInitializingConnection,
        MessageLoadingSpecification,
        MessageReadingParameters,
        MessageReadParametersFailed,
        MessageSavingConfiguration,
        MessageSaveConfigurationFailed,
        MessageBackupSuccessful
    }
}
