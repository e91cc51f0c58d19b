/*
 * CAN bit rates; each value is the rate itself, e.g. KBaud250 is 250000.
 */
namespace Selvinex.IO
{
    internal enum CanPortBaudRate
    {
        KBaud50 = 50000,
        KBaud100 = 100000,
        KBaud125 = 125000,
        KBaud250 = 250000,
        KBaud500 = 500000,
        KBaud1000 = 1000000
    }
}
