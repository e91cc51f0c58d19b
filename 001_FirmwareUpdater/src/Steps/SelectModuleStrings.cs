/*
 * Keys for one wizard step's texts, as used with Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum SelectModuleStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        ComboBoxCaption,
        SymbolButtonHint,
        ScanWarning
    }
}
