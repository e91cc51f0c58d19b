namespace Selvinex.SMP
{
    /// <summary>
    /// Allgemeine Gruppenzuordnung von Parameterwerten
    ///
    /// Vom SmpLegacyGroup leider zu unterscheiden
    /// </summary>
    public enum SmpParamGroup
    {
        /// <summary>
        /// None is 0 and the default. Motor is 1 here but 4 in SmpLegacyGroup, so the two enums do
        /// not convert by number.
        /// </summary>
        None,
        Motor,
        Voltage,
        Gear,
        Brake,
        Referencing,
        Controller,
        Positioning,
        Device,
        Communication,
        Ethernet,
        Common,
        Information,
        OTP
    }
}
