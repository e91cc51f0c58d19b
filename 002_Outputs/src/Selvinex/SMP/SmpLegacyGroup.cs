namespace Selvinex.SMP
{
    /// <summary>
    /// Gruppenzugehörigkeit der Parameter
    ///
    /// Wird im Rahmen der Legacy-API gerne verwendet. Fällt mit fortschreitender Einführung des echten
    /// SMP-Protokolls weg, da es das Konzept der SmpParamCategory gibt.
    ///
    /// Vom SmpParamGroup leider zu unterscheiden
    /// </summary>
    internal enum SmpLegacyGroup
    {
        /// <summary>
        /// Undefined is 0 and therefore the default. The numbers differ from same-named
        /// SmpParamGroup members: Brake is 7 here and 4 there, so do not cast between the two
        /// enums.
        /// </summary>
        Undefined,
        Device,                 // [Allgemein.Device.* im Dialog]
        Referencing,            // [Allgemein.Referencing.* im Dialog]
        Positioning,            // [Allgemein.Positioning.* im Dialog]
        Motor,                  // [Allgemein.Motor.* im Dialog]
        Controller,             // [Allgemein.Controller.* im Dialog]
        Gear,                   // [Allgemein.Gear.* im Dialog]
        Brake                   // [Allgemein.Brake.* im Dialog]
    }
}
