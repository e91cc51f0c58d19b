/*
 * Holds one module parameter as a raw byte array whose meaning comes from its descriptor's data
 * type and display format. Getters decode those bytes into a number, display text, unit and
 * validity state, and setters parse numbers or text back into a new byte array. Validity is
 * computed from the bytes on every read, checking length, then date and time fields, then numeric
 * range and enumeration membership. The optional configuration supplies the unit system, which
 * decides how VAR32 bytes are read and which unit is shown, and lets irrelevance rules look up
 * other parameters. A private snapshot copy of the bytes supports change detection and restore.
 */
using System;
using System.Linq;
using Selvinex.Common;

namespace Selvinex.SMP.Configuration
{
    internal partial class ModuleParameter
    {
        /// <summary>
        /// Supplies the type, format, limits, enumeration, unit formats and irrelevance rules;
        /// every decoding and encoding branch switches on its Type and Format.
        /// </summary>
        public ParameterDescriptor Descriptor { get; private set; }

        /// <summary>
        /// May be null; every use is guarded, and without it VAR32 values are treated as floats,
        /// the unit is empty and the parameter is never irrelevant.
        /// </summary>
        public ModuleConfiguration Configuration { get; private set; }

        /// <summary>
        /// Raw value in BitConverter byte order; null means no data. Setters always assign a new
        /// array rather than writing into the existing one, except the MAC branch, which fills a
        /// fresh array after assigning it.
        /// </summary>
        public byte[] Data { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Not cached: reassigning Data changes the result of the next read immediately.
        /// </summary>
        public ModuleParameterValidity Validity
        {
            get { return GetValidity(); }
        }

        public bool IsValid
        {
            get { return Validity == ModuleParameterValidity.Ok; }
        }

        public string Unit
        {
            get { return GetUnit(); }
        }

        /// <summary>
        /// True only when a configuration exists, at least one irrelevance rule is defined and
        /// every rule matches. The Length check matters because All returns true on an empty
        /// sequence, which would otherwise mark parameters without rules as irrelevant.
        /// </summary>
        public bool IsIrrelevant
        {
            get
            {
                return Configuration != null && Descriptor.Irrelevance.Length > 0 && Descriptor.Irrelevance.All(
                    i =>
                    {
                        ModuleParameter parameter;

                        // A rule whose referenced parameter is missing, non-numeric or invalid
                        // counts as not matching, so the whole parameter stays relevant.
                        if(Configuration.TryGetParameterByCode((SmpAdiParamCode)i.Reference, out parameter) && parameter.IsNumeric && parameter.IsValid)
                            return i.Match(parameter.NumericValue);
                        
                        return false;
                    });
            }
        }
        
        /// <summary>
        /// BOOL, ENUM and VAR32 count as numeric as well as the integer and floating types; only
        /// NONE, STRING and BINARY are excluded.
        /// </summary>
        public bool IsNumeric
        {
            get { return Descriptor.Type != SmpDataType.DT_NONE && Descriptor.Type != SmpDataType.DT_STRING && Descriptor.Type != SmpDataType.DT_BINARY; }
        }

        /// <summary>
        /// The getter does not check validity; it reads a fixed number of bytes from Data, so
        /// callers should make sure IsValid holds first, as GetValidity does by testing lengths
        /// before decoding.
        /// </summary>
        public double NumericValue
        {
            get { return GetNumericValue(); }
            set { SetNumericValue(value); }
        }

        /// <summary>
        /// When the value is invalid the getter returns the localized name of the validity state
        /// instead of decoded text; the setter parses according to type and format and throws on
        /// text it cannot parse.
        /// </summary>
        public string TextValue
        {
            get { return IsValid ? GetTextValue() : Localizer.GetString(Validity); }
            set { SetTextValue(value); }
        }

        public string TextValueWithUnit
        {
            // Uses the same invalid fallback as TextValue, so no unit is appended to an error
            // text.
            get { return IsValid ? Strings.WordSequence(GetTextValue(), Unit) : Localizer.GetString(Validity); }
        }

        /// <summary>
        /// Resolves VAR32 to the type its bytes are actually read as: INT32 when the unit system is
        /// integer, otherwise FLOAT, including when there is no configuration. Other types are
        /// returned unchanged.
        /// </summary>
        public SmpDataType ContextualDataType
        {
            get
            {
                if(Descriptor.Type == SmpDataType.DT_VAR32)
                    return Configuration == null || !Configuration.UnitSystem.IsInteger ? SmpDataType.DT_FLOAT : SmpDataType.DT_INT32;
                else
                    return Descriptor.Type;
            }
        }

        /// <summary>
        /// Both null counts as alike, both present are compared byte by byte, and exactly one null
        /// counts as different; a parameter that never received data or a snapshot is therefore
        /// alike.
        /// </summary>
        public bool IsSnapshotAlike { get
        {
            if(null == Data && null == snapshot)
                return true;
            
            if(null != Data && null != snapshot)
                return Bytes.Identical(Data, snapshot);

            return false;
        } }

        public override string ToString()
        {
            return string.Format("{0} = {1}", Descriptor, IsValid ? TextValue : Localizer.GetString(Validity));
        }

        /// <summary>
        /// Data is copied into a new array so edits on the clone do not reach the original;
        /// Configuration is shared by reference, and Tag and the snapshot are not carried over.
        /// </summary>
        public ModuleParameter Clone()
        {
            ModuleParameter clone = new ModuleParameter(Descriptor, Configuration);
            if(null != Data)
                clone.Data = (byte[])Data.Clone();
            return clone;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: missing data, wrong length, bad
        /// date or time fields, NaN or infinity, value not in the enumeration, then value outside
        /// the inclusive minimum and maximum.
        /// </summary>
        private ModuleParameterValidity GetValidity()
        {
            if(null == Data)
                return ModuleParameterValidity.NoData;

            // Each fixed-size type must have exactly its byte width; STRING, BINARY and NONE have
            // no length rule. For example DT_UINT16 with three bytes gives WrongLength, and VAR32
            // always needs four bytes whichever way it is read.
            if (Descriptor.Type == SmpDataType.DT_UINT8 && Data.Length != 1 || 
                Descriptor.Type == SmpDataType.DT_INT8 && Data.Length != 1 || 
                Descriptor.Type == SmpDataType.DT_UINT16 && Data.Length != 2 || 
                Descriptor.Type == SmpDataType.DT_INT16 && Data.Length != 2 || 
                Descriptor.Type == SmpDataType.DT_UINT32 && Data.Length != 4 || 
                Descriptor.Type == SmpDataType.DT_INT32 && Data.Length != 4 || 
                Descriptor.Type == SmpDataType.DT_UINT64 && Data.Length != 8 || 
                Descriptor.Type == SmpDataType.DT_INT64 && Data.Length != 8 || 
                Descriptor.Type == SmpDataType.DT_FLOAT && Data.Length != 4 || 
                Descriptor.Type == SmpDataType.DT_DOUBLE && Data.Length != 8 || 
                Descriptor.Type == SmpDataType.DT_BOOL && Data.Length != 1 || 
                Descriptor.Type == SmpDataType.DT_ENUM && Data.Length != 2 || 
                Descriptor.Type == SmpDataType.DT_VAR32 && Data.Length != 4)
                return ModuleParameterValidity.WrongLength;
            
            // A packed date stores the year as Data[0] * 100 + Data[1], the month in Data[2] and
            // the day in Data[3]; the length check above guarantees these four bytes exist.
            if(Descriptor.Type == SmpDataType.DT_UINT32 && Descriptor.Format == SmpParamDisplayFormat.Date && !Utils.IsValidDate(Data[0] * 100 + Data[1], Data[2], Data[3]))
                return ModuleParameterValidity.InvalidValue;

            // A packed time ignores Data[0] and stores hours, minutes and seconds in Data[1] to
            // Data[3].
            if(Descriptor.Type == SmpDataType.DT_UINT32 && Descriptor.Format == SmpParamDisplayFormat.Time && !Utils.IsValidTime(Data[1], Data[2], Data[3]))
                return ModuleParameterValidity.InvalidValue;

            if(IsNumeric)
            {
                // Decoding is safe here because the length check above has already passed for
                // every numeric type.
                double value = NumericValue;

                // Only the FLOAT, DOUBLE and float-read VAR32 branches can produce NaN or
                // infinity; integer types never fail this check.
                if(Double.IsNaN(value) || Double.IsInfinity(value))
                    return ModuleParameterValidity.InvalidValue;

                // Membership uses exact double equality against each enumeration value, so an
                // enumerated float must match bit for bit after widening.
                if(Descriptor.Enumeration.Length > 0 && !Descriptor.Enumeration.Any(e => e.Value == value))
                    return ModuleParameterValidity.OutOfRange;

                if(value < Descriptor.Minimum || value > Descriptor.Maximum)
                    return ModuleParameterValidity.OutOfRange;
            }
            else
            {
                // A non-numeric value can never equal an enumeration entry, so defining an
                // enumeration for such a type always yields OutOfRange.
                if(Descriptor.Enumeration.Length > 0)
                    return ModuleParameterValidity.OutOfRange;
            }

            return ModuleParameterValidity.Ok;
        }

        /// <summary>
        /// Chooses the Integer or Floating unit format from the descriptor according to the unit
        /// system, then maps it to text; motion units come from the unit system, all others are
        /// fixed localized names. Without a configuration or with an invalid unit system the unit
        /// is empty.
        /// </summary>
        private string GetUnit()
        {
            if(Configuration != null && Configuration.UnitSystem.IsValid)
            {
                SmpParamUnitFormat format = Configuration.UnitSystem.IsInteger ? Descriptor.Integer : Descriptor.Floating;

                if(format == SmpParamUnitFormat.None)
                    return string.Empty;
                
                // Range, velocity, acceleration and jerk units change with the configured unit
                // system, unlike the fixed electrical, time and frequency units below.
                if(format == SmpParamUnitFormat.Range)
                    return Configuration.UnitSystem.RangeUnit;
                
                if(format == SmpParamUnitFormat.Velocity)
                    return Configuration.UnitSystem.VelocityUnit;
                
                if(format == SmpParamUnitFormat.Acceleration)
                    return Configuration.UnitSystem.AccelerationUnit;
                
                if(format == SmpParamUnitFormat.Jerk)
                    return Configuration.UnitSystem.JerkUnit;
                
                if(format == SmpParamUnitFormat.Ampere)
                    return Localizer.GetString(SmpUnitCode.Ampere);
                
                if(format == SmpParamUnitFormat.MilliAmpere)
                    return Localizer.GetString(SmpUnitCode.MilliAmpere);
                
                if(format == SmpParamUnitFormat.MicroAmpere)
                    return Localizer.GetString(SmpUnitCode.MicroAmpere);
                
                if(format == SmpParamUnitFormat.Second)
                    return Localizer.GetString(SmpUnitCode.Second);
                
                if(format == SmpParamUnitFormat.MilliSecond)
                    return Localizer.GetString(SmpUnitCode.MilliSecond);
                
                if(format == SmpParamUnitFormat.MicroSecond)
                    return Localizer.GetString(SmpUnitCode.MicroSecond);
                
                if(format == SmpParamUnitFormat.Celsius)
                    return Localizer.GetString(SmpUnitCode.Celsius);
                
                if(format == SmpParamUnitFormat.Percent)
                    return Localizer.GetString(SmpUnitCode.Percent);
                
                if(format == SmpParamUnitFormat.Volt)
                    return Localizer.GetString(SmpUnitCode.Volt);
                
                if(format == SmpParamUnitFormat.MilliVolt)
                    return Localizer.GetString(SmpUnitCode.MilliVolt);
                
                if(format == SmpParamUnitFormat.MicroVolt)
                    return Localizer.GetString(SmpUnitCode.MicroVolt);
                
                if(format == SmpParamUnitFormat.Ohm)
                    return Localizer.GetString(SmpUnitCode.Ohm);
                
                if(format == SmpParamUnitFormat.MilliOhm)
                    return Localizer.GetString(SmpUnitCode.MilliOhm);
                
                if(format == SmpParamUnitFormat.MicroOhm)
                    return Localizer.GetString(SmpUnitCode.MicroOhm);
                
                if(format == SmpParamUnitFormat.Henry)
                    return Localizer.GetString(SmpUnitCode.Henry);
                
                if(format == SmpParamUnitFormat.MilliHenry)
                    return Localizer.GetString(SmpUnitCode.MilliHenry);
                
                if(format == SmpParamUnitFormat.MicroHenry)
                    return Localizer.GetString(SmpUnitCode.MicroHenry);
                
                if(format == SmpParamUnitFormat.NewtonMetrePerAmpere)
                    return Localizer.GetString(SmpUnitCode.NewtonMetrePerAmpere);
                
                if(format == SmpParamUnitFormat.MilliNewtonMetrePerAmpere)
                    return Localizer.GetString(SmpUnitCode.MilliNewtonMetrePerAmpere);
                
                if(format == SmpParamUnitFormat.MicroNewtonMetrePerAmpere)
                    return Localizer.GetString(SmpUnitCode.MicroNewtonMetrePerAmpere);
                
                if(format == SmpParamUnitFormat.Hertz)
                    return Localizer.GetString(SmpUnitCode.Hertz);
                
                if(format == SmpParamUnitFormat.KiloHertz)
                    return Localizer.GetString(SmpUnitCode.KiloHertz);
                
                if(format == SmpParamUnitFormat.MegaHertz)
                    return Localizer.GetString(SmpUnitCode.MegaHertz);
                
                if(format == SmpParamUnitFormat.Baud)
                    return Localizer.GetString(SmpUnitCode.Baud);
                
                if(format == SmpParamUnitFormat.KiloBaud)
                    return Localizer.GetString(SmpUnitCode.KiloBaud);
                
                if(format == SmpParamUnitFormat.MegaBaud)
                    return Localizer.GetString(SmpUnitCode.MegaBaud);
                
                if(format == SmpParamUnitFormat.Bit)
                    return Localizer.GetString(SmpUnitCode.Bit);
                
                if(format == SmpParamUnitFormat.KiloBit)
                    return Localizer.GetString(SmpUnitCode.KiloBit);
                
                if(format == SmpParamUnitFormat.MegaBit)
                    return Localizer.GetString(SmpUnitCode.MegaBit);
                
                if(format == SmpParamUnitFormat.VoltPerAmpere)
                    return Localizer.GetString(SmpUnitCode.VoltPerAmpere);
                
                if(format == SmpParamUnitFormat.MilliVoltPerAmpere)
                    return Localizer.GetString(SmpUnitCode.MilliVoltPerAmpere);
                
                if(format == SmpParamUnitFormat.MicroVoltPerAmpere)
                    return Localizer.GetString(SmpUnitCode.MicroVoltPerAmpere);
                
                if(format == SmpParamUnitFormat.NewtonMetreSecondPerRad)
                    return Localizer.GetString(SmpUnitCode.NewtonMetreSecondPerRad);
                
                if(format == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad)
                    return Localizer.GetString(SmpUnitCode.MilliNewtonMetreSecondPerRad);
                
                if(format == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad)
                    return Localizer.GetString(SmpUnitCode.MicroNewtonMetreSecondPerRad);

                // Any SmpParamUnitFormat value without a branch above ends here, so a new unit
                // format needs its own branch or reading Unit throws.
                throw new NotSupportedException();
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads from offset 0 and widens to double. 64-bit integers above 2^53 are rounded to the
        /// nearest representable double, which is why SetTextValue writes 64-bit types straight
        /// into Data.
        /// </summary>
        private double GetNumericValue()
        {
            switch(Descriptor.Type)
            {
            case SmpDataType.DT_UINT8:
                return Data[0];

            case SmpDataType.DT_INT8:
                return (sbyte)Data[0];

            case SmpDataType.DT_UINT16:
                return BitConverter.ToUInt16(Data, 0);

            case SmpDataType.DT_INT16:
                return BitConverter.ToInt16(Data, 0);

            case SmpDataType.DT_UINT32:
                return BitConverter.ToUInt32(Data, 0);

            case SmpDataType.DT_INT32:
                return BitConverter.ToInt32(Data, 0);

            case SmpDataType.DT_UINT64:
                return BitConverter.ToUInt64(Data, 0);

            case SmpDataType.DT_INT64:
                return BitConverter.ToInt64(Data, 0);

            case SmpDataType.DT_FLOAT:
                return BitConverter.ToSingle(Data, 0);

            case SmpDataType.DT_DOUBLE:
                return BitConverter.ToDouble(Data, 0);

            case SmpDataType.DT_BOOL:
                // Any nonzero byte reads as 1, so a stored 0x02 still counts as true.
                return Data[0] == 0 ? 0 : 1;

            case SmpDataType.DT_ENUM:
                return BitConverter.ToUInt16(Data, 0);

            case SmpDataType.DT_VAR32:
                // The same four bytes are read as a signed integer when the unit system is integer
                // and as a single-precision float otherwise.
                return Configuration != null && Configuration.UnitSystem.IsInteger ? BitConverter.ToInt32(Data, 0) : BitConverter.ToSingle(Data, 0);

            case SmpDataType.DT_STRING:
            case SmpDataType.DT_BINARY:
            default:
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Replaces Data with a new array sized for the type. Convert rounds fractions to the
        /// nearest integer with ties to even and throws OverflowException out of range: for
        /// DT_UINT8, 2.5 stores 2, 3.5 stores 4 and 300 throws.
        /// </summary>
        protected virtual void SetNumericValue(double value)
        {
            switch(Descriptor.Type)
            {
            case SmpDataType.DT_UINT8:
                Data = new byte[] { Convert.ToByte(value) };
                break;

            case SmpDataType.DT_INT8:
                // Converts to a signed byte first, then reinterprets its bits, so -1 is stored as
                // 0xFF.
                Data = new byte[] { unchecked((byte)Convert.ToSByte(value)) };
                break;

            case SmpDataType.DT_UINT16:
                Data = BitConverter.GetBytes(Convert.ToUInt16(value));
                break;

            case SmpDataType.DT_INT16:
                Data = BitConverter.GetBytes(Convert.ToInt16(value));
                break;

            case SmpDataType.DT_UINT32:
                Data = BitConverter.GetBytes(Convert.ToUInt32(value));
                break;

            case SmpDataType.DT_INT32:
                Data = BitConverter.GetBytes(Convert.ToInt32(value));
                break;

            case SmpDataType.DT_UINT64:
                Data = BitConverter.GetBytes(Convert.ToUInt64(value));
                break;

            case SmpDataType.DT_INT64:
                Data = BitConverter.GetBytes(Convert.ToInt64(value));
                break;

            case SmpDataType.DT_FLOAT:
                // Narrowing to single precision can change the value; reading it back returns the
                // rounded float, not the original double.
                Data = BitConverter.GetBytes(Convert.ToSingle(value));
                break;

            case SmpDataType.DT_DOUBLE:
                Data = BitConverter.GetBytes(value);
                break;

            case SmpDataType.DT_BOOL:
                // BitConverter writes a bool as one byte, matching the one-byte length rule for
                // DT_BOOL.
                Data = BitConverter.GetBytes(value == 0 ? false : true);
                break;

            case SmpDataType.DT_ENUM:
                Data = BitConverter.GetBytes(Convert.ToUInt16(value));
                break;

            case SmpDataType.DT_VAR32:
                // The integer or float encoding must follow the same unit system test used when
                // reading, otherwise the bytes would be decoded with the other interpretation.
                Data = Configuration != null && Configuration.UnitSystem.IsInteger ? BitConverter.GetBytes(Convert.ToInt32(value)) :  BitConverter.GetBytes(Convert.ToSingle(value));
                break;

            case SmpDataType.DT_STRING:
            case SmpDataType.DT_BINARY:
            default:
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Enumerated parameters are shown by name. First throws if no entry matches, which the
        /// public callers avoid by only calling this when IsValid holds, since validity already
        /// requires membership.
        /// </summary>
        private string GetTextValue()
        {
            if(Descriptor.Enumeration.Length > 0)
            {
                return Descriptor.Enumeration.First(i => i.Value == NumericValue).Name;
            }

            if(Descriptor.Type == SmpDataType.DT_NONE)
            {
                return string.Empty;
            }

            if(Descriptor.Type == SmpDataType.DT_UINT8)
            {
                byte value = Data[0];

                if(Descriptor.Format != SmpParamDisplayFormat.Hex)
                    return value.ToString();

                return string.Format("0x{0:X2}", value);
            }

            if(Descriptor.Type == SmpDataType.DT_INT8)
            {
                sbyte value = (sbyte)Data[0];

                if(Descriptor.Format != SmpParamDisplayFormat.Hex)
                    return value.ToString();

                // Hex formatting of a negative sbyte uses its own two's complement width, so -1 is
                // shown as 0xFF.
                return string.Format("0x{0:X2}", value);
            }

            if(Descriptor.Type == SmpDataType.DT_UINT16)
            {
                ushort value = BitConverter.ToUInt16(Data, 0);

                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                    return string.Format("0x{0:X4}", value);

                if(Descriptor.Format == SmpParamDisplayFormat.Version)
                    return Smp.FormatVersion(value);

                return value.ToString();
            }

            if(Descriptor.Type == SmpDataType.DT_INT16)
            {
                short value = BitConverter.ToInt16(Data, 0);

                if(Descriptor.Format != SmpParamDisplayFormat.Hex)
                    return value.ToString();

                return string.Format("0x{0:X4}", value);
            }

            if(Descriptor.Type == SmpDataType.DT_UINT32)
            {
                uint value = BitConverter.ToUInt32(Data, 0);

                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                    return string.Format("0x{0:X8}", value);

                // Decodes the same packed fields that GetValidity checks and prints them as year,
                // month and day.
                if(Descriptor.Format == SmpParamDisplayFormat.Date)
                    return new DateTime(Data[0] * 100 + Data[1], Data[2], Data[3]).ToString("yyyy-MM-dd");

                // TimeSpan prints as hours, minutes and seconds with colons; Data[0] is not used.
                if(Descriptor.Format == SmpParamDisplayFormat.Time)
                    return new TimeSpan(Data[1], Data[2], Data[3]).ToString();

                return value.ToString();
            }

            // VAR32 under an integer unit system shares the INT32 formatting, mirroring the test
            // in GetNumericValue.
            if(Descriptor.Type == SmpDataType.DT_INT32 || (Descriptor.Type == SmpDataType.DT_VAR32 && Configuration != null && Configuration.UnitSystem.IsInteger))
            {
                int value = BitConverter.ToInt32(Data, 0);

                if(Descriptor.Format != SmpParamDisplayFormat.Hex)
                    return value.ToString();

                return string.Format("0x{0:X8}", value);
            }

            if(Descriptor.Type == SmpDataType.DT_UINT64)
            {
                ulong value = BitConverter.ToUInt64(Data, 0);

                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                    return string.Format("0x{0:X16}", value);

                // A MAC address occupies Data[7] down to Data[2], most significant first; Data[0]
                // and Data[1] are not shown. SetTextValue writes it in the same reversed order.
                if(Descriptor.Format == SmpParamDisplayFormat.MAC)
                    return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", Data[7], Data[6], Data[5], Data[4], Data[3], Data[2]);

                return value.ToString();
            }

            if(Descriptor.Type == SmpDataType.DT_INT64)
            {
                long value = BitConverter.ToInt64(Data, 0);

                if(Descriptor.Format != SmpParamDisplayFormat.Hex)
                    return value.ToString();

                return string.Format("0x{0:X16}", value);
            }

            if(Descriptor.Type == SmpDataType.DT_FLOAT || (Descriptor.Type == SmpDataType.DT_VAR32 && (Configuration == null || !Configuration.UnitSystem.IsInteger)))
            {
                // Rounding to six decimals before formatting hides float noise. Decimals0 prints
                // six fractional digits and Decimals1 prints two; any other format uses default
                // formatting.
                float value = (float)Utils.RoundDouble(BitConverter.ToSingle(Data, 0), 6);

                if(Descriptor.Format == SmpParamDisplayFormat.Decimals0)
                    return value.ToString("0.000000");

                if(Descriptor.Format == SmpParamDisplayFormat.Decimals1)
                    return value.ToString("0.00");

                return value.ToString();
            }

            if(Descriptor.Type == SmpDataType.DT_DOUBLE)
            {
                // Doubles are rounded to fourteen decimals and then formatted with the same rules
                // as floats.
                double value = Utils.RoundDouble(BitConverter.ToDouble(Data, 0), 14);

                if(Descriptor.Format == SmpParamDisplayFormat.Decimals0)
                    return value.ToString("0.000000");

                if(Descriptor.Format == SmpParamDisplayFormat.Decimals1)
                    return value.ToString("0.00");

                return value.ToString();
            }

            if(Descriptor.Type == SmpDataType.DT_STRING)
            {
                return System.Text.ASCIIEncoding.ASCII.GetString(Data);
            }

            if(Descriptor.Type == SmpDataType.DT_BOOL)
            {
                return Localizer.GetBooleanString(Data[0] != 0);
            }

            if(Descriptor.Type == SmpDataType.DT_BINARY)
            {
                // Produces hyphen-separated hex pairs, for example 01-AB for the bytes 0x01 and
                // 0xAB.
                return BitConverter.ToString(Data);
            }

            if(Descriptor.Type == SmpDataType.DT_ENUM)
            {
                // An ENUM without named entries is shown as a signed 16-bit number.
                return BitConverter.ToInt16(Data, 0).ToString();
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Parses text according to type and format. Most branches go through the NumericValue
        /// setter, so overrides of SetNumericValue apply; 64-bit, string, bool and binary branches
        /// write Data directly. A parse failure throws before Data is assigned, leaving the old
        /// value.
        /// </summary>
        private void SetTextValue(string value)
        {
            if(Descriptor.Enumeration.Length > 0)
            {
                // Names match case-insensitively; text that matches no name is parsed as a number,
                // so a numeric entry also works.
                NamedValue<double> item = Descriptor.Enumeration.FirstOrDefault(i => i.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase));
                NumericValue = item == null ? double.Parse(value) : item.Value;
            }
            else if(Descriptor.Type == SmpDataType.DT_UINT8)
            {
                // The 0x prefix written by GetTextValue is removed before hex parsing, so "0x1F"
                // stores 31.
                NumericValue = Descriptor.Format == SmpParamDisplayFormat.Hex ? byte.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber) : byte.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_INT8)
            {
                // Hex text is parsed as a signed byte, so "0xFF" becomes -1 and is stored as the
                // byte 0xFF.
                NumericValue = Descriptor.Format == SmpParamDisplayFormat.Hex ? sbyte.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber) : sbyte.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_UINT16)
            {
                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                {
                    NumericValue = ushort.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
                }
                else if(Descriptor.Format == SmpParamDisplayFormat.Version)
                {
                    var version = new Version(value);
                    // Packs the version as Major * 100 + Minor, so "3.12" stores 312;
                    // Convert.ToUInt16 throws if the result exceeds 65535.
                    NumericValue = Convert.ToUInt16(version.Major * 100 + version.Minor);
                }
                else
                {
                    NumericValue = ushort.Parse(value);
                }
            }
            else if(Descriptor.Type == SmpDataType.DT_INT16)
            {
                NumericValue = Descriptor.Format == SmpParamDisplayFormat.Hex ? short.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber) : short.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_UINT32)
            {
                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                {
                    NumericValue = uint.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
                }
                else if(Descriptor.Format == SmpParamDisplayFormat.Date)
                {
                    var date = DateTime.Parse(value);
                    // Builds the four bytes read by GetTextValue: century in the lowest byte, year
                    // within the century next, then month, then day, so the little-endian bytes
                    // line up with Data[0] to Data[3].
                    NumericValue = date.Year / 100 | (date.Year % 100) << 8 | date.Month << 16 | date.Day << 24;
                }
                else if(Descriptor.Format == SmpParamDisplayFormat.Time)
                {
                    var time = TimeSpan.Parse(value);
                    // Hours go into the second byte, minutes into the third and seconds into the
                    // top byte, leaving Data[0] zero as the time layout expects.
                    NumericValue = time.Hours << 8 | time.Minutes << 16 | time.Seconds << 24;
                }
                else
                {
                    NumericValue = uint.Parse(value);
                }
            }
            else if(Descriptor.Type == SmpDataType.DT_INT32 || (Descriptor.Type == SmpDataType.DT_VAR32 && Configuration != null && Configuration.UnitSystem.IsInteger))
            {
                NumericValue = Descriptor.Format == SmpParamDisplayFormat.Hex ?  int.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber) : int.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_UINT64)
            {
                if(Descriptor.Format == SmpParamDisplayFormat.Hex)
                {
                    // 64-bit values are written directly instead of through NumericValue so they
                    // keep full precision beyond 2^53.
                    Data = BitConverter.GetBytes(ulong.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber));
                }
                else if(Descriptor.Format == SmpParamDisplayFormat.MAC)
                {
                    // Colons are stripped so PhysicalAddress.Parse accepts the colon form produced
                    // by GetTextValue; its six bytes are stored reversed in Data[7] down to
                    // Data[2], with Data[0] and Data[1] left zero.
                    System.Net.NetworkInformation.PhysicalAddress address = System.Net.NetworkInformation.PhysicalAddress.Parse(value.Replace(":", string.Empty));
                    Data = new byte[8];
                    
                    for(int i = 0; i < 6; i++)
                    {
                        Data[7 - i] = address.GetAddressBytes()[i];
                    }
                }
                else
                {
                    Data = BitConverter.GetBytes(ulong.Parse(value));
                }
            }
            else if(Descriptor.Type == SmpDataType.DT_INT64)
            {
                Data = BitConverter.GetBytes(Descriptor.Format == SmpParamDisplayFormat.Hex ? long.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber) : long.Parse(value));
            }
            else if(Descriptor.Type == SmpDataType.DT_FLOAT || (Descriptor.Type == SmpDataType.DT_VAR32 && (Configuration == null || !Configuration.UnitSystem.IsInteger)))
            {
                NumericValue = float.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_DOUBLE)
            {
                NumericValue = double.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_STRING)
            {
                Data = System.Text.ASCIIEncoding.ASCII.GetBytes(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_BOOL)
            {
                // The localized false and true words are tried first, case-insensitively, and
                // bool.Parse handles True and False as a fallback.
                if(Localizer.GetBooleanString(false).Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    Data = BitConverter.GetBytes(false);
                else if(Localizer.GetBooleanString(true).Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    Data = BitConverter.GetBytes(true);
                else
                    Data = BitConverter.GetBytes(bool.Parse(value));
            }
            else if(Descriptor.Type == SmpDataType.DT_BINARY)
            {
                Data = Bytes.Parse(value);
            }
            else if(Descriptor.Type == SmpDataType.DT_ENUM)
            {
                // An ENUM without named entries accepts a plain unsigned 16-bit number.
                NumericValue = ushort.Parse(value);
            }
            else
            {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Copy of Data taken by CopyDataToSnapshot; it stays null until the first copy, so
        /// IsSnapshotAlike and CopyDataFromSnapshot treat a never-taken snapshot as no data.
        /// </summary>
        private byte[] snapshot;
        
        public void CopyDataToSnapshot()
        {
            // Cloning keeps the snapshot independent, so later changes to Data cannot alter it.
            snapshot = Data != null ? (byte[])Data.Clone() : null;
        }
        
        public void CopyDataFromSnapshot()
        {
            // Restores a clone rather than the snapshot array itself, so the snapshot survives
            // further edits and can be restored again; without a prior CopyDataToSnapshot this
            // sets Data to null.
            Data = snapshot != null ? (byte[])snapshot.Clone() : null;
        }
    }
}
