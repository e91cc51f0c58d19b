namespace Selvinex.IO
{
    /// <summary>
    /// Konfiguration des Profibus-Netzwerks
    /// </summary>
    internal class ProfibusConfiguration
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="slaves">Slaves</param>
        /// <param name="baudRate">Baudrate</param>
        public ProfibusConfiguration(ProfibusSlave[] slaves, uint baudRate)
        {
            // The array is kept by reference, so later changes by the caller show through Slaves.
            Slaves = slaves;
        }

        /// <summary>
        /// Slaves
        /// </summary>
        public ProfibusSlave[] Slaves { get; private set; }
    }
}
