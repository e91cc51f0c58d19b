namespace Selvinex.IO
{
    /// <summary>
    /// Diagnosedaten eines Profibus-Slaves (Stationsstatus 1 bis 3, Master-Adresse, Ident-Nummer, erweiterte Diagnose)
    /// </summary>
    internal class ProfibusDiagnostics
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="data">Daten</param>
        /// <param name="offset">Beginn der Diagnose</param>
        /// <param name="length">Länge der Diagnose</param>
        public ProfibusDiagnostics(byte[] data, int offset, int length)
        {
            Data = Common.Bytes.Extract(data, offset, length);
        }

        /// <summary>
        /// Daten
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Stationsstatus 1 und 2
        /// </summary>
        public ProfibusDiagnosticsSlaveState State
        {
            // Bytes 0 and 1 form a 16-bit value with byte 0 as the low byte, e.g. 0x02, 0x0C gives
            // 0x0C02; fewer than two bytes give None.
            get { return Data.Length >= 2 ? (ProfibusDiagnosticsSlaveState)(Data[0] | Data[1] << 8) : ProfibusDiagnosticsSlaveState.None; }
        }

        /// <summary>
        /// Vergleich
        /// </summary>
        /// <param name="other">Andere Diagnose</param>
        /// <returns>Gleichheit</returns>
        public bool Identical(ProfibusDiagnostics other)
        {
            // A null other gives false; otherwise only the bytes are compared.
            return other != null && Common.Bytes.Identical(Data, other.Data);
        }

        /// <summary>
        /// Text
        /// </summary>
        /// <returns>Zeichenkette</returns>
        public override string ToString()
        {
            return Common.Strings.WordSequence(State, System.BitConverter.ToString(Data));
        }
    }
}
