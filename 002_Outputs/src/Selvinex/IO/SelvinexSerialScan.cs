/*
 * Task-thread scan that lists FTDI devices and keeps the indices of those whose PID equals
 * SelvinexSerial.SELVINEX_PID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common = Selvinex.Common;
using Linq = System.Linq;
using Wrapping = Selvinex.Wrapping;

namespace Selvinex.IO
{
    /// <summary>
    /// Scannen
    /// </summary>
    internal class SelvinexSerialScan: Common.TaskThread
    {
        /// <summary>
        /// Ergebnis
        /// </summary>
        public byte[] Result = new byte[0];

        /// <summary>
        /// Task ausführen
        /// </summary>
        protected override void ExecuteTask()
        {
            List<byte> indices = new List<byte>();
            foreach (FtdiDeviceSummary device in FtdiDevice.GetDeviceList()) if (SelvinexSerial.SELVINEX_PID == device.Pid) indices.Add(device.Index);
            // Result is replaced in one assignment after the whole list is built, so a reader sees
            // either the empty initial array or the complete list.
            Result = indices.ToArray();
        }
    }
}
