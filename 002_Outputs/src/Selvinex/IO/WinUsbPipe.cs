/*
 * Wraps one WinUSB device reached through a system device path. The constructor reads the vendor
 * id, product id, serial and interface GUID from the '#'-separated path. Open creates the file
 * handle, initializes WinUSB, reads the device and string descriptors, picks the bulk IN and OUT
 * pipes and sets their timeouts. Send writes data in slices no larger than the OUT pipe's maximum
 * packet size. Receive either reads the IN pipe directly or, once Open(true) has started the
 * inherited TaskThread loop, takes data from the 4096-byte buffer that ExecuteTask fills; both
 * sides lock that array and share the charge count.
 */
using Selvinex.Common;
using Selvinex.Wrapping;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Selvinex.IO
{
    /// <summary>
    /// Класс сектета с использованием WinUsb.
    /// </summary>
    internal class WinUsbPipe : TaskThread
    {
        /// <summary>
        /// Префикс уникального адреса устройства.
        /// </summary>
        internal const string DEVICE_PREFIX = "DEV";
        /// <summary>
        /// Код ошибки: устройство не существует.
        /// </summary>
        private const int ERROR_DEV_NOT_EXIST = 55;
        /// <summary>
        /// Код ошибки: истёк тайм-аут.
        /// </summary>
        private const int ERROR_SEM_TIMEOUT = 121;
        /// <summary>
        /// Код ошибки: канал не подключён.
        /// </summary>
        private const int ERROR_PIPE_NOT_CONNECTED = 233;
        /// <summary>
        /// Дескриптор устройства.
        /// </summary>
        IntPtr device;
        /// <summary>
        /// Дескриптор интерфейса WinUsb.
        /// </summary>
        IntPtr usb;
        /// <summary>
        /// Дескриптор канала для передачи.
        /// </summary>
        WinusbPipeInformation output;
        /// <summary>
        /// Дескриптор канала для приёма.
        /// </summary>
        WinusbPipeInformation input;
        /// <summary>
        /// Объём накопленных данных в бефере приёма.
        /// </summary>
        int charge;
        /// <summary>
        /// Буфер приёма.
        /// </summary>
        byte[] buffer = new byte[4096];
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="path">Путь, полученный через Utils.ListDevices.</param>
        public WinUsbPipe(string path)
        {
            Path = path;
            // Splitting on '#' puts the hardware id in parts[1], the serial in parts[2] and the
            // interface GUID in parts[3]; a path with fewer than four parts throws
            // IndexOutOfRangeException.
            string[] parts = path.Split('#');
            // IndexOf finds the marker, +4 skips it, and the next four characters are parsed as
            // hex. For example, a part containing "VID_1234&PID_ABCD" gives Vid 0x1234 and Pid
            // 0xABCD. If a marker is absent, IndexOf returns -1, so the four characters are taken
            // from index 3 of that part instead.
            Vid = ushort.Parse(parts[1].Substring(parts[1].IndexOf("VID_", StringComparison.InvariantCultureIgnoreCase) + 4, 4), System.Globalization.NumberStyles.HexNumber);
            Pid = ushort.Parse(parts[1].Substring(parts[1].IndexOf("PID_", StringComparison.InvariantCultureIgnoreCase) + 4, 4), System.Globalization.NumberStyles.HexNumber);
            // A serial in the DEVICE_PREFIX form is read by Open as an index into the current
            // device list instead of as a path serial.
            Serial = parts[2];
            Guid = System.Guid.Parse(parts[3]);
        }
        /// <summary>
        /// Путь к устройству в системе.
        /// </summary>
        public string Path
        {
            get;
            private set;
        }
        /// <summary>
        /// Идентификационный номер производителя устройства класса WinUsb.
        /// </summary>
        public ushort Vid
        {
            get;
            private set;
        }
        /// <summary>
        /// Идентификационный номер устройства класса WinUsb.
        /// </summary>
        public ushort Pid
        {
            get;
            private set;
        }
        ///<sumary>
        ///Синтетический серийный номер устройства.
        /// </summary>
        public string Serial
        {
            get;
            private set;
        }
        /// <summary>
        /// Идентификационный номер класса устройства для установки драйвера.
        /// </summary>
        public Guid Guid
        {
            get;
            private set;
        }
        /// <summary>
        /// Возвращает строку с описанием объекта.
        /// </summary>
        /// <returns>Строка с описанием объекта.</returns>
        public override string ToString()
        {
            // Returns the same path string that was passed to the constructor.
            return Path;
        }
        /// <summary>
        /// Этот метод реализован для обеспечения постоянного чтения данных из канала.
        /// </summary>
        protected override void ExecuteTask()
        {
            // Runs on the TaskThread worker that Open(true) starts. It empties the buffer count,
            // then reads at most one packet at a time and appends it to buffer until Terminating
            // is set.
            charge = 0;
            // The scratch array is one IN packet long, so each read asks for at most one packet.
            byte[] receive = new byte[input.MaxPacketSize];
            int size;
            while (Terminating == false)
            {
                // Free room is computed under the lock because Receive shifts the buffer
                // concurrently. When all 4096 bytes are held, size is 0 and the loop only yields
                // with Sleep(0) until Receive consumes data.
                lock (buffer) size = Math.Min(buffer.Length - charge, receive.Length);
                if (size > 0)
                {
                    // The read is bounded by the 200 ms pipe timeout set in Open. A timeout just
                    // loops again, while any other failure waits 100 ms before retrying. The out
                    // argument reuses size for the byte count actually read.
                    if (Winusb.WinUsb_ReadPipe(usb, input.Id, receive, size, out size, IntPtr.Zero))
                        lock (buffer)
                        {
                            // New bytes go after those already held. For example, with charge 100
                            // and 64 bytes read, they land at 100..163 and charge becomes 164.
                            Buffer.BlockCopy(receive, 0, buffer, charge, size);
                            charge += size;
                        }
                    else if (System.Runtime.InteropServices.Marshal.GetLastWin32Error() != ERROR_SEM_TIMEOUT)
                        System.Threading.Thread.Sleep(100);
                }
                else System.Threading.Thread.Sleep(0);
            }
        }
        /// <summary>
        /// Открывает порт в соответствии со свойствами объекта.
        /// Вызывает исключительные ситуации при неудачной попытке открытия.
        /// </summary>
        /// <returns>Сводка устройства.</returns>
        public WinUsbPipeDeviceSummary Open(bool launch)
        {
            // openPath starts as the constructor path and is replaced only when Serial is a
            // prefixed index.
            String openPath = Path;
            byte index;
            // A serial such as "DEV2" selects entry 2, the third path listed for this Guid. If the
            // list has two or fewer entries, Win32Exception 55 is thrown. A suffix that does not
            // parse as a byte keeps the original path.
            if (Serial.StartsWith(DEVICE_PREFIX))
            {
                if (byte.TryParse(Serial.Substring(DEVICE_PREFIX.Length), out index))
                {
                    string[] devices = Utils.ListDevices(this.Guid, true);
                    if (devices.Length > index) openPath = devices[index];
                    else throw new Win32Exception(ERROR_DEV_NOT_EXIST);
                }
            }
            // The handle is opened for read and write with share mode 0. On the -1 handle value
            // the last Win32 error is thrown before any try block, since nothing has been acquired
            // yet.
            if ((device = Kernel32.CreateFile(openPath, Winusb.GENERIC_READ | Winusb.GENERIC_WRITE,
                0, IntPtr.Zero, Winusb.OPEN_EXISTING, Winusb.FILE_FLAG_OVERLAPPED,
                IntPtr.Zero)).ToInt32() == -1) throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());

            // The nested try blocks release in reverse order. A failure after WinUsb_Initialize
            // frees the WinUSB handle in the inner catch, then the outer catch closes the file
            // handle, and each rethrows.
            try
            {
                if (Winusb.WinUsb_Initialize(device, out usb) == false) throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                try
                {
                    // The 4096-byte receive buffer is used as scratch space for the device
                    // descriptor before the reading loop is launched below. The descriptor is then
                    // converted with Bytes.ToStructure.
                    int length; if (Winusb.WinUsb_GetDescriptor(usb, (byte)WinusbDescriptorType.Device, 0, 0, buffer, buffer.Length, out length) == false)
                        throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    WinUsbPipeDeviceSummary summary = default(WinUsbPipeDeviceSummary); summary.DeviceDescriptor = (WinusbDeviceDescriptor)Bytes.ToStructure(buffer, typeof(WinusbDeviceDescriptor));
                    // Each string is fetched by GetStringDescriptor, which throws on failure, so a
                    // failed string read aborts Open through the catch blocks.
                    summary.ManufacturerName = GetStringDescriptor(summary.DeviceDescriptor.ManufacturerStringIndex);
                    summary.ProductName = GetStringDescriptor(summary.DeviceDescriptor.ProductStringIndex);
                    summary.SerialNumber = GetStringDescriptor(summary.DeviceDescriptor.SerialStringIndex);

                    // Only interface 0 is examined; each endpoint whose pipe reports Bulk type is
                    // sorted by direction.
                    WinusbInterfaceDescriptor interfaceDescriptor; if (Winusb.WinUsb_QueryInterfaceSettings(usb, 0, out interfaceDescriptor) == false)
                        throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    WinusbPipeInformation info; for (int i = 0; i < interfaceDescriptor.EndPoints; i++)
                        if (Winusb.WinUsb_QueryPipe(usb, 0, (byte)i, out info) && info.Type == WinusbPipeType.Bulk)
                        {
                            int timeout;
                            // Endpoint addresses below 0x80 have the direction bit clear and are
                            // OUT; the others are IN. If several bulk pipes share a direction, the
                            // last one queried is kept.
                            if (info.Id < 0x80)
                            {
                                output = info;
                                // Writes get 1000 ms and reads 200 ms. The short read timeout
                                // makes ExecuteTask, Receive and the drain loop below return
                                // quickly when the device is silent.
                                timeout = 1000;
                            }
                            else
                            {
                                input = info;
                                timeout = 200;
                            }
                            // The timeout policy takes a 4-byte value and RAW_IO a 1-byte boolean.
                            // The results of these calls are not checked, so a policy failure does
                            // not stop Open.
                            Winusb.WinUsb_SetPipePolicy(this.usb, info.Id, WinusbPolicyType.PipeTransferTimeout, 4, System.BitConverter.GetBytes(timeout));
                            Winusb.WinUsb_SetPipePolicy(this.usb, info.Id, WinusbPolicyType.RawIo, 1, System.BitConverter.GetBytes(true));
                        }
                    // The pipe fields start zeroed, so an Id of 0 means no bulk pipe of that
                    // direction was found, and Open fails with error 233.
                    if (output.Id == 0 || input.Id == 0) throw new Win32Exception(ERROR_PIPE_NOT_CONNECTED);
                    // Reads one packet at a time until a read fails, for example on the 200 ms
                    // timeout. This drops whatever the device queued before the session, so it is
                    // not returned by Receive.
                    byte[] discarded = new byte[input.MaxPacketSize];
                    while (Winusb.WinUsb_ReadPipe(usb, input.Id, discarded, discarded.Length, out length, IntPtr.Zero)) ;
                    // With launch set, the reader thread is started and Open spins with Sleep(0)
                    // until Running is true. Receive therefore uses the buffered path as soon as
                    // Open returns.
                    if (launch)
                    {
                        Launch();
                        while (Running == false) System.Threading.Thread.Sleep(0);
                    }
                    return summary;
                }
                catch (Exception exception)
                {
                    Winusb.WinUsb_Free(usb);
                    throw exception;
                }
            }
            catch(Exception exception)
            {
                Kernel32.CloseHandle(device);
                throw exception;
            }
        }
        /// <summary>
        /// Закрывает порт.
        /// </summary>
        public void Close()
        {
            // The reader is stopped first, passing 1000 to Terminate, so it is no longer reading
            // through the WinUSB handle when that handle and then the file handle are released.
            if (Running) Terminate(1000);
            Winusb.WinUsb_Free(usb);
            Kernel32.CloseHandle(device);
        }
        /// <summary>
        /// Выбрасывает все входные данные, накопленные к данному моменту.
        /// </summary>
        public void Flush()
        {
            // Takes up to 255 bytes at a time through Receive and discards them until Receive
            // returns false, sleeping 1 ms between calls. In direct mode, a read error other than
            // timeout escapes as Win32Exception.
            for (byte[] discarded; Receive(byte.MaxValue, out discarded);) System.Threading.Thread.Sleep(1);
        }
        /// <summary>
        /// Передаёт данные устройству WinUsb.
        /// </summary>
        /// <param name="data">Коллекция передаваемых данных.</param>
        public void Send(byte[] data)
        {
            byte[] packet;
            // Sends consecutive slices of at most MaxPacketSize bytes. For example, 150 bytes with
            // a 64-byte packet go out as 64, 64 and 22, while remain goes 150, 86, 22, 0. An empty
            // array sends nothing. A failed write throws and leaves the rest unsent.
            for (int remain = data.Length; remain > 0; remain -= packet.Length)
            {
                packet = Bytes.Extract(data, data.Length - remain, Math.Min(remain, (int)output.MaxPacketSize));
                int length;
                if (Winusb.WinUsb_WritePipe(usb, output.Id, packet, packet.Length, out length, IntPtr.Zero) == false)
                    throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
        }
        /// <summary>
        /// Читает данные канала приёмника.
        /// </summary>
        /// <param name="limit">Границы извлекаемого сообщения.</param>
        /// <param name="data">Коллекция прочитанных данных или null, если устройство не готово отдать данные.</param>
        /// <returns>false, если данные дальше запрашивать бесполезно.</returns>
        public bool Receive(int limit, out byte[] data)
        {
            // data starts null, so the result is simply whether either path produced bytes.
            data = null;
            if (Running)
            {
                // Buffered path: returns the first min(charge, limit) bytes and shifts the rest
                // down. For example, charge 100 and limit 30 return 30 bytes, move bytes 30..99 to
                // 0..69 and leave charge 70. With charge 0 it returns false at once.
                lock (buffer)
                    if (charge > 0)
                    {
                        data = Bytes.Extract(buffer, Math.Min(charge, limit));
                        int remaining = charge - data.Length;
                        Buffer.BlockCopy(this.buffer, data.Length, this.buffer, 0, remaining);
                        charge = remaining;
                    }
            }
            else
            {
                // Direct path: the local array hides the field, so the shared buffer is untouched.
                // One read of at most one packet and at most limit bytes is made. A timeout yields
                // false and any other error throws.
                byte[] buffer = new byte[input.MaxPacketSize];
                int length = Math.Min(buffer.Length, limit);
                if (Winusb.WinUsb_ReadPipe(usb, input.Id, buffer, length, out length, IntPtr.Zero))
                    data = Bytes.Extract(buffer, length);
                else if (System.Runtime.InteropServices.Marshal.GetLastWin32Error() != ERROR_SEM_TIMEOUT)
                    throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
            return data != null;
        }
        /// <summary>
        /// Возвращает строковый дескриптор устройства.
        /// </summary>
        /// <param name="index">Индекс дескриптора в массиве соответствующих полей дескрипторов устройства.</param>
        /// <returns>Дескриптор в формате строки.</returns>
        public string GetStringDescriptor(byte index)
        {
            // First reads string descriptor 0, whose bytes 2..3 hold the first supported language
            // id, then requests the string at index in that language. The reply begins with a
            // 2-byte length/type header, so the text is decoded from offset 2 for length-2 bytes.
            // Either failing call throws the last Win32 error.
            byte[] buffer = new byte[255]; int length;
            if (Winusb.WinUsb_GetDescriptor(usb, (byte)WinusbDescriptorType.String, 0, 0, buffer, buffer.Length, out length) &&
                Winusb.WinUsb_GetDescriptor(usb, (byte)WinusbDescriptorType.String, index, System.BitConverter.ToUInt16(buffer, 2),
                buffer, buffer.Length, out length))
                return Selvinex.Common.Strings.FromUnicode(buffer, 2, length - 2);
            else throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
        }
    }
}
