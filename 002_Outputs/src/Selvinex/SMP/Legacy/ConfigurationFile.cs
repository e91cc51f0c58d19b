using Selvinex.Common;
using Selvinex.Flash;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Selvinex.SMP.Legacy
{
    /// <summary>
    /// Provides an interface for direct manipulation of a file with stored configurations.
    /// </summary>
    internal static class ConfigurationFile
    {
        /// <summary>
        /// Gets the current format version.
        /// </summary>
        public const ushort FORMAT_VERSION = 100;

        /// <summary>
        /// The line break (CR LF) as a 16-bit value.
        /// </summary>
        private const ushort LINE_BREAK = 0x0A0D;

        /// <summary>
        /// Loads the data from the given data stream.
        /// </summary>
        /// <param name="stream">The data stream.</param>
        /// <param name="header">The (meta-)data of the file header.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="flash">The data of the addon module.</param>
        /// <param name="checksum">The checksum of the configuration values.</param>
        public static void Load(Stream stream, out ConfigurationFileHeader header, out ConfigurationParameter[] parameters, out SixSettings flash, out uint checksum)
        {
            // The whole stream is read into one buffer, so the stream must support Length and
            // Position; the position is reset so that a stream already read from is read again
            // from its start.
            byte[] buffer = new byte[stream.Length];

            // Important.
            stream.Position = 0;

            // Copy all the data into buffers.
            stream.Read(buffer, 0, buffer.Length);

            // Retrieve the header as the header section from the buffer.
            header = (ConfigurationFileHeader)Bytes.ToStructure(buffer, typeof(ConfigurationFileHeader));

            // Construct configuration data repository with current values.
            RobustConfiguration repository = new RobustConfiguration();

            // Parse configuration data as lines of text in the file format.
            foreach (byte[] line in Bytes.Split(buffer, new byte[] { 13, 10 }, false))
                if (line[0] == '0' && line[1] == 'x')
                {
                    // Try to parse the parameter code.
                    ushort code;

                    // Constructs identifier text, from which segmentation is obtained.
                    string text = Strings.FromNullTerminated(line, 2, line.Length - 2);

                    // Divides the identifier text into segments at its separators.
                    string[] segments = text.Split(new string[] { ",", "#", "^" }, System.StringSplitOptions.None);

                    // A line needs a code and at least one value segment. The code after "0x" is
                    // hex, so "0x00a1,5,Name" gives code 0xA1 and value "5".
                    if (segments.Length >= 2 && ushort.TryParse(segments[0].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    {
                        // Look up the parameter by its code.
                        ConfigurationParameter parameter = repository.Parameters.Find(i => (ushort)i.Code == code);

                        // Unknown codes are skipped, as is the User line, which holds the
                        // encrypted block written by Save rather than a value.
                        if (parameter != null && parameter.Code != SmpAdiParamCode.User)
                        {
                            // A non-null Tag marks the parameter as read from the file; only
                            // tagged parameters survive the FindAll below.
                            parameter.Tag = string.Empty;

                            // Check for error code extension.
                            byte error;

                            // When the value segment names a status bit, the hex digits after
                            // "Bit." are stored as an error code in Tag, and no value is taken
                            // over.
                            if (segments[1].IndexOf(".Status", System.StringComparison.InvariantCultureIgnoreCase) >= 0 &&
                                byte.TryParse(segments[1].Substring(segments[1].IndexOf("Bit.") + 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out error))
                                parameter.Tag = ((SmpErrorCode)error).ToString();
                            else
                            {
                                // Take over the stored value.
                                try
                                {
                                    // An unused serial option is stored as the maximum value.
                                    parameter.Storage = parameter.Code == SmpAdiParamCode.SerialOptionConnect &&
                                        segments[1].Contains("<not used>") ? uint.MaxValue.ToString() : segments[1].Trim();
                                }
                                catch
                                {
                                    // Values the parameter does not accept are ignored.
                                }

                                // Check for error code extension.
                                if (segments.Length > 2 && segments[2].IndexOf(".Valid", System.StringComparison.InvariantCultureIgnoreCase) >= 0 &&
                                    byte.TryParse(segments[2].Substring(segments[2].IndexOf("Bit.") + 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out error))
                                    parameter.Tag = ((SmpErrorCode)error).ToString();
                                else if (parameter.Validity != ConfigurationParameterDataValidity.Ok)
                                    parameter.Tag = segments[1].Trim();
                            }
                        }
                    }
                }

            // Keep only the parameters read from the file.
            parameters = repository.Parameters.FindAll(i => (i.Tag is string)).ToArray();

            // Read the data of the addon module, if present.
            flash = buffer.Length >= 229 && buffer[14] == 0xD6 ? (new SixSettings(buffer, 15)) : null;

            // Sum all bytes after the header to get the checksum.
            checksum = 0;

            // The sum skips the first 12 bytes and adds every byte after them. It matches the
            // checksum Save computes over its content only when the serialized header is exactly
            // 12 bytes.
            for (int offset = 12; offset < buffer.Length; offset++)
                checksum += buffer[offset];
        }

        /// <summary>
        /// Loads the data from the given data stream.
        /// </summary>
        /// <param name="stream">The data stream.</param>
        /// <param name="parameters">The configuration values.</param>
        public static void Load(Stream stream, out ConfigurationParameter[] parameters)
        {
            ConfigurationFileHeader header;
            SixSettings flash;
            uint checksum;

            // This overload reads the header, the add-on data and the checksum, then discards
            // them.
            Load(stream, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Loads the data from the specified file as the specified object.
        /// </summary>
        /// <param name="file">The path and name of the file to open.</param>
        /// <param name="header">The (meta-)data of the file header.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="flash">The data of the addon module.</param>
        /// <param name="checksum">The checksum of the configuration values.</param>
        public static void Load(string file, out ConfigurationFileHeader header, out ConfigurationParameter[] parameters, out SixSettings flash, out uint checksum)
        {
            // The file is opened read-only and closed again even when parsing throws.
            using (Stream stream = File.OpenRead(file))
                Load(stream, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Loads the data from the specified file as the specified object.
        /// </summary>
        /// <param name="file">The path and name of the file to open.</param>
        /// <param name="parameters">The configuration values.</param>
        public static void Load(string file, out ConfigurationParameter[] parameters)
        {
            ConfigurationFileHeader header;
            SixSettings flash;
            uint checksum;

            // This overload discards everything but the parameters.
            Load(file, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Saves the specified configuration as a file, optionally protected by a password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="release">The sw-type release.</param>
        /// <param name="format">The format version.</param>
        /// <param name="software">The software version.</param>
        /// <param name="hardware">The hardware version.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="password">The encryption password. When not set, encryption is disabled.</param>
        /// <param name="serial">The serial number. When unset, the serial number is not restricted.</param>
        public static void Save(string file, SmpSwType release, ushort format,
            ushort software, ushort hardware, ConfigurationParameter[] parameters, string password, uint serial)
        {
            // The content starts with a bare line break, so an empty line follows the header and
            // its two bytes count toward the checksum. On a little-endian machine, GetBytes yields
            // 0x0D then 0x0A, that is CR LF.
            byte[] content = System.BitConverter.GetBytes(LINE_BREAK);

            // Prepare the version set from the sw-type release.
            ushort swType = (ushort)(2 | ((byte)release << 8));

            // Only a null password skips the encrypted first line; any other string produces one.
            if (password != null)
            {
                // Build the data set from the versions and the hardware revision, encrypt it
                // and write it as the first line of the content.
                ushort keyHardwareVersion = hardware / 10 % 2 == 1 ? (ushort)(hardware - 10) : hardware;

                // The data set holds swType, format and the key hardware version, first as written
                // by BitConverter and then pair-swapped. swType puts the release in the high byte,
                // so release 3 gives 0x0302. The key hardware version drops 10 when the tens digit
                // is odd, so 115 becomes 105 while 120 stays 120.
                byte[] moduleData = Bytes.Combine(new byte[][]
                    {
                        // Write according to Intel notation.
                        BitConverter.GetBytes(swType), BitConverter.GetBytes(format), BitConverter.GetBytes(keyHardwareVersion),
                        // Write with swapped byte pairs.
                        Bytes.SwapPairs(BitConverter.GetBytes(swType)), Bytes.SwapPairs(BitConverter.GetBytes(format)), Bytes.SwapPairs(BitConverter.GetBytes(keyHardwareVersion))
                    });

                // Both branches append 4 bytes, either the serial or swType plus format, so the
                // data set has the same length with or without a serial.
                if (serial != 0)
                    // Bind the data set to the serial number.
                    moduleData = Bytes.Combine(moduleData, BitConverter.GetBytes(serial)); else
                    moduleData = Bytes.Combine(moduleData, BitConverter.GetBytes(swType), BitConverter.GetBytes(format));

                // Create a 128-bit block from the password.
                byte[] passwordBlock = new byte[16];

                // The password is written null-terminated into a 16-byte block. This block is what
                // gets encrypted, and the data set is passed to the Aes16 constructor.
                Strings.ToNullTerminated(password, passwordBlock);

                // Start the content with the encrypted block line.
                content = Bytes.Combine(content,
                    Encoding.ASCII.GetBytes(string.Format(@"0x{0},-046010,64802", ((ushort)SmpAdiParamCode.User).ToString("x4"))),
                    new Aes16(moduleData).Encrypt(passwordBlock), BitConverter.GetBytes(LINE_BREAK));
            }

            // Each parameter becomes one "code,storage,name" line; for example, code 0xA1 is
            // written as "0x00a1". Load splits this line at the commas and matches the parameter
            // by that code.
            foreach (ConfigurationParameter parameter in parameters)
            {
                // Append the parameter as a line of text.
                content = Bytes.Combine(content,
                    Encoding.ASCII.GetBytes(string.Format(@"0x{0},{1},{2}", ((ushort)parameter.Code).ToString("x4"),
                    parameter.Storage, parameter.Code.ToString())), BitConverter.GetBytes(LINE_BREAK));
            }

            // Sum the content, which is saved as the parameter checksum.
            uint checksum = 0;

            // The checksum covers the content only, not the header that carries it, which is the
            // same range Load sums from offset 12.
            Array.ForEach(content, i => checksum += i);

            // Save the bytes, with a file stream that is based on the file header.
            File.WriteAllBytes(file, Bytes.Combine(Bytes.FromStructure(new ConfigurationFileHeader(ConfigurationFileType.SetConfig,
                release, format, software, hardware, checksum)), content));
        }

        /// <summary>
        /// Saves the configuration as the specified file, optionally for the password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="release">The sw-type release.</param>
        /// <param name="format">The format version.</param>
        /// <param name="software">The software version.</param>
        /// <param name="hardware">The hardware version.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="password">The encryption password. When not set, encryption is disabled.</param>
        public static void Save(string file, SmpSwType release, ushort format, ushort software,
            ushort hardware, ConfigurationParameter[] parameters, string password)
        {
            // A serial of 0 leaves the data set unbound to any serial number.
            Save(file, release, format, software, hardware, parameters,
                password, 0);
        }

        /// <summary>
        /// Saves the configuration as the specified file, optionally for the password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="release">The sw-type release.</param>
        /// <param name="format">The format version.</param>
        /// <param name="software">The software version.</param>
        /// <param name="hardware">The hardware version.</param>
        /// <param name="parameters">The configuration values.</param>
        public static void Save(string file, SmpSwType release, ushort format, ushort software,
            ushort hardware, ConfigurationParameter[] parameters)
        {
            // A null password writes the file without the encrypted line.
            Save(file, release, format, software, hardware, parameters,
                null);
        }

        /// <summary>
        /// Saves the configuration as the specified file, optionally protected by a password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="password">The encryption password. When not set, encryption is disabled.</param>
        /// <param name="serial">The serial number. When unset, the serial number is not restricted.</param>
        public static void Save(string file, ConfigurationParameter[] parameters, string password, uint serial)
        {
            // The versions come from the parameters themselves; a missing parameter, or one of
            // another class, yields 0 for release, software or hardware.
            ConfigurationParameter type = Array.Find(parameters, i => (i.Code == SmpAdiParamCode.SwType));

            ConfigurationParameter softwareVersion = Array.Find(parameters, i => (i.Code == SmpAdiParamCode.SwVersionOptionConnect));

            ConfigurationParameter hardwareVersion = Array.Find(parameters, i => (i.Code == SmpAdiParamCode.HwVersionOptionConnect));

            SmpSwType release = (SmpSwType)(byte)(type is ParameterEnumeration ?
                    (type as ParameterEnumeration).Number : 0);

            ushort software = softwareVersion is ParameterUInt16Version ?
                    (softwareVersion as ParameterUInt16Version).Value : (ushort)0;

            ushort hardware = hardwareVersion is ParameterUInt16Version ?
                    (hardwareVersion as ParameterUInt16Version).Value : (ushort)0;

            // Take the version information from the parameter values.
            Save(file, release, ConfigurationFile.FORMAT_VERSION,
                software, hardware, parameters, password, serial);
        }

        /// <summary>
        /// Saves the configuration as the specified file, optionally for the password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="parameters">The configuration values.</param>
        /// <param name="password">The encryption password. When not set, encryption is disabled.</param>
        public static void Save(string file, ConfigurationParameter[] parameters, string password)
        {
            // A serial of 0 means the file is not bound to a serial number.
            Save(file, parameters, password, 0);
        }

        /// <summary>
        /// Saves the configuration as the specified file, optionally for the password.
        /// </summary>
        /// <param name="file">The path and name of the file to save.</param>
        /// <param name="parameters">The configuration values.</param>
        public static void Save(string file, ConfigurationParameter[] parameters)
        {
            // There is no password, so no encrypted line is written.
            Save(file, parameters, null, 0);
        }
    }

    /// <summary>
    /// Represents the header of a configuration file.
    /// </summary>
    internal struct ConfigurationFileHeader
    {
        /// <summary>
        /// The file type.
        /// </summary>
        public ConfigurationFileType Type;

        /// <summary>
        /// The field within Release.
        /// </summary>
        public SmpSwType Release;

        /// <summary>
        /// The field within Schema.
        /// </summary>
        public ushort Format;

        /// <summary>
        /// The field within Software.
        /// </summary>
        public ushort Software;

        /// <summary>
        /// The field within Hardware.
        /// </summary>
        public ushort Hardware;

        /// <summary>
        /// The field within Sum.
        /// </summary>
        public uint Checksum;

        /// <summary>
        /// Initializes a new instance of the ConfigurationFileHeader struct, using the provided parameters.
        /// </summary>
        /// <param name="type">The file type.</param>
        /// <param name="release">The field within ConfigurationFileHeader.Release</param>
        /// <param name="format">The field within ConfigurationFileHeader.Format</param>
        /// <param name="software">The field within ConfigurationFileHeader.Software</param>
        /// <param name="hardware">The field within ConfigurationFileHeader.Hardware</param>
        /// <param name="checksum">The field within ConfigurationFileHeader.Checksum</param>
        public ConfigurationFileHeader(ConfigurationFileType type, SmpSwType release, ushort format, ushort software, ushort hardware, uint checksum)
        {
            // Save and Load read and write this struct through Bytes.FromStructure and
            // Bytes.ToStructure, so the field order and sizes define the file header; reordering
            // fields changes the format and the offset where Load starts its checksum.
            this.Type = type;

            this.Release = release;
            this.Format = format;
            this.Software = software;
            this.Hardware = hardware;

            // Holds the byte sum of everything that follows the header, as computed in Save.
            this.Checksum = checksum;
        }
    }
}
