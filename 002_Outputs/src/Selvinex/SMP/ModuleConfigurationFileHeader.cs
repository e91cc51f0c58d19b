namespace Selvinex.SMP
{
    /// <summary>
    /// Table with all different file types of configurations
    /// </summary>
    public enum ModuleConfigurationFileType : byte
    {
        /// <summary>
        /// Later members take 1, 2 and 3; the byte base caps the type at 256 values.
        /// </summary>
        Flash = 0,
        GetConfig,
        SetConfig,
        Program,
    }

    /// <summary>
    /// All fields start at zero, so a default header reads as a Flash file with zero versions and
    /// checksum.
    /// </summary>
    public struct ModuleConfigurationFileHeader
    {
        /// <summary>
        /// type of the file
        /// </summary>
        public ModuleConfigurationFileType FileType;
        /// <summary>
        /// firmware type of the module the parameters belong to
        /// </summary>
        public SmpSwType FirmwareType;
        /// <summary>
        /// Format version of the file
        /// </summary>
        public ushort FormatVersion;
        /// <summary>
        /// Version of the software application
        /// </summary>
        public ushort SoftwareVersion;
        /// <summary>
        /// Version of the hardware application
        /// </summary>
        public ushort HardwareVersion;
        /// <summary>
        /// checksum of the remaining data 
        /// </summary>
        public uint Checksum;
    }
}
