/*
 * Reads and writes a fixed 100-byte record through a byte buffer, with each property mapped to a
 * fixed offset. The layout is: version at 0–1, build year and week at 2–3, board version at 4–5,
 * flash date and time at 8–11 and 13–15, MAC address at 16–21, and a user text of up to 46 bytes
 * from 22. FlashTimestamp spreads one DateTime over the seven date and time bytes. Initialize
 * zeroes the buffer before filling every field, so unmapped bytes such as 6–7 and 12 end up as
 * zero.
 */
using System;
using System.Net.NetworkInformation;
using Selvinex.Common;

namespace Selvinex.Flash
{
    class OtpArea
    {
        /// <summary>
        /// Written into bytes 0–1 by Initialize, which tags the record layout.
        /// </summary>
        public const UInt16 STRUCTURE_VERSION = 0x0100;
        public const byte DATA_LENGTH = 100;

        public byte[] Data { get; private set; }

        #region Area properties

        /// <summary>
        /// Two bytes in BitConverter's machine byte order, which is little-endian on typical hosts.
        /// </summary>
        public UInt16 StructureVersion
        {
            get { return BitConverter.ToUInt16(this.Data, 0); }
            set { Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 0, 2); }
        }

        public byte BuildYear
        {
            get { return this.Data[2]; }
            set { this.Data[2] = value; }
        }

        public byte BuildWeek
        {
            get { return this.Data[3]; }
            set { this.Data[3] = value; }
        }

        public UInt16 BoardVersion
        {
            get { return BitConverter.ToUInt16(this.Data, 4); }
            set { Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 4, 2); }
        }

        public byte FlashCentury
        {
            get { return this.Data[8]; }
            set { this.Data[8] = value;  }
        }

        public byte FlashYear
        {
            get { return this.Data[9]; }
            set { this.Data[9] = value;  }
        }

        public byte FlashMonth
        {
            get { return this.Data[10]; }
            set { this.Data[10] = value;  }
        }

        public byte FlashDay
        {
            get { return this.Data[11]; }
            set { this.Data[11] = value;  }
        }

        public byte FlashHour
        {
            get { return this.Data[13]; }
            set { this.Data[13] = value;  }
        }

        public byte FlashMinute
        {
            get { return this.Data[14]; }
            set { this.Data[14] = value;  }
        }

        public byte FlashSecond
        {
            get { return this.Data[15]; }
            set { this.Data[15] = value;  }
        }

        /// <summary>
        /// On read, wraps bytes 16–21 as a MAC address. On write, copies at most 6 address bytes,
        /// and a shorter address leaves the remaining bytes unchanged.
        /// </summary>
        public PhysicalAddress FlashMac
        {
            get { return new PhysicalAddress(Bytes.Extract(this.Data, 16, 6)); }
            set { Array.Copy(value.GetAddressBytes(), 0, this.Data, 16, Math.Min(value.GetAddressBytes().Length, 6)); }
        }

        /// <summary>
        /// Occupies bytes 22 to 67 as a null-terminated string with a 46-byte limit.
        /// </summary>
        public String FlashUser
        {
            get { return Strings.FromNullTerminated(this.Data, 22, 46); }
            set { Strings.ToNullTerminated(value, this.Data, 22, 46); }
        }

        /// <summary>
        /// The year is split into century and two-digit year, so 2024 is stored as 20 and 24. The
        /// getter throws if the stored fields do not form a valid date, for example a month of 0 in
        /// a zeroed buffer.
        /// </summary>
        public DateTime FlashTimestamp
        {
            get { return new DateTime(FlashCentury * 100 + FlashYear, FlashMonth, FlashDay, FlashHour, FlashMinute, FlashSecond); }
            set
            {
                this.FlashCentury = (byte)(value.Year / 100);
                this.FlashYear = (byte)(value.Year % 100);
                this.FlashMonth = (byte)(value.Month);
                this.FlashDay = (byte)(value.Day);
                this.FlashHour = (byte)(value.Hour);
                this.FlashMinute = (byte)(value.Minute);
                this.FlashSecond = (byte)(value.Second);
            }
        }

        #endregion

        public void Initialize(byte year, byte week, UInt16 board)
        {
            // Clearing first keeps old contents out of the unused gaps, and leaves the MAC at zero
            // when no Ethernet adapter is found below.
            Array.Clear(this.Data, 0, this.Data.Length);

            this.StructureVersion = OtpArea.STRUCTURE_VERSION;
            this.BuildYear = year;
            this.BuildWeek = week;
            this.BoardVersion = board;
            // Records local time, not UTC.
            this.FlashTimestamp = DateTime.Now;
            // Only the first adapter of Ethernet type supplies the MAC.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    FlashMac = nic.GetPhysicalAddress();
                    break;
                }
            }
            FlashUser = String.Format("Flash using {0} @{1}", Environment.UserName, Environment.MachineName);
        }
    }
}
