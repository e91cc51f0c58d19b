/*
 * Keys for one wizard step's texts, in the pattern used with Localizer.GetString.
 */
namespace FirmwareUpdater.Steps
{
    enum WelcomeStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2
    }
}
