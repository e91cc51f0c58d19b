using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents information about a module received from the response to a
    /// `GET_CONFIG` command.
    /// </summary>
    partial class ModuleInfo : ResponseMessage
    {
        /// <summary>
        /// The product name.
        /// </summary>
        public string TypeName
        {
            get { return Strings.FromNullTerminated(Data, 0, 8); }
        }

        /// <summary>
        /// The product number.
        /// </summary>
        public uint OrderNumber
        {
            // BitConverter reads in the machine's byte order.
            get { return System.BitConverter.ToUInt32(Data, 8); }
        }

        /// <summary>
        /// The protocol version implemented by the module.
        /// </summary>
        public ushort ProtocolVersion
        {
            get { return System.BitConverter.ToUInt16(Data, 14); }
        }

        /// <summary>
        /// The hardware revision number of the module.
        /// </summary>
        public ushort HardwareVersion
        {
            get { return System.BitConverter.ToUInt16(Data, 16); }
        }

        /// <summary>
        /// The firmware revision number of the module.
        /// </summary>
        public ushort FirmwareVersion
        {
            // The firmware version sits at offset 12, before the protocol and hardware versions,
            // even though it is declared after them.
            get { return System.BitConverter.ToUInt16(Data, 12); }
        }

        /// <summary>
        /// The firmware timestamp.
        /// </summary>
        public string FirmwareTimestamp
        {
            // The timestamp fills whatever lies between the 18 fixed leading bytes and the 4
            // trailing identifier bytes, hence Length - 22. For example, a 44-byte Data gives a
            // 22-byte timestamp at offsets 18 to 39.
            get { return Strings.FromNullTerminated(Data, 18, Data.Length - 22);}
        }

        /// <summary>
        /// The firmware identifier.
        /// </summary>
        public string FirmwareIdentifier
        {
            // The identifier is always the last 4 bytes, so its offset moves with the accepted
            // length of 42 to 44.
            get { return Strings.FromNullTerminated(Data, Data.Length - 4, 4); }
        }

        /// <summary>
        /// Returns a string representation of the response object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            return Strings.WordSequence(GetType().Name, Address, TypeName,
                OrderNumber, ProtocolVersion, HardwareVersion, FirmwareVersion,
                FirmwareTimestamp, FirmwareIdentifier);
        }

        /// <summary>
        /// Tries to create a new response object from the given data.
        /// </summary>
        /// <param name="address">The bus address of the module.</param>
        /// <param name="command">The command selector.</param>
        /// <param name="data">The source data array.</param>
        /// <param name="offset">The offset to the data to include.</param>
        /// <param name="length">The length of the data to include.</param>
        /// <param name="response">Receives the created response object.</param>
        /// <returns>True if a valid response could be created, false
        ///     otherwise.</returns>
        public static new bool TryCreate(byte address, SmpCmdCode command, byte[] data,
            int offset, int length, out ResponseMessage response)
        {
            response = null;
            // Only GET_CONFIG payloads of 42 to 44 bytes are accepted. Any other command or length
            // leaves response null, so the method returns false.
            if (command == SmpCmdCode.GET_CONFIG && length >= 42)
                if (length <= 44)
                    response = new ModuleInfo(address, command, data, offset,
                        length);
            return response != null;
        }
    }
}
