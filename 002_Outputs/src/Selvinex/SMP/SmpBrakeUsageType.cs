namespace Selvinex.SMP
{
    /// <summary>
    /// Brake usage type
    /// </summary>
    internal enum SmpBrakeUsageType : ushort
    {
        /// <summary>
        /// 16-bit base; BRAKE_USE_NO_USE is 0 and the default.
        /// </summary>
        BRAKE_USE_NO_USE = 0,
        BRAKE_USE_ERROR_ONLY = 1,
        BRAKE_USE_NORMAL = 2,
    }
}
