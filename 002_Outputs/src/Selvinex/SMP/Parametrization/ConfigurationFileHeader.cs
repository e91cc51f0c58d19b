using System;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Header for SMP data configuration files.
    /// </summary>
    internal struct ConfigurationFileHeader
    {
        #region Fields

        /// <summary>
        /// SMP type of the file.
        /// </summary>
        public ConfigurationFileType Type;

        /// <summary>
        /// SMP release of the file.
        /// </summary>
        public SmpSwType Release;

        /// <summary>
        /// File's format version.
        /// </summary>
        public ushort Format;

        /// <summary>
        /// File's software version.
        /// </summary>
        public ushort Software;

        /// <summary>
        /// File's hardware version.
        /// </summary>
        public ushort Hardware;

        /// <summary>
        /// The checksum.
        /// </summary>
        public uint Checksum;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new instance of the ConfigurationFileHeader class.
        /// </summary>
        /// <param name="type">Type of the file.</param>
        /// <param name="release">Release.</param>
        /// <param name="format">Format version.</param>
        /// <param name="software">Software version.</param>
        /// <param name="hardware">Hardware version.</param>
        /// <param name="checksum">Checksum.</param>
        public ConfigurationFileHeader(ConfigurationFileType type, SmpSwType release, ushort format, ushort software, ushort hardware, uint checksum)
        {
            // A struct constructor must assign every field before it returns, so a field added to
            // the header has to be set here too. The checksum is stored exactly as passed; nothing
            // here computes or verifies it.
            this.Type = type;
            this.Release = release;
            this.Format = format;
            this.Software = software;
            this.Hardware = hardware;
            this.Checksum = checksum;
        }

        #endregion Constructors
    }
}
