/*
 * Lets the user choose a communication port and baud rate from the interfaces found on the
 * machine. The constructor builds a fixed-size dialog whose drop-downs and OK button start
 * disabled. On load it launches a SelectPortDialogTask, whose ExecuteTask calls FindPorts, and a
 * timer polls the task. When the task stops, the tick fills the interface list. Selecting an
 * interface rebuilds the baud-rate list, and selecting a rate sets Port to the found port matching
 * both texts. Closing the form terminates the task.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.GUI
{
  internal class SelectPortDialog : SelvinexForm
  {
    /// <summary>
    /// Serves as the outer margin and is also subtracted from the group box width, so a drop-down
    /// placed at x = 6 keeps 6 pixels free on each side.
    /// </summary>
    private const int OUTER_INDENT = 12;
    /// <summary>
    /// Vertical offset of each drop-down inside its group box, below the box caption.
    /// </summary>
    private const int GROUP_BOX_TOP_PADDING = 22;
    private const int DROP_DOWN_LIST_HEIGHT = 24;

    /// <summary>
    /// Holds the search result; the dialog reads its Ports only after Running turns false, or in
    /// handlers that fire after the lists are filled.
    /// </summary>
    private SelectPortDialogTask task;

    private SelvinexButton buttonOk = new SelvinexButton(String.Empty, DialogResult.OK,
      SelvinexButtonColorScheme.Azure);
    private SelvinexButton buttonCancel = new SelvinexButton(String.Empty, DialogResult.Cancel,
      SelvinexButtonColorScheme.Azure);
    private SelvinexDropDownList dropDownListCommunicationInterface = new SelvinexDropDownList();
    private SelvinexGroupBox groupBoxCommunicationInterface = new SelvinexGroupBox();
    private SelvinexDropDownList dropDownListBaudRate = new SelvinexDropDownList();
    private SelvinexGroupBox groupBoxBaudRate = new SelvinexGroupBox();
    /// <summary>
    /// Polls the task from the UI thread, so every list update happens on the thread that owns the
    /// controls.
    /// </summary>
    private Timer timer = new Timer();

    // constructor
    public SelectPortDialog(String caption, CommunicationPort port, CommunicationPortInterfaceType[] types)
    {
      Text = caption;

      Port = port;

      // A null types array means every defined interface type is searched.
      task = new SelectPortDialogTask(types == null ?
        (CommunicationPortInterfaceType[])Enum.GetValues(
          typeof(CommunicationPortInterfaceType)) : types);

      // OK stays disabled and shows the searching hint until the timer sees the search end.
      buttonOk.Enabled = false;
      buttonOk.Text = Localizer.GetString(LocalizerCaption.HintSearching);
      Controls.Add(buttonOk);
      AcceptButton = buttonOk;

      buttonCancel.Text = Localizer.GetString(LocalizerCaption.ButtonCancel);
      Controls.Add(buttonCancel);
      CancelButton = buttonCancel;

      // The interface list is enabled by the tick once it has items; the baud list is enabled by
      // OnCommunicationInterfaceChange.
      dropDownListCommunicationInterface.Enabled = false;
      dropDownListCommunicationInterface.ShowBorder = false;
      dropDownListCommunicationInterface.SelectedIndexChanged += new EventHandler(OnCommunicationInterfaceChange);
      groupBoxCommunicationInterface.Text = Localizer.GetString(LocalizerCaption.LabelCommunicationInterface);
      groupBoxCommunicationInterface.Controls.Add(dropDownListCommunicationInterface);
      Controls.Add(groupBoxCommunicationInterface);

      dropDownListBaudRate.Enabled = false;
      dropDownListBaudRate.ShowBorder = false;
      dropDownListBaudRate.SelectedIndexChanged += new EventHandler(OnBaudRateChange);
      groupBoxBaudRate.Text = Localizer.GetString(LocalizerCaption.LabelBaudRate);
      groupBoxBaudRate.Controls.Add(dropDownListBaudRate);
      Controls.Add(groupBoxBaudRate);

      groupBoxCommunicationInterface.Location = new Point(OUTER_INDENT, OUTER_INDENT);
      // Both boxes take the width of the button row (two buttons plus the 6-pixel gap), so boxes
      // and buttons line up.
      groupBoxCommunicationInterface.Size = groupBoxBaudRate.Size =
        new Size(buttonOk.Width + buttonCancel.Width + 6, 52);
      groupBoxBaudRate.Location = new Point(OUTER_INDENT, groupBoxCommunicationInterface.Bottom + 6);
      dropDownListCommunicationInterface.Location = dropDownListBaudRate.Location =
        new Point(6, GROUP_BOX_TOP_PADDING);
      dropDownListCommunicationInterface.Width = dropDownListBaudRate.Width =
        groupBoxCommunicationInterface.Width - OUTER_INDENT;
      buttonOk.Location = new Point(OUTER_INDENT, groupBoxBaudRate.Bottom + 6);
      buttonCancel.Location = new Point(buttonOk.Right + 6, groupBoxBaudRate.Bottom + 6);
      // The client area ends one margin past the Cancel button on the right and at the bottom.
      ClientSize = new Size(buttonCancel.Right + OUTER_INDENT, buttonCancel.Bottom + OUTER_INDENT);

      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;

      Load += new EventHandler(OnFormLoad);
      FormClosing += new FormClosingEventHandler(OnFormClosing);
      timer.Tick += new EventHandler(OnTimerTick);
    }

    // properties
    public CommunicationPort Port { get; private set; }

    // Control
    protected override void Dispose(bool disposing)
    {
      // Disposes the owned controls and timer only when managed resources are released, then lets
      // the base class finish.
      if (disposing)
      {
        buttonOk.Dispose();
        buttonCancel.Dispose();
        dropDownListCommunicationInterface.Dispose();
        groupBoxCommunicationInterface.Dispose();
        dropDownListBaudRate.Dispose();
        groupBoxBaudRate.Dispose();
        timer.Dispose();
      }

      base.Dispose(disposing);
    }

    private void OnFormLoad(Object sender, EventArgs e)
    {
      task.Launch();
      timer.Start();
    }

    private void OnFormClosing(Object sender, FormClosingEventArgs e)
    {
      task.Terminate(0);
    }

    private void OnTimerTick(Object sender, EventArgs e)
    {
      // Nothing happens while the search runs; once it ends the timer stops, so this block runs a
      // single time.
      if (!task.Running)
      {
        timer.Stop();

        // With no ports found, OK stays disabled and only its text changes to the none-found hint;
        // both lists stay disabled.
        if (task.Ports.Length > 0)
        {
          string portName = string.Empty;
          string portBaudRate = string.Empty;
          // The incoming port's name and rate are turned into the same text the lists use (the
          // integer value of the rate enum), so they can be matched against the items.
          if (Port != null)
          {
            portName = Port.Name;
            if (Port is SerialPort)
            {
              portBaudRate = ((int)(Port as SerialPort).Rate).ToString();
            }
            else if (Port is CanPort)
            {
              portBaudRate = ((int)(Port as CanPort).Rate).ToString();
            }
          }
          // FindPorts adds one entry per rate for each device, so several found ports can share a
          // name; the Contains check keeps each name once.
          foreach (CommunicationPort port in task.Ports)
          {
            if (!dropDownListCommunicationInterface.Items.Contains(port.Name))
            {
              dropDownListCommunicationInterface.Items.Add(port.Name);
            }
          }
          if (dropDownListCommunicationInterface.Items.IndexOf(portName) >= 0)
          {
            // Setting SelectedIndex raises SelectedIndexChanged, which runs
            // OnCommunicationInterfaceChange and fills the baud list before the next check looks
            // in it.
            dropDownListCommunicationInterface.SelectedIndex =
              dropDownListCommunicationInterface.Items.IndexOf(portName);
            // If the incoming rate is not among the items, the default chosen by
            // OnCommunicationInterfaceChange stays selected.
            if (dropDownListBaudRate.Items.IndexOf(portBaudRate) >= 0)
            {
              dropDownListBaudRate.SelectedIndex = dropDownListBaudRate.Items.IndexOf(portBaudRate);
            }
          }
          else
          {
            dropDownListCommunicationInterface.SelectFirst();
          }

          // Enabled only after the items and selection exist, so the user cannot pick from an
          // empty list.
          dropDownListCommunicationInterface.Enabled = true;

          buttonOk.Text = Localizer.GetString(LocalizerCaption.ButtonOk);
          buttonOk.Enabled = true;
        }
        else
        {
          buttonOk.Text = Localizer.GetString(LocalizerCaption.HintNoneFound);
        }
      }
    }

    private void OnCommunicationInterfaceChange(Object sender, EventArgs e)
    {
      // Cleared on every change so the list only holds the rates of the newly selected interface.
      dropDownListBaudRate.Items.Clear();

      // Every found port with the selected name adds one item, giving one item per rate for serial
      // and CAN devices.
      foreach (CommunicationPort port in task.Ports)
      {
        if (dropDownListCommunicationInterface.Text == port.Name)
        {
          // Stays empty for ports that are neither serial nor CAN, which yields a single empty
          // item.
          string baudRate = string.Empty;

          if (port is SerialPort)
          {
            baudRate = ((int)(port as SerialPort).Rate).ToString();
          }
          else if (port is CanPort)
          {
            baudRate = ((int)(port as CanPort).Rate).ToString();
          }
          dropDownListBaudRate.Items.Add(baudRate);
          // Selects the item just added when it is the serial or CAN default rate, or when the
          // port type has no rate; that selection raises OnBaudRateChange, which sets Port. If no
          // item qualifies, nothing is selected and Port is unchanged.
          if (baudRate == ((int)SerialPortBaudRate.Baud9600).ToString() || // serial default baud rate
            baudRate == ((int)CanPortBaudRate.KBaud500).ToString() || // CAN default baud rate
            port is ProfibusPort || // ProfibusPort has no selectible baud rate
            port is SingleUsbPort || // SingleUsbPort has no selectible baud rate
            port is MultiUsbPort) // MultiUsbPort has no selectible baud rate
          {
            dropDownListBaudRate.SelectedIndex = dropDownListBaudRate.Items.Count - 1;
          }
          // Set for each matching port, so the last one decides; for ports without a rate the list
          // stays disabled with its empty item selected.
          dropDownListBaudRate.Enabled = baudRate != string.Empty;
        }
      }
    }

    private void OnBaudRateChange(Object sender, EventArgs e)
    {
      // Port changes only when a found port matches both the interface text and the rate text; for
      // ports without a rate, the empty rate text matches the empty item. Without a match, Port
      // keeps its previous value, such as the one passed to the constructor.
      foreach (CommunicationPort port in task.Ports)
      {
        string baudRate = string.Empty;

        if (port is SerialPort)
        {
          baudRate = ((int)(port as SerialPort).Rate).ToString();
        }
        else if (port is CanPort)
        {
          baudRate = ((int)(port as CanPort).Rate).ToString();
        }
        if (dropDownListCommunicationInterface.Text == port.Name &&
          dropDownListBaudRate.Text == baudRate)
        {
          Port = port;

          return;
        }
      }
    }

    // static methods
    public static CommunicationPort[] FindPorts(CommunicationPortInterfaceType[] types)
    {
      List<CommunicationPort> ports = new List<CommunicationPort>();
      // Holds every defined vendor value, so each vendor check below passes for any defined
      // member; which Find calls run depends on the requested types.
      CommunicationPortInterfaceVendor[] vendors =
        (CommunicationPortInterfaceVendor[])Enum.GetValues(typeof(CommunicationPortInterfaceVendor));

      // Each serial device is expanded into one port per defined rate, in enum order; for example
      // two devices and five rates give ten entries.
      if (Array.Exists(types, i => i == CommunicationPortInterfaceType.Serial))
      {
        SerialPortBaudRate[] rates =
          (SerialPortBaudRate[])Enum.GetValues(typeof(SerialPortBaudRate));

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Generic))
        {
          foreach (byte index in GenericSerial.Find())
          {
            foreach (SerialPortBaudRate rate in rates)
            {
              ports.Add(new GenericSerial(index, rate));
            }
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.SELVINEX))
        {
          foreach (byte index in SelvinexSerial.Find())
          {
            foreach (SerialPortBaudRate rate in rates)
            {
              ports.Add(new SelvinexSerial(index, rate));
            }
          }
        }
      }

      // CAN devices are expanded per rate the same way; each vendor's Find supplies its own kind
      // of device key.
      if (Array.Exists(types, i => i == CommunicationPortInterfaceType.CAN))
      {
        CanPortBaudRate[] rates =
          (CanPortBaudRate[])Enum.GetValues(typeof(CanPortBaudRate));

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.ESD))
        {
          foreach (byte index in EsdCan.Find())
          {
            foreach (CanPortBaudRate rate in rates)
            {
              ports.Add(new EsdCan(index, rate));
            }
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Vector))
        {
          foreach (byte index in VectorCan.Find())
          {
            foreach (CanPortBaudRate rate in rates)
            {
              ports.Add(new VectorCan(index, rate));
            }
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.PEAK))
        {
          // PEAK devices are identified by a device object rather than a numeric index.
          foreach (Wrapping.PcanbasicCanDevice device in PeakCan.Find())
          {
            foreach (CanPortBaudRate rate in rates)
            {
              ports.Add(new PeakCan(device, rate));
            }
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.IXXAT))
        {
          foreach (long index in IxxatCan.Find())
          {
            foreach (CanPortBaudRate rate in rates)
            {
              ports.Add(new IxxatCan(index, rate));
            }
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Softing))
        {
          foreach (string index in SoftingCan.Find())
          {
            foreach (CanPortBaudRate rate in rates)
            {
              ports.Add(new SoftingCan(index, rate));
            }
          }
        }
      }

      if (Array.Exists(types, i => i == CommunicationPortInterfaceType.Profibus))
      {
        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Hilscher))
        {
          foreach (ushort index in HilscherProfibus.Find())
          {
            // The ushort index is narrowed to byte for the constructor.
            ports.Add(new HilscherProfibus((byte)index));
          }
        }

        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Siemens))
        {
          foreach (byte index in SiemensProfibus.Find())
          {
            ports.Add(new SiemensProfibus(index));
          }
        }
      }

      if (Array.Exists(types, i => i == CommunicationPortInterfaceType.USB))
      {
        // A single MultiUsbPort is added when at least one device of the class GUID is listed,
        // however many there are.
        if (Array.Exists(vendors, i => i == CommunicationPortInterfaceVendor.Generic) &&
            Utils.ListDevices(SelvinexUsb.CLASS_GUID, false).Length > 0)
        {
          ports.Add(new MultiUsbPort(MultiUsbPortInterfaceChannel.SELVINEX));
        }
      }
      // The result is ordered serial, CAN, Profibus, then USB, which sets the order of names in
      // the interface list.
      return ports.ToArray();
    }
  }

  /// <summary>
  /// Runs the port search as a TaskThread job; Ports is replaced as a whole when the search ends.
  /// </summary>
  internal class SelectPortDialogTask : TaskThread
  {
    public CommunicationPortInterfaceType[] Types { get; private set; }
    public CommunicationPort[] Ports { get; private set; }

    // constructor
    public SelectPortDialogTask(CommunicationPortInterfaceType[] types)
    {
      Types = types;
      // Starts as an empty array so readers get no ports rather than null before the search ends.
      Ports = new CommunicationPort[0];
    }

    // methods
    protected override void ExecuteTask()
    {
      Ports = SelectPortDialog.FindPorts(Types);
    }
  }
}
