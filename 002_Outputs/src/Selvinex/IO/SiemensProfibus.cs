/*
 * Drives a Siemens Profibus master card through Dplib calls. It turns the card's bus configuration
 * into a list of slaves, then exchanges their input and output bytes. OpenProfibus initializes the
 * card, reads the baud rate and slave table, and learns each configured slave's ident number and
 * I/O lengths. It then resets the card, initializes it again with only those slaves, and makes one
 * test read. One exchange buffer, created in OpenProfibus, is shared by every later call: each
 * method sets Address, Length or Slave on it, calls the library and reads results back from it, so
 * SendData, ReceiveData and ClosePort rely on OpenProfibus having run first.
 */
using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
    // Profibus Siemens
    internal partial class SiemensProfibus : ProfibusPort
    {
        public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Siemens;

        private const string CARD_PREFIX = "Card";

        /// <summary>
        /// Created by OpenProfibus and reused by SendData, ReceiveData and ClosePort; every call
        /// overwrites its fields, so its contents only reflect the latest library call.
        /// </summary>
        private DplibExchangeBuffer buffer;

        private byte card;

        public byte Card
        {
            get
            {
                return this.card;
            }

            private set
            {
                this.card = value;
            }
        }

        /// <summary>
        /// The channel name is CARD_PREFIX plus the card number, so card 1 gives "Card1", the same
        /// form TryParse reads back.
        /// </summary>
        public SiemensProfibus(byte card)
            : base(INTERFACE_VENDOR, CARD_PREFIX + card)
        {
            this.Card = card;
        }

        /// <summary>
        /// Succeeds only for three words: the Profibus type name, the Siemens vendor name, and
        /// CARD_PREFIX followed by a number that fits a byte, such as "Card2". Anything else,
        /// including "Card256", which overflows a byte, leaves result null and returns false.
        /// </summary>
        public static bool TryParse(string s, out SiemensProfibus result)
        {
            result = null;

            string[] words = Strings.GetWords(s);

            if (words.Length == 3)
            {
                if (words[0] == CommunicationPortInterfaceType.Profibus.ToString() && words[1] == CommunicationPortInterfaceVendor.Siemens.ToString() && words[2].StartsWith(CARD_PREFIX))
                {
                    // Parse the card number
                    byte card;
                    if (byte.TryParse(words[2].Substring(CARD_PREFIX.Length), out card))
                    {
                        // Instantiate
                        result = new SiemensProfibus(card);
                    }
                }
            }

            // Done
            return result != null;
        }

        protected override ProfibusConfiguration OpenProfibus()
        {
            List<SiemensProfibusSlave> slaves = new List<SiemensProfibusSlave>();
            uint baudrate = 0;

            // Initialize the card
            this.buffer = new DplibExchangeBuffer();
            // Reference selects which card the library opens; Find reports the card numbers that
            // initialize.
            this.buffer.Reference = this.Card;
            this.buffer.Rights = DplibAccessRights.SystemNotCentral | DplibAccessRights.RoleNotCentral;
            Dplib.Assert(Dplib.dpn_init(ref this.buffer));

            // Get baudrate
            this.buffer.Length = 0xff;
            Dplib.Assert(Dplib.dpn_read_bus_par(ref this.buffer));
            // Data[3] holds the baud rate code from dpn_read_bus_par: code 4 gives 500000, code 12
            // gives 45450, and a code with no case, such as 11, leaves baudrate at 0.
            switch (this.buffer.Data[3])
            {
                case 0: baudrate = 009600; break;
                case 1: baudrate = 019200; break;
                case 2: baudrate = 093750; break;
                case 3: baudrate = 187500; break;
                case 4: baudrate = 500000; break;
                case 5: baudrate = 375000; break;
                case 6: baudrate = 750000; break;
                case 7: baudrate = 1500000; break;
                case 8: baudrate = 3000000; break;
                case 9: baudrate = 6000000; break;
                case 10: baudrate = 12000000; break;
                case 12: baudrate = 045450; break;
            }

            // Read slave table (marks slaves from current configuration)
            this.buffer.Length = 126;
            Dplib.Assert(Dplib.dpn_read_cfg(ref this.buffer));
            // The slave table is taken into config, indexed by bus address, so the buffer can be
            // reused for per-slave reads while the loop rewrites these entries.
            byte[] config = Bytes.Extract(this.buffer.Data, this.buffer.Length);

            // Check the online slaves from the configuration
            for (byte address = 0; address < config.Length; address++)
            {
                // An entry of 0x00 marks a slave in the current configuration; only those slaves
                // are queried and added to the list.
                if (config[address] == 0x00)
                {
                    // Get the ident number
                    this.buffer.Address = address;
                    this.buffer.Length = 0xff;
                    this.buffer.Slave = DplibSlaveState.NotActive;
                    Dplib.Assert(Dplib.dpn_read_slv_par(ref this.buffer));
                    // The ident number is read big-endian from Data[4] and Data[5]; for example
                    // 0x80 and 0x1F give 0x801F.
                    ushort identNumber = (ushort)(this.buffer.Data[4] << 8 | this.buffer.Data[5]);

                    // Check the exchange lengths
                    this.buffer.Length = 0xff;
                    this.buffer.Slave = DplibSlaveState.Ready;
                    Dplib.Assert(Dplib.dpn_read_slv_par(ref this.buffer));
                    byte ioInput = 0, ioOutput = 0;

                    // Find out the I/O lengths
                    for (byte v = 0; v < this.buffer.Length; v++)
                    {
                        // Each byte of the slave's parameter data adds to the input length when
                        // bit 5 is set and to the output length when bit 4 is set. The amount
                        // added is the low four bits plus one, doubled when bit 6 is set: 0x61
                        // adds (1 + 1) * 2 = 4 input bytes, and 0x13 adds 4 output bytes.
                        if ((this.buffer.Data[v] & 0b0010_0000) != 0)
                        {
                            // The sum is cast back to byte, so a total above 255 wraps around.
                            ioInput = (byte)(ioInput + ((this.buffer.Data[v] & 0b_1111) + 1) * (((this.buffer.Data[v] & 0b0100_0000) != 0) ? 2 : 1));
                        }

                        if ((this.buffer.Data[v] & 0b0001_0000) != 0)
                        {
                            ioOutput = (byte)(ioOutput + ((this.buffer.Data[v] & 0b_1111) + 1) * (((this.buffer.Data[v] & 0b0100_0000) != 0) ? 2 : 1));
                        }
                    }

                    // Add new slave
                    slaves.Add(new SiemensProfibusSlave(address, identNumber, ioInput, ioOutput));
                    // Kept slaves are marked 0x02 and all other addresses 0x00; this rewritten
                    // table is what the second dpn_init receives.
                    config[address] = 0x02;
                }
                else
                {
                    config[address] = 0x00;
                }
            }

            // Reset
            Dplib.Assert(Dplib.dpn_reset(ref this.buffer));

            // Only slaves that are going to stay in the list gets initialized again
            this.buffer.Length = (byte)config.Length;
            // The rewritten table is placed at the start of the buffer data after the reset and
            // before the second dpn_init, so only the kept slaves are set up again.
            Buffer.BlockCopy(config, 0, this.buffer.Data, 0, this.buffer.Length);

            // Initialize again
            Dplib.Assert(Dplib.dpn_init(ref this.buffer));
            System.Threading.Thread.Sleep(100);

            // Read data once to verify the connection
            foreach (SiemensProfibusSlave slave in slaves)
            {
                if (slave.InputLength > 0)
                {
                    this.buffer.Address = slave.Address;
                    this.buffer.Length = 0xff;
                    // A failed read here raises nothing: the slave keeps Data null, and
                    // ReceiveData then treats its first good read as a new connection.
                    if (Dplib.dpn_in_slv(ref this.buffer) == DplibReturnCode.Ok)
                    {
                        slave.Data = Bytes.Extract(this.buffer.Data, slave.InputLength);
                    }
                }
            }

            // Done
            return new ProfibusConfiguration(slaves.ToArray(), baudrate);
        }

        protected override void ClosePort()
        {
            // Resets the card through the buffer that OpenProfibus created.
            Dplib.Assert(Dplib.dpn_reset(ref this.buffer));
        }

        /// <summary>
        /// OutputLength bytes of data go into the buffer, so data must hold at least that many or
        /// BlockCopy throws. After dpn_out_slv the buffer carries the master and slave states, and
        /// either one outside its two accepted values raises an ErrorInfo.
        /// </summary>
        protected override void SendData(ProfibusSlave slave, byte[] data)
        {
            // Send
            this.buffer.Address = slave.Address;
            this.buffer.Length = slave.OutputLength;
            Buffer.BlockCopy(data, 0, this.buffer.Data, 0, this.buffer.Length);
            Dplib.Assert(Dplib.dpn_out_slv(ref this.buffer));

            // Check master operational
            if (this.buffer.Master != DplibMasterState.Operate && this.buffer.Master != DplibMasterState.Clear)
                throw new ErrorInfo(Localizer.GetString(SiemensProfibusErrorCode.MasterNotReady));

            // Check slave ready
            if (this.buffer.Slave != DplibSlaveState.Ready && this.buffer.Slave != DplibSlaveState.ReadyDiag)
                throw new ErrorInfo(Localizer.GetString(SiemensProfibusErrorCode.SlaveNotReady, slave.Address));
        }

        /// <summary>
        /// Reports input only on a change: data stays null when the slave's input bytes equal the
        /// last ones seen. diagnostics is set only for a diagnostic state with a non-empty report.
        /// The slave must be a SiemensProfibusSlave, whose Data holds the last input and is null
        /// while the slave counts as disconnected.
        /// </summary>
        protected override void ReceiveData(ProfibusSlave slave, out byte[] data, out ProfibusDiagnostics diagnostics)
        {
            data = null;
            diagnostics = null;

            // Check slave status
            this.buffer.Length = 0xff;
            Dplib.Assert(Dplib.dpn_read_sys_info(ref this.buffer));
            // The system info holds one state byte per bus address, so the slave's own state is
            // read at its address.
            this.buffer.Slave = (DplibSlaveState)this.buffer.Data[slave.Address];

            // Assume normal operation (to avoid too much consecutive retries)
            bool ok = this.buffer.Slave == DplibSlaveState.Ready || this.buffer.Slave == DplibSlaveState.ReadyDiag;

            // Read diagnostics
            if (this.buffer.Slave == DplibSlaveState.ReadyDiag || this.buffer.Slave == DplibSlaveState.NotReadyDiag)
            {
                this.buffer.Address = slave.Address;
                this.buffer.Length = 0xff;
                // After dpn_slv_diag the buffer's Slave field is checked again, and the report is
                // parsed only when that state is neither zero nor NotActive.
                Dplib.Assert(Dplib.dpn_slv_diag(ref this.buffer));

                // Empty diagnostics returned while still present
                if (this.buffer.Slave != 0 && this.buffer.Slave != DplibSlaveState.NotActive)
                {
                    // Check if slave went away
                    diagnostics = new ProfibusDiagnostics(this.buffer.Data, 0, this.buffer.Length);

                    // Check abort conditions
                    if ((diagnostics.State & ProfibusDiagnosticsSlaveState.NonExistent) == ProfibusDiagnosticsSlaveState.NonExistent ||
                        (diagnostics.State & ProfibusDiagnosticsSlaveState.NotReady) == ProfibusDiagnosticsSlaveState.NotReady)
                    {
                        // A NonExistent or NotReady flag overrides a Ready state, so no input is
                        // read and the slave is marked disconnected.
                        ok = false;
                    }
                }
            }

            // Check operational
            if (ok)
            {
                this.buffer.Address = slave.Address;
                this.buffer.Length = 0xff;
                Dplib.Assert(Dplib.dpn_in_slv(ref this.buffer));

                // Update data and notify connected
                if ((slave as SiemensProfibusSlave).Data == null)
                {
                    (slave as SiemensProfibusSlave).Data = Bytes.Extract(this.buffer.Data, slave.InputLength);
                    // The first read after connecting or reconnecting always returns data, even if
                    // the bytes match earlier ones.
                    data = (slave as SiemensProfibusSlave).Data;
                }

                // Update data
                else if (!Bytes.Identical((slave as SiemensProfibusSlave).Data, this.buffer.Data, slave.InputLength))
                {
                    // The new bytes are copied into the existing array, so the returned data is
                    // the same array the slave keeps.
                    Buffer.BlockCopy(this.buffer.Data, 0, (slave as SiemensProfibusSlave).Data, 0, slave.InputLength);
                    data = (slave as SiemensProfibusSlave).Data;
                }
            }
            else
            {
                // Mark disconnected
                (slave as SiemensProfibusSlave).Data = null;
            }
        }

        /// <summary>
        /// Runs the card probe on a SiemensProfibusScan task and returns its Result, the numbers of
        /// the cards that initialized. Result starts empty, so a scan that never assigns it yields
        /// an empty array.
        /// </summary>
        public static byte[] Find()
        {
            SiemensProfibusScan scan = new SiemensProfibusScan();
            scan.Launch();
            scan.Terminate(3000);
            return scan.Result;
        }
    }
}
