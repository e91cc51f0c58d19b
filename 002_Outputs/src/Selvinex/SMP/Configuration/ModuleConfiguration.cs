using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;
using SmpDataType = Selvinex.SMP.Module.SmpDataType;

namespace Selvinex.SMP.Configuration
{
  /// <summary>
  /// Version 1.0 of the module configuration file format as defined in
  /// {D22A9731-50EE-41e4-8A9B-4CFB6081B571}_Beschreibung SMP Datenformat OBMENO.pdf
  /// </summary>
  internal class ModuleConfiguration
  {
    /// <summary>
    /// Written into the file header and into the module data that encrypts the password line.
    /// </summary>
    public const ushort FORMAT_VERSION = 100;

    /// <summary>
    /// The configuration specification.
    /// </summary>
    public ConfigurationSpecification Specification
    {
      get { return specification; }
      private set { specification = value; }
    }
    private ConfigurationSpecification specification;

    /// <summary>
    /// Gets the parameter that defines the module configuration's unit system.
    /// </summary>
    public UnitSystem UnitSystem
    {
      get { return unitSystem; }
      private set { unitSystem = value; }
    }
    private UnitSystem unitSystem;

    /// <summary>
    /// Holds all parameters.
    /// </summary>
    List<ModuleParameter> parameters = new List<ModuleParameter>();

    public ModuleConfiguration(ConfigurationSpecification specification)
    {
      this.Specification = specification;

      // Parameters are kept in descriptor order; AddParameter sets UnitSystem when it meets that
      // descriptor.
      Array.ForEach(specification.Descriptors, delegate(ParameterDescriptor i) { AddParameter(i); });

      // Without a UnitSystem descriptor a standalone one is made; it is not in the parameter list,
      // so lookups, searches and saving never see it.
      if (this.UnitSystem == null)
      {
        this.UnitSystem = new UnitSystem(new ParameterDescriptor(SmpAdiParamCode.UnitSystem, SmpDataType.DT_UINT8), this);
      }
    }

    /// <summary>
    /// Adds new parameter settings.
    /// </summary>
    public void AddParameter(ParameterDescriptor descriptor)
    {
      // A second UnitSystem descriptor would replace the property while both stay in the list.
      if (descriptor.Code == SmpAdiParamCode.UnitSystem)
      {
        parameters.Add(this.UnitSystem = new UnitSystem(descriptor, this));
      }
      else if (descriptor.Code == GearRatio.PARAMETER_CODE_RATIO_1)
      {
        parameters.Add(new GearRatio(descriptor, this));
      }
      else if (descriptor.Code == GearRatio.PARAMETER_CODE_RATIO_2)
      {
        parameters.Add(new GearRatio(descriptor, this));
      }
      else
      {
        parameters.Add(new ModuleParameter(descriptor, this));
      }
    }

    /// <summary>
    /// Returns a parameter from its code.
    /// </summary>
    public bool TryGetParameterByCode(SmpAdiParamCode code, out ModuleParameter parameter)
    {
      // Only the first parameter with the code is returned.
      parameter = parameters.Find(delegate(ModuleParameter i) { return (i.Descriptor.Code == code); });
      return (parameter != null);
    }

    /// <summary>
    /// Returns a parameter from its code.
    /// </summary>
    public ModuleParameter GetParameterByCode(SmpAdiParamCode code)
    {
      return parameters.Find(delegate(ModuleParameter i) { return (i.Descriptor.Code == code); });
    }

    /// <summary>
    /// Gets parameters in the order of their specification code or writing order.
    /// </summary>
    public ModuleParameter[] GetParameters(bool writing)
    {
      // Copied, so sorting never reorders the stored list; unsorted, the copy keeps descriptor
      // order.
      ModuleParameter[] result = parameters.ToArray();

      if (writing)
      {
        Array.Sort(result, CompareByWritingOrder);
      }

      return (result);
    }

    /// <summary>
    /// Gets parameters in the order of their specification code
    /// </summary>
    public ModuleParameter[] GetParameters()
    {
      return (GetParameters(false));
    }

    /// <summary>
    /// Searches for a parameter that matches the conditions defined by the specified predicate and returns the first occurrence.
    /// </summary>
    public ModuleParameter FindParameter(Predicate<ModuleParameter> match)
    {
      return (this.parameters.Find(match));
    }

    /// <summary>
    /// Gets an array of parameters that match the conditions defined by the specified predicate.
    /// </summary>
    public ModuleParameter[] FindParameters(Predicate<ModuleParameter> match, bool writing)
    {
      ModuleParameter[] result = this.parameters.FindAll(match).ToArray();

      if (writing)
      {
        Array.Sort(result, CompareByWritingOrder);
      }

      return (result);
    }

    /// <summary>
    /// Gets an array of parameters that match the conditions defined by the specified predicate and are sorted by their parameter code.
    /// </summary>
    public ModuleParameter[] FindParameters(Predicate<ModuleParameter> match)
    {
      return (FindParameters(match, false));
    }

    /// <summary>
    /// Performs the specified action on each parameter.
    /// </summary>
    public void ForEachParameter(Action<ModuleParameter> action)
    {
      this.parameters.ForEach(action);
    }

    #region Parameter Configuration File

    /// <summary>
    /// Loads parameter configuration data from a stream.
    /// </summary>
    public static string[][] ReadData(Stream stream, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
    {
      // The file data.
      byte[] fileData = new byte[stream.Length];
      // Reads the whole stream from its start, so it must support Length and Position.
      stream.Position = 0;
      stream.Read(fileData, 0, fileData.Length);
      header = (ModuleConfigurationFileHeader)Bytes.ToStructure(fileData, typeof(ModuleConfigurationFileHeader));

      // The SELVINEX-SMP flash settings.
      flash = (fileData.Length >= 229 && fileData[14] == (byte)Manufacturer.Selvinex ? new SixSettings(fileData, 15) : null);

      List<string[]> result = new List<string[]>();   // The resulting list of parameters.
      byte[][] blocks = Bytes.Split(fileData, new byte[] { 13, 10 }, false);

      foreach (byte[] i in blocks)
      {
        // Only blocks beginning with "0x" are parameter lines; the "//Parameter" text line is not
        // parsed.
        if (i[0] == '0' && i[1] == 'x')
        {
          string line = Strings.FromNullTerminated(i, 2, i.Length - 2).Trim();

          // Gives code, value, then any trailing comment; e.g. "1A=5 //x" yields ["1A", "5", "x"].
          string[] item = line.Split(new string[] { "=", ";", "//" }, StringSplitOptions.None);
          int t;

          for (t = 0; t < item.Length; t++)
          {
            item[t] = item[t].Trim();
          }

          ushort code;
          // Lines without a separator, or whose code is not a hex ushort, are dropped.
          if (item.Length >= 2 && ushort.TryParse(item[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
          {
            // These three codes move to the front so they are applied first; Insert(0) leaves them
            // in reverse file order among themselves.
            if (code == (ushort)SmpAdiParamCode.SerialOptionConnect || code == (ushort)SmpAdiParamCode.Password || code == (ushort)SmpAdiParamCode.CompatibilitySerial)
            {
              result.Insert(0, item);
            }
            else
            {
              result.Add(item);
            }
          }
        }
      }

      // Calculate checksum of the actually read data.
      checksum = 0;
      // Sums every byte from offset 12 to the end, flash area included; the uint wraps silently.
      for (int i = 12; i < fileData.Length; i++)
      {
        checksum += fileData[i];
      }
      return result.ToArray();
    }

    /// <summary>
    /// Loads parameter configuration data from a file specified by its file path.
    /// </summary>
    public static string[][] ReadData(String file, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
    {
      using (Stream stream = File.OpenRead(file))
      {
        return (ReadData(stream, out header, out flash, out checksum));
      }
    }

    /// <summary>
    /// Loads parameter configuration data from a stream.
    /// </summary>
    public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, Stream stream, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
    {
      List<ModuleParameter> parameters = new List<ModuleParameter>();   // The resulting list of parameters.
      // Setting a GearRatio value on this configuration goes through its rescaling rule and can
      // change gear parameters set from earlier lines.
      ModuleConfiguration config = new ModuleConfiguration(specification);

      foreach (string[] i in ModuleConfiguration.ReadData(stream, out header, out flash, out checksum))
      {
        ModuleParameter p;

        // Unknown codes and User are skipped; the parse cannot fail because ReadData already
        // accepted the code.
        if (config.TryGetParameterByCode((SmpAdiParamCode)ushort.Parse(i[0], NumberStyles.HexNumber), out p) && p.Descriptor.Code != SmpAdiParamCode.User)
        {
          // A DISABLED value leaves the default in place, but the parameter is still returned.
          if (!i[1].Contains("DISABLED"))
          {
            // Any failure to parse or assign is swallowed; the parameter is still returned with
            // its previous value.
            try
            {
              // Handle the hexadecimal SELVINEX-SMP option format.
              if (p.Descriptor.Code == SmpAdiParamCode.SerialOptionConnect && i[1].Contains("SND0"))
              {
                // SND0 in this option maps to all bits set.
                p.NumericValue = uint.MaxValue;
              }
              // SMP 64 bit integers are cast wrongly to double and must be handled separately.
              else if (p.Descriptor.Type == SmpDataType.DT_UINT64 || p.Descriptor.Type == SmpDataType.DT_INT64)
              {
                // The first two characters are dropped and the rest is read as hex, bypassing
                // NumericValue.
                p.Data = BitConverter.GetBytes(ulong.Parse(i[1].Substring(2), NumberStyles.HexNumber));
              }
              else if (p.IsNumeric && p.Descriptor.Type != SmpDataType.DT_BOOL)
              {
                // Invariant culture, so '.' is the decimal separator in any locale, as
                // SaveParameters writes it.
                p.NumericValue = double.Parse(i[1], CultureInfo.InvariantCulture);
              }
              else
              {
                p.TextValue = i[1];
              }
            }
            catch { }
          }

          // Tag keeps the split file line for the caller.
          p.Tag = i;
          parameters.Add(p);
        }
      }

      return (parameters.ToArray());
    }

    /// <summary>
    /// Loads parameter configuration data from a stream.
    /// </summary>
    public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, Stream stream)
    {
      ModuleConfigurationFileHeader header;
      SixSettings flash;
      uint checksum;
      return (LoadParameters(specification, stream, out header, out flash, out checksum));
    }

    /// <summary>
    /// Loads parameter configuration data from a file specified by its file path.
    /// </summary>
    public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, String file, out ModuleConfigurationFileHeader header, out SixSettings flash, out uint checksum)
    {
      using (Stream stream = File.OpenRead(file))
      {
        return (LoadParameters(specification, stream, out header, out flash, out checksum));
      }
    }

    /// <summary>
    /// Loads parameter configuration data from a file specified by its file path.
    /// </summary>
    public static ModuleParameter[] LoadParameters(ConfigurationSpecification specification, String file)
    {
      ModuleConfigurationFileHeader header;
      SixSettings flash;
      uint checksum;
      return (LoadParameters(specification, file, out header, out flash, out checksum));
    }

    /// <summary>
    /// Saves a list of parameters to a file specified by its file path.
    /// </summary>
    public static void SaveParameters(String file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware, string password, uint serial)
    {
      // On a little-endian machine this gives bytes 0x0D, 0x0A; the content starts with one CR LF.
      ushort lineBreak = 0x0A0D;                            // Line break (CR LF)
      byte[] content = BitConverter.GetBytes(lineBreak);
      // Firmware in the high byte, 2 in the low byte; e.g. firmware 5 gives 0x0502.
      ushort swType = (ushort)((byte)firmware << 8 | 2);    // According to SMP Format v1.0

      if (!string.IsNullOrWhiteSpace(password))
      {
        // If the tens digit is odd, 10 is subtracted: 215 becomes 205, 120 stays 120.
        ushort keyHardwareVersion = (hardware / 10 % 2 == 1 ? (ushort)(hardware - 10) : hardware);

        // Initialize the 12 bytes containing module data in little-endian and big-endian format.
        byte[][] fields = new byte[][]
        { 
          BitConverter.GetBytes(swType), BitConverter.GetBytes(ModuleConfiguration.FORMAT_VERSION), BitConverter.GetBytes(keyHardwareVersion),
          Bytes.SwapPairs(BitConverter.GetBytes(swType)), Bytes.SwapPairs(BitConverter.GetBytes(ModuleConfiguration.FORMAT_VERSION)), Bytes.SwapPairs(BitConverter.GetBytes(keyHardwareVersion))
        };

        // Combine the common 12 bytes with either the software type and format version or the serial number in little-endian format.
        byte[] moduleData = Bytes.Combine(fields);
        // Both forms give 16 bytes: 12 common bytes plus 2 + 2, or a 4-byte serial. Serial 0
        // selects the first.
        moduleData = (serial == 0 ?
          Bytes.Combine(moduleData, BitConverter.GetBytes(swType), BitConverter.GetBytes(ModuleConfiguration.FORMAT_VERSION)) :
          Bytes.Combine(moduleData, BitConverter.GetBytes(serial)));

        // Combine the parameter code and encrypted module data with the result.
        byte[] passwordBlock = new byte[16];
        // The password goes into a fixed 16-byte block before encryption.
        Strings.ToNullTerminated(password, passwordBlock);

        // A "//Parameter <code>" line, the 16 encrypted bytes and CR LF; that text line does not
        // begin with "0x", so ReadData skips it.
        content = Bytes.Combine(new byte[][] {
          content,
          Encoding.ASCII.GetBytes(String.Format("//Parameter {0}\r\n", ((ushort)SmpAdiParamCode.Password).ToString("X"))),
          new Aes16(moduleData).Encrypt(passwordBlock),
          BitConverter.GetBytes(lineBreak)});
      }

      foreach (ModuleParameter i in parameters)
      {
        if (i.Descriptor.Code != SmpAdiParamCode.User)
        {
          // Invalid values are written empty, bools as "true" or "false", numbers in invariant
          // culture with up to 12 decimals and no trailing zeros: 2.50 gives "2.5", 3.0 gives "3".
          string value = (i.IsValid ? (i.Descriptor.Type == SmpDataType.DT_BOOL ? (i.NumericValue != 0).ToString().ToLower() : (i.IsNumeric ? i.NumericValue.ToString("0.############", CultureInfo.InvariantCulture) : i.TextValue)) : String.Empty);

          // Each entry has its own CR LF plus another, so code 0x1A with value 5 becomes "0x1A=5"
          // and two line breaks.
          content = Bytes.Combine(content, Encoding.ASCII.GetBytes(String.Format("0x{0}={1}\r\n", ((ushort)i.Descriptor.Code).ToString("X"), value, i.Descriptor.Code.ToString())), BitConverter.GetBytes(lineBreak));
        }
      }

      ModuleConfigurationFileHeader fileHeader = new ModuleConfigurationFileHeader();
      fileHeader.FileType = ModuleConfigurationFileType.SetConfig;
      fileHeader.FirmwareType = firmware; // Required!
      fileHeader.FormatVersion = ModuleConfiguration.FORMAT_VERSION;
      fileHeader.SoftwareVersion = software;
      fileHeader.HardwareVersion = hardware;
      fileHeader.Checksum = 0;                                            // The checksum is for the file and cannot be calculated yet (no need if converted to MMC).

      // Calculate the module flash checksum.
      // See {D22A9731-50EE-41e4-8A9B-4CFB6081B571}_Beschreibung SMP Datenformat OBMENO.pdf
      Array.ForEach(content, delegate(byte i) { fileHeader.Checksum += i; });

      // The header precedes the content; its checksum covers only the content bytes.
      File.WriteAllBytes(file, Bytes.Combine(Bytes.FromStructure(fileHeader), content));
    }

    /// <summary>
    /// Saves a list of parameters to a file specified by its file path.
    /// </summary>
    public static void SaveParameters(String file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware, string password)
    {
      ModuleConfiguration.SaveParameters(file, parameters, firmware, software, hardware, password, 0);
    }

    /// <summary>
    /// Saves a list of parameters to a file specified by its file path.
    /// </summary>
    public static void SaveParameters(String file, ModuleParameter[] parameters, SmpSwType firmware, ushort software, ushort hardware)
    {
      ModuleConfiguration.SaveParameters(file, parameters, firmware, software, hardware, null, 0);
    }

    /// <summary>
    /// Saves a list of parameters to a file specified by its file path.
    /// </summary>
    public static void SaveParameters(String file, ModuleParameter[] parameters)
    {
      // Get the firmware type.
      ModuleParameter firmwareParameter = Array.Find(parameters, delegate(ModuleParameter i) { return (i.Descriptor.Code == SmpAdiParamCode.SwType); });

      // Get the software version.
      ModuleParameter softwareParameter = Array.Find(parameters, delegate(ModuleParameter i) { return (i.Descriptor.Code == SmpAdiParamCode.SwVersionOptionConnect); });

      // Get the hardware version.
      ModuleParameter hardwareParameter = Array.Find(parameters, delegate(ModuleParameter i) { return (i.Descriptor.Code == SmpAdiParamCode.HwVersionOptionConnect); });

      // All three parameters must be present; the firmware value is narrowed to a byte.
      SaveParameters(file, parameters, (SmpSwType)(byte)firmwareParameter.NumericValue, (ushort)softwareParameter.NumericValue, (ushort)hardwareParameter.NumericValue);
    }

    /// <summary>
    /// Accepts parameter values from a configuration stream. The parameter identity and type must match.
    /// </summary>
    public int AcceptParameterValues(Stream stream)
    {
      // Values are parsed into a temporary configuration of the same specification, so every
      // returned code exists here.
      ModuleParameter[] parameters = LoadParameters(this.Specification, stream);

      // Raw Data is copied, including parameters left at their default by DISABLED or a failed
      // parse.
      Array.ForEach(parameters, delegate(ModuleParameter i) { GetParameterByCode(i.Descriptor.Code).Data = i.Data; });

      return (parameters.Length);
    }

    /// <summary>
    /// Accepts parameter values from a configuration file specified by its path. The parameter identity and type must match.
    /// </summary>
    public int AcceptParameterValues(String file)
    {
      using (Stream stream = File.OpenRead(file))
      {
        return (AcceptParameterValues(stream));
      }
    }

    /// <summary>
    /// See <see cref="IComparer{T}"/>.<see cref="IComparer{T}.Compare(T,T)"/>.
    /// </summary>
    public int CompareByWritingOrder(ModuleParameter parameter1, ModuleParameter parameter2)
    {
      int index1First = Array.FindIndex(Specification.WritingOrderStart, delegate(SmpAdiParamCode i) { return (i == parameter1.Descriptor.Code); });
      int index2First = Array.FindIndex(Specification.WritingOrderStart, delegate(SmpAdiParamCode i) { return (i == parameter2.Descriptor.Code); });
      int index1Last = Array.FindIndex(Specification.WritingOrderEnd, delegate(SmpAdiParamCode i) { return (i == parameter1.Descriptor.Code); });
      int index2Last = Array.FindIndex(Specification.WritingOrderEnd, delegate(SmpAdiParamCode i) { return (i == parameter2.Descriptor.Code); });

      // Start-list members come first by list position, end-list members last by theirs, all
      // others between by code. With start [A, B] and end [Z]: A, B, other codes ascending, Z.
      if (index1First >= 0 && index2First >= 0)
      {
        return (index1First.CompareTo(index2First));
      }
      else if (index1Last >= 0 && index2Last >= 0)
      {
        return (index1Last.CompareTo(index2Last));
      }
      else if (index1First >= 0 || index2Last >= 0)
      {
        return (-1);
      }
      else if (index2First >= 0 || index1Last >= 0)
      {
        return (1);
      }

      return (parameter1.Descriptor.Code.CompareTo(parameter2.Descriptor.Code));
    }
    #endregion
  }
}
