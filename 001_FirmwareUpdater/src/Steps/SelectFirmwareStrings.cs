/*
 * Keys for one wizard step's texts and messages, in the pattern the shown steps pass to
 * Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum SelectFirmwareStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        ButtonCaption,
        OpenDialogFilter,
        NoSettingsInFile,
        IncompatibleFirmware,
        UnsupportedFirmware,
        UnapprovedFirmware,
        NoArmFirmwareInFile,
        VersionTableLoadError,
        FirmwareLoadError,
        TextBoxLoading,
        UpdateSummary,
        SameFirmware,
        DebugFirmware,
        SpecialFirmware
    }
}
