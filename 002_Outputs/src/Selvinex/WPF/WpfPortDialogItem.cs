/*
 * Wraps one found communication port as an entry in the dialog's rate list. It supplies the rate
 * as display text and marks the rate that is picked when no preselected port matches.
 */
using Selvinex.Common;
using Selvinex.IO;
namespace Selvinex.WPF
{
	internal partial class WpfPortDialogItem
	{
		private CommunicationPort port;
		
		
		public WpfPortDialogItem(CommunicationPort port)
		{
			Port = port;
		}
		
		
		public CommunicationPort Port
		{
			get { return port; }
			private set { port = value; }
		}
		
		
		public bool IsDefault
		{
			get
			{
				// The default is 9600 baud for serial and 500 kBaud for CAN. Profibus and single
				// USB ports have only one item each, so they always count as default.
				return ((Port is SerialPort) && (Port as SerialPort).Rate == SerialPortBaudRate.Baud9600) ||
						((Port is CanPort) && (Port as CanPort).Rate == CanPortBaudRate.KBaud500) ||
						(Port is ProfibusPort) ||
						(Port is SingleUsbPort);
			}
		}
		
		
		public override string ToString()
		{
			if (Port is SerialPort)
			{
				return Localizer.GetString(LocalizerCaption.LabelBaudX, new object[] { (int) (Port as SerialPort).Rate });
			}
			if (Port is CanPort)
			{
				return Localizer.GetString(LocalizerCaption.LabelKBitX, new object[] { (int) (Port as CanPort).Rate / 1000 });
			}
			return Localizer.GetString(LocalizerCaption.WordDefault);
		}
	}
}
