/*
 * Wraps the raw byte array of one module parameter and reads it through its ParameterDescriptor.
 * It checks length, range and enumeration, converts the bytes to and from a double, and formats or
 * parses display text. The descriptor's Type picks the byte layout and its Format picks the text
 * form. For DT_VAR32 values and for unit text, the owning ModuleConfiguration's unit system picks
 * integer or floating handling. Reads go Data → GetValidity → GetNumericValue or GetTextValue, and
 * writes go text → SetTextValue → NumericValue setter → SetNumericValue, which replaces Data; a
 * private snapshot copy lets callers tell whether Data changed since it was taken.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using Selvinex.Common;

namespace Selvinex.SMP
{
	public partial class ModuleParameter
	{
		/// <summary>
		/// Independent copy of Data taken by CopyDataToSnapshot, where null means no value was
		/// captured. Only IsSnapshotAlike and CopyDataFromSnapshot read it, and Clone does not
		/// carry it over.
		/// </summary>
		byte[] snapshot;
		ParameterDescriptor _descriptor;
		ModuleConfiguration _configuration;
		/// <summary>
		/// Raw value bytes in the layout chosen by Descriptor.Type; null means no data, which
		/// GetValidity reports as NoData.
		/// </summary>
		byte[] _data;
		object _tag;

		public ParameterDescriptor Descriptor { get { return _descriptor; } private set { _descriptor = value; } }
		public ModuleConfiguration Configuration { get { return _configuration; } private set { _configuration = value; } }
		/// <summary>
		/// The setter keeps the caller's array itself without copying it, so later edits to that
		/// array change this parameter; the typed setters below always assign a new array.
		/// </summary>
		public byte[] Data { get { return _data; } set{ _data = value; } }
		public object Tag { get { return _tag; } set { _tag = value; } }

		/// <summary>
		/// Recomputed from Data and the descriptor on every read, so it always matches the current
		/// bytes.
		/// </summary>
		public ModuleParameterValidity Validity
		{
			get { return GetValidity(); }
		}

		public bool IsValid
		{
			get { return (Validity == ModuleParameterValidity.Ok); }
		}

		public string Unit
		{
			get { return GetUnit(); }
		}

		public bool IsIrrelevant
		{
			get
			{
				// With no configuration, or with no irrelevance conditions, the parameter is never
				// irrelevant.
				if ((Configuration != null) && (Descriptor.Irrelevance.Length > 0))
				{
					// Every condition must hold. Each looks up its referenced parameter in the
					// same configuration and passes only if that parameter exists, is numeric and
					// valid, and its Match accepts the numeric value; one missing or invalid
					// reference makes the whole result false.
					return Descriptor.Irrelevance.All(i => 
						{
							ModuleParameter parameter;
							SmpAdiParamCode reference = (SmpAdiParamCode)i.Reference;

							if (Configuration.TryGetParameterByCode(reference, out parameter))
							{
								// IsValid guards the read: NumericValue would throw on null or
								// short Data, and IsNumeric rules out the types whose getter
								// throws InvalidCastException.
								if (parameter.IsNumeric && parameter.IsValid)
								{
									return i.Match(parameter.NumericValue);
								}
							}

							return false;
						});
				}

				return false;
			}
		}

		/// <summary>
		/// These three excluded types are exactly the ones GetNumericValue and SetNumericValue
		/// reject with InvalidCastException.
		/// </summary>
		public bool IsNumeric
		{
			get { return ((Descriptor.Type != SmpDataType.DT_NONE) && (Descriptor.Type != SmpDataType.DT_STRING) && (Descriptor.Type != SmpDataType.DT_BINARY)); }
		}

		public double NumericValue
		{
			get { return GetNumericValue(); }
			set { SetNumericValue(value); }
		}

		public string TextValue
		{
			get
			{
				// An invalid value yields localized text for its validity state instead, so
				// reading TextValue never formats bad bytes.
				return IsValid
					? GetTextValue()
					: Localizer.GetString(Validity);
			}
			set { SetTextValue(value); }
		}

		public string TextValueWithUnit
		{
			get 
			{ 
				// Same guard as TextValue, with the unit joined after the formatted value; Unit is
				// empty when no configuration is attached.
				return IsValid
					? Strings.WordSequence(GetTextValue(), Unit)
					: Localizer.GetString(Validity); 
			}
		}

		/// <summary>
		/// Turns DT_VAR32 into the concrete type its bytes are read as: DT_INT32 under an integer
		/// unit system, otherwise DT_FLOAT, including with no configuration. This matches the
		/// branch taken in GetNumericValue, SetNumericValue, GetTextValue and SetTextValue.
		/// </summary>
		public SmpDataType ContextualDataType
		{
			get
			{
				if (Descriptor.Type == SmpDataType.DT_VAR32)
				{
					if ((Configuration != null) && Configuration.UnitSystem.IsInteger)
					{
						return SmpDataType.DT_INT32;
					}
					else
					{
						return SmpDataType.DT_FLOAT;
					}
				}
				else
				{
					return Descriptor.Type;
				}
			}
		}

		/// <summary>
		/// Compares current Data with the copy taken by CopyDataToSnapshot.
		/// </summary>
		public bool IsSnapshotAlike
		{
			get
			{
				// When both are present, the two arrays are compared with Bytes.Identical rather
				// than by reference.
				if ((Data != null) && (snapshot != null))
				{
					return Bytes.Identical(Data, snapshot);
				}
				else if (Data == null && snapshot == null)
				{
					// Both parameters are meaningless i.e. they do not need to be transferred
					return true;
				}

				// Exactly one of Data and snapshot is null, so a value was added or cleared since
				// the snapshot was taken.
				return false;
			}
		}

		public override string ToString()
		{
			// TextValue already swaps in the validity text for an invalid value, so both branches
			// give the same text.
			return String.Format("{0}: {1}", Descriptor, IsValid ? TextValue : Localizer.GetString(Validity));
		}

		/// <summary>
		/// The copy shares Descriptor and Configuration but gets its own clone of Data. Snapshot
		/// and Tag are not copied, so the clone starts with no snapshot.
		/// </summary>
		public ModuleParameter Clone()
		{
			var parameter = new ModuleParameter(Descriptor, Configuration);

			if (Data != null)
			{
				parameter.Data = (byte[])Data.Clone();
			}

			return parameter;
		}

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: NoData, WrongLength, date or
        /// time plausibility, then the numeric checks. The length check must come first, because
        /// the later checks index Data[0..3] and GetNumericValue reads fixed-width values that
        /// throw on a short array.
        /// </summary>
        ModuleParameterValidity GetValidity()
		{
			ParameterDescriptor param = Descriptor;

			if (Data == null)
			{
				return ModuleParameterValidity.NoData;
			}

			// Check length
			if ((param.Type == SmpDataType.DT_UINT8 && (Data.Length != 1)) ||
				(param.Type == SmpDataType.DT_INT8 && (Data.Length != 1)) ||
				(param.Type == SmpDataType.DT_UINT16 && (Data.Length != 2)) ||
				(param.Type == SmpDataType.DT_INT16 && (Data.Length != 2)) ||
				(param.Type == SmpDataType.DT_UINT32 && (Data.Length != 4)) ||
				(param.Type == SmpDataType.DT_INT32 && (Data.Length != 4)) ||
				(param.Type == SmpDataType.DT_UINT64 && (Data.Length != 8)) ||
				(param.Type == SmpDataType.DT_INT64 && (Data.Length != 8)) ||
				(param.Type == SmpDataType.DT_FLOAT && (Data.Length != 4)) ||
				(param.Type == SmpDataType.DT_DOUBLE && (Data.Length != 8)) ||
				(param.Type == SmpDataType.DT_BOOL && (Data.Length != 1)) ||
				(param.Type == SmpDataType.DT_BINARY && param.Format == SmpParamDisplayFormat.MAC && (Data.Length != 6)) ||
				(param.Type == SmpDataType.DT_ENUM && (Data.Length != 2)) ||
				(param.Type == SmpDataType.DT_VAR32 && (Data.Length != 4)))
			{
				// Types absent from the list (string, none, and binary without MAC format) accept
				// any length, including zero.
				return ModuleParameterValidity.WrongLength;
			}

			// Date bytes 0 and 1 combine as century*100 + year within century, so 21 and 7 give
			// 2107; bytes 2 and 3 are month and day.
			if ((param.Type == SmpDataType.DT_UINT32) &&
				(param.Format == SmpParamDisplayFormat.Date) &&
				(!Utils.IsValidDate(Data[0] * 100 + Data[1], Data[2], Data[3])))
			{
				return ModuleParameterValidity.InvalidValue;
			}

			// Time uses bytes 1 to 3 as hours, minutes and seconds; byte 0 is not checked, and
			// SetTextValue leaves it zero.
			if ((param.Type == SmpDataType.DT_UINT32) &&
				(param.Format == SmpParamDisplayFormat.Time) &&
				(!Utils.IsValidTime(Data[1], Data[2], Data[3])))
			{
				return ModuleParameterValidity.InvalidValue;
			}

			if (IsNumeric)
			{
				// The length is already known to fit the type here, so this read cannot throw for
				// a numeric type.
				double num = NumericValue;

				// Check for valid number
				if (Double.IsNaN(num) || Double.IsInfinity(num))
				{
					return ModuleParameterValidity.InvalidValue;
				}

				// Check for enumeration or range
				if (param.Enumeration.Length > 0)
				{
					// An enumerated value must equal one listed value exactly and also lie within
					// Minimum..Maximum; with entries 1 and 3 and a range of 0..10, a value of 2 is
					// OutOfRange.
					if ((!param.Enumeration.Any(i => i.Value == num)) || (num < param.Minimum || num > param.Maximum))
					{
						return ModuleParameterValidity.OutOfRange;
					}
				}
				else if (num < param.Minimum || num > param.Maximum)
				{
					return ModuleParameterValidity.OutOfRange;
				}
			}
			else if (param.Enumeration.Length > 0)
			{
				// A non-numeric value cannot be compared with enumeration values, so any
				// enumeration on such a type makes it OutOfRange.
				return ModuleParameterValidity.OutOfRange;
			}

			return ModuleParameterValidity.Ok;
		}

		string GetUnit()
		{
			// With no configuration, or with an invalid unit system, no unit is shown.
			if ((Configuration != null) && Configuration.UnitSystem.IsValid)
			{
				// The descriptor carries one unit format per kind of unit system; an integer
				// system selects Descriptor.Integer, any other selects Descriptor.Floating.
				SmpParamUnitFormat unitFormat = Configuration.UnitSystem.IsInteger ? Descriptor.Integer : Descriptor.Floating;

				switch (unitFormat)
				{
					case SmpParamUnitFormat.None: return String.Empty;
					// The four motion units come from the current unit system; every other unit
					// below is a fixed localized name.
					case SmpParamUnitFormat.Range: return Configuration.UnitSystem.RangeUnit;
					case SmpParamUnitFormat.Velocity: return Configuration.UnitSystem.VelocityUnit;
					case SmpParamUnitFormat.Acceleration: return Configuration.UnitSystem.AccelerationUnit;
					case SmpParamUnitFormat.Jerk: return Configuration.UnitSystem.JerkUnit;

					case SmpParamUnitFormat.Ampere: return Localizer.GetString(SmpUnitCode.Ampere);
					case SmpParamUnitFormat.MilliAmpere: return Localizer.GetString(SmpUnitCode.MilliAmpere);
					case SmpParamUnitFormat.MicroAmpere: return Localizer.GetString(SmpUnitCode.MicroAmpere);

					case SmpParamUnitFormat.Second: return Localizer.GetString(SmpUnitCode.Second);
					case SmpParamUnitFormat.MilliSecond: return Localizer.GetString(SmpUnitCode.MilliSecond);
					case SmpParamUnitFormat.MicroSecond: return Localizer.GetString(SmpUnitCode.MicroSecond);

					case SmpParamUnitFormat.Celsius: return Localizer.GetString(SmpUnitCode.Celsius);

					case SmpParamUnitFormat.Percent: return Localizer.GetString(SmpUnitCode.Percent);

					case SmpParamUnitFormat.Volt: return Localizer.GetString(SmpUnitCode.Volt);
					case SmpParamUnitFormat.MilliVolt: return Localizer.GetString(SmpUnitCode.MilliVolt);
					case SmpParamUnitFormat.MicroVolt: return Localizer.GetString(SmpUnitCode.MicroVolt);

					case SmpParamUnitFormat.Ohm: return Localizer.GetString(SmpUnitCode.Ohm);
					case SmpParamUnitFormat.MilliOhm: return Localizer.GetString(SmpUnitCode.MilliOhm);
					case SmpParamUnitFormat.MicroOhm: return Localizer.GetString(SmpUnitCode.MicroOhm);

					case SmpParamUnitFormat.Henry: return Localizer.GetString(SmpUnitCode.Henry);
					case SmpParamUnitFormat.MilliHenry: return Localizer.GetString(SmpUnitCode.MilliHenry);
					case SmpParamUnitFormat.MicroHenry: return Localizer.GetString(SmpUnitCode.MicroHenry);

					case SmpParamUnitFormat.NewtonMetrePerAmpere: return Localizer.GetString(SmpUnitCode.NewtonMetrePerAmpere);
					case SmpParamUnitFormat.MilliNewtonMetrePerAmpere: return Localizer.GetString(SmpUnitCode.MilliNewtonMetrePerAmpere);
					case SmpParamUnitFormat.MicroNewtonMetrePerAmpere: return Localizer.GetString(SmpUnitCode.MicroNewtonMetrePerAmpere);

					case SmpParamUnitFormat.Hertz: return Localizer.GetString(SmpUnitCode.Hertz);
					case SmpParamUnitFormat.KiloHertz: return Localizer.GetString(SmpUnitCode.KiloHertz);
					case SmpParamUnitFormat.MegaHertz: return Localizer.GetString(SmpUnitCode.MegaHertz);

					case SmpParamUnitFormat.Baud: return Localizer.GetString(SmpUnitCode.Baud);
					case SmpParamUnitFormat.KiloBaud: return Localizer.GetString(SmpUnitCode.KiloBaud);
					case SmpParamUnitFormat.MegaBaud: return Localizer.GetString(SmpUnitCode.MegaBaud);

					case SmpParamUnitFormat.Bit: return Localizer.GetString(SmpUnitCode.Bit);
					case SmpParamUnitFormat.KiloBit: return Localizer.GetString(SmpUnitCode.KiloBit);
					case SmpParamUnitFormat.MegaBit: return Localizer.GetString(SmpUnitCode.MegaBit);

					case SmpParamUnitFormat.VoltPerAmpere: return Localizer.GetString(SmpUnitCode.VoltPerAmpere);
					case SmpParamUnitFormat.MilliVoltPerAmpere: return Localizer.GetString(SmpUnitCode.MilliVoltPerAmpere);
					case SmpParamUnitFormat.MicroVoltPerAmpere: return Localizer.GetString(SmpUnitCode.MicroVoltPerAmpere);

					case SmpParamUnitFormat.NewtonMetreSecondPerRad: return Localizer.GetString(SmpUnitCode.NewtonMetreSecondPerRad);
					case SmpParamUnitFormat.MilliNewtonMetreSecondPerRad: return Localizer.GetString(SmpUnitCode.MilliNewtonMetreSecondPerRad);
					case SmpParamUnitFormat.MicroNewtonMetreSecondPerRad: return Localizer.GetString(SmpUnitCode.MicroNewtonMetreSecondPerRad);
				}

				// A unit format without a case above is rejected here rather than shown as empty.
				throw new NotSupportedException();
			}
			else
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Decodes Data by Descriptor.Type with BitConverter, which uses the machine's byte order.
		/// Callers must ensure Data is non-null and of the right length, as GetValidity checks;
		/// otherwise indexing or BitConverter throws.
		/// </summary>
		double GetNumericValue()
		{
			switch (Descriptor.Type)
			{
				case SmpDataType.DT_UINT8: return Data[0];
				// The byte is reinterpreted as signed, so 0xFF reads as -1.
				case SmpDataType.DT_INT8: return unchecked((sbyte)Data[0]);
				case SmpDataType.DT_UINT16: return BitConverter.ToUInt16(Data, 0);
				case SmpDataType.DT_INT16: return BitConverter.ToInt16(Data, 0);
				case SmpDataType.DT_UINT32: return BitConverter.ToUInt32(Data, 0);
				case SmpDataType.DT_INT32: return BitConverter.ToInt32(Data, 0);
				// 64-bit integers above 2^53 lose low-order bits when widened to double.
				case SmpDataType.DT_UINT64: return unchecked((double)BitConverter.ToUInt64(Data, 0));
				case SmpDataType.DT_INT64: return unchecked((double)BitConverter.ToInt64(Data, 0));
				case SmpDataType.DT_FLOAT: return BitConverter.ToSingle(Data, 0);
				case SmpDataType.DT_DOUBLE: return BitConverter.ToDouble(Data, 0);
				// Any nonzero byte counts as true and reads as 1.
				case SmpDataType.DT_BOOL: return Data[0] == 0 ? 0 : 1;
				case SmpDataType.DT_ENUM: return BitConverter.ToUInt16(Data, 0);
				// The same four bytes read as Int32 or Single depending on the unit system, so
				// switching the unit system reinterprets the stored bytes without converting them.
				case SmpDataType.DT_VAR32: return (Configuration != null && Configuration.UnitSystem.IsInteger) ? BitConverter.ToInt32(Data, 0) : BitConverter.ToSingle(Data, 0);

				case SmpDataType.DT_NONE:
				case SmpDataType.DT_STRING:
				case SmpDataType.DT_BINARY:
				// Types with no numeric reading throw here.
				default: throw new InvalidCastException();
			}
		}

		/// <summary>
		/// Always assigns a freshly built array, so a snapshot or an array handed out earlier stays
		/// unchanged. Convert.To* rounds to the nearest integer with ties to even (2.5 becomes 2,
		/// 3.5 becomes 4) and throws OverflowException when the value does not fit the target type.
		/// </summary>
		protected virtual void SetNumericValue(double value)
		{
			switch (Descriptor.Type)
			{
				case SmpDataType.DT_UINT8: Data = new byte[] { Convert.ToByte(value) }; break;
				case SmpDataType.DT_INT8: Data = new byte[] { (byte)Convert.ToSByte(value) }; break;
				case SmpDataType.DT_UINT16: Data = BitConverter.GetBytes(Convert.ToUInt16(value)); break;
				case SmpDataType.DT_INT16: Data = BitConverter.GetBytes(Convert.ToInt16(value)); break;
				case SmpDataType.DT_UINT32: Data = BitConverter.GetBytes(Convert.ToUInt32(value)); break;
				case SmpDataType.DT_INT32: Data = BitConverter.GetBytes(Convert.ToInt32(value)); break;
				case SmpDataType.DT_UINT64: Data = BitConverter.GetBytes(Convert.ToUInt64(value)); break;
				case SmpDataType.DT_INT64: Data = BitConverter.GetBytes(Convert.ToInt64(value)); break;
				case SmpDataType.DT_FLOAT: Data = BitConverter.GetBytes(Convert.ToSingle(value)); break;
				case SmpDataType.DT_DOUBLE: Data = BitConverter.GetBytes(value); break;
				// BitConverter writes a bool as a single byte, so any nonzero value is stored as
				// 1.
				case SmpDataType.DT_BOOL: Data = BitConverter.GetBytes(value == 0 ? false : true); break;
				case SmpDataType.DT_ENUM: Data = BitConverter.GetBytes(Convert.ToUInt16(value)); break;
				// Uses the same unit-system test as GetNumericValue, so a value written here reads
				// back the same way.
				case SmpDataType.DT_VAR32: Data = (Configuration != null && Configuration.UnitSystem.IsInteger) ? BitConverter.GetBytes(Convert.ToInt32(value)) : BitConverter.GetBytes(Convert.ToSingle(value)); break;

				case SmpDataType.DT_NONE:
				case SmpDataType.DT_STRING:
				case SmpDataType.DT_BINARY:
				default: throw new InvalidCastException();
			}
		}

		/// <summary>
		/// Formats Data as display text chosen by Type and Format. It assumes a valid value:
		/// TextValue, TextValueWithUnit and ToString call it only when IsValid holds.
		/// </summary>
		string GetTextValue()
		{
			if (Descriptor.Enumeration.Length > 0)
			{
				// The enumeration is checked before the type, so it overrides every format below.
				// First throws if no entry matches, which validity has already ruled out.
				return Descriptor.Enumeration.First(i => i.Value == NumericValue).Name;
			}
			else if (Descriptor.Type == SmpDataType.DT_NONE)
			{
				return String.Empty;
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT8)
			{
				byte value = Data[0];

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X2}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT8)
			{
				sbyte value = unchecked((sbyte)Data[0]);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					// Hex formatting of a negative signed byte gives its two's-complement pattern,
					// so -1 shows as 0xFF.
					return String.Format("0x{0:X2}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT16)
			{
				ushort value = BitConverter.ToUInt16(Data, 0);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X4}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Version)
				{
					return Smp.FormatVersion(value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.OtpAssembly)
				{
					// The high byte is shown as a two-digit number and the low byte as an offset
					// from 2000, so 0x0715 gives 07/2021.
					return String.Format("{0:D2}/{1}", value >> 8, (value & 0xff) + 2000);
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT16)
			{
				short value = BitConverter.ToInt16(Data, 0);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X4}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT32)
			{
				uint value = BitConverter.ToUInt32(Data, 0);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X8}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Date)
				{
					// Reads the same byte layout GetValidity checked and shows it as a short date
					// in the current culture.
					return new DateTime(Data[0] * 100 + Data[1], Data[2], Data[3]).ToString("d");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Time)
				{
					// Byte 0 is skipped, and "g" gives a short culture-dependent form such as
					// 1:02:03.
					return new TimeSpan(Data[1], Data[2], Data[3]).ToString("g");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.IP)
				{
					// Data is used as the four address bytes in order, so Data[0] is the first
					// octet.
					return new IPAddress(Data).ToString();
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT32 || (Descriptor.Type == SmpDataType.DT_VAR32 && Configuration != null && Configuration.UnitSystem.IsInteger))
			{
				int value = BitConverter.ToInt32(Data, 0);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X8}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT64)
			{
				ulong value = BitConverter.ToUInt64(Data, 0);

				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.MAC)
				{
                    // Only bytes 2 to 7 hold the address, in reverse: Data[7] is the first octet,
                    // and bytes 0 and 1 are not shown. SetTextValue writes the same layout.
                    var mac = new byte[6];
                    mac[0] = Data[7];
                    mac[1] = Data[6];
                    mac[2] = Data[5];
                    mac[3] = Data[4];
                    mac[4] = Data[3];
                    mac[5] = Data[2];

					return BitConverter.ToString(mac).Replace('-', ':');
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT64)
			{
				long value = BitConverter.ToInt64(Data, 0);
				
				if (Descriptor.Format == SmpParamDisplayFormat.HexFull)
				{
					return String.Format("0x{0:X}", value);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					return value.ToString("X");
				}
				else
				{
					return value.ToString();
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_FLOAT || (Descriptor.Type == SmpDataType.DT_VAR32 && (Configuration == null || !Configuration.UnitSystem.IsInteger)))
			{
				// The float is widened to double and passed through Utils.RoundDouble with 6
				// before being formatted in the current culture.
				float value = (float)Utils.RoundDouble(BitConverter.ToSingle(Data, 0), 6);
				
				if (Descriptor.Format == SmpParamDisplayFormat.Decimals0)
				{
					return value.ToString("0");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Decimals1)
				{
					return value.ToString("0.0");
				}
				else
				{
					// Any other format shows three decimals, so 1.5 becomes 1.500, with the
					// decimal separator of the current culture.
					return value.ToString("0.000");
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_DOUBLE)
			{
				double value = Utils.RoundDouble(BitConverter.ToDouble(Data, 0), 14);
				
				if (Descriptor.Format == SmpParamDisplayFormat.Decimals0)
				{
					return value.ToString("0");
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Decimals1)
				{
					return value.ToString("0.0");
				}
				else
				{
					// The default shows at least one and at most fourteen decimals, so 2 becomes
					// 2.0 and 0.125 stays 0.125.
					return value.ToString("0.0#############");
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_STRING)
			{
				// Each byte becomes one character, and bytes above 127 become '?'.
				return ASCIIEncoding.ASCII.GetString(Data);
			}
			else if (Descriptor.Type == SmpDataType.DT_BOOL)
			{
				return Localizer.GetBooleanString(Data[0] != 0);
			}
			else if (Descriptor.Type == SmpDataType.DT_BINARY)
			{
				if (Descriptor.Format == SmpParamDisplayFormat.MAC)
				{
					// Each byte becomes two hex digits; MAC format joins them with colons instead
					// of dashes, so bytes 0x0A and 0xFF give 0A:FF.
					return BitConverter.ToString(Data).Replace('-', ':');
				}
				else
				{
					return BitConverter.ToString(Data);
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_ENUM)
			{
				// Reached only when the descriptor defines no enumeration entries, because the
				// first branch handles those.
				return BitConverter.ToInt16(Data, 0).ToString();
			}

			// Any type without a branch above ends here.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Parses display text into Data and mirrors GetTextValue branch for branch. Most branches
		/// go through the NumericValue setter, which rebuilds Data at the width of the type;
		/// 64-bit, IP, string, bool and binary values assign Data directly. Text that does not
		/// parse throws from the parse call.
		/// </summary>
		void SetTextValue(string value)
		{
			if (Descriptor.Enumeration.Length > 0)
			{
				// Names match case-insensitively. Text that matches no name is parsed as a number
				// and stored even if it is not a listed value; validity then reports it as
				// OutOfRange.
				NamedValue<double> item = Descriptor.Enumeration.FirstOrDefault(i => i.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase));
				NumericValue = item != null ? item.Value : Double.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT8)
			{
				// Only a lowercase 0x prefix is stripped before the hex digits are parsed, so 0x1F
				// gives 31.
				NumericValue = (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
					? Byte.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber)
					: Byte.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_INT8)
			{
				// Hex parsing of a signed type reads the two's-complement pattern, so FF gives -1,
				// the same way GetTextValue shows it.
				NumericValue = (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
					? SByte.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber)
					: SByte.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT16)
			{
				if (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					NumericValue = UInt16.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Version)
				{
					Version number = Version.Parse(value);
					// Stores Major*100 + Minor, so 3.7 becomes 307; Version.Parse needs at least
					// two components.
					NumericValue = Convert.ToUInt16(number.Major * 100 + number.Minor);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.OtpAssembly)
				{
					// The text is week/year, so 07/2021 gives (7 << 8) | 21 = 1813. A year outside
					// 2000..2255 or a week above 255 fails Byte.Parse.
					string[] values = value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					int week = Byte.Parse(values[0]) << 8;
					int year = UInt16.Parse(values[1]) - 2000;
					NumericValue = week | Byte.Parse(year.ToString());
				}
				else
				{
					NumericValue = UInt16.Parse(value);
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT16)
			{
				NumericValue = (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
					? Int16.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber)
					: Int16.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT32)
			{
				if (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					NumericValue = UInt32.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber);
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Date)
				{
					DateTime date;
					// First tries the current culture's short date, then falls back to
					// day.month.year separated by dots.
					if (!DateTime.TryParseExact(value, "d", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
					{
						string[] parts = value.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

						date = new DateTime(Int32.Parse(parts[2]), Int32.Parse(parts[1]), Int32.Parse(parts[0]));
					}
					// Packed so that on a little-endian machine the bytes come out as century,
					// year within century, month and day, the layout GetValidity and GetTextValue
					// read; year 2107 gives bytes 21 and 7.
					NumericValue = ((date.Year / 100) | ((date.Year % 100) << 8) | (date.Month << 16) | (date.Day << 24));
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.Time)
				{
					// Needs three colon-separated parts. TimeSpan carries overflow into the next
					// unit, so 0:90:00 is stored as 1:30:00.
					string[] parts = value.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

					TimeSpan time = new TimeSpan(Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]));
					// Byte 0 stays zero, and on a little-endian machine hours, minutes and seconds
					// land in bytes 1 to 3.
					NumericValue = ((time.Hours << 8) | (time.Minutes << 16) | (time.Seconds << 24));
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.IP)
				{
					// The address bytes are stored directly; an IPv6 address yields 16 bytes,
					// which GetValidity then reports as WrongLength.
					Data = IPAddress.Parse(value).GetAddressBytes();
				}
				else
				{
					NumericValue = UInt32.Parse(value);
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT32 || (Descriptor.Type == SmpDataType.DT_VAR32 && Configuration != null && Configuration.UnitSystem.IsInteger))
			{
				NumericValue = (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
					? Int32.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber)
					: Int32.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_UINT64)
			{
				if (Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
				{
					// 64-bit values skip NumericValue, because a double cannot hold every 64-bit
					// integer exactly.
					Data = BitConverter.GetBytes(UInt64.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber));
				}
				else if (Descriptor.Format == SmpParamDisplayFormat.MAC)
				{
                    // Colons are removed so the address parses as plain hex digits.
                    var address = PhysicalAddress.Parse(value.Replace(":", String.Empty));
                    
                    Data = new byte[8];
                    for (int i = 0; i < 6; i++)
                    {
                        // Stores the six octets reversed in bytes 7 down to 2 and leaves bytes 0
                        // and 1 zero, the layout GetTextValue reads back.
                        Data[7 - i] = address.GetAddressBytes()[i];
                    }
				}
				else
				{
					Data = BitConverter.GetBytes(UInt64.Parse(value));
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_INT64)
			{
				Data = BitConverter.GetBytes(
					(Descriptor.Format == SmpParamDisplayFormat.HexFull || Descriptor.Format == SmpParamDisplayFormat.HexShort)
					? Int64.Parse(value.Replace("0x", String.Empty), System.Globalization.NumberStyles.HexNumber)
					: Int64.Parse(value));
			}
			else if (Descriptor.Type == SmpDataType.DT_FLOAT || (Descriptor.Type == SmpDataType.DT_VAR32 && (Configuration == null || !Configuration.UnitSystem.IsInteger)))
			{
				// Parsed in the current culture, so the decimal separator must match the one
				// GetTextValue writes.
				NumericValue = Single.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_DOUBLE)
			{
				NumericValue = Double.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_STRING)
			{
				// Characters outside ASCII are stored as '?'.
				Data = ASCIIEncoding.ASCII.GetBytes(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_BOOL)
			{
				// The localized true and false texts are tried first, then the True/False text
				// accepted by Boolean.Parse; any other text throws FormatException.
				if (Localizer.GetBooleanString(false).Equals(value, StringComparison.InvariantCultureIgnoreCase))
				{
					Data = BitConverter.GetBytes(false);
				}
				else if (Localizer.GetBooleanString(true).Equals(value, StringComparison.InvariantCultureIgnoreCase))
				{
					Data = BitConverter.GetBytes(true);
				}
				else
				{
					Data = BitConverter.GetBytes(Boolean.Parse(value));
				}
			}
			else if (Descriptor.Type == SmpDataType.DT_BINARY)
			{
				// For MAC format, colons are turned into dashes for PhysicalAddress.Parse and the
				// bytes go through Bytes.Extract with 6; any other text goes to Bytes.Parse.
				Data = (Descriptor.Format == SmpParamDisplayFormat.MAC)
					? Bytes.Extract(PhysicalAddress.Parse(value.Replace(":", "-")).GetAddressBytes(), 6)
					: Bytes.Parse(value);
			}
			else if (Descriptor.Type == SmpDataType.DT_ENUM)
			{
				NumericValue = UInt16.Parse(value);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Stores an independent copy, so later writes to Data leave the snapshot intact; a null
		/// Data clears the snapshot.
		/// </summary>
		public void CopyDataToSnapshot()
		{
			snapshot = (Data != null) ? (byte[])Data.Clone() : null;
		}

		/// <summary>
		/// Restores a copy rather than the snapshot array itself, so editing Data afterwards cannot
		/// alter the snapshot. With no snapshot, Data becomes null and validity reads NoData.
		/// </summary>
		public void CopyDataFromSnapshot()
		{
			Data = (snapshot != null) ? (byte[])snapshot.Clone() : null;
		}
	}
}
