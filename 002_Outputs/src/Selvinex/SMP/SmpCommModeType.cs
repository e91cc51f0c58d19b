/*
 * Communication modes, implicitly numbered 0 to 8 in declaration order.
 */
namespace Selvinex.SMP
{
    public enum SmpCommModeType
    {
        COMM_MODE_AUTO,
        COMM_MODE_RS232,
        COMM_MODE_CAN,
        COMM_MODE_PROFI_BUS,
        COMM_MODE_RS232_NO_IMPULSE_MESSAGE,
        COMM_MODE_CANOPEN,
        /// <summary>
        /// Has value 6; a default-initialized mode is COMM_MODE_AUTO (0), not this one.
        /// </summary>
        COMM_MODE_NONE,
        COMM_MODE_ANYBUS,
        COMM_MODE_USB
    }
}
