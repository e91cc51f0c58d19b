using System;
using System.IO;
using System.Linq;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Provides access to the SMP data configuration file format.
    /// </summary>
    internal static class ConfigurationFile
    {
        #region Constants

        /// <summary>
        /// Defines the file format version.
        /// </summary>
        /// <remarks>This value shall increase for file format changes and commands the re-extraction
        /// from meta format.</remarks>
        public const ushort FORMAT_VERSION = 100;

        #endregion Constants

        #region Methods

        /// <summary>
        /// Reads the whole stream from its start and fills a fresh RobustConfiguration from the
        /// data lines, so only codes known to it are loaded.
        /// </summary>
        public static void Load(Stream stream, out ConfigurationFileHeader header, out ConfigurationParameter[] parameters, out SixSettings flash, out uint checksum)
        {
            byte[] data = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(data, 0, data.Length);

            // The header is read from the first bytes of the file; the data lines follow it.
            header = (ConfigurationFileHeader)Bytes.ToStructure(data, typeof(ConfigurationFileHeader));

            RobustConfiguration configuration = new RobustConfiguration();
            // Lines are split on CR LF, the break that Save writes.
            foreach (byte[] line in Bytes.Split(data, new byte[2] { 13, 10 }, false))
            {
                // continue only with data lines
                if (line[0] != '0')
                    continue;
                if (line[1] != 'x')
                    continue;

                // get data line's contents, split parameter code from data
                string text = Strings.FromNullTerminated(line, 2, line.Length - 2);
                // The order of separators matters: ", Data: " must be tried before "," or the
                // value would become " Data: 5". Example: "1234, Data: 5 -> Name" gives "1234",
                // "5" and " Name".
                string[] split = text.Split(new string[] { ", Data: ", " -> ", "," }, StringSplitOptions.None);
                if (split.Length < 2)
                    continue;

                // find the parameter by parameter code from configuration line, otherwise ignore, config may have
                // been produced by a different configuration
                ushort code;
                // The User parameter is never set from a data line, and unknown codes are skipped.
                if (ushort.TryParse(split[0].Trim(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out code))
                {
                    ConfigurationParameter parameter = configuration.Parameters.Find(i => (ushort)i.Code == code);
                    if (parameter != null && parameter.Code != SmpAdiParamCode.User)
                    {
                        // set default value as tag if there is no data specified
                        parameter.Tag = string.Empty;

                        // set error from value
                        byte error;
                        // An empty tag marks the parameter as found in the file, which decides
                        // whether it is returned. A value with the error marker stores the error
                        // code after "0x" as the tag instead of a value.
                        if (split[1].IndexOf(Strings.ERROR, StringComparison.InvariantCultureIgnoreCase) >= 0 && byte.TryParse(split[1].Substring(split[1].IndexOf("0x") + 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out error))
                            parameter.Tag = ((SmpErrorCode)error).ToString();
                        else
                        {
                            // If assigning Storage throws, the parameter keeps no data, and the
                            // tag below falls back to the raw text.
                            try
                            {
                                // UINT16 MAX VALUE for serial numbers, found borland
                                parameter.Storage = parameter.Code == SmpAdiParamCode.SerialOptionConnect && split[1].Contains("65535") ? uint.MaxValue.ToString() : split[1].Trim();
                            }
                            catch
                            {
                                // there may be no data available if the value isn't a valid number
                            }

                            // set error from data, or from value for non-strings
                            if (split.Length > 2 && split[2].IndexOf(Strings.ERROR, StringComparison.InvariantCultureIgnoreCase) >= 0 && byte.TryParse(split[2].Substring(split[2].IndexOf("0x") + 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out error))
                                parameter.Tag = ((SmpErrorCode)error).ToString();
                            else if (parameter.Validity != ConfigurationParameterDataValidity.Ok)
                                parameter.Tag = split[1].Trim();
                        }
                    }
                }
            }

            // unify in only one array
            parameters = configuration.Parameters.FindAll(i => i.Tag is string).ToArray();

            // try to read flash data if in the file data is available
            flash = data.Length >= 229 && data[14] == 0xD6 ? new SixSettings(data, 15) : null;

            // calculate file's checksum (complete header but the checksum in front part), not
            // neccessarily the same value as has been read from the file header, since CRC is not
            // geared to an endianness when performing the calculation
            checksum = 0;
            // Sums every byte from offset 12 into a uint, which wraps on overflow by default; e.g.
            // bytes 1, 2 and 255 after offset 12 give 258.
            for (int i = 12; i < data.Length; i++)
                checksum += data[i];
        }

        /// <summary>
        /// Loads a configuration file from a stream.
        /// </summary>
        /// <param name="stream">Stream to use.</param>
        public static void Load(Stream stream, out ConfigurationParameter[] parameters)
        {
            ConfigurationFileHeader header;
            SixSettings flash;
            uint checksum;
            Load(stream, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Loads a configuration file.
        /// </summary>
        /// <param name="file">File to open.</param>
        public static void Load(string file, out ConfigurationFileHeader header, out ConfigurationParameter[] parameters, out SixSettings flash, out uint checksum)
        {
            // The file is closed once loading returns or throws.
            using (Stream stream = File.OpenRead(file))
                Load(stream, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Loads a configuration file.
        /// </summary>
        /// <param name="file">File to open.</param>
        public static void Load(string file, out ConfigurationParameter[] parameters)
        {
            ConfigurationFileHeader header;
            SixSettings flash;
            uint checksum;
            Load(file, out header, out parameters, out flash, out checksum);
        }

        /// <summary>
        /// Saves a configuration file to an existing file using the default format version.
        /// </summary>
        /// <param name="file">Current file's full path.</param>
        public static void Save(string file, SmpSwType release, ushort format, ushort software, ushort hardware, ConfigurationParameter[] parameters, string password, uint serial)
        {
            // encode the data lines
            string xml = @"<?xml version=""1.0"" encoding=""{0}""?>";
            // On a little-endian host this writes the bytes 0x0D 0x0A, the CR LF that Load splits
            // on.
            ushort lineBreak = 0x0A0D;
            // Content starts with a line break, so the header is followed by CR LF before the
            // first line.
            byte[] content = BitConverter.GetBytes(lineBreak);
            // Low byte is 2, high byte the release; e.g. release 5 gives 0x0502.
            ushort releaseWord = (ushort)(2 | (byte)release << 8);

            // create password state line if needed
            if (password != null)
            {
                // calculate encryption key (hardware version 3.1 uses 2.1's key)
                ushort keyHardwareVersion = hardware / 10 % 2 == 1 ? (ushort)(hardware - 10) : hardware;
                // Example: hardware 31 has an odd tens digit and gives 21; 21 stays 21. Six 2-byte
                // words plus 4 more bytes make the key 16 bytes with or without a serial.
                byte[] key = Bytes.Combine(
                    // big endian version of data
                    BitConverter.GetBytes(releaseWord),
                    BitConverter.GetBytes(format),
                    BitConverter.GetBytes(keyHardwareVersion),

                    // little endian version of data
                    Bytes.SwapPairs(BitConverter.GetBytes(releaseWord)),
                    Bytes.SwapPairs(BitConverter.GetBytes(format)),
                    Bytes.SwapPairs(BitConverter.GetBytes(keyHardwareVersion))
                );

                // append serial if exists
                if (serial != 0)
                    key = Bytes.Combine(key, BitConverter.GetBytes(serial));
                else
                    key = Bytes.Combine(key, BitConverter.GetBytes(releaseWord), BitConverter.GetBytes(format));

                // encrypt with key
                byte[] passwordBlock = new byte[16];
                // The block starts zero-filled and only this one 16-byte block is encrypted.
                Strings.ToNullTerminated(password, passwordBlock);
                // The password line is the XML declaration with the User code in hex as its
                // encoding, then the encrypted block; it begins with '<', not "0x".
                content = Bytes.Combine(
                    content,
                    Encoding.ASCII.GetBytes(string.Format(xml, ((ushort)SmpAdiParamCode.User).ToString("X4"))),
                    new Aes16(key).Encrypt(passwordBlock),
                    BitConverter.GetBytes(lineBreak)
                );
            }

            // create parameter lines
            foreach (ConfigurationParameter i in parameters)
            {
                // Same layout that Load parses: hex code, ", Data: ", stored text, " -> ", code
                // name.
                content = Bytes.Combine(
                    content,
                    Encoding.ASCII.GetBytes(string.Format("0x{0}, Data: {1} -> {2}", ((ushort)i.Code).ToString("X4"), i.Storage, i.Code.ToString())),
                    BitConverter.GetBytes(lineBreak)
                );
            }

            // calculate checksum and write file
            uint checksum = 0;
            // The checksum covers only the content, not the header it is written into.
            Array.ForEach(content, i => checksum += i);
            File.WriteAllBytes(file, Bytes.Combine(Bytes.FromStructure(new ConfigurationFileHeader(ConfigurationFileType.SetConfig, release, format, software, hardware, checksum)), content));
        }

        /// <summary>
        /// Saves a configuration file using the default format version.
        /// </summary>
        /// <param name="file">Current file's full path.</param>
        /// <param name="release">Release.</param>
        /// <param name="format">Format version.</param>
        /// <param name="software">Software version.</param>
        /// <param name="hardware">Hardware version.</param>
        /// <param name="parameters">Parameters to pass.</param>
        /// <param name="password">Password, if any.</param>
        public static void Save(string file, SmpSwType release, ushort format, ushort software, ushort hardware, ConfigurationParameter[] parameters, string password)
        {
            // Serial 0 makes the key end with release and format instead of a serial.
            Save(file, release, format, software, hardware, parameters, password, 0);
        }

        /// <summary>
        /// Saves a configuration file using the default format version.
        /// </summary>
        /// <param name="file">Current file's full path.</param>
        /// <param name="release">Release.</param>
        /// <param name="format">Format version.</param>
        /// <param name="software">Software version.</param>
        /// <param name="hardware">Hardware version.</param>
        /// <param name="parameters">Parameters to pass.</param>
        public static void Save(string file, SmpSwType release, ushort format, ushort software, ushort hardware, ConfigurationParameter[] parameters)
        {
            Save(file, release, format, software, hardware, parameters, null, 0);
        }

        /// <summary>
        /// Save parameters as a configuration file using the default format version and file
        /// extension.
        /// </summary>
        /// <param name="file">Current file's full path. Include the file type.</param>
        /// <param name="parameters">Parameters to pass.</param>
        /// <param name="password">Password, if any.</param>
        public static void Save(string file, ConfigurationParameter[] parameters, string password, uint serial)
        {
            ConfigurationParameter sw = Array.Find(parameters, i => i.Code == SmpAdiParamCode.SwType);
            ConfigurationParameter swVersion = Array.Find(parameters, i => i.Code == SmpAdiParamCode.SwVersionOptionConnect);
            ConfigurationParameter hwVersion = Array.Find(parameters, i => i.Code == SmpAdiParamCode.HwVersionOptionConnect);
            // Release, software and hardware version are taken from the parameters themselves;
            // each is 0 when its parameter is missing or of another type. The format is always
            // FORMAT_VERSION.
            Save(file, (SmpSwType)(sw is ParameterEnumeration ? (byte)(sw as ParameterEnumeration).Number : 0), FORMAT_VERSION, swVersion is ParameterUInt16Version ? (swVersion as ParameterUInt16Version).Value : (ushort)0, hwVersion is ParameterUInt16Version ? (hwVersion as ParameterUInt16Version).Value : (ushort)0, parameters, password, serial);
        }

        /// <summary>
        /// Save parameters as a configuration file using the default format version and file
        /// extension.
        /// </summary>
        /// <param name="file">Current file's full path. Include the file type.</param>
        /// <param name="parameters">Parameters to pass.</param>
        /// <param name="password">Password, if any.</param>
        public static void Save(string file, ConfigurationParameter[] parameters, string password)
        {
            Save(file, parameters, password, 0);
        }

        /// <summary>
        /// Save parameters as a configuration file using the default format version and file
        /// extension.
        /// </summary>
        /// <param name="file">Current file's full path. Include the file type.</param>
        /// <param name="parameters">Parameters to pass.</param>
        public static void Save(string file, ConfigurationParameter[] parameters)
        {
            Save(file, parameters, null, 0);
        }

        #endregion Methods
    }
}
