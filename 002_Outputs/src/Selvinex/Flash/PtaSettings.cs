namespace Selvinex.Flash
{
    using System;
    using System.Diagnostics;
    using Selvinex.Common;
    using Selvinex.IO;
    using Selvinex.SMP;

    /// <summary>
    /// Layout of the PTA settings block starting at offset in data. Mapped fields run from offset+6
    /// to offset+147. Multi-byte values use the host's byte order through BitConverter.
    /// </summary>
    public class PtaSettings : FirmwareSettings
    {
        // Constants
        public const string STRUCTURE_TYPE = "PTA";

        // Construction
        public PtaSettings(byte[] data, int offset)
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
            // The name fills bytes 26 to 33, directly after the three floats at 14 to 25.
            get { return Strings.FromNullTerminated(data, offset + 26, 8); }
            set { Strings.ToNullTerminated(value, data, offset + 26, 8); }
        }

        /// <summary>
        /// Order number of the module.
        /// </summary>
        public override uint OrderNumber
        {
            // Bytes 38 to 41, between OrderNumber and MaxMotorVoltage, are not mapped by this
            // class.
            get { return BitConverter.ToUInt32(data, offset + 34); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 34, 4); }
        }

        /// <summary>
        /// Flashing password of the module.
        /// </summary>
        public override string PasswordFlash
        {
            // Every password field is 14 bytes. These fields are not laid out in property order:
            // 50, 66, 98, 114 and 134, with unmapped gaps between them.
            get { return Strings.FromNullTerminated(data, offset + 98, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 98, 14); }
        }

        /// <summary>
        /// The module's id.
        /// It is used to uniquely identify individual module by host if multiple compatible modules are connected
        /// to the same RS-485 bus.
        /// </summary>
        public byte ModuleId
        {
            get { return data[offset + 6]; }
            set { data[offset + 6] = value; }
        }

        /// <summary>
        /// The module's group number.
        /// It is used to uniquely identify a single module by host over a shared RS-422/485 or CAN bus.
        /// </summary>
        public byte GroupNumber
        {
            get { return data[offset + 7]; }
            set { data[offset + 7] = value; }
        }

        /// <summary>
        /// The serial baud rate.
        /// </summary>
        public ushort BaudRateSerial
        {
            get { return BitConverter.ToUInt16(data, offset + 8); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 8, 2); }
        }

        /// <summary>
        /// The CAN baud rate.
        /// </summary>
        public ushort BaudRateCan
        {
            get { return BitConverter.ToUInt16(data, offset + 10); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 10, 2); }
        }

        /// <summary>
        /// The communication mode (serial, CAN, PROFIBUS ...).
        /// </summary>
        public SmpCommModeType CommunicationMode
        {
            // The raw ushort is cast without a range check, so an unknown value yields an unnamed
            // SmpCommModeType.
            get { return (SmpCommModeType)BitConverter.ToUInt16(data, offset + 12); }
            set { Buffer.BlockCopy(BitConverter.GetBytes((ushort)value), 0, data, offset + 12, 2); }
        }

        /// <summary>
        /// The default jerk value for trajectory generation.
        /// </summary>
        public float DefaultJerk
        {
            // The three trajectory floats occupy 4 bytes each, at 14, 18 and 22.
            get { return BitConverter.ToSingle(data, offset + 14); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 14, 4); }
        }

        /// <summary>
        /// The default velocity value for trajectory generation.
        /// </summary>
        public float DefaultVelocity
        {
            get { return BitConverter.ToSingle(data, offset + 18); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 18, 4); }
        }

        /// <summary>
        /// The default acceleration value for trajectory generation.
        /// </summary>
        public float DefaultAcceleration
        {
            get { return BitConverter.ToSingle(data, offset + 22); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 22, 4); }
        }

        /// <summary>
        /// Maximum motor voltage (only for magnetic drive).
        /// </summary>
        public ushort MaxMotorVoltage
        {
            // Bytes 46 to 49, between MinMotorVoltage and PasswordDiagnostics, are not mapped.
            get { return BitConverter.ToUInt16(data, offset + 42); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 42, 2); }
        }

        /// <summary>
        /// Minimum motor voltage (only for magnetic drive).
        /// </summary>
        public ushort MinMotorVoltage
        {
            get { return BitConverter.ToUInt16(data, offset + 44); }
            set { Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, offset + 44, 2); }
        }

        #region Debug Interface

        /// <summary>
        /// Diagnostics interface password.
        /// </summary>
        public string PasswordDiagnostics
        {
            get { return Strings.FromNullTerminated(data, offset + 50, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 50, 14); }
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

        #endregion

        // Functions
        public override void CopyFrom(FirmwareSettings settings)
        {
            // Copies the 144 bytes from offset+6 through offset+149. That covers every mapped
            // field and leaves bytes 0-5 untouched. A settings object that is not a PtaSettings
            // makes the cast null, and the copy then throws.
            Buffer.BlockCopy((settings as PtaSettings).data, (settings as PtaSettings).offset + 6, data, offset + 6, 144);
        }
    }
}
