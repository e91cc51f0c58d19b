using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents a response to an incorrect request.
    /// </summary>
    internal class ErrorNotification : ResponseMessage
    {
        public ErrorNotification(byte address, SmpCmdCode command, byte[] data, int offset, int length)
            : base(address, command, data, offset, length)
        {
        }

        public SmpErrorCode Error
        {
            get
            {
                // Instances come only from TryCreate with a length of 1, so the first data byte is
                // the error code.
                return (SmpErrorCode)Data[0];
            }
        }

        public override string ToString()
        {
            return Strings.WordSequence(GetType().Name, Address, Command, Error);
        }

        /// <summary>
        /// Attempts to create an instance of this type.
        /// </summary>
        /// <param name="address">The address of the module to which the data applies.</param>
        /// <param name="command">The command code of the request.</param>
        /// <param name="data">An array of data of the message.</param>
        /// <param name="offset">A zero-based offset into the array of data.</param>
        /// <param name="length">The number of bytes to be used.</param>
        /// <param name="response">When successful, a new instance of this type; otherwise <c>null</c>.</param>
        /// <returns><c>true</c> on success; otherwise <c>false</c>.</returns>
        public static bool TryCreate(byte address, SmpCmdCode command, byte[] data, int offset, int length, out ResponseMessage response)
        {
            response = null;

            // Only a one-byte payload is taken as an error, and never for FRAG_ACK. Other lengths,
            // and FRAG_ACK itself, leave response null so that the method returns false.
            if (command != SmpCmdCode.FRAG_ACK && length == 1)
                response = new ErrorNotification(address, command, data, offset, length);

            return response != null;
        }
    }
}
