/*
 * Holds a Profibus slave's last input bytes alongside the address, ident number and lengths kept
 * by ProfibusSlave.
 */
using Selvinex.Common;

namespace Selvinex.IO
{
    internal class SiemensProfibusSlave : ProfibusSlave
    {
        private byte[] data;

        /// <summary>
        /// Takes input before output but passes output, then input, to the base constructor.
        /// </summary>
        public SiemensProfibusSlave(byte address, ushort identNumber, byte inputLength, byte outputLength)
            : base(address, identNumber, outputLength, inputLength)
        {
        }

        /// <summary>
        /// Null while SiemensProfibus treats the slave as disconnected; otherwise holds the latest
        /// input bytes.
        /// </summary>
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
