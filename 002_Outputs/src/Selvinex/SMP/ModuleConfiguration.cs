using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Selvinex.Common;
using Selvinex.Flash;

namespace Selvinex.SMP
{
	/// <summary>
	/// Represents the full SMP module configuration.
	/// </summary>
	public class ModuleConfiguration
	{

		#region Fields

		private ConfigurationSpecification _specification;
		private UnitSystem _unitSystem;

		private List<ModuleParameter> parameters = new List<ModuleParameter>();

		#endregion


		#region File Format

		/// <summary>
		/// File format version.
		/// </summary>
		public const ushort FORMAT_VERSION = 100;

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleConfiguration"/> class.
		/// </summary>
		/// <param name="specification">Module configuration parameter specification.</param>
		public ModuleConfiguration(ConfigurationSpecification specification)
		{
			Specification = specification;
			Array.ForEach(specification.Descriptors, i => AddParameter(i));

			// Unit system is not selectable on all devices.
			if (UnitSystem == null)
			{
				// This fallback is held only in the property and is never added to the parameter
				// list. Lookups by code do not return it, and it is never saved.
				UnitSystem = new UnitSystem(new ParameterDescriptor(SmpAdiParamCode.UnitSystem, SmpDataType.DT_UINT8), this);
			}
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets the configuration specification.
		/// </summary>
		/// <value>
		/// The configuration specification.
		/// </value>
		public ConfigurationSpecification Specification
		{
			get { return _specification; }
			private set { _specification = value; }
		}

		/// <summary>
		/// Gets or sets the unit system parameter.
		/// </summary>
		/// <value>
		/// The unit system parameter.
		/// </value>
		public UnitSystem UnitSystem
		{
			get { return _unitSystem; }
			private set { _unitSystem = value; }
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="descriptor">The descriptor.</param>
		public void AddParameter(ParameterDescriptor descriptor)
		{
			if (descriptor.Code == SmpAdiParamCode.UnitSystem)
			{
				// The property is set to the instance that is also listed. If UnitSystem appears
				// twice, the property holds the last one, while lookups by code find the first.
				parameters.Add(UnitSystem = new UnitSystem(descriptor, this));
			}
			else if (descriptor.Code == SmpAdiParamCode.Ratio0)
			{
				parameters.Add(new GearRatio(descriptor, this));
			}
			else if (descriptor.Code == SmpAdiParamCode.Ratio1)
			{
				parameters.Add(new GearRatio(descriptor, this));
			}
			else
			{
				parameters.Add(new ModuleParameter(descriptor, this));
			}
		}

		/// <summary>
		/// Gets the parameter specified by its code.
		/// </summary>
		/// <param name="code">The SMP ADI parameter code.</param>
		/// <param name="parameter">The parameter found by code or <b>null</b>.</param>
		/// <returns><b>true</b> if a parameter with the specified code was found; otherwise <b>false</b>.</returns>
		public bool TryGetParameterByCode(SmpAdiParamCode code, out ModuleParameter parameter)
		{
			// List.Find returns the first match, so a duplicate code shadows later entries.
			parameter = parameters.Find(i => i.Descriptor.Code == code);

			return parameter != null;
		}

		/// <summary>
		/// Gets the parameter specified by its code.
		/// </summary>
		/// <param name="code">The SMP ADI parameter code.</param>
		/// <returns>The parameter found by code or <b>null</b>.</returns>
		public ModuleParameter GetParameterByCode(SmpAdiParamCode code)
		{
			return parameters.Find(i => i.Descriptor.Code == code);
		}

		/// <summary>
		/// Gets all parameters.
		/// </summary>
		/// <param name="writing">A value indicating whether the returned sequence is ordered ready for writing to module.</param>
		/// <returns>All parameters.</returns>
		public ModuleParameter[] GetParameters(bool writing)
		{
			// ToArray copies the list, so sorting never reorders the internal list. The elements
			// are the same instances.
			ModuleParameter[] result = parameters.ToArray();

			if (writing)
			{
				Array.Sort(result, CompareByWritingOrder);
			}

			return result;
		}

		/// <summary>
		/// Gets all parameters.
		/// </summary>
		/// <returns>All parameters.</returns>
		public ModuleParameter[] GetParameters()
		{
			return GetParameters(false);
		}

		/// <summary>
		/// Finds a parameter that matches the specified predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <returns>The parameter with specified predicate or <b>null</b> if not found.</returns>
		public ModuleParameter FindParameter(Predicate<ModuleParameter> match)
		{
			return parameters.Find(match);
		}

		/// <summary>
		/// Finds all parameters that match the specified predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <param name="writing">A value indicating whether the returned sequence is ordered ready for writing to module.</param>
		/// <returns>All parameters that match the specified predicate.</returns>
		public ModuleParameter[] FindParameters(Predicate<ModuleParameter> match, bool writing)
		{
			ModuleParameter[] result = parameters.FindAll(match).ToArray();

			if (writing)
			{
				Array.Sort(result, CompareByWritingOrder);
			}

			return result;
		}

		/// <summary>
		/// Finds all parameters that match the specified predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <returns>All parameters that match the specified predicate.</returns>
		public ModuleParameter[] FindParameters(Predicate<ModuleParameter> match)
		{
			return FindParameters(match, false);
		}

		/// <summary>
		/// Performs the specified action on each parameter.
		/// </summary>
		/// <param name="action">The action.</param>
		public void ForEachParameter(Action<ModuleParameter> action)
		{
			parameters.ForEach(action);
		}

		/// <summary>
		/// Reads the data from the file.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="header">The file header.</param>
		/// <param name="flash">The flash storage configuration.</param>
		/// <param name="checksum">The file calculated checksum.</param>
		/// <returns>Tables of string values.</returns>
		public static string[][] ReadData(Stream stream, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
		{
			// Length and Position are used, so the stream must be seekable. The whole content is
			// buffered.
			byte[] buffer = new byte[stream.Length];
			stream.Position = 0;
			stream.Read(buffer, 0, buffer.Length);

			// Read file header.
			header = (ModuleConfigurationFileHeader)Bytes.ToStructure(buffer, typeof(ModuleConfigurationFileHeader));

			// Optionally read flash configuration.
			flash = buffer.Length >= 229 &&
				buffer[14] == 214 ?
				new SixSettings(buffer, 15) :
				null;

			// Read all lines.
			var lines = new List<string[]>();

			foreach (var line in Bytes.Split(buffer, new byte[] { 13, 10 }, false))
			{
				// Only lines starting with the ASCII characters "0x" are records. This matches the
				// prefix SaveParameters writes.
				if (line[0] == 0x30 && line[1] == 0x78)
				{
					string str = Strings.FromNullTerminated(line, 2, line.Length - 2).Trim();

					string[] fields = str.Split(new[] { g.S.A.cc(-1577293641), g.S.A.cc(-1577293649), g.S.A.cc(-1577293657) }, StringSplitOptions.None);

					for (int fldCount = 0; fldCount < fields.Length; fldCount++)
					{
						fields[fldCount] = fields[fldCount].Trim();
					}

					ushort parameterCode;

					// A line needs at least two fields and a hex code in field 0, or it is
					// ignored. Example: field "1A2B" gives code 6699.
					if (fields.Length >= 2 && UInt16.TryParse(fields[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parameterCode))
					{
						if (parameterCode != (ushort)SmpAdiParamCode.UnitSystem &&
							parameterCode != (ushort)SmpAdiParamCode.Ratio0 &&
							parameterCode != (ushort)SmpAdiParamCode.Ratio1)
						{
							lines.Add(fields);
						}
						else
						{
							// UnitSystem, Ratio0 and Ratio1 lines move to the front, so
							// LoadParameters assigns them before any other parameter. Insert(0)
							// reverses their order among themselves: the last such line in the
							// file comes first.
							lines.Insert(0, fields);
						}
					}
				}
			}

			// Calculate checksum over whole data block after header (skip 12 first bytes).
			checksum = 0;

			// Byte sum from offset 12 to the end. The uint total wraps on overflow in the default
			// unchecked context. Example: the bytes 0D 0A add 23.
			for (int b = 12; b < buffer.Length; b++)
			{
				checksum += buffer[b];
			}

			// Send fields
			return lines.ToArray();
		}

		/// <summary>
		/// Reads the data from the file.
		/// </summary>
		/// <param name="file">The file path.</param>
		/// <param name="header">The file header.</param>
		/// <param name="flash">The flash storage configuration.</param>
		/// <param name="checksum">The file calculated checksum.</param>
		/// <returns>Tables of string values.</returns>
		public static string[][] ReadData(string file, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
		{
			using (Stream stream = File.OpenRead(file))
			{
				return ReadData(stream, out header, out flash, out checksum);
			}
		}

		/// <summary>
		/// Loads all parameters from the file.
		/// </summary>
		/// <param name="specification">The configuration specification.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="header">The file header.</param>
		/// <param name="flash">The flash storage configuration.</param>
		/// <param name="checksum">The file calculated checksum.</param>
		/// <returns>All parameters.</returns>
		public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, Stream stream, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
		{
			var result = new List<ModuleParameter>();

			// A fresh configuration supplies the parameter instances. The returned parameters
			// belong to it, not to any caller's configuration.
			ModuleConfiguration config = new ModuleConfiguration(specification);

			// Convert bytes read from file to module parameters.
			foreach (var fields in ReadData(stream, out header, out flash, out checksum))
			{
				ModuleParameter parameter;
				// ReadData returns only lines whose first field parsed as hex, so this Parse does
				// not throw. Codes missing from the specification are dropped. User lines are
				// always dropped, including the encrypted block SaveParameters writes.
				if (config.TryGetParameterByCode
					((SmpAdiParamCode)UInt16.Parse(fields[0], NumberStyles.HexNumber), out parameter) &&
					parameter.Descriptor.Code != SmpAdiParamCode.User)
				{
					// This is the same marker SaveParameters writes for invalid values. Such a
					// parameter keeps its default value but is still returned with its Tag set.
					if (!fields[1].Contains(g.S.A.cc(-1577303784)))
					{
						// Read parameter value.
						try
						{
							if (parameter.Descriptor.Code == SmpAdiParamCode.SerialOptionConnect && fields[1].Contains(g.S.A.cc(-1577293666)))
							{
								parameter.NumericValue = UInt32.MaxValue;
							}
							else if (parameter.Descriptor.Type == SmpDataType.DT_UINT64 || parameter.Descriptor.Type == SmpDataType.DT_INT64)
							{
								// Substring(2) drops the two-character prefix that SaveParameters
								// writes before 64-bit hex values. INT64 is parsed as unsigned, so
								// the bit pattern is kept, in the machine's byte order.
								parameter.Data = BitConverter.GetBytes(UInt64.Parse(fields[1].Substring(2), NumberStyles.HexNumber));
							}
							else if (parameter.IsNumeric && parameter.Descriptor.Type != SmpDataType.DT_BOOL)
							{
								// If parameter is number read it as number.
								parameter.NumericValue = Double.Parse(fields[1], CultureInfo.InvariantCulture);
							}
							else
							{
								// Try to set text anyway
								parameter.TextValue = fields[1];
							}
						}
						catch
						{
							// Skip parameters that cannot read from file.
						}
					}

					// Tag keeps the raw trimmed fields of the line, even when the value could not
					// be set.
					parameter.Tag = fields;

					result.Add(parameter);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Loads all parameters from the file.
		/// </summary>
		/// <param name="specification">The configuration specification.</param>
		/// <param name="stream">The stream.</param>
		/// <returns>All parameters.</returns>
		public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, Stream stream)
		{
			ModuleConfigurationFileHeader header;
			SixSettings flash;
			uint checksum;
			return LoadParameters(specification, stream, out header, out flash, out checksum);
		}

		/// <summary>
		/// Loads all parameters from the file.
		/// </summary>
		/// <param name="specification">The configuration specification.</param>
		/// <param name="file">The file.</param>
		/// <param name="header">The file header.</param>
		/// <param name="flash">The flash storage configuration.</param>
		/// <param name="checksum">The file calculated checksum.</param>
		/// <returns>All parameters.</returns>
		public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, string file, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
		{
			using (Stream stream = File.OpenRead(file))
			{
				return LoadParameters(specification, stream, out header, out flash, out checksum);
			}
		}

		/// <summary>
		/// Loads all parameters from the file.
		/// </summary>
		/// <param name="specification">The configuration specification.</param>
		/// <param name="file">The file.</param>
		/// <returns>All parameters.</returns>
		public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, string file)
		{
			ModuleConfigurationFileHeader header;
			SixSettings flash;
			uint checksum;
			return LoadParameters(specification, file, out header, out flash, out checksum);
		}

		/// <summary>
		/// Saves all module parameters to the file.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="parameters">All modules parameters.</param>
		/// <param name="firmware">The module firmware type.</param>
		/// <param name="software">The module software (firmware) version.</param>
		/// <param name="hardware">The module hardware version.</param>
		/// <param name="password">The password for encrypted data.</param>
		/// <param name="serial">The module serial number.</param>
		public static void SaveParameters(string file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware, string password, uint serial)
		{
			// Optionally encrypt a block of data
			// that is always or conditionally part of generated file.
			ushort lineBreak = 0x0A0D;
			// On a little-endian machine 0x0A0D becomes the bytes 0D 0A, which is CR LF. ReadData
			// splits lines on this separator. The body starts with it, so the first record begins
			// on its own line after the header.
			byte[] body = BitConverter.GetBytes(lineBreak);

			// Select correct hardware version marking
			// for encrypted firmware/vendor block.
			ushort swType = (ushort)(2 | (byte)firmware << 8);

			// A null, empty or whitespace password writes no encrypted line. Hardware marking
			// example: 115 becomes 105 and 120 stays 120. The swType example: firmware 5 gives 2 |
			// 5 << 8 = 0x0502.
			if (!String.IsNullOrWhiteSpace(password))
			{
				// Hardware versions 110-119 and 130-139 are marked 10 lower.
				ushort hwVersion = (Utils.IsInRange(hardware, 110, 119) || Utils.IsInRange(hardware, 130, 139)) ? (ushort)(hardware - 10) : hardware;

				// The first part of the key is 12 bytes: swType, FORMAT_VERSION and hwVersion (2
				// bytes each), then the same three with byte pairs swapped. Both branches below
				// add 4 more bytes, so the key is always 16 bytes.
				byte[] key = Bytes.Combine(
					BitConverter.GetBytes(swType),
					BitConverter.GetBytes(FORMAT_VERSION),
					BitConverter.GetBytes(hwVersion),
					Bytes.SwapPairs(BitConverter.GetBytes(swType)),
					Bytes.SwapPairs(BitConverter.GetBytes(FORMAT_VERSION)),
					Bytes.SwapPairs(BitConverter.GetBytes(hwVersion)));

				// A serial of 0 means no serial is given; the overloads without a serial pass 0.
				// The 4 serial bytes are then replaced by swType and FORMAT_VERSION.
				if (serial == 0)
				{
					key = Bytes.Combine(
						key,
						BitConverter.GetBytes(swType),
						BitConverter.GetBytes(FORMAT_VERSION));
				}
				else
				{
					key = Bytes.Combine(key, BitConverter.GetBytes(serial));
				}

				// Pad password up to 16 bytes with zeros.
				byte[] passwordBlock = new byte[Aes16.DATA_LENGTH];
				Strings.ToNullTerminated(password, passwordBlock);

				// Generate separate header for encrypted block.
				body = Bytes.Combine(
					body,
					Encoding.ASCII.GetBytes(String.Format("0x{0}=MCM", ((ushort)SmpAdiParamCode.User).ToString("X4"))),
					(new Aes16(key)).Encrypt(passwordBlock),
					BitConverter.GetBytes(lineBreak));
			}

			foreach (ModuleParameter parameter in parameters)
			{
				// Don't save user info.
				if (parameter.Descriptor.Code != SmpAdiParamCode.User)
				{
					string value;

					// Skip invalid parameter values (marked as a value the module did not give).
					if (!parameter.IsValid)
					{
						// Invalid values are written as the marker LoadParameters checks for, so
						// they are not assigned on reload.
						value = g.S.A.cc(-1577303784);
					}
					else if (parameter.Descriptor.Type == SmpDataType.DT_BOOL)
					{
						// Written as "true" or "false". On load, DT_BOOL goes to the TextValue
						// branch.
						value = (parameter.NumericValue != 0).ToString().ToLower();
					}
					else if (parameter.Descriptor.Type == SmpDataType.DT_UINT64 || parameter.Descriptor.Type == SmpDataType.DT_INT64)
					{
						// Hex without padding and with a "0x" prefix. Example: 255 becomes "0xFF".
						value = "0x" + BitConverter.ToUInt64(parameter.Data, 0).ToString("X");
					}
					else if (parameter.IsNumeric)
					{
						// "R" with the invariant culture round-trips through the invariant
						// Double.Parse in LoadParameters. Example: 0.1 becomes "0.1".
						value = parameter.NumericValue.ToString("R", CultureInfo.InvariantCulture);
					}
					else if (parameter.Descriptor.Type == SmpDataType.DT_BINARY)
					{
						// Hyphen-separated uppercase hex, e.g. "0A-1B". On load this goes to
						// TextValue unless the parameter is numeric.
						value = BitConverter.ToString(parameter.Data);
					}
					else
					{
						value = parameter.TextValue;
					}

					// The code is padded to 4 hex digits. Example: code 26 becomes "0x001A".
					body = Bytes.Combine(
						body,
						Encoding.ASCII.GetBytes(String.Format("0x{0}={1} ; {2}", ((ushort)parameter.Descriptor.Code).ToString("X4"), value, parameter.Descriptor.Nickname)),
						BitConverter.GetBytes(lineBreak));
				}
			}

			// Setup file header.
			var header = new ModuleConfigurationFileHeader
			{
				FileType = ModuleConfigurationFileType.SetConfig,
				FirmwareType = firmware,
				FormatVersion = FORMAT_VERSION,
				SoftwareVersion = software,
				HardwareVersion = hardware,
				Checksum = 0,
			};

			// Recalc checksum
			Array.ForEach(body, i => header.Checksum += i);

			// Save the file.
			File.WriteAllBytes(file, Bytes.Combine(Bytes.FromStructure(header), body));
		}

		/// <summary>
		/// Saves all module parameters to the file.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="parameters">All modules parameters.</param>
		/// <param name="firmware">The module firmware type.</param>
		/// <param name="software">The module software (firmware) version.</param>
		/// <param name="hardware">The module hardware version.</param>
		/// <param name="password">The password for encrypted data.</param>
		public static void SaveParameters(string file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware, string password)
		{
			SaveParameters(file, parameters, firmware, software, hardware, password, 0);
		}

		/// <summary>
		/// Saves all module parameters to the file.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="parameters">All modules parameters.</param>
		/// <param name="firmware">The module firmware type.</param>
		/// <param name="software">The module software (firmware) version.</param>
		/// <param name="hardware">The module hardware version.</param>
		public static void SaveParameters(string file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware)
		{
			SaveParameters(file, parameters, firmware, software, hardware, null, 0);
		}

		/// <summary>
		/// Saves all module parameters to the file. All appropriate information is extracted from parameters themselvles.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="parameters">All modules parameters.</param>
		public static void SaveParameters(string file, ModuleParameter[] parameters)
		{
			// SwType, SwVersionOptionConnect and HwVersionOptionConnect must be present.
			// Array.Find returns null otherwise, and the dereference below throws. No password is
			// used, so no encrypted line is written.
			ModuleParameter firmware = Array.Find(parameters, i => i.Descriptor.Code == SmpAdiParamCode.SwType);
			ModuleParameter software = Array.Find(parameters, i => i.Descriptor.Code == SmpAdiParamCode.SwVersionOptionConnect);
			ModuleParameter hardware = Array.Find(parameters, i => i.Descriptor.Code == SmpAdiParamCode.HwVersionOptionConnect);

			SaveParameters(file, parameters, (SmpSwType)(byte)firmware.NumericValue, (ushort)software.NumericValue, (ushort)hardware.NumericValue);
		}

		/// <summary>
		/// Sets the module parameters to values from supplied parameters.
		/// </summary>
		/// <param name="parameters">Parameters to be accepted.</param>
		/// <returns>Number of accepted parameters.</returns>
		public int AcceptParameterValues(ModuleParameter[] parameters)
		{
			int accepted = 0;

			// Update all existing and same type parameters.
			foreach (var item in parameters)
			{
				ModuleParameter parameter;
				// Only parameters that match in both code and data type are copied and counted.
				// Mismatches are skipped silently.
				if (TryGetParameterByCode(item.Descriptor.Code, out parameter) && parameter.Descriptor.Type == item.Descriptor.Type)
				{
					// The data is cloned so later edits to the source do not change this
					// configuration.
					parameter.Data = item.Data != null ? (byte[])item.Data.Clone() : null;
					accepted++;
				}
			}

			return accepted;
		}

		/// <summary>
		/// Sets the module parameters to values from supplied file.
		/// </summary>
		/// <param name="stream">Parameters stream.</param>
		/// <returns>Number of accepted parameters.</returns>
		public int AcceptParameterValues(Stream stream)
		{
			return AcceptParameterValues(LoadParameters(Specification, stream));
		}

		/// <summary>
		/// Sets the module parameters to values from supplied file.
		/// </summary>
		/// <param name="file">Parameters stream.</param>
		/// <param name="header">The file header.</param>
		/// <param name="flash">The flash storage configuration.</param>
		/// <param name="checksum">The file calculated checksum.</param>
		/// <returns>Number of accepted parameters.</returns>
		public int AcceptParameterValues(string file, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
		{
			return AcceptParameterValues(LoadParameters(Specification, file, out header, out flash, out checksum));
		}

		/// <summary>
		/// Sets the module parameters to values from supplied file.
		/// </summary>
		/// <param name="file">Parameters stream.</param>
		/// <returns>Number of accepted parameters.</returns>
		public int AcceptParameterValues(string file)
		{
			return AcceptParameterValues(LoadParameters(Specification, file));
		}

		/// <summary>
		/// Sort order: codes in WritingOrderStart come first, in that array's order, then codes
		/// listed in neither array, ascending by code, then codes in WritingOrderEnd, in that
		/// array's order. Example: with Start [A, B] and End [Z], the result is A, B, the rest by
		/// code, then Z.
		/// </summary>
		public int CompareByWritingOrder(ModuleParameter parameter1, ModuleParameter parameter2)
		{
			int step1s = Array.FindIndex(Specification.WritingOrderStart, i => i == parameter1.Descriptor.Code);
			int step2s = Array.FindIndex(Specification.WritingOrderStart, i => i == parameter2.Descriptor.Code);
			int step1e = Array.FindIndex(Specification.WritingOrderEnd, i => i == parameter1.Descriptor.Code);
			int step2e = Array.FindIndex(Specification.WritingOrderEnd, i => i == parameter2.Descriptor.Code);

			if (step1s >= 0 && step2s >= 0)
			{
				return step1s.CompareTo(step2s);
			}
			else if (step1e >= 0 && step2e >= 0)
			{
				return step1e.CompareTo(step2e);
			}
			else if (step1s >= 0 || step2e >= 0)
			{
				// Reached when exactly one side is listed. parameter1 is in Start, or parameter2
				// is in End, so parameter1 sorts earlier.
				return -1;
			}
			else if (step2s >= 0 || step1e >= 0)
			{
				return 1;
			}
			else
			{
				// Neither code is listed, so the order falls back to the numeric value of the
				// enum. Only parameters with equal codes compare as 0.
				return parameter1.Descriptor.Code.CompareTo(parameter2.Descriptor.Code);
			}
		}

		#endregion

	}
}
