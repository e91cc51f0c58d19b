using Common = Selvinex.Common;

namespace Selvinex.IO
{
    /// <summary>
    ///     Serielle Schnittstelle
    /// </summary>
    internal abstract class SerialPort: FlowPort
    {
        /// <summary>
        ///     Schnittstellenart
        /// </summary>
        public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.Serial;

        /// <summary>
        ///     Konstanten
        /// </summary>
        protected const string BAUD_PREFIX = "@";

        /// <summary>
        ///     Baudrate
        /// </summary>
        public SerialPortBaudRate Rate { get; private set; }

        /// <summary>
        ///     Konstruktor
        /// </summary>
        /// <param name="vendor">Hersteller</param>
        /// <param name="channel">Kanal</param>
        /// <param name="rate">Baudrate</param>
        protected SerialPort(CommunicationPortInterfaceVendor vendor, string channel, SerialPortBaudRate rate): base(INTERFACE_TYPE, vendor, channel)
        {
            // Rate is also used by ToString, which writes it as "@" followed by its numeric value.
            Rate = rate;
        }

        /// <summary>
        ///     Text
        /// </summary>
        /// <returns>Zeichenkette</returns>
        public override string ToString() { return Common.Strings.WordSequence(base.ToString(), BAUD_PREFIX + (int) Rate); }

        /// <summary>
        ///     Laden
        /// </summary>
        /// <param name="s">Zeichenkette</param>
        /// <param name="result">Serielle Schnittstelle (null bei Misserfolg)</param>
        /// <returns>Erfolgsmerker</returns>
        public static bool TryParse(string s, out SerialPort result)
        {
            // Vorbesetzung
            result = null;

            // Serial, Selvinex...
            GenericSerial serial;
            // GenericSerial is tried first. SelvinexSerial is tried only when GenericSerial
            // rejects the text, so text that both accept becomes a GenericSerial.
            if (GenericSerial.TryParse(s, out serial)) result = serial;
            else
            {
                SelvinexSerial selvinex;
                if (SelvinexSerial.TryParse(s, out selvinex)) result = selvinex;
            }

            // Erfolg
            return result != null;
        }

        /// <summary>
        ///     Übertragungszeit
        /// </summary>
        /// <param name="amount">Anzahl Bytes</param>
        /// <returns>Zeit in ms</returns>
        public int TransferTime(int amount) { return 10000 * amount / (int) Rate; }
    }
}
