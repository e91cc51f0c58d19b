using System;
using Selvinex.Common;

namespace Selvinex.Flash
{
    /// <summary>
    /// Class representing the settings structure of PTA firmware with protocol version 4 and higher
    /// (also the flash block of a configuration file, all 214 bytes of the info view structure).
    /// Same layout as PtaSettings: the settings are the 144 bytes from offset 6, before the firmware identifier.
    /// </summary>
    public class SixSettings : FirmwareSettings
    {
        // Constants
        public const string STRUCTURE_TYPE = "SIX";

        /// <summary>
        /// Initializes a new instance of 'SixSettings' on the structure at an offset of the data.
        /// </summary>
        public SixSettings(byte[] data, int offset)
            : base(data, offset)
        {
        }

        // Properties
        public override string StructureType
        {
            get { return STRUCTURE_TYPE; }
        }

        /// <summary>
        /// Name of the module.
        /// </summary>
        public override string ModuleName
        {
            get { return Strings.FromNullTerminated(data, offset + 26, 8); }
            set { Strings.ToNullTerminated(value, data, offset + 26, 8); }
        }

        /// <summary>
        /// Order number of the module.
        /// </summary>
        public override uint OrderNumber
        {
            get { return BitConverter.ToUInt32(data, offset + 34); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 34, 4); }
        }

        /// <summary>
        /// Flashing password of the module.
        /// </summary>
        public override string PasswordFlash
        {
            get { return Strings.FromNullTerminated(data, offset + 98, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 98, 14); }
        }

        /// <summary>
        /// Profi interface password.
        /// </summary>
        public string PasswordProfi
        {
            get { return Strings.FromNullTerminated(data, offset + 66, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 66, 14); }
        }

        /// <summary>
        /// Advanced interface password.
        /// </summary>
        public string PasswordAdvanced
        {
            get { return Strings.FromNullTerminated(data, offset + 114, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 114, 14); }
        }

        /// <summary>
        /// Root interface password.
        /// </summary>
        public string PasswordRoot
        {
            get { return Strings.FromNullTerminated(data, offset + 134, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 134, 14); }
        }

        // Functions
        public override void CopyFrom(FirmwareSettings settings)
        {
            Buffer.BlockCopy((settings as SixSettings).data, (settings as SixSettings).offset + 6, data, offset + 6, 144);
        }
    }
}
