/*
 * USB port for one device addressed by serial number, reached through a device path built from the
 * fixed VID, PID, the serial and the class GUID. A WinUsbPipe on that path does the opening,
 * closing, flushing and transfers the base port asks for. TryParse turns a three-word description
 * into a port, and Find runs SelvinexUsbScan to list serials. IsDfuInstalled and EnterDfuMode
 * check for the firmware-update mode and switch to it, using a second GUID.
 */
using System;
using Common = Selvinex.Common;
using Wrapping = Selvinex.Wrapping;

namespace Selvinex.IO
{
    /// <summary>
    /// USB-Schnittstelle
    /// </summary>
    internal class SelvinexUsb: SingleUsbPort
    {
        /// <summary>
        /// Schnittstellen-Vendor
        /// </summary>
        public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.SELVINEX;

        /// <summary>
        /// Konstanten
        /// </summary>
        public static readonly Guid CLASS_GUID = new Guid("CAC96276-EB2A-4A62-9F72-6D499E026958");
        /// <summary>
        /// DFU device paths use the same VID, PID and serial as the normal path, but with this GUID
        /// in place of CLASS_GUID.
        /// </summary>
        private static readonly Guid DFU_GUID = new Guid("9B4BA77C-B4B0-48C4-9306-8CD8F3C32831");
        const ushort VID = 0x1CBE;
        const ushort PID = 0x0173;

        /// <summary>
        /// Instanzvariablen
        /// </summary>
        WinUsbPipe pipe;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="number">Nummer des Geräts</param>
        public SelvinexUsb(byte number): this(HARDWARE_PREFIX + number) {}

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="serial">Seriennummer</param>
        public SelvinexUsb(string serial): base(INTERFACE_VENDOR, serial, string.Format(@"\\?\usb#vid_{0:x4}&pid_{1:x4}#{2}#{3}", VID, PID, serial, CLASS_GUID.ToString("B")))
        {
            pipe = new WinUsbPipe(Path);
        }

        /// <summary>
        /// DFU-Treiber installiert?
        /// </summary>
        public bool IsDfuInstalled
        {
            // Builds the expected DFU path from VID and PID as four lowercase hex digits, the
            // serial number, and the DFU GUID in braces. Returns true if any listed DFU device
            // matches that path, ignoring case.
            get { return Array.Exists(Common.Utils.ListDevices(DFU_GUID, false), i => i.Equals(string.Format(@"\\?\usb#vid_{0:x4}&pid_{1:x4}#{2}#{3}", VID, PID, Summary.SerialNumber, DFU_GUID.ToString("B")), StringComparison.InvariantCultureIgnoreCase)); }
        }

        /// <summary>
        /// Laden
        /// </summary>
        /// <param name="s">Zeichenkette</param>
        /// <param name="result">Schnittstelle (null bei Misserfolg)</param>
        /// <returns>Erfolgsmerker</returns>
        public static bool TryParse(string s, out SelvinexUsb result)
        {
            // Vorbesetzung
            result = null;

            // Zerlegen
            string[] words = Common.Strings.GetWords(s);
            // Exactly three words are expected: interface type, vendor, and a device number or
            // serial. Any other count leaves result null.
            if (3 == words.Length)
            {
                // Prüfen
                if ((CommunicationPortInterfaceType.USB.ToString() == words[0]) && (INTERFACE_VENDOR.ToString() == words[1]))
                {
                    // Parse
                    byte number;
                    // A word made of HARDWARE_PREFIX plus a number from 0 to 255 goes through the
                    // number constructor. Anything else, such as the prefix followed by 300, is
                    // used whole as the serial, so once type and vendor match, parsing always
                    // succeeds.
                    result = words[2].StartsWith(HARDWARE_PREFIX) && byte.TryParse(words[2].Substring(HARDWARE_PREFIX.Length), out number) ? new SelvinexUsb(number) : new SelvinexUsb(words[2]);
                }
            }

            // Erfolg
            return result != null;
        }

        /// <summary>
        /// USB öffnen
        /// </summary>
        /// <returns>Zusammenfassung</returns>
        protected override WinUsbPipeDeviceSummary OpenUsb()
        {
            return pipe.Open(true);
        }

        /// <summary>
        /// Port schließen
        /// </summary>
        protected override void ClosePort()
        {
            pipe.Close();
        }

        /// <summary>
        /// Port leeren
        /// </summary>
        protected override void FlushPort()
        {
            pipe.Flush();
        }

        /// <summary>
        /// Daten senden
        /// </summary>
        /// <param name="data">Daten</param>
        protected override void SendData(byte[] data)
        {
            pipe.Send(data);
        }

        /// <summary>
        /// Daten empfangen
        /// </summary>
        /// <param name="limit">Begrenzung</param>
        /// <param name="data">Daten</param>
        protected override void ReceiveData(int limit, out byte[] data)
        {
            pipe.Receive(limit, out data);
        }

        /// <summary>
        /// Manuelle Firmware-Aktualisierung aktivieren
        /// </summary>
        /// <param name="duration">Wartezeit in Sekunden</param>
        /// <param name="handle">Steuerung</param>
        /// <returns>Erfolgsmerker</returns>
        public bool EnterDfuMode(int duration, out IntPtr handle)
        {
            Wrapping.Lmdfu.Assert(Wrapping.Lmdfu.LMDFUInit());
            int index = Array.FindIndex(Common.Utils.ListDevices(DFU_GUID, true), i => i.Equals(Path.Replace(@"\\?\USB#VID_{0}&PID_{1}#", "").Replace(CLASS_GUID.ToString(), DFU_GUID.ToString()), StringComparison.InvariantCultureIgnoreCase));
            Wrapping.LmdfuDeviceInfo information;
            Wrapping.Lmdfu.Assert(Wrapping.Lmdfu.LMDFUDeviceOpen(index, out information, out handle));
            // A device already in DFU mode is reported at once, with no switch and no wait.
            if (information.DfuMode) return true;
            Wrapping.Lmdfu.Assert(Wrapping.Lmdfu.LMDFUModeSwitch(handle));
            // After the mode switch the device is reopened once per second until it opens or the
            // deadline passes. The loop body runs at least once, so a duration of 0 still gives
            // one attempt, and a duration of 5 gives about five.
            DateTime end = DateTime.Now.AddSeconds(duration);
            do
            {
                // The first successful reopen ends the loop and its DfuMode decides the result; a
                // failed reopen is not asserted, only retried.
                if (Wrapping.Lmdfu.LMDFUDeviceOpen(index, out information, out handle) == Wrapping.LmdfuReturnCode.LMDFU_OK) return information.DfuMode;
                System.Threading.Thread.Sleep(1000);
            } while (end > DateTime.Now);
            // Reached only when no reopen succeeded before the deadline.
            return false;
        }

        /// <summary>
        /// Finden
        /// </summary>
        /// <returns>Nummern</returns>
        public static string[] Find()
        {
            SelvinexUsbScan scanner = new SelvinexUsbScan();
            scanner.Launch();
            // If the scan has not assigned its result by then, Result is still the empty initial
            // array.
            scanner.Terminate(3000);
            return scanner.Result;
        }
    }
}
