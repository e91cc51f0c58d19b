using System;
using Selvinex.Common;

namespace Selvinex.IO
{
    /// <summary>
    /// All USB devices of one interface channel, each of them connected to one module.
    /// </summary>
    internal class MultiUsbPort :
        CommunicationPort
    {
        public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.USB;
        public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Generic;

        /// <summary>
        /// Starts empty so ClosePort and FlushPort do nothing before the first open.
        /// </summary>
        private SingleUsbPort[] members = new SingleUsbPort[0];

        public MultiUsbPort(MultiUsbPortInterfaceChannel channel)
            : base(INTERFACE_TYPE, INTERFACE_VENDOR, channel.ToString())
        {
        }

        /// <summary>
        /// The ports of the devices found when the port was opened.
        /// </summary>
        public SingleUsbPort[] Members
        {
            get
            {
                if (this.Active)
                    return this.members;
                else
                    throw new InvalidOperationException();
            }
        }

        public static bool TryParse(string s, out MultiUsbPort result)
        {
            result = null;

            string[] words = Strings.GetWords(s);
            MultiUsbPortInterfaceChannel channel;
            // Accepts exactly three words: interface type, vendor and a
            // MultiUsbPortInterfaceChannel name.
            if (words.Length == 3 && words[0] == INTERFACE_TYPE.ToString() && words[1] == INTERFACE_VENDOR.ToString() &&
                Enum.TryParse(words[2], out channel))
                result = new MultiUsbPort(channel);

            return result != null;
        }

        /// <summary>
        /// Collects the devices; each member is opened by the socket using it.
        /// </summary>
        protected override void OpenPort()
        {
            // The device list only supplies the count; member i gets index i cast to byte, so
            // indexes wrap past 255 devices.
            string[] devices = Utils.ListDevices(SelvinexUsb.CLASS_GUID, true);
            this.members = new SingleUsbPort[devices.Length];
            for (int i = 0; i < devices.Length; i++)
                this.members[i] = new SelvinexUsb((byte)i);
        }

        protected override void ClosePort()
        {
            // Only active members are closed or flushed, since each member is opened by the socket
            // that uses it.
            foreach (SingleUsbPort member in this.members)
                if (member.Active)
                    member.Close();
        }

        protected override void FlushPort()
        {
            foreach (SingleUsbPort member in this.members)
                if (member.Active)
                    member.Flush();
        }
    }
}
