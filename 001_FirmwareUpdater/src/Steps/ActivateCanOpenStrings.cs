/*
 * Keys for one wizard step's texts, in the pattern the shown steps pass to Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum ActivateCanOpenStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        ButtonCaption,
        MessageInitializingConnection,
        MessageActivatingCanOpen,
        MessageCanOpenFailed,
        MessageCanOpenActivated
    }
}
