namespace Selvinex.SMP
{
    /// <summary>
    /// Table of all Brake Types
    /// </summary>
    internal enum SmpBrakeType : ushort
    {
        /// <summary>
        /// 16-bit base; BRAKE_TYPE_NONE is 0 and the default.
        /// </summary>
        BRAKE_TYPE_NONE = 0,
        BRAKE_TYPE_MAGNETIC_12V = 1,
        BRAKE_TYPE_MAGNETIC_24V = 2,
        BRAKE_TYPE_MAGNETIC_48V = 3
    }
}
