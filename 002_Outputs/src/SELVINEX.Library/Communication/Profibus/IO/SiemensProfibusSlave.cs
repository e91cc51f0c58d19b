using Selvinex.Common;

namespace Selvinex.IO
{
    internal class SiemensProfibusSlave : ProfibusSlave
    {
        private byte[] data;

        public byte[] Data
        {
            get
            {
                return this.data;
            }

            set
            {
                this.data = value;
            }
        }
    }
}
