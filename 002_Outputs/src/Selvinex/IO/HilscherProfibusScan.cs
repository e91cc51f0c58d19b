using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
	/// <summary>Ermittelt die Profibus-Karten von Hilscher.</summary>
	internal class HilscherProfibusScan : TaskThread
	{
		/// <summary>Ruft die Indizes der für Profibuskommunikation von der Hardware zugewiesenen Kanäle.</summary>
		public ushort[] Result = new ushort[0];

		/// <summary>Stellt Indizes der vom Treiberset angesprochenen Module für den Profibusmaster bereit.</summary>
		protected override void ExecuteTask()
		{
			List<ushort> result = new List<ushort>();
			if (Cif32dll.DevOpenDriver(0) == Cif32dllReturnCode.NotifyDeviceOk)
			{
				Cif32dllDriverInfo driver;
				if (Cif32dll.DevGetBoardInfo(0, (ushort)Marshal.SizeOf(typeof(Cif32dllDriverInfo)), out driver) == Cif32dllReturnCode.NotifyDeviceOk)
				{
					foreach (Cif32dllBoardInfo board in driver.Boards)
					{
						if (board.Availability != 0)
						{
							result.Add(board.Index);
						}
					}
				}
				// Runs whether or not the board query succeeded, so an opened driver is closed on
				// both paths.
				Cif32dll.DevCloseDriver(0);
			}
			// Result is replaced once at the end, so readers see either the empty start array or
			// the finished list, never a partial one; it is also empty if the driver cannot be
			// opened.
			this.Result = result.ToArray();
		}
	}
}
