using Common = Selvinex.Common;
using Linq = System.Linq;
using Wrapping = Selvinex.Wrapping;

namespace Selvinex.IO
{
    /// <summary>
    /// Serielle Antriebs-Schnittstelle
    /// </summary>
    internal class SelvinexSerial: SerialPort
    {
        /// <summary>
        /// Schnittstellen-Hersteller
        /// </summary>
        public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.SELVINEX;

        /// <summary>
        /// Konstanten
        /// </summary>
        const string USB_PREFIX = "USB";
        /// <summary>
        /// The scan lists only FTDI devices with this PID, and OpenPort rejects any device with
        /// another PID.
        /// </summary>
        public const ushort SELVINEX_PID = 0xa241;

        /// <summary>
        /// Instanzvariablen
        /// </summary>
        FtdiDevice device;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="usb">Nummer</param>
        /// <param name="rate">Geschwindigkeit</param>
        public SelvinexSerial(byte usb, SerialPortBaudRate rate): base(INTERFACE_VENDOR, USB_PREFIX + usb, rate)
        {
            // The USB number is the FTDI device index. It also names the channel, so number 0
            // gives "USB0".
            device = new FtdiDevice(usb);
        }

        /// <summary>
        /// Nummer
        /// </summary>
        public byte Usb { get { return device.Index; } }

        /// <summary>
        /// Laden
        /// </summary>
        /// <param name="s">Zeichenkette</param>
        /// <param name="result">Schnittstelle (null bei Misserfolg)</param>
        /// <returns>Erfolgsmerker</returns>
        public static bool TryParse(string s, out SelvinexSerial result)
        {
            // Vorbesetzung
            result = null;

            // Zerlegen
            string[] words = Common.Strings.GetWords(s);
            // Exactly four words are expected, e.g. "Serial SELVINEX USB0 @115200". Any other
            // count leaves result null.
            if (4 == words.Length)
            {
                // Parse
                byte usb; SerialPortBaudRate rate;
                // Enum.TryParse also accepts numeric text, so the "@115200" written by ToString
                // parses back to Baud115200. The USB number must fit in a byte.
                if ((CommunicationPortInterfaceType.Serial.ToString() == words[0]) && (INTERFACE_VENDOR.ToString() == words[1]) && words[2].StartsWith(USB_PREFIX) && byte.TryParse(words[2].Substring(USB_PREFIX.Length), out usb) && words[3].StartsWith(BAUD_PREFIX) && System.Enum.TryParse(words[3].Substring(BAUD_PREFIX.Length), out rate)) result = new SelvinexSerial(usb, rate);
            }

            // Erfolg
            return result != null;
        }

        /// <summary>
        /// Port öffnen
        /// </summary>
        protected override void OpenPort()
        {
            // Öffnen
            if (device.Open().Pid != SELVINEX_PID)
            {
                // SELVINEX-Gerät?
                device.Close();
                // The device is closed before the error is raised, so a device with a foreign PID
                // is not left open.
                Wrapping.Ftd2xx.Assert(Wrapping.Ftd2xxReturnCode.DeviceNotFound);
            }

            // Konfigurieren
            device.SetCommunicationParameters((uint) Rate, 8, 0, 0, 1, 1000);
        }

        /// <summary>
        /// Port schließen
        /// </summary>
        protected override void ClosePort()
        {
            device.Close();
        }

        /// <summary>
        /// Port leeren
        /// </summary>
        protected override void FlushPort()
        {
            device.Flush();
        }

        /// <summary>
        /// Daten senden
        /// </summary>
        /// <param name="data">Daten</param>
        protected override void SendData(byte[] data)
        {
            device.Send(data);
        }

        /// <summary>
        /// Daten empfangen
        /// </summary>
        /// <param name="limit">Begrenzung</param>
        /// <param name="data">Daten</param>
        protected override void ReceiveData(int limit, out byte[] data)
        {
            device.Receive(limit, out data);
        }

        /// <summary>
        /// Finden
        /// </summary>
        /// <returns>Nummern</returns>
        public static byte[] Find()
        {
            SelvinexSerialScan scanner = new SelvinexSerialScan();
            scanner.Launch();
            // The scan gets at most 3000 ms. Result is only replaced when ExecuteTask completes,
            // so an unfinished scan still yields the empty array.
            scanner.Terminate(3000);
            return scanner.Result;
        }
    }
}
