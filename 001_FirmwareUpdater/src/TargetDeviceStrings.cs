/*
 * Two sets of keys for localized texts. ModuleInterface passes ModuleInterfaceStrings members to
 * Localizer.GetString, with the module address and, depending on the message, the parameter code
 * and the error or the code that came back.
 */
namespace FirmwareUpdater
{
    enum TargetDeviceStrings
    {
        ModuleInfo1,
        ModuleInfo2,
        ModuleInfo3,
        ModuleInfo4,
        UnsupportedCommunication,
        InformationIncomplete
    }

    enum ModuleInterfaceStrings
    {
        ResponseWithAnother,
        ReadWithError,
        WriteWithError,
        ReadNotProtocolCompliant,
        WriteNotProtocolCompliant,
        NoSuitableSpecification,
        WrongDataType,
        NoCommunicationAfterReboot,
        RebootFailed        
    }
}
