using System.Windows;

namespace Selvinex.IO
{
    /// <summary>
    /// RTR-Rahmen
    /// </summary>
    internal class RemoteFrame: CanFrame
    {
        /// <summary>
        /// Text
        /// </summary>
        /// <returns>Zeichenkette</returns>
        public override string ToString()
        {
            return Common.Strings.WordSequence("0x" + Identifier.ToString("X"), "RTR", Dlc);
        }
    }
}
