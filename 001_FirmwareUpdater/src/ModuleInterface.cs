namespace FirmwareUpdater
{
    public enum ModuleInterfaceProductGroup
    {
        Unknown = 0,
        PTA = 1,
        V6R = 2,
        LWA = 3
    }
}
