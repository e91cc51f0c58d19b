namespace Selvinex.Flash
{
    /// <summary>
    /// Class representing the settings structure of PTA firmware with protocol version 4 and higher
    /// (also the flash block of a configuration file, all 214 bytes of the info view structure).
    /// Same layout as PtaSettings, under a structure type of its own.
    /// </summary>
    public class SixSettings : PtaSettings
    {
        // Constants
        public new const string STRUCTURE_TYPE = "SIX";

        // Construction
        public SixSettings(byte[] data, int offset)
            : base(data, offset)
        {
        }

        // Properties
        public override string StructureType
        {
            get { return STRUCTURE_TYPE; }
        }
    }
}
