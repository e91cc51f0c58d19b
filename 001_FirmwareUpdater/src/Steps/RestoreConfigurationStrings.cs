/*
 * Keys for one wizard step's texts, including an open dialog filter, in the pattern the shown
 * steps pass to Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum RestoreConfigurationStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        ButtonCaption,
        OpenDialogFilter,
        MessageInitializingConnection,
        MessageLoadingSpecification,
        MessageLoadingConfiguration,
        MessageLoadConfigurationFailed,
        MessageWrongChecksum,
        MessageWrongSerialNumber,
        MessageWritingConfiguration,
        MessageRebootingModule,
        MessageRestoreSuccessful
    }
}
