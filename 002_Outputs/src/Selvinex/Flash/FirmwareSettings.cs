using System.Text;
using Selvinex.Common;

namespace Selvinex.Flash {
    /// <summary>
    /// Class representing the 'FirmwareSettings' structure.
    /// </summary>
    public abstract class FirmwareSettings {
        /// <summary>
        /// Fields are read and written in place in this shared buffer, so setters change the
        /// caller's array directly. Fields common to all layouts sit at fixed offsets here, while
        /// layout-specific ones are abstract.
        /// </summary>
        protected byte[] data;
        protected int offset;

        /// <summary>
        /// Initialize a new instance of 'FirmwareSettings'
        /// </summary>
        protected FirmwareSettings(byte[] data, int offset) {
            this.data = data;
            this.offset = offset;
        }

        /// <summary>
        /// Get the type of the data structure in current use.
        /// </summary>
        public abstract string StructureType { get; }
        /// <summary>
        /// Gets or sets the product name of the module.
        /// </summary>
        public abstract string ModuleName { get; set; }
        /// <summary>
        /// Gets or sets the upper maximum value of the logical power supply.
        /// </summary>
        public ushort MaxLogicVoltage {
            get { return System.BitConverter.ToUInt16(data, offset + 46); }
            set { var bytes = System.BitConverter.GetBytes(value); System.Buffer.BlockCopy(bytes, 0, data, offset + 46, 2); }
        }
        /// <summary>
        /// Gets or sets the lower minimum of the logical power supply.
        /// </summary>
        public ushort MinLogicVoltage {
            get { return System.BitConverter.ToUInt16(data, offset + 48); }
            set { var bytes = System.BitConverter.GetBytes(value); System.Buffer.BlockCopy(bytes, 0, data, offset + 48, 2); }
        }
        /// <summary>
        /// Gets or sets the order number.
        /// </summary>
        public abstract uint OrderNumber { get; set; }
        /// <summary>
        /// Gets or sets the customer option.
        /// </summary>
        public string CustomerOption {
            // Reading and writing both use the same four bytes at +130.
            get { return Strings.FromNullTerminated(data, offset + 130, 4); }
            set { Strings.ToNullTerminated(value, data, offset + 130, 4); }
        }
        /// <summary>
        /// Gets or sets the password required for unlocking the flash and uploading the program.
        /// </summary>
        public abstract string PasswordFlash { get; set; }

        /// <summary>
        /// The argument is typed as the base class, so an implementation can receive any derived
        /// layout.
        /// </summary>
        public abstract void CopyFrom(FirmwareSettings settings);
    }
}
