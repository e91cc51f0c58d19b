using System.Windows;

namespace Selvinex.IO
{
    /// <summary>
    /// RTR-Rahmen
    /// </summary>
    internal class RemoteFrame: CanFrame
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="identifier">Kennung</param>
        /// <param name="dlc">Angeforderte Länge</param>
        public RemoteFrame(uint identifier, int dlc): base(identifier, 0, dlc) {}

        /// <summary>
        /// Text
        /// </summary>
        /// <returns>Zeichenkette</returns>
        public override string ToString()
        {
            // A remote frame carries no data, so only the identifier in hex (e.g. 0x123), the RTR
            // marker and the requested length are shown.
            return Common.Strings.WordSequence("0x" + Identifier.ToString("X"), "RTR", Dlc);
        }
    }
}
