/*
 * Two settings views that read and write fixed-position fields inside a byte array, starting at
 * the offset given to their constructors, one for the "DDF-I" structure and one for the "EAMV"
 * structure. Both place ModuleName, OrderNumber, PasswordFlash and the two baud rates at the same
 * positions, so code working through FirmwareSettings can use either. Each getter decodes straight
 * from the array and each setter encodes back into it, so changes land in the shared buffer at
 * once. CopyFrom moves one 144-byte block between two views of the same class.
 */
using System;
using System.Text;

using Selvinex.Common;
using Selvinex.SMP;

namespace Selvinex.Flash
{
    /// <summary>
    /// Layout for "DDF-I". Positions are relative to offset, so the array must hold at least offset
    /// + 150 bytes for CopyFrom to work.
    /// </summary>
    internal class DdfiSettings : FirmwareSettings
    {
        #region Constants

        public const string STRUCTURE_TYPE = "DDF-I";

        #endregion

        #region Construction

        public DdfiSettings(byte[] data, int offset)
            : base(data, offset)
        {
        }

        #endregion

        #region Properties

        public override string StructureType { get { return STRUCTURE_TYPE; } }

        public override string ModuleName
        {
            // The 8-byte text field covers bytes 26..33 and ends where OrderNumber begins at 34.
            get { return Strings.FromNullTerminated(data, offset + 26, 8); }
            set { Strings.ToNullTerminated(value, data, offset + 26, 8); }
        }

        public override uint OrderNumber
        {
            // BitConverter uses the host's byte order, so the stored bytes match only a device
            // with the same endianness.
            get { return BitConverter.ToUInt32(data, offset + 34); }
            set
            {
                // Encodes the value to 4 bytes and overwrites bytes 34..37 in place. The other
                // numeric setters follow the same pattern with their own width.
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 34, 4);
            }
        }

        public override string PasswordFlash
        {
            get { return Strings.FromNullTerminated(data, offset + 98, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 98, 14); }
        }

        /// <summary>
        /// WriteAccessCount sits at bytes 0..1, outside the range CopyFrom transfers, so copying
        /// settings leaves it unchanged.
        /// </summary>
        public UInt16 WriteAccessCount
        {
            get { return BitConverter.ToUInt16(data, offset + 0); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 0, 2);
            }
        }

        public UInt16 BaudRateSerial
        {
            get { return BitConverter.ToUInt16(data, offset + 8); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 8, 2);
            }
        }

        public UInt16 BaudRateCan
        {
            get { return BitConverter.ToUInt16(data, offset + 10); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 10, 2);
            }
        }

        public float MaxTemperature
        {
            // Each temperature is a 4-byte single: MaxTemperature uses 14..17 and MinTemperature
            // uses 18..21.
            get { return BitConverter.ToSingle(data, offset + 14); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 14, 4);
            }
        }

        public float MinTemperature
        {
            get { return BitConverter.ToSingle(data, offset + 18); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 18, 4);
            }
        }

        public UInt32 LifeSignTime
        {
            // LifeSignTime (38..41) and LifeSignId (42..43) come right after OrderNumber.
            get { return BitConverter.ToUInt32(data, offset + 38); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 38, 4);
            }
        }

        public UInt16 LifeSignId
        {
            get { return BitConverter.ToUInt16(data, offset + 42); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 42, 2);
            }
        }
        #endregion

        #region Overrides

        public override void CopyFrom(FirmwareSettings settings)
        {
            // Copies bytes 6..149 of the source view into the same positions of this view. With
            // source offset 10 and this offset 0, source bytes 16..159 land at 6..149. The source
            // must be a DdfiSettings: for any other type the as-cast yields null and the access
            // throws NullReferenceException.
            Buffer.BlockCopy((settings as DdfiSettings).data, (settings as DdfiSettings).offset + 6, this.data, this.offset + 6, 144);
        }

        #endregion
    }

    /// <summary>
    /// Layout for "EAMV". It shares ModuleName, OrderNumber, PasswordFlash and the baud-rate
    /// positions with DdfiSettings but adds single-byte ids and more password slots.
    /// </summary>
    internal class EamvSettings : FirmwareSettings
    {
        #region Constants
        
        public const string STRUCTURE_TYPE = "EAMV";

        #endregion

        #region Construction

        public EamvSettings(byte[] data, int offset)
            : base(data, offset)
        {
        }

        #endregion

        #region Properties

        public override string StructureType { get { return STRUCTURE_TYPE; } }

        public override string ModuleName
        {
            get { return Strings.FromNullTerminated(data, offset + 26, 8); }
            set { Strings.ToNullTerminated(value, data, offset + 26, 8); }
        }

        public override uint OrderNumber
        {
            get { return BitConverter.ToUInt32(data, offset + 34); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 34, 4);
            }
        }

        public override string PasswordFlash
        {
            get { return Strings.FromNullTerminated(data, offset + 98, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 98, 14); }
        }

        public byte ModuleId
        {
            // ModuleId (byte 6) and GroupNumber (byte 7) are the first bytes that CopyFrom
            // transfers.
            get { return data[offset + 6]; }
            set { data[offset + 6] = value; }
        }

        public byte GroupNumber
        {
            get { return data[offset + 7]; }
            set { data[offset + 7] = value; }
        }

        public UInt16 BaudRateSerial
        {
            get { return BitConverter.ToUInt16(data, offset + 8); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 8, 2);
            }
        }

        public UInt16 BaudRateCan
        {
            get { return BitConverter.ToUInt16(data, offset + 10); }
            set
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Buffer.BlockCopy(buffer, 0, data, offset + 10, 2);
            }
        }

        public SmpCommModeType CommunicationMode
        {
            // The 2-byte value is cast without checking, so a number with no matching
            // SmpCommModeType member still comes back as an enum value.
            get { return (SmpCommModeType)BitConverter.ToUInt16(data, offset + 12); }
            set
            {
                byte[] buffer = BitConverter.GetBytes((ushort)value);
                Buffer.BlockCopy(buffer, 0, data, offset + 12, 2);
            }
        }

        public String PasswordDiagnostics
        {
            // Each password slot is 14 bytes: Diagnostics 50..63, Profi 66..79, Flash 98..111,
            // Advanced 114..127, Root 134..147.
            get { return Strings.FromNullTerminated(data, offset + 50, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 50, 14); }
        }

        public String PasswordProfi
        {
            get { return Strings.FromNullTerminated(data, offset + 66, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 66, 14); }
        }

        public String PasswordAdvanced
        {
            get { return Strings.FromNullTerminated(data, offset + 114, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 114, 14); }
        }

        public String PasswordRoot
        {
            get { return Strings.FromNullTerminated(data, offset + 134, 14); }
            set { Strings.ToNullTerminated(value, data, offset + 134, 14); }
        }

        #endregion

        #region Overrides

        public override void CopyFrom(FirmwareSettings settings)
        {
            // This uses the same 144-byte range as DdfiSettings, so it carries all password slots,
            // ModuleId and GroupNumber, but not bytes 0..5. A source of any other type throws
            // NullReferenceException.
            Buffer.BlockCopy((settings as EamvSettings).data, (settings as EamvSettings).offset + 6, this.data, this.offset + 6, 144);
        }

        #endregion
    }
}
