namespace Selvinex.SMP
{
    /// <summary>
    /// Table of all Can Baud Rates
    /// </summary>
    public enum SmpCanBaud
    {
        /// <summary>
        /// Values are indices 0 to 5, not rates; converting to CanPortBaudRate needs a mapping, not
        /// a cast.
        /// </summary>
        CAN_BAUD_50 = 0,
        CAN_BAUD_100 = 1,
        CAN_BAUD_125 = 2,
        CAN_BAUD_250 = 3,
        CAN_BAUD_500 = 4,
        CAN_BAUD_1000 = 5,
    }
}
