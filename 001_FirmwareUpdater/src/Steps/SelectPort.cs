/*
 * Wizard step in which the user picks a communication interface and then its baud rate. A
 * SelectPortTask scans each driver in the background and builds one SelectPortItem per device and
 * rate. When the scan ends, the port list gets each distinct name once, and picking a name fills
 * the rate list with that name's items. Picking a rate sets Port, records the choice in the
 * settings and completes the step. A new scan starts when the step is prepared, when the symbol
 * button is clicked, or when a device arrives or is removed while no task runs.
 */
using Selvinex.Common;
using Selvinex.IO;
using Selvinex.WPF;
using System.Collections.Generic;
using System.Windows;

namespace FirmwareUpdater.Steps
{
    public partial class SelectPort : WizardPage
    {                        
        internal CommunicationPort Port { get; set; }
        /// <summary>
        /// Holds all items of the last scan, with several per name when a device offers several
        /// rates; they are looked up by name when a port is chosen.
        /// </summary>
        List<SelectPortItem> items;
         
        public SelectPort() : base()
        {
            InitializeComponent();
            Description = Localizer.GetString(SelectPortStrings.StepTitle);
            wpfTextBlockInfo1.Text = Localizer.GetString(SelectPortStrings.StepInfo1);
            wpfTextBlockInfo2.Text = Localizer.GetString(SelectPortStrings.StepInfo2);
            wpfTextBlockCaption1.Text = Localizer.GetString(LocalizerCaption.LabelCommunicationInterface);
            wpfTextBlockCaption2.Text = Localizer.GetString(LocalizerCaption.LabelBaudRate);
            wpfSymbolButton.ToolTip = Localizer.GetString(SelectPortStrings.SymbolButtonHint);
        }

        protected override void OnPrepareStep()
        {
            OnClickSymbol(null);
        }               

        protected override void OnProcessEvent(TimeEvent e)
        {
            // Device arrival or removal starts a rescan, but not while a task is still running, so
            // an ongoing scan is not replaced.
            if (e is DeviceWatcher.ChangeEvent)
                if ((e as DeviceWatcher.ChangeEvent).Code == DeviceWatcherEventCode.DeviceArrival ||
                    (e as DeviceWatcher.ChangeEvent).Code == DeviceWatcherEventCode.DeviceRemoveComplete)
                    if (!HasRunningTask)
                    {
                        OnClickSymbol(null);
                        return;
                    }

            // A failed scan fills the list as well, with whatever items it added before failing.
            if (e is TaskThread.FinishEvent || e is TaskThread.FailEvent)
            {
                wpfComboBoxPort.HintEmpty = Localizer.GetString(LocalizerCaption.HintNoneFound);
                items = (Task as SelectPortTask).Items;
                // Names repeat once per rate, so each is added only once. A name is preselected
                // when the saved setting starts with it; if several match, the last one added
                // wins.
                foreach (var item in items)
                    if (!wpfComboBoxPort.Items.Contains(item.Name))
                    {
                        wpfComboBoxPort.Items.Add(item.Name);
                        if (Window.Settings.CommunicationPort.StartsWith(item.Name))
                            wpfComboBoxPort.SelectLast();
                    }
            }
        }

        void OnSelectionChanged(WpfComboBoxSelectionChanged e)
        {
            if (e.Sender == wpfComboBoxPort)
            {
                // The rate list is rebuilt on every port change and stays empty when no port is
                // selected.
                wpfComboBoxBaud.Items.Clear();

                if (e.Index >= 0)
                {
                    List<SelectPortItem> items = this.items.FindAll(i => e.Item.Equals(i.Name));
                    items.ForEach(i => wpfComboBoxBaud.Items.Add(i));
                    SelectPortItem selected;
                    // Preselection order: first the item whose port string equals the saved
                    // setting, then the default-rate item, then the first item.
                    if ((selected = items.Find(i => i.Port.ToString() == Window.Settings.CommunicationPort)) != null ||
                        (selected = items.Find(i => i.IsDefault)) != null)
                        wpfComboBoxBaud.SelectedItem = selected; 
                    else
                        wpfComboBoxBaud.SelectFirst();
                }
            }
            else
                if (e.Sender == wpfComboBoxBaud)
                {
                    if (e.Index >= 0)
                    {
                        SelectPortItem item = wpfComboBoxBaud.SelectedItem as SelectPortItem;
                        Port = item.Port;
                        // Default items are saved by name and others by port string. A saved name
                        // matches through StartsWith above and then falls through to the default
                        // item here, while a saved port string matches its rate exactly.
                        Window.Settings.CommunicationPort = item.IsDefault ? item.Name : item.Port.ToString();
                        OnStepCompletion();
                    }
                    else
                        OnStepReset();
                }
        }

        void OnClickSymbol(WpfSymbolButtonClick e)
        {
            wpfComboBoxPort.HintEmpty = Localizer.GetString(LocalizerCaption.HintSearching);
            // Old names are removed before the new task starts. The new task replaces the page's
            // Task, whose Items the finish handler reads.
            wpfComboBoxPort.Items.Clear();
            (Task = new SelectPortTask(this)).Launch();
        }
    }

    class SelectPortItem
    {
        public CommunicationPort Port { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Serial ports at 9600 baud and CAN ports at 500 kBaud count as default. Profibus and
        /// single USB ports count as default whatever their settings.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return (Port is SerialPort && (Port as SerialPort).Rate == SerialPortBaudRate.Baud9600) ||
                    (Port is CanPort && (Port as CanPort).Rate == CanPortBaudRate.KBaud500) ||
                    Port is ProfibusPort ||
                    Port is SingleUsbPort
                    ; 
            }
        }

        public SelectPortItem(CommunicationPort port, string name)
        {
            Port = port;
            Name = name;
        }
        /// <summary>
        /// Without an explicit name, the port's own Name is used, which groups all rates of one
        /// device under one port entry.
        /// </summary>
        public SelectPortItem(CommunicationPort port) : this(port, port.Name)
        {
        }

        /// <summary>
        /// Text shown in the rate list: the rate enum's numeric value for serial ports, that value
        /// divided by 1000 with integer division for CAN ports, and a default word otherwise.
        /// </summary>
        public override string ToString()
        {
            if (Port is SerialPort)
                return Localizer.GetString(LocalizerCaption.LabelBaudX, (int)(Port as SerialPort).Rate);
            else
                if (Port is CanPort)
                    return Localizer.GetString(LocalizerCaption.LabelKBitX, (int)(Port as CanPort).Rate / 1000);
                else
                    return Localizer.GetString(LocalizerCaption.WordDefault);
        }
    }

    class SelectPortTask : WizardPageTask
    {
        public List<SelectPortItem> Items { get; private set; }
        public SelectPortTask(WizardPage page) : base(page)
        {
            Items = new List<SelectPortItem>();
        }

        /// <summary>
        /// Every serial and CAN device found is paired with every value of its rate enum, and each
        /// Profibus device gets one item. An exception from one driver's Find stops the scan of all
        /// later drivers.
        /// </summary>
        protected override void ExecuteTask()
        {
            foreach (byte c in GenericSerial.Find())
                foreach (SerialPortBaudRate b in System.Enum.GetValues(typeof(SerialPortBaudRate)))
                    Items.Add(new SelectPortItem(new GenericSerial(c, b)));
            foreach (byte c in SelvinexSerial.Find())
                foreach (SerialPortBaudRate b in System.Enum.GetValues(typeof(SerialPortBaudRate)))
                    Items.Add(new SelectPortItem(new SelvinexSerial(c, b)));
            foreach (byte c in EsdCan.Find())
                foreach (CanPortBaudRate b in System.Enum.GetValues(typeof(CanPortBaudRate)))
                    Items.Add(new SelectPortItem(new EsdCan(c, b)));
            foreach (byte c in VectorCan.Find())
                foreach (CanPortBaudRate b in System.Enum.GetValues(typeof(CanPortBaudRate)))
                    Items.Add(new SelectPortItem(new VectorCan(c, b)));
            foreach (Selvinex.Wrapping.PcanbasicCanDevice c in PeakCan.Find())
                foreach (CanPortBaudRate b in System.Enum.GetValues(typeof(CanPortBaudRate)))
                    Items.Add(new SelectPortItem(new PeakCan(c, b)));
            foreach (long c in IxxatCan.Find())
                foreach (CanPortBaudRate b in System.Enum.GetValues(typeof(CanPortBaudRate)))
                    Items.Add(new SelectPortItem(new IxxatCan(c, b)));
            foreach (string c in SoftingCan.Find())
                foreach (CanPortBaudRate b in System.Enum.GetValues(typeof(CanPortBaudRate)))
                    Items.Add(new SelectPortItem(new SoftingCan(c, b)));
            foreach (byte c in HilscherProfibus.Find())
                Items.Add(new SelectPortItem(new HilscherProfibus(c)));
            foreach (byte c in SiemensProfibus.Find())
                Items.Add(new SelectPortItem(new SiemensProfibus(c)));
            // The running index gives each USB device a distinct name, so two devices of the same
            // type and vendor still show as separate entries.
            byte i = 0;
            foreach (string c in SelvinexUsb.Find())
            {
                SelvinexUsb usb = new SelvinexUsb(c);
                Items.Add(new SelectPortItem(usb, Strings.WordSequence(usb.Type, usb.Vendor, string.Format("DEV{0}", i++))));
            }
        }
    }

    /// <summary>
    /// Keys for this step's texts, passed to Localizer.GetString in the constructor.
    /// </summary>
    enum SelectPortStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2,
        SymbolButtonHint
    }
}
