/*
 * Members carry implicit values from DT_NONE = 0 to DT_VAR32 = 15, so their order fixes each
 * number.
 */
namespace Selvinex.SMP
{
    /// <summary>
    /// Datentypen der SMP-Parameter
    /// </summary>
    public enum SmpDataType
    {
        /// <summary>
        /// As value 0, DT_NONE is what a default SmpDataType holds.
        /// </summary>
        DT_NONE,
        DT_UINT8,
        DT_INT8,
        DT_UINT16,
        DT_INT16,
        DT_UINT32,
        DT_INT32,
        DT_UINT64,
        DT_INT64,
        DT_FLOAT,
        DT_DOUBLE,
        DT_STRING,
        DT_BOOL,
        DT_BINARY,
        DT_ENUM,
        DT_VAR32
    }
}
