namespace Selvinex.SMP
{
    /// <summary>
    /// Table of all possible encoder adc offset
    /// </summary>
    internal enum SmpAdcOffset
    {
        /// <summary>
        /// Values are positions 0 to 8, not offsets: ADC_OFFSET_M500 is 5.
        /// </summary>
        ADC_OFFSET_0,
        ADC_OFFSET_500,
        ADC_OFFSET_1000,
        ADC_OFFSET_1500,
        ADC_OFFSET_2000,
        ADC_OFFSET_M500,
        ADC_OFFSET_M1000,
        ADC_OFFSET_M1500,
        ADC_OFFSET_M2000
    }
}
