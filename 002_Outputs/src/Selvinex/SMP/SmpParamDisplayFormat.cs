using System;

namespace Selvinex.SMP
{
    /// <summary>
    /// Default is 0, so a format left unset shows the value as is. HexFull pads to the full width
    /// of the data type: 42 as DT_UINT16 shows as 0x002A. HexShort drops those leading zeros.
    /// </summary>
    public enum SmpParamDisplayFormat
    {
        /// <summary>
        /// Wert wird ohne spezielle Formatvorgabe direkt angezeigt
        /// </summary>
        Default,
        /// <summary>
        /// Wert wird in hexadezimal mit vorangestelltem "0x" angezeigt. Die maximale Stellenzahl wird
        /// je nach Datentypgröße verwendet
        /// </summary>
        HexFull,
        /// <summary>
        /// Wert wird in hexadezimal angezeigt, aber potentiell vorangestellte Nullen werden unterdrückt
        /// </summary>
        HexShort,
        /// <summary>
        /// Wert wird als Datumsangabe angezeigt (yyyy-mm-dd)
        /// </summary>
        Date,
        /// <summary>
        /// Wert wird als Zeitangabe angezeigt (hh:mm)
        /// </summary>
        Time,
        /// <summary>
        /// Wert wird als Versionsnummer angezeigt (hhh.lll)
        /// </summary>
        Version,
        /// <summary>
        /// Wert wird mit 0 Nachkommastellen angezeigt
        /// </summary>
        Decimals0,
        /// <summary>
        /// Wert wird mit 1 Nachkommastellen angezeigt
        /// </summary>
        Decimals1,
        IP,
        MAC,
        OtpAssembly
    }
}
