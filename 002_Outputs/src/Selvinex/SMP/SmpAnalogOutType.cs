namespace Selvinex.SMP
{
    /// <summary>
    /// possible Analog out Modes
    /// </summary>
    internal enum SmpAnalogOutType
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers.
        /// </summary>
        ANALOG_OUT_NONE = 0,
        ANALOG_OUT_POS = 1,
        ANALOG_OUT_SPEED = 2,
        ANALOG_OUT_CURRENT = 3,
        ANALOG_OUT_MAX = 4,
    }
}
