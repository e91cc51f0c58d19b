/*
 * A background task that searches for the communication hardware enabled in a flags filter and
 * builds the list of selectable port items. Each filter bit is tested on its own, so several
 * hardware families can be searched in one run. Serial and CAN devices get one item per value of
 * their baud rate enum, while Profibus and USB devices get one item each, so the same port name
 * repeats across rates. Items is created in the constructor and filled only by ExecuteTask, and
 * the dialog reads it once the task signals finish or failure.
 */
using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.IO;


namespace Selvinex.WPF
{
	internal class WpfPortDialogTask : TaskThread
	{
		private WpfPortDialogFilter filter;
		
		private List<WpfPortDialogItem> items;
		
		
		public WpfPortDialogTask(IListener listener, WpfPortDialogFilter filter) : base(listener)
		{
			this.filter = filter;
			Items = new List<WpfPortDialogItem>();
		}
		
		
		public List<WpfPortDialogItem> Items
		{
			get { return items; }
			private set { items = value; }
		}
		
		
		protected override void ExecuteTask()
		{
			if ((filter & WpfPortDialogFilter.GenericSerial) == WpfPortDialogFilter.GenericSerial)
			{
				// Each index from Find is crossed with every serial rate. For example, two ports
				// and N rates give 2×N items, and an empty result adds nothing.
				foreach (byte index in GenericSerial.Find())
				{
					foreach (SerialPortBaudRate rate in Enum.GetValues(typeof(SerialPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new GenericSerial(index, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.SelvinexSerial) == WpfPortDialogFilter.SelvinexSerial)
			{
				foreach (byte index in SelvinexSerial.Find())
				{
					foreach (SerialPortBaudRate rate in Enum.GetValues(typeof(SerialPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new SelvinexSerial(index, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.EsdCan) == WpfPortDialogFilter.EsdCan)
			{
				foreach (byte index in EsdCan.Find())
				{
					foreach (CanPortBaudRate rate in Enum.GetValues(typeof(CanPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new EsdCan(index, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.VectorCan) == WpfPortDialogFilter.VectorCan)
			{
				foreach (byte channel in VectorCan.Find())
				{
					foreach (CanPortBaudRate rate in Enum.GetValues(typeof(CanPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new VectorCan(channel, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.PeakCan) == WpfPortDialogFilter.PeakCan)
			{
				// PEAK devices are passed as wrapper device objects, IXXAT devices by hardware id
				// and Softing devices by string id. Each of them still gets every CAN rate.
				foreach (Wrapping.PcanbasicCanDevice pcanbasicCanDevice in PeakCan.Find())
				{
					foreach (CanPortBaudRate rate in Enum.GetValues(typeof(CanPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new PeakCan(pcanbasicCanDevice, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.IxxatCan) == WpfPortDialogFilter.IxxatCan)
			{
				foreach (long uniqueHardwareId in IxxatCan.Find())
				{
					foreach (CanPortBaudRate rate in Enum.GetValues(typeof(CanPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new IxxatCan(uniqueHardwareId, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.SoftingCan) == WpfPortDialogFilter.SoftingCan)
			{
				foreach (string deviceId in SoftingCan.Find())
				{
					foreach (CanPortBaudRate rate in Enum.GetValues(typeof(CanPortBaudRate)))
					{
						Items.Add(new WpfPortDialogItem(new SoftingCan(deviceId, rate)));
					}
				}
			}
			if ((filter & WpfPortDialogFilter.HilscherProfibus) == WpfPortDialogFilter.HilscherProfibus)
			{
				foreach (ushort deviceNumber in HilscherProfibus.Find())
				{
					// The ushort device number is cast to byte for the constructor, so only its
					// low 8 bits are kept.
					Items.Add(new WpfPortDialogItem(new HilscherProfibus((byte) deviceNumber)));
				}
			}
			if ((filter & WpfPortDialogFilter.SiemensProfibus) == WpfPortDialogFilter.SiemensProfibus)
			{
				foreach (byte index in SiemensProfibus.Find())
				{
					Items.Add(new WpfPortDialogItem(new SiemensProfibus(index)));
				}
			}
			// By-name items are keyed by device id string, whereas the by-index branch below
			// numbers the devices from 0 to count−1.
			if ((filter & WpfPortDialogFilter.SingleSelvinexUsbByName) == WpfPortDialogFilter.SingleSelvinexUsbByName)
			{
				foreach (string deviceId in SelvinexUsb.Find())
				{
					Items.Add(new WpfPortDialogItem(new SelvinexUsb(deviceId)));
				}
			}
			if ((filter & WpfPortDialogFilter.SingleSelvinexUsbByIndex) == WpfPortDialogFilter.SingleSelvinexUsbByIndex)
			{
				// Find is called again on each loop test, so the device count is re-read on every
				// iteration.
				for (byte index = 0; index < SelvinexUsb.Find().Length; index++)
				{
					Items.Add(new WpfPortDialogItem(new SelvinexUsb(index)));
				}
			}
			// Only one multi-port item is added, and only when the device listing for the USB
			// class GUID returns at least one entry.
			if (((filter & WpfPortDialogFilter.MultiSelvinexUsb) == WpfPortDialogFilter.MultiSelvinexUsb) && (Utils.ListDevices(SelvinexUsb.CLASS_GUID, false).Length > 0))
			{
				Items.Add(new WpfPortDialogItem(new MultiUsbPort(MultiUsbPortInterfaceChannel.SELVINEX)));
			}
		}
	}
}
