// Stand-in for an SMP module (a SELVINEX robot module) reached over TCP, for the library's TcpPort/TcpSocket.
// It listens on 127.0.0.1 only, on the port it is given, and answers the requests addressed to it with the SMP
// framing (start byte, address, length, command, data, CRC-16/ARC), computed from its own small parameter table:
// the bus search, GET_STATE, CMD_FAST_STOP, GET_CONFIG (legacy module information, legacy parameter reads and the PTA
// configuration block), SET_CONFIG (the PTA configuration block), GET_CONFIG_EXT/SET_CONFIG_EXT, CHANGE_USER (root
// only with the root password it holds) and CMD_REBOOT. A module of the new protocol refuses GET_CONFIG as an unknown
// command. It can stand for a group of modules of one type (as the six modules of an LWA arm), answering for each of
// their addresses.
// Requests for other addresses get no answer, as on a bus; anything else it cannot serve gets an error reply.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ModuleStub
{
    public sealed class Module : IDisposable
    {
        public const byte DEFAULT_ADDRESS = 12;

        // Start bytes of a frame
        private const byte REQUEST = 5, RESPONSE = 7;

        // Commands
        private const byte GET_CONFIG = 0x80, SET_CONFIG = 0x81, GET_CONFIG_EXT = 0x82, SET_CONFIG_EXT = 0x83, CMD_FAST_STOP = 0x90, GET_STATE = 0x95,
            CMD_REBOOT = 0xE0, CHANGE_USER = 0xE3;

        // User levels that CHANGE_USER answers with
        private const byte USER_DEFAULT = 0, USER_ROOT = 4;

        // Error codes of the error replies
        private const byte INFO_UNKNOWN_COMMAND = 0x04, INFO_MESSAGE_LENGTH = 0x1D, INFO_UNKNOWN_PARAMETER = 0x23;

        // Legacy section of the PTA configuration block and the block's size (the firmware's configuration structure)
        private const byte SECT_CONFIG = 254;
        private const int CONFIGURATION_LENGTH = 252;

        // Data types of the parameters
        private const byte DT_UINT16 = 3, DT_UINT32 = 5, DT_FLOAT = 9, DT_STRING = 11, DT_ENUM = 14;

        // Parameter codes
        private const ushort SERIAL_DEVICE = 32115, COMMUNICATION = 32135, MAX_VEL = 32036, SW_TYPE = 32191, ORDER_NUMBER = 32192,
            MODULE_TYPE = 32193, DATE_SW_MAIN = 32194, HW_VERSION_MAIN = 32196, SW_VERSION_MAIN = 32197, PROTOCOL_VERSION = 32213, BUILD_INFO_ARM = 32801;

        private class Parameter
        {
            public byte Type;
            public byte[] Value;
        }

        // Legacy parameter numbers (read with GET_CONFIG) and the parameter of the table with their value and its size
        private static readonly Dictionary<byte, KeyValuePair<ushort, int>> legacy = new Dictionary<byte, KeyValuePair<ushort, int>>
        {
            { 5, new KeyValuePair<ushort, int>(COMMUNICATION, 1) },
            { 21, new KeyValuePair<ushort, int>(SERIAL_DEVICE, 4) },
        };

        private readonly Dictionary<ushort, Parameter> table = new Dictionary<ushort, Parameter>();
        private readonly byte[] configuration = new byte[CONFIGURATION_LENGTH];
        private readonly byte[] addresses;
        private readonly bool legacyProtocol;
        private readonly TcpListener listener;
        private readonly Thread thread;
        private volatile bool running = true;

        /// <summary>A module of the legacy protocol (firmware type PTA) at one address.</summary>
        public Module(int port, byte address) : this(port, true, 0, address)
        {
        }

        /// <summary>Modules of one firmware type (SMP software type) answering at the given addresses.</summary>
        public Module(int port, bool legacyProtocol, ushort firmwareType, params byte[] addresses)
        {
            this.addresses = addresses;
            this.legacyProtocol = legacyProtocol;
            RootPassword = "root-pw";

            Add(MODULE_TYPE, DT_STRING, Encoding.ASCII.GetBytes("SVX 40"));
            Add(ORDER_NUMBER, DT_UINT32, BitConverter.GetBytes(306010u));
            Add(SERIAL_DEVICE, DT_UINT32, BitConverter.GetBytes(12345678u));
            Add(SW_TYPE, DT_ENUM, BitConverter.GetBytes(firmwareType));
            Add(SW_VERSION_MAIN, DT_UINT16, BitConverter.GetBytes((ushort)123));
            Add(HW_VERSION_MAIN, DT_UINT16, BitConverter.GetBytes((ushort)110));
            Add(PROTOCOL_VERSION, DT_UINT16, BitConverter.GetBytes((ushort)300));
            Add(DATE_SW_MAIN, DT_STRING, Encoding.ASCII.GetBytes("Jan 10 2024 12:00:00"));
            Add(BUILD_INFO_ARM, DT_STRING, Encoding.ASCII.GetBytes("PTA"));
            Add(COMMUNICATION, DT_ENUM, BitConverter.GetBytes((ushort)0));
            Add(MAX_VEL, DT_FLOAT, BitConverter.GetBytes(100.0f));

            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>The port it listens on (the one given, or the free one chosen for port 0).</summary>
        public int Port { get; private set; }

        /// <summary>The password of the root user, as in the module's flash settings.</summary>
        public string RootPassword { get; private set; }

        public void Dispose()
        {
            running = false;
            listener.Stop();
            thread.Join(2000);
        }

        private void Add(ushort code, byte type, byte[] value)
        {
            table[code] = new Parameter { Type = type, Value = value };
        }

        // The size of the values of a data type (0: the length is transmitted)
        private static int ValueSize(byte type)
        {
            switch (type)
            {
                case DT_UINT16: case DT_ENUM: return 2;
                case DT_UINT32: case DT_FLOAT: return 4;
                default: return 0;
            }
        }

        // One client at a time, as one module on one line
        private void Serve()
        {
            while (running)
            {
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        var input = new List<byte>();
                        var chunk = new byte[1024];
                        int read;
                        while (running && (read = stream.Read(chunk, 0, chunk.Length)) > 0)
                        {
                            for (int i = 0; i < read; i++)
                                input.Add(chunk[i]);

                            byte command;
                            byte[] data;
                            byte address;
                            while (TakeRequest(input, out address, out command, out data))
                                if (Array.IndexOf(addresses, address) >= 0)
                                {
                                    var answer = Frame(address, command, Answer(command, data));
                                    stream.Write(answer, 0, answer.Length);
                                }
                        }
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        // Takes the first complete request frame out of the input; bytes before it that make no frame are dropped.
        private static bool TakeRequest(List<byte> input, out byte address, out byte command, out byte[] data)
        {
            address = command = 0;
            data = null;
            for (int i = 0; i + 6 <= input.Count; i++)
            {
                int length = input[i + 2] + 5;
                if (input[i] != REQUEST || length < 6 || i + length > input.Count)
                    continue;
                var frame = input.GetRange(i, length).ToArray();
                if (Crc16(frame, length - 2) != BitConverter.ToUInt16(frame, length - 2))
                    continue;
                address = frame[1];
                command = frame[3];
                data = new byte[length - 6];
                Array.Copy(frame, 4, data, 0, data.Length);
                input.RemoveRange(0, i + length);
                return true;
            }
            return false;
        }

        // The data of the reply; a reply of one byte is the error code.
        private byte[] Answer(byte command, byte[] data)
        {
            Parameter parameter;
            switch (command)
            {
                case GET_STATE:
                    // State and error: standing, no error
                    return new byte[] { 0, 0 };

                case CMD_FAST_STOP:
                case CMD_REBOOT:
                    return Encoding.ASCII.GetBytes("OK");

                case CHANGE_USER:
                    // The password chooses the user; any other than the root password leaves the default user
                    var user = new List<byte>(Encoding.ASCII.GetBytes("OK"));
                    user.Add(Encoding.ASCII.GetString(data) == RootPassword ? USER_ROOT : USER_DEFAULT);
                    return user.ToArray();

                case GET_CONFIG:
                    KeyValuePair<ushort, int> entry;
                    if (!legacyProtocol)
                        return new byte[] { INFO_UNKNOWN_COMMAND };
                    if (data.Length == 0)
                        return ModuleInfo();
                    if (data.Length == 1 && data[0] == SECT_CONFIG)
                    {
                        var block = new List<byte> { SECT_CONFIG };
                        block.AddRange(configuration);
                        return block.ToArray();
                    }
                    if (data.Length != 1 || !legacy.TryGetValue(data[0], out entry))
                        return new byte[] { INFO_UNKNOWN_PARAMETER };
                    var value = new byte[entry.Value + 1];
                    value[0] = data[0];
                    Array.Copy(table[entry.Key].Value, 0, value, 1, entry.Value);
                    return value;

                case SET_CONFIG:
                    if (!legacyProtocol)
                        return new byte[] { INFO_UNKNOWN_COMMAND };
                    if (data.Length < 1 || data[0] != SECT_CONFIG)
                        return new byte[] { INFO_UNKNOWN_PARAMETER };
                    if (data.Length != CONFIGURATION_LENGTH + 1)
                        return new byte[] { INFO_MESSAGE_LENGTH };
                    Array.Copy(data, 1, configuration, 0, CONFIGURATION_LENGTH);
                    return new byte[] { (byte)'O', (byte)'K', SECT_CONFIG };

                case GET_CONFIG_EXT:
                    if (data.Length != 2)
                        return new byte[] { INFO_MESSAGE_LENGTH };
                    if (!table.TryGetValue(BitConverter.ToUInt16(data, 0), out parameter))
                        return new byte[] { INFO_UNKNOWN_PARAMETER };
                    var reply = new List<byte>(data);
                    reply.Add(parameter.Type);
                    if (ValueSize(parameter.Type) == 0)
                        reply.Add((byte)parameter.Value.Length);
                    reply.AddRange(parameter.Value);
                    return reply.ToArray();

                case SET_CONFIG_EXT:
                    if (data.Length < 4)
                        return new byte[] { INFO_MESSAGE_LENGTH };
                    ushort code = BitConverter.ToUInt16(data, 0);
                    if (!table.TryGetValue(code, out parameter))
                        return new byte[] { INFO_UNKNOWN_PARAMETER };
                    int size = ValueSize(parameter.Type), offset = size == 0 ? 4 : 3;
                    if (size == 0)
                        size = data[3];
                    if (data.Length != offset + size)
                        return new byte[] { INFO_MESSAGE_LENGTH };
                    parameter.Value = new byte[size];
                    Array.Copy(data, offset, parameter.Value, 0, size);
                    var done = new List<byte>(Encoding.ASCII.GetBytes("OK"));
                    done.AddRange(BitConverter.GetBytes(code));
                    return done.ToArray();

                default:
                    return new byte[] { INFO_UNKNOWN_COMMAND };
            }
        }

        // Legacy module information: type name (8), order number (4), firmware, protocol and hardware version (2 each),
        // firmware timestamp (20), firmware identifier (4)
        private byte[] ModuleInfo()
        {
            var info = new byte[42];
            Array.Copy(table[MODULE_TYPE].Value, info, Math.Min(8, table[MODULE_TYPE].Value.Length));
            Array.Copy(table[ORDER_NUMBER].Value, 0, info, 8, 4);
            Array.Copy(table[SW_VERSION_MAIN].Value, 0, info, 12, 2);
            Array.Copy(table[PROTOCOL_VERSION].Value, 0, info, 14, 2);
            Array.Copy(table[HW_VERSION_MAIN].Value, 0, info, 16, 2);
            Array.Copy(table[DATE_SW_MAIN].Value, 0, info, 18, Math.Min(20, table[DATE_SW_MAIN].Value.Length));
            Array.Copy(table[BUILD_INFO_ARM].Value, 0, info, 38, Math.Min(4, table[BUILD_INFO_ARM].Value.Length));
            return info;
        }

        private static byte[] Frame(byte address, byte command, byte[] data)
        {
            var frame = new byte[data.Length + 6];
            frame[0] = RESPONSE;
            frame[1] = address;
            frame[2] = (byte)(data.Length + 1);
            frame[3] = command;
            Array.Copy(data, 0, frame, 4, data.Length);
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        // CRC-16/ARC (polynomial 0xA001 reflected, initial value 0)
        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }
    }
}
