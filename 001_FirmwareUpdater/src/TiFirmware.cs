using System.IO;

using Selvinex.Flash;

namespace FirmwareUpdater
{
    /// <summary>
    /// Firmwaredatei eines Moduls: TI-Flash-Image oder COFF-Datei für den C2000, dahinter optional die ARM-Firmware.
    /// </summary>
    public class TiFirmware : FlashProgram
    {
        public TiFirmware(string file) : base(File.ReadAllBytes(file)) { }

        /// <summary>
        /// Sucht die Info-View (Einstellungen und Version) der Firmware.
        /// </summary>
        public bool FindLegacyInfo(out InfoView info)
        {
            return (info = FindInfo()) != null;
        }
    }
}
