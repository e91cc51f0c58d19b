/*
 * Holds a drive module's whole configuration record as one packed binary struct, converts it to
 * and from raw bytes, and turns it into labelled, localized rows for display. Bytes come in
 * through the Create overloads (array, array with offset, or stream) and go out through ToBytes,
 * both through Bytes helpers and the marshaled layout whose size is DATA_LENGTH. The record ends
 * with two 16-bit checksums: AdjustChecksums recomputes both for a given firmware number, and
 * ValidCrc checks the outer one against the current bytes. The unit properties map
 * Device.UnitSystem to localized unit text, and GenerateParameterList uses them to attach units to
 * the values it formats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Sequential layout with Pack = 1 places the marshaled fields in declaration order with no
    /// padding, so the last four bytes are DataCrc16 followed by Crc16; the checksum lengths below
    /// rely on that. Adding, removing or reordering fields changes DATA_LENGTH and the byte image,
    /// so byte data in the old layout would no longer line up.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable()]
    internal struct PtaConfiguration
    {
        /// <summary>
        /// Marshaled size in bytes, computed once when the type is first used; every Create,
        /// checksum length and stream read is sized from it.
        /// </summary>
        public static int DATA_LENGTH = Marshal.SizeOf(typeof(PtaConfiguration));
        /// <summary>
        /// The sections appear in the byte image in this field order; each section's inner layout
        /// comes from its own type.
        /// </summary>
        public PtaConfigurationDeviceSettings Device;
        public PtaConfigurationMotorSettings Motor;
        public PtaConfigurationGearSettings Gear;
        public PtaConfigurationBrakeSettings Brake;
        public PtaConfigurationPosSystemSettings PosSystem;
        public PtaConfigurationExtendedSettings Extended;
        /// <summary>
        /// Inner checksum, computed by AdjustChecksums over a copy of the record with volatile
        /// fields cleared; it covers all bytes before itself.
        /// </summary>
        public UInt16 DataCrc16;
        /// <summary>
        /// Outer checksum over every byte before it, DataCrc16 included; ValidCrc compares against
        /// this value.
        /// </summary>
        public UInt16 Crc16;
        public bool ValidCrc
        {
            get
            {
                // Re-serializes the current values and checksums the range from 0 with length
                // DATA_LENGTH - 2, which leaves out only Crc16 itself. Any field change after
                // AdjustChecksums, DataCrc16 included, makes this false until AdjustChecksums runs
                // again.
                return Crc16 == Bytes.Crc16(ToBytes(), 0, DATA_LENGTH - 2);
            }
        }

        public bool IntegerUnits
        {
            get
            {
                // Compares the enum's underlying values, so it is true for every UnitSystem value
                // declared above UNIT_INTERN and false for UNIT_INTERN and anything below it;
                // CurrentUnit and TimeUnit choose between their two units on this.
                return Device.UnitSystem > SmpUnitType.UNIT_INTERN;
            }
        }

        public string RangeUnit
        {
            get
            {
                // Ten unit systems map to a unit code; any other UnitSystem value yields an empty
                // string rather than an exception, so a row formatted with it shows no unit.
                switch (Device.UnitSystem)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetre);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.Metre);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.Inch);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.Rad);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.Degree);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.Rotation);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetre);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegree);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInch);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegree);
                    default:
                        return string.Empty;
                }
            }
        }

        public string VelocityUnit
        {
            get
            {
                // Same case set as RangeUnit, each mapped to its PerSecond code; unlisted values
                // give an empty string.
                switch (Device.UnitSystem)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond);
                    default:
                        return string.Empty;
                }
            }
        }

        public string AccelerationUnit
        {
            get
            {
                // Same case set as RangeUnit, each mapped to its PerSecond2 code; unlisted values
                // give an empty string.
                switch (Device.UnitSystem)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond2);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond2);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond2);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond2);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond2);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond2);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond2);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond2);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond2);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond2);
                    default:
                        return string.Empty;
                }
            }
        }

        public string JerkUnit
        {
            get
            {
                // Same case set as RangeUnit, each mapped to its PerSecond3 code; unlisted values
                // give an empty string.
                switch (Device.UnitSystem)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond3);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond3);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond3);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond3);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond3);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond3);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond3);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond3);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond3);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond3);
                    default:
                        return string.Empty;
                }
            }
        }

        public string CurrentUnit
        {
            get
            {
                // Milliampere when IntegerUnits is true, ampere otherwise; used for the MaxCur,
                // NomCur and MaxMeasureCurrent rows.
                return Localizer.GetString(IntegerUnits ? SmpUnitCode.MilliAmpere : SmpUnitCode.Ampere);
            }
        }

        public string TimeUnit
        {
            get
            {
                // Microsecond when IntegerUnits is true, millisecond otherwise; used for the
                // reference and brake timeout rows.
                return Localizer.GetString(IntegerUnits ? SmpUnitCode.MicroSecond : SmpUnitCode.MilliSecond);
            }
        }

        public static PtaConfiguration Create(byte[] data, int offset)
        {
            // Maps the marshaled layout onto the bytes starting at offset, so the caller must
            // supply at least DATA_LENGTH bytes from there. The checksums are read as stored and
            // not tested here; callers use ValidCrc for that.
            return (PtaConfiguration)Bytes.ToStructure(data, offset, typeof(PtaConfiguration));
        }

        public static PtaConfiguration Create(byte[] data)
        {
            return Create(data, 0);
        }

        public static PtaConfiguration Create(Stream stream)
        {
            // Reads up to DATA_LENGTH bytes and advances the stream by the count read;
            // BinaryReader.ReadBytes returns fewer bytes if the stream ends first, and that
            // shorter array is passed on as is. The reader is not disposed, so the stream stays
            // open for the caller.
            return Create(new BinaryReader(stream).ReadBytes(DATA_LENGTH));
        }

        public byte[] ToBytes()
        {
            // Produces the marshaled byte image of the current values, both checksum fields
            // included as they now stand; ValidCrc and AdjustChecksums checksum this output.
            return Bytes.FromStructure(this);
        }

        /// <summary>
        /// Recomputes DataCrc16 and Crc16 for the given firmware number without changing any other
        /// field of this instance. Because this is a struct, the new checksums land only in the
        /// variable the method is called on; calling it on a copy, such as a value returned from a
        /// property, leaves the original unchanged.
        /// </summary>
        public void AdjustChecksums(UInt16 firmware)
        {
            // Assigning a struct copies it, so every field cleared below is cleared only in this
            // local copy; the cleared values feed DataCrc16 while the instance keeps its real
            // values.
            PtaConfiguration config = this;
            // Firmware 100–124 or 900–927 clears these five controller terms. For example,
            // firmware 120 takes this branch and also matches the 100–150, 100–131, 100–141 and
            // 100–150 blocks further down, so it clears the most fields of any number.
            if ((firmware >= 100 && firmware <= 124) || (firmware >= 900 && firmware <= 927))
            {
                config.Device.Controller.TdCurrent = 0;
                config.Device.Controller.KcCurrent = 0;
                config.Device.Controller.TdSpeed = 0;
                config.Device.Controller.KcSpeed = 0;
                config.Device.Controller.TnPos = 0;
            }
            else if ((firmware >= 130 && firmware <= 131) || (firmware >= 930 && firmware <= 932))
            {
                // Firmware 130–131 or 930–932 clears the same terms except TnPos, so TnPos still
                // counts toward DataCrc16 for those numbers.
                config.Device.Controller.TdCurrent = 0;
                config.Device.Controller.KcCurrent = 0;
                config.Device.Controller.TdSpeed = 0;
                config.Device.Controller.KcSpeed = 0;
            }
            else
            {
                // Reached by every firmware outside both ranges above, for example 945 or 200;
                // these clear PosSystem.Dummy but keep the controller terms in the checksum.
                config.PosSystem.Dummy = false;
            }

            // Firmware 100–150 or 900–952 also leaves ReferenceWithIndex and CommutationMode out
            // of the checksum; firmware 945 matches here but none of the later ranged blocks.
            if ((firmware >= 100 && firmware <= 150) || (firmware >= 900 && firmware <= 952))
            {
                config.PosSystem.ReferenceWithIndex = false;
                config.PosSystem.CommutationMode = 0;
            }

            // Cleared for every firmware, so differences in these fields, such as serial numbers,
            // identifiers and offsets, never change DataCrc16.
            config.Motor.Dummy = 0;
            config.Motor.Crc = 0;
            config.Brake.Dummy = 0;
            config.Brake.Crc = 0;
            config.PosSystem.Offset = 0;
            config.PosSystem.AdcOffset = 0;
            config.PosSystem.RefOffset = 0;
            config.PosSystem.IndexRefSwitchDist = 0;
            config.PosSystem.Dummy2 = 0;
            config.Device.Reference.DistFromIndex = 0;
            config.Device.Reference.Offset = 0;
            config.Device.Controller.PosSystemSerNo = 0;
            config.Device.Controller.BrakeSerNo = 0;
            config.Device.Controller.DeviceSerNo = 0;
            config.Device.Controller.MotorSerNo = 0;
            config.Device.Controller.GearSerNo = 0;
            config.Device.EepromVersion = 0;
            config.Device.Id = 0;
            config.Device.Group = 0;

            config.Device.OffsetPhaseA = 0;
            config.Device.OffsetPhaseB = 0;

            if ((firmware >= 100 && firmware <= 131) || (firmware >= 900 && firmware <= 932))
            {
                // Narrower than the 100–150 range above: firmware 131 clears these three terms,
                // while firmware 140 keeps them in the checksum.
                config.Extended.TdPos = 0;
                config.Extended.KcPos = 0;
                config.Extended.KpFeedForward = 0;
            }

            if ((firmware >= 100 && firmware <= 141) || (firmware >= 900 && firmware <= 940))
            {
                // Firmware 100–141 or 900–940; firmware 945 falls outside and so keeps these two
                // in the checksum.
                config.Extended.OvershootDeltaPos = 0;
                config.Extended.MaxMeasureCurrent = 0;
            }

            if ((firmware >= 100 && firmware <= 150))
            {
                // Only the 100–150 range applies here; unlike the blocks above, no 900-series
                // number clears KsFeedForward.
                config.Extended.KsFeedForward = 0;
            }

            {
                // This braced block has no condition, so these extended and master/slave fields
                // are cleared for every firmware, including numbers outside all ranges such as
                // 200.
                config.Extended.High = 0;
                config.Extended.Low = 0;
                config.Extended.MasterSlaveMotor.SingleBit = 0;
                config.Extended.MasterSlaveMotor.MultiBit = 0;
                config.Extended.MasterSlaveMotor.Ratio = 0;
                config.Extended.MasterSlaveMotor.Mode = 0;
                config.Extended.MasterSlaveMotor.Dummy = 0;
            }

            // Checksums the cleared copy over length DATA_LENGTH - 4, which leaves out both
            // checksum fields, and stores the result on this instance rather than on the copy.
            DataCrc16 = Bytes.Crc16(config.ToBytes(), 0, DATA_LENGTH - 4);
            // Must run after the line above: it serializes this instance, whose bytes now hold the
            // new DataCrc16, over length DATA_LENGTH - 2. With the two lines swapped, Crc16 would
            // cover the old DataCrc16 and ValidCrc would then report false.
            Crc16 = Bytes.Crc16(ToBytes(), 0, DATA_LENGTH - 2);
        }

        /// <summary>
        /// Builds the display rows in group order Device, Referencing, Positioning, Motor,
        /// Controller, Gear, Brake; each row carries a parameter id, the formatted value text, unit
        /// text, the user level it belongs to and its group. Some rows appear only when other
        /// settings make them apply, so the row count varies. Values come from the instance as
        /// stored, not from the cleared copy AdjustChecksums builds.
        /// </summary>
        public PtaConfigurationSingleSetting[] GenerateParameterList()
        {
            List<PtaConfigurationSingleSetting> result = new List<PtaConfigurationSingleSetting>();
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SerialDevice, Device.Controller.DeviceSerNo.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Device));
            // Enum values become text through Localizer, so the shown text follows the current
            // localization rather than the enum member names.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.UnitSystem, Localizer.GetString(Device.UnitSystem), string.Empty, SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Communication, Localizer.GetString(Device.CommMode), string.Empty, SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Id, Device.Id.ToString(), string.Empty, SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.ModuleGroup, Device.Group.ToString(), string.Empty, SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            // A stored 11520 is shown as 115200; every other baud value is shown as stored, so
            // 9600 stays 9600.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Rs232Baud, (Device.Rs232Baud == 11520 ? 115200 : Device.Rs232Baud).ToString(), Localizer.GetString(SmpUnitCode.Baud), SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CanBaud, Device.CanBaud.ToString(), Localizer.GetString(SmpUnitCode.KiloBit), SmpUserType.USER_DEFAULT, SmpLegacyGroup.Device));
            // Booleans are shown through Localizer.GetBooleanString rather than bool.ToString, so
            // they are localized too.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.ProgramStartFromEEPROM, Localizer.GetBooleanString(Device.StartFromEeprom), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.InvertMotor, Localizer.GetBooleanString(Device.InvertMotorDir), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.InvertPosSystem, Localizer.GetBooleanString(Device.InvertPosSystem), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosRampType, Localizer.GetString(Device.PosRampType), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Endless, Localizer.GetBooleanString(Device.Endless), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.DigitalInUsage, Localizer.GetString(Device.DigitalInUsage), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.DigitalOutUsage, Localizer.GetString(Device.DigitalOutUsage), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            if (!Device.Endless)
            {
                // Position limits are listed only when Endless is false. The format groups
                // thousands and shows up to five decimals without trailing zeros, so 1234.5
                // becomes 1,234.5 and 0.1234567 becomes 0.12346 under a culture using comma and
                // dot; the separators follow the current culture.
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MinPosition, Device.MinPos.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxPosition, Device.MaxPos.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TowError, Device.TowError.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Device));
            // This format always shows exactly one decimal, so 25 becomes 25.0 and 25.06 becomes
            // 25.1.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MinTemperature, Device.MinTemp.ToString("#,##0.0"), Localizer.GetString(SmpUnitCode.Celsius), SmpUserType.USER_ADVANCED, SmpLegacyGroup.Device));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxTemperature, Device.MaxTemp.ToString("#,##0.0"), Localizer.GetString(SmpUnitCode.Celsius), SmpUserType.USER_ADVANCED, SmpLegacyGroup.Device));
            // UseIndex reads PosSystem.ReferenceWithIndex, one of the fields AdjustChecksums
            // clears in its copy for firmware 100–150 or 900–952; the value shown here is the
            // stored one.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TypeReference, Localizer.GetString(Device.Reference.Type), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.UseIndex, Localizer.GetBooleanString(PosSystem.ReferenceWithIndex), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            // Distance from index is listed only for the two index encoder types.
            if (PosSystem.Type == SmpPosType.POS_ENCODER_INDEX || PosSystem.Type == SmpPosType.POS_ENCODER_DIFF_INDEX)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.DistanceFromIndex, Device.Reference.DistFromIndex.ToString(), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Referencing));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MoveZeroAfterReferenced, Localizer.GetBooleanString(Device.MoveZeroAfterReferencing), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxReferenceCurrent, Device.Reference.Current.ToString(), Localizer.GetString(SmpUnitCode.Percent), SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            // Reference velocity and acceleration are listed when MoveZeroAfterReferencing is
            // false; when it is true they are still listed for the four REF_CURRENT reference
            // types.
            if (!Device.MoveZeroAfterReferencing || Device.Reference.Type == SmpReferenceType.REF_CURRENT_LEFT || Device.Reference.Type == SmpReferenceType.REF_CURRENT_RIGHT || Device.Reference.Type == SmpReferenceType.REF_CURRENT_LEFT_DIST || Device.Reference.Type == SmpReferenceType.REF_CURRENT_RIGHT_DIST)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.VelocityReference, Device.Reference.Vel.ToString("#,##0.#####"), VelocityUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.AccReference, Device.Reference.Acc.ToString("#,##0.#####"), AccelerationUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.OffsetReference, Device.Reference.Offset.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TimeoutReference, Device.Reference.Timeout.ToString("#,##0.#####"), TimeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Referencing));
            // Maximum distance to the reference switch is listed only for the four encoder types,
            // the same set used for the tick count below.
            if (PosSystem.Type == SmpPosType.POS_ENCODER || PosSystem.Type == SmpPosType.POS_ENCODER_INDEX || PosSystem.Type == SmpPosType.POS_ENCODER_DIFF || PosSystem.Type == SmpPosType.POS_ENCODER_DIFF_INDEX)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxDistRefSwitch, PosSystem.IndexRefSwitchDist.ToString(), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Referencing));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SerialPosSystem, Device.Controller.PosSystemSerNo.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Positioning));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemType, Localizer.GetString(PosSystem.Type), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemMount, Localizer.GetString(PosSystem.Mount), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            // Param1 and Param2 are labelled according to PosSystem.Type: ticks for the encoder
            // types, frequency and amplitude for a resolver, single and multi bit counts for SSI;
            // any other type adds no rows for them.
            if (PosSystem.Type == SmpPosType.POS_ENCODER || PosSystem.Type == SmpPosType.POS_ENCODER_INDEX || PosSystem.Type == SmpPosType.POS_ENCODER_DIFF || PosSystem.Type == SmpPosType.POS_ENCODER_DIFF_INDEX)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemTicks, PosSystem.Param1.ToString(), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            }
            else if (PosSystem.Type == SmpPosType.POS_RESOLVER)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemResFreq, PosSystem.Param1.ToString(), Localizer.GetString(SmpUnitCode.KiloHertz), SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemResAmpl, PosSystem.Param2.ToString(), Localizer.GetString(SmpUnitCode.Percent), SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            }
            else if (PosSystem.Type == SmpPosType.POS_SSI)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemSingleBit, PosSystem.Param1.ToString(), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemMultiBit, PosSystem.Param2.ToString(), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemOffset, PosSystem.Offset.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Positioning));
            // Motion threshold is read from Device.Controller.SpeedWindow, not from PosSystem,
            // though the row is grouped under Positioning.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemMotionThreshold, Device.Controller.SpeedWindow.ToString("#,##0.0"), Localizer.GetString(SmpUnitCode.Percent), SmpUserType.USER_PROFI, SmpLegacyGroup.Positioning));
            if (PosSystem.Type == SmpPosType.POS_RESOLVER)
            {
                // ADC offset is listed only for a resolver, at the USER_SPECIAL level.
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PosSystemADCOffset, PosSystem.AdcOffset.ToString(), string.Empty, SmpUserType.USER_SPECIAL, SmpLegacyGroup.Positioning));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SerialMotor, Device.Controller.MotorSerNo.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Voltage, Motor.Voltage.ToString(), Localizer.GetString(SmpUnitCode.Volt), SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TypeMotor, Localizer.GetString(Motor.Design), string.Empty, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.I2t, Motor.I2t.ToString(), Localizer.GetString(SmpUnitCode.Percent), SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxCur, Motor.MaxCur.ToString("#,##0.#####"), CurrentUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.NomCur, Motor.NomCur.ToString("#,##0.#####"), CurrentUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxVel, Motor.MaxVel.ToString("#,##0.#####"), VelocityUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxAcc, Motor.MaxAcc.ToString("#,##0.#####"), AccelerationUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            if (Device.PosRampType == SmpRampModeType.RAMP_JERK)
            {
                // The jerk limit is listed only with the RAMP_JERK ramp type, the only case where
                // JerkUnit is used.
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxJerk, Motor.MaxJerk.ToString("#,##0.#####"), JerkUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Motor));
            }
            if (Motor.Design != SmpMotorType.MOTOR_DC)
            {
                // Pole pairs are listed for every motor design except MOTOR_DC.
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PolePairs, Motor.PolePairs.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.FerruleResistor, Motor.FerruleResistor.ToString("#,##0.#####"), Localizer.GetString(SmpUnitCode.Ohm), SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Inductance, Motor.Inductance.ToString("#,##0.#####"), Localizer.GetString(SmpUnitCode.MilliHenry), SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MotorConst, Device.Controller.MotorConstant.ToString("#,##0.#####"), Localizer.GetString(SmpUnitCode.NewtonMetrePerAmpere), SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CommutationTable, Motor.CommutationTable.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Motor));
            // Prefixes the formatted value with ±, so 10 becomes ±10 and 2.5 becomes ±2.5.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxMeasureCurrent, string.Format("±{0}", Extended.MaxMeasureCurrent.ToString("#,##0.#####")), CurrentUnit, SmpUserType.USER_SPECIAL, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.ADCoffsetPhase_A, Device.OffsetPhaseA.ToString(), string.Empty, SmpUserType.USER_SPECIAL, SmpLegacyGroup.Motor));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.ADCoffsetPhase_B, Device.OffsetPhaseB.ToString(), string.Empty, SmpUserType.USER_SPECIAL, SmpLegacyGroup.Motor));
            // Every controller row is always listed; the TD and KC terms and the position TN sit
            // at USER_ROOT, while the remaining KR and TN terms sit at USER_PROFI.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CurrentKR, Device.Controller.KrCurrent.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CurrentTN, Device.Controller.TnCurrent.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CurrentTD, Device.Controller.TdCurrent.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.CurrentKC, Device.Controller.KcCurrent.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SpeedKR, Device.Controller.KrSpeed.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SpeedTN, Device.Controller.TnSpeed.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SpeedTD, Device.Controller.TdSpeed.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SpeedKC, Device.Controller.KcSpeed.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PositionKR, Device.Controller.KrPos.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PositionTN, Device.Controller.TnPos.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            // Position TD and KC and both feed-forward terms come from Extended rather than from
            // Device.Controller.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PositionTD, Extended.TdPos.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.PositionKC, Extended.KcPos.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.FeedForwardSpeed, Extended.KpFeedForward.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.FeedForwardCurrent, Extended.KsFeedForward.ToString("#,##0.#####"), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.DeltaPosition, Device.Controller.DeltaPos.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.MaxOvershoot, Extended.OvershootDeltaPos.ToString("#,##0.#####"), RangeUnit, SmpUserType.USER_ADVANCED, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Structure, Localizer.GetString(Device.ControlerStructure), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Controller));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SerialGear, Device.Controller.GearSerNo.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Gear));
            // This format has no group separator and up to five decimals, so 1234.5 becomes 1234.5
            // and 3 becomes 3.
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Ratio0, Gear.Ratio.ToString("0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Gear));
            if (PosSystem.Mount == SmpPosMount.MOUNT_MIDDLE_SIDE || PosSystem.Mount == SmpPosMount.MOUNT_POWER_BALL)
            {
                // The second gear ratio is listed only for the MOUNT_MIDDLE_SIDE and
                // MOUNT_POWER_BALL mounts.
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.Ratio1, Gear.Ratio1.ToString("0.#####"), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Gear));
            }
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.SerialBrake, Device.Controller.BrakeSerNo.ToString(), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Brake));
            result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TypeBrake, Localizer.GetString(Brake.Type), string.Empty, SmpUserType.USER_ROOT, SmpLegacyGroup.Brake));
            // With BRAKE_TYPE_NONE only the brake serial number and type rows are listed.
            if (Brake.Type != SmpBrakeType.BRAKE_TYPE_NONE)
            {
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.UsageBrake, Localizer.GetString(Brake.Usage), string.Empty, SmpUserType.USER_PROFI, SmpLegacyGroup.Brake));
                result.Add(new PtaConfigurationSingleSetting(SmpLegacyParameter.TimeoutBrake, Brake.BrakeTimeout.ToString("#,##0.#####"), TimeUnit, SmpUserType.USER_PROFI, SmpLegacyGroup.Brake));
            }
            return result.ToArray();
        }
    }
}
