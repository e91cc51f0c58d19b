/*
 * Task-thread scan that collects the serial numbers of the devices listed under
 * SelvinexUsb.CLASS_GUID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common = Selvinex.Common;

namespace Selvinex.IO
{
    /// <summary>
    /// Scannen
    /// </summary>
    internal class SelvinexUsbScan: Common.TaskThread
    {
        /// <summary>
        /// Ergebnis
        /// </summary>
        public string[] Result = new string[0];

        /// <summary>
        /// Task ausführen
        /// </summary>
        protected override void ExecuteTask()
        {
            // Schnittstellen durchsuchen
            List<string> result = new List<string>();
            foreach (string source in Selvinex.Common.Utils.ListDevices(SelvinexUsb.CLASS_GUID, true))
            {
                // Prüfen
                ushort vid, pid; string serial; Guid guid;
                // Only paths that SplitPath accepts contribute. vid, pid and guid are parsed but
                // not compared, so any accepted path under the class GUID adds its serial.
                if (SingleUsbPort.SplitPath(source, out vid, out pid, out serial, out guid)) result.Add(serial);
            }

            // Finder
            Result = result.ToArray();
        }
    }
}
