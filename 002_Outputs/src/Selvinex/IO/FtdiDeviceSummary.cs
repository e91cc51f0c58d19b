/*
 * One entry of a device listing: index, vendor and product ids, chip, serial and description.
 */
namespace Selvinex.IO
{
    internal struct FtdiDeviceSummary
    {
        public byte Index;
        public ushort Vid;
        public ushort Pid;
        public string Chip;
        public string Serial;
        public string Description;
    }
}
